namespace CALNOREN.Xaml.UI.Interactivity
{
    using System;

    /// <summary>
    /// Defines a common interface used for all DoubleClick Actions.
    /// </summary>
    public interface IDoubleClickAction
    {
        /// <summary>
        /// Compels the adapter object to call the Invoke method of its underlying
        /// Action collection, from within the DoubleClick event handler.
        /// </summary>
        void DoubleClickInvoke();
    }
}
