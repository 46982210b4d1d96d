/*
 * Fixed report field keys, each led by a two-digit number; ordinal sorting of the keys follows
 * those numbers, so 01 through 14 come before 20 through 28, and 15 to 19 are unused.
 */
using System;

namespace Core.obdaVia
{
    internal static class ObdaViaReportKeys
    {
        public const string Subject = "01. Subject";
        public const string Description = "02. Description";
        /// <summary>
        /// Marked obsolete, so any use draws a compiler warning; the same holds for the Environment
        /// and Log keys.
        /// </summary>
        [Obsolete] public const string Application = "03. Application";
        public const string Exception = "04. Exception";
        public const string Windows = "05. Windows version";
        [Obsolete] public const string Environment = "06. Environment";
        public const string TimeZone = "07. Time Zone";
        public const string Memory = "08. Application / PC Memory";
        [Obsolete] public const string Log = "09. Log";
        public const string ApplicationState = "10. Application state";
        /// <summary>
        /// Separate from the obsolete Log key, which sorts earlier as 09.
        /// </summary>
        public const string CompressedLog = "11. Compressed log";
        public const string ContactEmail = "12. ContactEmail";
        public const string IsCrash = "13. IsCrash";

        public const string ReportId = "14. ReportId";

        /// <summary>
        /// Keys 20 to 28 use lowercase underscore names after the number, unlike the spaced names
        /// of keys 01 to 14.
        /// </summary>
        public const string AppType = "20. app_type";
        public const string ReportType = "21. report_type";
        public const string AppBrand = "22. app_brand";
        public const string AppVersionFull = "23. app_version_full";
        public const string AppVersionShort = "24. app_version_short";
        public const string AppBuildRevision = "25. app_build_revision";
        public const string WebBuildRevision = "26. web_build_revision";
        public const string MachineId = "27. machine_id";
        public const string Device = "28. device";
    }
}
