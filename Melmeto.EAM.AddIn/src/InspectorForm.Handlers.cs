/*
 * Connects the inspector form to Outlook. A static handler copies the alias chosen in the combo
 * into a property of the mail item. Paired attach/detach methods subscribe and unsubscribe this
 * form's handlers for the inspector's close and the mail item's property changes. A detach only
 * takes effect when it is given the same object that was attached, since removal matches that
 * object's event and the same handler.
 */
using System.Windows.Forms;
using Melmeto.EAM.OutlookSupport;
using Melmeto.IdentityManager.Core;
using Microsoft.Office.Interop.Outlook;

namespace Melmeto.EAM.AddIn
{
	public sealed partial class InspectorForm
	{
		/// <summary>
		/// Writes the alias chosen in the combo into the mail item as the send-as header
		/// (X-MELMETO-EMAILALIASMANAGER-SENDAS), which the send-as agent reads when the message is sent. Items that are
		/// not mail, and an empty choice, are left as they are.
		/// </summary>
		internal static void SendAsAddressChangeHandler(ComboBox comboBox, object currentOutlookItem)
		{
			var mailItem = currentOutlookItem as MailItem;
			if (mailItem == null) {
				Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "No mail item to set the send as address on");
				return;
			}
			// The 'as string' cast gives null when nothing is selected or the selection is not a
			// string, and both cases end in the early return below.
			var sendAsAddress = comboBox.SelectedItem as string;
			if (string.IsNullOrEmpty(sendAsAddress)) {
				Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "No send as address selected");
				return;
			}
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Setting the send as header to '{0}'", sendAsAddress);
			mailItem.PropertyAccessor.SetProperty(AddInConstants.SendAsHeaderSchemaName, sendAsAddress);
		}

		/// <summary>
		/// The cast to InspectorEvents_10_Event is needed to reach the Close event, because the
		/// Inspector interface also has a Close method with the same name.
		/// </summary>
		private void AttachInspectorCloseHandler(Inspector inspector)
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Attaching the inspector close handler");
			// The inspector is stored in the form's field before the handler is subscribed.
			_inspectorHandle = inspector;
			((InspectorEvents_10_Event)inspector).Close += InspectorCloseHandler;
		}

		private void DetachInspectorCloseHandler(Inspector inspector)
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Detaching the inspector close handler");
			((InspectorEvents_10_Event)inspector).Close -= InspectorCloseHandler;
		}

		/// <summary>
		/// As with Close, the cast to ItemEvents_10_Event is what exposes the PropertyChange event
		/// on the mail item.
		/// </summary>
		private void AttachOutlookPropertyChangeHandler(MailItem mailItem)
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Attaching the mail item property change handler");
			((ItemEvents_10_Event)mailItem).PropertyChange += OnPropertyChange;
		}

		private void DetachOutlookPropertyChangeHandler(MailItem mailItem)
		{
			Logger.DebugMessage("IdentityManager.OutlookAddIn.SendAsRegion", "Detaching the mail item property change handler");
			((ItemEvents_10_Event)mailItem).PropertyChange -= OnPropertyChange;
		}
	}
}
