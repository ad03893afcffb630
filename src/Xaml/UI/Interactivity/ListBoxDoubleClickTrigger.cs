using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace CALNOREN.Xaml.UI.Interactivity
{
    /// <summary>
    /// This trigger fires when the target object is double clicked.
    /// </summary>
    public class ListBoxDoubleClickTrigger : DoubleClickTrigger<ListBox>
    {

        #region Public Constructors

        public ListBoxDoubleClickTrigger()
        {
        }

        #endregion
        #region Protected Methods

        /// <summary>
        /// Called after the trigger is attached to an AssociatedObject.
        /// </summary>
        protected override void ConnectEvent()
        {
            // The handler is on the whole ListBox, so the sender is always the ListBox and any two
            // quick clicks anywhere in it count, even on different items. It also sees the presses
            // that the items mark handled.
            this.AssociatedObject.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(this.AssociatedObject_MouseLeftButtonDown), true);
        }

        /// <summary>
        /// Called when the trigger is being detached from its AssociatedObject, but before it has actually occurred.
        /// </summary>
        protected override void DisconnectEvent()
        {
            this.AssociatedObject.RemoveHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(this.AssociatedObject_MouseLeftButtonDown));
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Fires on button down rather than button up, unlike the grid trigger.
        /// </summary>
        private void AssociatedObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DoubleClickDetection.ProcessClick(sender))
            {
                this.OnDoubleClick();
            }
        }
        #endregion
    }
}
