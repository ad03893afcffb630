using System;

namespace CALNOREN.ComponentModel
{
    /// <summary>
    /// Provides data for an event that reports an exception.
    /// </summary>
    public class ExceptionEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExceptionEventArgs"/> class.
        /// </summary>
        /// <param name="exception">The exception that occurred.</param>
        public ExceptionEventArgs(Exception exception)
        {
            this.Exception = exception;
        }

        /// <summary>
        /// Gets the exception that occurred.
        /// </summary>
        public Exception Exception
        {
            get;
            private set;
        }
    }
}
