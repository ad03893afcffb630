namespace CALNOREN.ComponentModel
{
    /// <summary>
    /// Identifies editors as being built-in.
    /// </summary>
    /// <remarks>Plugins models with built-in support should implement the necessary interfaces and define how to resolve
    /// each of the properties using this enumeration, otherwise the built-in editor may not know how to handle the property.</remarks>
    internal enum BuiltInEditors
    {
        /// <summary>Identifies <c>DateTimeValueEditor</c> as being built-in.</summary>
        DateTimeValueEditor,

        /// <summary>Identifies <c>BooleanValueEditor</c> as being built-in.</summary>
        BooleanValueEditor,

        /// <summary>Identifies <c>EnumValueEditor</c> as being built-in.</summary>
        EnumValueEditor,

        /// <summary>Identifies <c>EnumFlagValueEditor</c> as being built-in.</summary>
        EnumFlagValueEditor,
        
        /// <summary>Identifies <c>StringValueEditor</c> as being built-in.</summary>
        StringValueEditor,
        
        /// <summary>Identifies <c>ColorValueEditor</c> as being built-in.</summary>
        ColorValueEditor,

        /// <summary>Identifies <c>CollectionValueEditor</c> as being built-in.</summary>
        CollectionValueEditor,

        /// <summary>Identifies <c>ObjectValueEditor</c> as being built-in.</summary>
        ObjectValueEditor,
        
        /// <summary>Identifies <c>ThicknessValueEditor</c> as being built-in.</summary>
        ThicknessValueEditor
    }
}
