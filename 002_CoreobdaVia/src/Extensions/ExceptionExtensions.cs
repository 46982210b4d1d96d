/*
 * Derives a numeric code from an exception or a stack trace, so that failures with the same type
 * and call shape yield the same code. The exception path seeds the hash with the innermost
 * exception's type name, then folds in at most the first five frames; the stack-trace path starts
 * from zero. FormatCode renders any code as '#' plus eight hex digits, with an optional leading
 * prefix.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Core.Framework.Extension.Utils;

namespace Core.obdaVia.Extensions
{
    public static class ExceptionExtensions
    {
        private const int MaxValuableStackTrace = 5;
        private const char ExceptionCodePrefix = '#';

        public static string ToFormattedCode(this Exception @this, string? prefix = null)
        {
            return FormatCode(CalculateCode(@this), prefix);
        }

        public static uint CalculateCode(this Exception @this)
        {
            var baseException = @this.GetBaseException();
            // Passing false skips file and line info, so only method identity reaches the hash.
            var stackTrace = new StackTrace(baseException, false);
            var hashOfException = StatisticCustomHashService.GenerateHash(baseException.GetType().Name);

            return CombineStackTrace(hashOfException, stackTrace);
        }

        public static string ToFormattedCode(this StackTrace @this, string? prefix = null)
        {
            return FormatCode(CalculateCode(@this), prefix);
        }

        public static uint CalculateCode(this StackTrace @this)
        {
            return CombineStackTrace(0u, @this);
        }

        public static string FormatCode(uint exceptionCode, string? prefix)
        {
            // X8 gives eight upper-case hex digits with leading zeros: 0x1A2B becomes "00001A2B",
            // giving "#00001A2B", or "Error #00001A2B" with prefix "Error".
            var value = exceptionCode.ToString("X8");
            return prefix == null ? ExceptionCodePrefix + value : $"{prefix} {ExceptionCodePrefix}{value}";
        }

        private static uint CombineStackTrace(uint left, StackTrace stackTrace)
        {
            var frames = stackTrace.GetFrames();
            if (frames == null || frames.Length == 0)
            {
                return left;
            }

            for (var i = 0; i < frames.Length; i++)
            {
                // Only frames 0 to 4 count, and a frame skipped for a null method still uses up
                // one of those five slots.
                if (i >= MaxValuableStackTrace)
                {
                    break;
                }

                var stackFrame = frames[i];
                MethodBase? method = stackFrame.GetMethod();
                if (method == null)
                {
                    continue;
                }

                // Only short names are hashed, so same-named types in different namespaces
                // contribute alike.
                string? type = method.DeclaringType?.Name;
                if (type != null)
                {
                    left = StatisticCustomHashService.GenerateHash(left, type);
                }

                // A method whose name begins with lambda_method adds only its declaring type and
                // parameter types.
                if (!method.Name.StartsWith("lambda_method"))
                {
                    left = StatisticCustomHashService.GenerateHash(left, method.Name);
                }

                ParameterInfo[] parameters = method.GetParameters();
                foreach (ParameterInfo parameterInfo in parameters)
                {
                    left = StatisticCustomHashService.GenerateHash(left, parameterInfo.ParameterType.Name);
                }
            }

            return left;
        }
    }
}
