/*
 * Shows a classification provider as a node in the console tree, with its label, icon, view and
 * property sheet all taken from the provider it wraps. The PPEObjectType attributes list the
 * filter types that the node is tied to. Both constructors subscribe to the owner's EnabledChanged
 * event, and Dispose removes that subscription. As a result, the node refreshes whenever the
 * provider is switched on or off. The node has no child objects, and its name can't be edited: it
 * always shows the provider's title.
 */
using System;

using Melmeto.Common;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Recipients;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderId;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderReputation;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Reports;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Greylisting;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteList;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification
{
    /// <summary>
    /// These are the classification filters that share this node, including the ReportsFilter that
    /// only counts messages.
    /// </summary>
    [PPEObjectType(typeof(SenderReputationFilter))]
    [PPEObjectType(typeof(ReportsFilter))]
    [PPEObjectType(typeof(ClassificationProvider))]
    [PPEObjectType(typeof(AttachmentFilter))]
    [PPEObjectType(typeof(ContentFilter))]
    [PPEObjectType(typeof(IPAllowListFilter))]
    [PPEObjectType(typeof(IPBlockListFilter))]
    [PPEObjectType(typeof(IPAllowListProviderFilter))]
    [PPEObjectType(typeof(IPBlockListProviderFilter))]
    [PPEObjectType(typeof(RecipientFilter))]
    [PPEObjectType(typeof(SenderFilter))]
    [PPEObjectType(typeof(SenderIdFilter))]
    [PPEObjectType(typeof(GreylistingFilter))]
    [PPEObjectType(typeof(AutoWhiteListFilter))]
    [PPEObjectType(typeof(CommtouchFilter))]
    public class ProviderNode : Node<ClassificationProvider>
    {
        #region Constructors

        public ProviderNode(ClassificationProvider owner)
            : base(owner)
        {
            // This pairs with the removal in Dispose. Without it, the node would keep a stale name
            // and icon after the provider changes state, for example after
            // ProviderSheet.RefreshData raises OnEnabledChanged.
            Owner.EnabledChanged += new EventHandler(Owner_OnEnabledChanged);
        }

        public ProviderNode(ClassificationProvider owner, bool canExpand)
            : base(owner, canExpand)
        {
            // This is the same subscription as in the one-argument constructor. canExpand is only
            // passed through to the base node.
            Owner.EnabledChanged += new EventHandler(Owner_OnEnabledChanged);
        }

        #endregion

        #region Overrides

        protected override void Dispose(bool disposing)
        {
            // A newly created delegate still detaches the handler, because delegates for the same
            // method on the same target compare equal. Owner is checked for null first, so a node
            // whose owner is gone can still be disposed.
            if (Owner != null)
                Owner.EnabledChanged -= new EventHandler(Owner_OnEnabledChanged);

            // The handler is removed before base disposal runs.
            base.Dispose(disposing);
        }
        #endregion

        #region Overridden Properties

        protected override PPEObjectCollection<PPEObject> OwnerChildren
        {
            // Null means the node exposes no child objects, so it appears as a leaf.
            get { return null; }
        }

        protected override Type ViewType
        {
            get { return typeof(ProviderView); }
        }

        protected override Type SheetType
        {
            get { return typeof(ProviderSheet); }
        }

        public override IconHolder Icon
        {
            get 
            {
                // The icon is rebuilt on every read, so it follows the current setting. An enabled
                // provider shows its plain icon; a disabled one shows the same icon with the
                // disabled modifier laid over it.
                if (Owner.GeneralSettings.Enabled)
                    return new IconHolder(Owner.Icon);

                return new IconHolder(Owner.Icon, Console.Resources.Icons.DisabledModifier); 
            }
        }

        protected override PPEProperty DisplayNameProperty
        {
            // There is no backing property for the name, so tree renames have nothing to write to.
            // The DisplayName setter also discards any value.
            get { return null; }
        }

        public override string DisplayName
        {
            get { return Owner.Title; }
            set { }
        }
        #endregion

        #region Event Handlers

        void Owner_OnEnabledChanged(object sender, EventArgs e)
        {
            // Runs each time the owner raises EnabledChanged.
            UpdateEnabledState();
        }
        #endregion

        #region Calls

        internal void UpdateEnabledState()
        {
            // Only the name is pushed to the tree here. The Icon getter reads
            // GeneralSettings.Enabled itself each time it is asked.
            UpdateNodeName();
        }
        #endregion
    }
}
