/*
 * Edits the quarantine mailbox held in the content filter's action settings, which it finds
 * through the owning connector. Initialize builds the single text box and registers it under the
 * QuarantineMailbox property key. UIFromConfiguration copies the stored value into the box, and
 * TextChanged and ConfigurationFromUI copy it back. Typing and browsing both end in TextChanged,
 * which writes the value into the settings between BeginUpdate and EndUpdate on the connector's
 * capability Settings. The browse button opens a picker for mail-enabled users and is hidden when
 * IsAdam is set.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.UI
{
    using System;
    using System.Windows.Forms;

    using Melmeto.Console;
    using Melmeto.Console.Wizards;
    using Melmeto.Common;
    using Melmeto.Common.UI;
    using Melmeto.Common.UI.DotNetBar;
    using Melmeto.Common.UI.DotNetBar.Controls;
    using Melmeto.DirectoryServices;
    using Melmeto.DirectoryServices.UI;
    using Melmeto.PolicyProcessingEngine;
    using Melmeto.PolicyProcessingEngine.Feature;
    using Melmeto.Console.Elements;
    
    
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderFiltering;
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification;
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content;
    using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
    
    public class QuarantineMailboxEditorPanel : PagePanel<Feature>
    {
        /// <summary>
        /// Search root handed to the picker by reference on every browse, so whatever the picker
        /// leaves in it is passed on the next click.
        /// </summary>
        private LocalDirectoryEntry searchRoot;
        private System.ComponentModel.IContainer components = null;
        private TextBoxX quarantineMailboxEditor;

        #region Implmenting Abstract PagePanel
        
        /// <summary>
        /// Resolves the owner afresh through GetPanelOwner on every read, so the panel edits
        /// whatever action settings are found under the connector at that moment.
        /// </summary>
        private ActionSettings TypedOwner
        {
            get
            {
                return GetPanelOwner();
            }
        }
        
        public QuarantineMailboxEditorPanel() : base() { }
        
        public override PPEObject PanelOwner
        {
            get
            {
                return this.GetPanelOwner();
            }
        }

        #endregion
        public override void Initialize()
        {
            this.InitializeComponent();
                        
            // With IsAdam set the browse button is hidden, so the mailbox can only be typed.
            if (ExchangeInformation.Default.IsAdam)
            {
                quarantineMailboxEditor.ButtonCustom.Visible = false;
            }
            // The key is the full property path of QuarantineMailbox, which ties this text box to
            // that setting in the shared control map.
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.ActionSettings.QuarantineMailbox", this.quarantineMailboxEditor);
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);
            // Setting Text here raises TextChanged, which writes the same value back to the
            // settings inside a BeginUpdate/EndUpdate pair.
            this.quarantineMailboxEditor.Text = this.TypedOwner.QuarantineMailbox;
        }
        
        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();
            this.TypedOwner.QuarantineMailbox = this.quarantineMailboxEditor.Text;
        }

        private void quarantineMailboxEditor_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The finally block keeps BeginUpdate and EndUpdate paired even when the
                // assignment throws.
                this.CapabilitySettings.BeginUpdate();
                this.TypedOwner.QuarantineMailbox = this.quarantineMailboxEditor.Text;
            }
            finally
            {
                this.CapabilitySettings.EndUpdate();
            }
        }

        private void quarantineMailboxEditor_ButtonCustomClick(object sender, EventArgs e)
        {
            string adUser = DirectoryEntryPickerForm.BrowseForMailEnabledUser(ref this.searchRoot);
            // A null or empty result leaves the box unchanged; otherwise setting Text raises
            // TextChanged, which stores the choice.
            if (!string.IsNullOrEmpty(adUser))
            {
                this.quarantineMailboxEditor.Text = adUser;
            }
        }

        private ActionSettings GetPanelOwner()
        {
            // Expects the owner's parent to be a Connector with a feature whose configuration is a
            // Configuration, and that configuration to hold a ContentFilter; the first match of
            // each is used.
            Configuration configuration = (this.Owner.Parent as Connector).Features.Find(delegate(Feature feature)
                                                      {
                                                          return feature.Configuration is Configuration;
                                                      }).Configuration as Configuration;
            ContentFilter contentFilter = configuration.AllProviders.Find(delegate(ClassificationProvider provider)
                                                    {
                                                        return provider is ContentFilter;
                                                    }) as ContentFilter;
            return contentFilter.ActionSettings;
        }

        private Settings CapabilitySettings
        {
            get
            {
                // Returns the Settings of the first capability on the connector whose settings are
                // of that type, or null when there is none.
                foreach (Capability capability in (this.Owner.Parent as Melmeto.PolicyProcessingEngine.Connector).Capabilities)
                {
                    if (capability.Settings as Settings != null)
                    {
                        return capability.Settings as Settings;
                    }
                }
                return null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.quarantineMailboxEditor = new TextBoxX();
            this.SuspendLayout();
            // 
            // quarantineMailboxEditor
            // 
            this.quarantineMailboxEditor.Border.Class = "TextBoxBorder";
            this.quarantineMailboxEditor.ButtonCustom.Visible = true;
            this.quarantineMailboxEditor.Location = new System.Drawing.Point(0, 0);
            this.quarantineMailboxEditor.Name = "quarantineMailboxEditor";
            this.quarantineMailboxEditor.Size = new System.Drawing.Size(349, 20);
            this.quarantineMailboxEditor.TabIndex = 13;
            this.quarantineMailboxEditor.ButtonCustomClick += new System.EventHandler(this.quarantineMailboxEditor_ButtonCustomClick);
            this.quarantineMailboxEditor.TextChanged += new System.EventHandler(this.quarantineMailboxEditor_TextChanged);
            // 
            // QuarantineMailboxEditorPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.quarantineMailboxEditor);
            this.Name = "QuarantineMailboxEditorPanel";
            this.Size = new System.Drawing.Size(372, 20);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
