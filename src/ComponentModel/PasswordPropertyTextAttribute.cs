using System;
using System.ComponentModel;

namespace CALNOREN.ComponentModel
{
    /// <summary>
    /// 指示是否对该属性的值使用密码字符进行编辑。
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PasswordPropertyTextAttribute : Attribute
    {
        /// <summary>
        /// The parameterless form means false, so such an instance equals No and Default.
        /// </summary>
        public PasswordPropertyTextAttribute()
            : this(false)
        {
        }

        public PasswordPropertyTextAttribute(bool password)
        {
            this._password = password;
        }

        private bool _password;

        /// <summary>
        /// 获取 <see cref="PasswordPropertyTextAttribute"/> 是否应该使用密码字符编辑该属性的值。
        /// </summary>
        public bool Password
        {
            get
            {
                return this._password;
            }
        }

        /// <summary>
        /// 指示此实例是否等于指定的 <see cref="PasswordPropertyTextAttribute"/>。
        /// </summary>
        /// <param name="obj">要与此实例进行比较的实例。</param>
        /// <returns>如果 <see cref="PasswordPropertyTextAttribute"/> 的值相等，则为 true；否则为 false。</returns>
        public override bool Equals(object obj)
        {
            PasswordPropertyTextAttribute other = obj as PasswordPropertyTextAttribute;
            // Equality depends only on the flag, so any instance built with false equals No.
            return other != null && other.Password == _password;
        }

        /// <summary>
        /// 返回此实例的哈希代码。
        /// </summary>
        /// <returns>表示此实例的哈希代码的值。</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// 指定对值不使用密码字符。此静态字段只读。
        /// </summary>
        public static readonly PasswordPropertyTextAttribute No = new PasswordPropertyTextAttribute(false);

        /// <summary>
        /// 指定默认值（即 No）。
        /// </summary>
        public static readonly PasswordPropertyTextAttribute Default = No;

        /// <summary>
        /// 指定对值使用密码字符。此静态字段只读。
        /// </summary>
        public static readonly PasswordPropertyTextAttribute Yes = new PasswordPropertyTextAttribute(true);

        /// <summary>
        /// 根据 <see cref="Equals(Object)"/> 方法的比较规则，确定当前特性的值是否是默认特性类型中定义的默认值。
        /// </summary>
        /// <returns>如果对象相等，则为 true；否则为 false。</returns>
        public override bool IsDefaultAttribute()
        {
            // Default is assigned from No, and static fields initialize in textual order. No must
            // stay declared above Default, or Default would be null and this would always return
            // false.
            return this.Equals(Default);
        }
    }
}
