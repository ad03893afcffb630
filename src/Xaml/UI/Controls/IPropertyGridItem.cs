namespace CALNOREN.Xaml.UI.Controls
{
    using System;

    /// <summary>
    /// Interface for property grid items such as categories and entries.
    /// </summary>
    public interface IPropertyGridItem
    {
        /// <summary>
        /// Called when this instance is removed from the property grid.
        /// </summary>
        void OnRemoved();

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        object Instance { get; }

        /// <summary>
        /// Gets the category to which this property belongs.
        /// </summary>
        string Category { get; }

        /// <summary>
        /// Gets the translated name or localized name of the item used for display in the UI.
        /// </summary>
        /// <remarks>
        /// Standard .NET behavior; this item will use DisplayName if available,
        /// Name, and then String.Empty as the provided string.
        /// </remarks>
        string DisplayName { get; }

        /// <summary>
        /// Gets the name of the item before translation or localization.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; }

        /// <summary>
        /// Gets the description of the PropertyGridItem.
        /// </summary>
        /// <value>The description.</value>
        string Description { get; }
        
        /// <summary>
        /// Gets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        bool IsSelected { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible.
        /// </summary>
        /// <value><c>true</c> if this instance is visible; otherwise, <c>false</c>.</value>
        bool IsVisible { get; set; }
        
        /// <summary>
        /// Gets a value indicating whether this instance is active.
        /// </summary>
        /// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
        bool IsActive { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is editor focused.
        /// </summary>
        /// <value><c>true</c> if this instance is editor focused; otherwise, <c>false</c>.</value>
        bool IsEditorFocused { get; }

        /// <summary>
        /// Gets or sets the index of the grid in the PropertyGrid widget.
        /// </summary>
        /// <value>The index of the grid.</value>
        int RowIndex { get; set; }

        /// <summary>
        /// Activates this instance.
        /// </summary>
        void Activate();

        /// <summary>
        /// Selects this instance.
        /// </summary>
        void Select();
        
        /// <summary>
        /// Refreshes this instance's content.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Executes the default action associated with this instance which varies
        /// by the widget and type of value it wraps.
        /// </summary>
        void ExecuteDefaultAction();
        
        /// <summary>
        /// Deselects this instance.
        /// </summary>
        void Deselect();
    }
}
