/*
 * Base class for triggers that fire on a double-click. A subclass hooks its element's event in
 * ConnectEvent, uses the DoubleClickDetection created on attach, and calls OnDoubleClick.
 * OnDoubleClick runs only the enabled actions that implement IDoubleClickAction.
 */
using System.Windows;
using System.Windows.Interactivity;

using CALNOREN.Xaml.UI.Controls;

namespace CALNOREN.Xaml.UI.Interactivity
{
    public abstract class DoubleClickTrigger<T> : TriggerBase<T>
        where T : UIElement
    {
        private DoubleClickDetection doubleClickDetection;

        protected abstract void ConnectEvent();
        protected abstract void DisconnectEvent();

        protected DoubleClickDetection DoubleClickDetection
        {
            get { return doubleClickDetection; }
            set { doubleClickDetection = value; }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            if (this.AssociatedObject != null)
            {
                // The detector is created before ConnectEvent so that subclass handlers find it
                // ready.
                DoubleClickDetection = new DoubleClickDetection();
                ConnectEvent();
            }
        }

        protected override void OnDetaching()
        {
            // DisconnectEvent runs even when no element was found on attach, so subclasses must
            // handle that case.
            DisconnectEvent();
            base.OnDetaching();
        }

        protected void OnDoubleClick()
        {
            if (this.AssociatedObject != null)
            {
                foreach (System.Windows.Interactivity.TriggerAction action in this.Actions)
                {
                    IDoubleClickAction doubleClickAction = action as IDoubleClickAction;

                    if (doubleClickAction != null && action.IsEnabled)
                    {
                        doubleClickAction.DoubleClickInvoke();
                    }
                }
            }
        }
    }
}
