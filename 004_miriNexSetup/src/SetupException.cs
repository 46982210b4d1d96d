/*
 * Carries a SetupError next to the usual exception data; the constructor taking an inner exception
 * stores the error returned by WithException(innerException), not the one passed in.
 */
using System;
using System.Runtime.Serialization;
using miriNex.Setup.Errors;

namespace miriNex.Setup
{
    [Serializable]
    public class SetupException : Exception
    {
        public SetupException(SetupError error)
        {
            Error = error;
        }

        public SetupException(SetupError error, string message)
            : base(message)
        {
            Error = error;
        }

        public SetupException(SetupError error, Exception innerException)
            : base(null, innerException)
        {
            Error = error.WithException(innerException);
        }

        /// <summary>
        /// Restores only the base Exception state; Error is not set by this constructor.
        /// </summary>
        protected SetupException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public SetupError Error { get; }
    }
}
