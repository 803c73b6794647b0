/*
 * Edits the To, CC and BCC address text held on the original-message recipient options of the
 * policy's auto-responder configuration. UIFromConfiguration gives each of the three editors a
 * mail-enabled directory filter and loads its stored text. Each editor's ContentChange handler
 * then writes its text straight back to the same options object, so edits reach the configuration
 * as they happen rather than in a separate save step. PanelOwner hands that same options object to
 * the wizard framework, and every access re-reads it through the policy's configuration.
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
	/// Wizard page that specifies the addresses to add to the To, CC and BCC lines of the original message.
	/// </summary>
	public partial class AddRecipientsPage : PagePanel<Policy>, ICustomWizardPageSize
	{
		/// <summary>
		/// The components
		/// </summary>
		private IContainer components;

		/// <summary>
		/// Initializes a new instance of the <see cref="AddRecipientsPage"/> class.
		/// </summary>
		public AddRecipientsPage()
		{
		}

		/// <summary>
		/// Handles the ContentChange event of the txtAddTo control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void txtAddTo_ContentChange(object sender, EventArgs e)
		{
			// Stores the editor's current text as it is, including an empty string, with no checks
			// here; the designer wires this handler only to txtAddTo, so the sender is always that
			// editor.
			TypedPanelOwner.To = ((Control)sender).Text;
		}

		/// <summary>
		/// Handles the ContentChange event of the txtAddCC control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void txtAddCC_ContentChange(object sender, EventArgs e)
		{
			// Same pattern as the To handler, wired only to txtAddCC.
			TypedPanelOwner.CC = ((Control)sender).Text;
		}

		/// <summary>
		/// Handles the ContentChange event of the txtAddBCC control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void txtAddBCC_ContentChange(object sender, EventArgs e)
		{
			// Same pattern again, wired only to txtAddBCC.
			TypedPanelOwner.BCC = ((Control)sender).Text;
		}

		/// <summary>
		/// Gets the typed configuration.
		/// </summary>
		/// <value>The typed configuration.</value>
		private AutoResponderCapabilityConfiguration TypedConfiguration
		{
			get 
			{
				// The cast throws InvalidCastException if the policy's configuration is of another
				// type, so this page only works on auto-responder policies.
				return (AutoResponderCapabilityConfiguration)Owner.Configuration;
			}
		}

		/// <summary>
		/// Gets or sets the typed panel owner.
		/// </summary>
		/// <value>The typed panel owner.</value>
		private OriginalMessageRecipientOptions TypedPanelOwner
		{
			get
			{
				// Read afresh on every access rather than cached, so the handlers always write to
				// whatever options object the configuration holds at that moment.
				return TypedConfiguration.OriginalMessageOptions.RecipientOption;
			}
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		/// <seealso cref="PagePanelBase.Initialize()"/>
		public override void Initialize()
		{
			// Controls are created before the base initialization runs, so they exist by the time
			// the base step and later UI refreshes touch them.
			InitializeComponent();
			base.Initialize();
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

			// The filter is set again on every refresh, before the stored text is put into the
			// editor.
			txtAddTo.DirectoryEntryResolution.Filter = StandardQueries.MailEnabled;
			txtAddTo.Text = TypedPanelOwner.To;

			txtAddCC.DirectoryEntryResolution.Filter = StandardQueries.MailEnabled;
			txtAddCC.Text = TypedPanelOwner.CC;

			txtAddBCC.DirectoryEntryResolution.Filter = StandardQueries.MailEnabled;
			txtAddBCC.Text = TypedPanelOwner.BCC;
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
				// Returning the recipient options rather than the policy means the wizard
				// framework treats this object as the one the page edits.
				return TypedPanelOwner;
			}
		}

		/// <summary>
		/// Gets the wizard title.
		/// </summary>
		/// <value>The wizard title.</value>
		public override string WizardTitle
		{
			get { return Strings.wizardTitleAddRecipients; }
		}

		/// <summary>
		/// Gets the wizard description.
		/// </summary>
		/// <value>The wizard description.</value>
		public override string WizardDescription
		{
			get { return Strings.wizardDescriptionAddRecipients; }
		}

		/// <summary>
		/// Gets the size of the custom page.
		/// </summary>
		/// <value>The size of the custom page.</value>
		public Size CustomPageSize
		{
			// Fixed wizard size requested through ICustomWizardPageSize, independent of the 671 by
			// 74 design size of the panel.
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
