/*
 * Turns the base IP list page into the block list, giving it its tab caption, icons, label texts
 * and the word "Blocked" used in dialog titles.
 */
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.UI
{
	public class IPBlockListEditorPanel : IPListEditorPanel
	{
		#region Overrides

		public override string TabCaption
		{
			get { return "Blocked Addresses"; }
		}

		public override System.Drawing.Icon Icon
		{
			// Wraps the "IPBlock" icon of the Icons type in a second IconHolder.
			get { return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof (Icons), "IPBlock"))); }
		}

        public override void Initialize()
        {
            base.Initialize();

            // Set after base Initialize has created the labels, so the block-list wording replaces
            // the designer's allow-list text.
            headerLabel.Text = "Blocked Addresses";
            listInfoLabel.Text = "Always block messages sent from the following IP addresses:";
            headerLabel.Image = IconLibrary.ToSmallBitmap(Resources.Icons.BlockList);
        }

		protected override string ListType
		{
			get { return "Blocked"; }
		}

		#endregion
	}
}
