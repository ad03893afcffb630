/*
 * Attribute carrying one flag that says whether a property name should be shown in parentheses.
 * Equality compares only that flag, and the static Default instance holds false, so
 * IsDefaultAttribute is true exactly when the flag is false.
 */
using System;
using System.ComponentModel;

namespace CALNOREN.ComponentModel
{
    /// <summary>
    /// 指示是否在其标记的属性名称（如在属性窗口中显示的属性名称）周围显示括号。
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ParenthesizePropertyNameAttribute : Attribute
    {
        /// <summary>
        /// The parameterless form sets the flag to false, which is the value Default is built with.
        /// </summary>
        public ParenthesizePropertyNameAttribute()
            : this(false)
        {
        }

        public ParenthesizePropertyNameAttribute(bool needParenthesis)
        {
            this.needParenthesis = needParenthesis;
        }

        private bool needParenthesis;

        /// <summary>
        /// 获取一个值，该值指示是否应使用括号显示属性名。
        /// </summary>
        public bool NeedParenthesis
        {
            get
            {
                return this.needParenthesis;
            }
        }
        
        /// <summary>
        /// “相等”运算符的实现。
        /// </summary>
        /// <param name="obj">要与此实例进行比较的实例。</param>
        /// <returns>如果两个实例都相等，则为 true；否则为 false。</returns>
        public override bool Equals(object obj)
        {
            ParenthesizePropertyNameAttribute other = obj as ParenthesizePropertyNameAttribute;
            // Any other type, or null, compares unequal; two distinct instances with the same flag
            // compare equal.
            return other != null && other.NeedParenthesis == this.needParenthesis;
        }

        /// <summary>
        /// 获取此实例的哈希代码。
        /// </summary>
        /// <returns>表示此实例的哈希代码的整数值。</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// 获取一个默认特性。
        /// </summary>
        /// <remarks>
        /// 这个特性被 <see cref="NeedParenthesis"/> 的默认值初始化。
        /// </remarks>
        public static readonly ParenthesizePropertyNameAttribute Default = new ParenthesizePropertyNameAttribute();

        /// <summary>
        /// 根据 <see cref="Equals(Object)"/> 方法的比较规则，确定当前特性的值是否是默认特性类型中定义的默认值。
        /// </summary>
        /// <returns>如果对象相等，则为 true；否则为 false。</returns>
        public override bool IsDefaultAttribute()
        {
            // For example, new ParenthesizePropertyNameAttribute(true) returns false here, since
            // its flag differs from Default's false.
            return this.Equals(Default);
        }
    }
}
