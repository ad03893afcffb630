using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace CALNOREN.Xaml.UI.Interactivity
{

    /// <summary>
    /// This trigger fires when the target object is double clicked.
    /// </summary>
    public class DataGridDoubleClickTrigger : DoubleClickTrigger<DataGrid>
    {

        #region Public Constructors

        public DataGridDoubleClickTrigger()
        {
        }

        #endregion
        #region Protected Methods

        /// <summary>
        /// Called after the trigger is attached to an AssociatedObject.
        /// </summary>
        protected override void ConnectEvent()
        {
            this.AssociatedObject.LoadingRow += new EventHandler<DataGridRowEventArgs>(OnLoadingRow);
            this.AssociatedObject.UnloadingRow += new EventHandler<DataGridRowEventArgs>(OnUnloadingRow);
        }

        /// <summary>
        /// Called when the trigger is being detached from its AssociatedObject, but before it has actually occurred.
        /// </summary>
        protected override void DisconnectEvent()
        {
            this.AssociatedObject.LoadingRow -= new EventHandler<DataGridRowEventArgs>(OnLoadingRow);
            this.AssociatedObject.UnloadingRow -= new EventHandler<DataGridRowEventArgs>(OnUnloadingRow);
        }
        /// <summary>
        /// Each realized row gets its own handler, so clicks are detected per row rather than on
        /// the grid as a whole.
        /// </summary>
        private void OnLoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.MouseLeftButtonUp += Row_MouseLeftButtonUp;
        }

        /// <summary>
        /// Rows can be recycled, so the handler comes off when a row unloads; otherwise a reused
        /// row would carry a second handler and report each click twice.
        /// </summary>
        private void OnUnloadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.MouseLeftButtonUp -= Row_MouseLeftButtonUp;
        }

        /// <summary>
        /// The clicked row is the sender, so two quick clicks only count as a double click when
        /// they land on the same row object.
        /// </summary>
        private void Row_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (DoubleClickDetection.ProcessClick(sender))
            {
                this.OnDoubleClick();
            }
        }
        #endregion
    }
}
