/*
 * Lists flagged messages from a server-mode XPO collection in a banded grid. Beside it, a carousel
 * card view shows the focused message's image attachments, and a viewer shows a message rebuilt
 * from that record. Initialize must run before anything else: it builds the designer controls,
 * registers the Refresh and Delete actions, fills the image lists and restores both splitter
 * positions from the connector's preferences. Changing the focused row rebinds the attachment grid
 * and the viewer. Deletion reads record IDs on the UI thread, removes the records in a background
 * data context, then refreshes. RefreshData and the settings DataModified handler share the
 * isLoading flag, so a refresh that raises OnDataModified does not trigger itself again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Melmeto.Common;
using Melmeto.Common.Collections;
using Melmeto.Common.Extensions;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Connectors.MailRules.Features.TestPolicy;
using Melmeto.Console.Elements;
using Melmeto.Data.Converters;
using Melmeto.IO;
using Melmeto.Messaging;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Layout.ViewInfo;
using XtraGrid = DevExpress.XtraGrid;

using Melmeto.Capabilities.MailRules.ImageAnalyzer.Resources;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Persistance;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data.UI
{
	/// <summary>
	/// Subclasses supply the preference key prefix and the delete prompt, and may override
	/// DeleteDataImpl, HandleWorkerException and HandleSelectionChanged to change how deletion,
	/// errors and action enabling work.
	/// </summary>
	public abstract class MessagesPanel : Melmeto.Console.Elements.PagePanel<Melmeto.PolicyProcessingEngine.Feature.Feature>
	{
		/// <summary>
		/// Prefix for the preference keys that hold both splitter positions, so each subclass keeps
		/// its own layout.
		/// </summary>
		protected abstract string PanelSettingsName { get; }
		/// <summary>
		/// Created and disabled in Initialize, then enabled by HandleSelectionChanged while rows
		/// are selected; the Delete key fires it only when enabled.
		/// </summary>
		protected Melmeto.Console.Elements.Action deleteAction;
		/// <summary>
		/// Set while either RefreshData raises OnDataModified or Settings_DataModified runs a
		/// refresh, so each path skips the other and no refresh loop forms.
		/// </summary>
		private bool isLoading;
		/// <summary>
		/// Created in Initialize and attached to the bar manager; shows every attachment image of a
		/// clicked row.
		/// </summary>
		private PopupImageViewer popupImageViewer;
		/// <summary>
		/// Format string for the confirmation box; {0} receives the selected row count.
		/// </summary>
		protected abstract string DeletePrompt { get; }

		/// <summary>
		/// Preference "&lt;PanelSettingsName&gt;.MainSplitterPosition" on the owning connector;
		/// null when the owner's parent is not a Connector, and Initialize then keeps the designer
		/// position.
		/// </summary>
		private Melmeto.PolicyProcessingEngine.PPEProperty MainSpliterPosition
		{
			get
			{
				Melmeto.PolicyProcessingEngine.Connector connector = this.Owner.Parent as Melmeto.PolicyProcessingEngine.Connector;

				if (connector != null)
				{
					return connector.MelmetoConfiguration.Preferences[string.Format("{0}.MainSplitterPosition", this.PanelSettingsName)].Property;
				}

				return null;
			}
		}

		/// <summary>
		/// Same lookup as MainSpliterPosition under the key
		/// "&lt;PanelSettingsName&gt;.DetailsSpliterPosition"; the key text is used exactly as
		/// stored, so changing it loses previously saved positions.
		/// </summary>
		private Melmeto.PolicyProcessingEngine.PPEProperty DetailsSpliterPosition
		{
			get
			{
				Melmeto.PolicyProcessingEngine.Connector connector = this.Owner.Parent as Melmeto.PolicyProcessingEngine.Connector;

				if (connector != null)
				{
					return connector.MelmetoConfiguration.Preferences[string.Format("{0}.DetailsSpliterPosition", this.PanelSettingsName)].Property;
				}

				return null;
			}
		}

		/// <summary>
		/// Finds this capability's settings on the owning connector by IACapabilityId; Initialize
		/// subscribes to its DataModified event and Dispose unsubscribes.
		/// </summary>
		private Settings Settings
		{
			get
			{
				return (this.Owner.Parent as Melmeto.PolicyProcessingEngine.Connector)
					.Capabilities[Melmeto.Capabilities.MailRules.ImageAnalyzer.Settings.IACapabilityId]
					.Settings as Settings;
			}
		}

		public MessagesPanel()
		{
		}

		#region DevExpress events

		/// <summary>
		/// Builds tooltips on demand and only when no info is set yet. Over the message grid only
		/// the message type column gets a tip: its title is the row handle and column, its text the
		/// cell's display text. Over an attachment card's image field it builds a super tip with
		/// the full image, the file name and the size.
		/// </summary>
		private void toolTipController_GetActiveObjectInfo(object sender, DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventArgs e)
		{
			if (e.Info == null && e.SelectedControl == this.gcMessages)
			{
				GridHitInfo hi = mainView.CalcHitInfo(e.ControlMousePosition);

				if (hi.IsValid && hi.InRowCell)
				{
					String objMessage = mainView.GetRowCellDisplayText(hi.RowHandle, hi.Column);
					String title = hi.RowHandle.ToString() + " - " + hi.Column.ToString();

					if (hi.Column == this.colMailDirectionID)
					{
						e.Info = new ToolTipControlInfo(title, objMessage);
					}
				}
			}
			else if (e.Info == null && e.SelectedControl == this.gcMessageAttachments)
			{
				DevExpress.XtraGrid.Views.Layout.ViewInfo.LayoutViewHitInfo hitInfo = this.layoutView.CalcHitInfo(e.ControlMousePosition);
				if (hitInfo.IsValid && hitInfo.InField && hitInfo.HitField != null)
				{
					SuspiciousMailAttachment attachmentObject = null;
					// The title is the row handle and column name, e.g. "3 - colFileData".
					String titleMessage = hitInfo.RowHandle.ToString() + " - " + hitInfo.Column.ToString();

					if (hitInfo.HitField.Column.FieldName == this.colFileData.FieldName)
					{
						attachmentObject = this.layoutView.GetRow(hitInfo.RowHandle) as SuspiciousMailAttachment;
			            e.Info = new ToolTipControlInfo(titleMessage, String.Empty);
			            e.Info.ToolTipType = ToolTipType.SuperTip;
			            e.Info.SuperTip = new SuperToolTip();

			            //add the image
			            ToolTipItem toolTipImage = new ToolTipItem();
			            toolTipImage.Appearance.Image = attachmentObject.FileData;
			            toolTipImage.Appearance.Options.UseImage = true;
			            e.Info.SuperTip.Items.Add(toolTipImage);

			            //image metadata
			            e.Info.SuperTip.Items.Add(new ToolTipTitleItem()
			            {
			                Text = String.Format("File name: {0}.", attachmentObject.OriginalFilename)
			            });
			            // Size is in bytes and shown in whole kilobytes: 1536 bytes gives 1.5,
			            // which rounds to 2. Math.Round rounds midpoints to even, so 2560 bytes
			            // (2.5) also gives 2.
			            e.Info.SuperTip.Items.Add(new ToolTipTitleItem()
			            {
			                Text = String.Format("File size: {0:n0} kb.", Math.Round(attachmentObject.Size / 1024D))
			            });
					}
				}
			}
		}

        /// <summary>
        /// DoubleClick carries no coordinates, so the current screen mouse position is mapped into
        /// the attachment grid. On the image field the controller then shows its hint at once,
        /// without the 1000 ms initial delay.
        /// </summary>
        private void layoutView_DoubleClick(object sender, System.EventArgs e)
        {
        	DevExpress.XtraGrid.Views.Layout.ViewInfo.LayoutViewHitInfo hitInfo = this.layoutView.CalcHitInfo(this.gcMessageAttachments.PointToClient(Control.MousePosition));
            if (hitInfo.IsValid && hitInfo.InField && hitInfo.HitField != null)
            {
                if (hitInfo.Column == this.colFileData)
                {
                    this.toolTipController.ShowHint(new ToolTipControlInfo() { Object = sender });
                }
            }
        }

		/// <summary>
		/// A left click on the thumbnail column gathers the FileData of every attachment of that
		/// row. The popup opens at the click's screen point, converted from grid coordinates.
		/// </summary>
		private void mainView_MouseUp(object sender, MouseEventArgs e)
		{
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                GridHitInfo hi = this.mainView.CalcHitInfo(e.Location);

                if (hi.IsValid && hi.InRowCell)
                {
                    if (hi.Column == this.colImage)
                    {
                        SuspiciousMail ism = this.mainView.GetRow(hi.RowHandle) as SuspiciousMail;
                        if (ism != null)
                        {
                            List<Image> images = new List<Image>();
                            foreach (SuspiciousMailAttachment attachment in ism.Attachments)
                            {
                                images.Add(attachment.FileData);
                            }

                            popupImageViewer.ShowImages(images, this.gcMessages.PointToScreen(e.Location));
                        }
                    }
                }
            }
		}

		/// <summary>
		/// Shows a hand cursor over thumbnail cells to mark them clickable; the cursor is assigned
		/// only when it differs, so most mouse moves change nothing.
		/// </summary>
		void mainView_MouseMove(object sender, MouseEventArgs e)
		{
			GridHitInfo hi = mainView.CalcHitInfo(e.Location);

            if (hi.IsValid && hi.InRowCell && hi.Column == this.colImage)
            {
                if (this.gcMessages.Cursor != Cursors.Hand)
                {
                    this.gcMessages.Cursor = Cursors.Hand;
                }
            }
            else if (this.gcMessages.Cursor != Cursors.Default)
            {
                this.gcMessages.Cursor = Cursors.Default;
            }
		}

		/// <summary>
		/// Unbinds the attachment grid first, so a negative handle (no row) leaves it empty. The
		/// viewer is hidden only for a valid handle that is not a SuspiciousMail; a negative handle
		/// leaves it as it was. BeginUpdate and EndUpdate sit in try/finally, so the grid is
		/// released even if building the message throws.
		/// </summary>
		private void mainView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
		{
			try
			{
				gcMessageAttachments.BeginUpdate();
				gcMessageAttachments.DataSource = null;

				if (e.FocusedRowHandle >= 0)
				{
					SuspiciousMail m = mainView.GetRow(e.FocusedRowHandle) as SuspiciousMail;

                    if (m != null)
					{
						gcMessageAttachments.DataSource = m.Attachments;
						// A new message is built on every focus change; the viewer does not cache
						// it.
						this.messageViewerControl.Message = this.CreateMessage(m);

						if (!this.messageViewerControl.Visible)
						{
							this.messageViewerControl.Visible = true;
						}
					}
					else
					{
						this.messageViewerControl.Visible = false;
					}
				}
			}
			finally
			{
				gcMessageAttachments.EndUpdate();
			}
		}

		/// <summary>
		/// Each splitter move is written straight into the connector preference. Restoring the
		/// position in Initialize can also raise this event, which writes the same value back.
		/// </summary>
		private void scGrid_SplitterPositionChanged(object sender, EventArgs e)
		{
			MainSpliterPosition.Value = scGrid.SplitterPosition;
		}

		private void scMessageView_SplitterPositionChanged(object sender, EventArgs e)
		{
			DetailsSpliterPosition.Value = scMessageView.SplitterPosition;
		}

		/// <summary>
		/// Forwards to a virtual method so subclasses can extend how actions react to selection.
		/// </summary>
		private void mainView_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
		{
			HandleSelectionChanged(e);
		}

		#endregion

		#region ContextMenu

		/// <summary>
		/// Rebuilds the submenu from the Actions marked ContextMenu. Each button is tagged with its
		/// action, so clicks and later enabled changes route back to it. Every call subscribes
		/// ActionChanged again, so calling it twice adds a second handler to the same actions.
		/// </summary>
		protected void BuildContextMenu(ButtonItem menu)
		{
			menu.SubItems.Clear();

			foreach (Melmeto.Console.Elements.Action action in this.Actions)
			{
				if (action.ContextMenu)
				{
					ButtonItem btn = new ButtonItem(action.Name, action.Name);

					btn.GlobalItem = false;
					btn.Image = IconLibrary.ToSmallBitmap(action.Icon);
					btn.Tag = action;
					btn.Enabled = action.Enabled;
					btn.ButtonStyle = eButtonStyle.ImageAndText;
					btn.Click += new EventHandler(this.ActionFired);
					action.ActionChanged += new Melmeto.Console.Elements.Action.ActionChangedHandler(action_ActionChanged);
					menu.SubItems.Add(btn);
				}
			}
		}

		/// <summary>
		/// Matches buttons by their Tag against the changed action and copies its Enabled state;
		/// only biGridContextMenu's items are searched.
		/// </summary>
		private void action_ActionChanged(object sender, EventArgs args)
		{
			Melmeto.Console.Elements.Action action = sender as Melmeto.Console.Elements.Action;

			foreach (ButtonItem item in this.biGridContextMenu.SubItems)
			{
				if (item.Tag == action)
				{
					item.Enabled = action.Enabled;
				}
			}
		}

		/// <summary>
		/// Runs the action stored in the clicked button's Tag by BuildContextMenu.
		/// </summary>
		private void ActionFired(object sender, EventArgs e)
		{
			((sender as ButtonItem).Tag as Melmeto.Console.Elements.Action).Fire();
		}

		#endregion

		#region KeyDown

		/// <summary>
		/// Plain F5 refreshes and plain Delete fires the delete action only when it is enabled.
		/// Home and End move focus under a wait cursor, since server mode may fetch rows.
		/// Shift+Home and Shift+End add the rows from the focused row to the first or last row to
		/// the selection, without moving focus or clearing rows already selected.
		/// </summary>
		private void gcMessages_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F5 && e.Modifiers == Keys.None)
			{
				this.RefreshData(sender, e);
			}
			else if (e.KeyCode == Keys.Delete && e.Modifiers == Keys.None)
			{
				if (deleteAction.Enabled)
				{
					deleteAction.Fire();
				}
			}
			else if (e.KeyCode == Keys.Home && e.Modifiers == Keys.None)
			{
				using (WaitCursor wc = new WaitCursor())
				{
					mainView.MoveFirst();
				}
			}
			else if (e.KeyCode == Keys.Home && e.Modifiers == Keys.Shift)
			{
				int focusedRowHandle = this.mainView.FocusedRowHandle;

				// Walks from the focused handle down to 0: with focus on handle 5, handles 5, 4,
				// 3, 2, 1 and 0 are selected.
				for (int gridRowIndex = focusedRowHandle; gridRowIndex >= 0; gridRowIndex--)
				{
					this.mainView.SelectRow(gridRowIndex);
				}
			}
			else if (e.KeyCode == Keys.End && e.Modifiers == Keys.None)
			{
				using (WaitCursor wc = new WaitCursor())
				{
					mainView.MoveLast();
				}
			}
			else if (e.KeyCode == Keys.End && e.Modifiers == Keys.Shift)
			{
				int focusedRowHandle = this.mainView.FocusedRowHandle;

				// Stops at RowCount - 1: with focus on 7 and RowCount 10, handles 7, 8 and 9 are
				// selected.
				for (int gridRowIndex = focusedRowHandle; gridRowIndex < mainView.RowCount; gridRowIndex++)
				{
					this.mainView.SelectRow(gridRowIndex);
				}
			}
		}

		#endregion

		#region Base Refresh, Delete
		/// <summary>
		/// Drops the session identity map before reloading, so the server-mode source fetches fresh
		/// objects instead of reusing cached instances. It then refreshes the view, hides the
		/// viewer and replays a focus change to rebind the attachments and the viewer. Both grids
		/// stay in BeginUpdate until that is done.
		/// </summary>
		public void RefreshData(object sender, EventArgs e)
		{
			if (mainView != null)
			{
				gcMessages.BeginUpdate();
				gcMessageAttachments.BeginUpdate();
				gcMessageAttachments.DataSource = null;

				xpEvidenceData.Session.DropIdentityMap();
				xpEvidenceData.Reload();
				mainView.RefreshData();
				this.messageViewerControl.Visible = false;

				// -1 as the previous handle makes the replay look like a fresh focus on the
				// current row.
				mainView_FocusedRowChanged(mainView, new FocusedRowChangedEventArgs(-1, mainView.FocusedRowHandle));
				gcMessageAttachments.EndUpdate();
				gcMessages.EndUpdate();

				// Notifies other listeners that data changed, while isLoading makes this panel's
				// own DataModified handler ignore the echo.
				if (!this.isLoading)
				{
					try
					{
						this.isLoading = true;

						this.Settings.OnDataModified();
					}
					finally
					{
						this.isLoading = false;
					}
				}
			}
		}

		/// <summary>
		/// Asks for confirmation with No as the default button. Only the plain record IDs, read
		/// from the grid rows on the UI thread, are passed to the worker, which loads its own
		/// objects through a separate data context.
		/// </summary>
		public void DeleteData(object sender, EventArgs e)
		{
			if (MessageBox.Show(
				string.Format(DeletePrompt, mainView.SelectedRowsCount),
				"Delete messages", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
				MessageBoxDefaultButton.Button2) == DialogResult.Yes)
			{
				using (WaitCursor wc = new WaitCursor())
				{
					IList<int> selection = this.GetSelectedRows();

					long[] ids = selection.Convert(handle => (long)GetDataRow(handle).ID).ToArray();

				    // The worker shows a cancellable marquee progress dialog owned by this
				    // control's handle; on completion it hands over to worker_RefreshData.
				    BackgroundWorkerWithProgress worker = new BackgroundWorkerWithProgress(this.Handle, ProgressDialogFlags.CanAbort | ProgressDialogFlags.Marquee);

				    worker.Line1 = string.Format("Delete {0} messages.", selection.Count);
				    worker.ProgressTemplate = "Processed {0:n0}%";

				    worker.DoWork += new DoWorkEventHandler(this.worker_DeleteData);
				    worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.worker_RefreshData);

				    worker.RunWorkerAsync(ids);
				}
			}
		}

		/// <summary>
		/// Runs on completion whether the work finished or was cancelled, since only Error is
		/// checked. An exception from worker_DeleteData arrives here and is shown instead of
		/// refreshing.
		/// </summary>
		protected void worker_RefreshData(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				this.HandleWorkerException(e.Error);
			}
			else
			{
				using (WaitCursor wc = new WaitCursor())
				{
	            	this.RefreshData(sender, e);
	            	mainView.MoveBy(0);
            	}
			}
		}

		/// <summary>
		/// Default reporting of a failed background deletion; subclasses may replace it.
		/// </summary>
		protected virtual void HandleWorkerException(Exception e)
		{
			ExceptionMessageBox.Show(e);
		}

		/// <summary>
		/// Receives the worker's data context so an override can do related work in the same unit
		/// of work; nothing is saved until worker_DeleteData commits.
		/// </summary>
		protected virtual void DeleteDataImpl(ISuspiciousMessageDataContext context, ISuspiciousMessage deleteMessage)
		{
			deleteMessage.Delete();
		}

		/// <summary>
		/// Progress reads 0 while the messages load, 10 once they are loaded, 10 + 80 * done /
		/// total during the loop, 99 before the commit and 100 after. Cancelling right after the
		/// load returns before the commit, so nothing is deleted. Cancelling during the loop breaks
		/// out but still commits the deletions made so far. Exceptions other than
		/// ThreadAbortException reach RunWorkerCompleted as Error.
		/// </summary>
		private void worker_DeleteData(object sender, DoWorkEventArgs e)
		{
			BackgroundWorkerWithProgress worker = sender as BackgroundWorkerWithProgress;
			long[] ids = e.Argument as long[];

			try
			{
				using (ISuspiciousMessageDataContext db = SuspiciousMailFactory.CreateDataContext())
				{
					worker.UpdateProgress(0, "Retrieving information for the operation...");
					IList<ISuspiciousMessage> deleteMessages = db.GetMessages(ids);

					worker.UpdateProgress(10);
					if (worker.CancellationPending)
					{
						return;
					}

					double total = deleteMessages.Count();
					if (deleteMessages != null)
					{
						int count = 0;

						foreach (ISuspiciousMessage deleteMessage in deleteMessages)
						{
							DeleteDataImpl(db, deleteMessage);

							// With 4 messages the loop reports 30, 50, 70 and 90.
							double progress = ((double)(++count) * 80) / total;

							worker.UpdateProgress((int)(progress + 10));

							if (worker.CancellationPending)
							{
								break;
							}
						}
					}

					worker.UpdateProgress(99, "Updating data...");
					// Every DeleteDataImpl call is saved in this single commit.
					db.Commit();
					worker.UpdateProgress(100);
				}
			}
			catch (System.Threading.ThreadAbortException)
			{
				// Suppress this exception
			}
		}

		/// <summary>
		/// Reacts to data changes announced elsewhere by refreshing. Setting isLoading makes the
		/// nested RefreshData skip OnDataModified, so the notice is not sent back out.
		/// </summary>
		private void Settings_DataModified(object sender, EventArgs args)
		{
			if (!this.isLoading)
			{
				try
				{
					this.isLoading = true;
					this.RefreshData(sender, args);
				}
				finally
				{
					this.isLoading = false;
				}
			}
		}

		/// <summary>
		/// Delete is enabled while at least one row is selected; the context menu follows through
		/// ActionChanged.
		/// </summary>
		protected virtual void HandleSelectionChanged(DevExpress.Data.SelectionChangedEventArgs e)
		{
			this.deleteAction.Enabled = this.mainView.SelectedRowsCount > 0;
		}

		/// <summary>
		/// Returns row handles of the main view, not data indexes; pass them to GetDataRow.
		/// </summary>
		protected IList<int> GetSelectedRows()
		{
			return this.mainView.GetSelectedRows();
		}

		/// <summary>
		/// Returns null when the handle does not point to a SuspiciousMail row.
		/// </summary>
		protected SuspiciousMail GetDataRow(int rowHandle)
		{
			return this.mainView.GetRow(rowHandle) as SuspiciousMail;
		}
		#endregion

		#region Mail to Message convertor
		private IMessage CreateMessage(SuspiciousMail message)
		{
			IMessage result = new Melmeto.Connectors.MailRules.Features.TestPolicy.Message(BodyFormat.EightBit);
			result.Subject = message.Subject;
			result.SentDate = message.SentDate;

			IBody body = result.Body;

			Encoding bodyEncoding = new NoBOMEncoding(Encoding.GetEncoding(body.CharsetName));
			// Disposing the writer flushes the body text into the body's content stream before the
			// message is used.
			using (StreamWriter writer = new StreamWriter(body.GetContentWriteStream(), bodyEncoding))
			{
				writer.WriteLine(message.BodyText);
			}

			result.From = MailUser.Create(SmtpMailAddress.Create(message.From.Trim()));

			foreach (String recipient in message.RecipientList.Split(';'))
			{
				result.To.Add(MailUser.Create(SmtpMailAddress.Create(recipient.Trim())));
			}

			return result;
		}

		#endregion
		#region Init
		/// <summary>
		/// InitializeComponent must come first, because every later step uses the designer fields.
		/// Refresh is inserted at index 0 so it leads the action list, and Delete is appended
		/// disabled. The context menu is built only after both actions exist, so both appear in it.
		/// </summary>
		public override void Initialize()
		{
			InitializeComponent();

            this.popupImageViewer = new PopupImageViewer();
            this.popupImageViewer.Manager = this.barManager;

			// The session must be configured before the server-mode source first queries data.
			ImageAnalyzerDataLayer.ConfigureSession(this.session);

            this.Actions.Insert(0,
				new Melmeto.Console.Elements.Action("Refresh Data", "Gets latest data",
					Icons.Refresh, ConsoleActionType.InformationScreenAction,
					this.RefreshData));

			this.Actions.Add(deleteAction =
				new Melmeto.Console.Elements.Action("Delete", "Removes selected records from the storage",
					Icons.Remove, ConsoleActionType.InformationScreenAction,
					this.DeleteData));

			deleteAction.Enabled = false;

			this.BuildContextMenu(this.biGridContextMenu);

			// The order sets the image indexes 0 to 4, which must match the values of the five
			// mail direction combo items built in InitializeComponent.
			this.mailDirectionImageList.Images.Clear();
			this.mailDirectionImageList.Images.Add(IconLibrary.ToSmallBitmap(Icons.MailDirectionUnknown));
			this.mailDirectionImageList.Images.Add(IconLibrary.ToSmallBitmap(Icons.MailDirectionInternalInternal));
			this.mailDirectionImageList.Images.Add(IconLibrary.ToSmallBitmap(Icons.MailDirectionInternalExternal));
			this.mailDirectionImageList.Images.Add(IconLibrary.ToSmallBitmap(Icons.MailDirectionInternalBoth));
			this.mailDirectionImageList.Images.Add(IconLibrary.ToSmallBitmap(Icons.MailDirectionExternalInternal));

			// Index 1, the Photo icon, is the header image of colImage through its ImageIndex.
			this.gridImageList.Images.Clear();
			this.gridImageList.Images.Add(IconLibrary.ToSmallBitmap(Icons.IllicitAttachments));
			this.gridImageList.Images.Add(IconLibrary.ToSmallBitmap(Icons.Photo));
			this.gridImageList.Images.Add(IconLibrary.ToSmallBitmap(Icons.PlainText));


			// A missing or non-numeric stored value leaves the designer position in place.
			// TryParse zeroes intValue on failure, but that value is never applied. A stored "240"
			// moves the splitter to 240.
			int intValue = this.scGrid.SplitterPosition;
			if (MainSpliterPosition != null && MainSpliterPosition.Value != null && int.TryParse(MainSpliterPosition.Value.ToString(), out intValue))
			{
				this.scGrid.SplitterPosition = intValue;
			}
			intValue = this.scMessageView.SplitterPosition;
			if (DetailsSpliterPosition != null && DetailsSpliterPosition.Value != null && int.TryParse(DetailsSpliterPosition.Value.ToString(), out intValue))
			{
				this.scMessageView.SplitterPosition = intValue;
			}

			// Subscribed last, after the panel is fully set up; Dispose removes this handler.
			this.Settings.DataModified += this.Settings_DataModified;
		}

		#endregion

		#region Designer Code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// Besides the designer components, disposes the context menu items and bar, then
			// detaches from Settings so the settings object no longer holds this panel.
			if (disposing && (components != null))
			{
				components.Dispose();
			}

            if (this.biGridContextMenu != null)
            {
                this.biGridContextMenu.SubItems.Clear();
                this.biGridContextMenu.Dispose();
                this.biGridContextMenu = null;
            }

            if (this.cmbGrid != null)
            {
                this.cmbGrid.Dispose();
            }

			if (this.Settings != null)
			{
				this.Settings.DataModified -= this.Settings_DataModified;
			}

			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.gcMessages = new XtraGrid.GridControl();
			this.xpEvidenceData = new DevExpress.Xpo.XPServerCollectionSource();
			this.session = new DevExpress.Xpo.Session();
			this.mainView = new XtraGrid.Views.BandedGrid.AdvBandedGridView();
			this.imageGridBand = new XtraGrid.Views.BandedGrid.GridBand();
			this.colImage = new XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.imageDisplayEditor = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
			this.messageImagesGridBand = new XtraGrid.Views.BandedGrid.GridBand();
			this.colAttachmentCount = new XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.colMailDirectionID = new XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.mailDirectionImageEditor = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
			this.mailDirectionImageList = new System.Windows.Forms.ImageList(this.components);
			this.messageInfoGridBand = new XtraGrid.Views.BandedGrid.GridBand();
			this.colFrom = new XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.colRecipientList = new XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.messageDetailGridBand = new XtraGrid.Views.BandedGrid.GridBand();
			this.colSentDate = new XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.colSubject = new XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.gridImageList = new System.Windows.Forms.ImageList(this.components);
			this.barManager = new DevExpress.XtraBars.BarManager(this.components);
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
			this.btnQuarantineContext = new Melmeto.Common.UI.DotNetBar.ButtonItem();
			this.scGrid = new DevExpress.XtraEditors.SplitContainerControl();
			this.scMessageView = new DevExpress.XtraEditors.SplitContainerControl();
			this.gcMessageAttachments = new XtraGrid.GridControl();
			this.layoutView = new DevExpress.XtraGrid.Views.Layout.LayoutView();
			this.colOriginalFilename = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
			this.layoutViewField_colOriginalFilename = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
			this.colFileData = new DevExpress.XtraGrid.Columns.LayoutViewColumn();
			this.imagePreviewEditor = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
			this.layoutViewField_colFileData = new DevExpress.XtraGrid.Views.Layout.LayoutViewField();
			this.layoutViewCard1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewCard();
			this.gridView2 = new XtraGrid.Views.Grid.GridView();
			this.cmbGrid = new Melmeto.Common.UI.DotNetBar.ContextMenuBar();
			this.biGridContextMenu = new Melmeto.Common.UI.DotNetBar.ButtonItem();
			this.messageViewerControl = new Melmeto.Messaging.UI.MessageViewerControl();
			((System.ComponentModel.ISupportInitialize)(this.gcMessages)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xpEvidenceData)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.session)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.mainView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imageDisplayEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.mailDirectionImageEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.scGrid)).BeginInit();
			this.scGrid.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.scMessageView)).BeginInit();
			this.scMessageView.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gcMessageAttachments)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colOriginalFilename)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imagePreviewEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colFileData)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutViewCard1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmbGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// gcMessages
			// 
			this.gcMessages.AllowRestoreSelectionAndFocusedRow = DevExpress.Utils.DefaultBoolean.True;
			this.cmbGrid.SetContextMenuEx(this.gcMessages, this.biGridContextMenu);
			this.gcMessages.DataSource = this.xpEvidenceData;
			this.gcMessages.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gcMessages.Location = new System.Drawing.Point(0, 0);
			this.gcMessages.MainView = this.mainView;
			this.gcMessages.MenuManager = this.barManager;
			this.gcMessages.Name = "gcMessages";
			this.gcMessages.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.mailDirectionImageEditor,
            this.imageDisplayEditor});
			this.gcMessages.ServerMode = true;
			this.gcMessages.Size = new System.Drawing.Size(655, 194);
			this.gcMessages.TabIndex = 1;
			this.gcMessages.ToolTipController = this.toolTipController;
			this.gcMessages.ViewCollection.AddRange(new XtraGrid.Views.Base.BaseView[] {
            this.mainView});
			this.gcMessages.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gcMessages_KeyDown);
			// 
			// xpEvidenceData
			// 
			this.xpEvidenceData.ObjectType = typeof(Melmeto.Capabilities.MailRules.ImageAnalyzer.Persistance.SuspiciousMail);
			this.xpEvidenceData.Session = this.session;
			// 
			// mainView
			// 
			this.mainView.Bands.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.GridBand[] {
            this.imageGridBand,
            this.messageImagesGridBand,
            this.messageInfoGridBand,
            this.messageDetailGridBand});
			this.mainView.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
            this.colImage,
            this.colAttachmentCount,
            this.colMailDirectionID,
            this.colSubject,
            this.colSentDate,
            this.colFrom,
            this.colRecipientList});
			this.mainView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
			this.mainView.GridControl = this.gcMessages;
			this.mainView.Images = this.gridImageList;
			this.mainView.Name = "mainView";
			this.mainView.OptionsBehavior.ImmediateUpdateRowPosition = false;
			this.mainView.OptionsBehavior.KeepFocusedRowOnUpdate = false;
			this.mainView.OptionsCustomization.AllowFilter = false;
			this.mainView.OptionsDetail.EnableMasterViewMode = false;
			this.mainView.OptionsFilter.AllowColumnMRUFilterList = false;
			this.mainView.OptionsFilter.AllowFilterEditor = false;
			this.mainView.OptionsFilter.AllowMRUFilterList = false;
			this.mainView.OptionsMenu.EnableColumnMenu = false;
			this.mainView.OptionsMenu.EnableFooterMenu = false;
			this.mainView.OptionsMenu.EnableGroupPanelMenu = false;
			this.mainView.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
			this.mainView.OptionsMenu.ShowGroupSortSummaryItems = false;
			this.mainView.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.mainView.OptionsSelection.MultiSelect = true;
			this.mainView.OptionsView.ColumnAutoWidth = true;
			this.mainView.OptionsView.EnableAppearanceEvenRow = true;
			this.mainView.OptionsView.ShowBands = false;
			this.mainView.OptionsView.ShowGroupPanel = false;
			this.mainView.OptionsView.ShowIndicator = false;
			this.mainView.RowHeight = 32;
			this.mainView.FocusedRowChanged += new XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.mainView_FocusedRowChanged);
			this.mainView.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.mainView_SelectionChanged);
			this.mainView.MouseMove += new System.Windows.Forms.MouseEventHandler(mainView_MouseMove);
			this.mainView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.mainView_MouseUp);
			// 
			// imageGridBand
			// 
			this.imageGridBand.Caption = "Image";
			this.imageGridBand.Columns.Add(this.colImage);
			this.imageGridBand.MinWidth = 68;
			this.imageGridBand.Name = "imageGridBand";
			this.imageGridBand.OptionsBand.AllowSize = false;
			this.imageGridBand.OptionsBand.FixedWidth = true;
			this.imageGridBand.Width = 68;
			// 
			// colImage
			// 
			this.colImage.AutoFillDown = true;
			this.colImage.Caption = "Image";
			this.colImage.ColumnEdit = this.imageDisplayEditor;
			this.colImage.CustomizationCaption = "Preview Image";
			this.colImage.FieldName = "FileData";
			this.colImage.ImageAlignment = System.Drawing.StringAlignment.Center;
			this.colImage.ImageIndex = 1;
			this.colImage.Name = "colImage";
			this.colImage.OptionsColumn.AllowEdit = false;
			this.colImage.OptionsColumn.AllowFocus = false;
			this.colImage.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
			this.colImage.OptionsColumn.AllowIncrementalSearch = false;
			this.colImage.OptionsColumn.AllowShowHide = false;
			this.colImage.OptionsColumn.AllowSize = false;
			this.colImage.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
			this.colImage.OptionsColumn.ShowCaption = false;
			this.colImage.OptionsFilter.AllowAutoFilter = false;
			this.colImage.OptionsFilter.AllowFilter = false;
			this.colImage.Visible = true;
			this.colImage.Width = 68;
			// 
			// imageDisplayEditor
			// 
			this.imageDisplayEditor.Name = "imageDisplayEditor";
			this.imageDisplayEditor.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Zoom;
			// 
			// messageImagesGridBand
			// 
			this.messageImagesGridBand.Caption = "Images Count";
			this.messageImagesGridBand.Columns.Add(this.colAttachmentCount);
			this.messageImagesGridBand.Columns.Add(this.colMailDirectionID);
			this.messageImagesGridBand.MinWidth = 44;
			this.messageImagesGridBand.Name = "messageImagesGridBand";
			this.messageImagesGridBand.Width = 48;
			// 
			// colAttachmentCount
			// 
			this.colAttachmentCount.AppearanceCell.Options.UseTextOptions = true;
			this.colAttachmentCount.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.colAttachmentCount.AutoFillDown = true;
			this.colAttachmentCount.Caption = "Images";
			this.colAttachmentCount.FieldName = "AttachmentCount";
			this.colAttachmentCount.ImageAlignment = System.Drawing.StringAlignment.Center;
			this.colAttachmentCount.MinWidth = 36;
			this.colAttachmentCount.Name = "colAttachmentCount";
			this.colAttachmentCount.OptionsColumn.AllowEdit = false;
			this.colAttachmentCount.OptionsColumn.AllowFocus = false;
			this.colAttachmentCount.OptionsFilter.AllowFilter = false;
			this.colAttachmentCount.Visible = true;
			this.colAttachmentCount.Width = 48;
			// 
			// colMailDirectionID
			// 
			this.colMailDirectionID.Caption = "Type";
			this.colMailDirectionID.ColumnEdit = this.mailDirectionImageEditor;
			this.colMailDirectionID.CustomizationCaption = "Message Type";
			this.colMailDirectionID.FieldName = "MailDirectionID";
			this.colMailDirectionID.Name = "colMailDirectionID";
			this.colMailDirectionID.OptionsColumn.AllowEdit = false;
			this.colMailDirectionID.OptionsColumn.AllowFocus = false;
			this.colMailDirectionID.Width = 46;
			// 
			// mailDirectionImageEditor
			// 
			this.mailDirectionImageEditor.AutoHeight = false;
			this.mailDirectionImageEditor.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.mailDirectionImageEditor.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Unknown", 0, 0),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Internal - Internal", 1, 1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Internal - External", 2, 2),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Internal - Both", 3, 3),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("External - Internal", 4, 4)});
			this.mailDirectionImageEditor.Name = "mailDirectionImageEditor";
			this.mailDirectionImageEditor.SmallImages = this.mailDirectionImageList;
			// 
			// mailDirectionImageList
			// 
			this.mailDirectionImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.mailDirectionImageList.ImageSize = new System.Drawing.Size(16, 16);
			this.mailDirectionImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// messageInfoGridBand
			// 
			this.messageInfoGridBand.Caption = "Message Info";
			this.messageInfoGridBand.Columns.Add(this.colFrom);
			this.messageInfoGridBand.Columns.Add(this.colRecipientList);
			this.messageInfoGridBand.Name = "messageInfoGridBand";
			this.messageInfoGridBand.Width = 260;
			// 
			// colFrom
			// 
			this.colFrom.Caption = "Sender";
			this.colFrom.CustomizationCaption = "Message Sender";
			this.colFrom.FieldName = "From";
			this.colFrom.Name = "colFrom";
			this.colFrom.OptionsColumn.AllowEdit = false;
			this.colFrom.OptionsColumn.AllowFocus = false;
			this.colFrom.OptionsFilter.AllowFilter = false;
			this.colFrom.Visible = true;
			this.colFrom.Width = 260;
			// 
			// colRecipientList
			// 
			this.colRecipientList.Caption = "Recipients";
			this.colRecipientList.CustomizationCaption = "Message Recipients";
			this.colRecipientList.FieldName = "RecipientList";
			this.colRecipientList.Name = "colRecipientList";
			this.colRecipientList.OptionsColumn.AllowEdit = false;
			this.colRecipientList.OptionsColumn.AllowFocus = false;
			this.colRecipientList.OptionsFilter.AllowFilter = false;
			this.colRecipientList.RowIndex = 1;
			this.colRecipientList.Visible = true;
			this.colRecipientList.Width = 260;
			// 
			// messageDetailGridBand
			// 
			this.messageDetailGridBand.Caption = "Message Detail";
			this.messageDetailGridBand.Columns.Add(this.colSentDate);
			this.messageDetailGridBand.Columns.Add(this.colSubject);
			this.messageDetailGridBand.Name = "messageDetailGridBand";
			this.messageDetailGridBand.Width = 265;
			// 
			// colSentDate
			// 
			this.colSentDate.Caption = "Sent";
			this.colSentDate.CustomizationCaption = "Message Sent Date";
			this.colSentDate.DisplayFormat.FormatString = "g";
			this.colSentDate.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
			this.colSentDate.FieldName = "SentDate";
			this.colSentDate.Name = "colSentDate";
			this.colSentDate.OptionsColumn.AllowEdit = false;
			this.colSentDate.OptionsColumn.AllowFocus = false;
			this.colSentDate.OptionsFilter.AllowFilter = false;
			this.colSentDate.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.DateSmart;
			this.colSentDate.Visible = true;
			this.colSentDate.Width = 265;
			// 
			// colSubject
			// 
			this.colSubject.Caption = "Subject";
			this.colSubject.CustomizationCaption = "Message Subject";
			this.colSubject.FieldName = "Subject";
			this.colSubject.Name = "colSubject";
			this.colSubject.OptionsColumn.AllowEdit = false;
			this.colSubject.OptionsColumn.AllowFocus = false;
			this.colSubject.OptionsFilter.AllowFilter = false;
			this.colSubject.RowIndex = 1;
			this.colSubject.Visible = true;
			this.colSubject.Width = 265;
			// 
			// gridImageList
			// 
			this.gridImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.gridImageList.ImageSize = new System.Drawing.Size(16, 16);
			this.gridImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// barManager
			// 
			this.barManager.DockControls.Add(this.barDockControlTop);
			this.barManager.DockControls.Add(this.barDockControlBottom);
			this.barManager.DockControls.Add(this.barDockControlLeft);
			this.barManager.DockControls.Add(this.barDockControlRight);
			this.barManager.Form = this;
			this.barManager.MaxItemId = 1;
			// 
			// toolTipController
			// 
			this.toolTipController.InitialDelay = 1000;
			this.toolTipController.ReshowDelay = 1000;
			this.toolTipController.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController_GetActiveObjectInfo);
			// 
			// btnQuarantineContext
			// 
			this.btnQuarantineContext.AutoExpandOnClick = true;
			this.btnQuarantineContext.ImagePaddingHorizontal = 8;
			this.btnQuarantineContext.Name = "btnQuarantineContext";
			this.btnQuarantineContext.Text = "Quarantine";
			// 
			// scGrid
			// 
			this.scGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.scGrid.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.Panel2;
			this.scGrid.Horizontal = false;
			this.scGrid.Location = new System.Drawing.Point(0, 0);
			this.scGrid.Name = "scGrid";
			// 
			// scGrid.Panel1
			// 
			this.scGrid.Panel1.Controls.Add(this.gcMessages);
			this.scGrid.Panel1.Text = "Panel1";
			// 
			// scGrid.Panel2
			// 
			this.scGrid.Panel2.Controls.Add(this.scMessageView);
			this.scGrid.Panel2.Text = "Panel2";
			this.scGrid.Size = new System.Drawing.Size(655, 406);
			this.scGrid.SplitterPosition = 206;
			this.scGrid.TabIndex = 4;
			this.scGrid.Text = "splitContainerControl1";
			this.scGrid.SplitterPositionChanged += new System.EventHandler(this.scGrid_SplitterPositionChanged);
			// 
			// scMessageView
			// 
			this.scMessageView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.scMessageView.Location = new System.Drawing.Point(0, 0);
			this.scMessageView.Name = "scMessageView";
			// 
			// scMessageView.Panel1
			// 
			this.scMessageView.Panel1.Controls.Add(this.gcMessageAttachments);
			this.scMessageView.Panel1.Text = "Panel1";
			// 
			// scMessageView.Panel2
			// 
			this.scMessageView.Panel2.Appearance.BackColor = System.Drawing.SystemColors.Window;
			this.scMessageView.Panel2.Appearance.Options.UseBackColor = true;
			this.scMessageView.Panel2.Controls.Add(this.cmbGrid);
			this.scMessageView.Panel2.Controls.Add(this.messageViewerControl);
			this.scMessageView.Panel2.Text = "Panel2";
			this.scMessageView.Size = new System.Drawing.Size(655, 206);
			this.scMessageView.SplitterPosition = 290;
			this.scMessageView.TabIndex = 0;
			this.scMessageView.Text = "splitContainerControl2";
			this.scMessageView.SplitterPositionChanged += new System.EventHandler(this.scMessageView_SplitterPositionChanged);
			// 
			// gcMessageAttachments
			// 
			this.gcMessageAttachments.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gcMessageAttachments.Location = new System.Drawing.Point(0, 0);
			this.gcMessageAttachments.MainView = this.layoutView;
			this.gcMessageAttachments.MenuManager = this.barManager;
			this.gcMessageAttachments.Name = "gcMessageAttachments";
			this.gcMessageAttachments.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.imagePreviewEditor});
			this.gcMessageAttachments.ServerMode = true;
			this.gcMessageAttachments.ShowOnlyPredefinedDetails = true;
			this.gcMessageAttachments.Size = new System.Drawing.Size(290, 206);
			this.gcMessageAttachments.TabIndex = 0;
			this.gcMessageAttachments.ToolTipController = this.toolTipController;
			this.gcMessageAttachments.ViewCollection.AddRange(new XtraGrid.Views.Base.BaseView[] {
            this.layoutView,
            this.gridView2});
			// 
			// layoutView
			// 
			this.layoutView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.layoutView.CardCaptionFormat = "{2}";
			this.layoutView.CardMinSize = new System.Drawing.Size(130, 150);
			this.layoutView.Columns.AddRange(new DevExpress.XtraGrid.Columns.LayoutViewColumn[] {
            this.colOriginalFilename,
            this.colFileData});
			this.layoutView.GridControl = this.gcMessageAttachments;
			this.layoutView.HiddenItems.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutViewField_colOriginalFilename});
			this.layoutView.Name = "layoutView";
			this.layoutView.OptionsBehavior.AllowRuntimeCustomization = false;
			this.layoutView.OptionsBehavior.Editable = false;
			this.layoutView.OptionsCarouselMode.BottomCardScale = 0.4F;
			this.layoutView.OptionsCarouselMode.CardCount = 8;
			this.layoutView.OptionsCarouselMode.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			this.layoutView.OptionsFilter.AllowFilterEditor = false;
			this.layoutView.OptionsHeaderPanel.ShowColumnModeButton = false;
			this.layoutView.OptionsHeaderPanel.ShowCustomizeButton = false;
			this.layoutView.OptionsHeaderPanel.ShowMultiRowModeButton = false;
			this.layoutView.OptionsHeaderPanel.ShowPanButton = false;
			this.layoutView.OptionsHeaderPanel.ShowRowModeButton = false;
			this.layoutView.OptionsHeaderPanel.ShowSingleModeButton = false;
			this.layoutView.OptionsItemText.TextToControlDistance = 0;
			this.layoutView.OptionsView.AllowHotTrackFields = false;
			this.layoutView.OptionsView.CardArrangeRule = DevExpress.XtraGrid.Views.Layout.LayoutCardArrangeRule.AllowPartialCardFill;
			this.layoutView.OptionsView.CardsAlignment = DevExpress.XtraGrid.Views.Layout.CardsAlignment.Center;
			this.layoutView.OptionsView.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.layoutView.OptionsView.FocusRectStyle = DevExpress.XtraGrid.Views.Layout.FocusRectStyle.CardFocus;
			this.layoutView.OptionsView.PartialCardWrapThreshold = 75;
			this.layoutView.OptionsView.ShowCardExpandButton = false;
			this.layoutView.OptionsView.ShowCardLines = false;
			this.layoutView.OptionsView.ViewMode = DevExpress.XtraGrid.Views.Layout.LayoutViewMode.Carousel;
			this.layoutView.TemplateCard = this.layoutViewCard1;
			this.layoutView.DoubleClick += new System.EventHandler(this.layoutView_DoubleClick);
			// 
			// colOriginalFilename
			// 
			this.colOriginalFilename.FieldName = "OriginalFilename";
			this.colOriginalFilename.LayoutViewField = this.layoutViewField_colOriginalFilename;
			this.colOriginalFilename.Name = "colOriginalFilename";
			// 
			// layoutViewField_colOriginalFilename
			// 
			this.layoutViewField_colOriginalFilename.EditorPreferredWidth = 20;
			this.layoutViewField_colOriginalFilename.Location = new System.Drawing.Point(0, 0);
			this.layoutViewField_colOriginalFilename.Name = "layoutViewField_colOriginalFilename";
			this.layoutViewField_colOriginalFilename.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
			this.layoutViewField_colOriginalFilename.Size = new System.Drawing.Size(220, 128);
			this.layoutViewField_colOriginalFilename.TextSize = new System.Drawing.Size(85, 13);
			this.layoutViewField_colOriginalFilename.TextToControlDistance = 5;
			// 
			// colFileData
			// 
			this.colFileData.ColumnEdit = this.imagePreviewEditor;
			this.colFileData.FieldName = "FileData";
			this.colFileData.LayoutViewField = this.layoutViewField_colFileData;
			this.colFileData.Name = "colFileData";
			this.colFileData.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
			this.colFileData.OptionsColumn.ShowInCustomizationForm = false;
			this.colFileData.OptionsFilter.AllowFilter = false;
			// 
			// imagePreviewEditor
			// 
			this.imagePreviewEditor.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.imagePreviewEditor.Name = "imagePreviewEditor";
			this.imagePreviewEditor.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Zoom;
			// 
			// layoutViewField_colFileData
			// 
			this.layoutViewField_colFileData.EditorPreferredWidth = 128;
			this.layoutViewField_colFileData.Location = new System.Drawing.Point(0, 0);
			this.layoutViewField_colFileData.MaxSize = new System.Drawing.Size(128, 128);
			this.layoutViewField_colFileData.MinSize = new System.Drawing.Size(128, 128);
			this.layoutViewField_colFileData.Name = "layoutViewField_colFileData";
			this.layoutViewField_colFileData.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
			this.layoutViewField_colFileData.Size = new System.Drawing.Size(128, 128);
			this.layoutViewField_colFileData.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.layoutViewField_colFileData.TextSize = new System.Drawing.Size(0, 0);
			this.layoutViewField_colFileData.TextToControlDistance = 0;
			this.layoutViewField_colFileData.TextVisible = false;
			// 
			// layoutViewCard1
			// 
			this.layoutViewCard1.CustomizationFormText = "TemplateCard";
			this.layoutViewCard1.ExpandButtonLocation = DevExpress.Utils.GroupElementLocation.AfterText;
			this.layoutViewCard1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutViewField_colFileData});
			this.layoutViewCard1.Name = "layoutViewCard1";
			this.layoutViewCard1.OptionsItemText.TextToControlDistance = 0;
			this.layoutViewCard1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
			this.layoutViewCard1.Text = "TemplateCard";
			// 
			// gridView2
			// 
			this.gridView2.GridControl = this.gcMessageAttachments;
			this.gridView2.Name = "gridView2";
			// 
			// cmbGrid
			// 
			this.cmbGrid.Items.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {
            this.biGridContextMenu});
			this.cmbGrid.Location = new System.Drawing.Point(99, 52);
			this.cmbGrid.Name = "cmbGrid";
			this.cmbGrid.Size = new System.Drawing.Size(149, 25);
			this.cmbGrid.Stretch = true;
			this.cmbGrid.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
			this.cmbGrid.TabIndex = 5;
			this.cmbGrid.TabStop = false;
			// 
			// biGridContextMenu
			// 
			this.biGridContextMenu.AutoExpandOnClick = true;
			this.biGridContextMenu.ImagePaddingHorizontal = 8;
			this.biGridContextMenu.Name = "biGridContextMenu";
			this.biGridContextMenu.Text = "Grid Context Menu";
			// 
			// messageViewerControl
			// 
			this.messageViewerControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.messageViewerControl.Location = new System.Drawing.Point(0, 0);
			this.messageViewerControl.Name = "messageViewerControl";
			this.messageViewerControl.Size = new System.Drawing.Size(359, 206);
			this.messageViewerControl.TabIndex = 0;
			this.messageViewerControl.Visible = false;
			// 
			// MessagesPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.scGrid);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.Name = "MessagesPanel";
			this.Size = new System.Drawing.Size(655, 406);
			((System.ComponentModel.ISupportInitialize)(this.gcMessages)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xpEvidenceData)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.session)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.mainView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imageDisplayEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.mailDirectionImageEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.scGrid)).EndInit();
			this.scGrid.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.scMessageView)).EndInit();
			this.scMessageView.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gcMessageAttachments)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colOriginalFilename)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imagePreviewEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutViewField_colFileData)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutViewCard1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmbGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private System.ComponentModel.IContainer components;
		private Melmeto.Common.UI.DotNetBar.ButtonItem btnQuarantineContext;
        private DevExpress.XtraGrid.GridControl gcMessages;
        private DevExpress.XtraGrid.Views.BandedGrid.AdvBandedGridView mainView;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn colMailDirectionID;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn colSubject;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn colSentDate;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn colFrom;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn colRecipientList;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox mailDirectionImageEditor;
		private System.Windows.Forms.ImageList mailDirectionImageList;
		private System.Windows.Forms.ImageList gridImageList;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private DevExpress.XtraBars.BarManager barManager;
		private DevExpress.XtraGrid.Views.BandedGrid.GridBand imageGridBand;
		private DevExpress.XtraGrid.Views.BandedGrid.GridBand messageImagesGridBand;
		private DevExpress.XtraGrid.Views.BandedGrid.GridBand messageInfoGridBand;
		private DevExpress.XtraGrid.Views.BandedGrid.GridBand messageDetailGridBand;
		private DevExpress.Utils.ToolTipController toolTipController;
		private DevExpress.XtraEditors.SplitContainerControl scGrid;
		private DevExpress.XtraEditors.SplitContainerControl scMessageView;
		/// <summary>
		/// Bound in mainView_FocusedRowChanged to the focused message's Attachments and shown as a
		/// carousel of 128x128 image cards.
		/// </summary>
		private DevExpress.XtraGrid.GridControl gcMessageAttachments;
		private DevExpress.XtraGrid.Views.Layout.LayoutView layoutView;
		private DevExpress.XtraGrid.Views.Grid.GridView gridView2;
		private DevExpress.XtraGrid.Columns.LayoutViewColumn colOriginalFilename;
		private DevExpress.XtraGrid.Columns.LayoutViewColumn colFileData;
		private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colOriginalFilename;
		private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit imageDisplayEditor;
		private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit imagePreviewEditor;
		private DevExpress.XtraGrid.Views.Layout.LayoutViewField layoutViewField_colFileData;
		private DevExpress.XtraGrid.Views.Layout.LayoutViewCard layoutViewCard1;
		private Melmeto.Messaging.UI.MessageViewerControl messageViewerControl;

        /// <summary>
        /// Shows FileData as a zoomed thumbnail; the mouse handlers compare against it to show the
        /// hand cursor and open the image popup.
        /// </summary>
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn colImage;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn colAttachmentCount;

		/// <summary>
		/// Server-mode source of SuspiciousMail records bound to gcMessages through the session;
		/// RefreshData reloads it.
		/// </summary>
		protected DevExpress.Xpo.XPServerCollectionSource xpEvidenceData;
		private DevExpress.Xpo.Session session;

		private Melmeto.Common.UI.DotNetBar.ContextMenuBar cmbGrid;
		private Melmeto.Common.UI.DotNetBar.ButtonItem biGridContextMenu;
	}
}
