/*
 * Policy-level signature settings kept in the PPEObject property bag and keyed by the
 * PropertyNames strings. Each typed property casts the bag value back to its type.
 * SignatureOptions turns these values into per-signature flags. Only DeployedName has a validator:
 * it must not be empty and must differ, ignoring case, from the deployed name of every other
 * policy in the same capability. The validator finds those policies through the Configuration
 * back-reference, which is left out of XML serialization.
 */
using System;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.OutlookSettings.Signatures
{
    /// <summary>
    /// Signature Options
    /// </summary>
    [Serializable]
    public class Options : PPEObject
    {
        public struct PropertyNames
        {
            public static readonly string MarkSignatureReadOnly = "Connectors.OutlookOptions.Signatures.MarkSignatureReadOnly";
            public static readonly string RemoteImageAction = "Connectors.OutlookOptions.Signatures.RemoteImageAction";
            public static readonly string DeploymentMode = "Connectors.OutlookOptions.Signatures.DeploymentMode";
            public static readonly string LocalImageAction = "Connectors.OutlookOptions.Signatures.LocalImageAction";
            public static readonly string DefaultSignatureMode = "Connectors.OutlookOptions.Signatures.DefaultSignatureMode";
            public static readonly string AddCampaigns = "Connectors.OutlookOptions.Signatures.AddCampaigns";
            public static readonly string AddDisclaimers = "Connectors.OutlookOptions.Signatures.AddDisclaimers";
            public static readonly string DeployedName = "Connectors.OutlookOptions.Signatures.DeployedName";
        }

        /// <summary>
        /// Define the properties
        /// </summary>
        protected override void DefineProperties()
        {
            // Defaults: deploy to Outlook only, default for both new messages and replies, attach
            // local images, and leave remote images unchanged. SignatureOptions maps these to
            // DeployToOutlook, DefaultCompose, DefaultReply and IncludeFilenameImages set to true,
            // and DeployToOWA, DefaultOWA and IncludeUrlImages set to false.
            DefineProperty(PropertyNames.MarkSignatureReadOnly, typeof(Boolean), false, null);
            DefineProperty(PropertyNames.RemoteImageAction, typeof(ImageActionMode), ImageActionMode.DoNotChange, null);
            DefineProperty(PropertyNames.DeploymentMode, typeof(DeploymentMode), DeploymentMode.Outlook, null);
            DefineProperty(PropertyNames.LocalImageAction, typeof(ImageActionMode), ImageActionMode.Attach, null);
            DefineProperty(PropertyNames.DefaultSignatureMode, typeof(DefaultSignatureMode), DefaultSignatureMode.NewMessages | DefaultSignatureMode.RepliesAndForwards, null);
            DefineProperty(PropertyNames.AddCampaigns, typeof(Boolean), true);
            DefineProperty(PropertyNames.AddDisclaimers, typeof(Boolean), true);
            DefineProperty(PropertyNames.DeployedName, typeof(String), "", new Validator(ValidateDeployedName));
        }

        /// <summary>
        /// Reads DeployedName from this object rather than from the property argument, and walks
        /// the policy list through Configuration. Configuration must therefore be set, either by
        /// the Options(Configuration1) constructor or by the Configuration1.Options setter.
        /// </summary>
        private ValidationResult ValidateDeployedName(PPEProperty property)
        {
            if (String.IsNullOrEmpty(DeployedName))
            {
                return property.CreateValidationResult(Validity.Invalid);

            }

            //check no deployed names are the same...
            foreach (Policy policy in Configuration.Policy.Capability.Policies)
            {
                Options options = (policy.Configuration as Configuration1).Options;
                // This reference comparison skips the object itself, so a name is only compared
                // with the names of other policies. A comparison of "Sales" with "sales" still
                // counts as a clash.
                if (options != this)
                {
                    if (String.Compare(options.DeployedName, DeployedName, true) == 0)
                    {
                        return property.CreateValidationResult(Validity.Invalid);
                    }
                }
            }
            return property.CreateValidationResult(Validity.Valid);
        }

        /// <summary>
        /// Options
        /// </summary>
        public Options()
        {

        }

        public Options(Configuration1 configuration)
            : this()
        {
            Configuration = configuration;
        }

        /// <summary>
        /// Excluded from XML serialization, so after deserialization the reference exists only once
        /// Configuration1.Options assigns it again.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public Configuration1 Configuration
        {
            get;
            set;
        }

        /// <summary>
        /// Gets whether deployed signatures have campaigns added
        /// </summary>
        public bool AddCampaigns
        {
            get { return (bool)Properties[PropertyNames.AddCampaigns].Value; }
            set { Properties[PropertyNames.AddCampaigns].Value = value; }
        }

        /// <summary>
        /// Gets the name of the deployed signature
        /// </summary>
        public string DeployedName
        {
            get { return (string)Properties[PropertyNames.DeployedName].Value; }
            set { Properties[PropertyNames.DeployedName].Value = value; }
        }

        /// <summary>
        /// Gets whether deployed signatures have disclaimers added
        /// </summary>
        public bool AddDisclaimers
        {
            get { return (bool)Properties[PropertyNames.AddDisclaimers].Value; }
            set { Properties[PropertyNames.AddDisclaimers].Value = value; }
        }

        /// <summary>
        /// Gets whether the deployed signature is marked as read-only
        /// in Outlook.
        /// </summary>
        public bool MarkSignatureReadOnly
        {
            // Convert.ToBoolean also accepts a stored value such as the string "True", where the
            // direct (bool) casts used by the other properties would throw InvalidCastException.
            get { return Convert.ToBoolean(Properties[PropertyNames.MarkSignatureReadOnly].Value); }
            set { Properties[PropertyNames.MarkSignatureReadOnly].Value = value; }
        }

        /// <summary>
        /// Gets the signature deployment mode.
        /// </summary>
        public DeploymentMode DeploymentMode
        {
            get { return (DeploymentMode)Properties[PropertyNames.DeploymentMode].Value; }
            set { Properties[PropertyNames.DeploymentMode].Value = value; }
        }

        /// <summary>
        /// Gets the default signature mode.
        /// </summary>
        /// <value>The default signature mode.</value>
        public DefaultSignatureMode DefaultSignatureMode
        {
            get { return (DefaultSignatureMode)Properties[PropertyNames.DefaultSignatureMode].Value; }
            set { Properties[PropertyNames.DefaultSignatureMode].Value = value; }
        }

        /// <summary>
        /// Gets the remote image action.
        /// </summary>
        /// <value>The remote image action.</value>
        public ImageActionMode RemoteImageAction
        {
            get { return (ImageActionMode)Properties[PropertyNames.RemoteImageAction].Value; }
            set { Properties[PropertyNames.RemoteImageAction].Value = value; }
        }

        public ImageActionMode LocalImageAction
        {
            get { return (ImageActionMode)Properties[PropertyNames.LocalImageAction].Value; }
            set { Properties[PropertyNames.LocalImageAction].Value = value; }
        }
    }
}
