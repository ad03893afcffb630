/*
 * Converts KnownColor or Color values for display. String targets get the color's text, Color
 * targets get a Color from a KnownColor, and Brush targets get a SolidColorBrush. Anything else
 * passes through unchanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Data;

using CALNOREN.Xaml.UI.Media;

namespace CALNOREN.Xaml.UI.Data
{
    public class KnownColorValueConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType == typeof(string))
            {
                if (value is KnownColor)
                {
                    return ((KnownColor)value).ToString();
                }
                else if (value is Color)
                {
                    // A Color's text is its hex ARGB form; for example, opaque red becomes
                    // "#FFFF0000".
                    return ((Color)value).ToString();
                }
            }

            if (targetType == typeof(Color) && value is KnownColor)
            {
                return (Color)((KnownColor)value);
            }
            else if (targetType == typeof(Brush))
            {
                if (value is KnownColor)
                {
                    // Relies on KnownColor's conversion to Color to build the brush.
                    return new SolidColorBrush((KnownColor)value);
                }
                else if (value is Color)
                {
                    return new SolidColorBrush((Color)value);
                }
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
