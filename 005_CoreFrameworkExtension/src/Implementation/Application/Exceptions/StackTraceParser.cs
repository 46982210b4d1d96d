using System;
using System.Collections.Generic;
using System.Linq;
using Core.Framework.Extension.Application.Exceptions;

namespace Core.Framework.Extension.Implementation.Application.Exceptions
{
    /// <summary>
    /// Reads the frames of a .NET stack trace text ("   at Type.Method(Type name, ...) in file:line n").
    /// </summary>
    public class StackTraceParser : IStackTraceParser
    {
        private const string FramePrefix = "at ";
        private const string FileMarker = " in ";

        public static StackTraceParser Create()
        {
            return new StackTraceParser();
        }

        /// <summary>
        /// No name map ships with this library, so replaceEncryptedNames leaves names as they are.
        /// </summary>
        public IEnumerable<IMethodSignature> GetMethodsFrom(string stackTrace, bool replaceEncryptedNames)
        {
            foreach (var frame in GetFrames(stackTrace))
            {
                var open = frame.IndexOf('(');
                var close = frame.LastIndexOf(')');
                if (open < 0 || close < open)
                {
                    yield return new MethodSignature(frame, Array.Empty<string>());
                    continue;
                }

                // Each parameter is "Type name"; only the type is kept.
                var parameters = frame.Substring(open + 1, close - open - 1)
                    .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                    .Select(parameter => parameter.Split(' ')[0])
                    .ToList();
                yield return new MethodSignature(frame.Substring(0, open), parameters);
            }
        }

        /// <summary>
        /// The first frames without their file and line parts, one a line, so the text stays the
        /// same from build to build.
        /// </summary>
        public string GetCleanExceptionMessage(string stackTrace, int linesToTake)
        {
            return string.Join(Environment.NewLine, GetFrames(stackTrace).Take(linesToTake));
        }

        private static IEnumerable<string> GetFrames(string stackTrace)
        {
            return (stackTrace ?? string.Empty)
                .Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Where(line => line.StartsWith(FramePrefix, StringComparison.Ordinal))
                .Select(line =>
                {
                    var frame = line.Substring(FramePrefix.Length);
                    var file = frame.IndexOf(FileMarker, StringComparison.Ordinal);
                    return file < 0 ? frame : frame.Substring(0, file);
                });
        }

        private sealed record MethodSignature(string Name, IList<string> Parameters) : IMethodSignature;
    }
}
