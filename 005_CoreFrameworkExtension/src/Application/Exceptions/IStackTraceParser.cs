/*
 * Contract for reading method signatures out of a stack-trace string and for building a message
 * string from a given number of its lines.
 */
using System.Collections.Generic;

namespace Core.Framework.Extension.Application.Exceptions
{
    public interface IStackTraceParser
    {
        IEnumerable<IMethodSignature> GetMethodsFrom(string stackTrace, bool replaceEncryptedNames);
        string GetCleanExceptionMessage(string stackTrace, int linesToTake);
    }
}
