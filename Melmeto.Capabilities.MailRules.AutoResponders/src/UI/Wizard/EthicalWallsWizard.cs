/*
 * Sets up the wizard for an auto-responder policy that walls off mail between two groups of users,
 * stops delivery of the message and sends a notice to both sides. InitializeOwner fills the new
 * policy with its defaults: delivery is aborted, an auto-reply goes to both the sender and the
 * original recipients, and one Between condition holds a user condition for each side. The
 * condition and panel declarations are found by fixed ids and cached on first use. When the user
 * moves forward from the notification settings page, OnBeforeNavigate adds or removes the
 * personalise-notification page depending on whether any notice recipient is set.
 */
using System;

using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AutoResponders.Resources;
using Melmeto.Common.UI.Wizard;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
    /// <summary>Describes the wizard used to edit a policy of AutoResponderCapability type that 
    /// implements the Ethical Walls scenario.</summary>
    public class EthicalWallsWizard : AutoResponderScenarioWizard
    {
        /// <summary>Identifies the Between condition in the AutoResponderCapability policy.</summary>
        private static readonly Guid s_BetweenConditionId = new Guid("{F7F7B393-DAFD-4649-8A6B-B4EF2A9F68C9}");
        
        /// <summary>Identifies the CorrespondentUser condition in the Correspondent condition in the Between condition in the AutoResponderCapability policy.</summary>
        private static readonly Guid s_CorrespondentConditionId = new Guid("C2D53CE8-A6FA-47A4-9B13-512E179AEEEB");

        /// <summary>Identifies the CorrespondentUser condition in the CorrespondentA and CorrespondentB condition in the Between condition in the AutoResponderCapability policy.</summary>
        private static readonly Guid s_CorrespondentUserConditionId = new Guid("8E4B4028-4048-43F5-B558-82F517FB1A40");
        
        /// <summary>Identifies the Notification Settings wizard panel in the AutoResponderCapability policy.</summary>
        private static readonly Guid s_NotificationPanelId = new Guid("FE1144E0-A0EC-4870-84E8-1B2443B31895");
        
        /// <summary>Identifies the Personalize Notification wizard panel in the AutoResponderCapability policy.</summary>
        private static readonly Guid s_TemplatePanelId = new Guid("854487C3-9729-45D2-8DBF-4B7C502F008E");
        
        /// <summary>Provide a constant for the subject field curly string for lazy people.</summary>
        private const string curlyFieldMessageSubject = "{Message Subject}";
        
        /// <summary>Caches the between condition declaration of the AutoResponderCapability.</summary>
        private ConditionDeclaration m_BetweenConditionDeclaration;
        
        /// <summary>Caches the correspondent condition declaration of the AutoResponderCapability.</summary>
        private ConditionDeclaration m_CorrespondentConditionDeclaration;
        
        /// <summary>Caches the correspondent user condition declaration of the AutoResponderCapability.</summary>
        private ConditionDeclaration m_CorrespondentUserConditionDeclaration;
        
        /// <summary>Caches the template panel declaration of the AutoResponderCapability.</summary>
        private PanelDeclaration m_TemplatePanelDeclaration;

        /// <summary>Instantiates a new instance of an EthicalWallsWizard.</summary>
        /// <param name="owner">The policy this wizard is editing.</param>
        public EthicalWallsWizard(Policy owner)
            : base( owner )
        {
        }

        /// <summary>Gets the between condition declaration from the AutoResponderCapability policy.</summary>
        /// <returns>The between condition declaration.</returns>
        private ConditionDeclaration GetBetweenConditionDeclaration()
        {
            // The Between declaration is read from the declaration of the policy's own capability
            // connector, so it resolves against the capability the policy belongs to.
            ConnectorDeclaration capabilityDeclaration = Owner.Capability.Connector.Declaration;
            return capabilityDeclaration.ConditionDeclarations[s_BetweenConditionId];
        }

        /// <summary>Gets the correspondentUser condition declaration from the AutoResponderCapability policy.</summary>
        /// <returns>The correspondentUser condition declaration.</returns>
        private ConditionDeclaration GetCorrespondentUserDeclaration()
        {
            // This lookup is nested: the user declaration is a child of the Correspondent
            // declaration, which is itself a child of Between. Touching this property therefore
            // resolves the whole chain, from the connector down to the user declaration.
            return CorrespondentDeclaration.ConditionDeclarations[s_CorrespondentUserConditionId];
        }

        /// <summary>Gets the correspondent condition declaration from the AutoResponderCapability policy.</summary>
        /// <returns>The correspondent condition declaration.</returns>
        private ConditionDeclaration GetCorrespondentDeclaration()
        {
            // The Correspondent declaration is looked up inside Between rather than on the
            // connector, so it only resolves through the Between declaration.
            return BetweenConditionDeclaration.ConditionDeclarations[s_CorrespondentConditionId];            
        }
        
        /// <summary>Gets the personalize notification panel declaration in the AutoResponderCapability policy.</summary>
        /// <returns>The personalize notification panel declaration.</returns>
        private PanelDeclaration FindTemplatePanelDeclaration()
        {
            // The template page is looked up among the panels of the current scenario and not
            // among the connector's declarations.
            return Scenario.PanelDeclarations[s_TemplatePanelId];
        }

        /// <summary>Lazy loader for between condition declaration.</summary>
        private ConditionDeclaration BetweenConditionDeclaration
        {
            // The null-coalescing assignment stores the first result, and later reads return that
            // cached value. If the lookup returns null, nothing is cached, and the lookup runs
            // again on the next read.
            get { return m_BetweenConditionDeclaration ?? (m_BetweenConditionDeclaration = GetBetweenConditionDeclaration()); }
        }

        /// <summary>Lazy loader for correspondent condition declaration.</summary>
        private ConditionDeclaration CorrespondentDeclaration
        {
            // Like the Between loader, this caches only a non-null result. A first read also loads
            // and caches BetweenConditionDeclaration.
            get { return m_CorrespondentConditionDeclaration ?? (m_CorrespondentConditionDeclaration = GetCorrespondentDeclaration()); }
        }

        /// <summary>Lazy loader for correspondentUser condition declaration.</summary>
        private ConditionDeclaration CorrespondentUserConditionDeclaration
        {
            // InitializeOwner reads this twice, once for each side of the wall. The second read
            // returns the cached declaration.
            get { return m_CorrespondentUserConditionDeclaration ?? (m_CorrespondentUserConditionDeclaration = GetCorrespondentUserDeclaration()); }
        }

        /// <summary>Lazy loader for template panel declaration.</summary>
        private PanelDeclaration TemplatePanelDeclaration
        {
            // OnBeforeNavigate calls this on every forward step from the notification panel.
            // Caching keeps those repeated visits from looking up the panel again.
            get { return m_TemplatePanelDeclaration ?? (m_TemplatePanelDeclaration = FindTemplatePanelDeclaration()); }
        }
        
        /// <summary>Determines whether the Personalized Notification page should be shown.</summary>
        /// <returns>true if the Personalize Notification page should be shown; otherwise false.</returns>
        private bool ShowTemplatePage()
        {
            // The options are read fresh from the policy configuration each time, so the result
            // reflects the latest edits on the notification page.
            AutoReplyRecipientOptions replyRecipientOptions = RecipientOptions;
            // A notice is sent if any recipient kind is active. For example, with both flags false
            // and AdditionalCC set to a non-empty value, HasAdditionalRecipients returns true, so
            // the page is shown.
            return replyRecipientOptions.SendToOriginalSender || replyRecipientOptions.SendToOriginalRecipients || HasAdditionalRecipients();
        }

        /// <summary>Determines whether the policy has additional recipients specified</summary>
        /// <returns><c>true</c> if there are additional recipients, else <c>false</c></returns>
        private bool HasAdditionalRecipients()
        {
            AutoReplyRecipientOptions replyRecipientOptions = RecipientOptions;
            // A null or empty string in all three fields counts as no additional recipients.
            // Whitespace is not treated as empty here.
            return !string.IsNullOrEmpty(replyRecipientOptions.AdditionalTo)
                   || !string.IsNullOrEmpty(replyRecipientOptions.AdditionalCC)
                   || !string.IsNullOrEmpty(replyRecipientOptions.AdditionalBCC);
        }

        ///<summary>Gets the autoreply recipient options in the policy</summary>
        private AutoReplyRecipientOptions RecipientOptions
        {
            get
            {
                // The cast assumes the policy's configuration is an
                // AutoResponderCapabilityConfiguration. Any other type would throw
                // InvalidCastException.
                AutoResponderCapabilityConfiguration configuration = (AutoResponderCapabilityConfiguration)Owner.Configuration;
                return configuration.AutoReplyOptions.RecipientOption;
            }
        }

        /// <summary>
        /// Only forward moves away from the notification settings panel change the page list.
        /// Backward moves and moves from any other page go straight to the base handler.
        /// </summary>
        protected override void OnBeforeNavigate(WizardNavigateEventArgs e)
        {
            // If we're moving forward to the final page, we need to determine whether 
            // we should be showing the template page.
            if (ControlActions.Forward == e.Action)
            {
                // Get hold of the panel declaration of the page we're navigating from.
                PanelDeclaration panelDeclaration = GetPageDeclaration(e.CurrentPage);

                // If the page is the notification settings page...
                if (panelDeclaration.Id == s_NotificationPanelId)
                {
                    // The same WizardPage object is reused for adding and removing. A null
                    // Controller means the page is not currently in the wizard's list, and that is
                    // how duplicate inserts and removals of an absent page are avoided.
                    WizardPage pageToUpdate = GetWizardPage(TemplatePanelDeclaration);

                    // If we know that we're going to send a notification...
                    if (ShowTemplatePage())
                    {
                        // ... and if the template page is not already in the list of pages...
                        if (pageToUpdate.Controller == null)
                        {
                            // ... go ahead and insert the page after the current page
                            e.CurrentPage.Controller.AddPageBefore(pageToUpdate, CurrentPage.NextPage);
                        }
                    }
                    else
                    {
                        // ... go ahead and remove the page if its currently in the pages list
                        if (pageToUpdate.Controller != null)
                        {
                            // Removing the page when no notice will be sent means the forward move
                            // skips straight past it.
                            e.CurrentPage.Controller.RemovePage(pageToUpdate);
                        }
                    }

                    // ...if its visible, let it do its work
                    if (ShowForm) WizardForm.RefreshWizard();
                }
            }

            // The base call comes after the page list has been changed, so navigation continues
            // into the updated list. For example, the newly inserted template page becomes the
            // next page.
            base.OnBeforeNavigate(e);
        }

        /// <summary>InitializeOwner creates the policy configuration and any necessary sub-configurations, and populates the required properties with default values.</summary>
        public override void InitializeOwner()
        {
            // Do not forget to call the base function first.
            base.InitializeOwner();

            // Call base.InitializeOwner first, because the configuration and its sub-options read
            // below are expected to exist by then.
            AutoResponderCapabilityConfiguration configuration = (AutoResponderCapabilityConfiguration)Owner.Configuration;

            // Configure original message options.
            OriginalMessageOptions originalMessageOptions = configuration.OriginalMessageOptions;
            // Abort stops the original message from being delivered, so a message caught by the
            // wall is held back rather than passed on.
            originalMessageOptions.DeliveryOption = OriginalMessageDeliveryOption.Abort;

            // Configure the content, subject, and recipients of the auto-reply.
            AutoReplyOptions autoReplyOptions = configuration.AutoReplyOptions;
            // With the reply enabled and both send flags set, ShowTemplatePage returns true for a
            // new policy, so the template page is included by default.
            autoReplyOptions.Enabled = true;
            AutoReplyRecipientOptions replyRecipientOptions = autoReplyOptions.RecipientOption;
            replyRecipientOptions.SendToOriginalRecipients = true;
            replyRecipientOptions.SendToOriginalSender = true;
            AutoReplyContentOptions autoReplyContentOptions = autoReplyOptions.ContentOption;
            // The subject becomes " {Message Subject}", with a leading space before the field
            // placeholder.
            autoReplyContentOptions.Subject = " " + curlyFieldMessageSubject;

            // Add the conditions nessary for the rule.
            ConditionList conditions = Owner.Conditions;
            // Each new Condition is given the policy as its owner, and the Between condition is
            // added to the policy's top-level condition list.
            Condition betweenCondition = new Condition(BetweenConditionDeclaration, Owner);
            conditions.Add(betweenCondition);
            // The cast gives access to the CorrespondentA and CorrespondentB sub-lists. It assumes
            // the Between declaration produces a configuration of this type.
            Connectors.MailRules.Conditions.Between.BetweenConditionConfiguration configuration1 = (Connectors.MailRules.Conditions.Between.BetweenConditionConfiguration) betweenCondition.Configuration;            

            // Each side gets its own Condition instance built from the same declaration, so the
            // two user lists can be edited separately.
            Condition CorrespondentAUser = new Condition(CorrespondentUserConditionDeclaration, Owner);
            configuration1.CorrespondentA.Conditions.Add(CorrespondentAUser);

            Condition CorrespondentBUser = new Condition(CorrespondentUserConditionDeclaration, Owner);
            configuration1.CorrespondentB.Conditions.Add(CorrespondentBUser);

            AutoReplyLoopDetectionOptions loopDetectionOptions = autoReplyOptions.LoopDetectionOption;
            // Loop detection is switched off for the reply in this scenario.
            loopDetectionOptions.Enabled = false;
        }
    }
}
