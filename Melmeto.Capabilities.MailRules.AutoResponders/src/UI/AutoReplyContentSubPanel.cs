/*
 * Binds the reply subject, the attach-original-message flag and the extra file attachments between
 * this panel's controls and the AutoReplyContentOptions reached through the owner's configuration.
 * Each control event writes its edit straight back into those options. The attachment list and
 * AdditionalAttachments are kept index-aligned, because every add, delete or reset in the list is
 * repeated at the same index. Initialize subscribes to the list once. UIFromConfiguration drops
 * that subscription while it reloads and restores it afterwards, so the reload does not echo back
 * into the options.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Melmeto.Common.Extensions;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.Messaging.UI;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI
{
	public partial class AutoReplyContentSubPanel : ContainablePagePanel<Policy>
	{
		public AutoReplyContentSubPanel()
		{
			InitializeComponent();
		}
        #region [Events handling]
		private void btnAttachmentsList_Click(object sender, EventArgs e)
        {
            // Null means the dialog was cancelled.
            string[] attachments = ShowAttachmentsDialog();

            if (attachments != null && attachments.Length > 0)
            {
                // The options change only through attachments_ListChanged when the list reports
                // this addition, not here.
                attAttachmentsList.Attachments.AddRange(attachments);
            }
		}

		private void cbAttachFiles_CheckedChanged(object sender, EventArgs e)
		{
			// Unchecking clears only the flag and disables pnlAttachments; AdditionalAttachments
			// keeps its entries.
			TypedPanelOwner.AttachAdditionalAttachments = ((CheckBoxX)sender).Checked;
			UpdateUI();
		}

        /// <summary>
        /// Repeats each list change in AdditionalAttachments at the same index, so both must keep
        /// the same length and order. For example, a file added at index 2 becomes a new
        /// PPEFileHolder inserted at index 2. Other change kinds are ignored.
        /// </summary>
        private void attachments_ListChanged(object sender, ListChangedEventArgs e)
        {
            var attachments = (AttachmentsCollection)sender;

            switch (e.ListChangedType)
            {
                case ListChangedType.Reset:
                    TypedPanelOwner.AdditionalAttachments.Clear();
                    break;

                case ListChangedType.ItemAdded:
                    // Each added item gets a fresh Guid string, so adding the same path twice
                    // gives two distinct holders.
                    TypedPanelOwner.AdditionalAttachments.Insert(e.NewIndex, 
                        new PPEFileHolder(Guid.NewGuid().ToString(), attachments[e.NewIndex]));
                    break;

                case ListChangedType.ItemDeleted:
                    // For a deletion, NewIndex is the removed item's former position.
                    TypedPanelOwner.AdditionalAttachments.RemoveAt(e.NewIndex);
                    break;
            }
        }

	    private void txtSubject_ContentChange(object sender, EventArgs e)
	    {
			// The editor's whole text replaces Subject on every content change.
			TypedPanelOwner.Subject = ((Control)sender).Text;
	    }

        private void cbAttachOriginalMessage_CheckedChanged(object sender, EventArgs e)
        {
            TypedPanelOwner.AttachOriginalMessage = ((CheckBoxX)sender).Checked;
        }

        #endregion

        #region [Private members]

        /// <summary>
        /// Returns every chosen path, since Multiselect is on, or null if the dialog is not
        /// confirmed with OK.
        /// </summary>
        private string[] ShowAttachmentsDialog()
        {
            string[] attachments = null;

            if (ofdAttachments.ShowDialog(this) == DialogResult.OK)
            {
                attachments = ofdAttachments.FileNames;
            }
            return attachments;
        }
        private void InitCtls()
        {
            btnAttachmentsList.Renderer = new EllipsisButtonRenderer();
            btnAttachmentsList.RenderMode = Melmeto.Common.UI.DotNetBar.eRenderMode.Custom;

            PropertyControlMap
                .Add("AutoReplyContentOptions.Subject", txtSubject);

            // This is the only lasting subscription. A second call would add a second handler and
            // double every mirrored change.
            HookAttachments(attAttachmentsList.Attachments, true);
        }

        private void HookAttachments(AttachmentsCollection attachments, bool   hookEvents)
        {
            if (hookEvents)
                attachments.ListChanged += attachments_ListChanged;
            else
                attachments.ListChanged -= attachments_ListChanged;
        }
		private void UpdateUI()
		{
			// Runs after Initialize and whenever cbAttachFiles changes value.
			pnlAttachments.Enabled = cbAttachFiles.Checked;
		}
		#endregion

		#region [Protected members]
		protected override PPEObject PanelOwnerImpl
		{
			get { return TypedPanelOwner; }
		}
        #endregion

		#region [Private properties]
		private AutoResponderCapabilityConfiguration TypedConfiguration
		{
			// Null until the panel has an Owner; the cast throws if the configuration is of
			// another type.
			get { return Owner == null ? null : (AutoResponderCapabilityConfiguration)Owner.Configuration; }
		}

		private AutoReplyContentOptions TypedPanelOwner
		{
			// Null whenever TypedConfiguration is; the methods below dereference it without
			// checks, so they assume an owner is set.
			get { return TypedConfiguration == null ? null : TypedConfiguration.AutoReplyOptions.ContentOption; }
		}

		#endregion

		public override void Initialize()
		{
			base.Initialize();

			InitCtls();

			UpdateUI();
		}

		public override void UIFromConfiguration(UpdateHint hint)
		{
            base.UIFromConfiguration(hint);

			txtSubject.Text = TypedPanelOwner.Subject;
			// If the value changes, its handler writes the same value back into the options.
			cbAttachOriginalMessage.Checked = TypedPanelOwner.AttachOriginalMessage;

			// A change here runs cbAttachFiles_CheckedChanged, which also brings pnlAttachments'
			// enabled state in line with the loaded flag.
			cbAttachFiles.Checked = TypedPanelOwner.AttachAdditionalAttachments;

            // Unhooked so that clearing the list below cannot also clear AdditionalAttachments,
            // which is the source being read.
            HookAttachments(attAttachmentsList.Attachments, false);
            try
            {
                using (attAttachmentsList.Attachments.BeginUpdate())
                {
                    // The query is deferred and is only enumerated inside AddRange, after Clear.
                    // That works only because AdditionalAttachments was left untouched by the
                    // unhooked Clear.
                    var attachments = TypedPanelOwner
                           .AdditionalAttachments
                           .Select(attachment => attachment.FileName);

                    attAttachmentsList.Attachments.Clear();
                    attAttachmentsList.Attachments.AddRange(attachments);
                }
            }
		    finally
            {
                // Restores the subscription even if the reload throws, so later user edits still
                // reach the options.
                HookAttachments(attAttachmentsList.Attachments, true);
            }
		}
	}
}
