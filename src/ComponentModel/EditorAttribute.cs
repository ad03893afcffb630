using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace CALNOREN.ComponentModel
{
    /// <summary>
    /// 指示在设计时不需要视觉编辑器指定属性的值。
    /// </summary>
    /// <remarks>
    /// 该属性目前用于编辑器模块的属性值更改器类型标识。
    /// </remarks>
    /// <exception cref="System.ArgumentNullException">指定 type 参数为空引用（在 Visual Basic 中为 Nothing）。</exception>
    [SuppressMessage("Microsoft.Usage", "CA2243:AttributeStringLiteralsShouldParseCorrectly", Justification = "No any do that.")]
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class EditorAttribute : Attribute
    {
        /// <summary>
        /// This is empty only after the parameterless constructor. The other constructors reject
        /// null and empty input.
        /// </summary>
        private string typeName;

        /// <summary>
        /// 初始化一个 EditorAttribute 类的新实例。
        /// </summary>
        public EditorAttribute()
        {
            this.typeName = string.Empty;
        }

        /// <summary>
        /// 使用基编辑器类型的名称和编辑器自身类型的名称，初始化一个 EditorAttribute 类的新实例。
        /// </summary>
        /// <param name="typeName">编辑器的类型名称。</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="typeName"/> 参数为空引用（在 Visual Basic 中为 Nothing）。</exception>
        public EditorAttribute(string typeName)
        {
            // Null, empty and whitespace-only names are rejected. The text is kept as given and is
            // not resolved to a type.
            Guard.ArgumentNotNullOrEmptyOrWhitespace(typeName, "typeName");

            // 这可能不是类型名称.
            this.typeName = typeName;
        }

        /// <summary>
        /// （重载）使用基编辑器类型和实际编辑器自身类型初始化“编辑器定义”类的新实例。
        /// </summary>
        /// <param name="type">编辑器的类型。</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="type"/> 参数为空引用（在 Visual Basic 中为 Nothing）。</exception>
        public EditorAttribute(Type type)
        {
            Guard.ArgumentNotNull(type, "type");

            // The assembly-qualified name is stored. An instance built from a string equals this
            // one only if the string matches that full name exactly.
            this.typeName = type.AssemblyQualifiedName;
        }

        /// <summary>
        /// 获取定义编辑器类型的名称。
        /// </summary>
        /// <value>
        /// 编辑器类型的名称。
        /// </value>
        public string EditorTypeName
        {
            get
            {
                return this.typeName;
            }
        }

        #region Object members.

        /// <summary>
        /// 如果指定的 EditorAttribute 的基类型和类型都与这个实例相同，则返回 true。
        /// </summary>
        /// <param name="obj">要比较的 EditorAttribute 对象。</param>
        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            EditorAttribute attr = obj as EditorAttribute;

            // Instances are equal when their stored names match by ordinal string comparison. How
            // the instance was constructed does not matter.
            return attr != null && (attr.typeName == this.typeName);
        }

        /// <summary>
        /// 返回与该实例关联的哈希代码。
        /// </summary>
        /// <returns>该实例的哈希代码。</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion
    }
}
