using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Shapes;

namespace CALNOREN.Xaml.UI.Interactivity
{
    /// <summary>
    /// This trigger fires when the target object is double clicked.
    /// </summary>
    public class RectangleDoubleClickTrigger : DoubleClickTrigger<Rectangle>
    {

        #region Public Constructors

        public RectangleDoubleClickTrigger()
        {
        }

        #endregion
        #region Protected Methods

        /// <summary>
        /// Called after the trigger is attached to an AssociatedObject.
        /// </summary>
        protected override void ConnectEvent()
        {
            // The whole rectangle is the click target; the sender passed to detection is the
            // rectangle itself.
            this.AssociatedObject.MouseLeftButtonDown += this.AssociatedObject_MouseLeftButtonDown;
        }

        /// <summary>
        /// Called when the trigger is being detached from its AssociatedObject, but before it has actually occurred.
        /// </summary>
        protected override void DisconnectEvent()
        {
            this.AssociatedObject.MouseLeftButtonDown -= this.AssociatedObject_MouseLeftButtonDown;
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Both clicks of a pair must come from this same rectangle to count as a double click.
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
