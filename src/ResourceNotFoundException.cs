using System;

namespace CALNOREN
{
    /// <summary>
    /// The exception that is thrown when a requested resource cannot be found.
    /// </summary>
    public class ResourceNotFoundException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceNotFoundException"/> class with a
        /// message that names the missing resource.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ResourceNotFoundException(string message)
            : base(message)
        {
        }
    }
}
