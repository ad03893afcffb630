/*
 * Converts strings to values of the enum type T with case-sensitive name matching. A T that isn't
 * an enum, or a name that doesn't match, makes Enum.Parse throw, and other source types go to the
 * base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace CALNOREN.ComponentModel
{
    public class GenericTypeConverter<T> : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                return (T)Enum.Parse(typeof(T), (string)value, false);
            }

            return base.ConvertFrom(context, culture, value);
        }
    }
}
