// Strongly typed resource class for Resources.resx (the project's own resources, which the first commit lacks).
namespace Melmeto.IdentityManager.Agent.Properties {
    using System;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Melmeto.IdentityManager.Agent.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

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
        ///   Looks up a localized string similar to The licence file has changed; reloading the licence.
        /// </summary>
        internal static string ChangedLicense {
            get {
                return ResourceManager.GetString("ChangedLicense", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to The licensed users list has changed; reloading the list.
        /// </summary>
        internal static string ChangedUserList {
            get {
                return ResourceManager.GetString("ChangedUserList", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Changed the sender address to '{0}'.
        /// </summary>
        internal static string EventLog_ChangedFrom {
            get {
                return ResourceManager.GetString("EventLog_ChangedFrom", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Processing complete.
        /// </summary>
        internal static string EventLog_Complete {
            get {
                return ResourceManager.GetString("EventLog_Complete", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Creating the Email Alias Manager send-as agent.
        /// </summary>
        internal static string EventLog_CreatingSendAsAgent {
            get {
                return ResourceManager.GetString("EventLog_CreatingSendAsAgent", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to The message could not be processed and was passed on unchanged..
        /// </summary>
        internal static string EventLog_FailedMessage {
            get {
                return ResourceManager.GetString("EventLog_FailedMessage", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Melmeto Email Alias Manager.
        /// </summary>
        internal static string EventLog_Header {
            get {
                return ResourceManager.GetString("EventLog_Header", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Processing the message '{0}' from '{1}'.
        /// </summary>
        internal static string EventLog_Processing {
            get {
                return ResourceManager.GetString("EventLog_Processing", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Changed the reply-to address to '{0}'.
        /// </summary>
        internal static string EventLog_ReplyTo {
            get {
                return ResourceManager.GetString("EventLog_ReplyTo", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Started at {0}.
        /// </summary>
        internal static string EventLog_Started {
            get {
                return ResourceManager.GetString("EventLog_Started", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Email Alias Manager is not licensed, so no sender address is changed..
        /// </summary>
        internal static string EventLog_Unlicensed {
            get {
                return ResourceManager.GetString("EventLog_Unlicensed", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to The message '{0}' from '{1}' was not changed: the sender is not a licensed user..
        /// </summary>
        internal static string EventLog_UserUnlicensed {
            get {
                return ResourceManager.GetString("EventLog_UserUnlicensed", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Melmeto Email Alias Manager.
        /// </summary>
        internal static string EventSourceName {
            get {
                return ResourceManager.GetString("EventSourceName", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to The sender is not in the licensed users list.
        /// </summary>
        internal static string UnlicensedUser {
            get {
                return ResourceManager.GetString("UnlicensedUser", resourceCulture);
            }
        }
    }
}
