using System.Windows;
using Microsoft.Expression.Interactivity.Core;

namespace CALNOREN.Xaml.UI.Interactivity
{
    /// <summary>
    /// This action calls a method when the target object is double clicked.
    /// </summary>
    public sealed class DoubleClickMethodCallAction : CallMethodAction, IDoubleClickAction
    {

        /// <summary>
        /// Lets a double-click trigger call the method through the interface, passing no event
        /// parameter.
        /// </summary>
        void IDoubleClickAction.DoubleClickInvoke()
        {
            this.Invoke(null);
        }

        protected override void Invoke(object parameter)
        {
            base.Invoke(parameter);
        }
    }
}
