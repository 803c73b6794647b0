namespace Melmeto.Connectors.OutlookSettings.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Melmeto.Connectors.OutlookSettings.Resources.Strings", typeof(Strings).Assembly);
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
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset Policy.
        /// </summary>
        internal static string captionActionResetTestPolicy {
            get {
                return ResourceManager.GetString("captionActionResetTestPolicy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test Policy.
        /// </summary>
        internal static string captionActionTestPolicyRun {
            get {
                return ResourceManager.GetString("captionActionTestPolicyRun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Data.
        /// </summary>
        internal static string captionCopyDataAction {
            get {
                return ResourceManager.GetString("captionCopyDataAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output.
        /// </summary>
        internal static string captionTestPolicyMailResultsTab {
            get {
                return ResourceManager.GetString("captionTestPolicyMailResultsTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mail Rules.
        /// </summary>
        internal static string captionTestPolicyMailRules {
            get {
                return ResourceManager.GetString("captionTestPolicyMailRules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pipeline Results.
        /// </summary>
        internal static string captionTestPolicyPipelineResultsTab {
            get {
                return ResourceManager.GetString("captionTestPolicyPipelineResultsTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test.
        /// </summary>
        internal static string captionTestPolicyTestTab {
            get {
                return ResourceManager.GetString("captionTestPolicyTestTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset any user details you had entered on the User Details page of the ‘Test Policy’ window.
        /// </summary>
        internal static string descriptionActionResetTestPolicy {
            get {
                return ResourceManager.GetString("descriptionActionResetTestPolicy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test any enabled Mail Rules against your user account to apply any matching options you have configured in the &apos;Mail Rules&apos; page of the &apos;Test Policy&apos; window.
        /// </summary>
        internal static string descriptionActionTestPolicyRun {
            get {
                return ResourceManager.GetString("descriptionActionTestPolicyRun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy the contents of the test results into an alternative Windows compatible application.
        /// </summary>
        internal static string descriptionCopyDataAction {
            get {
                return ResourceManager.GetString("descriptionCopyDataAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please ensure that the user performing the update has higher privileges since some settings may not be accessible or updated. In order to get the required permissions apply the following:.
        ///
        ///- Logged on user is a local Administrator on the local machine
        ///
        ///- Logged on user has permission on all subscribed Hub Transport server root folders
        ///
        ///- Logged on user local administrator on all subscribed Hub Transport servers
        ///
        ///- Logged on user is mailbox owner on all users or Administrator in Exchange.
        /// </summary>
        internal static string errorApplyPermissionsInfo {
            get {
                return ResourceManager.GetString("errorApplyPermissionsInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You must have permission on the installed local root folder in order to update your user account policy. Right-click your installation folder, select &apos;Properties&apos;, add permission to user and enable &apos;Full control&apos; and apply changes..
        /// </summary>
        internal static string errorApplyRootPermission {
            get {
                return ResourceManager.GetString("errorApplyRootPermission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You must have permission on the installed share folder in order to update your user account policy. Right-click the &apos;Melmeto&apos; shared folder inside your installation folder, select &apos;Properties&apos;, add permission to user and enable &apos;Full control&apos; and apply changes..
        /// </summary>
        internal static string errorApplySharePermission {
            get {
                return ResourceManager.GetString("errorApplySharePermission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to run Mail Rules tests.
        /// </summary>
        internal static string errorCannotRunTestRules {
            get {
                return ResourceManager.GetString("errorCannotRunTestRules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Missing Test User AD Properties. Please click on &apos;User Details&apos; tab and setup user details.
        /// </summary>
        internal static string errorMissingTestProperties {
            get {
                return ResourceManager.GetString("errorMissingTestProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote Policy Evaluation failed.
        /// </summary>
        internal static string errorTestPolicyRemoting {
            get {
                return ResourceManager.GetString("errorTestPolicyRemoting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The Test Rule operation has been cancelled.
        /// </summary>
        internal static string errorTestPolicyResultDetail {
            get {
                return ResourceManager.GetString("errorTestPolicyResultDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  Operation Cancelled.
        /// </summary>
        internal static string errorTestPolicyResultTitle {
            get {
                return ResourceManager.GetString("errorTestPolicyResultTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Melmeto Outlook.
        /// </summary>
        internal static string eventSourceName {
            get {
                return ResourceManager.GetString("eventSourceName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Welcome to Melmeto Outlook, which can be used to control the Outlook Connector and its users.
        ///
        ///To begin the wizard please select &apos;Next&apos;.
        /// </summary>
        internal static string firstUseWizardInfo {
            get {
                return ResourceManager.GetString("firstUseWizardInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configure the local permission for the specified local &apos;Installation root folder&apos;..
        /// </summary>
        internal static string messageConfigurePermissionRoot {
            get {
                return ResourceManager.GetString("messageConfigurePermissionRoot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configure the local permission for the specified local &apos;Installation share folder&apos;..
        /// </summary>
        internal static string messageConfigurePermissionShare {
            get {
                return ResourceManager.GetString("messageConfigurePermissionShare", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configure the local permission for both the specified local &apos;Installation root folder&apos; and &apos;Installation share folder&apos;..
        /// </summary>
        internal static string messageConfigurePermissionShareRoot {
            get {
                return ResourceManager.GetString("messageConfigurePermissionShareRoot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to update  as Full Access and Write Permission for your user account is missing on the installation directory..
        /// </summary>
        internal static string messageRootPermissionMissing {
            get {
                return ResourceManager.GetString("messageRootPermissionMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to update the following user policies because we cannot access the &apos;Melmeto&apos; shared folder to retrieve the mail policy: &apos;{0}&apos; this is likely due too the &apos;Melmeto&apos; folder not being shared or lacking permission for the user..
        /// </summary>
        internal static string messageShareCannotGetInfo {
            get {
                return ResourceManager.GetString("messageShareCannotGetInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to update  as Full Access for your user account is missing on the shared &apos;Melmeto&apos; sub folder..
        /// </summary>
        internal static string messageSharePermissionMissing {
            get {
                return ResourceManager.GetString("messageSharePermissionMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuration Error.
        ///
        ///{0}.
        /// </summary>
        internal static string messageTestPolicyRulesInvalidConfiguration {
            get {
                return ResourceManager.GetString("messageTestPolicyRulesInvalidConfiguration", resourceCulture);
            }
        }
    }
}
