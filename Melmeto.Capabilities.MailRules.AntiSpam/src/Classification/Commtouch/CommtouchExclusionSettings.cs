/*
 * Holds the three exclusion lists for this classifier, for recipients, senders and sender domains,
 * each as a property-backed collection of the matching record type. DefineProperties registers
 * each list under its PropertyNames key, with a new empty collection as the default. The typed
 * accessors then read and write through the Properties table using the same key.
 */
using System.Xml.Serialization;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch
{
	public class CommtouchExclusionSettings : PPEObject
	{
		/// <summary>
		/// Keeps the keys in one place, so registration and every lookup use the same string.
		/// </summary>
		public static class PropertyNames
		{
			public const string RecipientList = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.CommtouchExclusionSettings.RecipientList";
			public const string SenderList = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.CommtouchExclusionSettings.SenderList";
			public const string SenderDomains = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.CommtouchExclusionSettings.SenderDomains";
		}

		protected override void DefineProperties()
		{
			this.DefineProperty(PropertyNames.RecipientList, typeof(
				PPEObjectCollection<CommtouchBypassedRecipient>), new PPEObjectCollection<CommtouchBypassedRecipient>());
			this.DefineProperty(PropertyNames.SenderList, typeof(
				PPEObjectCollection<CommtouchBypassedSender>), new PPEObjectCollection<CommtouchBypassedSender>());
			this.DefineProperty(PropertyNames.SenderDomains, typeof(
				PPEObjectCollection<CommtouchBypassedSenderDomain>), new PPEObjectCollection<CommtouchBypassedSenderDomain>());
		}

		public PPEObjectCollection<CommtouchBypassedRecipient> RecipientList
		{
			// The getter casts the stored value, so a value of another type set straight through
			// Properties throws InvalidCastException here.
			get { return (PPEObjectCollection<CommtouchBypassedRecipient>)this.Properties[PropertyNames.RecipientList].Value; }
			set { this.Properties[PropertyNames.RecipientList].Value = value; }
		}

		public PPEObjectCollection<CommtouchBypassedSender> SenderList
		{
			get { return (PPEObjectCollection<CommtouchBypassedSender>)this.Properties[PropertyNames.SenderList].Value; }
			set { this.Properties[PropertyNames.SenderList].Value = value; }
		}

		public PPEObjectCollection<CommtouchBypassedSenderDomain> SenderDomains
		{
			get { return (PPEObjectCollection<CommtouchBypassedSenderDomain>)this.Properties[PropertyNames.SenderDomains].Value; }
			set { this.Properties[PropertyNames.SenderDomains].Value = value; }
		}
	}
}
