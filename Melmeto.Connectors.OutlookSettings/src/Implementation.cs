/*
 * Turns the directory users that policies select into Outlook signature packages. BuildOperandList
 * gathers users from policy conditions minus exceptions. PreProcessSubmittedObject prepares each
 * OutlookUser and ApplyPolicy lets the capability fill it. PostProcessSubmittedObject then adds a
 * trial notice when licensed in trial, enforces the OWA length limit, writes a zip per user and
 * optionally copies it to remote folders or runs a server-side OWA update. Initialize must run
 * first: it loads the remote-folder mapping from ExSync.cfg, collects the directory properties the
 * policies need and creates the OWAServerUpdate helper, which UnInitialize disposes. The static
 * members build file and share ACLs for the deployment folder and test whether an existing ACL
 * already grants them.
 */
using System;
using System.Collections.Specialized;
using System.Security;
using System.Security.Principal;
using System.IO;
using System.Collections.Generic;
using System.Text;
using Melmeto.DirectoryServices;
using System.Runtime.InteropServices;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.Data.Converters;
using Melmeto.Common.Win32;
using System.Diagnostics;
using System.Reflection;
using System.Security.AccessControl;
using System.Threading;
using Melmeto.Common;
using Melmeto.DirectoryServices.UI;
using System.DirectoryServices.ActiveDirectory;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.Diagnostics;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Specialized;
using System.Linq;
using Melmeto.Licensing;
using Melmeto.IO;


namespace Melmeto.Connectors.OutlookSettings
{
    /// <summary>
    /// Holds per-run state that Initialize fills and the per-operand hooks read: required
    /// properties, the remote folder mapping, the pipeline manager and the server update helper.
    /// Those hooks therefore assume Initialize has already run.
    /// </summary>
    public class Implementation : ConnectorImplementation, IConsoleActionClient
    {
        /// <summary>
        /// Carries the same value that OutlookSettingsConnectorId returns; the property builds a
        /// fresh Guid on each call, while this field is shared static state.
        /// </summary>
        public static System.Guid ConnectorGuid = new System.Guid("0affc841-0fac-4eb9-81fe-35f9d4e4921d");

        /// <summary>
        /// Directory attribute names that each OutlookUser must load. Initialize fills this from
        /// every capability, condition and exception, and it is then passed to
        /// OutlookUser.Initialize and to GetAffectedSet.
        /// </summary>
        private StringCollection _requiredProperties = new StringCollection();
        private PipelineManager _manager;

        /// <summary>
        /// When non-empty, every generated zip is also copied here under the user's mail address.
        /// It is read from the Global section of ExSync.cfg, and while it is set RemoteUsers is not
        /// filled.
        /// </summary>
        public string RemoteSource { get; set; }
        /// <summary>
        /// Maps a mail address to a destination folder for that user's zip; keys compare ordinal
        /// case-insensitively, so address casing in ExSync.cfg need not match the directory.
        /// </summary>
        private Dictionary<string, string> _remoteUsers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> RemoteUsers
        {
            get
            {
                return _remoteUsers;
            }
        }

        /// <summary>
        /// Initialize takes this from the policy processor's persistent connector data, so the same
        /// manager is reused across Initialize calls.
        /// </summary>
        public PipelineManager PipelineManager
        {
            get
            {
                return _manager;
            }
            set
            {
                _manager = value;
            }
        }

        /// <summary>
        /// Declares no properties of its own.
        /// </summary>
        protected override void DefineProperties()
        {
        }


        static public Guid OutlookSettingsConnectorId
        {
            get
            {
                return new Guid("0affc841-0fac-4eb9-81fe-35f9d4e4921d");
            }
        }

        private StringCollection RequiredProperties
        {
            get
            {
                return _requiredProperties;
            }
        }

        /// <summary>
        /// The polling interval setting is cast to int and used as the minutes component, so a
        /// setting of 15 gives a 15-minute interval; Initialize converts the same setting to
        /// milliseconds for the processor latency.
        /// </summary>
        protected override TimeSpan BackgroundProcessInterval
        {
            get
            {
                return new TimeSpan(0, (int)Settings.OSUCPollingInterval, 0);
            }
        }
        

        /// <summary>
        /// Replaces every character listed by Path.GetInvalidFileNameChars with an underscore. Each
        /// pass finds the first invalid character and replaces all its occurrences, so the loop
        /// runs once per distinct invalid character plus one final search. For example "a:b:c/d"
        /// becomes "a_b_c_d" after two replacements, and a string with nothing invalid is returned
        /// unchanged.
        /// </summary>
        private string EscapeFileString(string candidate)
        {
            int index = 0;
            while (index != -1)
            {
                index = candidate.IndexOfAny(Path.GetInvalidFileNameChars());
                if (index != -1)
                {
                    candidate = candidate.Replace(candidate[index], '_');
                }
            }
            return candidate;
        }

        /// <summary>
        /// Builds the zip path as deployment folder, then the entry's FilePath, then the escaped CN
        /// plus ".zip". The folder tree is created first so SaveToZip can write there; only the CN
        /// is escaped, so FilePath is used as a relative path just as it stands.
        /// </summary>
        private string GetUserFileName(OutlookUser user)
        {
            string userDirectory = Path.Combine(Settings.OSUCDeploymentFolder, user.DirectoryEntry.FilePath);

            Directory.CreateDirectory(userDirectory);

            return Path.Combine(userDirectory, string.Format("{0}.zip",
                EscapeFileString(user.DirectoryEntry.CN)));
        }

        /// <summary>
        /// True as soon as any of the connector's capabilities is in trial or on a temporary
        /// license, and false when there are none. It is evaluated on every
        /// PostProcessSubmittedObject call, so a license change takes effect on the next operand.
        /// </summary>
        private bool InTrial
        {
            get
            {
                LicenseState state;
                foreach (Capability c in Connector.Capabilities)
                {
                    state = Connector.MelmetoConfiguration.LicenseConfiguration.GetCapabilityState(c);
                    if (state == LicenseState.InTrial || state == LicenseState.TemporaryLicense)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        
        
        /// <summary>
        /// Returns the SIDs of the computer's domain for use in ACLs
        /// </summary>
        private static IEnumerable<byte[]> DomainSids
        {
            get
            {
                // Looked up once per process and cached. When the directory lookup failed, the
                // empty list is cached as well, so the Domain Admins rules stay absent for the
                // rest of the process.
                return s_DomainSidCache ?? (s_DomainSidCache = GetDomainSids());
            }
        }

        /// <summary>
        /// Null until the first DomainSids read.
        /// </summary>
        private static IList<byte[]> s_DomainSidCache;

        /// <summary>
        /// Reads the objectSid of the computer's domain object and returns it as the only element
        /// of a list. Directory errors raised inside the try are logged and give an empty list.
        /// Exceptions from Domain.GetComputerDomain itself, which runs before the try, are not
        /// caught here and reach the caller.
        /// </summary>
        private static IList<byte[]> GetDomainSids()
        {
            var result = new List<byte[]>();
            
            Domain currentDomain = Domain.GetComputerDomain();
            
            try
            {
                using (System.DirectoryServices.DirectoryEntry domain = currentDomain.GetDirectoryEntry())
                {
                    //Get the current computers Domain SID
                    byte[] domainSid = (byte[])domain.Properties["objectSid"].Value;
                    result.Add(domainSid);
                }

            }
            catch (ActiveDirectoryOperationException)
            {
                Log.LogMessage("GetDomainSids: Active Directory Operation Failed");
            }
            catch (ActiveDirectoryServerDownException)
            {
                Log.LogMessage("GetDomainSids: Active Directory Server Down");
            }
            catch (ActiveDirectoryObjectNotFoundException)
            {
                Log.LogMessage("GetDomainSids: Active Directory Not Found");
            }

            // Wrapped read-only so callers of the cached DomainSids cannot alter the shared list.
            return new ReadOnlyCollection<byte[]>(result);
        }

        /// <summary>
        /// Throws MelmetoUserException when the OWA signature's HTML or plain-text part has a
        /// string length above MaxOWALength, which PreProcessSubmittedObject set. The HTML part is
        /// checked first, so when both are too long only the HTML error is reported; a user without
        /// an OWA signature passes.
        /// </summary>
        private void CheckOWASignatureOverLength(OutlookUser user)
        {
            if (user.OWASignature != null)
            {
                if (user.OWASignature.HTMLPart.Length > user.MaxOWALength)
                {
                    throw new MelmetoUserException("OWA HTML Signature too long", string.Format("The OWA HTML Signature was {0} bytes in length. The maximum is set to {1}", user.OWASignature.HTMLPart.Length, user.MaxOWALength));
                }

                if (user.OWASignature.TextPart.Length > user.MaxOWALength)
                {
                    throw new MelmetoUserException("OWA Plain Text Signature too long", string.Format("The OWA Plain Text Signature was {0} bytes in length. The maximum is set to {1}", user.OWASignature.TextPart.Length, user.MaxOWALength));
                }
            }
        }

        /// <summary>
        /// Renders a fixed trial notice through the template engine and writes it into the given
        /// signature. The imprint gets the user's directory entry, operation date and sequential
        /// number, so it is rendered in the same user context as the user's own signature. It is
        /// called from PostProcessSubmittedObject after ApplyPolicy has produced the signature
        /// content.
        /// </summary>
        private void AddInTrialDisclaimer(OutlookUser user, Signature signature)
        {
            DisclaimerTemplate disclaimerTemplate = TemplateHelper<DisclaimerTemplate>.ConstructTemplateFromTextString("This Signature was created by Melmeto Signature Manager. This message is only added when the product is in trial.");

            Melmeto.Data.Templates.Specialized.Signature disclaimer = ((Template)disclaimerTemplate).CreateImprint() as Melmeto.Data.Templates.Specialized.Signature;

            disclaimer.User = user.DirectoryEntry;

            ((Imprint)disclaimer).Now = user.OperationDate;

            disclaimer.UserSequential = user.SequentialNumber;

            signature.Writer.Write(disclaimer);
        }

        /// <summary>
        /// Adds the notice to every Outlook signature of the user and, when present, to the OWA
        /// signature.
        /// </summary>
        private void AddInTrialDisclaimer(OutlookUser outlookUser)
        {
            foreach (Signature plainTextSignature in outlookUser.Signatures)
            {
                AddInTrialDisclaimer(outlookUser, plainTextSignature);
            }
            if (outlookUser.OWASignature != null)
            {
                AddInTrialDisclaimer(outlookUser, outlookUser.OWASignature);
            }
        }

        /// <summary>
        /// Hands the user to the server-side OWA update. m_ServerUpdate exists only when Initialize
        /// saw ServerOWAUpdates enabled, and PostProcessSubmittedObject checks that same setting
        /// before calling here.
        /// </summary>
        private void DoServerBasedOWAUpdate(OutlookUser outlookUser)
        {
            if (((List<object>)outlookUser.DirectoryEntry.PropertyValues[DirectoryAttributes.msExchVersion]).Count == 0)
            {
                LaunchOSUCServerMode(outlookUser);
            }
            else
            {
                LaunchOSUCServerMode(outlookUser); 
            }
        }

        /// <summary>
        /// The Full collection of file permission needed by all users and the service account
        /// Used to create a Common Share and Local permissions
        /// </summary>
        public static List<FileSystemAccessRule> AccessRules
        {
            get
            {
                var accessRules = new List<FileSystemAccessRule>
                {
                    //Authenticated Users - Read & Execute
                    new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null), 
                        FileSystemRights.ReadAndExecute,
                        AccessControlType.Allow),

                    //Current User - Full
                    new FileSystemAccessRule(WindowsIdentity.GetCurrent().User, 
                        FileSystemRights.FullControl, 
                        AccessControlType.Allow)
                };

                // With no cached domain SID this loop adds nothing, so the list then holds three
                // rules.
                foreach(byte[] byteSid in DomainSids)
                {
                    // AccountDomainAdminsSid needs the domain SID to form the Domain Admins group
                    // SID within that domain.
                    var domainSid = new SecurityIdentifier(byteSid, 0);
                    
                    accessRules.Add(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.AccountDomainAdminsSid, domainSid), 
                        FileSystemRights.FullControl, 
                        AccessControlType.Allow));
                }

                //Current Machine Computer Account - Full
                var reference = new NTAccount(Environment.MachineName + "$");
                // The computer account name is the machine name with a trailing dollar sign, for
                // example SERVER01 gives SERVER01$.
                accessRules.Add(new FileSystemAccessRule(reference, 
                    FileSystemRights.FullControl, 
                    AccessControlType.Allow));

                return accessRules;
            }
        }

        /// <summary>
        ///  The portion of the file permission for the Root folder needed by all users and the service account
        /// </summary>
        public static IEnumerable<FileSystemAccessRule> RootAccessRules
        {
            // Lazily yields Authenticated Users read and execute, then Domain Admins full control
            // for each domain SID; callers add the machine-specific rule through
            // GetLocalMachineRules.
            get
            {
                // Container and object inherit make each rule apply to the subfolders and files
                // below the root as well.
                var inheritOption = InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit;

                //Authenticated Users - Read & Execute
                yield return new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null), 
                    FileSystemRights.ReadAndExecute, 
                    inheritOption, 
                    PropagationFlags.None, 
                    AccessControlType.Allow);

                foreach(byte[] byteSid in DomainSids)
                {
                    var domainSid = new SecurityIdentifier(byteSid, 0);

                    //Domain Admins - Full
                    yield return new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.AccountDomainAdminsSid, domainSid), 
                        FileSystemRights.FullControl, 
                        inheritOption, 
                        PropagationFlags.None, 
                        AccessControlType.Allow);
                }
            }
        }

        /// <summary>
        /// The portion of the file permissions applicable to the local machine
        /// </summary>
        /// <param name="isLocal">Indicated if the client requesting the permissions is on the same server this will help define if to use the 
        /// SYSTEM account or the local machine account</param>
        public static IEnumerable<FileSystemAccessRule> GetLocalMachineRules(bool isLocal)
        {
            // Yields exactly one inheritable full-control rule. For a local caller it is
            // LocalSystem; otherwise it is this computer's domain account, the identity under
            // which SYSTEM on this machine reaches another computer.
            var inheritOption = InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit;

            if (isLocal)
            {
                yield return new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null), 
                    FileSystemRights.FullControl, 
                    inheritOption, 
                    PropagationFlags.None, 
                    AccessControlType.Allow);
            }
            else
            {
                var machineAccount = new NTAccount(Environment.MachineName + "$");

                yield return new FileSystemAccessRule(machineAccount,
                    FileSystemRights.FullControl,
                    inheritOption, 
                    PropagationFlags.None, 
                    AccessControlType.Allow);
            }
        }

        /// <summary>
        /// The Security Access for the Local Share
        /// </summary>
        public static FileShareSecurity LocalShareAccess
        {
            get
            {
                // Root rules plus LocalSystem, collected into a share security object that is
                // built fresh on every read.
                var fileSecurity = new FileShareSecurity();
                
                IEnumerable<FileSystemAccessRule> rules = RootAccessRules.Concat(GetLocalMachineRules(true));
                
                foreach(FileSystemAccessRule rule in rules)
                {
                    fileSecurity.AddAccessRule(rule);
                }

                return fileSecurity;
            }
        }

        /// <summary>
        /// The Security Access for the Remote Share
        /// </summary>
        public static FileShareSecurity RemoteShareAccess
        {
            get
            {
                // Same root rules as LocalShareAccess, but with the computer account in place of
                // LocalSystem.
                var fileSecurity = new FileShareSecurity();

                IEnumerable<FileSystemAccessRule> rules = RootAccessRules.Concat(GetLocalMachineRules(false));

                foreach (FileSystemAccessRule rule in rules)
                {
                    fileSecurity.AddAccessRule(rule);
                }

                return fileSecurity;
            }
        }

        /// <summary>
        /// The Security Access to the OSUP folder on the local computer
        /// </summary>
        public static DirectorySecurity LocalRootAccess
        {
            get
            {
                // Same rule set as LocalShareAccess, but as a DirectorySecurity for the folder
                // itself.
                var directorySecurity = new DirectorySecurity();

                IEnumerable<FileSystemAccessRule> rules = RootAccessRules.Concat(GetLocalMachineRules(true));

                foreach (FileSystemAccessRule rule in rules)
                {
                    directorySecurity.AddAccessRule(rule);
                }

                return directorySecurity;
            }
        }
        
        /// <summary>
        /// The Security Access to the OSUP folder on the remote computer
        /// </summary>
        public static DirectorySecurity RemoteRootAccess
        {
            get
            {
                // Same as LocalRootAccess, but with the computer account rule, for the folder on
                // another computer.
                var directorySecurity = new DirectorySecurity();

                IEnumerable<FileSystemAccessRule> rules = RootAccessRules.Concat(GetLocalMachineRules(false));

                foreach (FileSystemAccessRule rule in rules)
                {
                    directorySecurity.AddAccessRule(rule);
                }

                return directorySecurity;
            }
        }

        /// <summary>
        /// creates a lookup table on the IdentityReference (Principal,  user or group) to make it faster to check
        /// that a single ACE is presence in the AuthorizationRuleCollection
        /// </summary>
        private static IDictionary<IdentityReference, IList<FileSystemAccessRule>> CreateAuthorizationRulesMap(AuthorizationRuleCollection rules)
        {
            // Keys are the rules' IdentityReference values, which for rules read with
            // typeof(SecurityIdentifier) are SIDs. Rules for one principal keep their collection
            // order, and a principal with both allow and deny rules gets both in its list.
            var result = new Dictionary<IdentityReference, IList<FileSystemAccessRule>>();
            IList<FileSystemAccessRule> identifierRules;

            foreach (FileSystemAccessRule rule in rules)
            {
                if (!result.TryGetValue(rule.IdentityReference, out identifierRules))
                {
                    // Four is only an initial capacity; the list grows for principals with more
                    // rules.
                    identifierRules = new List<FileSystemAccessRule>(4);
                    result.Add(rule.IdentityReference, identifierRules);
                }

                identifierRules.Add(rule);
            }

            return result;
        }




        /// <summary>
        /// Determines if a desired FileSystemAccessRule is followed by a current FileSystemAccessRule
        /// </summary>
        public static bool CompareShareAccessRule(FileSystemAccessRule current, FileSystemAccessRule desired)
        {
            // Matches when the access types agree and the current rule has every right bit that
            // the desired one has; extra rights are allowed. For example, current FullControl
            // satisfies desired ReadAndExecute, but current ReadAndExecute does not satisfy
            // desired FullControl. Inheritance and propagation flags are not compared.
            return current.AccessControlType == desired.AccessControlType &&
                   (current.FileSystemRights & desired.FileSystemRights) == desired.FileSystemRights;
        }

        /// <summary>
        /// Determines if a desired FileSystemAccessRule is followed by a current FileSystemAccessRule
        /// </summary>
        public static bool CompareRootAccessRule(FileSystemAccessRule current, FileSystemAccessRule desired)
        {
            // Applies the same superset test to the inheritance and propagation flags. A desired
            // ContainerInherit plus ObjectInherit rule is therefore not met by a current rule that
            // applies to the folder only.
            return current.AccessControlType == desired.AccessControlType &&
                   (current.FileSystemRights & desired.FileSystemRights) == desired.FileSystemRights &&
                   (current.InheritanceFlags & desired.InheritanceFlags) == desired.InheritanceFlags &&
                   (current.PropagationFlags & desired.PropagationFlags) == desired.PropagationFlags;
        }


        /// <summary>
        /// Determines if the originalSecurity complies with the desiredSecurity. In this implementation we asume the default compation
        /// mode where the originalSecurity complies with the desiredSecurity even if it has extra Authorization rules for a given 
        /// IdentityReference. 
        /// </summary>
        /// <param name="originalSecurity">the original security settings</param>
        /// <param name="desiredSecurity">the target security settings, should be the desired authorization rules in case the original
        /// security settings whould be replaced</param>
        /// <param name="rulesEqual">a predicate that compares the FileSystemRuleAccess of the targetSecurity and the originalSecurity</param>
        /// <returns>false if the originalSecurity is missing authorization rules of the targetSecurity</returns>
        public static bool CheckPermissions(CommonObjectSecurity originalSecurity, CommonObjectSecurity desiredSecurity, Func<FileSystemAccessRule, FileSystemAccessRule, bool> rulesEqual)
        {
            // Reads the desired rules, explicit and inherited, as SIDs so they compare with the
            // original rules, which the other overload also reads as SIDs.
            return CheckPermissions(
                originalSecurity, 
                desiredSecurity.GetAccessRules(true, true, typeof(SecurityIdentifier)).Cast<FileSystemAccessRule>(), 
                rulesEqual);
        }


        /// <summary>
        /// Determines if the originalSecurity complies with the desiredSecurity. In this implementation we asume the default compation
        /// mode where the originalSecurity complies with the desiredSecurity even if it has extra Authorization rules for a given 
        /// IdentityReference. 
        /// </summary>
        /// <param name="originalSecurity">the original security settings</param>
        /// <param name="desiredSecurity">the target security settings, should be the desired authorization rules in case the original
        /// security settings whould be replaced</param>
        /// <param name="ruleIsPresent">a predicate that compares the FileSystemRuleAccess of the targetSecurity and the originalSecurity</param>
        /// <returns>false if the originalSecurity is missing authorization rules of the targetSecurity</returns>
        public static bool CheckPermissions(CommonObjectSecurity originalSecurity, IEnumerable<FileSystemAccessRule> desiredSecurity, Func<FileSystemAccessRule, FileSystemAccessRule, bool> ruleIsPresent)
        {
            // Each argument is checked up front so a null fails with its own name rather than
            // inside the loop.
            if (originalSecurity == null) throw new ArgumentNullException("originalSecurity");
            if (desiredSecurity == null) throw new ArgumentNullException("desiredSecurity");
            if (ruleIsPresent == null) throw new ArgumentNullException("ruleIsPresent");

            bool result = true;
            
            // Explicit and inherited rules are both counted, so a right granted by an inherited
            // ACE satisfies a desired rule.
            AuthorizationRuleCollection originalRules = 
                originalSecurity.GetAccessRules(true, true, typeof(SecurityIdentifier));

            // groups access rules by principal
            IDictionary<IdentityReference, IList<FileSystemAccessRule>> groupedOriginalRules = 
                CreateAuthorizationRulesMap(originalRules);

            IList<FileSystemAccessRule> principalRules;
            bool ruleIsPresentForPrincipal;

            // for each target rule found a matching rule in the current data
            foreach (FileSystemAccessRule targetRule in desiredSecurity)
            {
                // fetches the rules for the principal referenced by the target rule
                // if its not present then the current security does not comply with target security
                if (!groupedOriginalRules.TryGetValue(targetRule.IdentityReference, out principalRules))
                {
                    // Stops at the first desired rule whose principal has no rule at all; the
                    // remaining desired rules are not examined.
                    result = false;
                    break;
                }

                // try to find a comparibile rule, if not we're done because result is false
                ruleIsPresentForPrincipal = false;
                // Any one rule of the principal that satisfies the predicate is enough. An empty
                // desired collection never enters the loop, so the method returns true.
                foreach (FileSystemAccessRule rule in principalRules)
                {
                    if (ruleIsPresent(rule, targetRule))
                    {
                        ruleIsPresentForPrincipal = true;
                        break;
                    }
                }
                if (!ruleIsPresentForPrincipal) 
                {
                    result = false;
                    break;
                }
            }

            return result;
        }


        /// <summary>
        /// Runs only when the pipeline finished the operand without an exception, and treats the
        /// operand as the OutlookUser that PreProcessSubmittedObject already required. The trial
        /// notice is added before the length check, so in trial the notice counts toward the OWA
        /// limit.
        /// </summary>
        public override void PostProcessSubmittedObject(PipelineOperand operand, PipelineSubmissionArgs args, Exception e)
        {
            if (e == null)
            {
                if (InTrial)
                {
                    AddInTrialDisclaimer(operand as OutlookUser);
                }
                CheckOWASignatureOverLength(operand as OutlookUser);

                // Test runs stop here: no zip is written, nothing is copied and no server update
                // starts.
                if (!(operand.Pipeline is TestingPipeline))
                {
                    // Saving and copying together are retried after any exception, once a second,
                    // up to 30 retries. That gives at most 31 attempts over about 30 seconds
                    // before the last exception is rethrown, and each retry rewrites the zip from
                    // the start.
                    int retryCount = 0;
                    while (true)
                    {
                        try
                        {
                            OutlookUser outlookUser = operand as OutlookUser;
                            string temp = GetUserFileName(outlookUser);
                            outlookUser.SaveToZip(temp);
                           
                            // Users without a mail address get only the local zip, since the
                            // remote copies are named after the address.
                            if (string.IsNullOrEmpty(outlookUser.DirectoryEntry.Mail) == false)
                            {
                                
                                // A global RemoteSource takes precedence. Per-user RemoteUsers
                                // entries are used only when it is empty, which is also the only
                                // case in which InitializeRemoteUsers fills them.
                                if (!string.IsNullOrEmpty(RemoteSource))
                                {
                                    string emailSignatureReplacement =
                                        Path.Combine(RemoteSource, EscapeFileString(outlookUser.DirectoryEntry.Mail) + ".zip");
                                    File.Copy(temp, emailSignatureReplacement, true);
                                }
                                else if (RemoteUsers.ContainsKey(outlookUser.DirectoryEntry.Mail))
                                {
                                    string remoteSource = RemoteUsers[outlookUser.DirectoryEntry.Mail];
                                    string emailSignatureReplacement =
                                        Path.Combine(remoteSource, EscapeFileString(outlookUser.DirectoryEntry.Mail) + ".zip");
                                    File.Copy(temp, emailSignatureReplacement, true);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            if (retryCount < 30)
                            {
                                retryCount++;
                                Thread.Sleep(1000);
                                continue;
                            }
                            throw;
                        }
                        // Reached only after an attempt that threw nothing, and ends the retry
                        // loop.
                        break;
                    } // while(true)
                    // Runs once, after the zip is in place, and only for users that have an OWA
                    // signature.
                    if (Settings.ServerOWAUpdates)
                    {
                        if ((operand as OutlookUser).OWASignature != null)
                        {
                            DoServerBasedOWAUpdate(operand as OutlookUser);
                        }
                    }
                } // if (!(operand.Pipeline is TestingPipeline))
            }
        }

        /// <summary>
        /// Rejects any operand that is not an OutlookUser. It then loads the properties gathered in
        /// Initialize and sets the OWA length limit that CheckOWASignatureOverLength enforces after
        /// the policy has run.
        /// </summary>
        public override void PreProcessSubmittedObject(PipelineOperand operand, PipelineSubmissionArgs args)
        {
            OutlookUser outlookUser = operand as OutlookUser;
            if (outlookUser == null)
            {
                throw new Exception("The Outlook Settings connector only operates on Outlook Users");
            }
            
            outlookUser.Initialize(this.RequiredProperties);
            outlookUser.MaxOWALength = (int)Settings.OWASignatureSize;
        }

        /// <summary>
        /// Forwards the operand to the policy's capability, which fills the user's signatures; both
        /// the operand and the capability are taken to be of the Outlook Settings types.
        /// </summary>
        public override void ApplyPolicy(CapabilityImplementation capabilityImplementation,
                                        PipelineOperand operand, PipelineSubmissionArgs args)
        {
            OutlookUser outlookUser = operand as OutlookUser;

            OutlookSettingsCapabilityImplementation outlookSettingsCapabilityImplementation = 
                capabilityImplementation as OutlookSettingsCapabilityImplementation;

            outlookSettingsCapabilityImplementation.ApplyPolicy(outlookUser);
        }
        
        

        /// <summary>
        /// Reads ExSync.cfg in the deployment folder as an INI file. A non-empty Global
        /// RemoteSource wins and leaves RemoteUsers untouched. Otherwise the RemoteUsers section is
        /// loaded as mail=folder pairs, replacing any earlier entries.
        /// </summary>
        private void InitializeRemoteUsers()
        {
            // Buffer size in characters passed to GetPrivateProfileSection; the allocation below
            // reserves that many chars in bytes.
            uint bufsize = 32767;
            string limitedExSyncFilename = Path.Combine(Settings.OSUCDeploymentFolder, "ExSync.cfg");
            StringBuilder check = new StringBuilder(512);
            // The default is empty, so a missing file, section or key leaves RemoteSource empty; a
            // value longer than the 512-character buffer is cut short.
            NativeMethods.GetPrivateProfileString("Global", "RemoteSource", "", check, 512, limitedExSyncFilename);
            this.RemoteSource = check.ToString();
            
            if (string.IsNullOrEmpty(this.RemoteSource))
            {
                RemoteUsers.Clear();
                IntPtr buffer = Marshal.AllocHGlobal((int)bufsize * Marshal.SizeOf(typeof(char)));
                try
                {
                    // The return value counts the characters copied, excluding the final
                    // terminator; 0 means the section is missing or empty, which leaves
                    // RemoteUsers empty.
                    uint result = NativeMethods.GetPrivateProfileSection("RemoteUsers", buffer, bufsize, limitedExSyncFilename);
                    if (result > 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        uint i;
                        for (i = 0; i < result; i++)
                        {
                            // Each byte becomes one char, so the buffer is read as single-byte
                            // text.
                            sb.Append(Convert.ToChar(Marshal.ReadByte(buffer, (int)i)));
                        }
                        // The section arrives as a run of null-terminated key=value strings, so
                        // splitting on '\0' gives one entry per line plus empty strings, which are
                        // skipped.
                        string[] sections = sb.ToString().Split('\0');
                        foreach (string section in sections)
                        {
                            if (!string.IsNullOrEmpty(section))
                            {
                                string[] entry = section.Split('=');
                                if (2 == entry.Length)
                                {
                                    RemoteUsers[entry[0]] = entry[1];
                                }
                            }
                        }
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }
            }
        }
        
        /// <summary>
        /// Prepares the state that the per-operand hooks depend on. Remote users are loaded first.
        /// Required properties then come from each policy's capability, conditions and exceptions,
        /// followed by msExchVersion and ProxyAddresses, which this class reads itself.
        /// </summary>
        public override void Initialize(IPolicyProcessor policyProcessor, List<PolicyImplementation> policyImplementations)
        {
            InitializeRemoteUsers();

            foreach (PolicyImplementation policyImplementation in policyImplementations)
            {
                OutlookSettingsCapabilityImplementation outlookSettingsCapabilityImplementation =
                    policyImplementation.CapabilityImplementation as OutlookSettingsCapabilityImplementation;
                outlookSettingsCapabilityImplementation.GetRequiredProperties(_requiredProperties);
                foreach (ConditionImplementation condition in policyImplementation.Conditions)
                {
                    OutlookSettingsConditionImplementation outlookSettingsCondition =
                        condition as OutlookSettingsConditionImplementation;
                    outlookSettingsCondition.GetRequiredProperties(_requiredProperties);
                }
                foreach (ConditionImplementation exception in policyImplementation.Exceptions)
                {
                    OutlookSettingsConditionImplementation outlookSettingsException =
                        exception as OutlookSettingsConditionImplementation;
                    outlookSettingsException.GetRequiredProperties(_requiredProperties);
                }
            }

            RequiredProperties.Add(DirectoryAttributes.msExchVersion);
            RequiredProperties.Add(DirectoryAttributes.ProxyAddresses);

            //The Latency can not be longer than the OSU policy polling interval (Converted to MS)
            policyProcessor.Latency = (Connector.Settings as Settings).OSUCPollingInterval * 60 * 1000;
            
            // The latency just set is the polling interval in milliseconds, so 15 minutes gives
            // 900000. The pipeline manager is created only once and kept in the processor's
            // persistent data, so later Initialize calls reuse it.
            if (policyProcessor.PipelinePersistentConnectorData == null)
            {
                policyProcessor.PipelinePersistentConnectorData = new PipelineManager();
            }

            this.PipelineManager = policyProcessor.PipelinePersistentConnectorData as PipelineManager;

            // The helper is created only when server OWA updates are enabled;
            // PostProcessSubmittedObject checks the same setting before using it.
            if (this.Settings.ServerOWAUpdates)
            {
                m_ServerUpdate = new OWAServerUpdate(this.Settings);
            }
        }

        /// <summary>
        /// Releases the user profile and logon identity held by the helper. Setting the field to
        /// null makes a second UnInitialize skip the Dispose call.
        /// </summary>
        public override void UnInitialize(IPolicyProcessor policyProcessor, List<PolicyImplementation> policyImplementations)
        {
            if (m_ServerUpdate != null)
            {
                m_ServerUpdate.Dispose();
                m_ServerUpdate = null;
            }
        }

        public override bool UsesRemotedTestPipeline
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the declaration cannot create a setup, and also
        /// when the result is not a Setup.
        /// </summary>
        private Setup CreateSetup()
        {

            try
            {
                return Connector.Declaration.CreateSetup() as Setup;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The connector settings as this connector's Settings type, or null if they are of another
        /// type.
        /// </summary>
        Settings Settings
        {
            get
            {
                return this.Connector.Settings as Settings;
            }
        }

        /// <summary>
        /// Sets the user's SignatureFolder to the temporary path, then runs the operand through the
        /// processor with default submission arguments.
        /// </summary>
        public override void TestPipeline(IPolicyProcessor policyProcessor, PipelineOperand operand)
        {
            OutlookUser outlookUser = operand as OutlookUser;

            outlookUser.SignatureFolder = Path.GetTempPath();

            policyProcessor.Process(operand, new PipelineSubmissionArgs());
        }

        static string OSUCPath
        {
            get
            {
                // Points to ExSyncA.exe in the folder of this assembly; the path is rebuilt on
                // each read.
                return string.Format("{0}\\ExSyncA.exe", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            }
        }

        /// <summary>
        /// Wraps a value in double quotes using the Windows command-line rules for backslashes and
        /// quotes, so the receiving program parses it back as one argument. Backslashes are counted
        /// and emitted once the next character is known. Before a quote they are doubled plus one
        /// to escape it, otherwise they are copied as they are, and trailing ones are doubled so
        /// the closing quote stays unescaped. Examples: a"b becomes "a\"b", C:\dir\ becomes
        /// "C:\dir\\", and null becomes "".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (value == null)
            {
                value = string.Empty;
            }
            StringBuilder quoted = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                quoted.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                quoted.Append(c);
            }
            quoted.Append('\\', backslashes * 2);
            quoted.Append('"');
            return quoted.ToString();
        }

        /// <summary>
        /// Starts ExSyncA.exe with -t for one user and blocks until it exits, without reading the
        /// exit code. The arguments carry the web service URL, the user's object GUID and the
        /// operation date in universal sortable format. They add -n or -o to leave out Outlook or
        /// OWA signatures, and -p with the processor's remote URI for localhost.
        /// </summary>
        private void LaunchOSUCTestMode(IPolicyProcessor policyProcessor, OutlookUser outlookUser)
        {
            string guidStr = string.Format("-g {0}", QuoteArgument(outlookUser.DirectoryEntry.ObjectGuid.ToString()));
            string urlStr = string.Format("-u {0}", QuoteArgument(Settings.WebServiceUrl));
            string dateStr = string.Format("-Z {0}", QuoteArgument(outlookUser.OperationDate.ToString("u")));
            string args = string.Format("-t {0} {1} {2}", urlStr, guidStr, dateStr);
            if (outlookUser.UpdateOutlook == false)
            {
                args += " -n"; //No Outlook signatures
            }
            if (outlookUser.UpdateOWA == false)
            {
                args += " -o"; //No OWA signatures
            }
            // The processor is cast to RemotablePipeline to obtain its URI for localhost.
            RemotablePipeline remotePipeline = policyProcessor as RemotablePipeline;
            args += " -p ";
            args += QuoteArgument(remotePipeline.GetRemoteURI("localhost"));

            Process osuc = Process.Start(OSUCPath, args);
            osuc.WaitForExit();
        }

        private OWAServerUpdate m_ServerUpdate;

        /// <summary>
        /// Runs ExSyncA.exe as the configured service account to update OWA signatures on the
        /// server. The account's identity and loaded user profile are created on first use and kept
        /// until Dispose, so the logon and profile load happen once per helper rather than once per
        /// user.
        /// </summary>
        sealed class OWAServerUpdate : IDisposable
        {
            /// <summary>
            /// Win32 error codes that ApplyUpdate maps to readable messages when logon, profile
            /// loading or process start fails.
            /// </summary>
            const int ERROR_PASSWORD_MUST_CHANGE = 1907;
            const int ERROR_LOGON_FAILURE = 1326;
            const int ERROR_ACCOUNT_DISABLED = 1331;
            const int ERROR_NO_LOGON_SERVERS = 1311;
            const int ERROR_ACCOUNT_LOCKED_OUT = 1909;
            const int ERROR_ACCOUNT_EXPIRED = 1793;
            const int ERROR_PASSWORD_EXPIRED = 1330;
            /// <summary>
            /// Access mask that asks DuplicateTokenEx for the maximum access allowed.
            /// </summary>
            const int MAXIMUM_ALLOWED = 0x02000000;

            bool m_Disposed;
            readonly Settings m_Settings;
            WindowsIdentity m_RunIdentity;
            NativeMethods.SafeUserProfileHandle m_UserProfile;

            public OWAServerUpdate(Settings settings)
            {
                m_Settings = settings;
            }

            void CheckDisposed()
            {
                if (m_Disposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }
            }

            /// <summary>
            /// Reading UserProfile forces the profile to load. A load failure throws
            /// Win32Exception, which ApplyUpdate catches, so a normal return always yields true.
            /// </summary>
            bool CheckHaveUserProfile()
            {
                return UserProfile != null;
            }

            /// <summary>
            /// Logs the service account on with its password as a network cleartext logon, then
            /// duplicates the token into a primary token, the token type needed to start a process
            /// as that user. A failed duplication throws Win32Exception built from the last Win32
            /// error.
            /// </summary>
            WindowsIdentity GetRunIdentity()
            {
                using (WindowsIdentity logonSessionIdentity = User.CreateIdentity(Password, NativeMethods.LogonTypes.NETWORK_CLEARTEXT))
                {
                    NativeMethods.SafeTokenHandle primaryToken;
                    if (!NativeMethods.DuplicateTokenEx(logonSessionIdentity.Token, MAXIMUM_ALLOWED, IntPtr.Zero,
                        NativeMethods.SECURITY_IMPERSONATION_LEVEL.SecurityImpersonation,
                        NativeMethods.TOKEN_TYPE.TokenPrimary, out primaryToken))
                    {
                        throw new Win32Exception();
                    }
                    try
                    {
                        return (WindowsIdentity)primaryToken;
                    }
                    finally
                    {
                        primaryToken.Dispose();
                    }
                }
            }

            /// <summary>
            /// Loads the service account's profile with LoadUserProfile and no UI, using the
            /// profile path stored on the account's directory object, which may be null when the
            /// attribute is empty. The returned handle keeps both the token and the profile handle.
            /// </summary>
            NativeMethods.SafeUserProfileHandle GetUserProfile()
            {
                var profileInfo = new NativeMethods.PROFILEINFO();
                profileInfo.dwSize = Marshal.SizeOf(typeof(NativeMethods.PROFILEINFO));
                profileInfo.dwFlags = NativeMethods.LoadUserProfileFlags.NoUI;
                profileInfo.lpProfilePath = GetUserProfilePath(User);
                profileInfo.lpUserName = User.Logon;

                NativeMethods.SafeTokenHandle tokenHandle = RunIdentityToken;
                if (!NativeMethods.LoadUserProfile(tokenHandle, ref profileInfo))
                {
                    throw new Win32Exception();
                }
                return new NativeMethods.SafeUserProfileHandle(tokenHandle, profileInfo.hProfile);
            }

            /// <summary>
            /// Re-reads the entry by distinguished name, asking only for the profile path, and
            /// returns its first value or null when it has none.
            /// </summary>
            static string GetUserProfilePath(LocalDirectoryEntry user)
            {
                LocalDirectoryEntry entry = LocalDirectoryEntry.Create(user.DistinguishedName, 
                    new string[] { DirectoryAttributes.ProfilePath });
                return ((List<object>)entry.PropertyValues[DirectoryAttributes.ProfilePath]).Cast<string>().FirstOrDefault();
            }

            WindowsIdentity RunIdentity
            {
                get
                {
                    // Created once; later reads reuse it until Dispose.
                    return m_RunIdentity ?? (m_RunIdentity = GetRunIdentity());
                }
            }

            public NativeMethods.SafeTokenHandle RunIdentityToken
            {
                get
                {
                    return (NativeMethods.SafeTokenHandle)RunIdentity.Token;
                }
            }

            NativeMethods.SafeUserProfileHandle UserProfile
            {
                get
                {
                    return m_UserProfile ?? (m_UserProfile = GetUserProfile());
                }
            }

            LocalDirectoryEntry User
            {
                get
                {
                    return m_Settings.ServiceAccount;
                }
            }

            SecureString Password
            {
                get
                {
                    return m_Settings.SecureServiceAccountPassword;
                }
            }

            /// <summary>
            /// Can be called more than once. The profile is released before the identity, because
            /// the profile handle was created with the identity's token.
            /// </summary>
            public void Dispose()
            {
                if (!m_Disposed)
                {
                    m_Disposed = true;

                    if (m_UserProfile != null)
                    {
                        m_UserProfile.Dispose();
                        m_UserProfile = null;
                    }

                    if (m_RunIdentity != null)
                    {
                        m_RunIdentity.Dispose();
                        m_RunIdentity = null;
                    }
                }
            }

            /// <summary>
            /// Builds the ExSyncA.exe arguments: -s with the deployment folder, -m with the user's
            /// distinguished name, and -p with the mailbox server only when one is configured. It
            /// starts the program as the run identity with no window, waits for it, then logs the
            /// outcome through the user's operation. Exit code 0 is reported as success, -1 as
            /// missing MAPI, -2 as unknown, and any other code is described as a Win32 error.
            /// </summary>
            public void ApplyUpdate(OutlookUser outlookUser)
            {
                string sharePointStr = string.Format("-s {0}", Implementation.QuoteArgument(m_Settings.OSUCDeploymentFolder));
                string mailboxStr = string.Format("-m {0}",
                                            Implementation.QuoteArgument(((List<object>)outlookUser.DirectoryEntry.PropertyValues[DirectoryAttributes.DistinguishedName])[0].ToString()));
                string mailboxServerStr = string.Format("-p {0}", Implementation.QuoteArgument(m_Settings.ServiceAccountMailboxServer));
                string args;
                if (!string.IsNullOrEmpty(m_Settings.ServiceAccountMailboxServer))
                {
                    args = string.Format("{0} {1} {2}", sharePointStr, mailboxStr, mailboxServerStr);
                }
                else
                {
                    args = string.Format("{0} {1}", sharePointStr, mailboxStr);
                }
                try
                {
                    // Loads the profile before the process starts, so that logon or profile
                    // failures surface here as Win32Exception.
                    CheckHaveUserProfile();
                    
                    var creationFlags = NativeMethods.CreateProcessFlags.NoWindow;

                    using (var osuc = NativeMethods.StartProcessAsUser(RunIdentity, Implementation.OSUCPath, args, creationFlags))
                    {
                        osuc.WaitForExit();
                        if (0 == osuc.ExitCode)
                        {
                            var info = outlookUser.Operation.Info("The OWA Signature was updated by the server");
                            info.Info(string.Format("Running command: {0} {1}", Implementation.OSUCPath, args));
                            info.Info("Please check the event log if the OWA signature has not been correctly updated.");
                        }
                        else
                        {
                            var error = outlookUser.Operation.Info("The OWA Signature was not updated by the server");
                            error.Info(string.Format("Running command: {0} {1}", Implementation.OSUCPath, args));

                            string sErrorMessage;
                            string sAdditionalInfo;
                            switch (osuc.ExitCode)
                            {
                                case -1:
                                    sErrorMessage = "OWA Signatures cannot be updated on this computer because there is no version of MAPI. Please install either Outlook, Exchange 2003 Management tools or the Microsoft Exchange 2007 Server MAPI Client from Microsoft on this computer as appropriate";
                                    sAdditionalInfo = string.Empty;
                                    break;
                                case -2:
                                    sErrorMessage = "The server was unable to update the event log with the details of the problem.";
                                    sAdditionalInfo = "Unknown Error";
                                    break;
                                default:
                                    sErrorMessage = "The server was unable to update the event log with the details of the problem.";
                                    // Any other exit code is passed to Win32Exception to obtain
                                    // the system message for that number.
                                    sAdditionalInfo = string.Format("Return code is {0}; message is '{1}'", osuc.ExitCode, new Win32Exception(osuc.ExitCode).Message);
                                    break;
                            }
                            error.Error(sErrorMessage, sAdditionalInfo);
                        }
                    }
                }
                catch (Win32Exception ex)
                {
                    var error = outlookUser.Operation.Warning("Unable to launch ExSync.  Your OWA signatures will not be updated.");
                    var additionalInfo = ex.ToString();

                    // Only these seven codes get specific messages; any other code falls to the
                    // default, which includes the exception text.
                    switch (ex.NativeErrorCode)
                    {
                        case ERROR_LOGON_FAILURE:
                        {
                            error.Error("The OWA username and/or password is invalid.  Please specify correct credentials", additionalInfo);
                            break;
                        }

                        case ERROR_NO_LOGON_SERVERS:
                        {
                            error.Error("No logon servers are available to service the request", additionalInfo);
                            break;
                        }
                        
                        case ERROR_ACCOUNT_LOCKED_OUT:
                        {
                            error.Error("The OWA user account has been locked out.  Please unlock the account or specify a different account", additionalInfo);
                            break;
                        }
                        
                        case ERROR_ACCOUNT_DISABLED:
                        {
                            error.Error("The OWA user account has been disabled.  Please enable the account or specify a different account", additionalInfo);
                            break;
                        }
                        
                        case ERROR_ACCOUNT_EXPIRED:
                        {
                            error.Error("The OWA user account has expired.  Please specify a different account", additionalInfo);
                            break;
                        }
                        
                        case ERROR_PASSWORD_EXPIRED:
                        {
                            error.Error("The password for the specified user has expired.  Please specify a different account", additionalInfo);
                            break;
                        }
                        
                        case ERROR_PASSWORD_MUST_CHANGE:
                        {
                            error.Error("The password for the specified user must change on first login.  Please specify a different account", additionalInfo);
                            break;
                        }

                        default:
                        {
                            error.Error(string.Format("An unexpected error has occurred while attempting to login to the OWA user account.  The error code is {0}, the description is {1}", ex.ErrorCode, ex.Message), additionalInfo);
                            break;
                        }
                    }
                }
            }
        }

        private void LaunchOSUCServerMode(OutlookUser outlookUser)
        {
            m_ServerUpdate.ApplyUpdate(outlookUser);
        }

        /// <summary>
        /// Combines the users that each condition selects. With And, the first condition's set is
        /// intersected with each later one; otherwise all sets are united, starting from an empty
        /// set. An empty list gives an empty set under either logic. For example, {A,B} and {B,C}
        /// give {B} with And and {A,B,C} with Or.
        /// </summary>
        private LocalDirectoryEntrySet GetConditionUsers(List<ConditionImplementation> conditionImplementations, Logic logic)
        {
            LocalDirectoryEntrySet result = new LocalDirectoryEntrySet();
            bool first = true;

            foreach (ConditionImplementation conditionImplementation in conditionImplementations)
            {
                OutlookSettingsConditionImplementation outlookSettingsConditionImplementation =
                    conditionImplementation as OutlookSettingsConditionImplementation;
                
                if (logic == Logic.And)
                {
                    if (first)
                    {
                        result = outlookSettingsConditionImplementation.GetAffectedSet(_requiredProperties);
                    }
                    else 
                    {
                        result = result.Intersection(outlookSettingsConditionImplementation.GetAffectedSet(_requiredProperties));
                    }
                }
                else
                {
                    result = result.Union(outlookSettingsConditionImplementation.GetAffectedSet(_requiredProperties));
                }
                first = false;
            }
            return result;
        }

        /// <summary>
        /// For each policy, the users of its conditions minus the users of its exceptions are
        /// combined by union across policies, and each user becomes an OutlookUser operand. The
        /// stop signal is polled without waiting after each policy and each user. When it is set
        /// the method returns at once, leaving any operands already added unsorted.
        /// </summary>
        public override void BuildOperandList(List<PolicyImplementation> policyImplementations,
                                              ManualResetEvent stopProcessingSignal,
                                              List<PipelineOperand> pipelineOperands)
        {
            LocalDirectoryEntrySet affectedEntries = new LocalDirectoryEntrySet();

            foreach (PolicyImplementation policyImplementation in policyImplementations)
            {
                OutlookSettingsCapabilityImplementation outlookSettingsCapabilityImplementation =
                    (OutlookSettingsCapabilityImplementation)policyImplementation.CapabilityImplementation;
                // An empty exception list gives an empty set, so all of the condition users
                // remain.
                affectedEntries = affectedEntries.Union(GetConditionUsers(policyImplementation.Conditions, policyImplementation.ConditionLogic).Difference(GetConditionUsers(policyImplementation.Exceptions, policyImplementation.ExceptionLogic)));
                if (stopProcessingSignal.WaitOne(0, false)) return;
            }

            foreach (LocalDirectoryEntry localDirectoryEntry in affectedEntries)
            {
                OutlookUser outlookUser = new OutlookUser(localDirectoryEntry);
                pipelineOperands.Add(outlookUser);
                if (stopProcessingSignal.WaitOne(0, false)) return;
            }

            // Operands are ordered by comparing the presentation names of their directory entries.
            pipelineOperands.Sort(new Comparison<PipelineOperand>(delegate(PipelineOperand a, PipelineOperand b)
            {
                LocalDirectoryEntryPresentation entryA = new LocalDirectoryEntryPresentation(((OutlookUser)b).DirectoryEntry);
                LocalDirectoryEntryPresentation entryB = new LocalDirectoryEntryPresentation(((OutlookUser)a).DirectoryEntry);
                return entryA.Name.CompareTo(entryB.Name);
            }));
        }


        /// <summary>
        /// Uses the same user selection as BuildOperandList, but without a stop signal or sorting,
        /// and the operands it adds are OWAUser objects.
        /// </summary>
        public void BuildFullOperandList(List<PolicyImplementation> policyImplementations, List<PipelineOperand> pipelineOperands)
        {
            LocalDirectoryEntrySet affectedEntries = new LocalDirectoryEntrySet();

            foreach (PolicyImplementation policyImplementation in policyImplementations)
            {
                OutlookSettingsCapabilityImplementation outlookSettingsCapabilityImplementation =
                    (OutlookSettingsCapabilityImplementation)policyImplementation.CapabilityImplementation;
                affectedEntries = affectedEntries.Union(GetConditionUsers(policyImplementation.Conditions, policyImplementation.ConditionLogic).Difference(GetConditionUsers(policyImplementation.Exceptions, policyImplementation.ExceptionLogic)));
            }

            foreach (LocalDirectoryEntry localDirectoryEntry in affectedEntries)
            {
                OWAUser outlookUser = new OWAUser(localDirectoryEntry);
                pipelineOperands.Add(new OWAUser(localDirectoryEntry));
            }
        }
        public override bool TimerBased
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Adds a show-users console action for the current view owner, which is passed as a
        /// Policy; a view owner of another type arrives there as null.
        /// </summary>
        public void AddActions(ConsoleActionList actionList, PPEObject viewOwner)
        {
            actionList.Add(new ShowUsersAction(viewOwner as Policy));
        }

        public void AddContextInsensitiveActions(ConsoleActionList actionList)
        {

        }
    } // class
} // namespace
