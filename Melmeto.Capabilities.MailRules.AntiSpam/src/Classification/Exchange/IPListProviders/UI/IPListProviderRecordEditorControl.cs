// region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using IconResources = Melmeto.Capabilities.MailRules.AntiSpam.Resources.Icons;

// endregion

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders.UI
{
    /// <summary>
    /// Reads the exception list from the owner, which must be an IPBlockListProviderFilter. Any
    /// other owner makes this cast throw InvalidCastException.
    /// </summary>
    public class IPListProviderRecordEditorControl : PagePanel<IPListProviderRecord>
    {
        #region Constructor

        public IPListProviderRecordEditorControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Fields

        /// <summary>
        /// True only while UIFromConfiguration copies the record into the controls. It stops the
        /// two radio-button handlers from writing AnyMatch or refreshing enabled state partway
        /// through loading.
        /// </summary>
        private bool isLoading;
        private IContainer components;
        protected internal TextBoxX providerNameEditor;
        protected internal IconLabel providerDetailsHeaderLabel;
        protected internal Label providerNameInfoLabel;
        protected internal Label lookupDomainInfoLabel;
        protected internal TextBoxX lookupDomainEditor;
        protected internal IconLabel returnCodesHeaderLabel;
        protected internal CheckBoxX cbMatchAny;
        protected internal CheckBoxX cbMatchSpecific;
        protected internal TextBoxX matchMaskEditor;
        protected internal Label matchMaskLabel;
        protected internal Label matchResponsesLabel;
        protected internal IPAddressesMatchEditorControl matchEditorControl;

        #endregion

        #region Properties

        /// <summary>
        /// Enables or disables the name text box and its caption together. Initialize reads this to
        /// decide whether to map the Name property, so it must be set before Initialize runs.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public bool NameEditorEnabled
        {
            get
            {
                return providerNameEditor.Enabled;
            }
            set
            {
                providerNameInfoLabel.Enabled = providerNameEditor.Enabled = value;
            }
        }

        #endregion

        public override PPEObject PanelOwner
        {
            get
            {
                return Owner;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            providerDetailsHeaderLabel.Image = IconLibrary.ToSmallBitmap(IconResources.IPAllow);
            returnCodesHeaderLabel.Image = IconLibrary.ToSmallBitmap(IconResources.ReturnCode);
            // The name editor is mapped only when it is enabled. With it disabled, as for an
            // existing provider, the Name property has no control in the map.
            if (NameEditorEnabled)
                PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProvider.IPListProviderRecord.Name", providerNameEditor);
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProvider.IPListProviderRecord.LookupDomain", lookupDomainEditor);
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProvider.IPListProviderRecord.BitmaskMatch", matchMaskEditor);
            matchEditorControl.ValueEditorLabel = "Match following response code:";
            matchEditorControl.AddNewCaption = "Add new response code";
            matchEditorControl.EditCaption = "Edit response code";
        }

        /// <summary>
        /// Setting the text boxes raises their TextChanged handlers, which write the same values
        /// straight back to the record. Those handlers are not guarded by isLoading.
        /// </summary>
        public override void UIFromConfiguration( UpdateHint hint )
        {
            base.UIFromConfiguration( hint );

            isLoading = true;

            providerNameEditor.Text = Owner.Name;
            lookupDomainEditor.Text = Owner.LookupDomain;
            // Both radio buttons are set from AnyMatch, so exactly one ends up checked. isLoading
            // keeps their handlers from acting on the in-between state.
            cbMatchAny.Checked = Owner.AnyMatch;
            cbMatchSpecific.Checked = !Owner.AnyMatch;
            matchMaskEditor.Text = Owner.BitmaskMatch;
            // The response-code list gets the record's IPAddressesMatch collection.
            // ConfigurationFromUI writes nothing back for it.
            matchEditorControl.Collection = Owner.IPAddressesMatch;

            // Called here because the radio handlers skip UpdateUI while isLoading is set.
            UpdateUI();

            isLoading = false;
        }

        /// <summary>
        /// Copies the edited values onto the record. The text values are the ones the TextChanged
        /// handlers already wrote on each change.
        /// </summary>
        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();
            Owner.Name = providerNameEditor.Text;
            Owner.LookupDomain = lookupDomainEditor.Text;
            Owner.AnyMatch = cbMatchAny.Checked;
            Owner.BitmaskMatch = matchMaskEditor.Text;
        }

        #region Event Handlers

        /// <summary>
        /// Each text handler writes to the record on every change, so the record follows the editor
        /// before ConfigurationFromUI runs.
        /// </summary>
        private void providerNameEditor_TextChanged( object sender, EventArgs e )
        {
            Owner.Name = providerNameEditor.Text;
        }

        private void lookupDomainEditor_TextChanged( object sender, EventArgs e )
        {
            Owner.LookupDomain = lookupDomainEditor.Text;
        }

        /// <summary>
        /// Ignored during loading. Otherwise it records whether any return code matches and
        /// refreshes which match controls are usable.
        /// </summary>
        private void cbMatchAny_CheckedChanged( object sender, EventArgs e )
        {
            if (isLoading)
                return;

            Owner.AnyMatch = cbMatchAny.Checked;
            UpdateUI();
        }

        private void cbMatchSpecific_CheckedChanged( object sender, EventArgs e )
        {
            if (isLoading)
                return;

            Owner.AnyMatch = !cbMatchSpecific.Checked;
            UpdateUI();
        }

        private void matchMaskEditor_TextChanged( object sender, EventArgs e )
        {
            Owner.BitmaskMatch = matchMaskEditor.Text;
        }

        #endregion

        /// <summary>
        /// The mask label, mask editor, response label and response list are enabled only while the
        /// specific-match option is checked. For example, AnyMatch true leaves cbMatchSpecific
        /// unchecked, so all four are disabled and keep their values.
        /// </summary>
        private void UpdateUI()
        {
            matchMaskLabel.Enabled = matchMaskEditor.Enabled = matchResponsesLabel.Enabled = matchEditorControl.Enabled = cbMatchSpecific.Checked;
        }

        #region Methods

        /// <summary>
        /// Disposes the components container when disposing and it exists, then lets the base
        /// dispose the rest.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Creates and lays out the controls and hooks up the TextChanged and CheckedChanged
        /// handlers above. The two CheckBoxX controls are styled as radio buttons to present the
        /// any-or-specific choice.
        /// </summary>
        private void InitializeComponent()
        {
            providerNameEditor = new TextBoxX();
            providerDetailsHeaderLabel = new IconLabel();
            providerNameInfoLabel = new Label();
            lookupDomainInfoLabel = new Label();
            lookupDomainEditor = new TextBoxX();
            returnCodesHeaderLabel = new IconLabel();
            cbMatchAny = new CheckBoxX();
            cbMatchSpecific = new CheckBoxX();
            matchMaskLabel = new Label();
            matchResponsesLabel = new Label();
            matchMaskEditor = new TextBoxX();
            matchEditorControl = new IPAddressesMatchEditorControl();
            SuspendLayout();
            // 
            // providerNameEditor
            // 
            providerNameEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            providerNameEditor.Border.Class = "TextBoxBorder";
            providerNameEditor.Location = new Point( 34, 43 );
            providerNameEditor.Name = "providerNameEditor";
            providerNameEditor.Size = new Size( 436, 20 );
            providerNameEditor.TabIndex = 2;
            providerNameEditor.TextChanged += new EventHandler( providerNameEditor_TextChanged );
            // 
            // providerDetailsHeaderLabel
            // 
            providerDetailsHeaderLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            providerDetailsHeaderLabel.Location = new Point( 3, 3 );
            providerDetailsHeaderLabel.Name = "providerDetailsHeaderLabel";
            providerDetailsHeaderLabel.Padding = new Padding( 20, 0, 0, 0 );
            providerDetailsHeaderLabel.Size = new Size( 489, 18 );
            providerDetailsHeaderLabel.TabIndex = 0;
            providerDetailsHeaderLabel.Text = "Provider Details";
            // 
            // providerNameInfoLabel
            // 
            providerNameInfoLabel.Location = new Point( 31, 25 );
            providerNameInfoLabel.Name = "providerNameInfoLabel";
            providerNameInfoLabel.Size = new Size( 80, 13 );
            providerNameInfoLabel.TabIndex = 1;
            providerNameInfoLabel.Text = "Provider Name:";
            // 
            // lookupDomainInfoLabel
            // 
            lookupDomainInfoLabel.Location = new Point( 31, 70 );
            lookupDomainInfoLabel.Name = "lookupDomainInfoLabel";
            lookupDomainInfoLabel.Size = new Size( 83, 13 );
            lookupDomainInfoLabel.TabIndex = 3;
            lookupDomainInfoLabel.Text = "Lookup domain:";
            // 
            // lookupDomainEditor
            // 
            lookupDomainEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lookupDomainEditor.Border.Class = "TextBoxBorder";
            lookupDomainEditor.Location = new Point( 34, 88 );
            lookupDomainEditor.Name = "lookupDomainEditor";
            lookupDomainEditor.Size = new Size( 436, 20 );
            lookupDomainEditor.TabIndex = 4;
            lookupDomainEditor.TextChanged += new EventHandler( lookupDomainEditor_TextChanged );
            // 
            // returnCodesHeaderLabel
            // 
            returnCodesHeaderLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            returnCodesHeaderLabel.Location = new Point( 3, 123 );
            returnCodesHeaderLabel.Name = "returnCodesHeaderLabel";
            returnCodesHeaderLabel.Padding = new Padding( 20, 0, 0, 0 );
            returnCodesHeaderLabel.Size = new Size( 489, 18 );
            returnCodesHeaderLabel.TabIndex = 5;
            returnCodesHeaderLabel.Text = "Return Status codes";
            // 
            // cbMatchAny
            // 
            cbMatchAny.CheckBoxStyle = eCheckBoxStyle.RadioButton;
            cbMatchAny.Location = new Point( 34, 147 );
            cbMatchAny.Name = "cbMatchAny";
            cbMatchAny.Size = new Size( 207, 23 );
            cbMatchAny.TabIndex = 6;
            cbMatchAny.Text = "Match any return code";
            cbMatchAny.TextColor = SystemColors.WindowText;
            cbMatchAny.CheckedChanged += new EventHandler( cbMatchAny_CheckedChanged );
            // 
            // cbMatchSpecific
            // 
            cbMatchSpecific.CheckBoxStyle = eCheckBoxStyle.RadioButton;
            cbMatchSpecific.Location = new Point( 34, 176 );
            cbMatchSpecific.Name = "cbMatchSpecific";
            cbMatchSpecific.Size = new Size( 207, 23 );
            cbMatchSpecific.TabIndex = 7;
            cbMatchSpecific.Text = "Match specific mask and responses:";
            cbMatchSpecific.TextColor = SystemColors.WindowText;
            cbMatchSpecific.CheckedChanged += new EventHandler( cbMatchSpecific_CheckedChanged );
            // 
            // matchMaskLabel
            // 
            matchMaskLabel.Location = new Point( 50, 206 );
            matchMaskLabel.Name = "matchMaskLabel";
            matchMaskLabel.Size = new Size( 142, 13 );
            matchMaskLabel.TabIndex = 8;
            matchMaskLabel.Text = "Match to the following mask:";
            // 
            // matchResponsesLabel
            // 
            matchResponsesLabel.Location = new Point( 50, 253 );
            matchResponsesLabel.Name = "matchResponsesLabel";
            matchResponsesLabel.Size = new Size( 185, 13 );
            matchResponsesLabel.TabIndex = 10;
            matchResponsesLabel.Text = "Match the following response code:";
            // 
            // matchMaskEditor
            // 
            matchMaskEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            matchMaskEditor.Border.Class = "TextBoxBorder";
            matchMaskEditor.Location = new Point( 53, 226 );
            matchMaskEditor.Name = "matchMaskEditor";
            matchMaskEditor.Size = new Size( 417, 20 );
            matchMaskEditor.TabIndex = 9;
            matchMaskEditor.TextChanged += new EventHandler( matchMaskEditor_TextChanged );
            // 
            // matchEditorControl
            // 
            matchEditorControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            matchEditorControl.Location = new Point( 53, 273 );
            matchEditorControl.Name = "matchEditorControl";
            matchEditorControl.Size = new Size( 417, 184 );
            matchEditorControl.TabIndex = 11;
            // 
            // IPListProviderRecordEditorControl
            // 
            AutoScaleDimensions = new SizeF( 6F, 13F );
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add( matchEditorControl );
            Controls.Add( cbMatchSpecific );
            Controls.Add( cbMatchAny );
            Controls.Add( lookupDomainEditor );
            Controls.Add( matchMaskEditor );
            Controls.Add( providerNameEditor );
            Controls.Add( returnCodesHeaderLabel );
            Controls.Add( providerDetailsHeaderLabel );
            Controls.Add( matchResponsesLabel );
            Controls.Add( lookupDomainInfoLabel );
            Controls.Add( matchMaskLabel );
            Controls.Add( providerNameInfoLabel );
            Name = "IPListProviderRecordEditorControl";
            Size = new Size( 496, 477 );
            ResumeLayout( false );
        }

        #endregion
    }
}
