/*
 * Produces a numeric fingerprint string for an exception from the innermost exception's type name
 * and the parser's text for the top five stack-trace lines. The two parts are hashed separately
 * and merged, so the type name fills the upper four digits and the stack text the lower four.
 * Outside the class, instances come only from Create, which supplies StackTraceParser.Create.
 */
using System;
using Core.Framework.Extension.Application.Exceptions;

namespace Core.Framework.Extension.Implementation.Application.Exceptions
{
    public class NumericHashService : INumericHashService
    {
        private const int LinesToTakeFromStackTrace = 5;
        private readonly IStackTraceParser _stackTraceParser;

        public static NumericHashService Create()
        {
            return new NumericHashService(StackTraceParser.Create());
        }
        
        private NumericHashService(IStackTraceParser stackTraceParser)
        {
            _stackTraceParser = stackTraceParser;
        }

        public string CalculateHashCode(Exception exception)
        {
            var baseException = exception.GetBaseException();
            var exceptionName = baseException.GetType().Name;
            // The innermost exception's trace is used; if it has none, the outer exception's trace
            // is used.
            var stackTrace = baseException.StackTrace != null ? baseException.StackTrace : exception.StackTrace;
            var stackTopMethodsString = _stackTraceParser.GetCleanExceptionMessage(stackTrace, LinesToTakeFromStackTrace);

            var exceptionNameHash = NumbericHashCalculator.CalculateHash(exceptionName);
            var stackTopMethodsStringHash = NumbericHashCalculator.CalculateHash(stackTopMethodsString);

            var compositeHash = NumbericHashCalculator.CompositeHash(exceptionNameHash, stackTopMethodsStringHash);
            // No zero padding: left 42 and right 7 give 420007, not 00420007.
            return compositeHash.ToString();
        }
    }
}
