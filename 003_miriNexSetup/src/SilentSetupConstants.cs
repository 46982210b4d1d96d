/*
 * String tokens used for silent setup: markers for the start, steps and end of an action, a cancel
 * request and cancel-availability signals. The pipe character separates the parts of an action
 * message.
 */
namespace miriNex.Setup
{
    public static class SilentSetupConstants
    {
        public const string ActionStart = "ACTION_START";
        public const string ActionStep = "ACTION_STEP";
        public const string ActionEnd = "ACTION_END";
        public const string Cancel = "CANCEL";
        
        public const string CancelEnabled = "CANCEL_ENABLED";
        public const string CancelDisabled = "CANCEL_DISABLED";
        public const char ActionMessageSeparator = '|';
    }
}
