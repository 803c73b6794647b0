/*
 * Binds a property page to the disclaimer options held in the policy configuration: it fills the
 * character-set and action drop-downs, maps each option to its control, and copies values in both
 * directions. Initialize must run first, because it builds the controls and their item lists.
 * UIFromConfiguration then selects items by their Tag values, and ConfigurationFromUI reads those
 * Tags back. Change handlers write each edit straight into the options object as it happens. The
 * action and vCard handlers then call UpdateUI, which enables only the editors that the chosen
 * action uses.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;

using Melmeto.Common;
using Melmeto.Common.UI;
using Melmeto.Common.UI.Editors;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;

using Melmeto.Connectors.MailRules.Resources;

namespace Melmeto.Connectors.MailRules.Disclaimers.UI
{
	public partial class DisclaimerOptionsPanel : PagePanel<Policy>
	{
		#region Private properties

		/// <summary>
		/// Typed view of PanelOwner; the `as` cast yields null if the owner is not a
		/// DisclaimerOptions, and every member below then fails on first use.
		/// </summary>
		private DisclaimerOptions DisclaimerOptions
		{
			get { return this.PanelOwner as DisclaimerOptions; }
		}

		#endregion

		#region Constructor

		public DisclaimerOptionsPanel()
			: base()
		{
		}

		#endregion

		#region PagePanel overrides

		public override string TabCaption
		{
			get { return "Disclaimer Options"; }
		}

		public override Icon Icon
		{
			get { return global::Melmeto.Connectors.MailRules.Resources.Icons.DisclaimerOptions; }
		}

		/// <summary>
		/// Reads the options through the owner's configuration, so it requires Owner.Configuration
		/// to be a Configuration instance.
		/// </summary>
		public override Melmeto.PolicyProcessingEngine.PPEObject PanelOwner
		{
			get { return (Owner.Configuration as Configuration).DisclaimerOptions; }
		}

		public override string WizardTitle
		{
			get { return "Disclaimer Options"; }
		}

		public override string WizardDescription
		{
			get { return "Please enter disclaimer options that you would like to be applied to messages"; }
		}

		public override void Initialize()
		{
			// Creates every control and wires the change handlers; the icon, item and map steps
			// below all touch these controls, so this call has to come first.
			this.InitializeComponent();

			// Set the icons
			this.disclaimerOptionsLabel.Image = IconLibrary.ToSmallBitmap(Icons.DisclaimerOptions);
			this.htmlLabel.Image              = IconLibrary.ToSmallBitmap(Icons.HtmlFormat);
			this.textLabel.Image              = IconLibrary.ToSmallBitmap(Icons.PlainText);
			this.messageTypeLabel.Image       = IconLibrary.ToSmallBitmap(Icons.MessageTypeOptions);
			this.normalLabel.Image            = IconLibrary.ToSmallBitmap(Icons.NormalMessage);
			this.encryptedLabel.Image         = IconLibrary.ToSmallBitmap(Icons.EncryptedMessage);
			this.signedLabel.Image            = IconLibrary.ToSmallBitmap(Icons.SignedMessage);

			// Both character-set lists get the same items, so one stored code page selects the
			// same entry in either list.
			this.LoadEncodings(this.htmlCharacterSetComboBox);
			this.LoadEncodings(this.textCharacterSetComboBox);

			// Normal messages get three actions, while encrypted and signed messages get only the
			// two opaque ones, which cannot put a disclaimer into the body.
			this.LoadNormalActions(this.normalMessageActionComboBox);
			this.LoadOpaqueActions(this.encryptedMessageActionComboBox);
			this.LoadOpaqueActions(this.signedMessageActionComboBox);

			// Pairs each DisclaimerOptions property name with the control that edits it.
			this.PropertyControlMap[DisclaimerOptions.PropertyNames.DontAddIfPresent]			    = this.cbDontAddIfPresent;
			this.PropertyControlMap[DisclaimerOptions.PropertyNames.AttachvCard]					  = this.cbAttachvCard;
			this.PropertyControlMap[DisclaimerOptions.PropertyNames.HtmlEncoding] 					= this.htmlCharacterSetComboBox;
			this.PropertyControlMap[DisclaimerOptions.PropertyNames.TextEncoding] 					= this.textCharacterSetComboBox;
			this.PropertyControlMap[DisclaimerOptions.PropertyNames.NormalMessageAction]		= this.normalMessageActionComboBox;
			this.PropertyControlMap[DisclaimerOptions.PropertyNames.NormalMessageMessageText]	= this.normalMessageMessageTextEditor;
			this.PropertyControlMap[DisclaimerOptions.PropertyNames.NormalMessageAttachmentName]	= this.normalMessageAttachmentNameEditor;
			this.PropertyControlMap[DisclaimerOptions.PropertyNames.EncryptedMessageAction]	= this.encryptedMessageActionComboBox;
			this.PropertyControlMap[DisclaimerOptions.PropertyNames.EncryptedMessageMessageText]	= this.encryptedMessageMessageTextEditor;
			this.PropertyControlMap[DisclaimerOptions.PropertyNames.SignedMessageAction]	= this.signedMessageActionComboBox;
			this.PropertyControlMap[DisclaimerOptions.PropertyNames.SignedMessageMessageText]	= this.signedMessageMessageTextEditor;
		}

		/// <summary>
		/// Setting Checked, Text or a selection can raise the wired change handlers, which write
		/// the same value back and, for actions and vCard, refresh enabled state. A value that
		/// matches no list item leaves that list's selection unchanged.
		/// </summary>
		public override void UIFromConfiguration(UpdateHint hint)
		{
			this.cbDontAddIfPresent.Checked            = this.DisclaimerOptions.DontAddIfPresent;
			this.cbAttachvCard.Checked                 = this.DisclaimerOptions.AttachvCard;
			this.SetEncoding(this.htmlCharacterSetComboBox, this.DisclaimerOptions.HtmlEncoding);
			this.SetEncoding(this.textCharacterSetComboBox, this.DisclaimerOptions.TextEncoding);
			this.SetMessageActionValue(this.normalMessageActionComboBox, this.DisclaimerOptions.NormalMessageAction);
			this.normalMessageMessageTextEditor.Text   = this.DisclaimerOptions.NormalMessageMessageText;
			this.normalMessageAttachmentNameEditor.Text= this.DisclaimerOptions.NormalMessageAttachmentName;
			this.SetMessageActionValue(this.encryptedMessageActionComboBox, this.DisclaimerOptions.EncryptedMessageAction);
			this.encryptedMessageMessageTextEditor.Text= this.DisclaimerOptions.EncryptedMessageMessageText;
			this.SetMessageActionValue(this.signedMessageActionComboBox, this.DisclaimerOptions.SignedMessageAction);
			this.signedMessageMessageTextEditor.Text   = this.DisclaimerOptions.SignedMessageMessageText;
		}

		/// <summary>
		/// Each combo must have a selection; with none, SelectedItem is null and reading Tag
		/// throws. The Tags are unboxed back to the same types that LoadEncodings and AddAction
		/// stored: int code pages and MessageAction values.
		/// </summary>
		public override void ConfigurationFromUI()
		{
			this.DisclaimerOptions.DontAddIfPresent             = this.cbDontAddIfPresent.Checked;
			this.DisclaimerOptions.AttachvCard                  = this.cbAttachvCard.Checked;
			this.DisclaimerOptions.HtmlEncoding                 = (int)(this.htmlCharacterSetComboBox.SelectedItem as ComboItem).Tag;
			this.DisclaimerOptions.TextEncoding                 = (int)(this.textCharacterSetComboBox.SelectedItem as ComboItem).Tag;
			this.DisclaimerOptions.NormalMessageAction          = (MessageAction)(this.normalMessageActionComboBox.SelectedItem as ComboItem).Tag;
			this.DisclaimerOptions.NormalMessageMessageText     = this.normalMessageMessageTextEditor.Text;
			this.DisclaimerOptions.NormalMessageAttachmentName  = this.normalMessageAttachmentNameEditor.Text;
			this.DisclaimerOptions.EncryptedMessageAction       = (MessageAction)(this.encryptedMessageActionComboBox.SelectedItem as ComboItem).Tag;
			this.DisclaimerOptions.EncryptedMessageMessageText  = this.encryptedMessageMessageTextEditor.Text;
			this.DisclaimerOptions.SignedMessageAction          = (MessageAction)(this.signedMessageActionComboBox.SelectedItem as ComboItem).Tag;
			this.DisclaimerOptions.SignedMessageMessageText     = this.signedMessageMessageTextEditor.Text;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Builds the list from the code pages the platform reports, keeping only those marked
		/// suitable for mail and news display, with the code page kept in Tag.
		/// </summary>
		private void LoadEncodings(ComboBoxEx combo)
		{
			combo.Items.Clear();

			List<ComboItem> encodings = new List<ComboItem>();

			foreach (EncodingInfo info in Encoding.GetEncodings())
				if (info.GetEncoding().IsMailNewsDisplay)
					encodings.Add(new ComboItem { Text = info.DisplayName, Tag = info.CodePage });

			// Sorts by display name with culture-aware string comparison, so the order follows the
			// names shown and not the code page numbers.
			encodings.Sort(
				delegate(ComboItem f, ComboItem s)
				{
					return f.Text.CompareTo(s.Text);
				}
			);

			encodings.ForEach(delegate(ComboItem i) { combo.Items.Add(i); });

			// Added after sorting, so this entry always sits last. For example, encodings named
			// "B" and "A" give the order A, B, Do Not Change.
			AppendDoNotChangeItem(combo);
		}

		private static void AppendDoNotChangeItem(ComboBoxEx combo)
		{
			// Tag 0 is the stored value that selects this entry in SetEncoding.
			combo.Items.Add(new ComboItem() { Text = "Do Not Change", Tag = 0 });
		}

		/// <summary>
		/// Linear scan that stops at the first item whose Tag equals the value. With no match, the
		/// method returns without changing the selection.
		/// </summary>
		private void SetEncoding(ComboBoxEx combo, int value)
		{
			foreach (ComboItem item in combo.Items)
			{
				if ((int)item.Tag == value)
				{
					combo.SelectedItem = item;
					return;
				}
			}
		}

		private void LoadNormalActions(ComboBoxEx combo)
		{
			combo.Items.Clear();

			// Add messages action
			this.AddAction(combo, MessageAction.AddDisclaimer);
			this.AddAction(combo, MessageAction.AddDisclaimerAsAttachment);
			this.AddAction(combo, MessageAction.AddOriginalMessageAsAttachment);
		}

		private void LoadOpaqueActions(ComboBoxEx combo)
		{
			combo.Items.Clear();

			// Add messages action
			this.AddAction(combo, MessageAction.DoNotDisclaim);
			this.AddAction(combo, MessageAction.AddOriginalMessageAsAttachment);
		}

		/// <summary>
		/// Text comes from the enum member's description attribute, while Tag keeps the enum value
		/// itself, so handlers can cast it straight back to MessageAction.
		/// </summary>
		private void AddAction(ComboBoxEx combo, Enum value)
		{
			combo.Items.Add(new ComboItem { Text = EnumDescriptionAttribute.GetDescription(value), Tag = value });
		}

		/// <summary>
		/// Compares by value with Equals, so a boxed Tag matches the same MessageAction member. An
		/// action that is absent from this list, such as AddDisclaimer on the opaque lists, selects
		/// nothing.
		/// </summary>
		private void SetMessageActionValue(ComboBoxEx combo, MessageAction value)
		{
			foreach (ComboItem item in combo.Items)
			{
				if (((MessageAction)item.Tag).Equals(value))
				{
					combo.SelectedItem = item;
					return;
				}
			}
		}

		/// <summary>
		/// Reads the stored options rather than the combos, so each handler must save its value
		/// before calling this. For example, normal action AddDisclaimer disables both normal
		/// editors, while AddDisclaimerAsAttachment enables only the attachment name box.
		/// </summary>
		private void UpdateUI()
		{
			this.normalMessageAttachmentNameEditor.Enabled = (this.DisclaimerOptions.NormalMessageAction == MessageAction.AddDisclaimerAsAttachment);
			this.normalMessageMessageTextEditor.Enabled = (this.DisclaimerOptions.NormalMessageAction == MessageAction.AddOriginalMessageAsAttachment);
			this.encryptedMessageMessageTextEditor.Enabled = (this.DisclaimerOptions.EncryptedMessageAction == MessageAction.AddOriginalMessageAsAttachment);
			this.signedMessageMessageTextEditor.Enabled = (this.DisclaimerOptions.SignedMessageAction == MessageAction.AddOriginalMessageAsAttachment);
			this.llCustomizevCard.Enabled = this.DisclaimerOptions.AttachvCard;
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// Unlike the action handlers, the character-set handlers do not call UpdateUI, because no
		/// control's enabled state depends on an encoding.
		/// </summary>
		private void htmlCharacterSetComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.DisclaimerOptions.HtmlEncoding = (int)(this.htmlCharacterSetComboBox.SelectedItem as ComboItem).Tag;
		}

		private void textCharacterSetComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.DisclaimerOptions.TextEncoding = (int)(this.textCharacterSetComboBox.SelectedItem as ComboItem).Tag;
		}

		/// <summary>
		/// Stores first and refreshes second; reversing the order would make UpdateUI read the
		/// previous action.
		/// </summary>
		private void normalMessageActionComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.DisclaimerOptions.NormalMessageAction = (MessageAction)(this.normalMessageActionComboBox.SelectedItem as ComboItem).Tag;
			this.UpdateUI();
		}

		/// <summary>
		/// The designer wires this to SelectedValueChanged rather than SelectedIndexChanged, yet it
		/// reads SelectedItem in the same way.
		/// </summary>
		private void encryptedMessageActionComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.DisclaimerOptions.EncryptedMessageAction = (MessageAction)(this.encryptedMessageActionComboBox.SelectedItem as ComboItem).Tag;
			this.UpdateUI();
		}

		private void signedMessageActionComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.DisclaimerOptions.SignedMessageAction = (MessageAction)(this.signedMessageActionComboBox.SelectedItem as ComboItem).Tag;
			this.UpdateUI();
		}

		/// <summary>
		/// Each text handler copies the text on every keystroke, so the options object always holds
		/// the current editor contents.
		/// </summary>
		private void normalMessageMessageTextEditor_TextChanged(object sender, EventArgs e)
		{
			this.DisclaimerOptions.NormalMessageMessageText = this.normalMessageMessageTextEditor.Text;
		}

		private void normalMessageAttachmentNameEditor_TextChanged(object sender, EventArgs e)
		{
			this.DisclaimerOptions.NormalMessageAttachmentName = this.normalMessageAttachmentNameEditor.Text;
		}

		private void encryptedMessageMessageTextEditor_TextChanged(object sender, EventArgs e)
		{
			this.DisclaimerOptions.EncryptedMessageMessageText = this.encryptedMessageMessageTextEditor.Text;
		}

		private void signedMessageMessageText_TextChanged(object sender, EventArgs e)
		{
			this.DisclaimerOptions.SignedMessageMessageText = this.signedMessageMessageTextEditor.Text;
		}

		private void cbDontAddIfPresent_CheckedChanged(object sender, EventArgs e)
		{
			this.DisclaimerOptions.DontAddIfPresent = this.cbDontAddIfPresent.Checked;
		}

		/// <summary>
		/// Enables or disables the Customize link through UpdateUI, so the vCard can be edited only
		/// while attaching it is switched on.
		/// </summary>
		private void cbAttachvCard_CheckedChanged(object sender, EventArgs e)
		{
			this.DisclaimerOptions.AttachvCard = (sender as CheckBoxX).Checked;
			this.UpdateUI();
		}

		private void llCustomizevCard_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Opens a property grid on the vCard definition held by the options. The using block
			// disposes the dialog when it closes.
			using (PropertiesDialog dialog = new PropertiesDialog
					 {
						 SelectedObject = this.DisclaimerOptions.vCardDefinition,
						 Text = Strings.captionvCardProperties
					 })
			{
				// Only an OK result marks the options as modified; closing the dialog any other
				// way leaves the flag as it was.
				if (dialog.ShowDialog(this) == DialogResult.OK)
					DisclaimerOptions.Modified = true;
			}
		}

		#endregion
	}
}
