/*
 * Manages the list of extra files attached to automatic replies, stored on the content options of
 * the auto-reply settings. Add opens a multi-select file dialog and wraps each chosen path in a
 * new PPEFileHolder. That same holder object goes both into the configuration's
 * AdditionalAttachments and into the list box, so Remove can drop one reference from both. The
 * AttachAdditionalAttachments flag is set whenever files are added and cleared once the list
 * becomes empty. UpdateUI only enables Remove while a list item is selected.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.AutoResponders.Resources;
using Melmeto.Common.UI.Wizard;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
	/// <summary>
	/// The AutomaticReplyAttachmentsPage represents the settings relating to the additional 
	/// attachments that are added to automatic replies.
	/// </summary>
	public partial class AutomaticReplyAttachmentsPage : PagePanel<Policy>, ICustomWizardPageSize
	{
		/// <summary>
		/// The components
		/// </summary>
		private IContainer components;

		/// <summary>
		/// Initializes a new instance of the <see cref="AutomaticReplyAttachmentsPage"/> class.
		/// </summary>
		public AutomaticReplyAttachmentsPage()
		{
		}

		/// <summary>
		/// Handles the Click event of the btnAddAttachment control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnAddAttachment_Click(object sender, EventArgs e)
		{
			//Files to add to the attachment collection
			string[] attachmentsToAdd = ShowAttachmentsDialog();

			// A null result means the dialog was cancelled; nothing changes then, though UpdateUI
			// still runs.
			if (null != attachmentsToAdd)
			{
				//Set this to true so the rule processor knows to use these attachments
				TypedPanelOwner.AttachAdditionalAttachments = true;
				
				//Files are here, so add them all to the file holder property
				foreach (string file in attachmentsToAdd)
				{
					// Each holder gets a new GUID string as its identifier, so choosing the same
					// path twice adds two separate entries.
					PPEFileHolder fileHolder = new PPEFileHolder(Guid.NewGuid().ToString(), file);
					TypedPanelOwner.AdditionalAttachments.Add(fileHolder);
					lstAttachments.Items.Add(fileHolder);
				}
			}

			// Adding items does not change the selection, so Remove keeps its current enabled
			// state.
			UpdateUI();
		}

		/// <summary>
		/// Handles the Click event of the btnRemove control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnRemove_Click(object sender, EventArgs e)
		{
			// The as-cast yields null when nothing is selected, which turns the click into a
			// no-op.
			PPEFileHolder file = lstAttachments.SelectedItem as PPEFileHolder;

			if (null != file)
			{
				lstAttachments.Items.Remove(file);

				// Removes by reference, which works because the list item and the configuration
				// entry are the same object.
				TypedPanelOwner.AdditionalAttachments.Remove(file);

				// The flag is cleared only when the list is empty, which assumes the list box and
				// AdditionalAttachments hold the same items. For example, after adding two files
				// and removing one, the flag stays true.
				if (lstAttachments.Items.Count == 0)
				{
					TypedPanelOwner.AttachAdditionalAttachments = false;
				}
			}
		}

		/// <summary>
		/// Handles the SelectedIndexChanged event of the lstAttachments control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void lstAttachments_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		/// <summary>
		/// Shows the attachments dialog.
		/// </summary>
		/// <returns>String array of all the attachements to add (if resources added).</returns>
		private string[] ShowAttachmentsDialog()
		{
			string[] attachments = null;

			// Modal to this page; Multiselect is enabled in the designer, so FileNames holds every
			// chosen path.
			if (ofdAttachments.ShowDialog(this) == DialogResult.OK)
			{
				attachments = ofdAttachments.FileNames;
			}

			return attachments;
		}

		/// <summary>
		/// Updates the UI.
		/// </summary>
		private void UpdateUI()
		{
			// Also runs after Add, and again whenever a removal changes the selection.
			btnRemove.Enabled = (lstAttachments.SelectedItem != null);
		}

		/// <summary>
		/// Gets the typed configuration.
		/// </summary>
		/// <value>The typed configuration.</value>
		private AutoResponderCapabilityConfiguration TypedConfiguration
		{
			get
			{
				return (AutoResponderCapabilityConfiguration)base.Owner.Configuration;
			}
		}

		/// <summary>
		/// Gets or sets the typed panel owner.
		/// </summary>
		/// <value>The typed panel owner.</value>
		private AutoReplyContentOptions TypedPanelOwner
		{
			get
			{
				// Returns the content options, not the recipient options, so the attachments live
				// with the reply content settings.
				return TypedConfiguration.AutoReplyOptions.ContentOption;
			}
		}

                /// <summary>
		/// Gets the panel owner.
		/// </summary>
		/// <value>The panel owner.</value>
		/// <seealso cref="IPageTraversable.PanelOwner"/>
		public override PPEObject PanelOwner
                {
                    get
                    {
                        return TypedPanelOwner;
                    }
                }

		/// <summary>
		/// Gets the wizard description.
		/// </summary>
		/// <value>The wizard description.</value>
		/// <seealso cref="IPageTraversable.WizardDescription"/>
		public override string WizardDescription
		{
			get { return Strings.wizardDescriptionAutomaticReplyAttachments; }
		}

		/// <summary>
		/// Gets the wizard title.
		/// </summary>
		/// <value>The wizard title.</value>
		/// <seealso cref="IPageTraversable.WizardTitle"/>
		public override string WizardTitle
		{
			get { return Strings.wizardTitleAutomaticReplyAttachments; }
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		/// <seealso cref="IPageTraversable.Initialize()"/>
		public override void Initialize()
		{
			// Unlike the other pages, the base initialization runs before the controls are
			// created.
			base.Initialize();
			InitializeComponent();
		}

		/// <summary>
		/// Sets the UI from configuration.
		/// </summary>
		/// <param name="hint">The hint.</param>
		/// <seealso cref="IPageTraversable.UIFromConfiguration()"/>
		public override void UIFromConfiguration(UpdateHint hint)
		{
			base.UIFromConfiguration(hint);

			// Shows the configuration's own holder objects, using the AttachmentPath display
			// member set in the designer. The AttachAdditionalAttachments flag is left unchanged
			// here.
			foreach (PPEFileHolder file in TypedPanelOwner.AdditionalAttachments)
			{
				lstAttachments.Items.Add(file);
			}

			UpdateUI();
		}

		/// <summary>
		/// Gets the size of the custom page.
		/// </summary>
		/// <value>The size of the custom page.</value>
		public Size CustomPageSize
		{
			get { return new Size(640, 480); }
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
