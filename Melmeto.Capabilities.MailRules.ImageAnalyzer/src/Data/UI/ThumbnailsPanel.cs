/*
 * Shows messages from the mail store as a paged grid of cards, one card per message, with one
 * thumbnail tab per image attachment. Column count comes from a SQL MAX over attachment counts,
 * and CreateColumns grows the card template to match. Unbound column data and per-card layout
 * events then fill and reveal the extra tabs. Paging is done by snapping the view to whole pages
 * of visible cards and mirroring the page in a spin editor placed over the navigator. Deletion
 * gathers IDs on the UI thread and removes them in a background worker. The worker's completion
 * handler then reloads the grid, and two re-entrancy flags stop refresh and scroll events from
 * looping.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Repository;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraGrid.Views.Layout.Events;
using DevExpress.XtraGrid.Views.Layout.ViewInfo;
using DevExpress.XtraLayout;

using Melmeto.Capabilities.MailRules.ImageAnalyzer.Persistance;
using Melmeto.Common.Extensions;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data.UI
{
    public abstract partial class ThumbnailsPanel : Melmeto.Console.Elements.PagePanel<Melmeto.PolicyProcessingEngine.Feature.Feature>
    {
        /// <summary>
        /// Created in Initialize and bound to the bar manager there.
        /// </summary>
        private PopupImageViewer popupImageViewer;
        private Melmeto.Console.Elements.Action deleteAction;
        /// <summary>
        /// Set while a refresh or a settings change notice is in progress, so RefreshData and
        /// Settings_DataModified do not trigger each other in a loop.
        /// </summary>
        private bool isLoading;
        /// <summary>
        /// Set while this code moves the view itself, so the index-changed and spin-editor handlers
        /// ignore the events those moves raise.
        /// </summary>
        private bool isInScroll;

        /// <summary>
        /// Resolved anew on every access from the owner's parent Connector, looked up by the
        /// image-analyzer capability ID; nothing is cached.
        /// </summary>
        private Settings Settings
        {
            get
            {
                return ((this.Owner.Parent as Connector)
                    .Capabilities[Settings.IACapabilityId].Settings as Settings);
            }
        }

        /// <summary>
        /// Number of image slots the card template already holds; slot 0 is the designer's Group1
        /// with colFileData, so building starts at 1.
        /// </summary>
        private int maxAttachmentCount = 1;

        #region Events

        /// <summary>
        /// Used as a format string in DeletePrompt's confirmation, with {0} replaced by the number
        /// of selected cards.
        /// </summary>
        protected abstract string DeletePrompt { get; }

        public ThumbnailsPanel()
        {
        }

        /// <summary>
        /// Supplies values for the unbound columns named "1", "2", ... by returning the image of
        /// the attachment with that index. Column "0" and non-numeric names get nothing. Any
        /// exception is swallowed, so a bad row leaves the cell empty.
        /// </summary>
        private void layoutView_CustomUnboundColumnData(
            object sender, CustomColumnDataEventArgs e)
        {
            try
            {
                int columnNumber = -1;
                if (e.IsGetData)
                {
                    if (e.RowHandle >= 0)
                    {
                        SuspiciousMail currentSuspiciousMail =
                            layoutView.GetRow(e.RowHandle) as SuspiciousMail;
                        // A card with AttachmentCount 3 gets images for columns "1" and "2";
                        // column "3" fails the count test and stays empty.
                        if (int.TryParse(
                            e.Column.FieldName, out columnNumber)
                            && columnNumber > 0
                            && currentSuspiciousMail != null
                            && currentSuspiciousMail.AttachmentCount > columnNumber)
                        {
                            SuspiciousMailAttachment currentAttachment =
                                currentSuspiciousMail.Attachments[columnNumber]
                                    as SuspiciousMailAttachment;
                            e.Value = currentAttachment.FileData;
                        }
                    }
                }
            }
            catch (System.Exception)
            { }
        }

        /// <summary>
        /// The extra tab groups are created hidden (LayoutVisibility.Never), so each card must
        /// switch on its own ones here. With AttachmentCount 3, attachment1 and attachment2 become
        /// visible for that card only.
        /// </summary>
        private void layoutView_CustomCardLayout(object sender,
            LayoutViewCustomCardLayoutEventArgs e)
        {
            try
            {
                SuspiciousMail currentSuspiciousMail =
                    layoutView.GetRow(e.RowHandle) as SuspiciousMail;
                if (currentSuspiciousMail != null
                    && currentSuspiciousMail.AttachmentCount > 1)
                {
                    for (int itemNumber = 1;
                        itemNumber < currentSuspiciousMail.AttachmentCount;
                        itemNumber++)
                    {
                        e.CardDifferences.AddItemDifference(
                            string.Format("attachment{0}", itemNumber),
                            LayoutItemDifferenceType.Visibility, true);
                    }
                }
            }
            catch (System.Exception)
            { }
        }

        /// <summary>
        /// Builds a rich tooltip for the image under the mouse: a copy of the picture plus its
        /// original file name and size.
        /// </summary>
        private void toolTipController_GetActiveObjectInfo(object sender,
            ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            if (e.Info == null
                && e.SelectedControl == this.gcImages
                && this.layoutView != null)
            {
                LayoutViewHitInfo vi = this.layoutView.CalcHitInfo(e.ControlMousePosition);
                if (vi.IsValid
                    && vi.InField
                    && vi.HitField != null)
                {
                    SuspiciousMail currentSuspiciousMail = 
                        this.layoutView.GetRow(vi.RowHandle) as SuspiciousMail;
                    // Row handle plus column text gives each card and field a distinct tooltip
                    // identity, so moving between thumbnails shows a new tooltip.
                    string id = String.Concat(vi.RowHandle.ToString(), " - ", vi.Column.ToString());

                    int ci;

                    // For the designer's colFileData the field name is not numeric, TryParse fails
                    // and leaves ci at 0, so the first attachment is shown; numbered columns map
                    // to the attachment with that index.
                    if (currentSuspiciousMail != null
                        && (int.TryParse(vi.HitField.Column.FieldName, out ci)
                            || vi.HitField.Column == this.colFileData)
                        && currentSuspiciousMail.AttachmentCount > ci)
                    {
                        SuspiciousMailAttachment currentAttachment =
                            currentSuspiciousMail.Attachments[ci] as SuspiciousMailAttachment;

                        Image image = currentAttachment.FileData;
                        e.Info = new ToolTipControlInfo(id, string.Empty);
                        e.Info.ToolTipType = ToolTipType.SuperTip;
                        e.Info.SuperTip = new SuperToolTip();

                        ToolTipItem toolTipItem1 = new ToolTipItem();
                        // The tooltip gets its own clone of the image rather than the instance
                        // shown in the card.
                        toolTipItem1.Appearance.Image = image.Clone() as Image;
                        toolTipItem1.Appearance.Options.UseImage = true;
                        e.Info.SuperTip.Items.Add(toolTipItem1);

                        e.Info.SuperTip.Items.Add(new ToolTipTitleItem()
                        {
                            Text = string.Format("File name: {0}.",
                                currentAttachment.OriginalFilename)
                        });
                        // Integer division by 1024 rounds down, so a 1,536-byte file shows as "1
                        // kb" and anything under 1,024 bytes as "0 kb".
                        e.Info.SuperTip.Items.Add(new ToolTipTitleItem()
                        {
                            Text = string.Format("File size: {0:n0} kb.",
                                currentAttachment.Size / 1024)
                        });
                    }
                }
            }
        }

        private void layoutView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            HandleSelectionChanged(e);
        }

        /// <summary>
        /// Rebuilds the menu from scratch with one item per action marked for the context menu.
        /// Each item's Tag holds its action, which ActionFired and action_ActionChanged rely on to
        /// find it again.
        /// </summary>
        protected void BuildContextMenu(ButtonItem menu)
        {
            menu.SubItems.Clear();

            foreach (Melmeto.Console.Elements.Action action in this.Actions)
            {
                if (action.ContextMenu)
                {
                    ButtonItem item = new ButtonItem(action.Name, action.Name);
                    item.GlobalItem = false;
                    item.Image = IconLibrary.ToSmallBitmap(action.Icon);
                    item.Tag = action;
                    item.Enabled = action.Enabled;
                    item.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
                    item.Click += ActionFired;
                    // Keeps the item's Enabled state in step with later changes to the action, for
                    // example the delete action turning on once a card is selected.
                    action.ActionChanged += action_ActionChanged;
                    menu.SubItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Finds every item in the grid context menu whose Tag is the changed action and copies its
        /// Enabled flag.
        /// </summary>
        void action_ActionChanged(object sender, EventArgs args)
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

        private void ActionFired(object sender, EventArgs e)
        {
            ButtonItem item = sender as ButtonItem;
            Melmeto.Console.Elements.Action action = item.Tag as Melmeto.Console.Elements.Action;
            action.Fire();
        }

        /// <summary>
        /// Keyboard shortcuts act only when no modifier key is held; Delete also requires the
        /// delete action to be enabled, which means a selection exists.
        /// </summary>
        private void gcImages_KeyDown(object sender, KeyEventArgs e)
        {
            // Handle the F5 key.
            if (e.KeyCode == Keys.F5 && e.Modifiers == Keys.None)
            {
                this.RefreshData(sender, e);
                return;
            }

            if (e.KeyCode == Keys.Delete && e.Modifiers == Keys.None
                && this.deleteAction.Enabled)
            {
                this.deleteAction.Fire();
                return;
            }

            if (e.KeyCode == Keys.Home && e.Modifiers == Keys.None)
            {
                using (new WaitCursor())
                {
                    this.layoutView.MoveFirst();
                }
                return;
            }

            if (e.KeyCode == Keys.End && e.Modifiers == Keys.None)
            {
                using (new WaitCursor())
                {
                    this.layoutView.MoveLast();
                }
                return;
            }
        }

        /// <summary>
        /// Adds any tabs needed for a higher attachment count first, so the unbound columns exist
        /// before the rows are reloaded.
        /// </summary>
        public void RefreshData(object sender, EventArgs e)
        {
            if (this.layoutView != null)
            {
                CreateColumns(GetMaxAttachmentCount());

                this.gcImages.BeginUpdate();
                // Dropping the session's identity map makes the reload fetch fresh objects instead
                // of reusing cached ones, so deleted or changed messages show up.
                this.xpEvidenceData.Session.DropIdentityMap();
                this.xpEvidenceData.Reload();
                this.layoutView.RefreshData();
                this.gcImages.EndUpdate();

                // Tells other listeners that the data changed. The flag makes
                // Settings_DataModified return at once for any change notice raised during this
                // call.
                if (!isLoading)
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
        /// Refreshes the grid when the settings report a change. The flag is set first so
        /// RefreshData skips raising its own notice back.
        /// </summary>
        private void Settings_DataModified(object sender, EventArgs args)
        {
            if (isLoading)
            {
                return;
            }

            try
            {
                this.isLoading = true;
                RefreshData(sender, args);
            }
            finally
            {
                this.isLoading = false;
            }
        }

        /// <summary>
        /// Snaps the view to the start of a page whenever the visible index changes. Setting
        /// VisibleRecordIndex raises this event again, which the isInScroll guard ignores.
        /// </summary>
        private void layoutView_VisibleRecordIndexChanged(object sender, LayoutViewVisibleRecordIndexChangedEventArgs e)
        {
            if (isInScroll)
            {
                return;
            }

            try
            {
                this.isInScroll = true;
        
                // With 6 cards per page: a move from 2 to 3 stays on page 0 and jumps to 6, the
                // start of the next page; a move from 5 to 6 crosses to page 1 and lands on 6; a
                // move from 6 back to 5 lands on 0.
                this.layoutView.VisibleRecordIndex =
                    GetFirstCardIndex(GetPageByVisibleIndex(e.VisibleRecordIndex),
                        IsScrollForward(e.VisibleRecordIndex, e.PrevVisibleRecordIndex));
        
                UpdateNavigator();
            }
            finally
            {
                this.isInScroll = false;
            }
        }

        /// <summary>
        /// Returns true when both indices fall on the same page; the caller treats that as a step
        /// inside a page that should advance to the next page.
        /// </summary>
        private bool IsScrollForward(int visibleRecordIndex, int prevVisibleRecordIndex)
        {
            return GetPageByVisibleIndex(visibleRecordIndex)
                == GetPageByVisibleIndex(prevVisibleRecordIndex);
        }

        /// <summary>
        /// First card of a page, or of the page after it when isForward is set; page 2 with 6 cards
        /// per page gives 12, or 18 going forward.
        /// </summary>
        private int GetFirstCardIndex(int pageIndex, bool isForward)
        {
            var add = isForward ? 1 : 0;
            return ViewPageSize * (pageIndex + add);
        }

        /// <summary>
        /// Zero-based page of a card index; 13 with 6 cards per page gives page 2. When no cards
        /// are visible, every index maps to page 0, which avoids a division by zero.
        /// </summary>
        private int GetPageByVisibleIndex(int visibleIndex)
        {
            return ViewPageSize != 0 ? visibleIndex / ViewPageSize : 0;
        }

        /// <summary>
        /// Cards that fit in the grid at its current size, so the page size changes when the grid
        /// is resized.
        /// </summary>
        private int ViewPageSize
        {
            get
            {
                return (this.layoutView.GetViewInfo() as LayoutViewInfo).VisibleCards.Count;
            }
        }

        /// <summary>
        /// Rounds up, so 13 records at 6 per page give 3 pages; reports 1 page when no cards are
        /// visible.
        /// </summary>
        private int ViewPagesCount
        {
            get
            {
                return ViewPageSize != 0 ? (int)Math.Ceiling((double)this.layoutView.RecordCount / ViewPageSize) : 1;
            }
        }

        /// <summary>
        /// Replaces the navigator's built-in moves with moves on the layout view; the page buttons
        /// move by one screen of cards. Unlisted buttons are left to the navigator's default
        /// handling.
        /// </summary>
        private void controlNavigator_ButtonClick(object sender, NavigatorButtonClickEventArgs e)
        {
            // Selection is cleared before any move.
            this.layoutView.ClearSelection();

            using (new WaitCursor())
            {
                e.Handled = true;
                switch (e.Button.ButtonType)
                {
                    case NavigatorButtonType.Next: this.layoutView.MoveNext(); break;
                    case NavigatorButtonType.Prev: this.layoutView.MovePrev(); break;
                    case NavigatorButtonType.NextPage: this.layoutView.MoveBy(ViewPageSize); break;
                    case NavigatorButtonType.PrevPage: this.layoutView.MoveBy(-ViewPageSize); break;
                    case NavigatorButtonType.First: this.layoutView.MoveFirst(); break;
                    case NavigatorButtonType.Last: this.layoutView.MoveLast(); break;
                    default: e.Handled = false; break;
                }
            }
        }

        /// <summary>
        /// Jumps to the page typed or spun in the editor. The one-based value 2 becomes page index
        /// 1 and, with 6 cards per page, card 6.
        /// </summary>
        private void navigatorEditor_ValueChanged(object sender, EventArgs e)
        {
            if (isInScroll)
            {
                return;
            }

            int pageIndex = -1;
            if (int.TryParse(this.navigatorEditor.EditValue.ToString(), out pageIndex))
            {
                // Converts to zero-based and keeps the result between 0 and ViewPagesCount - 1.
                pageIndex = Math.Max(0, Math.Min(pageIndex - 1, ViewPagesCount - 1));

                using (new WaitCursor())
                {
                    this.layoutView.BeginUpdate();
                    try
                    {
                        // Stops VisibleRecordIndexChanged from re-snapping this move, and stops
                        // the EditValue set by UpdateNavigator from re-entering this handler.
                        this.isInScroll = true;
                        // Focus and the first visible card are set to the same index so the
                        // focused card is on the chosen page.
                        this.layoutView.FocusedRowHandle =
                        this.layoutView.VisibleRecordIndex = GetFirstCardIndex(pageIndex, false);
                        this.layoutView.EndUpdate();

                        UpdateNavigator();
                    }
                    finally
                    {
                        this.isInScroll = false;
                    }
                    this.controlNavigator.Refresh();
                }
            }
        }

        /// <summary>
        /// Delete is enabled only while at least one card is selected; derived panels may override
        /// to change that rule.
        /// </summary>
        protected virtual void HandleSelectionChanged(SelectionChangedEventArgs e)
        {
            this.deleteAction.Enabled = (this.layoutView.SelectedRowsCount > 0);
        }

        protected IList<int> GetSelectedRows()
        {
            return this.layoutView.GetSelectedRows();
        }

        protected SuspiciousMail GetDataRow(int rowHandle)
        {
            return this.layoutView.GetRow(rowHandle) as SuspiciousMail;
        }

        /// <summary>
        /// Grows the card template to maximumNumber image slots, capped at 20, and never shrinks
        /// it. Starting from 1 with a count of 4, it builds attachment1 to attachment3 with columns
        /// "1" to "3". A later count of 2 keeps 4 and adds nothing.
        /// </summary>
        private void CreateColumns(int maximumNumber)
        {
            // An empty table reports 0 attachments, which is raised to 1 so the designer's single
            // slot is kept.
            if (maximumNumber <= 0)
            {
                maximumNumber = 1;
            }

            int maxCount = Math.Min(Math.Max(maxAttachmentCount, maximumNumber), 20);

            if (maxCount > 1)
            {
                List<BaseLayoutItem> items = new List<BaseLayoutItem>();
                // The loop starts at the slots already built, so repeated calls only add the new
                // ones.
                for (int itemNumber = maxAttachmentCount;
                    itemNumber < maxCount;
                    itemNumber++)
                {
                    LayoutControlGroup attachment = new LayoutControlGroup();
                    attachment.Name = string.Format("attachment{0}", itemNumber);
                    attachment.CaptionImage = this.Group1.CaptionImage;
                    attachment.CaptionImagePadding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
                    attachment.Location = new System.Drawing.Point(0, 0);
                    attachment.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
                    attachment.TextVisible = false;
                    attachment.Size = new System.Drawing.Size(128, 128);
                    attachment.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                    items.Add(attachment);

                    // Columns may already exist from an earlier build, so they are looked up by
                    // field name before a new one is added.
                    LayoutViewColumn column = this.layoutView.Columns.ColumnByFieldName(itemNumber.ToString());
                    if (column == null)
                    {
                        column = this.layoutView.Columns.Add();
                        // The new column's field is taken out of the card so it can sit only
                        // inside its own tab group below.
                        this.layoutViewCard1.Remove(column.LayoutViewField);
                        column.Name = string.Format("colImage{0}", itemNumber);
                        column.FieldName = itemNumber.ToString();
                        column.ColumnEdit = imageEditor;
                        column.UnboundType = DevExpress.Data.UnboundColumnType.Object;
                        column.OptionsColumn.AllowEdit = column.OptionsColumn.AllowFocus = column.OptionsFilter.AllowFilter = false;
                        column.OptionsColumn.AllowSort = DefaultBoolean.False;
                        column.LayoutViewField.Location = new System.Drawing.Point(0, 0);
                        column.LayoutViewField.EditorPreferredWidth = 128;
                        column.LayoutViewField.ImageAlignment = ContentAlignment.TopLeft;
                        column.LayoutViewField.SizeConstraintsType = SizeConstraintsType.Custom;
                        column.LayoutViewField.MaxSize = new System.Drawing.Size(128, 128);
                        column.LayoutViewField.MinSize = new System.Drawing.Size(128, 128);
                        column.LayoutViewField.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
                        column.LayoutViewField.Size = new System.Drawing.Size(128, 128);
                        column.LayoutViewField.TextVisible = false;
                    }

                    // Adds the field to the group only if it is not there yet.
                    if (attachment.Items.IndexOf(column.LayoutViewField) < 0)
                    {
                        attachment.Items.AddRange(new BaseLayoutItem[] { column.LayoutViewField });
                    }
                }
                // New groups join TabbedGroup1 as tabs; CustomCardLayout later makes them visible
                // for each card that has enough attachments.
                this.TabbedGroup1.TabPages.AddRange(items.ToArray());
            }
            maxAttachmentCount = maxCount;
        }

        /// <summary>
        /// Asks for confirmation, with No as the default button, then deletes the selected messages
        /// in a background worker that shows a cancellable progress dialog.
        /// </summary>
        public void DeleteData(object sender, EventArgs e)
        {
            if (MessageBox.Show(
                    string.Format(DeletePrompt,
                        this.layoutView.SelectedRowsCount),
                    "Delete messages",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                using (WaitCursor waitCursor = new WaitCursor())
                {
                    IList<int> rows = this.GetSelectedRows();
                    // IDs are read from the grid rows here on the UI thread; the worker receives
                    // only this array and loads the messages through its own data context.
                    long[] idList = rows.Convert(handle => (long)GetDataRow(handle).ID).ToArray();

                    BackgroundWorkerWithProgress worker = new BackgroundWorkerWithProgress(
                        this.Handle, ProgressDialogFlags.CanCancel | ProgressDialogFlags.ProgressBarVisible);
                    worker.Line1 = string.Format("Delete {0} messages.", rows.Count);
                    worker.ProgressTemplate = "Processed {0:n0}%";
                    worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.worker_DeleteData);
                    // When the worker finishes, worker_RefreshData reports an error or reloads the
                    // grid.
                    worker.RunWorkerCompleted +=
                        new System.ComponentModel.RunWorkerCompletedEventHandler(this.worker_RefreshData);
                    worker.RunWorkerAsync(idList);
                }
            }
        }

        /// <summary>
        /// On error, the exception goes to HandleWorkerException and the grid is not reloaded;
        /// otherwise the grid is reloaded under a wait cursor.
        /// </summary>
        protected void worker_RefreshData(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                HandleWorkerException(e.Error);
                return;
            }

            using (new WaitCursor())
            {
                this.RefreshData(sender, e);
            }
        }

        protected virtual void HandleWorkerException(Exception e)
        {
            ExceptionMessageBox.Show(e);
        }

        /// <summary>
        /// Loads the messages for the given IDs, deletes each through DeleteDataImpl and commits
        /// once at the end. Progress runs 0 to 10 while loading, 10 to 90 across the deletions,
        /// then 99 and 100 around the commit. Exceptions other than ThreadAbortException reach the
        /// completion handler as its Error.
        /// </summary>
        private void worker_DeleteData(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            BackgroundWorkerWithProgress worker = sender as BackgroundWorkerWithProgress;
            long[] idList = e.Argument as long[];

            try
            {
                using (ISuspiciousMessageDataContext context = SuspiciousMailFactory.CreateDataContext())
                {
                    worker.UpdateProgress(0, "Retrieving information for the operation...");
                    IList<ISuspiciousMessage> messages = context.GetMessages(idList);
                    worker.UpdateProgress(10);

                    // Cancelling before any deletion returns without committing.
                    if (worker.CancellationPending)
                    {
                        return;
                    }

                    if (messages != null)
                    {
                        int c = 0;
                        foreach (ISuspiciousMessage message in messages)
                        {
                            DeleteDataImpl(context, message);
                            // Each message adds 80/N percent, where N is the number of requested
                            // IDs; with 4 IDs the bar reads 30, 50, 70, 90. If fewer messages come
                            // back, the bar stops short of 90 before jumping to 99.
                            double percents = (80.0 * ++c / idList.Length);
                            worker.UpdateProgress((int)(percents + 10));

                            // Cancelling mid-way stops the loop, but the deletions already made
                            // are still committed below.
                            if (worker.CancellationPending)
                            {
                                break;
                            }
                        }
                    }

                    worker.UpdateProgress(99, "Updating data...");
                    context.Commit();
                    worker.UpdateProgress(100);
                }
            }
            catch (ThreadAbortException) { }
        }

        /// <summary>
        /// Per-message delete step that derived panels can replace. The context is passed so
        /// overrides can work with it; by default the message deletes itself.
        /// </summary>
        protected virtual void DeleteDataImpl(ISuspiciousMessageDataContext context, ISuspiciousMessage deleteMessage)
        {
            deleteMessage.Delete();
        }

        /// <summary>
        /// Runs MAX(AttachmentCount) over the stored messages; an empty table yields DBNull, which
        /// becomes 0.
        /// </summary>
        private int GetMaxAttachmentCount()
        {
            int result;
            object queryResult = this.sqGetMaxAttachmentCount.ExecuteScalar();
            if (!Convert.IsDBNull(queryResult))
            {
                result = Convert.ToInt32(queryResult);
            }
            else
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Puts a page-number spin editor on top of the navigator's text area. The bounds of that
        /// area are read through the navigator buttons' non-public ViewInfo property by reflection.
        /// </summary>
        private void InitializeNavigator()
        {
            var viewInfoProperty = typeof(NavigatorButtonsBase).GetProperty("ViewInfo",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var viewInfo = viewInfoProperty.GetValue(this.controlNavigator.Buttons, null) as DevExpress.XtraEditors.ViewInfo.NavigatorButtonsViewInfo;
            var nvi = viewInfo.TextViewInfo;

            this.navigatorEditor = new SpinEdit();
            this.controlNavigator.Controls.Add(this.navigatorEditor);
            this.navigatorEditor.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.navigatorEditor.EnterMoveNextControl = true;
            this.navigatorEditor.Properties.MinValue = 1;
            // The upper limit is set from the record count at load time and is not updated
            // afterwards.
            this.navigatorEditor.Properties.MaxValue = this.layoutView.RecordCount;
            this.navigatorEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            this.navigatorEditor.Properties.IsFloatValue = false;
            this.navigatorEditor.Properties.DisplayFormat.FormatType = FormatType.Custom;
            this.navigatorEditor.Location = new System.Drawing.Point(
                nvi.Bounds.Location.X, nvi.Bounds.Location.Y + 2);
            this.navigatorEditor.Width = nvi.Bounds.Width;
            this.navigatorEditor.Height = nvi.Bounds.Height;
            this.navigatorEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
            // Subscribed before the first UpdateNavigator call, which assigns EditValue.
            this.navigatorEditor.ValueChanged += navigatorEditor_ValueChanged;
            UpdateNavigator();
        }

        /// <summary>
        /// Sets the editor to show "Page x of N" and moves it to the page of the first visible
        /// card. Nothing happens until InitializeNavigator has created the editor.
        /// </summary>
        private void UpdateNavigator()
        {
            if (navigatorEditor != null)
            {
                this.navigatorEditor.Properties.DisplayFormat.FormatString =
                    string.Format("Page {{0}} of {0}", ViewPagesCount);
                // One '#' per digit of the page total, and the total's digits escaped so the mask
                // treats them as literal text; 12 pages gives "Page ## of \1\2".
                this.navigatorEditor.Properties.EditMask =
                    string.Format("Page {0} of {1}",
                        new string('#', ViewPagesCount.ToString().Length),
                        EscapeString(ViewPagesCount.ToString()));

                this.navigatorEditor.EditValue = GetPageByVisibleIndex(this.layoutView.VisibleRecordIndex) + 1;
            }
        }

        /// <summary>
        /// Puts a backslash before every character; null or empty input gives an empty string.
        /// </summary>
        private string EscapeString(string value)
        {
            StringBuilder result = new StringBuilder();

            if (!String.IsNullOrEmpty(value))
            {
                foreach (char c in value)
                {
                    result.Append(@"\");
                    result.Append(c);
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Wired to the grid's Load event; the null check makes the editor get created only once.
        /// </summary>
        private void ThumbnailsPanel_Load(object sender, EventArgs e)
        {
            if (navigatorEditor == null)
            {
                InitializeNavigator();
            }
        }

        /// <summary>
        /// A resize changes how many cards fit and so the page count shown.
        /// </summary>
        private void gcImages_Resize(object sender, EventArgs e)
        {
            UpdateNavigator();
        }

        #endregion

        #region Console methods

        /// <summary>
        /// InitializeComponent has to run first because every designer field used below is created
        /// there.
        /// </summary>
        public override void Initialize()
        {
            InitializeComponent();
            this.xpEvidenceData.Session = this.session;
            this.popupImageViewer = new PopupImageViewer();
            this.popupImageViewer.Manager = this.barManager;

            // The session is configured before the max-count command is given the shared
            // connection that GetMaxAttachmentCount will use.
            ImageAnalyzerDataLayer.ConfigureSession(session);
            this.sqGetMaxAttachmentCount.Connection = ImageAnalyzerDataLayer.Connection;

            this.Group1.CaptionImage = IconLibrary.ToSmallBitmap(Resources.Icons.Photo);

            // Refresh is inserted at the front of the actions list; Delete is appended at the end.
            this.Actions.Insert(0, new Melmeto.Console.Elements.Action(
                "Refresh Data",
                "Gets latest data",
                Resources.Icons.Refresh,
                Melmeto.Console.Elements.ConsoleActionType.Background,
                 this.RefreshData));

            this.Actions.Add(this.deleteAction = new Melmeto.Console.Elements.Action(
                "Delete",
                "Removes selected records from the storage",
                Resources.Icons.Remove,
                Melmeto.Console.Elements.ConsoleActionType.Background,
                this.DeleteData));

            // Delete stays off until a selection exists, and the context menu is built after both
            // actions are added so it includes them.
            this.deleteAction.Enabled = false;
            BuildContextMenu(this.biGridContextMenu);

            // Subscribed here and removed in Dispose.
            this.Settings.DataModified += new EventHandler(Settings_DataModified);
        }

        public override void UIFromConfiguration(Melmeto.Console.UpdateHint hint)
        {
            base.UIFromConfiguration(hint);
            // Rebuilds the image slots after the base class has applied the configuration.
            CreateColumns(GetMaxAttachmentCount());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            // The context menu is cleared, disposed and nulled so its items no longer reference
            // the actions.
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

            // A freshly created delegate still removes the subscription, because delegates compare
            // equal when target and method match.
            if (this.Settings != null)
            {
                this.Settings.DataModified -= new EventHandler(Settings_DataModified);
            }

            base.Dispose(disposing);
        }
        #endregion
    }
}
