namespace CALNOREN.Xaml.UI.Controls
{
    using System.ComponentModel;
    using CALNOREN.ComponentModel;

    /// <summary>
    /// Models DataGrid editors and provides access to common members.
    /// </summary>
    public interface IPropertyGridEditor : IEditableObject
    {
        /// <summary>
        /// Gets the CALNOREN Property Descriptor.
        /// </summary>
        /// <value>The CALNOREN Property Descriptor.</value>
        CALNORENPropertyDescriptor Descriptor { get; }

        /// <summary>
        /// Gets the PropertyGridEntry associated with the generating PropertyGridItemBase.
        /// </summary>
        /// <value>The PropertyGridEntry associated with the generating PropertyGridItemBase.</value>
        PropertyGridEntry PropertyEntry { get; }
    }
}
