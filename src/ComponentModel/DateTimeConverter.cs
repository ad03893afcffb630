/*
 * Converts DateTime values to and from strings for the component model, treating DateTime.MinValue
 * and a blank string as each other's counterpart so an unset value round-trips as empty text.
 * Parsing uses the date format of the given culture. Formatting picks a date-only or a
 * date-and-time pattern by whether the time of day is exactly midnight. Any other source or
 * destination type goes to the TypeConverter base.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace CALNOREN.ComponentModel
{
    /// <summary>
    /// <see cref="System.DateTime"/> 类型的转换程序。
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "No instance.")]
    public class DateTimeConverter : TypeConverter
    {
        /// <summary>
        /// 确定转换器是否可将对象从源类型转换为本机类型。
        /// </summary>
        /// <param name="context">提供格式上下文的 <see cref="System.ComponentModel.ITypeDescriptorContext"/>。</param>
        /// <param name="sourceType">表示源转换类型的 <see cref="System.Type"/>。</param>
        /// <returns>如果可以执行转换，则为 <b>true</b> ；否则为 <b>false</b>。</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// 确定转换器是否可将对象转换为指定类型。
        /// </summary>
        /// <param name="context">提供格式上下文的 <see cref="System.ComponentModel.ITypeDescriptorContext"/>。</param>
        /// <param name="destinationType">表示目标转换类型的 <see cref="System.Type"/>。</param>
        /// <returns>如果可以执行转换，则为 <b>true</b> ；否则为 <b>false</b>。</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// 将指定值转换为转换器的类型。
        /// </summary>
        /// <param name="context">实现 <see cref="System.ComponentModel.ITypeDescriptorContext"/> 的对象，提供此转换器的上下文。</param>
        /// <param name="culture">用作当前区的 <see cref="System.Globalization.CultureInfo"/>。</param>
        /// <param name="value">要转换的 <see cref="System.Object"/>。</param>
        /// <returns>已转换值的 <see cref="System.Object"/>。此方法需要替代。</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string dstr = value as string;
            if (dstr != null)
            {
                // Trimming first means whitespace-only input counts as empty and becomes
                // DateTime.MinValue instead of failing to parse.
                dstr = dstr.Trim();
                if (dstr.Length == 0)
                {
                    return DateTime.MinValue;
                }

                // Get Date/Time format info
                DateTimeFormatInfo dfmt = null;

                if (culture != null)
                {
                    // When no format object is obtained, including when culture is null, parsing
                    // falls through to the culture overload; DateTime.Parse with a null provider
                    // uses the current culture.
                    dfmt = (DateTimeFormatInfo)culture.GetFormat(typeof(DateTimeFormatInfo));
                }

                if (dfmt != null)
                {
                    return DateTime.Parse(dstr, dfmt);
                }

                return DateTime.Parse(dstr, culture);
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// 将给定值对象转换为指定的类型。
        /// </summary>
        /// <param name="context">实现 <see cref="System.ComponentModel.ITypeDescriptorContext"/> 的对象，提供此转换器的上下文。</param>
        /// <param name="culture">要用作当前区的 <see cref="System.Globalization.CultureInfo"/>。</param>
        /// <param name="value">要转换的 <see cref="System.Object"/>。</param>
        /// <param name="destinationType">要转换到的 <see cref="System.Type"/>。</param>
        /// <returns>表示转换后的 <paramref name="value"/> 的 <see cref="System.Object"/>。</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is DateTime)
            {
                string fmt;
                DateTime t = (DateTime)value;
                // MinValue is written as an empty string, matching ConvertFrom, which reads empty
                // text back as MinValue.
                if (t == DateTime.MinValue)
                {
                    return string.Empty;
                }

                // A null culture is replaced by the current culture so that GetFormat below has an
                // object to call.
                if (culture == null)
                {
                    culture = CultureInfo.CurrentCulture;
                }

                DateTimeFormatInfo dfmt = (DateTimeFormatInfo)culture.GetFormat(typeof(DateTimeFormatInfo));

                // This is a reference comparison, so only the CultureInfo.InvariantCulture
                // instance takes the fixed-format branch. For it, a midnight value becomes a
                // sortable year-month-day string with no time.
                if (culture == CultureInfo.InvariantCulture)
                {
                    // TotalSeconds includes fractions, so a time of 00:00:00.5 gives 0.5 and keeps
                    // its time part; only an exact midnight is treated as date-only.
                    if (t.TimeOfDay.TotalSeconds == 0)
                    {
                        return t.ToString("yyyy-MM-dd", culture);
                    }
                    else
                    {
                        return t.ToString(culture);
                    }
                }
                else
                {
                    // Get Date/Time format info
                    if (t.TimeOfDay.TotalSeconds == 0)
                    {
                        // Other cultures use their own short patterns; for example, a time of
                        // 08:30 gets the short date pattern, a space, and then the short time
                        // pattern.
                        fmt = dfmt.ShortDatePattern;
                    }
                    else
                    {
                        fmt = dfmt.ShortDatePattern + " " + dfmt.ShortTimePattern;
                    }

                    return t.ToString(fmt, culture);
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
