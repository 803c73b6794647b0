/*
 * Holds what the IP allow and block filters share: a List property whose concrete list type each
 * subclass defines, a scenario preset, and the repair of owner links. The links from list to
 * filter and from each record to its list are not serialized. They are restored after
 * deserialization and after a shell load, because record setters need them to bracket their
 * updates.
 */
using System.Collections.Generic;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Console.Elements;
using Melmeto.Messaging.Transport.E2007;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.UI;
using Melmeto.Console;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists
{
	public abstract class IPListFilter : ClassificationProvider
	{
		#region Property names

		public static class PropertyNames
		{
			public const string List = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.List";
		}

		#endregion
		#region Properties

		public IPList List
		{
			get { return (IPList)(Properties[PropertyNames.List].Value); }
			set { Properties[PropertyNames.List].Value = value; }
		}

		#endregion
		#region Methods
		#region Creation/disposal

		public IPListFilter()
		{
		}

		public IPListFilter(Configuration configuration)
			: base(configuration)
		{
		}

		#endregion

		#region Definition

		protected override void DefineProperties()
		{
			base.DefineProperties();

			// Runs after the base definitions; each subclass supplies the list type and its
			// default in DefineListProperty.
			DefineListProperty();
		}

		protected abstract void DefineListProperty();

		#endregion
		#region Pipeline stage

		internal override void SelectScenario(ScenarioType scenario)
		{
			switch (scenario)
			{
				case ScenarioType.Evaluation:
				case ScenarioType.Quarantine:
				case ScenarioType.ToJunkFolder:
				case ScenarioType.Deployed:
				// A combined flag value, matched only when exactly these two flags are set.
				case ScenarioType.Evaluation | ScenarioType.PrependSubject:
					// These scenarios turn the filter off and limit it to external mail; any other
					// scenario leaves the settings as they are.
					GeneralSettings.Enabled = false;
					GeneralSettings.ExternalMailEnabled = true;
					GeneralSettings.InternalMailEnabled = false;
					break;
			}
		}

		#endregion
		#region Serialization

		public override void OnDeserialize()
		{
			// The links are set before the base handler runs, so that handler already sees a
			// connected list.
			List.Owner = this;
			foreach (IPRecord record in List)
				record.Owner = List;

			base.OnDeserialize();
		}

		#endregion
		#region Exchange

		public override void OnPSLoaded()
		{
			base.OnPSLoaded();

			List.Owner = this;
			foreach (IPRecord record in List)
				record.Owner = List;
		}

		#endregion
		#region UI construction

		public override void Initialize()
		{
		}

		#endregion

		#endregion
	}
}
