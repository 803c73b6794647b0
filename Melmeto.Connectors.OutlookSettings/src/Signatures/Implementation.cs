/*
 * Applies a signature policy to one user. It reads the policy's Configuration1 options and
 * template, renders one template imprint, and sends that imprint to an Outlook signature added to
 * the user's list, to an OWA signature that replaces any earlier one, or to both. Each deployment
 * is logged through the user's operation and recorded as a flow element with its message.
 * GetRequiredProperties asks the same template which directory fields its imprint uses, so that
 * those fields can be fetched before policies run.
 */
using System;
using System.Collections.Specialized;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Specialized;
using Melmeto.Connectors;
using Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram;
using Melmeto.Connectors.OutlookSettings.Signatures;
using Melmeto.Data.Converters;


namespace Melmeto.Connectors.OutlookSettings.Signatures
{
    /// <summary>
    /// Melmeto Signatures capability implementation
    /// </summary>
    public class Implementation: OutlookSettingsCapabilityImplementation
    {
        /// <summary>
        /// Gets the signature capability GUID
        /// </summary>
        public static Guid SignatureCapabilityId
        {
            get { return new Guid("{7c98f810-ecf3-4287-bb5d-9470d73a3cd3}"); }
        }

        /// <summary>
        /// Returns whether the policy deploys to
        /// OWA only or both
        /// </summary>
        internal override bool IsOWAPolicy
        {
            // Tests only the OWA flag, so a mode of Outlook | OWA gives true, as does OWA alone.
            get { return (Configuration.Options.DeploymentMode & DeploymentMode.OWA) == DeploymentMode.OWA; }
        }

        /// <summary>
        /// The Capability Settings
        /// </summary>
        private Configuration1 Configuration
        {
            get { return Policy.Configuration as Configuration1; }
        }

        /// <summary>
        /// Applies the policy.
        /// </summary>
        /// <param name="user">The user.</param>
        public override void ApplyPolicy(OutlookUser user)
        {
            //If policy does not deploy to OWA - skip OWA users
            if ((user is OWAUser) && (Configuration.Options.DeploymentMode & DeploymentMode.OWA) != DeploymentMode.OWA)
                return;

            SignatureTemplate signatureTemplate = Configuration.Template.GalleryEntry as SignatureTemplate;
            String displayName = Configuration.Options.DeployedName;

            // The constructor turns the policy Options into SignatureOptions, whose flags decide
            // the Outlook and OWA branches below. It also sets AddCampaigns and AddDisclaimers to
            // true until they are overwritten later.
            Signature signature = new Signature(Configuration.Options, displayName, Configuration.Template.Name, user);

            // create imprint and assign properties
            Melmeto.Data.Templates.Specialized.Signature imprint = signatureTemplate.CreateImprint() as Melmeto.Data.Templates.Specialized.Signature;
            // The imprint's user, date and sequence number must be set before either Writer.Write
            // call below renders it.
            imprint.User = user.DirectoryEntry;
            imprint.Now = user.OperationDate;
            imprint.UserSequential = user.SequentialNumber;

            #region Outlook
            // check if deploying to Outlook
            if (signature.Options.DeployToOutlook == true)
            {              
	            // This message grows with any override warnings and is then passed to the flow
	            // element, so the recorded text can hold more than the Info log line.
	            string message = string.Format("The user {0} will be assigned the Outlook signature '{1}'.", user.DisplayName, displayName);
	            user.Operation.Info(message);
                
                bool hasWarning = false;

                //check if the default mode for exhanging messages has been overwritten
                if (signature.Options.DefaultCompose == true)
                {
                    // The user's list holds signatures from earlier policies, because this one is
                    // added only after both checks. The first match logs a warning and stops the
                    // loop, so each mode warns at most once.
                    foreach (Signature sig in user.Signatures)
                    {
                        if (sig.Options.DefaultCompose == true)
                        {                            
                            string warn = string.Format("The user {0} has been assigned a default Outlook signature for composing new mails by a previous policy. This policy ({1}) will override that setting",
                                                                            user.DisplayName, Configuration.Policy.GeneralInfo.Name);
                            message += string.Format("{0}{1}", System.Environment.NewLine, "WARNING: " + System.Environment.NewLine + warn);
                            hasWarning = true;
                            user.Operation.Warning
                                (warn);                                                                                
                            break;
                        }
                    }
                }

                //check if the default mode for responding to messages has been overwritten
                if (signature.Options.DefaultReply == true)
                {
                    foreach (Signature sig in user.Signatures)
                    {
                        if (sig.Options.DefaultReply == true)
                        {
                            string warn = string.Format("The user {0} has been assigned a default Outlook signature for replying to and forwarding mails by a previous policy. This policy ({1}) will override that setting",
                                                                            user.DisplayName, Configuration.Policy.GeneralInfo.Name);
                            message += System.Environment.NewLine;
                            if (!hasWarning)
                                message += "WARNING: " + System.Environment.NewLine;
                            message += warn;
                            user.Operation.Warning
                                (warn);
                            break;
                        }
                    }
                }

                // The signature is written after it is added to the list. The later Write still
                // fills the same object that the list holds.
                user.Signatures.Add(signature);
                signature.Writer.Write(imprint);                              
                             
                // These overwrite the true values set by the Signature constructor with the
                // policy's own choices.
                signature.AddCampaigns = Configuration.Options.AddCampaigns;
                signature.AddDisclaimers = Configuration.Options.AddDisclaimers;

                user.RecordFlow(new ApplySignatureElement(signature, message));
            }
            #endregion

            #region OWA
            // check if deploying to OWA
            if (signature.Options.DeployToOWA == true)
            {
                string infoMsg;
                // check if OWA signature already deployed, if so overwrite it
                if (user.OWASignature != null)
                {
                    infoMsg = string.Format("The user {0} has already been assigned an Outlook Web Access signature by a previous policy. " +
                                            "This Outlook Web Access signature ({1}) will overwrite it.", user.DisplayName, displayName);
                    user.Operation.Warning(infoMsg);
                }
	            else
                {
                    infoMsg = string.Format("The user {0} will be assigned the Outlook Web Access signature '{1}'.", user.DisplayName, displayName);
                    user.Operation.Info(infoMsg);
                }

	            // This constructor passes null options, so the object first gets default
	            // SignatureOptions. The next line replaces them with the very SignatureOptions
	            // instance the Outlook signature uses, so the two objects share it.
	            OWASignature owaSignature = new OWASignature(displayName, Configuration.Template.Name, user);
                owaSignature.Options = signature.Options;
                // Swaps the constructor's writer for one that has an empty folder and the final
                // flag set to true. Clone copies that flag as the writer's OWA setting. The same
                // imprint is then rendered through it.
                owaSignature.Writer.HtmlTextWriter = new HtmlTextWriterWithSettings(signature.Options, user.Operation, String.Empty, true);
                owaSignature.Writer.Write(imprint);
	            user.OWASignature = owaSignature;

                user.OWASignature.AddCampaigns = Configuration.Options.AddCampaigns;
                user.OWASignature.AddDisclaimers = Configuration.Options.AddDisclaimers;

                user.RecordFlow(new ApplyOWASignatureElement(user.OWASignature, infoMsg));
            }
            #endregion
        }


        /// <summary>
        /// Get required LDAP properties needed to run the configuration
        /// </summary>
        /// <param name="requiredProperties">properties</param>
        public override void GetRequiredProperties(StringCollection requiredProperties)
        {
            // Builds a throwaway imprint only to find out which of its properties the template
            // uses. Each property is turned into a directory field name, and then the base class
            // adds its own fields.
            Template template = Configuration.Template.GalleryEntry as Template;
            Melmeto.Data.Templates.Specialized.Signature signature = template.CreateImprint() as Melmeto.Data.Templates.Specialized.Signature;
			foreach (System.Reflection.PropertyInfo prop in signature.UsedProperties)
			{
				// Each field is added to the StringCollection as found, with no check here for
				// duplicates.
				requiredProperties.Add(signature.GetADFieldFrom(prop));
			}
            base.GetRequiredProperties(requiredProperties);
        }
    }
}
