namespace CALNOREN.Xaml.UI.Controls
{
    using System;

    /// <summary>
    /// Provides a uniform interface for interacting with any editor dialog.
    /// </summary>
    public interface IEditorDialog
    {
        /// <summary>
        /// Notification event triggered when the dialog box is closed
        /// in response to the Close() function.
        /// </summary>
        event EventHandler Closed;

        /// <summary>
        /// Opens a modeless window.
        /// </summary>
        void Show();

        /// <summary>
        /// Closes the modeless window.
        /// </summary>
        void Close();

        /// <summary>
        /// Commits pending edits in the dialog; it is separate from Close, which only dismisses the
        /// window.
        /// </summary>
        void EndEdit();
    }
}
