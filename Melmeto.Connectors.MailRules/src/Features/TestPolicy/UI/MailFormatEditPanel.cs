/*
 * Edits a test mail message held on an IMessageProperties object, which is the feature
 * configuration's input instance. Control change handlers write each edit straight to that object,
 * and UIFromConfiguration loads the object's values back into the controls. During that load,
 * m_Initializing is set and the address and attachment handlers are unhooked, so the reload is not
 * copied back. Initialize must run first: it builds the controls, hooks the handlers, creates the
 * actions, binds the Run Test button and fills the format combo. LoadUI later passes the snap-in,
 * found from the containing view on first use, to the actions; dialogs go through that snap-in's
 * console when there is one.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.DirectoryServices;
using System.Collections.Generic;
using System.ComponentModel;
using Melmeto.Common.UI;
using Melmeto.Common.UI.Editors;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Common.Extensions;
using Melmeto.Messaging;
using Melmeto.Messaging.UI;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.DirectoryServices;
using Melmeto.ManagementConsole.Advanced;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.DirectoryServices.UI;
using Melmeto.Connectors.MailRules.Features.TestPolicy.UI.Actions;
using Melmeto.Messaging.Transport;
using Melmeto.Common;
using Action = Melmeto.Console.Elements.Action;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI
{
	/// <summary>
	/// A console page panel for a Feature, whose edited data is the configuration input instance
	/// exposed as TypedPanelOwner.
	/// </summary>
	public class MailFormatEditPanel
		: Console.Elements.PagePanel<Feature> 
	{
		// These resources are defined in the feature definition element (FeatureTypeCatalog.xml file) in the MailRules root
		private const string resourceTabCaption = "TestTabCaption";
		private const string resourceTabIcon = "TestTabIcon";
	
		#region Fields
		// User Experience Fields
		private Console.Elements.FeatureAction m_TestPolicy;
      /// <summary>
      /// True only while mepEditor_SelectedFormatChanged is writing format and text to the owner;
      /// while it is set, UIFromConfiguration leaves the editor and the format combo untouched.
      /// </summary>
      private bool m_FormatChanging;
      /// <summary>
      /// True while Initialize or UIFromConfiguration fill controls from code; the format, combo
      /// and attachment handlers check it and ignore those changes.
      /// </summary>
      private bool m_Initializing;
		#endregion
		
		#region Events, delegates & event handlers

		void mepEditor_ShowOptionsExecuted(object sender, EventArgs e)
      {
         ShowMailOptions();
      }

		/// <summary>
		/// Has no m_Initializing check, so whenever the editor raises this event its text is copied
		/// to BodyText, including during a reload.
		/// </summary>
		void mepEditor_ContentTextChanged(object sender, EventArgs e)
      {
         TypedPanelOwner.BodyText = ((MultiEditorPanel)sender).ContentText;
      }

		void txtSubject_TextChanged(object sender, EventArgs e)
      {
         TypedPanelOwner.Subject = txtSubject.Text;
      }

      /// <summary>
      /// The try/finally clears m_FormatChanging even if a property setter throws. The format is
      /// written before the text, so the text is stored after the owner already holds the new
      /// format.
      /// </summary>
      void mepEditor_SelectedFormatChanged(object sender, EventArgs e)
      {
         if (!m_Initializing)
         {
            //Control focus causes selection changed event to fire, need to suppress this when coming from the UI
            m_FormatChanging = true;
            try
            {
               MultiEditorPanel mep = (MultiEditorPanel)sender;
               TypedPanelOwner.BodyFormat = mep.SelectedFormat;
               TypedPanelOwner.BodyText = mep.ContentText;
            }
            finally
            {
               m_FormatChanging = false;
            }
         }
      }

		/// <summary>
		/// The combo item's Tag holds the BodyFormat set in Initialize. Setting the editor's format
		/// can raise SelectedFormatChanged, which then writes the format to the owner.
		/// </summary>
		void cbBodyFormat_SelectedIndexChanged(object sender, EventArgs e)
      {
         if (!m_Initializing)
         {
			   mepEditor.SelectedFormat = (BodyFormat)((ComboItem)cbBodyFormat.SelectedItem).Tag;
            //Only focus if we can, else below may not display correctly if a different panel is displayed
            if (mepEditor.CanFocus)
            {
               mepEditor.Focus();
            }
         }
      }

		void smtpFrom_Changed(object sender, EventArgs e)
		{
			TypedPanelOwner.From = smtpFrom.Text;
		}

		void smtpTo_Changed(object sender, EventArgs e)
		{
			TypedPanelOwner.To = smtpTo.Text;
		}

		void smtpCC_Changed(object sender, EventArgs e)
		{
			TypedPanelOwner.CC = smtpCC.Text;
		}

		void smtpBCC_Changed(object sender, EventArgs e)
		{
			TypedPanelOwner.BCC = smtpBCC.Text;
		}

		/// <summary>
		/// ShowAttachmentsDialog returns null on cancel, so nothing is added. AddRange raises
		/// ListChanged, and the handler below copies the new files to the owner.
		/// </summary>
		void btnAttachmentsList_Click(object sender, EventArgs e)
		{
			String[] attachments = ShowAttachmentsDialog();
			if ((attachments != null) && (attachments.Length > 0))
			{
				attAttachmentsList.Attachments.AddRange(attachments);
			}
		}

		/// <summary>
		/// Keeps the owner's attachment list the same as the editor's list, using indexes only, so
		/// both lists must stay in the same order. Example move from 0 to 2 with [a,b,c]: the
		/// editor now holds [b,c,a], so a is read at index 2; the owner removes index 0 to get
		/// [b,c], then inserts a at 2 to get [b,c,a]. Other change types, such as ItemChanged, are
		/// ignored, and Reset rebuilds the owner's list from the whole editor list.
		/// </summary>
		void Attachments_ListChanged(object sender, ListChangedEventArgs e)
		{
			if (!m_Initializing)
			{
				AttachmentsCollection attachments = (AttachmentsCollection)sender;
				switch (e.ListChangedType)
				{
					case ListChangedType.ItemAdded :
						TypedPanelOwner.Attachments.Add(attachments[e.NewIndex]);
						break;
					case ListChangedType.ItemDeleted :
						TypedPanelOwner.Attachments.RemoveAt(e.NewIndex);
						break;
					case ListChangedType.ItemMoved :
						string movedAttachment = attachments[e.NewIndex];
						TypedPanelOwner.Attachments.RemoveAt(e.OldIndex);
						TypedPanelOwner.Attachments.Insert(e.NewIndex, movedAttachment);
						break;
					case ListChangedType.Reset :
						TypedPanelOwner.Attachments.Clear();
						TypedPanelOwner.Attachments.AddRange(attachments);
						break;
				}
			}
		}

		/// <summary>
		/// Opens the attachment path through the shell. Only Win32Exception is caught and turned
		/// into a warning box; any other exception propagates.
		/// </summary>
		void attAttachmentsList_AttachmentDoubleClick(object sender, AttachmentEventArgs e)
		{
			try
			{
				 ProcessStartInfo psi = new ProcessStartInfo(e.Attachment) { UseShellExecute = true };
                           Process.Start(psi);
			}
			catch (Win32Exception)
			{ // No associated application with file
				MessageBoxParameters mbp = new MessageBoxParameters();
				mbp.Buttons = MessageBoxButtons.OK;
				mbp.Text = String.Format(Strings.messageErrorLaunchFile, e.Attachment);
				mbp.Icon = MessageBoxIcon.Warning;
				if (SnapIn != null)
					SnapIn.Console.ShowDialog(mbp);
				else
					MessageBox.Show(mbp.Text, Application.ProductName, mbp.Buttons, mbp.Icon);
			}
		}

		/// <summary>
		/// From is single-select, so a picked address replaces the text. The To, Cc and Bcc buttons
		/// allow several picks and append them.
		/// </summary>
		void fromBrowseButton_Click(object sender, EventArgs e)
		{
			BrowseForPeople(this.smtpFrom, false);
		}

		void toBrowseButton_Click(object sender, EventArgs e)
		{
			BrowseForPeople(this.smtpTo, true);
		}

		void ccBrowseButton_Click(object sender, EventArgs e)
		{
			BrowseForPeople(this.smtpCC, true);
		}

		void bccBrowseButton_Click(object sender, EventArgs e)
		{
			BrowseForPeople(this.smtpBCC, true);
		}
		#endregion

		#region RF Events / Components
		private System.ComponentModel.IContainer components;
		private Melmeto.Common.UI.DotNetBar.ButtonX btnTestSend;
		private Melmeto.Common.UI.DotNetBar.LabelX lblSubject;
		private Melmeto.Common.UI.Editors.MultiEditorPanel mepEditor;
		private Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx cbBodyFormat;
		private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX smtpFrom;
		private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX smtpTo;
		private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX smtpCC;
		private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX smtpBCC;
		private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX txtSubject;
		private Melmeto.Common.UI.DotNetBar.LabelX lblAttachments;
		private System.Windows.Forms.OpenFileDialog ofdAttachments;
		private Melmeto.Common.UI.DotNetBar.PanelEx pnlAttachments;
		private Melmeto.Common.UI.DotNetBar.ButtonX btnAttachmentsList;
		private Melmeto.Messaging.UI.AttachmentsListEditor attAttachmentsList;
		private Melmeto.Common.UI.DotNetBar.ButtonX fromBrowseButton;
		private Melmeto.Common.UI.DotNetBar.ButtonX toBrowseButton;
		private Melmeto.Common.UI.DotNetBar.ButtonX bccBrowseButton;
		private Melmeto.Common.UI.DotNetBar.ButtonX ccBrowseButton;
		#endregion

		#region General Methods / Private Methods
		/// <summary>
		/// Must run after InitActions, because the Run Test command wraps m_TestPolicy and would
		/// get null otherwise. Ctrl+Enter is added as a shortcut for that button.
		/// </summary>
		private void InitCtls()
		{
			btnTestSend.Image = Resources.Icons.Mail.ToLargeBitmap();
			btnTestSend.Command = new ActionCommand(m_TestPolicy);
			btnAttachmentsList.Renderer = new EllipsisButtonRenderer();
			btnAttachmentsList.RenderMode = Melmeto.Common.UI.DotNetBar.eRenderMode.Custom;
			this.btnTestSend.Shortcuts.Add((Melmeto.Common.UI.DotNetBar.eShortcut)(Keys.Control | Keys.Enter));
		}
		
		/// <summary>
		/// The test action is kept in m_TestPolicy and is not added to Actions, so LoadUI sets its
		/// SnapIn on its own. Actions gets, in order: a separator, load, save, a separator, reset.
		/// </summary>
		private void InitActions()
		{
			m_TestPolicy = new TestPolicyAction(this.Owner, this.TypedPanelOwner);

			this.Actions.Add( new ActionSeparator( ConsoleActionType.View ) );

			this.Actions.Add( new LoadMessageAction( this.Owner ) );
			this.Actions.Add( new SaveMessageAction( this.Owner ) );
			
			this.Actions.Add( new ActionSeparator( ConsoleActionType.View ) );

			this.Actions.Add( new ResetTestPolicyAction( this.Owner ) );

		}
		#endregion

		#region Message options dialog

      /// <summary>
      /// The form edits copies of the options; ApplyMessageOptions writes them back only on OK, so
      /// Cancel leaves the owner unchanged.
      /// </summary>
      void ShowMailOptions()
      {
         IMessageProperties mp = TypedPanelOwner;
         using (MessageOptionsForm form = CreateMessageOptionsForm(mp))
         {
            if (SnapIn != null
               ? SnapIn.Console.ShowDialog(form) == DialogResult.OK
               : form.ShowDialog(this) == DialogResult.OK
               )
            {
               ApplyMessageOptions(form, mp);
            }
         }
      }

      /// <summary>
      /// The security flags go into a new MessageSecuritySettings object, so changes made on the
      /// form do not reach the owner's settings until they are applied.
      /// </summary>
      private static MessageOptionsForm CreateMessageOptionsForm(IMessageProperties properties)
      {
         MessageOptionsForm form = new MessageOptionsForm();

         //Create copy so that changes are not persisted if cancelled
         IMessageSecurityProperties securitySettings = properties.SecuritySettings;
         form.SecuritySettings = new MessageSecuritySettings
         {
            DigitalSignature = securitySettings.DigitalSignature,
            EncryptMessageContents = securitySettings.EncryptMessageContents
         };

         form.RepliesSentTo = properties.RepliesSentTo;
         form.SendDate = properties.SendDate;
         form.Headers.AddRange(properties.Headers);
			
			return form;
      }

      /// <summary>
      /// Writes into the owner's existing security settings object and header list instead of
      /// replacing them, so other holders of those references see the new values. The headers are
      /// cleared and then refilled in the form's order.
      /// </summary>
      private static void ApplyMessageOptions(MessageOptionsForm form, IMessageProperties properties)
      {
         IMessageSecurityProperties securitySettings = properties.SecuritySettings;
         securitySettings.DigitalSignature = form.SecuritySettings.DigitalSignature;
         securitySettings.EncryptMessageContents = form.SecuritySettings.EncryptMessageContents;

         properties.RepliesSentTo = form.RepliesSentTo;
         properties.SendDate = form.SendDate;
         IList<MessageHeader> headers = properties.Headers;
         headers.Clear();
         headers.AddRange(form.Headers);
      }

		private static void UpdateSmtpAddress(TextBox control, string initialAddress)
		{
			control.Text = initialAddress;
		}

		/// <summary>
		/// Follows normal delegate rules: each hook adds one subscription and each unhook removes
		/// one. Initialize hooks once, and UIFromConfiguration pairs each unhook with a re-hook in
		/// a finally block.
		/// </summary>
		private static void HookSmtpAddressEvents(TextBoxX control, bool hookEvents, EventHandler textChanged)
		{
			if (hookEvents)
				control.TextChanged += textChanged;
			else
				control.TextChanged -= textChanged;
		}

		private void HookSmtpAddressControls(bool hookEvents)
		{
			HookSmtpAddressEvents(smtpFrom, hookEvents, smtpFrom_Changed);
			HookSmtpAddressEvents(smtpTo, hookEvents, smtpTo_Changed);
			HookSmtpAddressEvents(smtpCC, hookEvents, smtpCC_Changed);
			HookSmtpAddressEvents(smtpBCC, hookEvents, smtpBCC_Changed);
		}

		private void HookAttachments(AttachmentsListEditor attachmentEditor, bool hookEvents)
		{
			if (hookEvents)
				attachmentEditor.Attachments.ListChanged += Attachments_ListChanged;
			else
				attachmentEditor.Attachments.ListChanged -= Attachments_ListChanged;
		}

		/// <summary>
		/// Unhooks the address and attachment handlers when disposing, before the components are
		/// released.
		/// </summary>
		private void DisposeControl(bool disposing)
		{
			if (disposing)
			{
				HookSmtpAddressControls(false);
				HookAttachments(attAttachmentsList, false);
			}
		}

		/// <summary>
		/// Returns null if the dialog is cancelled; otherwise returns every selected path, since
		/// the dialog allows several selections.
		/// </summary>
		private string[] ShowAttachmentsDialog()
		{
			String[] attachments = null;
			if (ofdAttachments.ShowDialog(this) == DialogResult.OK)
			{
				attachments = ofdAttachments.FileNames;
			}
			return attachments;
		}
		#endregion

		#region Directory Access Methods
		/// <summary>
		/// Lets the user pick mail-enabled directory entries, starting at the last used searchRoot,
		/// and writes their mail addresses into the editor as "addr; ". An entry is skipped, and
		/// the loop stops, when length + mail + 2 reaches MaxLength. Example: with MaxLength 4096
		/// and 4080 characters of text, a 14-character address gives 4080+14+2=4096, which is not
		/// below 4096, so it and every later pick are dropped.
		/// </summary>
		void BrowseForPeople(TextBox editor, bool multiSelect)
		{
			using (DirectoryEntryPickerForm picker = new DirectoryEntryPickerForm())
			{
				picker.PickerPanel.DirectoryEntryPicker.MultiSelect = multiSelect;
				picker.PickerPanel.DirectoryEntryPicker.Filter = StandardQueries.MailEnabled;
				picker.PickerPanel.DirectoryEntryPicker.RequiredProperties = LocalDirectoryEntryPresentation.RequiredProperties;
				picker.PickerPanel.DirectoryEntryPicker.SearchRoot = searchRoot;

				if (picker.ShowDialog() == DialogResult.OK)
				{
					searchRoot = picker.PickerPanel.DirectoryEntryPicker.SearchRoot;
					// Clears the text only for single-select and only when something was picked,
					// so OK with no selection keeps the current address.
					if (!multiSelect && picker.SelectedItems.Count > 0)
						editor.Text = string.Empty;

					StringBuilder str = new StringBuilder(editor.Text);
					foreach (LocalDirectoryEntry item in picker.SelectedItems)
					{
						if (str.Length + item.Mail.Length + 2 >= editor.MaxLength)
							break;

						str.Append(String.Format("{0}; ", item.Mail));
					}
					editor.Text = str.ToString();
				}
			}
		}

		/// <summary>
		/// One search root shared by all four browse buttons for this panel instance; it is updated
		/// after each picker OK.
		/// </summary>
		private LocalDirectoryEntry searchRoot = null;
		#endregion

		private MMCSnapIn m_SnapIn = null;

		/// <summary>
		/// Looks up the snap-in lazily and caches it once found. While no containing view exists,
		/// the result is null, and each access tries again.
		/// </summary>
		private MMCSnapIn SnapIn {
			get { return m_SnapIn ?? (m_SnapIn = GetSnapIn()); }
		}

		private MMCSnapIn GetSnapIn()
		{
			MMCSnapIn result = null;

			//Get the view and snapIn associated with the current PagePanel
			ManagementConsole.View view = this.GetContainingView();

			//If we can get the view, get the snapIn from it.
			if (view != null)
			{
				result = (MMCSnapIn)view.SnapIn;
			}
			return result;
		}

		#region IMailFormatEditPanel Members

		/// <summary>
		/// The "as" cast yields null if the input instance does not implement IMessageProperties,
		/// and callers here use the result without a check, so the instance must implement it.
		/// </summary>
		private IMessageProperties TypedPanelOwner
		{
			get { return PanelOwner as IMessageProperties; }
		}
	
		public override string TabCaption
		{
			get
			{
				// This retrieves the localized resource for the tabCaption from the 
				// FeatureTypeCatalog.xml file. Currently only English is supported, but the use of the 
				// resource makes it easier to localize if opportunity arises.
				return (String)this.Owner.Configuration.Resources[resourceTabCaption];
			}
		}

		public override Icon Icon
		{
			get
			{
				// This retrieves the localized resource for the tab icon from the 
				// FeatureTypeCatalog.xml file. Currently only English is supported, but the use of the 
				// resource makes it easier to localize if opportunity arises.
				return (Icon)this.Owner.Configuration.Resources[resourceTabIcon];
			}
		}

		/// <summary>
		/// The edited object is the configuration's input instance, read fresh on each access.
		/// </summary>
		public override PPEObject PanelOwner
		{
			get
			{
				return Owner.Configuration.Input.Instance;
			}
		}

		/// <summary>
		/// m_Initializing stays set for the whole setup, so setting SelectedIndex to 0 (Plain) does
		/// not push a format to the owner or move focus.
		/// </summary>
		public override void Initialize()
		{
         m_Initializing = true;
         try
         {
            InitializeComponent();

            // A lot of events need to be "switched off" to prevent excessive event handling. The Initializing method allows for the restricted loading of values where
            // the events are not being used.
            HookSmtpAddressControls(true);
            HookAttachments(attAttachmentsList, true);

            // Initialise all actions for the test policy tab - sole responsibility of this panel.
            InitActions();
                              InitCtls();

            // Registers which control stands for each message property name in the base class's
            // map; Attachments maps to the surrounding panel, not to the list editor.
            PropertyControlMap.Add(MessageProperties.PropertyNames.From, smtpFrom);
            PropertyControlMap.Add(MessageProperties.PropertyNames.To, smtpTo);
            PropertyControlMap.Add(MessageProperties.PropertyNames.CC, smtpCC);
            PropertyControlMap.Add(MessageProperties.PropertyNames.BCC, smtpBCC);
            PropertyControlMap.Add(MessageProperties.PropertyNames.BodyFormat, mepEditor);
            PropertyControlMap.Add(MessageProperties.PropertyNames.Attachments, pnlAttachments);

            cbBodyFormat.Items.Add(new ComboItem { Text = BodyFormat.Plain.GetDescription(), Tag = BodyFormat.Plain });
            cbBodyFormat.Items.Add(new ComboItem { Text = BodyFormat.HTML.GetDescription(), Tag = BodyFormat.HTML });
            cbBodyFormat.Items.Add(new ComboItem { Text = BodyFormat.Rtf.GetDescription(), Tag = BodyFormat.Rtf });
            cbBodyFormat.SelectedIndex = 0;
         }
         finally
         {
            m_Initializing = false;
         }
		}

		/// <summary>
		/// Loads the owner's values into the controls. Format and body are skipped while
		/// m_FormatChanging is set. Address and attachment handlers are unhooked during their
		/// updates, so the reload is not written back.
		/// </summary>
		public override void UIFromConfiguration(UpdateHint hint)
		{
         /* Returns data to UI data elements. This is the point at which anything that has been changed that should be 
          * reflected in the UI through binding is actually updated. I.e. - any changes to the communication elements in the
          * panel. This method is also what binds the from address, to address and other data. */
         m_Initializing = true;
         try
         {
            IMessageProperties typedOwner = TypedPanelOwner;
            if (!m_FormatChanging)
            {
               //Only update format and body if we have changed them in code.
               BodyFormat bodyFormat = typedOwner.BodyFormat;
               // NoChange has no combo entry, so it is shown as Plain. The owner's value itself is
               // not changed here.
               if (bodyFormat == BodyFormat.NoChange)
                  bodyFormat = BodyFormat.Plain;
               mepEditor.SelectedFormat = bodyFormat;
               mepEditor.ContentText = typedOwner.BodyText;

               // Selects the combo item whose Tag matches the format; if none matches, the combo
               // keeps its current selection.
               foreach (ComboItem i in cbBodyFormat.Items)
               {
                  if ((BodyFormat)i.Tag == bodyFormat)
                  {
                     cbBodyFormat.SelectedItem = i;
                     break;
                  }
               }
            }

            HookSmtpAddressControls(false);
            try
            {
               UpdateSmtpAddress(smtpFrom, typedOwner.From);
               UpdateSmtpAddress(smtpTo, typedOwner.To);
               UpdateSmtpAddress(smtpCC, typedOwner.CC);
               UpdateSmtpAddress(smtpBCC, typedOwner.BCC);
            }
            finally
            {
               HookSmtpAddressControls(true);
            }

            // The subject handler stays hooked, so this assignment can write the same text back to
            // the owner's Subject.
            txtSubject.Text = typedOwner.Subject;

            HookAttachments(attAttachmentsList, false);
            try
            {
               // BeginUpdate groups the clear and refill into one update; the ListChanged handler
               // is unhooked anyway, so the owner's list is read but not changed.
               using (attAttachmentsList.Attachments.BeginUpdate())
               {
                  attAttachmentsList.Attachments.Clear();
                  attAttachmentsList.Attachments.AddRange(TypedPanelOwner.Attachments);
               }
            }
            finally
            {
               HookAttachments(attAttachmentsList, true);
            }
         }
         finally
         {
            m_Initializing = false;
         }
		}

		/// <summary>
		/// Only the body format is copied here; the other fields reach the owner through the change
		/// handlers as the user edits.
		/// </summary>
		public override void ConfigurationFromUI()
		{
         /* Pushes data from UI data elements to configuration data (Feature). This is the point at which anything that has been
          * changed on the UI is bound back to the Feature itself. I.e. - any values that have been changed from the UI are now applied,
          * refreshed and saved through databindings.*/
         TypedPanelOwner.BodyFormat = mepEditor.SelectedFormat;
		}

		public override void LoadUI()
		{
         // The Load UI stage is the point in the lifetime of this page at which the user interface is loaded. The snap-in is
         // passed on to the test action and to every action of this panel.
         m_TestPolicy.SnapIn = SnapIn;

         // SnapIn can still be null here if no containing view was found; each action then
         // receives null.
         foreach (Action a in Actions)
         {
            a.SnapIn = SnapIn;
         }
		}

		/// <summary>
		/// Handlers are removed first, then the designer components are disposed, then the base
		/// panel.
		/// </summary>
		protected override void Dispose(bool disposing)
		{

			this.DisposeControl(disposing);
      
         if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MailFormatEditPanel));
      
         this.lblSubject = new Melmeto.Common.UI.DotNetBar.LabelX();
         this.btnTestSend = new Melmeto.Common.UI.DotNetBar.ButtonX();
         this.mepEditor = new Melmeto.Common.UI.Editors.MultiEditorPanel();
         this.cbBodyFormat = new Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx();
         this.smtpFrom = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
         this.smtpTo = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
         this.smtpCC = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
         this.smtpBCC = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
         this.txtSubject = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
         this.lblAttachments = new Melmeto.Common.UI.DotNetBar.LabelX();
         this.ofdAttachments = new System.Windows.Forms.OpenFileDialog();
         this.pnlAttachments = new Melmeto.Common.UI.DotNetBar.PanelEx();
         this.btnAttachmentsList = new Melmeto.Common.UI.DotNetBar.ButtonX();
         this.attAttachmentsList = new Melmeto.Messaging.UI.AttachmentsListEditor();
         this.fromBrowseButton = new Melmeto.Common.UI.DotNetBar.ButtonX();
         this.toBrowseButton = new Melmeto.Common.UI.DotNetBar.ButtonX();
         this.bccBrowseButton = new Melmeto.Common.UI.DotNetBar.ButtonX();
         this.ccBrowseButton = new Melmeto.Common.UI.DotNetBar.ButtonX();
         this.pnlAttachments.SuspendLayout();
         this.SuspendLayout();
			// 
			// lblSubject
			// 
         this.lblSubject.BackColor = System.Drawing.Color.Transparent;
         this.lblSubject.Location = new System.Drawing.Point(82, 109);
         this.lblSubject.Name = "lblSubject";
         this.lblSubject.Size = new System.Drawing.Size(40, 19);
         this.lblSubject.TabIndex = 9;
         this.lblSubject.Text = "Subject:";
			// 
			// btnTestSend
			// 
         this.btnTestSend.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
         this.btnTestSend.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.BlueWithBackground;
         this.btnTestSend.ImagePosition = Melmeto.Common.UI.DotNetBar.eImagePosition.Top;
         this.btnTestSend.Location = new System.Drawing.Point(3, 2);
         this.btnTestSend.Name = "btnTestSend";
         this.btnTestSend.Size = new System.Drawing.Size(73, 126);
         this.btnTestSend.TabIndex = 0;
         this.btnTestSend.Text = "Run Test";
			// 
			// mepEditor
			// 
         this.mepEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.mepEditor.ContentText = "<HTML><HEAD></HEAD>\r\n<BODY>\r\n<P>&nbsp;</P></BODY></HTML>\r\n";
         this.mepEditor.Location = new System.Drawing.Point(0, 173);
         this.mepEditor.Margin = new System.Windows.Forms.Padding(0);
         this.mepEditor.Name = "mepEditor";
         this.mepEditor.ShowOptions = true;
         this.mepEditor.Size = new System.Drawing.Size(470, 263);
         this.mepEditor.TabIndex = 14;
         this.mepEditor.SelectedFormatChanged += new System.EventHandler<System.EventArgs>(this.mepEditor_SelectedFormatChanged);
         this.mepEditor.ContentTextChanged += new System.EventHandler<System.EventArgs>(this.mepEditor_ContentTextChanged);
         this.mepEditor.ShowOptionsExecuted += new System.EventHandler<System.EventArgs>(this.mepEditor_ShowOptionsExecuted);
			// 
			// cbBodyFormat
			// 
         this.cbBodyFormat.DisplayMember = "Text";
         this.cbBodyFormat.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
         this.cbBodyFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cbBodyFormat.FormattingEnabled = true;
         this.cbBodyFormat.ItemHeight = 14;
         this.cbBodyFormat.Location = new System.Drawing.Point(3, 135);
         this.cbBodyFormat.Name = "cbBodyFormat";
         this.cbBodyFormat.Size = new System.Drawing.Size(73, 20);
         this.cbBodyFormat.TabIndex = 11;
         this.cbBodyFormat.SelectedIndexChanged += new System.EventHandler(this.cbBodyFormat_SelectedIndexChanged);
			// 
			// smtpFrom
			// 
         this.smtpFrom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			// 
			// 
			// 
         this.smtpFrom.Border.Class = "TextBoxBorder";
         this.smtpFrom.Location = new System.Drawing.Point(151, 4);
         this.smtpFrom.MaxLength = 4096;
         this.smtpFrom.Name = "smtpFrom";
         this.smtpFrom.Size = new System.Drawing.Size(294, 20);
         this.smtpFrom.TabIndex = 2;
			// 
			// smtpTo
			// 
         this.smtpTo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			// 
			// 
			// 
         this.smtpTo.Border.Class = "TextBoxBorder";
         this.smtpTo.Location = new System.Drawing.Point(151, 30);
         this.smtpTo.MaxLength = 4096;
         this.smtpTo.Name = "smtpTo";
         this.smtpTo.Size = new System.Drawing.Size(294, 20);
         this.smtpTo.TabIndex = 4;
			//
			// smtpCC
			// 
         this.smtpCC.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			// 
			// 
			// 
         this.smtpCC.Border.Class = "TextBoxBorder";
         this.smtpCC.Location = new System.Drawing.Point(151, 56);
         this.smtpCC.MaxLength = 4096;
         this.smtpCC.Name = "smtpCC";
         this.smtpCC.Size = new System.Drawing.Size(294, 20);
         this.smtpCC.TabIndex = 6;
         this.smtpCC.WordWrap = false;
			//
			// smtpBCC
			// 
         this.smtpBCC.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			// 
			// 
			// 
         this.smtpBCC.Border.Class = "TextBoxBorder";
         this.smtpBCC.Location = new System.Drawing.Point(151, 82);
         this.smtpBCC.MaxLength = 4096;
         this.smtpBCC.Name = "smtpBCC";
         this.smtpBCC.Size = new System.Drawing.Size(294, 20);
         this.smtpBCC.TabIndex = 8;
			// 
			// txtSubject
			// 
         this.txtSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			// 
			// 
			// 
         this.txtSubject.Border.Class = "TextBoxBorder";
         this.txtSubject.Location = new System.Drawing.Point(151, 109);
         this.txtSubject.MaxLength = 4096;
         this.txtSubject.Name = "txtSubject";
         this.txtSubject.Size = new System.Drawing.Size(294, 20);
         this.txtSubject.TabIndex = 10;
         this.txtSubject.TextChanged += new System.EventHandler(this.txtSubject_TextChanged);
			// 
			// lblAttachments
			// 
         this.lblAttachments.BackColor = System.Drawing.Color.Transparent;
         this.lblAttachments.Location = new System.Drawing.Point(82, 135);
         this.lblAttachments.Name = "lblAttachments";
         this.lblAttachments.Size = new System.Drawing.Size(65, 23);
         this.lblAttachments.TabIndex = 12;
         this.lblAttachments.Text = "Attachments:";
			// 
			// ofdAttachments
			// 
         this.ofdAttachments.Filter = "All files (*.*)|*.*";
         this.ofdAttachments.Multiselect = true;
         this.ofdAttachments.Title = "Insert file attachments";
			// 
			// pnlAttachments
			// 
         this.pnlAttachments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.pnlAttachments.Controls.Add(this.btnAttachmentsList);
         this.pnlAttachments.Controls.Add(this.attAttachmentsList);
         this.pnlAttachments.Location = new System.Drawing.Point(151, 135);
         this.pnlAttachments.Name = "pnlAttachments";
         this.pnlAttachments.Size = new System.Drawing.Size(294, 30);
         // 
         // 
         // 
         this.pnlAttachments.Style.Alignment = System.Drawing.StringAlignment.Center;
         this.pnlAttachments.Style.BackColor1.Color = System.Drawing.SystemColors.Window;
         this.pnlAttachments.Style.BackColor2.Alpha = ((byte)(0));
         this.pnlAttachments.Style.BackColor2.Color = System.Drawing.SystemColors.Window;
         this.pnlAttachments.Style.Border = Melmeto.Common.UI.DotNetBar.eBorderType.SingleLine;
         this.pnlAttachments.Style.BorderColor.ColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.PanelBorder;
         this.pnlAttachments.Style.ForeColor.ColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.ItemText;
         this.pnlAttachments.Style.GradientAngle = 90;
         this.pnlAttachments.TabIndex = 13;
			// 
			// btnAttachmentsList
			// 
         this.btnAttachmentsList.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
         this.btnAttachmentsList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
         this.btnAttachmentsList.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.BlueWithBackground;
         this.btnAttachmentsList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.btnAttachmentsList.Location = new System.Drawing.Point(277, 2);
         this.btnAttachmentsList.Name = "btnAttachmentsList";
         // 
         // 
         // 
         this.btnAttachmentsList.Shape = new Melmeto.Common.UI.DotNetBar.RoundRectangleShapeDescriptor();
         this.btnAttachmentsList.Size = new System.Drawing.Size(15, 17);
         this.btnAttachmentsList.TabIndex = 1;
         this.btnAttachmentsList.Click += new System.EventHandler(this.btnAttachmentsList_Click);
			// 
			// attAttachmentsList
			// 
         this.attAttachmentsList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.attAttachmentsList.BorderStyle = System.Windows.Forms.BorderStyle.None;
         this.attAttachmentsList.Font = new System.Drawing.Font("Segoe UI", 9F);
         this.attAttachmentsList.Location = new System.Drawing.Point(1, 1);
         this.attAttachmentsList.MaximumNumberOfLines = 1;
         this.attAttachmentsList.Name = "attAttachmentsList";
         // 
         // 
         // 
         this.attAttachmentsList.PageMargins.Bottom = 0;
         this.attAttachmentsList.PageMargins.Left = 0;
         this.attAttachmentsList.PageMargins.Right = 0;
         this.attAttachmentsList.PageMargins.Top = 0;
         this.attAttachmentsList.ReadOnly = false;
         this.attAttachmentsList.Rtf = resources.GetString("attAttachmentsList.Rtf");
         this.attAttachmentsList.ScrollBars = System.Windows.Forms.ScrollBars.None;
         this.attAttachmentsList.SelectedRtf = resources.GetString("attAttachmentsList.SelectedRtf");
         this.attAttachmentsList.Size = new System.Drawing.Size(274, 25);
         this.attAttachmentsList.TabIndex = 0;
         this.attAttachmentsList.TabStop = false;
         this.attAttachmentsList.AttachmentDoubleClick += new System.EventHandler<Melmeto.Messaging.UI.AttachmentEventArgs>(this.attAttachmentsList_AttachmentDoubleClick);
			// 
			// fromBrowseButton
			// 
         this.fromBrowseButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
         this.fromBrowseButton.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.BlueWithBackground;
         this.fromBrowseButton.Location = new System.Drawing.Point(81, 2);
         this.fromBrowseButton.Name = "fromBrowseButton";
         this.fromBrowseButton.Size = new System.Drawing.Size(65, 23);
         this.fromBrowseButton.TabIndex = 1;
         this.fromBrowseButton.Text = "&From...";
         this.fromBrowseButton.Click += new System.EventHandler(this.fromBrowseButton_Click);
			// 
			// toBrowseButton
			// 
         this.toBrowseButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
         this.toBrowseButton.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.BlueWithBackground;
         this.toBrowseButton.Location = new System.Drawing.Point(81, 28);
         this.toBrowseButton.Name = "toBrowseButton";
         this.toBrowseButton.Size = new System.Drawing.Size(65, 23);
         this.toBrowseButton.TabIndex = 3;
         this.toBrowseButton.Text = "&To...";
         this.toBrowseButton.Click += new System.EventHandler(this.toBrowseButton_Click);
			// 
			// bccBrowseButton
			// 
         this.bccBrowseButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
         this.bccBrowseButton.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.BlueWithBackground;
         this.bccBrowseButton.Location = new System.Drawing.Point(81, 80);
         this.bccBrowseButton.Name = "bccBrowseButton";
         this.bccBrowseButton.Size = new System.Drawing.Size(65, 23);
         this.bccBrowseButton.TabIndex = 7;
         this.bccBrowseButton.Text = "Bcc...";
         this.bccBrowseButton.Click += new System.EventHandler(this.bccBrowseButton_Click);
			// 
			// ccBrowseButton
			// 
         this.ccBrowseButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
         this.ccBrowseButton.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.BlueWithBackground;
         this.ccBrowseButton.Location = new System.Drawing.Point(81, 54);
         this.ccBrowseButton.Name = "ccBrowseButton";
         this.ccBrowseButton.Size = new System.Drawing.Size(65, 23);
         this.ccBrowseButton.TabIndex = 5;
         this.ccBrowseButton.Text = "&Cc...";
         this.ccBrowseButton.Click += new System.EventHandler(this.ccBrowseButton_Click);
			// 
			// MailFormatEditPanel
			// 
         this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
         this.Controls.Add(this.bccBrowseButton);
         this.Controls.Add(this.ccBrowseButton);
         this.Controls.Add(this.toBrowseButton);
         this.Controls.Add(this.fromBrowseButton);
         this.Controls.Add(this.pnlAttachments);
         this.Controls.Add(this.lblAttachments);
         this.Controls.Add(this.txtSubject);
         this.Controls.Add(this.smtpBCC);
         this.Controls.Add(this.smtpCC);
         this.Controls.Add(this.smtpTo);
         this.Controls.Add(this.smtpFrom);
         this.Controls.Add(this.cbBodyFormat);
         this.Controls.Add(this.lblSubject);
         this.Controls.Add(this.mepEditor);
         this.Controls.Add(this.btnTestSend);
         this.Name = "MailFormatEditPanel";
         this.Size = new System.Drawing.Size(470, 436);
         this.pnlAttachments.ResumeLayout(false);
         this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
