/*
 * Shows the content filter's custom allowed and blocked phrase lists as one tab page. Initialize
 * builds the controls, maps the two setting names to their description labels and hands both
 * editors the same CustomWordsSettings object. UIFromConfiguration then binds each editor to its
 * own list. The settings object and the lists are both read through Owner, so both Initialize and
 * each refresh need Owner to be a ContentFilter.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Console.Elements;
using Melmeto.Console;
using Melmeto.Common.Imaging.Icons;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.UI
{
    /// <summary>
    /// Content Filter Settings Page - This allows user to edit filter words lists.
    /// </summary>
    public class CustomWordsSettingsPanel : PagePanel<ClassificationProvider>
    {
        /// <summary>
        /// Uses the same cast through object as the other pages: it throws InvalidCastException if
        /// Owner is not a ContentFilter, and it reads the value again on every access.
        /// </summary>
        private CustomWordsSettings CustomWordsSettings { get { return ((ContentFilter)(object)Owner).CustomWordsSettings; } }

        public override void Initialize()
        {
            base.Initialize();

            InitializeComponent();

            // The keys must match the settings' full names exactly, and only the description
            // labels are mapped.
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.CustomWordsSettings.WhiteList", whiteListInfoLabel);
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.CustomWordsSettings.BlackList", blockListInfoLabel);

            whiteListLabel.Image = Common.UI.IconLibrary.ToSmallBitmap(Resources.Icons.WhiteList);
            blockListLabel.Image = Common.UI.IconLibrary.ToSmallBitmap(Resources.Icons.BlockList);

            whiteListEditor.ValueEditorLabel = "Phrase to allow:";
            // Both editors get the same whole CustomWordsSettings object. This has to come after
            // InitializeComponent, which creates the editors with WordsSettings set to null.
            whiteListEditor.WordsSettings = CustomWordsSettings;

            blockListEditor.ValueEditorLabel = "Phrase to block:";
            blockListEditor.WordsSettings = CustomWordsSettings;

            whiteListEditor.AddNewCaption = blockListEditor.AddNewCaption = "Add new phrase";
            whiteListEditor.EditCaption = blockListEditor.EditCaption = "Edit phrase";
        }

        #region PagePanel Overrides

        public override Melmeto.PolicyProcessingEngine.PPEObject PanelOwner
        {
            get { return CustomWordsSettings; }
        }

        public override string TabCaption
        {
            get { return "Custom Words"; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof(Melmeto.Capabilities.MailRules.AntiSpam.Resources.Icons), "CustomWords"))); }
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);

            // WhiteList goes to the allow editor and BlockList to the block editor. Binding again
            // on each refresh picks up replaced lists.
            whiteListEditor.Collection = CustomWordsSettings.WhiteList;
            blockListEditor.Collection = CustomWordsSettings.BlockList;
        }

        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();
        }

        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Puts the allow section at the top (header 3, editor 41) and the block section below it
        /// (header 204, editor 259). The block description gets a height of 27, about twice the 13
        /// used by the single-line labels, to fit its longer text.
        /// </summary>
        private void InitializeComponent()
        {
            this.blockListInfoLabel = new System.Windows.Forms.Label();
            this.whiteListInfoLabel = new System.Windows.Forms.Label();
            this.whiteListLabel = new Melmeto.Common.UI.IconLabel();
            this.blockListLabel = new Melmeto.Common.UI.IconLabel();
            this.whiteListEditor = new FilterGoodPhraseEditorControl();
            this.blockListEditor = new FilterBadPhraseEditorControl();
            this.SuspendLayout();

            this.blockListInfoLabel.Location = new Point(29, 229);
            this.blockListInfoLabel.Name = "blockListInfoLabel";
            this.blockListInfoLabel.Size = new Size(475, 27);
            this.blockListInfoLabel.TabIndex = 4;
            this.blockListInfoLabel.Text = "Messages containing these words or phrases will be blocked, unless the message contains a word or phrase from the Allow List above:";

            this.whiteListInfoLabel.Location = new Point(29, 25);
            this.whiteListInfoLabel.Name = "whiteListInfoLabel";
            this.whiteListInfoLabel.Size = new Size(249, 13);
            this.whiteListInfoLabel.TabIndex = 1;
            this.whiteListInfoLabel.Text = "Allow messages containing these words or phrases:";

            this.whiteListLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.whiteListLabel.Location = new Point(3, 3);
            this.whiteListLabel.Name = "whiteListLabel";
            this.whiteListLabel.Padding = new Padding(20, 0, 0, 0);
            this.whiteListLabel.Size = new Size(544, 18);
            this.whiteListLabel.TabIndex = 0;
            this.whiteListLabel.Text = "Allow List";

            this.blockListLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.blockListLabel.Location = new Point(3, 204);
            this.blockListLabel.Name = "blockListLabel";
            this.blockListLabel.Padding = new Padding(20, 0, 0, 0);
            this.blockListLabel.Size = new Size(544, 18);
            this.blockListLabel.TabIndex = 3;
            this.blockListLabel.Text = "Block List";

            this.whiteListEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.whiteListEditor.Location = new Point(32, 41);
            this.whiteListEditor.Name = "whiteListEditor";
            this.whiteListEditor.Size = new Size(495, 157);
            this.whiteListEditor.TabIndex = 2;
            this.whiteListEditor.WordsSettings = null;

            this.blockListEditor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.blockListEditor.Location = new Point(32, 259);
            this.blockListEditor.Name = "blockListEditor";
            this.blockListEditor.Size = new Size(495, 157);
            this.blockListEditor.TabIndex = 5;
            this.blockListEditor.WordsSettings = null;

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.blockListEditor);
            this.Controls.Add(this.whiteListEditor);
            this.Controls.Add(this.blockListInfoLabel);
            this.Controls.Add(this.whiteListInfoLabel);
            this.Controls.Add(this.whiteListLabel);
            this.Controls.Add(this.blockListLabel);
            this.Name = "CustomWordsSettingsPanel";
            this.Size = new Size(552, 436);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label blockListInfoLabel;
        private System.Windows.Forms.Label whiteListInfoLabel;
        private Melmeto.Common.UI.IconLabel whiteListLabel;
        private Melmeto.Common.UI.IconLabel blockListLabel;
        private FilterGoodPhraseEditorControl whiteListEditor;
        private FilterBadPhraseEditorControl blockListEditor;
    }
}
