/*
 * Reads a named property of the bound object through the interfaces its type implements. This lets
 * properties hidden by explicit interface implementation still be bound. The parameter holds the
 * property name.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Reflection;

namespace CALNOREN.Xaml.UI.Data
{
    public class ExplicitPropertyConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                return GetPropertyValue(value, (string)parameter);
            }

            return null;
        }

        static object GetPropertyValue(object target, string name)
        {
            // Searches only interface properties, in GetInterfaces order. The first readable match
            // wins, and no match gives null.
            return target.GetType()
                   .GetInterfaces()
                   .SelectMany(type => type.GetProperties(),
                               (type, prop) => new { type, prop })
                   .Where(a => a.prop.Name == name && a.prop.CanRead)
                   .Select(a => a.prop.GetValue(target, null))
                   .FirstOrDefault();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
