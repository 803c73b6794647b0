/*
 * Shows the delivery choice as two radio-style boxes and keeps AutoReplyOptions.DeliveryOption in
 * step with them. Each box's Tag holds an enum member name. The shared handler parses the Tag of
 * the box that became checked. UIFromConfiguration checks the box that matches the stored value.
 */
using System;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI
{
	public partial class AutoReplyDeliverySubPanel : ContainablePagePanel<Policy>
	{
		public AutoReplyDeliverySubPanel()
		{
			InitializeComponent();
		}
        #region [Events handling]
		private void DeliveryOption_CheckedChanged(object sender, EventArgs e)
		{
			var box = (CheckBoxX)sender;
			// Only the newly checked box writes; the box being unchecked raises this event too and
			// is ignored. For example, a Tag of "PerRecipient" parses to
			// AutoReplyDeliveryOption.PerRecipient.
			if (box.Checked)
				TypedPanelOwner.DeliveryOption = (AutoReplyDeliveryOption)Enum.Parse(typeof(AutoReplyDeliveryOption), (string)box.Tag);
		}
		#endregion

		#region [Private members]
		private AutoResponderCapabilityConfiguration TypedConfiguration
		{
			get { return Owner == null ? null : (AutoResponderCapabilityConfiguration)Owner.Configuration; }
		}

		private AutoReplyOptions TypedPanelOwner
		{
			get { return TypedConfiguration == null ? null : TypedConfiguration.AutoReplyOptions; }
		}
		#endregion

		#region [Protected members]
		protected override PPEObject PanelOwnerImpl
		{
			get { return TypedPanelOwner; }
		}
        #endregion

		public override void UIFromConfiguration(UpdateHint hint)
		{
			base.UIFromConfiguration(hint);

			// Any other value leaves both boxes unchanged.
			switch (TypedPanelOwner.DeliveryOption)
			{
				case AutoReplyDeliveryOption.Single:
					cbSingle.Checked = true;
					break;

				case AutoReplyDeliveryOption.PerRecipient:
					cbPerRecipient.Checked = true;
					break;
			}
		}
	}
}
