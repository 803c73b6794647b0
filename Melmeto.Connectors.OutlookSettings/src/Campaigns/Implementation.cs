/*
 * Applies a campaign policy to one Outlook user. It builds an imprint of the configured template,
 * fills it with the user's directory entry, operation date and sequential number, and writes it
 * into the user's Outlook signatures, the OWA signature, or both, as the DeploymentMode flags
 * select. Each outcome is reported through user.Operation.Info and, when written, recorded as a
 * flow-diagram element. GetRequiredProperties builds the same imprint to list the directory fields
 * the template uses, then calls the base.
 */
using System;

using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.OutlookSettings.Signatures;
using Melmeto.Data.Templates.Specialized;


namespace Melmeto.Connectors.OutlookSettings.Campaigns
{
    public class Implementation : OutlookSettingsCapabilityImplementation
    {
        /// <summary>
        /// Builds a new Guid from the same literal on each read, so every caller gets an equal
        /// value.
        /// </summary>
        public static Guid CampaignCapabilityId
        {
            get { return new Guid("{9A63408D-69A6-4734-BAE5-5E5A1DC6EFAE}"); }
        }

        /// <summary>
        /// Uses an as-cast, so this is null when the policy's configuration is another type, and
        /// both methods below then throw NullReferenceException on first use.
        /// </summary>
        private Configuration1 Configuration
        {
            get { return Policy.Configuration as Configuration1; }
        }

        public override void ApplyPolicy(OutlookUser user)
        {
            // Both casts yield null on a type mismatch, which makes the next line throw. The one
            // imprint is written to every selected signature below, so all of them get identical
            // content for this user.
            Melmeto.Data.Templates.Template t = this.Configuration.Template.GalleryEntry as Melmeto.Data.Templates.Template;
            Melmeto.Data.Templates.Specialized.Signature imprint = t.CreateImprint() as Melmeto.Data.Templates.Specialized.Signature;

            imprint.User = user.DirectoryEntry;

            // These are set before any Write, so every signature written in this call sees the
            // same date and sequential number.
            imprint.Now = user.OperationDate;
            imprint.UserSequential = user.SequentialNumber;

            // If we're deploying to Outlook then we use Signatures
            if ((this.Configuration.DeploymentMode & OutlookSettings.Signatures.DeploymentMode.Outlook) == OutlookSettings.Signatures.DeploymentMode.Outlook)
            {

                // The bitwise test lets a mode with both the Outlook and OWA bits run this block
                // and the OWA block below.
                bool signatureCreated = false;

                // A signature is created only when the user has none, with the template name as
                // both name arguments; existing signatures are never replaced.
                if (user.Signatures.Count == 0)
                {
                    Signature newSignature = new Signature(
                        this.Configuration.Template.Name,
                        this.Configuration.Template.Name,
                        user);

                    user.Signatures.Add(newSignature);
                    signatureCreated = true;
                }

                string feedbackMessage;

                // Signatures with AddCampaigns false are not written but are still logged, so the
                // operation log gets one line per signature.
                foreach (Signature currentSignature in user.Signatures)
                {
                    if (currentSignature.AddCampaigns)
                    {
                        currentSignature.Writer.Write(imprint);

                        // signatureCreated is true only when the list started empty, in which case
                        // the loop visits the newly added signature. That message names the
                        // signature, while the other names both the campaign and the signature.
                        if (signatureCreated)
                        {
                            feedbackMessage = string.Format("A new Outlook signature has been created and the campaign '{0}' will be appended to it.", currentSignature.Options.Name);
                        }
                        else
                        {
                            feedbackMessage = string.Format("The campaign '{0}' will be appended to the Outlook signature '{1}'.", this.Configuration.Template.Name, currentSignature.Options.Name);
                        }

                        user.Operation.Info(feedbackMessage);

                        // The flow element carries the same message that was just logged.
                        user.RecordFlow(
                            new Features.TestPolicy.UI.FlowDiagram.ApplyCampaignElement(
                                currentSignature,
                                this.Configuration.Template.Name,
                                feedbackMessage));
                    }
                    else
                    {
                        user.Operation.Info(string.Format("You have specified that campaigns should not be added to this Outlook signature ({0}).", currentSignature.Options.Name));
                    }
                }
            }

            // If we're deploying to OWA then we use OWA
            if ((this.Configuration.DeploymentMode & OutlookSettings.Signatures.DeploymentMode.OWA) == OutlookSettings.Signatures.DeploymentMode.OWA)
            {

                // The OWA side has one signature property rather than a list, so it is created
                // when null and then handled directly without a loop.
                bool signatureCreated = false;

                if (user.OWASignature == null)
                {
                    user.OWASignature = new OWASignature(
                        this.Configuration.Template.Name,
                        this.Configuration.Template.Name,
                        user);

                    signatureCreated = true;
                }

                // A freshly created OWA signature still goes through this test, so if its
                // AddCampaigns is false the "not added" message is logged.
                if (user.OWASignature.AddCampaigns)
                {
                    user.OWASignature.Writer.Write(imprint);

                    string feedbackMessage;

                    if (signatureCreated)
                    {
                        feedbackMessage = string.Format("A new Outlook Web Access signature has been created and the campaign '{0}' will be appended to it.", user.OWASignature.Options.Name);
                    }
                    else
                    {
                        feedbackMessage = string.Format("The campaign '{0}' will be appended to the Outlook Web Access signature '{1}'.", this.Configuration.Template.Name, user.OWASignature.Options.Name);
                    }

                    user.Operation.Info(feedbackMessage);

                    user.RecordFlow(
                        new Features.TestPolicy.UI.FlowDiagram.ApplyOWACampaignElement(
                            user.OWASignature,
                            this.Configuration.Template.Name,
                            feedbackMessage));
                }
                else
                {
                    user.Operation.Info(string.Format("You have specified that campaigns should not be added to this Outlook Web Access signature ({0}).", user.OWASignature.Options.Name));
                }


            }
        }

        /// <summary>
        /// Adds the directory field name, from GetADFieldFrom, for each property in the imprint's
        /// UsedProperties. StringCollection accepts duplicates, so a name already in the collection
        /// is added again. The shown base then adds nothing.
        /// </summary>
        public override void GetRequiredProperties(System.Collections.Specialized.StringCollection requiredProperties)
        {
            Melmeto.Data.Templates.Template t =
                this.Configuration.Template.GalleryEntry as Melmeto.Data.Templates.Template;
            Melmeto.Data.Templates.Specialized.Signature imprint = 
                t.CreateImprint() as Melmeto.Data.Templates.Specialized.Signature;

            foreach (System.Reflection.PropertyInfo p in imprint.UsedProperties)
            {
                requiredProperties.Add(imprint.GetADFieldFrom(p));
            }

            base.GetRequiredProperties(requiredProperties);
        }
    }
}
