/*
 * Exception type offering the three usual constructors: none, a message, and a message with an
 * inner exception.
 */
using System;

namespace Core.Framework.Extension.Exceptions
{
    public class NotInitializedException : Exception
    {
        public NotInitializedException()
        {
        }

        public NotInitializedException(string message) : base(message)
        {
        }

        public NotInitializedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
