/*
 * Base for every spam classification filter that the policy engine stores and runs. A filter keeps
 * its settings in the property bag, starting with a GeneralSettings value. It also holds a
 * reference to its owning Configuration, which is neither serialized nor part of the bag, so that
 * reference is set through the constructor or assigned afterwards, and Clone copies it. Subclasses
 * declare whether they handle SMTP or transport agent events and override the matching hook, which
 * does nothing here. CapabilitySettings walks from the Configuration up to the connector to find
 * the capability's shared settings.
 */
using System;
using System.Collections.Generic;
using Melmeto.PolicyProcessingEngine;
using System.Drawing;
using Microsoft.Exchange.Data.Transport.Smtp;
using Melmeto.Capabilities.MailRules.AntiSpam.Protocol;
using Microsoft.Exchange.Data.Transport.Routing;
using Melmeto.Capabilities.MailRules.AntiSpam.Transport;

using Melmeto.Diagnostics;
using System.Xml.Serialization;
using Microsoft.Exchange.Data.Common;
using Melmeto.Common.Win32;
using Melmeto.Messaging;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Greylisting;
using Melmeto.Messaging.Transport.E2007;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange;
using Melmeto.Console.Elements;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Reports;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification
{
    /// <summary>
    /// XmlSerializer only knows the derived filters listed here, so a subclass stored through a
    /// ClassificationProvider reference must be added to this list before it can be written or read
    /// back.
    /// </summary>
    [XmlInclude(typeof(ReportsFilter))]
    [XmlInclude(typeof(Exchange.Recipients.RecipientFilter))]
    [XmlInclude(typeof(Exchange.Attachments.AttachmentFilter))]
    [XmlInclude(typeof(Exchange.Content.ContentFilter))]
    [XmlInclude(typeof(Exchange.IPLists.IPAllowListFilter))]
    [XmlInclude(typeof(Exchange.IPLists.IPBlockListFilter))]
    [XmlInclude(typeof(Exchange.IPListProviders.IPAllowListProviderFilter))]
    [XmlInclude(typeof(Exchange.IPListProviders.IPBlockListProviderFilter))]
    [XmlInclude(typeof(Exchange.Senders.SenderFilter))]
    [XmlInclude(typeof(Exchange.SenderId.SenderIdFilter))]
    [XmlInclude(typeof(Exchange.SenderReputation.SenderReputationFilter))]
    [XmlInclude(typeof(Greylisting.GreylistingFilter))]
    [XmlInclude(typeof(AutoWhiteList.AutoWhiteListFilter))]
    [XmlInclude(typeof(Commtouch.CommtouchFilter))]
    public abstract class ClassificationProvider : PPEPSObject
    {
        public abstract string Title { get; }

        public abstract Icon Icon { get; }
        
        /// <summary>
        /// Internal and abstract, so every concrete filter must implement it, and it can only be
        /// called from within this assembly.
        /// </summary>
        internal abstract void SelectScenario(ScenarioType scenario);

        public ClassificationProvider(Configuration configuration)
        {
            this.Configuration = configuration;
		}
		//Need to have parameterless constructor
		public ClassificationProvider()
        { }

        public virtual IList<Melmeto.Console.Elements.PagePanel<ClassificationProvider>> ConfigurationPanels
        {
            get
            {
                // A new list is built on every read. Subclasses override this to add their own
                // pages, and the general page receives the value of SupportMailDirection, which
                // subclasses may also override.
                return new List<PagePanel<ClassificationProvider>>()
				{
					new GeneralSettingsPanel()
					{
						SupportMailDirection = SupportMailDirection,
					},
				};
            }
        }

        /// <summary>
        /// Skipped by XmlSerializer, so a deserialized filter has no Configuration until one is
        /// assigned, and CapabilitySettings needs it.
        /// </summary>
        [XmlIgnore]
        public global::Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Configuration Configuration { get; set; }

        /// <summary>Gets or sets the GeneralSettings</summary>
        public GeneralSettings GeneralSettings
        {
            // The cast expects the bag to hold a GeneralSettings, which DefineProperties registers
            // as the default.
            get { return (GeneralSettings)this.Properties[BasePropertyNames.GeneralSettings].Value; }
            set { this.Properties[BasePropertyNames.GeneralSettings].Value = value; }
        }

        public virtual bool ReceiveSmtpAgentEvents
        {
            // Both event flags are false here, so a base filter declares interest in neither
            // agent; a subclass overrides the flag for each hook it implements.
            get { return false; }
        }

        public virtual bool ReceiveTransportAgentEvents
        {
            get { return false; }
        }

        public override bool IsValid
        {
            get {return true;}
        }


        /// <summary>
		/// Occurs when EnabledState is changed.
		/// </summary>
		public event EventHandler EnabledChanged;

		internal void OnEnabledChanged(EventArgs e)
		{
            // The check means that raising the event with no subscribers does nothing instead of
            // throwing.
            if (EnabledChanged != null)
            {
                EnabledChanged(this, e);
            }
		}

        protected virtual bool SupportMailDirection { get { return true; } }

        [XmlIgnore]
        internal Settings CapabilitySettings
        {
            get
            {
                // Goes from this filter's Configuration through its Feature to the parent
                // Connector. It returns the Settings of the first capability whose settings are of
                // that type, or null when none is.
                Connector connector = this.Configuration.Feature.Parent as Connector;
                foreach (Capability capability in connector.Capabilities)
                {
                    Settings settings = capability.Settings as Settings;
                    if (settings != null)
                        return settings;
                }
                return null;
            }
        }

        /// <summary>
        /// Defines the properties of this class
        /// </summary>
        protected override void DefineProperties()
        {
            // Each filter gets its own GeneralSettings instance as the default, so the
            // GeneralSettings getter has a value to cast from the start.
            this.DefineProperty(BasePropertyNames.GeneralSettings, typeof(GeneralSettings), new GeneralSettings());
        }

        /// <summary>
        /// Defines the names of the properties used to configure a ClassificationProvider.
        /// </summary>
        public static class BasePropertyNames
        {
            /// <summary>The name of the General Settings property.</summary>
            public const string GeneralSettings = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.GeneralSettings";
        }

        /// <summary>
        /// This object is only constructed from other, as opposed to Created, Read, Updated, Deleted.
        /// </summary>
        /// <returns>Null.</returns>
        public override PPEPSCmd GetCmdlet
        {
            get { return null; }
        }

        /// <summary>
        /// This object is only constructed from other, as opposed to Created, Read, Updated, Deleted.
        /// </summary>
        /// <returns>Null.</returns>
        public override PPEPSCmd SetCmdlet
        {
            get { return null; }
        }

        public override IEnumerable<string> RequiredSnapIns
        {
            get { return new string[] { MessageHelper.GetExchangePowerShellName() }; }
        }

        #region Events
        public virtual void OnSmtpAgentEvent(SmtpEvent smtpEvent, Protocol.Agent agent, object source, ReceiveEventArgs e, OperationDetail operation)
        {
        }

        public virtual void OnTransportAgentEvent(TransportEvent transportEvent, Transport.Agent agent, object source, QueuedMessageEventArgs e, OperationDetail operation)
        {
        }

        public virtual void Initialize()
        { }
        #endregion Events

        #region Clone
        public override object Clone()
        {
            ClassificationProvider result = (ClassificationProvider)base.Clone();
            // Configuration is a plain property outside the bag, so it is assigned here; the clone
            // shares the same Configuration object rather than a copy.
            result.Configuration = this.Configuration;
            return result;
        }
        #endregion
    }
}
