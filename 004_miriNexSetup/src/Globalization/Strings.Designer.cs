namespace miriNex.Setup.Globalization {
    /// <summary>
    ///   Provides programmatic access to look up localized strings, typically from resource files.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    public class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("miriNex.Setup.Globalization.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Action_Canceled {
            get {
                return ResourceManager.GetString("Action_Canceled", resourceCulture);
            }
        }
        
        public static string Action_Cancelling {
            get {
                return ResourceManager.GetString("Action_Cancelling", resourceCulture);
            }
        }
        
        public static string Action_Completed {
            get {
                return ResourceManager.GetString("Action_Completed", resourceCulture);
            }
        }
        
        public static string Action_Completing {
            get {
                return ResourceManager.GetString("Action_Completing", resourceCulture);
            }
        }
        
        public static string Action_Downloading_Format {
            get {
                return ResourceManager.GetString("Action_Downloading_Format", resourceCulture);
            }
        }
        
        public static string Action_DownloadingUpdateWithVersion {
            get {
                return ResourceManager.GetString("Action_DownloadingUpdateWithVersion", resourceCulture);
            }
        }
        
        public static string Action_DownloadingWithVersion {
            get {
                return ResourceManager.GetString("Action_DownloadingWithVersion", resourceCulture);
            }
        }
        
        public static string Action_Estimating {
            get {
                return ResourceManager.GetString("Action_Estimating", resourceCulture);
            }
        }
        
        public static string Action_RemovingPreviousVersion {
            get {
                return ResourceManager.GetString("Action_RemovingPreviousVersion", resourceCulture);
            }
        }
        
        public static string Action_Uninstalling {
            get {
                return ResourceManager.GetString("Action_Uninstalling", resourceCulture);
            }
        }
        
        public static string AnotherMiriNexApplicationInstanceIsRunning {
            get {
                return ResourceManager.GetString("AnotherMiriNexApplicationInstanceIsRunning", resourceCulture);
            }
        }
        
        public static string ByPressingTheSubmitButtonYouWillSendTroubleshootingInformation {
            get {
                return ResourceManager.GetString("ByPressingTheSubmitButtonYouWillSendTroubleshootingInformation", resourceCulture);
            }
        }
        
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        public static string Error_Details {
            get {
                return ResourceManager.GetString("Error_Details", resourceCulture);
            }
        }
        
        public static string Error_HigherVersionInstalled {
            get {
                return ResourceManager.GetString("Error_HigherVersionInstalled", resourceCulture);
            }
        }
        
        public static string Error_NoVersionInstalled {
            get {
                return ResourceManager.GetString("Error_NoVersionInstalled", resourceCulture);
            }
        }
        
        public static string Error_SameVersionInstalled {
            get {
                return ResourceManager.GetString("Error_SameVersionInstalled", resourceCulture);
            }
        }
        
        public static string Error_SetupInProgress {
            get {
                return ResourceManager.GetString("Error_SetupInProgress", resourceCulture);
            }
        }
        
        public static string Error_UnableToDownloadApplicationFiles {
            get {
                return ResourceManager.GetString("Error_UnableToDownloadApplicationFiles", resourceCulture);
            }
        }
        
        public static string Error_UnableToDownloadApplicationFilesDueToAccessDenied {
            get {
                return ResourceManager.GetString("Error_UnableToDownloadApplicationFilesDueToAccessDenied", resourceCulture);
            }
        }
        
        public static string Error_UnableToDownloadApplicationFilesDueToPoorConnection {
            get {
                return ResourceManager.GetString("Error_UnableToDownloadApplicationFilesDueToPoorConnection", resourceCulture);
            }
        }
        
        public static string Error_UnableToRemoveApplicationFiles {
            get {
                return ResourceManager.GetString("Error_UnableToRemoveApplicationFiles", resourceCulture);
            }
        }
        
        public static string Error_UnhandledException {
            get {
                return ResourceManager.GetString("Error_UnhandledException", resourceCulture);
            }
        }
        
        public static string FailedToSubmitReport {
            get {
                return ResourceManager.GetString("FailedToSubmitReport", resourceCulture);
            }
        }
        
        public static string FinishUpdateAndStartNewVersion {
            get {
                return ResourceManager.GetString("FinishUpdateAndStartNewVersion", resourceCulture);
            }
        }
        
        public static string Launch_Finish {
            get {
                return ResourceManager.GetString("Launch_Finish", resourceCulture);
            }
        }
        
        public static string Launch_Finish_Description {
            get {
                return ResourceManager.GetString("Launch_Finish_Description", resourceCulture);
            }
        }
        
        public static string Launch_Repair {
            get {
                return ResourceManager.GetString("Launch_Repair", resourceCulture);
            }
        }
        
        public static string Launch_Repair_Description {
            get {
                return ResourceManager.GetString("Launch_Repair_Description", resourceCulture);
            }
        }
        
        public static string Launch_StartMiriNex {
            get {
                return ResourceManager.GetString("Launch_StartMiriNex", resourceCulture);
            }
        }
        
        public static string Launch_StartMiriNex_Description {
            get {
                return ResourceManager.GetString("Launch_StartMiriNex_Description", resourceCulture);
            }
        }
        
        public static string Minimize {
            get {
                return ResourceManager.GetString("Minimize", resourceCulture);
            }
        }
        
        public static string PleaseTellUsMoreAboutTheIssue {
            get {
                return ResourceManager.GetString("PleaseTellUsMoreAboutTheIssue", resourceCulture);
            }
        }
        
        public static string Report_Technical_Issue {
            get {
                return ResourceManager.GetString("Report Technical Issue", resourceCulture);
            }
        }
        
        public static string ReportTechnicalIssue {
            get {
                return ResourceManager.GetString("ReportTechnicalIssue", resourceCulture);
            }
        }
        
        public static string Submit {
            get {
                return ResourceManager.GetString("Submit", resourceCulture);
            }
        }
        
        public static string Submitting {
            get {
                return ResourceManager.GetString("Submitting", resourceCulture);
            }
        }
        
        public static string Title_Setup {
            get {
                return ResourceManager.GetString("Title_Setup", resourceCulture);
            }
        }
        
        public static string Title_Update {
            get {
                return ResourceManager.GetString("Title_Update", resourceCulture);
            }
        }
        
        public static string TroubleshootingSubmitted {
            get {
                return ResourceManager.GetString("TroubleshootingSubmitted", resourceCulture);
            }
        }
    }
}
