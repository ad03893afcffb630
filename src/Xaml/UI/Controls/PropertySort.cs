namespace CALNOREN.Xaml.UI.Controls
{
    /// <summary>
    /// Specifies how to order the items in a PropertyGrid.
    /// </summary>
    public enum PropertySort
    {
        /// <summary>
        /// No categories, alphabetical order.
        /// </summary>
        Alphabetical,

        /// <summary>
        /// Categories, alphabetically by category and property name within the category.
        /// </summary>
        CategorizedAlphabetical,

        /// <summary>
        /// Categories, alphabetically sorted by property name within a category.
        /// </summary>
        Categorized
    }
}
