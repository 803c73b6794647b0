/*
 * Shows a modal dialog that edits a Spelling instance's options and user word list. The Load
 * handler copies the speller's settings and user words into the controls, and the user word list
 * is then edited only inside the list box. OkButton_Click writes everything back and replaces the
 * speller's user words. Cancel writes nothing, so the speller stays unchanged. After every list
 * change, UpdateUI sets the Edit, Remove and Clear buttons to match the selection and item count.
 */
using System;
using System.Windows.Forms;
using Melmeto.Common.UI;

namespace Melmeto.Common.Spelling
{
    /// <summary>
    /// The form is internal and is built around one Spelling instance. Until OK is clicked, the
    /// list box holds the only working copy of the user words.
    /// </summary>
    internal class OptionForm : MelmetoForm
    {
        /// <summary>
        /// This is the form's CancelButton and has DialogResult Cancel, so clicking it or pressing
        /// Escape closes the dialog without running any handler in this class.
        /// </summary>
        private DevComponents.DotNetBar.ButtonX CancelBtn;
        /// <summary>
        /// The designer creates this container, and the three tab items are registered with it.
        /// Dispose releases it, and the null check there covers a form whose InitializeComponent
        /// never ran.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private DevComponents.DotNetBar.Controls.CheckBoxX IgnoreDigitsCheck;
        private DevComponents.DotNetBar.Controls.CheckBoxX IgnoreUpperCheck;
        private System.Windows.Forms.Label lbllabel1;
        /// <summary>
        /// This is the form's AcceptButton, so pressing Enter runs OkButton_Click just as a click
        /// does.
        /// </summary>
        private DevComponents.DotNetBar.ButtonX OkButton;
        /// <summary>
        /// Passed in by the constructor, read in the Load handler and written only in
        /// OkButton_Click.
        /// </summary>
        private Spelling SpellChecker;
        private DevComponents.DotNetBar.Controls.TextBoxX txtCopyright;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Load writes the setting through Value, but OkButton_Click reads it back by parsing Text.
        /// </summary>
        private UI.Editors.IntegerInput MaxSuggestions;
        private UI.Editors.IntegerInput MaxErrors;
        /// <summary>
        /// Selection mode is MultiExtended, so SelectedIndices can hold several entries. Edit,
        /// Remove and Add all rely on that count.
        /// </summary>
        private ListBox userWordListBox;
        #region Designer Fields
        private FlowLayoutPanel flowLayoutPanel1;
        private DevComponents.DotNetBar.ButtonX RemoveButton;
        private DevComponents.DotNetBar.ButtonX EditButton;
        private DevComponents.DotNetBar.ButtonX AddButton;
        private DevComponents.DotNetBar.ButtonX ClearButton;
        private DevComponents.DotNetBar.TabControl tabs;
        private DevComponents.DotNetBar.TabControlPanel generalTabPanel;
        private DevComponents.DotNetBar.TabItem tiGeneral;
        private DevComponents.DotNetBar.TabControlPanel dictionaryTabPanel;
        private DevComponents.DotNetBar.TabItem tiDictionary;
        private DevComponents.DotNetBar.TabControlPanel userDictionaryTabPanel;
        private DevComponents.DotNetBar.TabItem tiUserDictionary;
        #endregion
        private DevComponents.DotNetBar.Controls.CheckBoxX IgnoreHtmlCheck;

        /// <summary>
        /// The speller is stored before InitializeComponent, and the Load handler dereferences it,
        /// so it must not be null.
        /// </summary>
        public OptionForm(Spelling speller)
        {
            this.SpellChecker = speller;
            // Required for Designer support
            this.InitializeComponent();
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Each check box maps one-to-one onto a Configuration flag. These three assignments
            // run before the parses below, so they take effect even if a parse later throws.
            SpellChecker.Configuration.IgnoreWordsWithDigits = IgnoreDigitsCheck.Checked;
            SpellChecker.Configuration.IgnoreAllCapsWords = IgnoreUpperCheck.Checked;
            SpellChecker.Configuration.IgnoreHtml = IgnoreHtmlCheck.Checked;
            // MaxSuggestions is parsed with the speller's culture and MaxErrors with the thread's
            // current culture. If either parse throws, the user word list below is never rewritten
            // and the form stays open.
            SpellChecker.Configuration.MaxSuggestions = int.Parse(this.MaxSuggestions.Text, SpellChecker.CurrentCulture);
            SpellChecker.Configuration.MaxErrors = int.Parse(this.MaxErrors.Text);

            // Update User words
            SpellChecker.Dictionary.UserWords.Clear();
            // Words are handed to AddUserWord in the order they appear in the list box.
            foreach (var item in userWordListBox.Items)
            {
                SpellChecker.AddUserWord(item.ToString());
            }

            // OkButton's DialogResult is OK, so the caller's ShowDialog returns OK.
            this.Close();
        }

        /// <summary>
        /// Overwrites the designer defaults (10 suggestions, 3 errors, upper case and HTML checked)
        /// with the speller's current values. The list is cleared first so a repeated Load does not
        /// duplicate words.
        /// </summary>
        private void OptionForm_Load(object sender, EventArgs e)
        {
            IgnoreDigitsCheck.Checked = SpellChecker.Configuration.IgnoreWordsWithDigits;
            IgnoreUpperCheck.Checked = SpellChecker.Configuration.IgnoreAllCapsWords;
            IgnoreHtmlCheck.Checked = SpellChecker.Configuration.IgnoreHtml;
            // The values are copied straight into Value, which replaces the designer defaults of
            // 10 and 3.
            MaxSuggestions.Value = SpellChecker.Configuration.MaxSuggestions;
            MaxErrors.Value = SpellChecker.Configuration.MaxErrors;
            userWordListBox.Items.Clear();
            foreach (string userWord in SpellChecker.Dictionary.UserWords)
            {
                userWordListBox.Items.Add(userWord);
            }
            txtCopyright.Text = SpellChecker.Dictionary.Copyright;
        }

        protected override void Dispose(bool disposing)
        {
            // The components container is only disposed on an explicit Dispose, never from a
            // finalizer.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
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
            this.MaxErrors = new UI.Editors.IntegerInput();
            this.MaxSuggestions = new UI.Editors.IntegerInput();
            this.label2 = new System.Windows.Forms.Label();
            this.IgnoreHtmlCheck = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lbllabel1 = new System.Windows.Forms.Label();
            this.IgnoreUpperCheck = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.IgnoreDigitsCheck = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.txtCopyright = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.label1 = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.AddButton = new DevComponents.DotNetBar.ButtonX();
            this.EditButton = new DevComponents.DotNetBar.ButtonX();
            this.RemoveButton = new DevComponents.DotNetBar.ButtonX();
            this.ClearButton = new DevComponents.DotNetBar.ButtonX();
            this.userWordListBox = new System.Windows.Forms.ListBox();
            this.OkButton = new DevComponents.DotNetBar.ButtonX();
            this.CancelBtn = new DevComponents.DotNetBar.ButtonX();
            this.tabs = new DevComponents.DotNetBar.TabControl();
            this.userDictionaryTabPanel = new DevComponents.DotNetBar.TabControlPanel();
            this.tiUserDictionary = new DevComponents.DotNetBar.TabItem(this.components);
            this.dictionaryTabPanel = new DevComponents.DotNetBar.TabControlPanel();
            this.tiDictionary = new DevComponents.DotNetBar.TabItem(this.components);
            this.generalTabPanel = new DevComponents.DotNetBar.TabControlPanel();
            this.tiGeneral = new DevComponents.DotNetBar.TabItem(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.MaxErrors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxSuggestions)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabs)).BeginInit();
            this.tabs.SuspendLayout();
            this.userDictionaryTabPanel.SuspendLayout();
            this.dictionaryTabPanel.SuspendLayout();
            this.generalTabPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // MaxErrors
            // 
            // 
            // 
            // 
            this.MaxErrors.BackgroundStyle.Class = "DateTimeInputBackground";
            this.MaxErrors.Location = new System.Drawing.Point(8, 116);
            this.MaxErrors.Name = "MaxErrors";
            this.MaxErrors.ShowUpDown = true;
            this.MaxErrors.Size = new System.Drawing.Size(38, 20);
            this.MaxErrors.TabIndex = 13;
            this.MaxErrors.Value = 3;
            // 
            // MaxSuggestions
            // 
            // 
            // 
            // 
            this.MaxSuggestions.BackgroundStyle.Class = "DateTimeInputBackground";
            this.MaxSuggestions.Location = new System.Drawing.Point(8, 86);
            this.MaxSuggestions.Name = "MaxSuggestions";
            this.MaxSuggestions.ShowUpDown = true;
            this.MaxSuggestions.Size = new System.Drawing.Size(38, 20);
            this.MaxSuggestions.TabIndex = 12;
            this.MaxSuggestions.Value = 10;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(46, 119);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(264, 16);
            this.label2.TabIndex = 11;
            this.label2.Text = "Maximum &Errors Count";
            // 
            // IgnoreHtmlCheck
            // 
            this.IgnoreHtmlCheck.BackColor = System.Drawing.Color.Transparent;
            this.IgnoreHtmlCheck.Checked = true;
            this.IgnoreHtmlCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.IgnoreHtmlCheck.CheckValue = "Y";
            this.IgnoreHtmlCheck.Location = new System.Drawing.Point(30, 52);
            this.IgnoreHtmlCheck.Name = "IgnoreHtmlCheck";
            this.IgnoreHtmlCheck.Size = new System.Drawing.Size(296, 24);
            this.IgnoreHtmlCheck.TabIndex = 9;
            this.IgnoreHtmlCheck.Text = "Ignore HTML Tags";
            this.IgnoreHtmlCheck.TextColor = System.Drawing.SystemColors.WindowText;
            // 
            // lbllabel1
            // 
            this.lbllabel1.BackColor = System.Drawing.Color.Transparent;
            this.lbllabel1.Location = new System.Drawing.Point(46, 89);
            this.lbllabel1.Name = "lbllabel1";
            this.lbllabel1.Size = new System.Drawing.Size(264, 16);
            this.lbllabel1.TabIndex = 8;
            this.lbllabel1.Text = "Maximum &Suggestion Count";
            // 
            // IgnoreUpperCheck
            // 
            this.IgnoreUpperCheck.BackColor = System.Drawing.Color.Transparent;
            this.IgnoreUpperCheck.Checked = true;
            this.IgnoreUpperCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.IgnoreUpperCheck.CheckValue = "Y";
            this.IgnoreUpperCheck.Location = new System.Drawing.Point(30, 28);
            this.IgnoreUpperCheck.Name = "IgnoreUpperCheck";
            this.IgnoreUpperCheck.Size = new System.Drawing.Size(296, 24);
            this.IgnoreUpperCheck.TabIndex = 2;
            this.IgnoreUpperCheck.Text = "Ignore Words in all &Upper Case";
            this.IgnoreUpperCheck.TextColor = System.Drawing.SystemColors.WindowText;
            // 
            // IgnoreDigitsCheck
            // 
            this.IgnoreDigitsCheck.BackColor = System.Drawing.Color.Transparent;
            this.IgnoreDigitsCheck.Location = new System.Drawing.Point(30, 4);
            this.IgnoreDigitsCheck.Name = "IgnoreDigitsCheck";
            this.IgnoreDigitsCheck.Size = new System.Drawing.Size(296, 24);
            this.IgnoreDigitsCheck.TabIndex = 1;
            this.IgnoreDigitsCheck.Text = "Ignore Words with &Digits";
            this.IgnoreDigitsCheck.TextColor = System.Drawing.SystemColors.WindowText;
            // 
            // txtCopyright
            // 
            this.txtCopyright.BackColor = System.Drawing.SystemColors.Window;
            // 
            // 
            // 
            this.txtCopyright.Border.Class = "TextBoxBorder";
            this.txtCopyright.Location = new System.Drawing.Point(7, 20);
            this.txtCopyright.Multiline = true;
            this.txtCopyright.Name = "txtCopyright";
            this.txtCopyright.ReadOnly = true;
            this.txtCopyright.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtCopyright.Size = new System.Drawing.Size(364, 132);
            this.txtCopyright.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(4, 1);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(208, 16);
            this.label1.TabIndex = 1;
            this.label1.Text = "Dictionary Copyright:";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this.AddButton);
            this.flowLayoutPanel1.Controls.Add(this.EditButton);
            this.flowLayoutPanel1.Controls.Add(this.RemoveButton);
            this.flowLayoutPanel1.Controls.Add(this.ClearButton);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(294, 3);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(82, 152);
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // AddButton
            // 
            this.AddButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.AddButton.Location = new System.Drawing.Point(3, 3);
            this.AddButton.Name = "AddButton";
            this.AddButton.Size = new System.Drawing.Size(75, 23);
            this.AddButton.TabIndex = 2;
            this.AddButton.Text = "&Add";
            this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // EditButton
            // 
            this.EditButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.EditButton.Location = new System.Drawing.Point(3, 32);
            this.EditButton.Name = "EditButton";
            this.EditButton.Size = new System.Drawing.Size(75, 23);
            this.EditButton.TabIndex = 1;
            this.EditButton.Text = "&Edit";
            this.EditButton.Click += new System.EventHandler(this.EditButton_Click);
            // 
            // RemoveButton
            // 
            this.RemoveButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.RemoveButton.Enabled = false;
            this.RemoveButton.Location = new System.Drawing.Point(3, 58);
            this.RemoveButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.RemoveButton.Name = "RemoveButton";
            this.RemoveButton.Size = new System.Drawing.Size(75, 23);
            this.RemoveButton.TabIndex = 0;
            this.RemoveButton.Text = "&Remove";
            this.RemoveButton.Click += new System.EventHandler(this.RemoveButton_Click);
            // 
            // ClearButton
            // 
            this.ClearButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.ClearButton.Location = new System.Drawing.Point(3, 126);
            this.ClearButton.Margin = new System.Windows.Forms.Padding(3, 42, 3, 3);
            this.ClearButton.Name = "ClearButton";
            this.ClearButton.Size = new System.Drawing.Size(75, 23);
            this.ClearButton.TabIndex = 3;
            this.ClearButton.Text = "&Clear";
            this.ClearButton.Click += new System.EventHandler(this.ClearButton_Click);
            // 
            // userWordListBox
            // 
            this.userWordListBox.ColumnWidth = 120;
            this.userWordListBox.FormattingEnabled = true;
            this.userWordListBox.IntegralHeight = false;
            this.userWordListBox.Location = new System.Drawing.Point(3, 3);
            this.userWordListBox.Name = "userWordListBox";
            this.userWordListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.userWordListBox.Size = new System.Drawing.Size(290, 150);
            this.userWordListBox.TabIndex = 0;
            this.userWordListBox.SelectedIndexChanged += new System.EventHandler(this.userWordListBox_SelectedIndexChanged);
            this.userWordListBox.DoubleClick += new System.EventHandler(this.EditButton_Click);
            // 
            // OkButton
            // 
            this.OkButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.OkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OkButton.Location = new System.Drawing.Point(226, 194);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(75, 23);
            this.OkButton.TabIndex = 6;
            this.OkButton.Text = "&OK";
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // CancelBtn
            // 
            this.CancelBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.CancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.Location = new System.Drawing.Point(314, 194);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(75, 23);
            this.CancelBtn.TabIndex = 7;
            this.CancelBtn.Text = "&Cancel";
            // 
            // tabs
            // 
            this.tabs.BackColor = System.Drawing.Color.FromArgb(194,217,247);
            this.tabs.CanReorderTabs = false;
            // 
            // 
            // 
            // 
            // 
            // 
            this.tabs.ColorScheme.TabBackground = System.Drawing.Color.FromArgb(194,217,247);
            this.tabs.ColorScheme.TabBackground2 = System.Drawing.Color.FromArgb(194,217,247);
            this.tabs.ColorScheme.TabItemBackgroundColorBlend.AddRange(new DevComponents.DotNetBar.BackgroundColorBlend[] {
            new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(215,230,249), 0F),
            new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(199, 220, 248), 0.45F),
            new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(179, 208, 245), 0.45F),
            new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(215, 229, 247), 1F)});
            this.tabs.ColorScheme.TabItemHotBackgroundColorBlend.AddRange(new DevComponents.DotNetBar.BackgroundColorBlend[] {
            new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(255, 253, 235), 0F),
            new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(255, 236, 168), 0.45F),
            new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(255, 218, 89), 0.45F),
            new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(255, 230, 141), 1F)});
            this.tabs.ColorScheme.TabItemSelectedBackgroundColorBlend.AddRange(new DevComponents.DotNetBar.BackgroundColorBlend[] {
            new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.White, 0F),
            new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(253, 253, 254), 0.45F),
            new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(253, 253, 254), 0.45F),
            new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.FromArgb(253, 253, 254), 1F)});
            this.tabs.Controls.Add(this.generalTabPanel);
            this.tabs.Controls.Add(this.userDictionaryTabPanel);
            this.tabs.Controls.Add(this.dictionaryTabPanel);
            this.tabs.Location = new System.Drawing.Point(12, 3);
            this.tabs.Name = "tabs";
            // 
            // 
            // 
            // 
            // 
            // 
            this.tabs.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.tabs.SelectedTabIndex = 0;
            this.tabs.ShowFocusRectangle = false;
            this.tabs.Size = new System.Drawing.Size(377, 181);
            this.tabs.Style = DevComponents.DotNetBar.eTabStripStyle.Office2007Document;
            this.tabs.TabIndex = 8;
            this.tabs.TabLayoutType = DevComponents.DotNetBar.eTabLayoutType.SingleLine;
            this.tabs.Tabs.Add(this.tiGeneral);
            this.tabs.Tabs.Add(this.tiDictionary);
            this.tabs.Tabs.Add(this.tiUserDictionary);
            // 
            // userDictionaryTabPanel
            // 
            this.userDictionaryTabPanel.Controls.Add(this.flowLayoutPanel1);
            this.userDictionaryTabPanel.Controls.Add(this.userWordListBox);
            this.userDictionaryTabPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.userDictionaryTabPanel.Location = new System.Drawing.Point(0, 22);
            this.userDictionaryTabPanel.Name = "userDictionaryTabPanel";
            this.userDictionaryTabPanel.Padding = new System.Windows.Forms.Padding(1);
            this.userDictionaryTabPanel.Size = new System.Drawing.Size(377, 159);
            // 
            // 
            // 
            this.userDictionaryTabPanel.Style.BackColor1.Color = System.Drawing.Color.FromArgb(253, 253, 254);
            this.userDictionaryTabPanel.Style.BackColor2.Color = System.Drawing.Color.FromArgb(157, 188, 227);
            this.userDictionaryTabPanel.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.userDictionaryTabPanel.Style.BorderColor.Color = System.Drawing.Color.FromArgb(146, 165, 199);
            this.userDictionaryTabPanel.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
            | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.userDictionaryTabPanel.Style.GradientAngle = 90;
            this.userDictionaryTabPanel.TabIndex = 3;
            this.userDictionaryTabPanel.TabItem = this.tiUserDictionary;
            // 
            // tiUserDictionary
            // 
            this.tiUserDictionary.AttachedControl = this.userDictionaryTabPanel;
            this.tiUserDictionary.Name = "tiUserDictionary";
            this.tiUserDictionary.Text = "User Dictionary";
            // 
            // dictionaryTabPanel
            // 
            this.dictionaryTabPanel.Controls.Add(this.txtCopyright);
            this.dictionaryTabPanel.Controls.Add(this.label1);
            this.dictionaryTabPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dictionaryTabPanel.Location = new System.Drawing.Point(0, 22);
            this.dictionaryTabPanel.Name = "dictionaryTabPanel";
            this.dictionaryTabPanel.Padding = new System.Windows.Forms.Padding(1);
            this.dictionaryTabPanel.Size = new System.Drawing.Size(377, 159);
            // 
            // 
            // 
            this.dictionaryTabPanel.Style.BackColor1.Color = System.Drawing.Color.FromArgb(253, 253, 254);
            this.dictionaryTabPanel.Style.BackColor2.Color = System.Drawing.Color.FromArgb(157, 188, 227);
            this.dictionaryTabPanel.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.dictionaryTabPanel.Style.BorderColor.Color = System.Drawing.Color.FromArgb(146, 165, 199);
            this.dictionaryTabPanel.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
            | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.dictionaryTabPanel.Style.GradientAngle = 90;
            this.dictionaryTabPanel.TabIndex = 2;
            this.dictionaryTabPanel.TabItem = this.tiDictionary;
            // 
            // tiDictionary
            // 
            this.tiDictionary.AttachedControl = this.dictionaryTabPanel;
            this.tiDictionary.Name = "tiDictionary";
            this.tiDictionary.Text = "Dictionary";
            // 
            // generalTabPanel
            // 
            this.generalTabPanel.Controls.Add(this.MaxErrors);
            this.generalTabPanel.Controls.Add(this.IgnoreDigitsCheck);
            this.generalTabPanel.Controls.Add(this.MaxSuggestions);
            this.generalTabPanel.Controls.Add(this.IgnoreUpperCheck);
            this.generalTabPanel.Controls.Add(this.label2);
            this.generalTabPanel.Controls.Add(this.lbllabel1);
            this.generalTabPanel.Controls.Add(this.IgnoreHtmlCheck);
            this.generalTabPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.generalTabPanel.Location = new System.Drawing.Point(0, 22);
            this.generalTabPanel.Name = "generalTabPanel";
            this.generalTabPanel.Padding = new System.Windows.Forms.Padding(1);
            this.generalTabPanel.Size = new System.Drawing.Size(377, 159);
            // 
            // 
            // 
            this.generalTabPanel.Style.BackColor1.Color = System.Drawing.Color.FromArgb(253, 253, 254);
            this.generalTabPanel.Style.BackColor2.Color = System.Drawing.Color.FromArgb(157, 188, 227);
            this.generalTabPanel.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.generalTabPanel.Style.BorderColor.Color = System.Drawing.Color.FromArgb(146, 165, 199);
            this.generalTabPanel.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
            | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.generalTabPanel.Style.GradientAngle = 90;
            this.generalTabPanel.TabIndex = 1;
            this.generalTabPanel.TabItem = this.tiGeneral;
            // 
            // tiGeneral
            // 
            this.tiGeneral.AttachedControl = this.generalTabPanel;
            this.tiGeneral.Name = "tiGeneral";
            this.tiGeneral.Text = "General";
            // 
            // OptionForm
            // 
            this.AcceptButton = this.OkButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.CancelButton = this.CancelBtn;
            this.ClientSize = new System.Drawing.Size(402, 226);
            this.Controls.Add(this.tabs);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.OkButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Options";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.OptionForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.MaxErrors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxSuggestions)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabs)).EndInit();
            this.tabs.ResumeLayout(false);
            this.userDictionaryTabPanel.ResumeLayout(false);
            this.dictionaryTabPanel.ResumeLayout(false);
            this.generalTabPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Edit needs exactly one selected word, Remove needs at least one, and Clear needs a
        /// non-empty list.
        /// </summary>
        private void UpdateUI()
        {
            // UpdateUI is not called from Load. Until the first list change, the buttons keep
            // their designer states: Remove disabled, Edit and Clear enabled.
            bool itemSelected = userWordListBox.SelectedIndices.Count > 0;
            bool oneItemSelected = userWordListBox.SelectedIndices.Count == 1;

            EditButton.Enabled = oneItemSelected;
            RemoveButton.Enabled = itemSelected;
            // If the list is empty, Clear is disabled even when the selection is also empty.
            ClearButton.Enabled = userWordListBox.Items.Count > 0;
        }

        /// <summary>
        /// This handler runs on every selection change, including changes made in code through
        /// SelectedIndices.
        /// </summary>
        private void userWordListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// Also wired to the list box DoubleClick. With exactly one word selected it edits that
        /// word in place; with none or several selected it behaves as Add.
        /// </summary>
        private void EditButton_Click(object sender, EventArgs e)
        {
            if (userWordListBox.SelectedIndices.Count == 1)
            {
                // The item is read at the single selected index and converted to a string for
                // WordForm.
                string word = Convert.ToString(userWordListBox.Items[userWordListBox.SelectedIndices[0]]);

                // The using block disposes the WordForm whether or not the user confirms the edit.
                using (WordForm form = new WordForm())
                {
                    if (form.EditWord(word) == System.Windows.Forms.DialogResult.OK)
                    {
                        // The word is written back at the same index, so its position in the list
                        // is kept.
                        userWordListBox.Items[userWordListBox.SelectedIndices[0]] = form.Word;
                    }
                }
            }
            else
                AddButton.PerformClick();
            // Edit can also run the Add path, and either path can change the selection, so the
            // buttons are refreshed afterward.
            UpdateUI();
        }

        /// <summary>
        /// Clearing the selection first means only words added by this call end up selected.
        /// </summary>
        private void AddButton_Click(object sender, EventArgs e)
        {
            // AddNewWord returns the text the user entered. A null or empty result adds nothing,
            // but the selection has already been cleared.
            string enteredWord = new WordForm().AddNewWord();
            userWordListBox.SelectedIndices.Clear();

            if (!string.IsNullOrEmpty(enteredWord))
            {
                // The entered text is split on spaces. Each piece is added and selected only if an
                // equal item is not already in the list. Example: if the list holds "cat",
                // entering "cat dog" adds and selects only "dog".
                string[] words = enteredWord.Split(new[] { char.Parse(" ") }, StringSplitOptions.RemoveEmptyEntries);
                // RemoveEmptyEntries drops the blanks produced by repeated spaces. For example, "a
                // b" gives two words, "a" and "b", instead of three pieces.
                foreach (string word in words)
                {
                    // A piece counts as already present only if an item equal to it exists. A word
                    // repeated within one entry is therefore added once, because its second
                    // occurrence finds the first.
                    if (userWordListBox.Items.IndexOf(word) < 0)
                    {
                        userWordListBox.Items.Add(word);
                        // The index is looked up again after Add so the new item can be selected.
                        // Adding to SelectedIndices extends the multi-selection instead of
                        // replacing it.
                        userWordListBox.SelectedIndices.Add(userWordListBox.Items.IndexOf(word));
                    }
                }
            }

            UpdateUI();
        }

        /// <summary>
        /// The confirmation defaults to No.
        /// </summary>
        private void RemoveButton_Click(object sender, EventArgs e)
        {
            // The prompt shows the number of selected words, for example "3 word(s)". Button2
            // makes No the default, so pressing Enter cancels the removal.
            if (MessageBox.Show("Are you sure to delete " + userWordListBox.SelectedIndices.Count + " word(s)", "Please confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                // The flag is true when a pass ends without removing anything, which is what stops
                // the loop.
                bool deleted = false;
                // Each pass removes the first still-selected index and restarts, because removal
                // shifts the later indices. Example: with items 1 and 3 selected, the first pass
                // removes 1, the old item 3 is now at index 2 and still selected, and the next
                // pass removes it. The loop ends when no selection remains.
                while (!deleted)
                {
                    deleted = true;
                    // The break means each pass runs this body at most once, removing only the
                    // lowest selected index.
                    for (int i = 0; i < userWordListBox.SelectedIndices.Count; i++)
                    {
                        userWordListBox.Items.RemoveAt(userWordListBox.SelectedIndices[i]);
                        deleted = false;
                        break;
                    }
                }
            }

            // After a removal nothing is selected, so Edit and Remove become disabled. Clear stays
            // enabled only if words remain.
            UpdateUI();
        }

        /// <summary>
        /// Empties the list with no confirmation. The dictionary is only changed if OK is clicked
        /// later.
        /// </summary>
        private void ClearButton_Click(object sender, EventArgs e)
        {
            // The selection is cleared before the items so that no selection refers to an item
            // that is gone.
            userWordListBox.SelectedIndices.Clear();
            userWordListBox.Items.Clear();
            // With no items and no selection, this leaves Edit, Remove and Clear all disabled.
            UpdateUI();
        }
    }
}
