using System;
using System.ComponentModel;

namespace CALNOREN.ComponentModel
{
    /// <summary>
    /// 指定属性或事件在属性浏览器中所显示的显示名。显示目标可以通过该特性获取显示友好名称。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class DisplayNameAttribute : Attribute
    {
        /// <summary>
        /// 初始化一个 <see cref="DisplayNameAttribute"/> 实例。
        /// </summary>
        /// <param name="displayName">显示名称。</param>
        /// <exception cref="System.ArgumentNullException">displayName 为 null 或空字符串。</exception>
        public DisplayNameAttribute(string displayName)
        {
            // Empty text is rejected along with null, and both cases throw ArgumentNullException.
            // DisplayName is therefore never null or empty.
            if (string.IsNullOrEmpty(displayName))
            {
                throw new ArgumentNullException("displayName");
            }

            DisplayName = displayName;
        }

        /// <summary>
        /// 获取显示名称。
        /// </summary>
        public string DisplayName
        {
            get;
            // The private setter fixes the name once the attribute is constructed.
            private set;
        }
    }
}
