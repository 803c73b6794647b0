/*
 * Lets the admin choose who receives the automatic reply: either the original sender or one
 * address typed into a directory-aware editor. Two radio-style checkboxes share one handler. It
 * acts only on the box that became checked, setting SendToOriginalSender and either clearing
 * AdditionalTo or copying the editor text into it. The editor's own change handler keeps
 * AdditionalTo in step while typing. UpdateUI enables the editor only while "This email address"
 * is checked. UIFromConfiguration restores the stored address first and then the choice.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.AutoResponders.Resources;
using Melmeto.Capabilities.MailRules.AutoResponders.Templates;
using Melmeto.Common.UI.Wizard;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.DirectoryServices;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
	/// <summary>
	/// The AutomaticReplyRecipientPage represents the settings relating to the automatic reply 
	/// recipient options.
	/// </summary>
	public partial class AutomaticReplyRecipientPage : PagePanel<Policy>, ICustomWizardPageSize
	{
		/// <summary>
		/// The components
		/// </summary>
		private IContainer components;

		/// <summary>
		/// Initializes a new instance of the <see cref="AutomaticReplyRecipientPage"/> class.
		/// </summary>
		public AutomaticReplyRecipientPage()
		{
		}

		/// <summary>
		/// Handles the CheckedChanged event of the SenderOption control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void SenderOption_CheckedChanged(object sender, EventArgs e)
		{
			Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX cb = (Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX)sender;

			// Unchecking fires the same event for the other box, and that call is ignored, so each
			// switch is handled once by the box that became checked.
			if (cb.Checked)
			{
				// Respond to the option check, since UIFromConfiguration will update all checked controls, causing
				// some false invocations to occur.
				if (cb == cbOriginalSender)
				{
					TypedPanelOwner.SendToOriginalSender = true;
					// The typed text stays in the editor, so choosing "This email address" again
					// copies it back into AdditionalTo.
					TypedPanelOwner.AdditionalTo = String.Empty;
				}
				else
				{
					TypedPanelOwner.SendToOriginalSender = false;
					// Picks up whatever the editor holds at the moment of switching; later typing
					// is stored by the ContentChange handler.
					TypedPanelOwner.AdditionalTo = txtRecipientAddress.Text;
				}

				UpdateUI();
			}
		}

		/// <summary>
		/// Handles the ContentChange event of the txtRecipientAddress control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="args">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void txtRecipientAddress_ContentChange(object sender, EventArgs args)
		{
			Control c = (Control)sender;

			// Writes on every change, whichever checkbox is selected.
			TypedPanelOwner.AdditionalTo = c.Text;
		}

		/// <summary>
		/// Gets the typed configuration.
		/// </summary>
		/// <value>The typed configuration.</value>
		private AutoResponderCapabilityConfiguration TypedConfiguration
		{
			get
			{
				return (AutoResponderCapabilityConfiguration)Owner.Configuration;
			}
		}

		/// <summary>
		/// Gets or sets the typed panel owner.
		/// </summary>
		/// <value>The typed panel owner.</value>
		private AutoReplyRecipientOptions TypedPanelOwner
		{
			get
			{
				return TypedConfiguration.AutoReplyOptions.RecipientOption;
			}
		}

		/// <summary>
		/// Updates the UI.
		/// </summary>
		private void UpdateUI()
		{
			// Called after Initialize and after each checked transition.
			txtRecipientAddress.Enabled = cbThisAddress.Checked;
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		/// <seealso cref="PagePanelBase.Initialize()"/>
		public override void Initialize()
		{
			InitializeComponent();
			base.Initialize();

			// Set once here, whereas AddRecipientsPage sets its filters on every UI refresh.
			txtRecipientAddress.DirectoryEntryResolution.Filter = StandardQueries.MailEnabled;

			UpdateUI();
		}

		#region "Code Dom goes here"

		/// <summary>
		/// Sets the UI from configuration.
		/// </summary>
		/// <param name="hint">The hint.</param>
		/// <seealso cref="PagePanelBase.UIFromConfiguration"/>
		public override void UIFromConfiguration(UpdateHint hint)
		{
			base.UIFromConfiguration(hint);

			// The stored address is loaded first, as checking a box below can run
			// SenderOption_CheckedChanged, which copies the editor text into AdditionalTo.
			txtRecipientAddress.Text = TypedPanelOwner.AdditionalTo;

			if (TypedPanelOwner.SendToOriginalSender == true)
			{
				cbOriginalSender.Checked = true;
			}
			else
			{
				cbThisAddress.Checked = true;
			}
		}

		#endregion

		/// <summary>
		/// Gets the panel owner.
		/// </summary>
		/// <value>The panel owner.</value>
		public override PPEObject PanelOwner
		{
			get
			{
				return TypedPanelOwner;
			}
		}

		/// <summary>
		/// Gets the wizard title.
		/// </summary>
		/// <value>The wizard title.</value>
		public override string WizardTitle
		{
			get { return Strings.wizardTitleAutomaticReplyRecipient; }
		}

		/// <summary>
		/// Gets the wizard description.
		/// </summary>
		/// <value>The wizard description.</value>
		public override string WizardDescription
		{
			get { return Strings.wizardDescriptionAutomaticReplyRecipient; }
		}

		/// <summary>
		/// Gets the size of the custom page.
		/// </summary>
		/// <value>The size of the custom page.</value>
		public Size CustomPageSize
		{
			// Same fixed wizard size as the add-recipients and attachments pages.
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
