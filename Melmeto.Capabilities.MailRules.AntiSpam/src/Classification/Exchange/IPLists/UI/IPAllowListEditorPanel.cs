/*
 * Turns the base IP list page into the allow list, giving it its tab caption, icons, label texts
 * and the word "Allowed" used in dialog titles.
 */
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.UI
{
	public class IPAllowListEditorPanel : IPListEditorPanel
	{
		#region Overrides

		public override string TabCaption
		{
			get { return "Allowed Addresses"; }
		}

		public override System.Drawing.Icon Icon
		{
			// Wraps the "IPAllow" icon of the Icons type in a second IconHolder.
			get { return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof (Icons), "IPAllow"))); }
		}

		public override void Initialize()
		{
			base.Initialize();

            // Runs after base Initialize, which creates the labels, so this wording replaces the
            // designer text.
            headerLabel.Text = "Allowed Addresses";
            listInfoLabel.Text = "Always accept messages sent from the following IP addresses:";
            headerLabel.Image = IconLibrary.ToSmallBitmap(Resources.Icons.WhiteList);
		}

		protected override string ListType
		{
			get { return "Allowed"; }
		}

		#endregion
	}
}
