/*
 * Formats a byte count as text in binary units, using the given culture. Null or unparsable input
 * gives "0 KB".
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CALNOREN.Xaml.UI.Data
{
    public class ByteValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return "0 KB";
            }
            try
            {
                // The value's text must parse in the given culture; any failure ends in the catch
                // block.
                double doubleValue = double.Parse(value.ToString(), culture);
                // Negative values fall into the bytes branch.
                if (doubleValue < 1024)
                {
                    return string.Format(culture, "{0:N0} bytes", doubleValue);
                }
                else if (doubleValue < 1024 * 1024)
                {
                    // Each step divides by 1024. Under a culture that uses a period, 1536 gives
                    // "1.5 KB" and 1048576 gives "1.0 MB".
                    return string.Format(culture, "{0:N1} KB", doubleValue / 1024);
                }
                else if (doubleValue < 1024 * 1024 * 1024)
                {
                    return string.Format(culture, "{0:N1} MB", doubleValue / (1024 * 1024));
                }
                else
                {
                    return string.Format(culture, "{0:N1} GB", doubleValue / (1024 * 1024 * 1024));
                }
            }
            catch
            {
                return "0 KB";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
