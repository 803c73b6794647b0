/*
 * Console tree node for one rules provider. The PPEObjectType attributes name the seven provider
 * types the node is declared for. The node has no children, takes its icon and title from the
 * provider, and opens ProviderView and ProviderSheet.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    using System;

    using Melmeto.Common.Imaging.Icons;
    using Melmeto.Console.Elements;
    using Melmeto.PolicyProcessingEngine;
    
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderId;
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderBlockList;
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderWhiteList;
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.RecipientWhiteList;
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.ContentFiltering;
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderFiltering;
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.Commtouch;

    [PPEObjectType(typeof(SenderBlockListRulesProvider))]
    [PPEObjectType(typeof(SenderIdRulesProvider))]
    [PPEObjectType(typeof(SenderWhiteListRulesProvider))]
    [PPEObjectType(typeof(RecipientWhiteListRulesProvider))]
    [PPEObjectType(typeof(ContentFilteringRulesProvider))]
    [PPEObjectType(typeof(SenderFilteringRulesProvider))]
    [PPEObjectType(typeof(CommtouchRulesProvider))]

    public class ProviderNode : Node<RulesProvider>
    {
        public ProviderNode(RulesProvider owner)
            : base(owner)
        {
        }

        /// <summary>
        /// canExpand is passed through to the base node unchanged.
        /// </summary>
        public ProviderNode(RulesProvider owner, bool canExpand)
            : base(owner, canExpand)
        {
        }

        /// <summary>
        /// Null, so the node lists nothing below its provider.
        /// </summary>
        protected override PPEObjectCollection<PPEObject> OwnerChildren
        {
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
            // Wraps the provider's Icon in a new IconHolder on each read.
            get { return new IconHolder(Owner.Icon); }
        }

        protected override PPEProperty DisplayNameProperty
        {
            // No display-name property; the name comes from DisplayName below.
            get { return null; }
        }

        public override string DisplayName
        {
            get
            {
                // Always the provider's Title; the setter discards any value, so renaming the node
                // in the tree changes nothing.
                return this.Owner.Title;
            }
            set
            {
                // just ignore updates
            }
        }
    }
}
