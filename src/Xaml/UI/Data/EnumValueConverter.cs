/*
 * Converts enum values for binding through an EnumConverter. Forward, it starts from the value's
 * own runtime type; back, it starts from the target type, which is the enum in that direction.
 */
using System;
using System.Windows.Data;

using CALNOREN.ComponentModel;

namespace CALNOREN.Xaml.UI.Data
{
    public class EnumValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Guard.ArgumentNotNull(value,"value");

            return new EnumConverter(value.GetType()).ConvertTo(value, targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new EnumConverter(targetType).ConvertFrom(value);
        }
    }
}
