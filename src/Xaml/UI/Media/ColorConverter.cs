/*
 * Converts between strings and WPF Color values through the TypeConverter machinery. ConvertFrom
 * accepts only strings and hands them to ParseColor. ParseColor uses KnownColors.MatchColor to
 * tell hex text from a name, then either decodes the digits through ParseHexColor and ParseHexChar
 * or looks the name up as a KnownColor. ConvertTo goes the other way and turns a Color into a
 * copy, a KnownColor, or a name string with a fallback form. Malformed text ends in a
 * FormatException.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Media;

namespace CALNOREN.Xaml.UI.Media
{
    /// <summary>
    /// TypeConverter to convert to and from Colors and other types.
    /// This was grabbed from the SVN Silverlight toolkit - http://silverlight.codeplex.com/SourceControl/changeset/1c0bb837fb44f9e29a7ee41a33beb60b8104ef66#Toolkit/Src/Controls/Toolkit/Common/ColorConverter.cs
    /// and altered to fit our herd.
    /// </summary>
    public class ColorConverter : TypeConverter
    {

        #region Public Methods

        /// <summary>
        /// Strings are the one source type added here beyond what the base converter allows, which
        /// matches the string-only check in ConvertFrom.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) ||
                base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(Color) || 
                    destinationType == typeof(long) ||
                    destinationType == typeof(KnownColor) ||
                     base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context,
            CultureInfo culture, object value)
        {
            if (value == null)
            {
                // GetConvertFromException throws its NotSupportedException itself, so a null value
                // leaves from inside that call.
                throw GetConvertFromException(value);
            }

            if (!(value is string))
            {
                throw new ArgumentException("Can only convert from a String");
            }

            return ParseColor(value as string);
        }

        /// <summary>
        /// Each branch here needs both a Color value and a destination type; any other pairing,
        /// including a value that is not a Color, goes to the base TypeConverter.
        /// </summary>
        public override Object ConvertTo(ITypeDescriptorContext context,
                  CultureInfo culture, Object value, Type destinationType)
        {
            if ((destinationType != null) &&
                (value is Color))
            {
                if (destinationType == typeof(Color))
                {
                    Color c = (Color)value;
                    // Rebuilds the color from its four channels and returns a new boxed Color
                    // equal to the input.
                    return Color.FromArgb(c.A, c.R, c.G, c.B);
                }

                if (destinationType == typeof(KnownColor))
                {
                    return KnownColors.KnownColorFromColor((Color)value);
                }
                
                if (destinationType == typeof(String))
                {
                    KnownColor knownColor = KnownColors.KnownColorFromColor((Color)value);
                    string knownColorString = knownColor.ToString();

                    // This is the text KnownColor.ToString gives when no named field holds the
                    // value; in that case the Color's own ToString form is returned instead of a
                    // name.
                    if (knownColorString == "UnknownColor")
                    {
                        return ((Color)value).ToString();
                    }

                    return knownColorString;
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        internal static Color ParseColor(string color)
        {
            bool isKnownColor;
            bool isHexColor;
            // MatchColor returns the text to parse and sets two flags; if neither flag is set, the
            // input is rejected before any digit is read.
            string trimmedColor = KnownColors.MatchColor(color, out isKnownColor, out isHexColor);
            if (!isKnownColor && !isHexColor)
            {
                throw new FormatException("IllegalToken");
            }

            if (isHexColor)
            {
                return ParseHexColor(trimmedColor);
            }

            // A name that passes MatchColor but has no KnownColor entry is rejected in the same
            // way as unrecognized text.
            KnownColor knownColor = KnownColors.ColorStringToKnownColor(trimmedColor);
            if (knownColor == KnownColor.UnknownColor)
            {
                throw new FormatException("IllegalToken");
            }
            else
            {
                // The cast uses KnownColor's implicit conversion, which unpacks its ARGB integer
                // into four bytes.
                return (Color)knownColor;
            }
        }

        /// <summary>
        /// The length picks the layout and counts the leading character at index 0, which is
        /// skipped: over 7 reads #AARRGGBB, 6 or 7 reads #RRGGBB, 5 reads #ARGB, and anything
        /// shorter reads #RGB. Alpha stays 0xff unless the text carries it.
        /// </summary>
        static Color ParseHexColor(string trimmedColor)
        {
            int a, r, g, b;
            a = 0xff;
            if (trimmedColor.Length > 7)
            {
                // #AARRGGBB
                a = ParseHexChar(trimmedColor[1]) * 16 + ParseHexChar(trimmedColor[2]);
                r = ParseHexChar(trimmedColor[3]) * 16 + ParseHexChar(trimmedColor[4]);
                g = ParseHexChar(trimmedColor[5]) * 16 + ParseHexChar(trimmedColor[6]);
                b = ParseHexChar(trimmedColor[7]) * 16 + ParseHexChar(trimmedColor[8]);
            }
            else if (trimmedColor.Length > 5)
            {
                // #RRGGBB
                r = ParseHexChar(trimmedColor[1]) * 16 + ParseHexChar(trimmedColor[2]);
                g = ParseHexChar(trimmedColor[3]) * 16 + ParseHexChar(trimmedColor[4]);
                b = ParseHexChar(trimmedColor[5]) * 16 + ParseHexChar(trimmedColor[6]);
            }
            else if (trimmedColor.Length > 4)
            {
                // #ARGB
                a = ParseHexChar(trimmedColor[1]);
                a = a + (a * 16);
                r = ParseHexChar(trimmedColor[2]);
                r = r + (r * 16);
                g = ParseHexChar(trimmedColor[3]);
                g = g + (g * 16);
                b = ParseHexChar(trimmedColor[4]);
                b = b + (b * 16);
            }
            else
            {
                // #RGB
                r = ParseHexChar(trimmedColor[1]);
                // Each short-form digit is widened to a byte by adding it to itself times 16. For
                // #F80: r = 15 + 240 = 255, g = 8 + 128 = 136, b = 0.
                r = r + (r * 16);
                g = ParseHexChar(trimmedColor[2]);
                g = g + (g * 16);
                b = ParseHexChar(trimmedColor[3]);
                b = b + (b * 16);
            }

            return Color.FromArgb((byte)a, (byte)r, (byte)g, (byte)b);
        }

        /// <summary>
        /// Maps one hex digit in either case to 0 through 15, so 'c' and 'C' both give 12; any
        /// other character throws a FormatException.
        /// </summary>
        static int ParseHexChar(char c)
        {
            int val = (int)c;
            if ((val >= (int)'0') && (val <= (int)'9'))
            {
                return (val - (int)'0');
            }

            // Next try lowercase characters
            if ((val >= (int)'a') && (val <= (int)'f'))
            {
                return (val - (int)'a' + 10);
            }

            // Finally, try uppercase characters
            if ((val >= (int)'A') && (val <= (int)'F'))
            {
                return (val - (int)'A' + 10);
            }

            throw new FormatException("IllegalToken");
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Builds and throws a NotSupportedException whose message names the runtime converter type
        /// and either the value's full type name or 'ToStringNull'.
        /// </summary>
        protected Exception GetConvertFromException(object value)
        {
            string valueString;
            if (value == null)
            {
                valueString = "ToStringNull";
            }
            else
            {
                valueString = value.GetType().FullName;
            }

            throw new NotSupportedException("ConvertFromException for Converter: " + this.GetType().Name + " attempting to convert [ " + valueString + " ]");
        }

        #endregion
    }
}
