/*
 * Supplies the process arguments without the program path, as an array or rebuilt into one quoted
 * command line.
 */
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace miriNex.Setup.Tools
{
    public class ApplicationCommandLineArgsProvider : IApplicationCommandLineArgsProvider
    {
        private readonly IEnvironmentWrapper _environmentWrapper;

        public ApplicationCommandLineArgsProvider(IEnvironmentWrapper environmentWrapper)
        {
            _environmentWrapper = environmentWrapper;
        }

        public string[] GetArgs()
        {
            // Skip(1) drops element 0, the program path that Environment.GetCommandLineArgs puts
            // first.
            return _environmentWrapper.GetCommandLineArgs().Skip(1).ToArray();
        }

        /// <summary>
        /// Each argument is escaped and quoted, with single spaces between arguments and none after
        /// the last; no arguments give an empty string. Example: ["a b", "C:\x\"] becomes "a b"
        /// "C:\x\\", where the doubled backslash keeps the closing quote from being escaped.
        /// </summary>
        public string GetCommandLine()
        {
            var args = GetArgs();
            var result = new StringBuilder();

            for (var i = 0; i < args.Length - 1; i++)
            {
                result.Append('"');
                result.Append(Escape(args[i]));
                result.Append("\" ");
            }

            if (args.Length != 0)
            {
                result.Append('"');
                result.Append(Escape(args[args.Length - 1]));
                result.Append('"');
            }

            return result.ToString();
        }

        /// <summary>
        /// Doubles the backslashes before a quote or the closing quote and escapes each quote, so
        /// the quoted argument parses back unchanged.
        /// </summary>
        private static string Escape(string argument) =>
            Regex.Replace(argument, @"(\\*)(""|\z)", match => match.Groups[1].Value + match.Groups[1].Value + (match.Groups[2].Value.Length == 0 ? string.Empty : "\\\""));
    }
}
