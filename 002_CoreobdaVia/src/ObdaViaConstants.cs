/*
 * Shared string constants: a title prefix for troubleshooting reports, three report type names and
 * three application type names.
 */
namespace Core.obdaVia
{
    public static class ObdaViaConstants
    {
        /// <summary>
        /// Bracketed tag text meant to lead a troubleshooting report's title.
        /// </summary>
        public const string TroubleshootingTitlePrefix = "[Troubleshooting information]";

        public static class ReportType
        {
            public const string Troubleshooting = "Troubleshooting";
            public const string Error = "Error";
            public const string Crash = "Crash";
        }

        public const string DesktopAppType = "miriNex Windows";
        public const string InstallerAppType = "miriNex Installer";
        public const string ConsoleAppType = "miriNex CLI";
    }
}
