using System;
#if !SILVERLIGHT
using System.Diagnostics.CodeAnalysis;
#endif
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using CALNOREN.Collections;
using CALNOREN.Resources;

namespace CALNOREN.ComponentModel
{
#if !SILVERLIGHT
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "No instance but with base class.")]
#endif
    public class EnumConverter : TypeConverter
    {
        private Type type;

        public EnumConverter(Type type)
        {
            this.type = type;
        }

        protected virtual IComparer Comparer
        {
            get
            {
                return InvariantComparer.Default;
            }
        }

        protected Type EnumType
        {
            get
            {
                return this.type;
            }
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || sourceType == typeof(Enum[]) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(Enum[]) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            object ret;

            if (value is string)
            {
                try
                {
                    var v = (string)value;
                    
                    // 支持枚举标记的解析
                    if (v.IndexOf(',') != -1)
                    {
                        long longEnum = 0;
                        foreach (string e in v.Split(','))
                        {
                            long eVal = Convert.ToInt64(Enum.Parse(type, e, true), culture);
                            longEnum |= eVal;
                        }

                        ret = Enum.ToObject(type, longEnum);
                    }
                    else
                    {
                        ret = Enum.Parse(type, v, ignoreCase: true);
                    }
                }
                catch (Exception ex)
                {
                    throw new FormatException(ResourceProvider.GetString(StringKeys.InvalidValueForX, (string)value, type.Name), ex);
                }
            }
            else if (value is Enum[])
            {
                long longSrc = 0;

                // 考虑不精确的枚举列表，只要把值加起来就行了。
                foreach (Enum src in (Enum[])value)
                {
                    longSrc |= Convert.ToInt64(src, culture);
                }

                return Enum.ToObject(type, longSrc);
            }
            else
            {
                return base.ConvertFrom(context, culture, value);
            }

            return ret;
        }

        /// <summary>
        /// 将指定的值对象转换为指定类型
        /// </summary>
        /// <param name="context">实现 <see cref="System.ComponentModel.ITypeDescriptorContext"/> 的对象，它提供此转换器的上下文。</param>
        /// <param name="culture">要用作当前区域性的 <see cref="System.Globalization.CultureInfo"/>。</param>
        /// <param name="value">要转换的 <see cref="System.Object"/>。</param>
        /// <param name="destinationType">要转换为的 <see cref="System.Type"/>。</param>
        /// <returns>表示已转换的 <paramref name="value"/> 的 <see cref="System.Object"/>。</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="destinationType"/> 为 null。</exception>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            if (destinationType == typeof(string) && value != null)
            {
                return ((Enum)value).ToString("G");
            }

            if (destinationType == typeof(Enum[]) && value != null)
            {
                if (!type.IsDefined(typeof(FlagsAttribute), false))
                {
                    return new Enum[] { (Enum)Enum.ToObject(type, value) };
                }

                var enums = new List<Enum>();
                Collection<object> allValues = EnumHelper.GetValues(this.type);

                var values = new long[allValues.Count];
                for (int i = 0; i < allValues.Count; i++)
                {
                    values[i] = Convert.ToInt64(allValues[i], culture);
                }

                long longValue = Convert.ToInt64((Enum)value, culture);

                /*
                 * 255(对象枚举) = 240 + 15 = (128 + 64 + 32 + 16) + 15
                 *
                 * [0]
                 * 255 > 240 true
                 * 255 - 240 = 15
                 *
                 * [1] (0)
                 * 15 => 15 true
                 * 15 -  15 = 0
                 *
                 * 结果
                 * 240, 15
                 */

                bool continued = true;

                // 匹配值
                while (continued)
                {
                    // 设置退出标志
                    continued = false;
                    foreach (long v in values)
                    {
                        if (v != 0 && ((v & longValue) == v) || (v == longValue))
                        {
                            enums.Add((Enum)Enum.ToObject(type, v));
                            continued = true;

                            longValue &= ~v;
                            break;
                        }
                    }

                    if (longValue == 0)
                    {
                        break;
                    }
                }

                if (!continued && (longValue != 0))
                {
                    enums.Add((Enum)Enum.ToObject(type, longValue));
                }

                return enums.ToArray();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
