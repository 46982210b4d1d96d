/*
 * Exception type with the usual constructors plus one taking only an inner exception, which
 * supplies a fixed message pointing to that inner exception.
 */
using System;

namespace Core.Framework.Extension.Exceptions
{
    public class FailOnlyIfTestToolsEnabledException : Exception
    {
        public FailOnlyIfTestToolsEnabledException()
        {
        }

        public FailOnlyIfTestToolsEnabledException(string message) : base(message)
        {
        }

        public FailOnlyIfTestToolsEnabledException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public FailOnlyIfTestToolsEnabledException(Exception innerException) : base("See inner exception for details", innerException)
        {
        }
    }
}
