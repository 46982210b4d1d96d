/*
 * Parses the setup command line into read-only options, all in the constructor. A flag is true
 * when its key appears anywhere in the arguments. A valued option takes the element right after
 * its key, and only the first occurrence of a key counts. Keys match after trimming spaces,
 * slashes and hyphens from both ends and ignoring case, so "-s", "/S" and "--silent" all set
 * IsSilent.
 */
using System.Linq;
using miriNex.Setup.Diagnostic;

namespace miriNex.Setup
{
    public class SetupArgs
    {
        public SetupArgs(string[] args, ISetupLogger logger)
        {
            IsSilent = ContainsAny(args, out var _, "s", "silent");
            IsLoggingEnabled = ContainsAny(args, out var _, "l", "logs");
            Arch86 = ContainsAny(args, out var _, "arch86");

            // When the key is the last element, ElementAtOrDefault gives null instead of throwing,
            // and the value is used untrimmed; example: ["-s", "--culture", "de-DE"] finds the key
            // at 1 and takes "de-DE".
            LogOutputPath = ContainsAny(args, out var logOutputPathValueIndex, "log-output-path")
                ? args.ElementAtOrDefault(logOutputPathValueIndex + 1)
                : null;

            CultureName = ContainsAny(args, out var cultureNameValueIndex, "culture")
                ? args.ElementAtOrDefault(cultureNameValueIndex + 1)
                : null;

            // ImmutableSimplifiedBrokerName stays null without this key; with it, the indices and
            // value are logged and then stored, even when the value is null.
            if (ContainsAny(args, out var simplifiedBrokerNameKeyIndex, "broker"))
            {
                var simplifiedBrokerNameValueIndex = simplifiedBrokerNameKeyIndex + 1;
                var simplifiedBrokerName = args.ElementAtOrDefault(simplifiedBrokerNameValueIndex);
                logger.Info($"[XT-13630] Key index: {simplifiedBrokerNameKeyIndex}, Value index: {simplifiedBrokerNameValueIndex}, Value: '{simplifiedBrokerName}'.");
                ImmutableSimplifiedBrokerName = simplifiedBrokerName;
            }
        }

        public bool IsSilent { get; }
        public bool IsLoggingEnabled { get; }
        public bool Arch86 { get; }
        public string LogOutputPath { get; }
        public string CultureName { get; }
        public string ImmutableSimplifiedBrokerName { get; }

        // (!) note: (original) with params possible keys cannot contain string like "-xxx" as is expected from the command line,
        // rather it must be a string like "xxx" (without the minus hyphens)
        // hence the hack (hyphens are trimmed) in the code
        private static bool ContainsAny(string[] args, out int index, params string[] possibleKeys)
        {
            // Left at -1 when no argument matches.
            index = -1;
            foreach (var arg in args)
            {
                if (string.IsNullOrWhiteSpace(arg))
                {
                    continue;
                }

                var value = arg.Trim(' ', '/', '-');
                var contains = possibleKeys.Contains(value, System.StringComparer.OrdinalIgnoreCase);

                if (contains)
                {
                    // Array.IndexOf returns the first equal element, which is this arg, because
                    // any earlier equal string would already have matched.
                    index = System.Array.IndexOf(args, arg);
                    return true;
                }
            }

            return false;
        }
    }
}
