// Strongly typed resource class for Resources.resx (the project's own resources, which the first commit lacks).
namespace Melmeto.EAM.AddIn.Properties {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Melmeto.EAM.AddIn.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Looks up a localized string similar to AddressCache.xml.
        /// </summary>
        internal static string AddressCacheFileName {
            get {
                return ResourceManager.GetString("AddressCacheFileName", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Email Alias Manager.
        /// </summary>
        internal static string EEAMfEAppDataFolderName {
            get {
                return ResourceManager.GetString("EEAMfEAppDataFolderName", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Melmeto Email Alias Manager Outlook Add-In.
        /// </summary>
        internal static string EventSourceName {
            get {
                return ResourceManager.GetString("EventSourceName", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Melmeto Ltd.
        /// </summary>
        internal static string MelmetoAppDataFolderName {
            get {
                return ResourceManager.GetString("MelmetoAppDataFolderName", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Send As.
        /// </summary>
        internal static string SendAsLabelText {
            get {
                return ResourceManager.GetString("SendAsLabelText", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Sent As.
        /// </summary>
        internal static string SentAsLabelText {
            get {
                return ResourceManager.GetString("SentAsLabelText", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Unknown.
        /// </summary>
        internal static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }
    }
}
