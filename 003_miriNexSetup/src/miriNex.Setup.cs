/*
 * Parses command-line switches into SetupArgs and defines SetupException, which carries a
 * SetupError. Keys match case-insensitively after spaces, slashes and dashes are trimmed, so "/S",
 * "-silent" and "--Silent" all set IsSilent. Options that take a value read the next element.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.Errors;

namespace miriNex.Setup;
/// <summary>
/// Arguments provided while executing a setup.
/// </summary>
public class SetupArgs
{
    public SetupArgs([NotNull] string[] args, ISetupLogger logger)
    {
        IsSilent = ContainsAny(args, out _, "s", "silent");
        IsLoggingEnabled = ContainsAny(args, out _, "l", "logs");
        Arch86 = ContainsAny(args, out _, "arch86");
        {
            int index;
            // ["-culture", "de-DE"] yields "de-DE". If the key is the last element,
            // ElementAtOrDefault returns null, and whatever follows the key is taken as the value
            // even if it looks like another switch.
            LogOutputPath = ContainsAny(args, out index, "log-output-path") ? args.ElementAtOrDefault(index + 1) : null;
        }
        {
            int index;
            CultureName = ContainsAny(args, out index, "culture") ? args.ElementAtOrDefault(index + 1) : null;
        }
        {
            if (ContainsAny(args, out int index, "broker"))
            {
                var valueIndex = index + 1;
                string brokerName = args.ElementAtOrDefault(valueIndex);
                logger.Info(
                    $"[XT-13630] Key index: {index}, Value index: {valueIndex}, Value: '{brokerName}'.");
                // Only set when the broker key is present; otherwise the property stays null.
                ImmutableSimplifiedBrokerName = brokerName;
            }
        }
    }
    #region Public Properties

    public bool IsSilent { get; }
    public bool IsLoggingEnabled { get; }
    public bool Arch86 { get; }
    public string LogOutputPath { get; }
    public string CultureName { get; }

    public string ImmutableSimplifiedBrokerName { get; }
    private static bool ContainsAny([NotNull] string[] args, out int index, [NotNull] params string[] possibleKeys)
    {
        index = -1;

        // find whether any of the possible key exists in the string array
        foreach (var a in args)
        {
            if (string.IsNullOrWhiteSpace(a)) continue;
            // Trimming works on both ends, so "--logs--" also matches "logs".
            string key = a.Trim(' ', '/', '-');
            if (possibleKeys.Contains(key, StringComparer.OrdinalIgnoreCase))
            {
                // Any identical earlier element would already have matched, so IndexOf returns
                // this element's position.
                index = Array.IndexOf(args, a);
                return true;
            }
        }
        return false;
    }
    #endregion
}
/// <summary>
/// Exception that wraps a <see cref="SetupError"/>.
/// </summary>
/// <seealso cref="SetupError"/>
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
        // The inner exception is recorded both as InnerException and inside Error through
        // WithException; the message stays null.
        Error = error.WithException(innerException);
    }

    #region Serializable Constructor

    protected SetupException(System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }

    #endregion

    public SetupError Error { get; }
}
