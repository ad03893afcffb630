using System;

namespace CALNOREN
{
    /// <summary>
    /// Common argument checks that throw the standard argument exceptions.
    /// </summary>
    public static class Guard
    {
        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> if the given argument is null.
        /// </summary>
        /// <param name="argumentValue">The argument value to test.</param>
        /// <param name="argumentName">The name of the argument to test.</param>
        /// <exception cref="ArgumentNullException"><paramref name="argumentValue"/> is null.</exception>
        public static void ArgumentNotNull(object argumentValue, string argumentName)
        {
            if (argumentValue == null)
            {
                throw new ArgumentNullException(argumentName);
            }
        }

        /// <summary>
        /// Throws an exception if the tested string argument is null or the empty string.
        /// </summary>
        /// <param name="argumentValue">The argument value to test.</param>
        /// <param name="argumentName">The name of the argument to test.</param>
        /// <exception cref="ArgumentNullException"><paramref name="argumentValue"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="argumentValue"/> is the empty string.</exception>
        public static void ArgumentNotNullOrEmpty(string argumentValue, string argumentName)
        {
            ArgumentNotNull(argumentValue, argumentName);

            // Null and empty are told apart: null is an ArgumentNullException, empty an
            // ArgumentException.
            if (argumentValue.Length == 0)
            {
                throw new ArgumentException("Value cannot be empty.", argumentName);
            }
        }

        /// <summary>
        /// Throws an exception if the tested string argument is null, the empty string or only
        /// white space.
        /// </summary>
        /// <param name="argumentValue">The argument value to test.</param>
        /// <param name="argumentName">The name of the argument to test.</param>
        /// <exception cref="ArgumentNullException"><paramref name="argumentValue"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="argumentValue"/> is empty or only white space.</exception>
        public static void ArgumentNotNullOrEmptyOrWhitespace(string argumentValue, string argumentName)
        {
            ArgumentNotNull(argumentValue, argumentName);

            if (argumentValue.Trim().Length == 0)
            {
                throw new ArgumentException("Value cannot be empty or white space.", argumentName);
            }
        }
    }
}
