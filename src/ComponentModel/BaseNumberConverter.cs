using System;
using System.ComponentModel;
using System.Globalization;

namespace CALNOREN.ComponentModel
{
    /// <summary>
    /// Provides a base type converter for nonfloating-point numerical types, which converts them
    /// to and from strings.
    /// </summary>
    public abstract class BaseNumberConverter : TypeConverter
    {
        #region Internal

        /// <summary>
        /// Gets a value indicating whether the text may be given in hexadecimal form, such as
        /// "0x1F" or "&amp;h1F".
        /// </summary>
        internal virtual bool AllowHex
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the type that this converter converts to and from.
        /// </summary>
        internal abstract Type TargetType { get; }

        /// <summary>
        /// Converts the text to the target type, using the given culture.
        /// </summary>
        internal abstract object FromString(string value, CultureInfo culture);

        /// <summary>
        /// Converts the text to the target type, using the given number format.
        /// </summary>
        internal abstract object FromString(string value, NumberFormatInfo formatInfo);

        /// <summary>
        /// Converts the text, written in the given radix, to the target type.
        /// </summary>
        internal abstract object FromString(string value, int radix);

        /// <summary>
        /// Converts a value of the target type to text, using the given number format.
        /// </summary>
        internal abstract string ToString(object value, NumberFormatInfo formatInfo);

        #endregion Internal

        #region Public Methods

        /// <summary>
        /// Determines whether this converter can convert an object of the given source type to the
        /// target type of this converter.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="sourceType">The type to convert from.</param>
        /// <returns><b>true</b> if the conversion can be performed; otherwise, <b>false</b>.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Converts the given text to the target type of this converter.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">The culture whose number format is used; null means the current culture.</param>
        /// <param name="value">The value to convert.</param>
        /// <returns>The converted value.</returns>
        /// <exception cref="FormatException">The text is not a valid value for the target type.</exception>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text != null)
            {
                text = text.Trim();

                try
                {
                    // "0x1F" and "&h1F" are read as hexadecimal, without the prefix.
                    if (AllowHex &&
                        (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ||
                         text.StartsWith("&h", StringComparison.OrdinalIgnoreCase)))
                    {
                        return FromString(text.Substring(2), 16);
                    }

                    if (culture == null)
                    {
                        culture = CultureInfo.CurrentCulture;
                    }

                    NumberFormatInfo formatInfo = (NumberFormatInfo)culture.GetFormat(typeof(NumberFormatInfo));
                    return FromString(text, formatInfo);
                }
                catch (Exception e)
                {
                    // The parse error is kept as the inner exception, so its message can still be
                    // shown.
                    throw new FormatException(string.Format(CultureInfo.CurrentCulture, "{0} is not a valid value for {1}.", text, TargetType.Name), e);
                }
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Converts the given value of the target type to the destination type.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">The culture whose number format is used; null means the current culture.</param>
        /// <param name="value">The value to convert.</param>
        /// <param name="destinationType">The type to convert the value to.</param>
        /// <returns>The converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only a value of the target type is written with the number format. Anything else
            // goes to the base converter.
            if (destinationType == typeof(string) && value != null && TargetType.IsInstanceOfType(value))
            {
                if (culture == null)
                {
                    culture = CultureInfo.CurrentCulture;
                }

                NumberFormatInfo formatInfo = (NumberFormatInfo)culture.GetFormat(typeof(NumberFormatInfo));
                return ToString(value, formatInfo);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        #endregion Public Methods
    }
}
