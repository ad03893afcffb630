namespace CALNOREN.Xaml.UI.Controls
{
    /// <summary>
    /// Provides a uniform interface for interacting with any editor dialog that gets a generic return value.
    /// </summary>
    /// <remarks>This interface must only be applied to immutable objects, otherwise the application provides no transactional processing
    /// of edited values.</remarks>
    /// <typeparam name="T">The type of the return value.</typeparam>
    public interface IImmutableEditorDialog<T>
        where T : class
    {
        /// <summary>
        /// Gets the value returned by the editor dialog box.
        /// </summary>
        T Value { get; }
    }
}
