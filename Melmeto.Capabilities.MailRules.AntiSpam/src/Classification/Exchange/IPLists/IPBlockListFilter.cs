/*
 * Configures the block-list filter like the allow-list one, but with its own title, icon and
 * editor page and with IPBlockList as the list type. The shell commands read the block-list
 * settings without parameters and write back only the enabled, external-mail and internal-mail
 * switches.
 */
using System.Collections.Generic;
using System.Drawing;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Console.Elements;
using Melmeto.Messaging.Transport.E2007;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.UI;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists
{
	public class IPBlockListFilter : IPListFilter
	{
		#region Properties

		public override string Title
		{
			get { return "IP Block List"; }
		}

		public override System.Drawing.Icon Icon
		{
			get { return Resources.Icons.IPBlock; }
		}

		public override IList<PagePanel<ClassificationProvider>> ConfigurationPanels
		{
			get
			{
				return
					new List<PagePanel<ClassificationProvider>>(base.ConfigurationPanels)
					{
						new IPBlockListEditorPanel()
					};
			}
		}

		public override PPEPSCmd GetCmdlet
		{
			get { return new PPEPSCmd("Get-IPBlockListConfig", null); }
		}

		public override PPEPSCmd SetCmdlet
		{
			// These parameter names match the three settings that SelectScenario presets.
			get { return new PPEPSCmd("Set-IPBlockListConfig", 
				"Enabled", 
				"ExternalMailEnabled",
			   "InternalMailEnabled"); }
		}

        public override IEnumerable<string> RequiredSnapIns
        {
            get { return new string[] { MessageHelper.GetExchangePowerShellName() }; }
        }
		#endregion
		#region Methods
		#region Creation/disposal

		public IPBlockListFilter()
		{
		}

		public IPBlockListFilter(Configuration configuration)
			: base(configuration)
		{
		}

		#endregion

		#region Definition

		protected override void DefineListProperty()
		{
			// A fresh filter starts with an empty block list that already points back at it; the
			// link is set again after deserialization or a shell load.
			DefineProperty(PropertyNames.List, typeof(IPBlockList),
			               new IPBlockList { Owner = this });
		}

		#endregion
		#endregion
	}
}
