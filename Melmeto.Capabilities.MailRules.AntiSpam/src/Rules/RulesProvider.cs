/*
 * Base for the anti-spam rules run at end of data. A provider keeps its list of actions and what
 * happens after a match (NextRuleAction) in the property bag; subclasses supply the defaults, the
 * presets (SelectScenario) and the match test (OnEndOfDataEvent). A provider that does not match
 * hands over to this base, which moves on to the next rule. Configuration is the owning rules
 * configuration; it is not serialized and is set again on load.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;
using Melmeto.Capabilities.MailRules.AntiSpam.Protocol;
using Melmeto.Console.Elements;
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine;
using Microsoft.Exchange.Data.Transport.Smtp;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    [XmlInclude(typeof(SenderBlockList.SenderBlockListRulesProvider))]
    [XmlInclude(typeof(SenderWhiteList.SenderWhiteListRulesProvider))]
    [XmlInclude(typeof(RecipientWhiteList.RecipientWhiteListRulesProvider))]
    [XmlInclude(typeof(SenderId.SenderIdRulesProvider))]
    [XmlInclude(typeof(ContentFiltering.ContentFilteringRulesProvider))]
    [XmlInclude(typeof(SenderFiltering.SenderFilteringRulesProvider))]
    [XmlInclude(typeof(Commtouch.CommtouchRulesProvider))]
    [XmlInclude(typeof(DeliverMessageAction))]
    [XmlInclude(typeof(DeliverToJunkFolderAction))]
    [XmlInclude(typeof(ModifyMessageAction))]
    [XmlInclude(typeof(NoActionAction))]
    [XmlInclude(typeof(QuarantineAction))]
    [XmlInclude(typeof(RejectMessageAction))]
    public abstract class RulesProvider : PPEObject
    {
        public static class BasePropertyNames
        {
            public const string ActionsList = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.RulesProvider.ActionsList";
            public const string NextRuleAction = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.RulesProvider.NextRuleAction";
        }

        protected RulesProvider()
        {
        }

        protected RulesProvider(Configuration configuration)
        {
            this.Configuration = configuration;
            // A new provider starts with its defaults; a loaded one gets its stored actions only (the
            // serializer adds them to the list defined below).
            ActionsList.AddRange(GetDefaultActions());
        }

        public abstract string Title { get; }

        public abstract Icon Icon { get; }

        public virtual IList<PagePanel<RulesProvider>> ConfigurationPanels
        {
            get { return new List<PagePanel<RulesProvider>>(); }
        }

        [XmlIgnore]
        public Configuration Configuration { get; set; }

        public PPEObjectCollection<AntiSpamAction> ActionsList
        {
            get { return (PPEObjectCollection<AntiSpamAction>)Properties[BasePropertyNames.ActionsList].Value; }
            set { Properties[BasePropertyNames.ActionsList].Value = value; }
        }

        public NextRuleAction NextRuleAction
        {
            get { return (NextRuleAction)Properties[BasePropertyNames.NextRuleAction].Value; }
            set { Properties[BasePropertyNames.NextRuleAction].Value = value; }
        }

        [XmlIgnore]
        public PPEObjectCollection<AntiSpamAction> DefaultActions
        {
            get { return GetDefaultActions(); }
        }

        protected override void DefineProperties()
        {
            DefineProperty(BasePropertyNames.ActionsList, typeof(PPEObjectCollection<AntiSpamAction>), new PPEObjectCollection<AntiSpamAction>());
            DefineProperty(BasePropertyNames.NextRuleAction, typeof(NextRuleAction), GetDefaultNextRuleAction());
        }

        protected abstract PPEObjectCollection<AntiSpamAction> GetDefaultActions();

        protected virtual NextRuleAction GetDefaultNextRuleAction()
        {
            return NextRuleAction.MoveToTheNextRule;
        }

        /// <summary>
        /// Called by the configuration after loading: ties the stored actions back to this provider.
        /// </summary>
        public virtual void Initialize()
        {
            foreach (AntiSpamAction action in ActionsList)
            {
                action.Owner = this;
            }
        }

        public virtual NextRuleAction OnEndOfDataEvent(Agent agent, ReceiveMessageEventSource source, EndOfDataEventArgs e, bool isOnAllowList, OperationDetail operationInfo)
        {
            return NextRuleAction.MoveToTheNextRule;
        }

        internal abstract void SelectScenario(ScenarioType scenario);
    }
}
