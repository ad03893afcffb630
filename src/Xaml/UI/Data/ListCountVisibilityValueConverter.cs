/*
 * Shows an element only when a bound IList holds more items than the count in the parameter. A
 * null value, or a value that is not an IList, collapses the element.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Data;

namespace CALNOREN.Xaml.UI.Data
{
    public class ListCountVisibilityValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                IList list = value as IList;
                if (list != null)
                {
                    if (parameter == null)
                    {
                        parameter = "0";
                    }

                    int count = 0;
                    // The parameter defaults to 0, and a non-integer parameter also falls back to
                    // 0. With "2", three items give Visible and two give Collapsed.
                    if (int.TryParse(parameter.ToString(), out count))
                    {
                        return (list.Count > count) ? Visibility.Visible : Visibility.Collapsed;
                    }
                    else
                    {
                        return (list.Count > 0) ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
