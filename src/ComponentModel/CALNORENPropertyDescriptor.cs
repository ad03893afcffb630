using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Media;
using CALNOREN.Collections;

namespace CALNOREN.ComponentModel
{
    /// <summary>
    /// Describes a property of a type for the property grid: its names, category, converter and
    /// editor, and how to read and write it.
    /// </summary>
    public class CALNORENPropertyDescriptor
    {
        /// <summary>
        /// Orders descriptors by display name, with invariant-culture rules.
        /// </summary>
        public static readonly IComparer Comparer = new DisplayNameComparer();

        /// <summary>
        /// Set by ForceSetReadOnly, for example when the whole grid is read-only.
        /// </summary>
        private bool forceReadOnly;

        /// <summary>
        /// The converter is looked up once; the flag tells a looked-up null from one not yet
        /// looked up.
        /// </summary>
        private TypeConverter converter;
        private bool converterResolved;

        /// <summary>
        /// Initializes a new instance of the <see cref="CALNORENPropertyDescriptor"/> class.
        /// </summary>
        /// <param name="property">The property to describe.</param>
        internal CALNORENPropertyDescriptor(PropertyInfo property)
        {
            this.Property = property;
        }

        /// <summary>
        /// Occurs when a value has been set through <see cref="SetValue"/>.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Occurs when <see cref="SetValue"/> cannot convert or set a value.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> ValueError;

        /// <summary>
        /// Gets the described property.
        /// </summary>
        public PropertyInfo Property
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        public string Name
        {
            get { return this.Property.Name; }
        }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        public Type PropertyType
        {
            get { return this.Property.PropertyType; }
        }

        /// <summary>
        /// Gets a value indicating whether the property has a public setter.
        /// </summary>
        public bool CanWrite
        {
            get { return this.Property.GetSetMethod() != null; }
        }

        /// <summary>
        /// Gets the name to show for the property: its <see cref="DisplayNameAttribute"/>, else its name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                DisplayNameAttribute attribute = GetAttribute<DisplayNameAttribute>();
                return attribute != null ? attribute.DisplayName : this.Name;
            }
        }

        /// <summary>
        /// Gets the description of the property from its <see cref="DescriptionAttribute"/>, else
        /// the empty string.
        /// </summary>
        public string Description
        {
            get
            {
                DescriptionAttribute attribute = GetAttribute<DescriptionAttribute>();
                return attribute != null ? attribute.Description : string.Empty;
            }
        }

        /// <summary>
        /// Gets the category of the property from its <see cref="CategoryAttribute"/>, else the
        /// default category.
        /// </summary>
        public string Category
        {
            get
            {
                // The attribute is read on every call, so a category attribute that works out its
                // text when asked (see ValueTypeCategoryAttribute) stays current.
                CategoryAttribute attribute = GetAttribute<CategoryAttribute>();
                return attribute != null ? attribute.Category : CategoryAttribute.Default.Category;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the property cannot be changed: it has no public
        /// setter, it is marked <c>[ReadOnly(true)]</c>, or it was forced read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                if (this.forceReadOnly || !this.CanWrite)
                {
                    return true;
                }

                ReadOnlyAttribute attribute = GetAttribute<ReadOnlyAttribute>();
                return attribute != null && attribute.IsReadOnly;
            }
        }

        /// <summary>
        /// Gets the type converter for the property, or null if there is none.
        /// </summary>
        /// <remarks>
        /// The converter named by a <see cref="TypeConverterAttribute"/> on the property, else on
        /// its type, is used first; otherwise the library's own converter for the type.
        /// </remarks>
        public TypeConverter Converter
        {
            get
            {
                if (!this.converterResolved)
                {
                    this.converter = CreateConverter();
                    this.converterResolved = true;
                }

                return this.converter;
            }
        }

        /// <summary>
        /// Makes the property read-only, or lets it be writable again, whatever its setter and
        /// attributes say.
        /// </summary>
        /// <param name="readOnly"><b>true</b> to force the property read-only; <b>false</b> to clear that.</param>
        public void ForceSetReadOnly(bool readOnly)
        {
            this.forceReadOnly = readOnly;
        }

        /// <summary>
        /// Gets the attribute of the given type applied to the property.
        /// </summary>
        /// <typeparam name="T">The type of the attribute.</typeparam>
        /// <returns>The attribute, or null if the property has none of that type.</returns>
        public T GetAttribute<T>() where T : Attribute
        {
            // Attribute.GetCustomAttributes also finds attributes inherited from an overridden
            // property. The first is taken when the attribute allows several.
            Attribute[] attributes = Attribute.GetCustomAttributes(this.Property, typeof(T), true);
            return attributes.Length > 0 ? (T)attributes[0] : null;
        }

        /// <summary>
        /// Gets the value of the property on an instance.
        /// </summary>
        /// <param name="instance">The object whose property value is read.</param>
        /// <returns>The property value.</returns>
        public object GetValue(object instance)
        {
            return this.Property.GetValue(instance, null);
        }

        /// <summary>
        /// Sets the value of the property on an instance, converting it to the property type first
        /// when needed, then raises <see cref="ValueChanged"/>.
        /// </summary>
        /// <param name="instance">The object whose property value is set.</param>
        /// <param name="value">The new value.</param>
        /// <remarks>
        /// A conversion or setter failure is not thrown: it raises <see cref="ValueError"/> and the
        /// property keeps its value.
        /// </remarks>
        public void SetValue(object instance, object value)
        {
            try
            {
                object newValue = ConvertValue(value);
                this.Property.SetValue(instance, newValue, null);
            }
            catch (Exception ex)
            {
                // The error is reported once, here. Rethrowing would make the editor show it a
                // second time.
                OnValueError(ex);
                return;
            }

            OnValueChanged();
        }

        /// <summary>
        /// Creates the editor for the property.
        /// </summary>
        /// <returns>The editor, built with this descriptor as its only constructor argument, or
        /// null if the property has no editor.</returns>
        /// <remarks>
        /// The type named by an <see cref="EditorAttribute"/> on the property is used first;
        /// otherwise the built-in editor for the property type.
        /// </remarks>
        public object GetEditor()
        {
            Type editorType = null;

            EditorAttribute editorAttribute = GetAttribute<EditorAttribute>();
            if (editorAttribute != null)
            {
                editorType = Type.GetType(editorAttribute.EditorTypeName);
            }

            // A name that does not resolve falls back to the built-in editor.
            if (editorType == null)
            {
                BuiltInEditors? builtInEditor = GetBuiltInEditor();
                if (builtInEditor.HasValue)
                {
                    editorType = typeof(CALNORENPropertyDescriptor).Assembly.GetType("CALNOREN.Xaml.UI.Controls." + builtInEditor.Value.ToString());
                }
            }

            if (editorType == null)
            {
                return null;
            }

            return Activator.CreateInstance(editorType, new object[] { this });
        }

        /// <summary>
        /// Converts a value to the property type. Null and values already of that type are
        /// returned unchanged.
        /// </summary>
        private object ConvertValue(object value)
        {
            if (value == null || this.PropertyType.IsInstanceOfType(value))
            {
                return value;
            }

            // Text goes through the converter, so it parses the way ValueToString shows it.
            string text = value as string;
            TypeConverter typeConverter = this.Converter;
            if (text != null && typeConverter != null)
            {
                return typeConverter.ConvertFromString(text);
            }

            return Convert.ChangeType(value, this.PropertyType, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Finds the converter for the property. See <see cref="Converter"/>.
        /// </summary>
        private TypeConverter CreateConverter()
        {
            Type type = this.PropertyType;

            TypeConverterAttribute attribute = GetAttribute<TypeConverterAttribute>();
            if (attribute == null)
            {
                attribute = (TypeConverterAttribute)Attribute.GetCustomAttribute(type, typeof(TypeConverterAttribute), true);
            }

            if (attribute != null)
            {
                Type converterType = Type.GetType(attribute.ConverterTypeName);
                if (converterType != null)
                {
                    // A converter such as EnumConverter takes the type it converts.
                    ConstructorInfo typeConstructor = converterType.GetConstructor(new Type[] { typeof(Type) });
                    if (typeConstructor != null)
                    {
                        return (TypeConverter)typeConstructor.Invoke(new object[] { type });
                    }

                    return (TypeConverter)Activator.CreateInstance(converterType);
                }
            }

            if (type.IsEnum)
            {
                return new EnumConverter(type);
            }

            if (type == typeof(Int64))
            {
                return new Int64Converter();
            }

            if (type == typeof(SByte))
            {
                return new SByteConverter();
            }

            if (type == typeof(Single))
            {
                return new SingleConverter();
            }

            if (type == typeof(UInt16))
            {
                return new UInt16Converter();
            }

            if (type == typeof(UInt32))
            {
                return new UInt32Converter();
            }

            if (type == typeof(UInt64))
            {
                return new UInt64Converter();
            }

            if (type == typeof(TimeSpan))
            {
                return new TimeSpanConverter();
            }

            if (type == typeof(DateTime))
            {
                return new DateTimeConverter();
            }

            return null;
        }

        /// <summary>
        /// Picks the built-in editor for the property type, or null if there is none.
        /// </summary>
        private BuiltInEditors? GetBuiltInEditor()
        {
            Type type = this.PropertyType;

            // Enums are checked first, because their type code is that of the underlying integer.
            if (type.IsEnum)
            {
                if (type.IsDefined(typeof(FlagsAttribute), false))
                {
                    return BuiltInEditors.EnumFlagValueEditor;
                }

                return BuiltInEditors.EnumValueEditor;
            }

            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                    return BuiltInEditors.BooleanValueEditor;

                case TypeCode.DateTime:
                    return BuiltInEditors.DateTimeValueEditor;

                case TypeCode.String:
                case TypeCode.Char:
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return BuiltInEditors.StringValueEditor;
            }

            if (type == typeof(Color))
            {
                return BuiltInEditors.ColorValueEditor;
            }

            // Any other type that can be typed in as text.
            TypeConverter typeConverter = this.Converter;
            if (typeConverter != null && typeConverter.CanConvertFrom(typeof(string)))
            {
                return BuiltInEditors.StringValueEditor;
            }

            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                return BuiltInEditors.CollectionValueEditor;
            }

            if (type.IsClass)
            {
                return BuiltInEditors.ObjectValueEditor;
            }

            return null;
        }

        /// <summary>
        /// Raises the <see cref="ValueChanged"/> event.
        /// </summary>
        private void OnValueChanged()
        {
            EventHandler handler = ValueChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the <see cref="ValueError"/> event.
        /// </summary>
        private void OnValueError(Exception exception)
        {
            EventHandler<ExceptionEventArgs> handler = ValueError;
            if (handler != null)
            {
                handler(this, new ExceptionEventArgs(exception));
            }
        }

        /// <summary>
        /// Compares two descriptors by display name.
        /// </summary>
        private sealed class DisplayNameComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                return InvariantComparer.Default.Compare(((CALNORENPropertyDescriptor)x).DisplayName, ((CALNORENPropertyDescriptor)y).DisplayName);
            }
        }
    }
}
