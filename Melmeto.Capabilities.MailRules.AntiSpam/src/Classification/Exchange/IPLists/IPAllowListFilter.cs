/*
 * Configures the allow-list filter: its title, its icon and an extra editor page after the
 * inherited pages. It also sets the shell commands that read and write the filter's enabled,
 * external-mail and internal-mail switches. Its List defaults to an empty IPAllowList that already
 * points back at the filter.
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
	public class IPAllowListFilter : IPListFilter
	{
		#region Properties

		public override string Title
		{
			get { return "IP Allow List"; }
		}

		public override System.Drawing.Icon Icon
		{
			get { return Resources.Icons.IPAllow; }
		}

		public override IList<PagePanel<ClassificationProvider>> ConfigurationPanels
		{
			get
			{
				return
					new List<PagePanel<ClassificationProvider>>(base.ConfigurationPanels)
					{
						new IPAllowListEditorPanel()
					};
			}
		}

		public override PPEPSCmd GetCmdlet
		{
			// The read takes no parameters; the set command sends only the three switches that
			// SelectScenario changes, never the list entries.
			get { return new PPEPSCmd("Get-IPAllowListConfig", null); }
		}

		public override PPEPSCmd SetCmdlet
		{
			get { return new PPEPSCmd("Set-IPAllowListConfig", "Enabled", "ExternalMailEnabled",
			                          "InternalMailEnabled"); }
		}

        public override IEnumerable<string> RequiredSnapIns
        {
            get { return new string[] { MessageHelper.GetExchangePowerShellName() }; }
        }
		#endregion
		#region Methods
		#region Creation/disposal

		public IPAllowListFilter()
		{
		}

		public IPAllowListFilter(Configuration configuration)
			: base(configuration)
		{
		}

		#endregion

		#region Definition

		protected override void DefineListProperty()
		{
			// Owner is set at creation, so a fresh list is linked to this filter before any
			// deserialization or shell load links it again.
			DefineProperty(PropertyNames.List, typeof(IPAllowList),
			               new IPAllowList { Owner = this });
		}

		#endregion

		#endregion
	}
}
