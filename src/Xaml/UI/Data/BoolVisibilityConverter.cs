/*
 * Maps a bool to Visible or Collapsed, and back again. The parameter sets the direction: no
 * parameter, or Visible, keeps true as Visible. Collapsed, given as a Visibility value or as a
 * name in any letter case, inverts the mapping. Any other name raises a FormatException.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace CALNOREN.Xaml.UI.Data
{
    public class BoolVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool visible = false;

            // A boxed nullable arrives as a plain bool or as null. Both tests therefore see the
            // same bools, and null or any non-bool value stays false.
            if (value is bool?)
            {
                var nullableValue = (bool?)value;
                if (nullableValue.HasValue)
                {
                    visible = nullableValue.Value;
                }
                else
                {
                    visible = false;
                }
            }
            if (value is bool)
            {
                visible = (bool)value;
            }

            if (IsVisibilityInverted(parameter))
            {
                visible = !visible;
            }

            return visible ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any state other than Visible counts as false before inversion. The value must be a
            // Visibility.
            bool visible = (Visibility)value == Visibility.Visible;

            if (IsVisibilityInverted(parameter))
            {
                visible = !visible;
            }

            return visible;
        }

        /// <summary>
        /// Reads the parameter as a Visibility. Null means Visible, a Visibility value is used as
        /// it is, and anything else is parsed from its text.
        /// </summary>
        private static Visibility GetVisibilityMode(object parameter)
        {
            Visibility visibilityMode = Visibility.Visible;

            if (parameter != null)
            {
                if (parameter is Visibility)
                {
                    visibilityMode = (Visibility)parameter;
                }
                else
                {
                    try
                    {
                        // Enum.Parse throws ArgumentException for an unknown name; it is reported
                        // as the converter's own FormatException.
                        visibilityMode = (Visibility)Enum.Parse(typeof(Visibility), parameter.ToString(), true);
                    }
                    catch (ArgumentException ex)
                    {
                        throw new FormatException("Invalid Visibility specified as the ConverterParameter.  Use Visible or Collapsed.", ex);
                    }
                }
            }

            return visibilityMode;
        }

        private static bool IsVisibilityInverted(object parameter)
        {
            // Example: the parameter "collapsed" parses to Collapsed, so true converts to
            // Collapsed.
            return GetVisibilityMode(parameter) == Visibility.Collapsed;
        }
    }
}
