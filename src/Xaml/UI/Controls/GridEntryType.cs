namespace CALNOREN.Xaml.UI.Controls
{
    /// <summary>
    /// Provide values that determine what kind of <c>PropertyGridEntry</c> this editor can operate on.
    /// </summary>
    public enum GridEntryType
    {
        /// <summary>This editor operates on custom PropertyGridEntries.</summary>
        Property,

        /// <summary>This editor operates on categories.</summary>
        Category,

        /// <summary>This editor operates on individual array values.</summary>
        ArrayValue,

        /// <summary>This editor will be used at the root level.</summary>
        Root
    }
}
