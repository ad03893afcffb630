namespace CALNOREN.Xaml.UI.Controls
{
    /// <summary>
    /// Provides a uniform interface for interacting with any editor dialog that can be cancelled.
    /// </summary>
    /// <remarks>
    /// The DialogResult is the resulting indication of how the user has interacted with the dialog box after it
    /// has closed. If the user closes the dialog with the intent to apply changes made in the dialog, the DialogResult
    /// should be true. If the user closes the dialog with the intent to cancel, it should be false. If the DialogResult
    /// value is null, it means the user canceled the dialog or closed it before attempting to interact with it. This state
    /// should be interpreted as cancelled or aborted.
    /// 
    /// <value>The dialog result.</value>
    /// </remarks>
    public interface ICancellableEditorDialog : IEditorDialog
    {
        /// <summary>
        /// Gets a value indicating a true or false result, determined only by completion of the dialog. A null result means
        /// dismissal.
        /// </summary>
        bool? DialogResult { get; }
    }
}
