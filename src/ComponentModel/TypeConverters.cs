#pragma warning disable 1587

using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;

namespace CALNOREN.ComponentModel
{
    /// <summary>
    /// Converts an Int64 to and from a System.Double using the 
    /// target and source type converters.
    /// </summary>
    public class Int64Converter : BaseNumberConverter
    {
      #region Internal

        /// <summary>
        /// Parses with the culture's number format and the default integer style, so a value
        /// outside the Int64 range throws OverflowException.
        /// </summary>
        internal override object FromString(string value, CultureInfo culture)
        {
            return Int64.Parse(value, culture);
        }

        internal override object FromString(string value, NumberFormatInfo formatInfo)
        {
            // NumberStyles.Integer allows surrounding white space and a leading sign but no group
            // separators or decimal point, so "1,000" throws FormatException.
            return Int64.Parse(value, NumberStyles.Integer, formatInfo);
        }

        internal override object FromString(string value, int radix)
        {
            // Convert.ToInt64 reads only radix 2, 8, 10 or 16. In radix 16 "FFFFFFFFFFFFFFFF"
            // parses as -1 instead of overflowing.
            return Convert.ToInt64(value, radix);
        }

        internal override string ToString(object value, NumberFormatInfo formatInfo)
        {
            // The cast throws InvalidCastException unless the value is a boxed long. A boxed int
            // is not unboxed as long.
            return ((long)value).ToString("G", formatInfo);
        }

        internal override Type TargetType { get { return typeof(Int64); } }

      #endregion Internal

    }

    /// <summary>
    /// Converts an SByte to and from a System.Double using the 
    /// target and source type converters.
    /// </summary>
    public class SByteConverter : BaseNumberConverter
    {

      #region Internal

        internal override object FromString(string value, CultureInfo culture)
        {
            // Values outside -128 to 127 throw OverflowException.
            return SByte.Parse(value, culture);
        }

        internal override object FromString(string value, NumberFormatInfo formatInfo)
        {
            return SByte.Parse(value, NumberStyles.Integer, formatInfo);
        }

        internal override object FromString(string value, int radix)
        {
            // In radix 16 "80" through "FF" map to -128 through -1 instead of overflowing.
            return Convert.ToSByte(value, radix);
        }

        internal override string ToString(object value, NumberFormatInfo formatInfo)
        {
            return ((sbyte)value).ToString("G", formatInfo);
        }

        internal override Type TargetType { get { return typeof(SByte); } }

      #endregion Internal
    }

    /// <summary>
    /// Converts an Single to and from a System.Double using the 
    /// target and source type converters.
    /// </summary>
    public class SingleConverter : BaseNumberConverter
    {
      #region Internal

        internal override object FromString(string value, CultureInfo culture)
        {
            return Single.Parse(value, culture);
        }

        internal override object FromString(string value, NumberFormatInfo formatInfo)
        {
            // NumberStyles.Float accepts a decimal point and an exponent but no group separators.
            return Single.Parse(value, NumberStyles.Float, formatInfo);
        }

        /// <summary>
        /// The radix is ignored and the text is parsed as a decimal float in the current culture,
        /// not in the format info passed elsewhere.
        /// </summary>
        internal override object FromString(string value, int radix)
        {
            //Silverlight workaround
            return Convert.ToSingle(value, CultureInfo.CurrentCulture);
        }

        internal override string ToString(object value, NumberFormatInfo formatInfo)
        {
            // "R" round-trips, so 0.1f gives "0.1" and that text parses back to the same float.
            return ((float)value).ToString("R", formatInfo);
        }

        /// <summary>
        /// Stops the base class from trying hexadecimal parsing, since the radix overload above
        /// cannot honour it.
        /// </summary>
        internal override bool AllowHex { get { return false; } }

        internal override Type TargetType { get { return typeof(Single); } }
      #endregion Internal
    }

    /// <summary>
    /// Converts a System.TimeSpan to/from a string.  
    /// </summary>
    public class TimeSpanConverter : TypeConverter
    {
        /// <summary>
        /// Returns whether this converted can convert an object of one type to the type of this converter.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only strings are handled here. Other source types are left to the base
            // TypeConverter.
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Converts the given object to the type of this converter.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string timeString;
            TimeSpan timeSpan;

            if (value is string)
            {
                // Trimming first lets padded input such as " 01:30:00 " parse.
                timeString = ((string)value).Trim();

                try
                {
                    // Silverlight doesn't have a TimeSpan.ParseExact nor a way to change NumberFormatInfo,
                    // so this converter is hard coded to the "c" format required by XAML.
                    timeSpan = TimeSpan.Parse(timeString, CultureInfo.CurrentCulture);
                }
                catch (FormatException)
                {
                    // The original message and stack are dropped, so callers only see a generic
                    // format error.
                    throw new FormatException();
                }
            }
            else
            {
                // Non-string input goes to the base converter, which throws NotSupportedException
                // for types it cannot convert.
                return base.ConvertFrom(context, culture, value);
            }

            return timeSpan;
        }

        /// <summary>
        /// Returns whether this converted can convert an object of the given type to the type of this converter.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only a TimeSpan value going to string is handled. For example, 1 day 2 hours gives
            // "1.02:00:00", which the parse above reads back.
            if (destinationType == typeof(string) &&
                value is TimeSpan)
            {
                // Silverlight doesn't have a TimeSpan.ToString (string, TimeFormatInfo), so use TimeSpan's default ToString.
                return ((TimeSpan)value).ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Converts an UInt16 to and from a System.Double using the 
    /// target and source type converters.
    /// </summary>
    public class UInt16Converter : BaseNumberConverter
    {
      #region Internal

        internal override object FromString(string value, CultureInfo culture)
        {
            return UInt16.Parse(value, culture);
        }

        internal override object FromString(string value, NumberFormatInfo formatInfo)
        {
            return UInt16.Parse(value, NumberStyles.Integer, formatInfo);
        }

        internal override object FromString(string value, int radix)
        {
            return Convert.ToUInt16(value, radix);
        }

        internal override string ToString(object value, NumberFormatInfo formatInfo)
        {
            return ((UInt16)value).ToString("G", formatInfo);
        }

        internal override Type TargetType { get { return typeof(UInt16); } }

      #endregion Internal
    }

    /// <summary>
    /// Converts an UInt32 to and from a System.Double using the 
    /// target and source type converters.
    /// </summary>
    public class UInt32Converter : BaseNumberConverter
    {
      #region Internal 

        internal override object FromString(string value, CultureInfo culture)
        {
            return UInt32.Parse(value, culture);
        }

        internal override object FromString(string value, NumberFormatInfo formatInfo)
        {
            return UInt32.Parse(value, NumberStyles.Integer, formatInfo);
        }

        internal override object FromString(string value, int radix)
        {
            return Convert.ToUInt32(value, radix);
        }

        internal override string ToString(object value, NumberFormatInfo formatInfo)
        {
            return ((UInt32)value).ToString("G", formatInfo);
        }

        internal override Type TargetType { get { return typeof(UInt32); } }

      #endregion Internal

    }

    /// <summary>
    /// Converts an UInt64 to and from a System.Double using the 
    /// target and source type converters.
    /// </summary>
    public class UInt64Converter : BaseNumberConverter
    {
      #region Internal

        internal override object FromString(string value, CultureInfo culture)
        {
            return UInt64.Parse(value, culture);
        }

        internal override object FromString(string value, NumberFormatInfo formatInfo)
        {
            return UInt64.Parse(value, NumberStyles.Integer, formatInfo);
        }

        internal override object FromString(string value, int radix)
        {
            return Convert.ToUInt64(value, radix);
        }

        internal override string ToString(object value, NumberFormatInfo formatInfo)
        {
            return ((UInt64)value).ToString("G", formatInfo);
        }

        internal override Type TargetType { get { return typeof(UInt64); } }

      #endregion Internal
    }

}
