/*
 * Edits the Sent Items update feature's FeatureSettings through a Windows Forms page. Initialize
 * must run first, because it builds the controls, fills the split-mode and Exchange-version lists
 * and pairs settings paths with controls. UIFromConfiguration then copies the settings into the
 * controls with the loading flag raised. Most change events raised during that load skip writing
 * back, but handlers that refresh layout still run. After loading, user edits are stored as they
 * happen, and ConfigurationFromUI copies the whole form in one pass. HideControls and ShowControls
 * collapse or expand dependent groups by moving lower controls by the group's height, and the
 * Detect button fills the Exchange fields from a live autodiscover connection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Melmeto.Common;
using Melmeto.Common.UI.Editors;

namespace Melmeto.Connectors.MailRules.Features.StoreUpdate.UI
{
    /// <summary>
    /// Settings page for the Sent Items update feature. Each control handler writes straight into
    /// Configuration.FeatureSettings, and ConfigurationFromUI writes every field again in one pass.
    /// </summary>
    public class StoreUpdateSettingsPanel : Console.Elements.PagePanel<PolicyProcessingEngine.Feature.Feature>
    {
        /// <summary>
        /// While true, change handlers skip writing to the configuration. Handlers that also
        /// refresh layout still run their refresh.
        /// </summary>
        private bool loading;
        private Common.UI.DotNetBar.Controls.CheckBoxX ignoreSSLErrorsEditor;
        private Common.UI.DotNetBar.Controls.TextBoxX exchangeUrlEditor;
        /// <summary>
        /// Radio-style checkbox paired with manualExchangeConnectivityEditor inside
        /// connectivityPanel. UIFromConfiguration sets the pair from the single AutoDetectSettings
        /// flag and its negation.
        /// </summary>
        private Common.UI.MelmetoCheckBoxX autoDetectExchangeConnectivityEditor;
        private Label connectivityLabel;
        private Common.UI.MelmetoCheckBoxX manualExchangeConnectivityEditor;
        private Label exchangeVersionLabel;
        private Common.UI.DotNetBar.Controls.ComboBoxEx exchangeVersionEditor;
        private Common.UI.DotNetBar.ButtonX detectButton;
        private Label certificatePolicyLabel;
        private Label splitMailLabel;
        private Label serviceLabel;
        private Label actionLabel;
        private Label exchangeUrlLabel;
        /// <summary>
        /// Holds the two connectivity radios. It is a direct child of the page, so HideControls and
        /// ShowControls move it as one unit and never move its inner radios.
        /// </summary>
        private Panel connectivityPanel;
        /// <summary>
        /// Holds the original-item radios and the prepend and append controls, whose enabled state
        /// UpdateTextControls manages. The panel itself is never shown or hidden.
        /// </summary>
        private Panel actionPanel;
        private Common.UI.DotNetBar.LabelX textToPrependLabel;
        private Common.UI.DotNetBar.Controls.TextBoxX textToPrependEditor;
        private Common.UI.DotNetBar.Controls.CheckBoxX prependTextCheckbox;
        private Common.UI.DotNetBar.LabelX textToAppendLabel;
        private Common.UI.DotNetBar.Controls.TextBoxX textToAppendEditor;
        private Common.UI.DotNetBar.Controls.CheckBoxX appendTextCheckbox;
        private Common.UI.IconLabel sentItemsLabel;
        /// <summary>
        /// Set after the colour popup has been rebuilt once.
        /// </summary>
        private bool colorPickerConfigured;
        private Common.UI.IconLabel generalLabel;
        private Common.UI.IconLabel serviceSettingsLabel;
        private Common.UI.DotNetBar.ButtonX changeServiceButton;
        private Common.UI.IconLabel originalItemHandlingLabel;
        private Common.UI.DotNetBar.Controls.TextBoxX cacheFolderEditor;
        private Label cacheFolderLabel;
        private Common.UI.DotNetBar.Controls.ComboBoxEx splitMailEditor;
        private Common.UI.DotNetBar.Controls.CheckBoxX replaceOriginalEditor;
        /// <summary>
        /// Designer limits are minimum 1, start value 1, an up/down step of 10 and no empty state.
        /// It is enabled only while limitBifurcationsCheckbox is checked.
        /// </summary>
        private IntegerInput maximumNumberOfBifurcationsEditor;
        private Label messagesLabel;
        private Common.UI.DotNetBar.Controls.CheckBoxX limitBifurcationsCheckbox;
        /// <summary>
        /// One dialog instance serves every browse click, so SelectedPath and RootFolder set on one
        /// click are still set on the next.
        /// </summary>
        private FolderBrowserDialog folderBrowserDialog;
        private Common.UI.DotNetBar.Controls.CheckBoxX doNotModifyOriginalEditor;
        private Common.UI.DotNetBar.Controls.CheckBoxX addCategoryEditor;
        private Label categoryNameLabel;
        private Common.UI.DotNetBar.Controls.TextBoxX categoryNameEditor;
        private Label categoryColorLabel;
        /// <summary>
        /// Its popup is rebuilt on first showing into a category palette. SelectedColor is
        /// translated to and from CategoryColor by GetCategoryByColor and GetCategoryColor.
        /// </summary>
        private Common.UI.DotNetBar.ColorPickerButton categoryColorPicker;
        /// <summary>
        /// Master switch for the feature; its handler also raises the configuration's
        /// enabled-changed notification.
        /// </summary>
        private Common.UI.DotNetBar.Controls.CheckBoxX cbEnabled;

        /// <summary>
        /// Returns the active Configuration.
        /// </summary>
        private Configuration Configuration
        {
            get
            {
                // The as cast yields null when the owner's configuration is not this feature's
                // Configuration type.
                return Owner.Configuration as Configuration;
            }
        }

        /// <summary>
        /// Creates every control and fixes its position. The Y coordinates and margins set here are
        /// the input to GetTopControl, GetBottomControl and GetControlsBelow, so moving a control
        /// in this layout changes which controls a show or hide shifts. Change handlers are
        /// attached after the designer default Checked values are set, so those defaults raise no
        /// events.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StoreUpdateSettingsPanel));
            this.generalLabel = new Common.UI.IconLabel();
            this.cbEnabled = new Common.UI.DotNetBar.Controls.CheckBoxX();
            this.serviceSettingsLabel = new Common.UI.IconLabel();
            this.changeServiceButton = new Common.UI.DotNetBar.ButtonX();
            this.originalItemHandlingLabel = new Common.UI.IconLabel();
            this.cacheFolderEditor = new Common.UI.DotNetBar.Controls.TextBoxX();
            this.cacheFolderLabel = new Label();
            this.splitMailEditor = new Common.UI.DotNetBar.Controls.ComboBoxEx();
            this.replaceOriginalEditor = new Common.UI.DotNetBar.Controls.CheckBoxX();
            this.maximumNumberOfBifurcationsEditor = new IntegerInput();
            this.messagesLabel = new Label();
            this.limitBifurcationsCheckbox = new Common.UI.DotNetBar.Controls.CheckBoxX();
            this.folderBrowserDialog = new FolderBrowserDialog();
            this.doNotModifyOriginalEditor = new Common.UI.DotNetBar.Controls.CheckBoxX();
            this.addCategoryEditor = new Common.UI.DotNetBar.Controls.CheckBoxX();
            this.categoryNameLabel = new Label();
            this.categoryNameEditor = new Common.UI.DotNetBar.Controls.TextBoxX();
            this.categoryColorLabel = new Label();
            this.ignoreSSLErrorsEditor = new Common.UI.DotNetBar.Controls.CheckBoxX();
            this.exchangeUrlLabel = new Label();
            this.exchangeUrlEditor = new Common.UI.DotNetBar.Controls.TextBoxX();
            this.autoDetectExchangeConnectivityEditor = new Common.UI.MelmetoCheckBoxX();
            this.connectivityLabel = new Label();
            this.manualExchangeConnectivityEditor = new Common.UI.MelmetoCheckBoxX();
            this.exchangeVersionLabel = new Label();
            this.exchangeVersionEditor = new Common.UI.DotNetBar.Controls.ComboBoxEx();
            this.detectButton = new Common.UI.DotNetBar.ButtonX();
            this.certificatePolicyLabel = new Label();
            this.splitMailLabel = new Label();
            this.serviceLabel = new Label();
            this.actionLabel = new Label();
            this.connectivityPanel = new Panel();
            this.actionPanel = new Panel();
            this.appendTextCheckbox = new Common.UI.DotNetBar.Controls.CheckBoxX();
            this.prependTextCheckbox = new Common.UI.DotNetBar.Controls.CheckBoxX();
            this.textToPrependLabel = new Common.UI.DotNetBar.LabelX();
            this.textToPrependEditor = new Common.UI.DotNetBar.Controls.TextBoxX();
            this.textToAppendLabel = new Common.UI.DotNetBar.LabelX();
            this.textToAppendEditor = new Common.UI.DotNetBar.Controls.TextBoxX();
            this.sentItemsLabel = new Common.UI.IconLabel();
            this.categoryColorPicker = new Common.UI.DotNetBar.ColorPickerButton();
            ((System.ComponentModel.ISupportInitialize)this.maximumNumberOfBifurcationsEditor).BeginInit();
            this.connectivityPanel.SuspendLayout();
            this.actionPanel.SuspendLayout();
            this.SuspendLayout();
            //// generalLabel
            this.generalLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.generalLabel.Location = new System.Drawing.Point(3, 3);
            this.generalLabel.Name = "generalLabel";
            this.generalLabel.Padding = new Padding(20, 0, 0, 0);
            this.generalLabel.Size = new System.Drawing.Size(557, 18);
            this.generalLabel.TabIndex = 0;
            this.generalLabel.Text = "General";
            //// cbEnabled
            this.cbEnabled.AutoSize = true;
            this.cbEnabled.Location = new System.Drawing.Point(43, 30);
            this.cbEnabled.Margin = new Padding(3, 6, 3, 6);
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.Size = new System.Drawing.Size(149, 15);
            this.cbEnabled.TabIndex = 1;
            this.cbEnabled.Text = "Enable Sent Items update";
            this.cbEnabled.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbEnabled.CheckedChanged += new EventHandler(this.cbEnabled_CheckedChanged);
            //// serviceSettingsLabel
            this.serviceSettingsLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.serviceSettingsLabel.Location = new System.Drawing.Point(3, 63);
            this.serviceSettingsLabel.Name = "serviceSettingsLabel";
            this.serviceSettingsLabel.Padding = new Padding(20, 0, 0, 0);
            this.serviceSettingsLabel.Size = new System.Drawing.Size(557, 18);
            this.serviceSettingsLabel.TabIndex = 2;
            this.serviceSettingsLabel.Text = "Melmeto Store Access Service settings";
            //// changeServiceButton
            this.changeServiceButton.AccessibleRole = AccessibleRole.PushButton;
            this.changeServiceButton.ColorTable = Common.UI.DotNetBar.eButtonColor.OrangeWithBackground;
            this.changeServiceButton.Location = new System.Drawing.Point(148, 88);
            this.changeServiceButton.Margin = new Padding(3, 6, 3, 6);
            this.changeServiceButton.Name = "changeServiceButton";
            this.changeServiceButton.Size = new System.Drawing.Size(256, 24);
            this.changeServiceButton.TabIndex = 4;
            this.changeServiceButton.Text = "Configure Sent Items Update Service...";
            this.changeServiceButton.Click += new EventHandler(this.changeServiceButton_Click);
            //// originalItemHandlingLabel
            this.originalItemHandlingLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.originalItemHandlingLabel.Location = new System.Drawing.Point(3, 249);
            this.originalItemHandlingLabel.Name = "originalItemHandlingLabel";
            this.originalItemHandlingLabel.Padding = new Padding(20, 0, 0, 0);
            this.originalItemHandlingLabel.Size = new System.Drawing.Size(563, 18);
            this.originalItemHandlingLabel.TabIndex = 14;
            this.originalItemHandlingLabel.Text = "Sent Item Handling";
            //// cacheFolderEditor
            this.cacheFolderEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cacheFolderEditor.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.cacheFolderEditor.AutoCompleteSource = AutoCompleteSource.FileSystemDirectories;
            this.cacheFolderEditor.Border.Class = "TextBoxBorder";
            this.cacheFolderEditor.ButtonCustom.Visible = true;
            this.cacheFolderEditor.Location = new System.Drawing.Point(143, 567);
            this.cacheFolderEditor.Name = "cacheFolderEditor";
            this.cacheFolderEditor.Size = new System.Drawing.Size(397, 20);
            this.cacheFolderEditor.TabIndex = 29;
            this.cacheFolderEditor.ButtonCustomClick += new EventHandler(this.cacheFolderEditor_ButtonCustomClick);
            this.cacheFolderEditor.TextChanged += new EventHandler(this.cacheFolderEditor_TextChanged);
            //// cacheFolderLabel
            this.cacheFolderLabel.AutoSize = true;
            this.cacheFolderLabel.Location = new System.Drawing.Point(38, 569);
            this.cacheFolderLabel.Margin = new Padding(3);
            this.cacheFolderLabel.Name = "cacheFolderLabel";
            this.cacheFolderLabel.Size = new System.Drawing.Size(39, 13);
            this.cacheFolderLabel.TabIndex = 28;
            this.cacheFolderLabel.Text = "Folder:";
            //// splitMailEditor
            this.splitMailEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.splitMailEditor.DrawMode = DrawMode.OwnerDrawFixed;
            this.splitMailEditor.DropDownStyle = ComboBoxStyle.DropDownList;
            this.splitMailEditor.FormattingEnabled = true;
            this.splitMailEditor.Location = new System.Drawing.Point(146, 487);
            this.splitMailEditor.Name = "splitMailEditor";
            this.splitMailEditor.Size = new System.Drawing.Size(394, 21);
            this.splitMailEditor.TabIndex = 23;
            this.splitMailEditor.SelectedIndexChanged += new EventHandler(this.splitMailEditor_SelectedIndexChanged);
            //// replaceOriginalEditor
            this.replaceOriginalEditor.AntiAlias = false;
            this.replaceOriginalEditor.CheckBoxStyle = Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.replaceOriginalEditor.Checked = true;
            this.replaceOriginalEditor.CheckState = CheckState.Checked;
            this.replaceOriginalEditor.CheckValue = "Y";
            this.replaceOriginalEditor.Location = new System.Drawing.Point(2, 3);
            this.replaceOriginalEditor.Name = "replaceOriginalEditor";
            this.replaceOriginalEditor.Size = new System.Drawing.Size(383, 19);
            this.replaceOriginalEditor.TabIndex = 0;
            this.replaceOriginalEditor.Text = "&Replace the original Sent Item with the disclaimed version of the message";
            this.replaceOriginalEditor.TextColor = System.Drawing.SystemColors.WindowText;
            this.replaceOriginalEditor.CheckedChanged += new EventHandler(this.replaceOriginalEditor_CheckedChanged);
            //// maximumNumberOfBifurcationsEditor
            this.maximumNumberOfBifurcationsEditor.AllowEmptyState = false;
            this.maximumNumberOfBifurcationsEditor.AutoOverwrite = true;
            this.maximumNumberOfBifurcationsEditor.BackgroundStyle.Class = "DateTimeInputBackground";
            this.maximumNumberOfBifurcationsEditor.Increment = 10;
            this.maximumNumberOfBifurcationsEditor.Location = new System.Drawing.Point(291, 517);
            this.maximumNumberOfBifurcationsEditor.MinValue = 1;
            this.maximumNumberOfBifurcationsEditor.Name = "maximumNumberOfBifurcationsEditor";
            this.maximumNumberOfBifurcationsEditor.ShowUpDown = true;
            this.maximumNumberOfBifurcationsEditor.Size = new System.Drawing.Size(80, 20);
            this.maximumNumberOfBifurcationsEditor.TabIndex = 25;
            this.maximumNumberOfBifurcationsEditor.Value = 1;
            this.maximumNumberOfBifurcationsEditor.ValueChanged += new EventHandler(this.maximumNumberOfBifurcationsEditor_ValueChanged);
            //// messagesLabel
            this.messagesLabel.AutoSize = true;
            this.messagesLabel.Location = new System.Drawing.Point(377, 519);
            this.messagesLabel.Name = "messagesLabel";
            this.messagesLabel.Size = new System.Drawing.Size(63, 13);
            this.messagesLabel.TabIndex = 26;
            this.messagesLabel.Text = "message(s).";
            //// limitBifurcationsCheckbox
            this.limitBifurcationsCheckbox.AntiAlias = false;
            this.limitBifurcationsCheckbox.Location = new System.Drawing.Point(143, 514);
            this.limitBifurcationsCheckbox.Name = "limitBifurcationsCheckbox";
            this.limitBifurcationsCheckbox.Size = new System.Drawing.Size(139, 23);
            this.limitBifurcationsCheckbox.TabIndex = 24;
            this.limitBifurcationsCheckbox.Text = "&Limit number of splits to: ";
            this.limitBifurcationsCheckbox.TextColor = System.Drawing.SystemColors.WindowText;
            this.limitBifurcationsCheckbox.CheckedChanged += new EventHandler(this.limitBifurcationsCheckbox_CheckedChanged);
            //// folderBrowserDialog
            this.folderBrowserDialog.Description = "Browse for the folder where you want to store cache messages. Please make sure that user selected to run Melmeto Store Access Service has rights to read/write in the selected folder.";
            //// doNotModifyOriginalEditor
            this.doNotModifyOriginalEditor.AntiAlias = false;
            this.doNotModifyOriginalEditor.CheckBoxStyle = Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.doNotModifyOriginalEditor.Location = new System.Drawing.Point(2, 28);
            this.doNotModifyOriginalEditor.Name = "doNotModifyOriginalEditor";
            this.doNotModifyOriginalEditor.Size = new System.Drawing.Size(383, 19);
            this.doNotModifyOriginalEditor.TabIndex = 1;
            this.doNotModifyOriginalEditor.TabStop = false;
            this.doNotModifyOriginalEditor.Text = "&Do not modify original Sent Item but create new Item(s) instead";
            this.doNotModifyOriginalEditor.TextColor = System.Drawing.SystemColors.WindowText;
            this.doNotModifyOriginalEditor.CheckedChanged += new EventHandler(this.doNotModifyOriginalEditor_CheckedChanged);
            //// addCategoryEditor
            this.addCategoryEditor.AntiAlias = false;
            this.addCategoryEditor.Checked = true;
            this.addCategoryEditor.CheckState = CheckState.Checked;
            this.addCategoryEditor.CheckValue = "Y";
            this.addCategoryEditor.Location = new System.Drawing.Point(143, 419);
            this.addCategoryEditor.Name = "addCategoryEditor";
            this.addCategoryEditor.Size = new System.Drawing.Size(238, 19);
            this.addCategoryEditor.TabIndex = 18;
            this.addCategoryEditor.Text = "Add a &category to modified/new message(s)";
            this.addCategoryEditor.TextColor = System.Drawing.SystemColors.WindowText;
            this.addCategoryEditor.CheckedChanged += new EventHandler(this.addCategoryEditor_CheckedChanged);
            //// categoryNameLabel
            this.categoryNameLabel.AutoSize = true;
            this.categoryNameLabel.Location = new System.Drawing.Point(41, 440);
            this.categoryNameLabel.Margin = new Padding(3);
            this.categoryNameLabel.Name = "categoryNameLabel";
            this.categoryNameLabel.Size = new System.Drawing.Size(81, 13);
            this.categoryNameLabel.TabIndex = 17;
            this.categoryNameLabel.Text = "Category name:";
            //// categoryNameEditor
            this.categoryNameEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.categoryNameEditor.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.categoryNameEditor.AutoCompleteSource = AutoCompleteSource.FileSystemDirectories;
            this.categoryNameEditor.Border.Class = "TextBoxBorder";
            this.categoryNameEditor.Location = new System.Drawing.Point(146, 438);
            this.categoryNameEditor.Name = "categoryNameEditor";
            this.categoryNameEditor.Size = new System.Drawing.Size(394, 20);
            this.categoryNameEditor.TabIndex = 19;
            this.categoryNameEditor.TextChanged += new EventHandler(this.categoryNameEditor_TextChanged);
            //// categoryColorLabel
            this.categoryColorLabel.AutoSize = true;
            this.categoryColorLabel.Location = new System.Drawing.Point(41, 464);
            this.categoryColorLabel.Margin = new Padding(3);
            this.categoryColorLabel.Name = "categoryColorLabel";
            this.categoryColorLabel.Size = new System.Drawing.Size(78, 13);
            this.categoryColorLabel.TabIndex = 20;
            this.categoryColorLabel.Text = "Category color:";
            //// ignoreSSLErrorsEditor
            this.ignoreSSLErrorsEditor.AntiAlias = false;
            this.ignoreSSLErrorsEditor.Location = new System.Drawing.Point(145, 214);
            this.ignoreSSLErrorsEditor.Name = "ignoreSSLErrorsEditor";
            this.ignoreSSLErrorsEditor.Size = new System.Drawing.Size(290, 20);
            this.ignoreSSLErrorsEditor.TabIndex = 13;
            this.ignoreSSLErrorsEditor.Text = "Report &SSL certificate errors in status information";
            this.ignoreSSLErrorsEditor.TextColor = System.Drawing.SystemColors.WindowText;
            this.ignoreSSLErrorsEditor.CheckedChanged += new EventHandler(this.ignoreSSLErrorsEditor_CheckedChanged);
            //// exchangeUrlLabel
            this.exchangeUrlLabel.AutoSize = true;
            this.exchangeUrlLabel.Location = new System.Drawing.Point(43, 193);
            this.exchangeUrlLabel.Margin = new Padding(3);
            this.exchangeUrlLabel.Name = "exchangeUrlLabel";
            this.exchangeUrlLabel.Size = new System.Drawing.Size(83, 13);
            this.exchangeUrlLabel.TabIndex = 10;
            this.exchangeUrlLabel.Text = "Exchange URL:";
            //// exchangeUrlEditor
            this.exchangeUrlEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.exchangeUrlEditor.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.exchangeUrlEditor.AutoCompleteSource = AutoCompleteSource.FileSystemDirectories;
            this.exchangeUrlEditor.Border.Class = "TextBoxBorder";
            this.exchangeUrlEditor.Location = new System.Drawing.Point(148, 190);
            this.exchangeUrlEditor.Margin = new Padding(3, 0, 3, 0);
            this.exchangeUrlEditor.Name = "exchangeUrlEditor";
            this.exchangeUrlEditor.Size = new System.Drawing.Size(394, 20);
            this.exchangeUrlEditor.TabIndex = 11;
            this.exchangeUrlEditor.TextChanged += new EventHandler(this.exchangeUrlEditor_TextChanged);
            //// autoDetectExchangeConnectivityEditor
            this.autoDetectExchangeConnectivityEditor.AntiAlias = false;
            this.autoDetectExchangeConnectivityEditor.CheckBoxStyle = Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.autoDetectExchangeConnectivityEditor.Checked = true;
            this.autoDetectExchangeConnectivityEditor.CheckState = CheckState.Checked;
            this.autoDetectExchangeConnectivityEditor.CheckValue = "Y";
            this.autoDetectExchangeConnectivityEditor.Location = new System.Drawing.Point(2, 4);
            this.autoDetectExchangeConnectivityEditor.Name = "autoDetectExchangeConnectivityEditor";
            this.autoDetectExchangeConnectivityEditor.RadioGroup = null;
            this.autoDetectExchangeConnectivityEditor.Size = new System.Drawing.Size(322, 14);
            this.autoDetectExchangeConnectivityEditor.TabIndex = 0;
            this.autoDetectExchangeConnectivityEditor.Text = "Autodetect &Exchange connectivity settings (Recommended)";
            this.autoDetectExchangeConnectivityEditor.TextColor = System.Drawing.SystemColors.WindowText;
            this.autoDetectExchangeConnectivityEditor.CheckedChanged += new EventHandler(this.autoDetectExchangeConnectivityEditor_CheckedChanged);
            //// connectivityLabel
            this.connectivityLabel.AutoSize = true;
            this.connectivityLabel.Location = new System.Drawing.Point(43, 119);
            this.connectivityLabel.Margin = new Padding(3, 6, 3, 0);
            this.connectivityLabel.Name = "connectivityLabel";
            this.connectivityLabel.Size = new System.Drawing.Size(68, 13);
            this.connectivityLabel.TabIndex = 5;
            this.connectivityLabel.Text = "Connectivity:";
            //// manualExchangeConnectivityEditor
            this.manualExchangeConnectivityEditor.AntiAlias = false;
            this.manualExchangeConnectivityEditor.CheckBoxStyle = Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.manualExchangeConnectivityEditor.Location = new System.Drawing.Point(2, 25);
            this.manualExchangeConnectivityEditor.Name = "manualExchangeConnectivityEditor";
            this.manualExchangeConnectivityEditor.RadioGroup = null;
            this.manualExchangeConnectivityEditor.Size = new System.Drawing.Size(269, 14);
            this.manualExchangeConnectivityEditor.TabIndex = 1;
            this.manualExchangeConnectivityEditor.TabStop = false;
            this.manualExchangeConnectivityEditor.Text = "&Manually specify connectivity settings (Advanced)";
            this.manualExchangeConnectivityEditor.TextColor = System.Drawing.SystemColors.WindowText;
            this.manualExchangeConnectivityEditor.CheckedChanged += new EventHandler(this.manualExchangeConnectivityEditor_CheckedChanged);
            //// exchangeVersionLabel
            this.exchangeVersionLabel.AutoSize = true;
            this.exchangeVersionLabel.Location = new System.Drawing.Point(43, 168);
            this.exchangeVersionLabel.Margin = new Padding(3);
            this.exchangeVersionLabel.Name = "exchangeVersionLabel";
            this.exchangeVersionLabel.Size = new System.Drawing.Size(96, 13);
            this.exchangeVersionLabel.TabIndex = 7;
            this.exchangeVersionLabel.Text = "Exchange Version:";
            //// exchangeVersionEditor
            this.exchangeVersionEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.exchangeVersionEditor.DrawMode = DrawMode.OwnerDrawFixed;
            this.exchangeVersionEditor.DropDownStyle = ComboBoxStyle.DropDownList;
            this.exchangeVersionEditor.FormattingEnabled = true;
            this.exchangeVersionEditor.Location = new System.Drawing.Point(148, 164);
            this.exchangeVersionEditor.Name = "exchangeVersionEditor";
            this.exchangeVersionEditor.Size = new System.Drawing.Size(301, 21);
            this.exchangeVersionEditor.TabIndex = 8;
            this.exchangeVersionEditor.SelectedIndexChanged += new EventHandler(this.exchangeVersionEditor_SelectedIndexChanged);
            //// detectButton
            this.detectButton.AccessibleRole = AccessibleRole.PushButton;
            this.detectButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.detectButton.ColorTable = Common.UI.DotNetBar.eButtonColor.OrangeWithBackground;
            this.detectButton.Location = new System.Drawing.Point(484, 162);
            this.detectButton.Name = "detectButton";
            this.detectButton.Size = new System.Drawing.Size(58, 23);
            this.detectButton.TabIndex = 9;
            this.detectButton.Text = "Detect";
            this.detectButton.Click += new EventHandler(this.detectButton_Click);
            //// certificatePolicyLabel
            this.certificatePolicyLabel.AutoSize = true;
            this.certificatePolicyLabel.Location = new System.Drawing.Point(43, 218);
            this.certificatePolicyLabel.Margin = new Padding(3);
            this.certificatePolicyLabel.Name = "certificatePolicyLabel";
            this.certificatePolicyLabel.Size = new System.Drawing.Size(88, 13);
            this.certificatePolicyLabel.TabIndex = 12;
            this.certificatePolicyLabel.Text = "Certificate Policy:";
            //// splitMailLabel
            this.splitMailLabel.AutoSize = true;
            this.splitMailLabel.Location = new System.Drawing.Point(41, 492);
            this.splitMailLabel.Margin = new Padding(3);
            this.splitMailLabel.Name = "splitMailLabel";
            this.splitMailLabel.Size = new System.Drawing.Size(54, 13);
            this.splitMailLabel.TabIndex = 22;
            this.splitMailLabel.Text = "Split mail :";
            //// serviceLabel
            this.serviceLabel.AutoSize = true;
            this.serviceLabel.Location = new System.Drawing.Point(43, 91);
            this.serviceLabel.Margin = new Padding(3, 6, 3, 0);
            this.serviceLabel.Name = "serviceLabel";
            this.serviceLabel.Size = new System.Drawing.Size(87, 13);
            this.serviceLabel.TabIndex = 3;
            this.serviceLabel.Text = "Service Settings:";
            //// actionLabel
            this.actionLabel.AutoSize = true;
            this.actionLabel.Location = new System.Drawing.Point(43, 276);
            this.actionLabel.Margin = new Padding(3, 6, 3, 3);
            this.actionLabel.Name = "actionLabel";
            this.actionLabel.Size = new System.Drawing.Size(40, 13);
            this.actionLabel.TabIndex = 15;
            this.actionLabel.Text = "Action:";
            //// connectivityPanel
            this.connectivityPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.connectivityPanel.Controls.Add(this.manualExchangeConnectivityEditor);
            this.connectivityPanel.Controls.Add(this.autoDetectExchangeConnectivityEditor);
            this.connectivityPanel.Location = new System.Drawing.Point(143, 118);
            this.connectivityPanel.Margin = new Padding(0);
            this.connectivityPanel.Name = "connectivityPanel";
            this.connectivityPanel.Size = new System.Drawing.Size(394, 44);
            this.connectivityPanel.TabIndex = 6;
            //// actionPanel
            this.actionPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.actionPanel.Controls.Add(this.replaceOriginalEditor);
            this.actionPanel.Controls.Add(this.appendTextCheckbox);
            this.actionPanel.Controls.Add(this.doNotModifyOriginalEditor);
            this.actionPanel.Controls.Add(this.prependTextCheckbox);
            this.actionPanel.Controls.Add(this.textToPrependLabel);
            this.actionPanel.Controls.Add(this.textToPrependEditor);
            this.actionPanel.Controls.Add(this.textToAppendLabel);
            this.actionPanel.Controls.Add(this.textToAppendEditor);
            this.actionPanel.Location = new System.Drawing.Point(143, 270);
            this.actionPanel.Margin = new Padding(0);
            this.actionPanel.Name = "actionPanel";
            this.actionPanel.Size = new System.Drawing.Size(426, 146);
            this.actionPanel.TabIndex = 16;
            //// appendTextCheckbox
            this.appendTextCheckbox.AntiAlias = false;
            this.appendTextCheckbox.Location = new System.Drawing.Point(43, 95);
            this.appendTextCheckbox.Name = "appendTextCheckbox";
            this.appendTextCheckbox.Size = new System.Drawing.Size(348, 19);
            this.appendTextCheckbox.TabIndex = 5;
            this.appendTextCheckbox.Text = "&Append text to the subject line of the new message(s)";
            this.appendTextCheckbox.TextColor = System.Drawing.SystemColors.WindowText;
            this.appendTextCheckbox.CheckedChanged += new EventHandler(this.textToAppendCheckbox_CheckedChanged);
            //// prependTextCheckbox
            this.prependTextCheckbox.AntiAlias = false;
            this.prependTextCheckbox.Location = new System.Drawing.Point(43, 51);
            this.prependTextCheckbox.Name = "prependTextCheckbox";
            this.prependTextCheckbox.Size = new System.Drawing.Size(348, 19);
            this.prependTextCheckbox.TabIndex = 2;
            this.prependTextCheckbox.Text = "&Prepend text to the subject line of the new message(s)";
            this.prependTextCheckbox.TextColor = System.Drawing.SystemColors.WindowText;
            this.prependTextCheckbox.CheckedChanged += new EventHandler(this.textToPropendCheckbox_CheckedChanged);
            //// textToPrependLabel
            this.textToPrependLabel.AutoSize = true;
            this.textToPrependLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.textToPrependLabel.Location = new System.Drawing.Point(40, 76);
            this.textToPrependLabel.Name = "textToPrependLabel";
            this.textToPrependLabel.Size = new System.Drawing.Size(82, 15);
            this.textToPrependLabel.Style = Common.UI.DotNetBar.eDotNetBarStyle.OfficeXP;
            this.textToPrependLabel.TabIndex = 3;
            this.textToPrependLabel.Text = "Text to prepend:";
            //// textToPrependEditor
            this.textToPrependEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textToPrependEditor.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.textToPrependEditor.AutoCompleteSource = AutoCompleteSource.FileSystemDirectories;
            this.textToPrependEditor.Border.Class = "TextBoxBorder";
            this.textToPrependEditor.Location = new System.Drawing.Point(131, 74);
            this.textToPrependEditor.Name = "textToPrependEditor";
            this.textToPrependEditor.Size = new System.Drawing.Size(266, 20);
            this.textToPrependEditor.TabIndex = 4;
            this.textToPrependEditor.TextChanged += new EventHandler(this.textToPrependEditor_TextChanged);
            //// textToAppendLabel
            this.textToAppendLabel.AutoSize = true;
            this.textToAppendLabel.Location = new System.Drawing.Point(40, 122);
            this.textToAppendLabel.Name = "textToAppendLabel";
            this.textToAppendLabel.Size = new System.Drawing.Size(79, 15);
            this.textToAppendLabel.Style = Common.UI.DotNetBar.eDotNetBarStyle.OfficeXP;
            this.textToAppendLabel.TabIndex = 6;
            this.textToAppendLabel.Text = "Text to append:";
            //// textToAppendEditor
            this.textToAppendEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textToAppendEditor.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.textToAppendEditor.AutoCompleteSource = AutoCompleteSource.FileSystemDirectories;
            this.textToAppendEditor.Border.Class = "TextBoxBorder";
            this.textToAppendEditor.Location = new System.Drawing.Point(131, 120);
            this.textToAppendEditor.Name = "textToAppendEditor";
            this.textToAppendEditor.Size = new System.Drawing.Size(266, 20);
            this.textToAppendEditor.TabIndex = 7;
            this.textToAppendEditor.TextChanged += new EventHandler(this.textToAppendEditor_TextChanged);
            //// sentItemsLabel
            this.sentItemsLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.sentItemsLabel.Location = new System.Drawing.Point(1, 543);
            this.sentItemsLabel.Name = "sentItemsLabel";
            this.sentItemsLabel.Padding = new Padding(20, 0, 0, 0);
            this.sentItemsLabel.Size = new System.Drawing.Size(563, 18);
            this.sentItemsLabel.TabIndex = 27;
            this.sentItemsLabel.Text = "Temporary files";
            //// categoryColorPicker
            this.categoryColorPicker.AccessibleRole = AccessibleRole.PushButton;
            this.categoryColorPicker.AutoExpandOnClick = true;
            this.categoryColorPicker.ColorTable = Common.UI.DotNetBar.eButtonColor.OrangeWithBackground;
            this.categoryColorPicker.Image = (System.Drawing.Image)resources.GetObject("categoryColorPicker.Image");
            this.categoryColorPicker.Location = new System.Drawing.Point(146, 460);
            this.categoryColorPicker.Name = "categoryColorPicker";
            this.categoryColorPicker.SelectedColorImageRectangle = new System.Drawing.Rectangle(2, 2, 12, 12);
            this.categoryColorPicker.Size = new System.Drawing.Size(37, 23);
            this.categoryColorPicker.TabIndex = 21;
            this.categoryColorPicker.PopupShowing += new EventHandler(this.categoryColorPicker_PopupShowing);
            this.categoryColorPicker.SelectedColorChanged += new EventHandler(this.categoryColorPicker_SelectedColorChanged);
            //// StoreUpdateSettingsPanel
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.limitBifurcationsCheckbox);
            this.Controls.Add(this.addCategoryEditor);
            this.Controls.Add(this.messagesLabel);
            this.Controls.Add(this.splitMailEditor);
            this.Controls.Add(this.maximumNumberOfBifurcationsEditor);
            this.Controls.Add(this.cacheFolderEditor);
            this.Controls.Add(this.splitMailLabel);
            this.Controls.Add(this.cacheFolderLabel);
            this.Controls.Add(this.categoryColorPicker);
            this.Controls.Add(this.categoryColorLabel);
            this.Controls.Add(this.categoryNameEditor);
            this.Controls.Add(this.categoryNameLabel);
            this.Controls.Add(this.ignoreSSLErrorsEditor);
            this.Controls.Add(this.exchangeUrlEditor);
            this.Controls.Add(this.exchangeVersionEditor);
            this.Controls.Add(this.actionLabel);
            this.Controls.Add(this.detectButton);
            this.Controls.Add(this.exchangeUrlLabel);
            this.Controls.Add(this.sentItemsLabel);
            this.Controls.Add(this.originalItemHandlingLabel);
            this.Controls.Add(this.certificatePolicyLabel);
            this.Controls.Add(this.exchangeVersionLabel);
            this.Controls.Add(this.changeServiceButton);
            this.Controls.Add(this.cbEnabled);
            this.Controls.Add(this.generalLabel);
            this.Controls.Add(this.serviceSettingsLabel);
            this.Controls.Add(this.connectivityLabel);
            this.Controls.Add(this.serviceLabel);
            this.Controls.Add(this.connectivityPanel);
            this.Controls.Add(this.actionPanel);
            this.Name = "StoreUpdateSettingsPanel";
            this.Size = new System.Drawing.Size(569, 712);
            ((System.ComponentModel.ISupportInitialize)this.maximumNumberOfBifurcationsEditor).EndInit();
            this.connectivityPanel.ResumeLayout(false);
            this.actionPanel.ResumeLayout(false);
            this.actionPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region StoreUpdateSettingsPanel Members
        /// <summary>
        /// Tab text comes from the connector's string resources.
        /// </summary>
        public override string TabCaption
        {
            get
            {
                return Connectors.MailRules.Resources.Strings.captionStoreUpdateFeatureSettings;
            }
        }

        /// <summary>
        /// Uses the console's shared Settings icon.
        /// </summary>
        public override System.Drawing.Icon Icon
        {
            get
            {
                return Console.Resources.Icons.Settings;
            }
        }

        /// <summary>
        /// The settings object this page edits. It dereferences Configuration, so it needs
        /// Owner.Configuration to be this feature's Configuration type.
        /// </summary>
        public override PolicyProcessingEngine.PPEObject PanelOwner
        {
            get
            {
                return Configuration.FeatureSettings;
            }
        }

        /// <summary>
        /// Entry point for the page: every other member here touches controls that exist only after
        /// this has run.
        /// </summary>
        public override void Initialize()
        {
            // Must come first, because the lists and map entries below refer to controls it
            // creates.
            InitializeComponent();

            //// Force controls not to fire events and use properties - because they are not initialized yet
            this.loading = true;

            //// Populate enum lists
            this.splitMailEditor.Items.Clear();
            // SelectedIndex is later cast straight to BifurcationHandlingMode. This holds only
            // while the enum values run 0, 1, 2... in declaration order, matching the order of the
            // items added here.
            foreach (Enum bifurcationHandlingMode in Enum.GetValues(typeof(BifurcationHandlingMode)))
            {
                // Enum.GetValues returns the members sorted by underlying value, so item positions
                // follow value order.
                this.splitMailEditor.Items.Add(EnumDescriptionAttribute.GetDescription(bifurcationHandlingMode));
            }

            // These items carry the enum in their Tag, unlike the split-mode items.
            // detectButton_Click still selects by position, so the order produced here also fixes
            // what that handler stores.
            foreach (Enum exchangeVersion in Enum.GetValues(typeof(ExchangeVersion)))
            {
                // The Tag keeps the enum value, so loading and saving match by value rather than
                // by list position.
                this.exchangeVersionEditor.Items.Add(
                    new ComboItem
                        {
                            Text = EnumDescriptionAttribute.GetDescription(exchangeVersion),
                            Tag = exchangeVersion
                        });
            }

            //// Map controls
            PropertyControlMap.Add("Connectors.MailRules.Features.StoreUpdate.FeatureSettings.Enabled", cbEnabled);
            // Each entry pairs a dotted FeatureSettings property path with the control that shows
            // it, in the base page's PropertyControlMap.
            PropertyControlMap.Add("Connectors.MailRules.Features.StoreUpdate.FeatureSettings.AutoDetectSettings", autoDetectExchangeConnectivityEditor);
            PropertyControlMap.Add("Connectors.MailRules.Features.StoreUpdate.FeatureSettings.ExchangeWSUrl", exchangeUrlEditor);
            PropertyControlMap.Add("Connectors.MailRules.Features.StoreUpdate.FeatureSettings.ExchangeVersion", exchangeVersionEditor);
            PropertyControlMap.Add("Connectors.MailRules.Features.StoreUpdate.FeatureSettings.IgnoreSSLErrors", ignoreSSLErrorsEditor);
            // ConfigurationCompleted has no editor of its own and is tied to the button that opens
            // the configuration wizard.
            PropertyControlMap.Add("Connectors.MailRules.Features.StoreUpdate.FeatureSettings.ConfigurationCompleted", changeServiceButton);            
            PropertyControlMap.Add("Connectors.MailRules.Features.StoreUpdate.FeatureSettings.OriginalMessageMode", replaceOriginalEditor);
            PropertyControlMap.Add("Connectors.MailRules.Features.StoreUpdate.FeatureSettings.AddCategory", addCategoryEditor);
            PropertyControlMap.Add("Connectors.MailRules.Features.StoreUpdate.FeatureSettings.CategoryName", categoryNameEditor);
            PropertyControlMap.Add("Connectors.MailRules.Features.StoreUpdate.FeatureSettings.CategoryColor", categoryColorPicker);
            PropertyControlMap.Add("Connectors.MailRules.Features.StoreUpdate.FeatureSettings.CacheFolder", cacheFolderEditor);
            PropertyControlMap.Add("Connectors.MailRules.Features.StoreUpdate.FeatureSettings.BifurcationHandlingMode", splitMailEditor);
            PropertyControlMap.Add("Connectors.MailRules.Features.StoreUpdate.FeatureSettings.LimitBifurcations", messagesLabel);
            PropertyControlMap.Add("Connectors.MailRules.Features.StoreUpdate.FeatureSettings.TextToPrepend", textToPrependEditor);
            PropertyControlMap.Add("Connectors.MailRules.Features.StoreUpdate.FeatureSettings.TextToAppend", textToAppendEditor);            

            // From here on, user edits write through. UIFromConfiguration raises the flag again
            // for its own bulk load.
            this.loading = false;
        }

        /// <summary>
        /// Copies FeatureSettings into the controls. The base version runs first. The controls are
        /// then set under the loading flag, and the method ends with the two layout refreshes that
        /// the gated handlers skip.
        /// </summary>
        public override void UIFromConfiguration(Console.UpdateHint hint)
        {
            base.UIFromConfiguration(hint);

            //// Force controls not to fire events
            this.loading = true;

            // cbEnabled_CheckedChanged returns early here, so a reload raises no enabled-changed
            // notification.
            this.cbEnabled.Checked = Configuration.FeatureSettings.Enabled;

            // Any other mode leaves both radio buttons as they were.
            switch (Configuration.FeatureSettings.OriginalMessageMode)
            {
                case OriginalMessageMode.Replace:
                    // With loading set, any CheckedChanged this raises on either radio returns
                    // before it touches OriginalMessageMode or UpdateTextControls.
                    this.replaceOriginalEditor.Checked = true;
                    break;
                case OriginalMessageMode.DoNotReplace:
                    this.doNotModifyOriginalEditor.Checked = true;
                    break;
            }

            // addCategoryEditor_CheckedChanged is not fully gated. When this assignment changes
            // the value, the handler skips its write but still runs UpdateCategoryControls, which
            // reads the AddCategory value already stored.
            this.addCategoryEditor.Checked = Configuration.FeatureSettings.AddCategory;

            // There is no break, so the last matching item wins. If nothing matches, the earlier
            // selection stays.
            foreach (ComboItem exchangeItem in this.exchangeVersionEditor.Items)
            {
                // Tag holds a boxed ExchangeVersion, so this cast unboxes it; an item with another
                // kind of Tag would throw here.
                if ((ExchangeVersion)exchangeItem.Tag == Configuration.FeatureSettings.ExchangeVersion)
                {
                    this.exchangeVersionEditor.SelectedItem = exchangeItem;
                }
            }

            // The TextChanged handler skips its write while loading, so the URL is not echoed back
            // into the configuration.
            this.exchangeUrlEditor.Text = Configuration.FeatureSettings.ExchangeWSUrl;
            this.ignoreSSLErrorsEditor.Checked = Configuration.FeatureSettings.IgnoreSSLErrors;
            this.categoryNameEditor.Text = Configuration.FeatureSettings.CategoryName;
            // A CategoryColor whose member has no colour attribute gives Color.Empty here.
            this.categoryColorPicker.SelectedColor = GetCategoryColor(Configuration.FeatureSettings.CategoryColor);
            this.cacheFolderEditor.Text = Configuration.FeatureSettings.CacheFolder;
            // The first assignment from -1 always fires SelectedIndexChanged. That handler shows
            // or hides the split-limit controls from the configuration even while loading.
            this.splitMailEditor.SelectedIndex = (int)Configuration.FeatureSettings.BifurcationHandlingMode;
            this.limitBifurcationsCheckbox.Checked = Configuration.FeatureSettings.LimitBifurcations;
            // The editor's ValueChanged handler skips its write while loading, so the stored
            // maximum is only displayed.
            this.maximumNumberOfBifurcationsEditor.Value = Configuration.FeatureSettings.MaximumNumberOfBufircations;
            // Set directly because the checkbox handler returns early while loading.
            this.maximumNumberOfBifurcationsEditor.Enabled = this.limitBifurcationsCheckbox.Checked;
            // Setting both radios from one flag and its negation leaves one checked and the other
            // unchecked, whatever their earlier state.
            this.autoDetectExchangeConnectivityEditor.Checked = Configuration.FeatureSettings.AutoDetectSettings;
            this.manualExchangeConnectivityEditor.Checked = !Configuration.FeatureSettings.AutoDetectSettings;

            // The prepend and append checkbox handlers still call UpdateTextControls while
            // loading. That method reads only the configuration, so each of those early refreshes
            // already reflects the stored mode and flags.
            this.prependTextCheckbox.Checked = Configuration.FeatureSettings.PrependText;
            this.textToPrependEditor.Text = Configuration.FeatureSettings.TextToPrepend;
            this.appendTextCheckbox.Checked = Configuration.FeatureSettings.AppendText;
            this.textToAppendEditor.Text = Configuration.FeatureSettings.TextToAppend;

            // The handlers that would normally refresh these groups return early during loading,
            // so both refreshes run here explicitly.
            this.UpdateExchangeControls();
            this.UpdateTextControls();

            // Clearing the flag last means no handler writes back any of the values just loaded.
            this.loading = false;
        }

        /// <summary>
        /// Writes the whole form into FeatureSettings after base.ConfigurationFromUI. It overwrites
        /// whatever the per-control handlers already stored with the current control state.
        /// </summary>
        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();
            Configuration.FeatureSettings.Enabled = this.cbEnabled.Checked;

            // If neither radio button is checked, the stored mode is left unchanged.
            if (this.replaceOriginalEditor.Checked)
            {
                Configuration.FeatureSettings.OriginalMessageMode = OriginalMessageMode.Replace;
            }
            else if (this.doNotModifyOriginalEditor.Checked)
            {
                Configuration.FeatureSettings.OriginalMessageMode = OriginalMessageMode.DoNotReplace;
            }

            Configuration.FeatureSettings.AddCategory = this.addCategoryEditor.Checked;
            // An exchange version must be selected; SelectedItem is cast without a check.
            Configuration.FeatureSettings.ExchangeVersion = (ExchangeVersion)((ComboItem)this.exchangeVersionEditor.SelectedItem).Tag;
            Configuration.FeatureSettings.IgnoreSSLErrors = this.ignoreSSLErrorsEditor.Checked;
            Configuration.FeatureSettings.ExchangeWSUrl = this.exchangeUrlEditor.Text;
            Configuration.FeatureSettings.CategoryName = this.categoryNameEditor.Text;
            // The picker's Color is turned back into the enum through GetCategoryByColor's linear
            // search.
            Configuration.FeatureSettings.CategoryColor = GetCategoryByColor(this.categoryColorPicker.SelectedColor);
            Configuration.FeatureSettings.CacheFolder = this.cacheFolderEditor.Text;
            // If no item is selected, SelectedIndex is -1, and that number is cast and stored as
            // the mode.
            Configuration.FeatureSettings.BifurcationHandlingMode = (BifurcationHandlingMode)this.splitMailEditor.SelectedIndex;
            Configuration.FeatureSettings.LimitBifurcations = this.limitBifurcationsCheckbox.Checked;
            Configuration.FeatureSettings.MaximumNumberOfBufircations = this.maximumNumberOfBifurcationsEditor.Value;
            // Only the auto-detect radio is read; the manual radio is treated as its complement.
            Configuration.FeatureSettings.AutoDetectSettings = this.autoDetectExchangeConnectivityEditor.Checked;

            // The prepend and append settings are saved even when the mode is Replace and their
            // controls are disabled.
            Configuration.FeatureSettings.PrependText = this.prependTextCheckbox.Checked;
            Configuration.FeatureSettings.TextToPrepend = this.textToPrependEditor.Text;
            Configuration.FeatureSettings.AppendText = this.appendTextCheckbox.Checked;
            Configuration.FeatureSettings.TextToAppend = this.textToAppendEditor.Text;
        }

        /// <summary>
        /// Loads elements of the user interface, such as icons, which are
        /// associated with the application or the platform.
        /// </summary>
        public override void LoadUI()
        {
            this.generalLabel.Image = Common.UI.IconLibrary.ToSmallBitmap(Console.Resources.Icons.Preferences);
            this.serviceSettingsLabel.Image = Common.UI.IconLibrary.ToSmallBitmap(Connectors.MailRules.Resources.Icons.ServiceSettings);
            this.originalItemHandlingLabel.Image = Common.UI.IconLibrary.ToSmallBitmap(Connectors.MailRules.Resources.Icons.EmailFolder);
            this.sentItemsLabel.Image = Common.UI.IconLibrary.ToSmallBitmap(Connectors.MailRules.Resources.Icons.TemporaryFolder);
            // Windows versions from major 6 onward have User Account Control, so the shield icon
            // is added only there.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                // On older Windows versions the button keeps no image.
                this.changeServiceButton.Image = Common.UI.IconLibrary.ToSmallBitmap(Console.Resources.Icons.UACShield);
            }
        }

        /// <summary>
        /// Shows or hides the category name and colour controls from the stored AddCategory flag.
        /// With the designer layout, the name label at Y 440 is the top control and the colour
        /// label at Y 464, height 13, is the bottom one. Hiding therefore collapses 464 + 13 - 440
        /// = 37 pixels, and every direct child at Y 464 or lower, such as the split-mail row at
        /// 487, moves up by 37.
        /// </summary>
        private void UpdateCategoryControls()
        {
            if (Configuration.FeatureSettings.AddCategory)
            {
                ShowControls(new Control[] { this.categoryNameLabel, this.categoryColorLabel, this.categoryNameEditor, this.categoryColorPicker });
            }
            else
            {
                HideControls(new Control[] { this.categoryNameLabel, this.categoryColorLabel, this.categoryNameEditor, this.categoryColorPicker });                
            }
        }        

        /// <summary>
        /// Enables and colours the prepend and append controls in two stages, taking every input
        /// from the configuration. Example: mode DoNotReplace with PrependText true and AppendText
        /// false leaves both checkboxes enabled, enables the prepend editor and label, and disables
        /// and greys the append editor and label. Mode Replace disables and greys all six controls
        /// whatever the flags say.
        /// </summary>
        private void UpdateTextControls()
        {
            // The prepend and append controls are usable only when new items are created
            // (DoNotReplace).
            this.prependTextCheckbox.Enabled = textToPrependLabel.Enabled = this.textToPrependEditor.Enabled =
            this.appendTextCheckbox.Enabled = textToAppendLabel.Enabled = this.textToAppendEditor.Enabled = Configuration.FeatureSettings.OriginalMessageMode == OriginalMessageMode.DoNotReplace;                        

            // The colours set here for the two checkboxes are final; only the labels are
            // recoloured at the end.
            this.prependTextCheckbox.TextColor = appendTextCheckbox.TextColor = this.textToPrependLabel.ForeColor =
                Configuration.FeatureSettings.OriginalMessageMode == OriginalMessageMode.DoNotReplace ?
                System.Drawing.SystemColors.ControlText : System.Drawing.SystemColors.GrayText;

            // Repaints both checkboxes at once after their TextColor change.
            this.prependTextCheckbox.Refresh();
            this.appendTextCheckbox.Refresh(); 

            // The second stage relies on the first: each editor and its label are enabled only if
            // the mode allowed them and the matching checkbox setting is on.
            if (this.textToPrependEditor.Enabled)
            {
                this.textToPrependLabel.Enabled = this.textToPrependEditor.Enabled = Configuration.FeatureSettings.PrependText;
            }

            if (this.textToAppendEditor.Enabled)
            {
                this.textToAppendLabel.Enabled = this.textToAppendEditor.Enabled = Configuration.FeatureSettings.AppendText;
            }

            // Label colours are recomputed last because the first colour pass ignores PrependText
            // and AppendText.
            this.textToPrependLabel.ForeColor = this.textToPrependLabel.Enabled ? System.Drawing.SystemColors.ControlText : System.Drawing.SystemColors.GrayText;
            this.textToAppendLabel.ForeColor = this.textToAppendLabel.Enabled ? System.Drawing.SystemColors.ControlText : System.Drawing.SystemColors.GrayText;
        }

        private static System.Drawing.Color GetCategoryColor(CategoryColor categoryColor)
        {
            // The colour comes from the DefaultValueAttribute on the enum member, read as an HTML
            // colour. For example, "#FF0000" gives ARGB 255, 255, 0, 0. A value that is not a
            // named member finds no member and yields Color.Empty.
            MemberInfo[] memInfo = typeof(CategoryColor).GetMember(categoryColor.ToString());
            if (memInfo != null && memInfo.Length > 0)
            {
                // With inherit set to false, only attributes declared directly on the enum member
                // are read.
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(System.ComponentModel.DefaultValueAttribute), false);
                if (attrs != null && attrs.Length > 0)
                {
                    // A DefaultValue that FromHtml cannot parse is not caught here, so the
                    // exception leaves this method and reaches its callers.
                    return System.Drawing.ColorTranslator.FromHtml(((System.ComponentModel.DefaultValueAttribute)attrs[0]).Value.ToString());
                }
            }

            // A member without DefaultValueAttribute also gives Color.Empty, so all such members
            // look alike to GetCategoryByColor.
            return System.Drawing.Color.Empty;
        }

        /// <summary>
        /// Reverse lookup by linear search over CategoryColor; the first member whose colour
        /// matches wins.
        /// </summary>
        private static CategoryColor GetCategoryByColor(System.Drawing.Color color)
        {
            // Enum.GetValues sorts by underlying value, so the first match is the lowest-valued
            // member with that colour.
            foreach (Enum chosenColor in Enum.GetValues(typeof(CategoryColor)))
            {
                // Color.Equals also compares name and known-colour state, not just ARGB. Colours
                // set through CreateColorItem come from GetCategoryColor and therefore match, but
                // an equal ARGB built another way does not.
                if (GetCategoryColor((CategoryColor)chosenColor).Equals(color))
                {
                    return (CategoryColor)chosenColor;
                }
            }

            // Any colour that has no matching member maps to None.
            return CategoryColor.None;
        }

        #endregion

        #region UIEventHandlers

        #region StoreUpdateSettingsPanel Members
        /// <summary>
        /// Exposes the base page's actions unchanged.
        /// </summary>
        public override Console.ConsoleActionList Actions
        {
            get
            {
                return base.Actions;
            }
        }

        /// <summary>
        /// Builds one palette cell. The enum's description serves as the item's name, text and
        /// tooltip, and its colour comes from GetCategoryColor. Because both directions use
        /// GetCategoryColor, GetCategoryByColor can map a clicked cell back to its member.
        /// </summary>
        private Common.UI.DotNetBar.ColorItem CreateColorItem(CategoryColor categoryColor, Common.UI.DotNetBar.eColorItemBorder borders)
        {
            var colorItem = new Common.UI.DotNetBar.ColorItem(EnumDescriptionAttribute.GetDescription(categoryColor), EnumDescriptionAttribute.GetDescription(categoryColor), GetCategoryColor(categoryColor));
            colorItem.Tooltip = EnumDescriptionAttribute.GetDescription(categoryColor);
            colorItem.Border = borders;
            colorItem.GlobalItem = false;

            // Setting SelectedColor raises SelectedColorChanged, which stores the matching
            // CategoryColor in the configuration.
            colorItem.Click += (sender, e) => this.categoryColorPicker.SelectedColor = (sender as Common.UI.DotNetBar.ColorItem).Color;

            return colorItem;
        }

        #endregion
        //// General

        private void cbEnabled_CheckedChanged(object sender, EventArgs e)
        {
            // Gated handlers return here while Initialize or UIFromConfiguration is loading.
            if (loading)
            {
                return;
            }

            // The value is stored before the event is raised, so listeners see the new state.
            Configuration.FeatureSettings.Enabled = this.cbEnabled.Checked;
            Configuration.OnEnabledChanged(EventArgs.Empty);
        }

        private void changeServiceButton_Click(object sender, EventArgs e)
        {
            // Clicks come only from the user, so there is no loading check; the page itself is
            // passed alongside the configuration.
            Implementation.LaunchConfigurationWizard(Configuration, this);
        }

        //// Sent items

        private void replaceOriginalEditor_CheckedChanged(object sender, EventArgs e)
        {
            if (loading)
            {
                return;
            }

            // The mode is stored before UpdateTextControls runs, because the refresh reads the
            // mode from the configuration, not from the radios.
            Configuration.FeatureSettings.OriginalMessageMode = OriginalMessageMode.Replace;

            this.UpdateTextControls();
        }

        private void doNotModifyOriginalEditor_CheckedChanged(object sender, EventArgs e)
        {
            if (loading)
            {
                return;
            }

            // Same order as the replace handler: the refresh then sees DoNotReplace and enables
            // the prepend and append checkboxes.
            Configuration.FeatureSettings.OriginalMessageMode = OriginalMessageMode.DoNotReplace;

            this.UpdateTextControls();
        }

        private void cacheFolderEditor_TextChanged(object sender, EventArgs e)
        {
            if (loading)
            {
                return;
            }

            // The text is stored as typed; the path is not checked for existence here.
            Configuration.FeatureSettings.CacheFolder = this.cacheFolderEditor.Text;
        }

        /// <summary>
        /// Opens the folder dialog from the folder box's button. The chosen path goes into the text
        /// box, and the text box handler stores it.
        /// </summary>
        private void cacheFolderEditor_ButtonCustomClick(object sender, EventArgs e)
        {

            try
            {
                // The dialog opens at the parent of an existing cache folder. A root folder has no
                // parent; the resulting exception and any invalid path fall through to the catch
                // and use the common application data root.
                if (System.IO.Directory.Exists(Configuration.FeatureSettings.CacheFolder))
                {
                    System.IO.DirectoryInfo directory = System.IO.Directory.GetParent(Configuration.FeatureSettings.CacheFolder);
                    // Example: an existing cache folder C:\Data\Cache starts the dialog at
                    // C:\Data.
                    folderBrowserDialog.SelectedPath = directory.FullName;
                }
                else
                {
                    // With no existing stored folder, the dialog is rooted at the common
                    // application data folder.
                    folderBrowserDialog.RootFolder = Environment.SpecialFolder.CommonApplicationData;
                }
            }
            catch
            {
                folderBrowserDialog.RootFolder = Environment.SpecialFolder.CommonApplicationData;
            }

            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                // Setting Text fires TextChanged, which stores the new CacheFolder.
                this.cacheFolderEditor.Text = folderBrowserDialog.SelectedPath;
            }
        }

        private void splitMailEditor_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The show/hide below reads the configuration, not the control. It therefore runs
            // during loading too, once the value has been loaded.
            if (!loading)
            {
                Configuration.FeatureSettings.BifurcationHandlingMode = (BifurcationHandlingMode)this.splitMailEditor.SelectedIndex;
            }

            // Only UpdateFirstBifurcation shows the split-limit row. Every other mode, including a
            // value outside the list, hides it.
            switch (Configuration.FeatureSettings.BifurcationHandlingMode)
            {
                case BifurcationHandlingMode.UpdateFirstBifurcation:
                    this.ShowControls(new Control[] { this.limitBifurcationsCheckbox, this.maximumNumberOfBifurcationsEditor, this.messagesLabel });
                    break;
                default:
                    this.HideControls(new Control[] { this.limitBifurcationsCheckbox, this.maximumNumberOfBifurcationsEditor, this.messagesLabel });
                    break;
            }
        }

        private void limitBifurcationsCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            if (loading)
            {
                return;
            }

            // The flag is stored first, then the count editor is enabled or disabled to match.
            Configuration.FeatureSettings.LimitBifurcations = limitBifurcationsCheckbox.Checked;
            maximumNumberOfBifurcationsEditor.Enabled = limitBifurcationsCheckbox.Checked;
        }

        private void maximumNumberOfBifurcationsEditor_ValueChanged(object sender, EventArgs e)
        {
            if (loading)
            {
                return;
            }

            Configuration.FeatureSettings.MaximumNumberOfBufircations = maximumNumberOfBifurcationsEditor.Value;
        }

        //// Folder Category

        private void categoryNameEditor_TextChanged(object sender, EventArgs e)
        {
            if (loading)
            {
                return;
            }

            Configuration.FeatureSettings.CategoryName = this.categoryNameEditor.Text;
        }

        private void categoryColorPicker_SelectedColorChanged(object sender, EventArgs e)
        {
            if (loading)
            {
                return;
            }

            Configuration.FeatureSettings.CategoryColor = GetCategoryByColor(this.categoryColorPicker.SelectedColor);
        }

        /// <summary>
        /// The popup is rebuilt once, on its first showing, and the flag stops the rows from being
        /// added again. The code depends on the picker's fixed SubItems layout, indices 0 through
        /// 12.
        /// </summary>
        private void categoryColorPicker_PopupShowing(object sender, EventArgs e)
        {
            if (this.colorPickerConfigured)
            {
                return;
            }

            // The ampersand makes N the keyboard mnemonic of the first entry.
            this.categoryColorPicker.SubItems[0].Text = "&None";
            this.categoryColorPicker.SubItems[1].Text = "Category Color";
            // Index 2 of the stock layout is hidden outright.
            this.categoryColorPicker.SubItems[2].Visible = false;
            // Each row is cleared before it is filled, so a rerun after an exception partway
            // through replaces rows instead of appending to them.
            this.categoryColorPicker.SubItems[3].SubItems.Clear();

            // Indices 3 to 7 become a 5x5 grid of category colours. The Left, Right, Top and
            // Bottom border flags go on the grid's outer edge cells only.
            this.categoryColorPicker.SubItems[3].SubItems.AddRange(
                new Common.UI.DotNetBar.ColorItem[]
                    {
                        this.CreateColorItem(
                            CategoryColor.Red, Common.UI.DotNetBar.eColorItemBorder.Left | Common.UI.DotNetBar.eColorItemBorder.Top),
                        this.CreateColorItem(CategoryColor.Orange, Common.UI.DotNetBar.eColorItemBorder.Top),
                        this.CreateColorItem(CategoryColor.Peach, Common.UI.DotNetBar.eColorItemBorder.Top),
                        this.CreateColorItem(CategoryColor.Yellow, Common.UI.DotNetBar.eColorItemBorder.Top),
                        this.CreateColorItem(
                            CategoryColor.Green, Common.UI.DotNetBar.eColorItemBorder.Right | Common.UI.DotNetBar.eColorItemBorder.Top)
                    });
            
            // Rows 4 to 6 are interior rows: only their first and last cells carry side borders.
            this.categoryColorPicker.SubItems[4].SubItems.Clear();
            this.categoryColorPicker.SubItems[4].SubItems.AddRange(
                new Common.UI.DotNetBar.ColorItem[]
                    {
                        this.CreateColorItem(CategoryColor.Teal, Common.UI.DotNetBar.eColorItemBorder.Left),
                        this.CreateColorItem(CategoryColor.Olive, Common.UI.DotNetBar.eColorItemBorder.None),
                        this.CreateColorItem(CategoryColor.Blue, Common.UI.DotNetBar.eColorItemBorder.None),
                        this.CreateColorItem(CategoryColor.Purple, Common.UI.DotNetBar.eColorItemBorder.None),
                        this.CreateColorItem(CategoryColor.Maroon, Common.UI.DotNetBar.eColorItemBorder.Right)
                    });
            
            this.categoryColorPicker.SubItems[5].SubItems.Clear();
            this.categoryColorPicker.SubItems[5].SubItems.AddRange(
                new Common.UI.DotNetBar.ColorItem[]
                    {
                        this.CreateColorItem(CategoryColor.Steel, Common.UI.DotNetBar.eColorItemBorder.Left),
                        this.CreateColorItem(CategoryColor.DarkSteel, Common.UI.DotNetBar.eColorItemBorder.None),
                        this.CreateColorItem(CategoryColor.Gray, Common.UI.DotNetBar.eColorItemBorder.None),
                        this.CreateColorItem(CategoryColor.DarkGray, Common.UI.DotNetBar.eColorItemBorder.None),
                        this.CreateColorItem(CategoryColor.Black, Common.UI.DotNetBar.eColorItemBorder.Right)
                    });
            
            this.categoryColorPicker.SubItems[6].SubItems.Clear();
            this.categoryColorPicker.SubItems[6].SubItems.AddRange(
                new Common.UI.DotNetBar.ColorItem[]
                    {
                        this.CreateColorItem(CategoryColor.DarkRed, Common.UI.DotNetBar.eColorItemBorder.Left),
                        this.CreateColorItem(CategoryColor.DarkOrange, Common.UI.DotNetBar.eColorItemBorder.None),
                        this.CreateColorItem(CategoryColor.DarkPeach, Common.UI.DotNetBar.eColorItemBorder.None),
                        this.CreateColorItem(CategoryColor.DarkYellow, Common.UI.DotNetBar.eColorItemBorder.None),
                        this.CreateColorItem(CategoryColor.DarkGreen, Common.UI.DotNetBar.eColorItemBorder.Right)
                    });

            // Bottom row: every cell gets a Bottom border, and the two corner cells also get Left
            // or Right.
            this.categoryColorPicker.SubItems[7].SubItems.Clear();
            this.categoryColorPicker.SubItems[7].SubItems.AddRange(
                new Common.UI.DotNetBar.ColorItem[]
                    {
                        this.CreateColorItem(CategoryColor.DarkTeal, Common.UI.DotNetBar.eColorItemBorder.Left | Common.UI.DotNetBar.eColorItemBorder.Bottom),
                        this.CreateColorItem(CategoryColor.DarkOlive, Common.UI.DotNetBar.eColorItemBorder.Bottom),
                        this.CreateColorItem(CategoryColor.DarkBlue, Common.UI.DotNetBar.eColorItemBorder.Bottom),
                        this.CreateColorItem(CategoryColor.DarkPurple, Common.UI.DotNetBar.eColorItemBorder.Bottom),
                        this.CreateColorItem(CategoryColor.DarkMaroon, Common.UI.DotNetBar.eColorItemBorder.Right | Common.UI.DotNetBar.eColorItemBorder.Bottom),                        
                    });            
            
            // The remaining stock entries are hidden, so only None and the category grid stay
            // selectable.
            this.categoryColorPicker.SubItems[8].Visible = false;
            this.categoryColorPicker.SubItems[9].Visible = false;
            this.categoryColorPicker.SubItems[10].Visible = false;
            this.categoryColorPicker.SubItems[11].Visible = false;
            this.categoryColorPicker.SubItems[12].Visible = false;

            // Set only after every row is built. If building throws first, the next showing runs
            // the whole rebuild again.
            this.colorPickerConfigured = true;
        }

        //// Exchange

        private void ignoreSSLErrorsEditor_CheckedChanged(object sender, EventArgs e)
        {
            // This handler has no loading check. During UIFromConfiguration it writes back the
            // value just loaded, and after detectButton_Click it stores the store's final flag.
            Configuration.FeatureSettings.IgnoreSSLErrors = ignoreSSLErrorsEditor.Checked;
        }

        /// <summary>
        /// Finds Exchange connectivity settings for the logged-on user and writes them into the
        /// manual fields. It reads the user's mail address, then loops over autodiscover
        /// connections until the server's major version and the requested version agree. It may
        /// retry once with certificate errors ignored, and it touches the editors only when the
        /// loop finishes without returning.
        /// </summary>
        private void detectButton_Click(object sender, EventArgs e)
        {
            Messaging.Store.E2007.ExchangeStore store = null;
            bool connected = false;
            // Detection starts as Exchange2007. Example for a major-14 server: pass one connects
            // as Exchange2007, sees 14, switches to Exchange2010 and loops; pass two sees 14 with
            // Exchange2010 and stops after two connections. A major-8 server stops after one pass.
            Messaging.Store.ExchangeVersion version = Messaging.Store.ExchangeVersion.Exchange2007;
            // Filled from the logged-on user's directory entry before any connection is tried.
            string email = string.Empty;

            // The missing-mail case is thrown inside the try so that it reaches the same message
            // box as a directory lookup failure.
            try
            {
                email = DirectoryServices.LocalDirectoryEntry.Me().Mail;

                if (string.IsNullOrEmpty(email))
                {
                    // Thrown only so that the catch below handles it; its message becomes part of
                    // the dialog shown there.
                    throw new Common.MelmetoException("The user " + DirectoryServices.LocalDirectoryEntry.Me().Logon + " has no Exchange Mailbox configured.");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    "There was a problem determining currently logged on user (" + DirectoryServices.DirectoryServerSettings.CurrentUser + ") email address. Please note that currently logged on user need an Exchange mailbox for this feature to work." + Environment.NewLine + "The error returned was:" + Environment.NewLine + ex.Message + ".",
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                // Returning here leaves the Exchange editors and settings unchanged.
                return;
            }

            // Autodetect loop. Each pass builds a new store for the current version and connects
            // to the logged-on user's mailbox. A pass may clear connected and change version,
            // which forces one more pass. Server major 8 settles on Exchange2007 and major 14 settles on
            // Exchange2010, so at most one version change follows. Any early return leaves every editor
            // untouched.
            while (!connected)
            {
                // A new store is created for each pass; only the store from the last pass is read
                // after the loop.
                store = new Messaging.Store.E2007.ExchangeStore(version);
                // Assumed true up front. Only a version switch below clears it, so a pass that
                // leaves the autodiscover catch without returning still ends the loop.
                connected = true;

                try
                {
                    // Only ExchangeAutodiscoverException is handled around this call; any other
                    // exception from it leaves the handler.
                    store.ConnectToMailbox(email, true);
                }
                catch (Messaging.Store.E2007.ExchangeAutodiscoverException)
                {
                    // The SSL retry is offered only when the failing pass did not already ignore
                    // certificate errors.
                    if (!store.IgnoreSSLErrors)
                    {
                        // The default button is No. Anything but an explicit Yes abandons
                        // detection.
                        if (MessageBox.Show(
                            "Exchange connectivity settings could not be determined for the user " + DirectoryServices.LocalDirectoryEntry.Me().Logon + " while validating SSL certificates." + Environment.NewLine + "Do you want to retry ignoring SSL certificate errors? Only do this if the Exchange server uses a certificate that you know and accept.",
                            Application.ProductName,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Warning,
                            MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                        {
                            return;
                        }

                        // Exactly one retry is made with certificate errors ignored. On failure
                        // the flag is put back before the error is shown.
                        try
                        {
                            store.IgnoreSSLErrors = true;
                            // The same store is reused, so the retry keeps the version of the
                            // failed pass.
                            store.ConnectToMailbox(email, true);
                        }
                        catch (Messaging.Store.E2007.ExchangeConnectionError ex)
                        {
                            store.IgnoreSSLErrors = false;
                            MessageBox.Show(
                            ex.Message,
                            Application.ProductName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                            return;
                        }
                        catch (Exception ex)
                        {
                            store.IgnoreSSLErrors = false;
                            MessageBox.Show(
                            "There was a problem determining Exchange connectivity settings for the user " + DirectoryServices.LocalDirectoryEntry.Me().Logon + ". Please make sure that Exchange Autodiscover functionality is enabled and available to this user." + Environment.NewLine + "The error returned was:" + Environment.NewLine + ex.Message + ".",
                            Application.ProductName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                            return;
                        }
                    }
                }

                // Only major versions 8 and 14 change the version; any other server version keeps
                // the one just used. If ServerVersion is null, the loop ends after this pass.
                if (store.ServerVersion != null)
                {
                    switch (store.ServerVersion.Major)
                    {
                        // If major 8 was reached with a version other than Exchange2007, the code
                        // reconnects with Exchange2007. continue skips straight back to the loop test with
                        // connected now false.
                        case 8:
                            if (version == Messaging.Store.ExchangeVersion.Exchange2007)
                            {
                                // This break leaves only the switch. The while test then sees
                                // connected still true and ends the loop.
                                break;
                            }

                            connected = false;
                            version = Messaging.Store.ExchangeVersion.Exchange2007;
                            continue;
                        // If major 14 was reached with any version but Exchange2010, the code reconnects
                        // with Exchange2010. A second pass with Exchange2010 falls through to the break and ends the
                        // loop.
                        case 14:
                            // Any version other than Exchange2010 on a major-14 server triggers
                            // the switch, including the starting Exchange2007.
                            if (version != Messaging.Store.ExchangeVersion.Exchange2010)
                            {
                                connected = false;
                                version = Messaging.Store.ExchangeVersion.Exchange2010;
                            }

                            break;
                        default:
                            break;
                    }
                }
            }

            // These three assignments fire the editors' change handlers. Those handlers write
            // IgnoreSSLErrors, ExchangeWSUrl and ExchangeVersion into the configuration, so
            // detection updates the settings as well as the screen.
            ignoreSSLErrorsEditor.Checked = store.IgnoreSSLErrors;
            // The URL comes from the store of the last pass.
            exchangeUrlEditor.Text = store.Url.ToString();
            // The indices are positions in the list that Initialize filled in ExchangeVersion
            // declaration order. Index 1 must hold the Exchange2007 entry and index 2 the other one, or the
            // wrong version is stored.
            exchangeVersionEditor.SelectedIndex = version == Messaging.Store.ExchangeVersion.Exchange2007 ? 1 : 2;
        }

        /// <summary>
        /// Radio handler for automatic connectivity. It stores the flag and then hides the manual
        /// fields through UpdateExchangeControls.
        /// </summary>
        private void autoDetectExchangeConnectivityEditor_CheckedChanged(object sender, EventArgs e)
        {
            if (loading)
            {
                return;
            }

            Configuration.FeatureSettings.AutoDetectSettings = true;
            UpdateExchangeControls();
        }

        /// <summary>
        /// Counterpart for manual connectivity. Storing false makes UpdateExchangeControls show the
        /// version, Detect and URL fields.
        /// </summary>
        private void manualExchangeConnectivityEditor_CheckedChanged(object sender, EventArgs e)
        {
            if (loading)
            {
                return;
            }

            Configuration.FeatureSettings.AutoDetectSettings = false;
            UpdateExchangeControls();
        }

        /// <summary>
        /// Shows the five manual Exchange fields when AutoDetectSettings is false and hides them
        /// when it is true. Calling it again in the same state changes nothing, because
        /// ShowControls and HideControls return early.
        /// </summary>
        private void UpdateExchangeControls()
        {
            // This reads the configuration, so callers must store AutoDetectSettings before
            // calling it.
            if (!this.Configuration.FeatureSettings.AutoDetectSettings)
            {
                this.ShowControls(
                    new Control[]
                        {
                            this.exchangeVersionLabel,
                            this.exchangeVersionEditor,
                            this.detectButton,
                            this.exchangeUrlLabel,
                            this.exchangeUrlEditor
                        });
            }
            else
            {
                this.HideControls(
                    new Control[]
                        {
                            this.exchangeVersionLabel,
                            this.exchangeVersionEditor,
                            this.detectButton,
                            this.exchangeUrlLabel,
                            this.exchangeUrlEditor
                        });
            }
        }

        private void exchangeVersionEditor_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                // The item's Tag holds the boxed enum, which this unboxes. A selection made by
                // index in detectButton_Click also lands here and stores the version.
                Configuration.FeatureSettings.ExchangeVersion = (ExchangeVersion)((ComboItem)this.exchangeVersionEditor.SelectedItem).Tag;
            }
        }

        private void exchangeUrlEditor_TextChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                Configuration.FeatureSettings.ExchangeWSUrl = this.exchangeUrlEditor.Text;
            }
        }

        //// New Message Content

        private void addCategoryEditor_CheckedChanged(object sender, EventArgs e)
        {
            // The refresh reads AddCategory from the configuration. The designer default of
            // checked matches the initially visible category controls, so no refresh is needed
            // when loading does not change the value.
            if (!loading)
            {
                // AddCategory is stored before UpdateCategoryControls reads it.
                Configuration.FeatureSettings.AddCategory = this.addCategoryEditor.Checked;
            }

            this.UpdateCategoryControls();
        }

        /// <summary>
        /// Stores PrependText unless loading, then always reruns UpdateTextControls so the prepend
        /// editor and label follow the checkbox.
        /// </summary>
        private void textToPropendCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                Configuration.FeatureSettings.PrependText = this.prependTextCheckbox.Checked;
            }

            this.UpdateTextControls();
        }

        /// <summary>
        /// Same pattern for AppendText: the write is gated, and the refresh always runs.
        /// </summary>
        private void textToAppendCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                Configuration.FeatureSettings.AppendText = this.appendTextCheckbox.Checked;
            }

            this.UpdateTextControls();
        }

        private void textToPrependEditor_TextChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                Configuration.FeatureSettings.TextToPrepend = this.textToPrependEditor.Text;
            }
        }

        private void textToAppendEditor_TextChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                Configuration.FeatureSettings.TextToAppend = this.textToAppendEditor.Text;
            }
        }

        #endregion

        #region Control show/hide

        /// <summary>
        /// Collapses a group of controls vertically. Everything at or below the group's bottom
        /// control is moved up by the group's span. Hidden controls are moved too, so their
        /// positions stay consistent for a later ShowControls. The list must be non-empty.
        /// </summary>
        private void HideControls(IList<Control> controls)
        {
            // Layout is suspended so that the hide and the shifts settle in one layout pass. The
            // finally block resumes it on every path, including the early return.
            this.SuspendLayout();

            try
            {
                Control topControl = GetTopControl(controls);
                Control bottomControl = GetBottomControl(controls);

                // The top control's visibility stands for the whole group. Hiding an already
                // hidden group therefore returns without shifting, which keeps repeated calls from
                // moving controls twice. The finally block still resumes layout on this path.
                if (!topControl.Visible)
                {
                    return;
                }

                // This is a vertical "span" size to consider when shifting topControls at the top
                int changeHeight = bottomControl.Location.Y + bottomControl.Height - topControl.Location.Y;

                // Example of the span: with the top control at Y 514 and the bottom control at Y
                // 517 with height 20, changeHeight is 517 + 20 - 514 = 23 pixels.
                IList<Control> topControls = GetControlsBelow(bottomControl);

                // Hide controls
                foreach (Control c in controls)
                {
                    c.Visible = false;
                }

                //// Shift all topControls 
                foreach (Control c in topControls)
                {
                    // Group members are excluded, so only the surrounding controls move and the
                    // hidden group keeps its own coordinates.
                    if (!controls.Contains(c))
                    {
                        // Example: with a 37-pixel span, a control at Y 487 moves to 450.
                        c.Location = new System.Drawing.Point(c.Location.X, c.Location.Y - changeHeight);
                    }
                }
            }
            finally
            {
                this.ResumeLayout();
                // This runs even after the early return, so every call refreshes all indicators.
                RefreshValidators(this.Controls);
                // Update paints the invalidated areas right away instead of waiting for the next
                // paint message.
                this.Update();
            }
        }

        /// <summary>
        /// Mirror of HideControls. It must undo exactly the shift that HideControls applied, so the
        /// group's own positions are used for the span and are never moved.
        /// </summary>
        private void ShowControls(IList<Control> controls)
        {
            this.SuspendLayout();

            try
            {
                Control topControl = GetTopControl(controls);
                Control bottomControl = GetBottomControl(controls);

                // Showing an already visible group is a no-op, so alternating Show and Hide never
                // accumulates offsets.
                if (topControl.Visible)
                {
                    return;
                }

                // This is a vertical "span" size to consider when shifting topControls at the top
                int changeHeight = bottomControl.Location.Y + bottomControl.Height - topControl.Location.Y;

                // Gather all controls below relatively
                IList<Control> topControls = GetControlsBelow(topControl);

                // Shift all topControls 
                foreach (Control c in topControls)
                {
                    // Group members stay where they are; they still sit at the positions they held
                    // before HideControls moved everything below them.
                    if (!controls.Contains(c))
                    {
                        // Example: after a 37-pixel collapse, the control moved to Y 450 returns
                        // to 487.
                        c.Location = new System.Drawing.Point(c.Location.X, c.Location.Y + changeHeight);
                    }
                }

                // Show controls
                foreach (Control c in controls)
                {
                    // The group is made visible only after the other controls have moved, so it
                    // appears in the space just opened.
                    c.Visible = true;
                }
            }
            finally
            {
                this.ResumeLayout();
                RefreshValidators(this.Controls);
                this.Update();
            }
        }

        /// <summary>
        /// A control replaces the current top only if it lies at least Margin.Top above it.
        /// Example: a current top at Y 517 with margin 3 is replaced by an item at 514 but not by
        /// one at 515. controls[0] is read first, so an empty list throws.
        /// </summary>
        private static Control GetTopControl(IList<Control> controls)
        {
            Control topControl = controls[0];

            // Pick top most
            foreach (Control item in controls)
            {
                if (item.Location.Y <= (topControl.Location.Y - topControl.Margin.Top))
                {
                    topControl = item;
                }
            }

            return topControl;
        }

        /// <summary>
        /// Same tolerance downward, using Margin.Bottom. Ties and near-ties keep the earlier
        /// control.
        /// </summary>
        private static Control GetBottomControl(IList<Control> controls)
        {
            Control bottomControl = controls[0];

            // Pick bottom most
            foreach (Control item in controls)
            {
                if (item.Location.Y >= (bottomControl.Location.Y + bottomControl.Margin.Bottom))
                {
                    bottomControl = item;
                }
            }

            return bottomControl;
        }

        /// <summary>
        /// Only direct children of this panel are scanned. Controls inside connectivityPanel and
        /// actionPanel move with their panel and are never shifted on their own.
        /// </summary>
        private IList<Control> GetControlsBelow(Control topControl)
        {
            List<Control> topControls = new List<Control>();

            // Gather all controls below relatively
            foreach (Control control in this.Controls)
            {
                // Uses at-or-below, so the reference control itself and any control level with it
                // are included; callers skip group members themselves.
                if (control.Location.Y >= topControl.Location.Y)
                {
                    topControls.Add(control);
                }
            }

            return topControls;
        }

        /// <summary>
        /// Walks the whole control tree and updates every ValidityIndicator after each show or
        /// hide.
        /// </summary>
        private void RefreshValidators(Control.ControlCollection controls)
        {
            // Items are handled as object and cast to Control for the child check and the
            // recursion.
            foreach (object field in controls)
            {
                if (field is Common.UI.ValidityIndicator)
                {
                    ((Common.UI.ValidityIndicator)field).UpdateIndicator();
                }

                // Recurses into containers such as connectivityPanel and actionPanel, so nested
                // indicators are refreshed too.
                if (((Control)field).HasChildren)
                {
                    RefreshValidators(((Control)field).Controls);
                }
            }
        }

        #endregion
    }
}
