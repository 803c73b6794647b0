/*
 * Renders an HTML preview of the disclaimer template chosen in the owner's configuration, and can
 * set a directory user's mail address as the sender of every preview message. LoadPreviewData is
 * the single path that builds the preview. It runs from LoadUI, from configuration updates after
 * LoadUI, from Edit when the editor reports a change, from toggling the checkbox, and from Apply.
 * The panel holds one writer from the template designer at a time, keeps it from finalization
 * while held, and disposes it when it is replaced or the panel is disposed. LoadPreviewData reads
 * controls built in Initialize, so Initialize has to run first.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;
using Melmeto.Common.Gallery.Feature;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.Editors;
using Melmeto.Connectors.MailRules.Disclaimers;
using Melmeto.Connectors.MailRules.Templates;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Data.Converters;
using Melmeto.Data.Templates;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;

namespace Melmeto.Capabilities.MailRules.MailDisclaimers.ConfigurationWizard
{
    /// <summary>
    /// Wizard page that shows the selected disclaimer template as HTML, optionally with a chosen
    /// user as sender.
    /// </summary>
    public class TemplatePreviewPanel : Melmeto.Console.Elements.PagePanel<Policy>
    {
        /// <summary>
        /// Starts false and is set only by LoadUI, never reset, so after the first LoadUI every
        /// configuration update goes through to the controls.
        /// </summary>
        private bool uiInitialized;

        /// <summary>
        /// An `as` cast, so this is null when the owner's configuration is of another type.
        /// </summary>
        private Connectors.MailRules.Disclaimers.Configuration Configuration
        {
            get { return PanelOwner as Connectors.MailRules.Disclaimers.Configuration; }
        }

        public override PPEObject PanelOwner
        {
            get { return Owner.Configuration; }
        }

        public override void LoadUI()
        {
            base.LoadUI();

            uiInitialized = true;
            // Builds the preview at once, so the page shows the current template without waiting
            // for a configuration update.
            LoadPreviewData();
        }

        public override void UIFromConfiguration(Melmeto.Console.UpdateHint hint)
        {
            base.UIFromConfiguration(hint);

            // Before LoadUI runs the controls are not ready, so configuration updates change
            // nothing on this page until then.
            if(uiInitialized)
            {
                if (Configuration.Template != null)
                {
                    LoadPreviewData();
                    buttonEdit.Enabled = true;
                    cbUseUserPreview.Enabled = true;
                    // The resolver follows the checkbox and is only usable while a template is
                    // chosen.
                    drUser.Enabled = cbUseUserPreview.Checked;
                }
                else
                {
                    buttonEdit.Enabled = false;
                    cbUseUserPreview.Enabled = false;
                    drUser.Enabled = false;
                }
            }
        }

        public override void Initialize()
        {
            InitializeComponent();
            // Limits lookups to mail-enabled entries, since the chosen entry's address becomes the
            // preview sender.
            drUser.DirectoryEntryResolution.Filter = StandardQueries.MailEnabled;
            drUser.DirectoryEntryResolution.ResolutionStatusChange += Recipient_ResolutionStatusChange;

            // The Edit button takes its small icon from the owning capability's resources; this
            // needs Owner.Capability to be set before Initialize runs.
            buttonEdit.Image = IconLibrary.ToSmallBitmap(Owner.Capability.Settings.Resources.EditPolicyIcon);
            base.Initialize();
        }

        private void LoadPreviewData()
        {
            if(Configuration.Template != null)
            {
                // Precondition: the template's gallery entry is a MailRulesTemplate whose designer
                // is a MailRulesTemplateDesigner; the `as` casts give null otherwise and the next
                // member access fails.
                var rules = Configuration.Template.GalleryEntry as MailRulesTemplate;
                var designer = rules.Designer as MailRulesTemplateDesigner;
                // Clears any sender set by an earlier preview, so unchecking the box or clearing
                // the user falls back to the template's own preview messages.
                designer.PreviewEnvelopes = null;

                // A user only overrides the sender once the box is checked and the resolver holds
                // an item; otherwise the cleared envelopes leave the designer with its default
                // preview.
                if (cbUseUserPreview.Checked && drUser.DirectoryEntryResolution.SelectedItem != null)
                {
                    // Refills the envelopes cleared above so there are messages to rewrite; each
                    // one gets the same sender, built from the selected entry's mail address.
                    designer.LoadDefaultPreviewMessages();
                    foreach (var envelope in designer.PreviewEnvelopes.Values)
                    {
                        envelope.Message.From = MailUser.Create(SmtpMailAddress.Create(drUser.DirectoryEntryResolution.SelectedItem.Mail));
                    }
                }

                // The designer may return the writer this panel already holds. The old one is
                // disposed only when a different writer replaces it, and its finalizer is
                // re-registered first because it was suppressed when that writer was stored.
                var previousWriter = htmlWriter;
                htmlWriter = designer.HtmlPreview;
                if (previousWriter != null && !ReferenceEquals(previousWriter, htmlWriter))
                {
                    GC.ReRegisterForFinalize(previousWriter);
                    previousWriter.Dispose();
                }
                // The preview control receives the writer's text as a string, so later changes to
                // the writer do not reach the display until the next rebuild.
                htmlPreviewPanel.HtmlPreview = htmlWriter.ToString();
                // The writer stays alive after this call, so its finalizer is suppressed here;
                // Dispose re-registers it before disposing so the same writer is not disposed
                // twice.
                GC.SuppressFinalize(htmlWriter);
            }
        }

        private HtmlTextWriter htmlWriter;

        /// <summary>
        /// Designer components are released only on an explicit Dispose, while the held writer is
        /// released on both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The writer is released whether or not disposing is true, since it was kept from
            // finalization while held by this panel.
            if (htmlWriter != null)
            {
                GC.ReRegisterForFinalize(htmlWriter);
                htmlWriter.Dispose();
            }

            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        private ButtonItem buttonEdit;
        private Bar commandBar;
        private CheckBoxItem cbUseUserPreview;
        private ControlContainerItem resolverControlContainer;
        private DirectoryEntryResolver drUser;
        private HtmlPreviewPanel htmlPreviewPanel;
        private PanelEx borderPanel;
        private ButtonItem buttonApply;
        private System.Windows.Forms.Label infoLabel;

        #region Event handling
        private void buttonEdit_Click(Object sender, EventArgs e)
        {
            if(Configuration.Template != null)
            {
                // The preview is rebuilt only when the editor reports a change.
                if (TemplateLibraryHelper.Edit(Configuration.Template, this))
                {
                    LoadPreviewData();
                }
            }
        }

        #endregion

        /// <summary>
        /// Raised by the resolver as its lookup state changes; any state other than the three
        /// listed, such as a lookup still running, keeps Apply disabled.
        /// </summary>
        void Recipient_ResolutionStatusChange(object sender, EventArgs args)
        {
            // Apply is enabled once resolution has finished, even with an error, so the preview
            // can be rebuilt with whatever item the resolver holds.
            if (drUser.DirectoryEntryResolution.ResolutionStatus == ResolutionStatus.Completed
                || drUser.DirectoryEntryResolution.ResolutionStatus == ResolutionStatus.Error
                || drUser.DirectoryEntryResolution.ResolutionStatus == ResolutionStatus.Resolved)
            {
                buttonApply.Enabled = true;
            }
            else
            {
                buttonApply.Enabled = false;
            }
        }

        private void cbUseUserPreview_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            drUser.Enabled = cbUseUserPreview.Checked;
            // Re-checks the Apply state at once, because toggling the box raises no resolution
            // event.
            Recipient_ResolutionStatusChange(sender, EventArgs.Empty);
            LoadPreviewData();
        }

        /// <summary>
        /// Rebuilds the preview with whatever entry the resolver now holds; no preview is built
        /// while the checkbox is unchecked, since LoadPreviewData then ignores the resolver.
        /// </summary>
        private void buttonApply_Click(object sender, EventArgs e)
        {
            LoadPreviewData();
        }
		
		#region Component Initialization

        /// <summary>
        /// Lays out an info label at the top, the bordered preview in the middle and a command bar
        /// docked at the bottom holding the checkbox, resolver, Apply and Edit. The resolver and
        /// Apply start disabled to match an unchecked box with nothing resolved yet.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TemplatePreviewPanel));
            this.buttonEdit = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.commandBar = new Melmeto.Common.UI.DotNetBar.Bar();
            this.drUser = new Melmeto.DirectoryServices.UI.DirectoryEntryResolver();
            this.cbUseUserPreview = new Melmeto.Common.UI.DotNetBar.CheckBoxItem();
            this.resolverControlContainer = new Melmeto.Common.UI.DotNetBar.ControlContainerItem();
            this.buttonApply = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.htmlPreviewPanel = new Melmeto.Common.UI.Editors.HtmlPreviewPanel();
            this.borderPanel = new Melmeto.Common.UI.DotNetBar.PanelEx();
            this.infoLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.commandBar)).BeginInit();
            this.commandBar.SuspendLayout();
            this.borderPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonEdit
            // 
            this.buttonEdit.BeginGroup = true;
            this.buttonEdit.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.TextOnlyAlways;
            this.buttonEdit.ImagePaddingHorizontal = 8;
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.Text = "Edit...";
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            // 
            // commandBar
            // 
            this.commandBar.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
            this.commandBar.AutoCreateCaptionMenu = false;
            this.commandBar.AutoSyncBarCaption = true;
            this.commandBar.BarType = Melmeto.Common.UI.DotNetBar.eBarType.StatusBar;
            this.commandBar.CanAutoHide = false;
            this.commandBar.CanCustomize = false;
            this.commandBar.CanDockLeft = false;
            this.commandBar.CanDockRight = false;
            this.commandBar.CanDockTab = false;
            this.commandBar.CanDockTop = false;
            this.commandBar.CanReorderTabs = false;
            this.commandBar.CanUndock = false;
            this.commandBar.Controls.Add(this.drUser);
            this.commandBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.commandBar.Items.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {
            this.cbUseUserPreview,
            this.resolverControlContainer,
            this.buttonApply,
            this.buttonEdit});
            this.commandBar.Location = new System.Drawing.Point(0, 452);
            this.commandBar.Name = "commandBar";
            this.commandBar.RoundCorners = false;
            this.commandBar.Size = new System.Drawing.Size(640, 28);
            this.commandBar.Stretch = true;
            this.commandBar.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2003;
            this.commandBar.TabIndex = 1;
            this.commandBar.TabStop = false;
            // 
            // drUser
            // 
            this.drUser.Border.Class = "TextBoxBorder";
            this.drUser.ButtonCustom.Visible = true;
            this.drUser.Enabled = false;
            this.drUser.Location = new System.Drawing.Point(145, 2);
            this.drUser.Name = "drUser";
            this.drUser.Size = new System.Drawing.Size(418, 23);
            this.drUser.TabIndex = 25;
            // 
            // cbUseUserPreview
            // 
            this.cbUseUserPreview.Name = "cbUseUserPreview";
            this.cbUseUserPreview.Text = "Display Data from User";
            this.cbUseUserPreview.CheckedChanged += new Melmeto.Common.UI.DotNetBar.CheckBoxChangeEventHandler(this.cbUseUserPreview_CheckedChanged);
            // 
            // resolverControlContainer
            // 
            this.resolverControlContainer.AllowItemResize = true;
            this.resolverControlContainer.Control = this.drUser;
            this.resolverControlContainer.MenuVisibility = Melmeto.Common.UI.DotNetBar.eMenuVisibility.VisibleAlways;
            this.resolverControlContainer.Name = "resolverControlContainer";
            this.resolverControlContainer.Stretch = true;
            // 
            // buttonApply
            // 
            this.buttonApply.Enabled = false;
            this.buttonApply.ImagePaddingHorizontal = 8;
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Text = "&Apply";
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // htmlPreviewPanel
            // 
            this.htmlPreviewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.htmlPreviewPanel.Location = new System.Drawing.Point(1, 1);
            this.htmlPreviewPanel.Name = "htmlPreviewPanel";
            this.htmlPreviewPanel.Size = new System.Drawing.Size(638, 408);
            this.htmlPreviewPanel.TabIndex = 0;
            // 
            // borderPanel
            // 
            this.borderPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.borderPanel.CanvasColor = System.Drawing.SystemColors.Control;
            this.borderPanel.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2003;
            this.borderPanel.Controls.Add(this.htmlPreviewPanel);
            this.borderPanel.Location = new System.Drawing.Point(0, 42);
            this.borderPanel.Name = "borderPanel";
            this.borderPanel.Padding = new System.Windows.Forms.Padding(1);
            this.borderPanel.Size = new System.Drawing.Size(640, 410);
            this.borderPanel.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.borderPanel.Style.Border = Melmeto.Common.UI.DotNetBar.eBorderType.SingleLine;
            this.borderPanel.Style.BorderColor.ColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.borderPanel.Style.ForeColor.ColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.BarDockedText;
            this.borderPanel.Style.GradientAngle = 90;
            this.borderPanel.TabIndex = 2;
            // 
            // infoLabel
            // 
            this.infoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.infoLabel.Location = new System.Drawing.Point(0, 0);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(640, 39);
            this.infoLabel.TabIndex = 3;
            this.infoLabel.Text = resources.GetString("infoLabel.Text");
            // 
            // TemplatePreviewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.infoLabel);
            this.Controls.Add(this.borderPanel);
            this.Controls.Add(this.commandBar);
            this.Name = "TemplatePreviewPanel";
            this.Size = new System.Drawing.Size(640, 480);
            ((System.ComponentModel.ISupportInitialize)(this.commandBar)).EndInit();
            this.commandBar.ResumeLayout(false);
            this.borderPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }


}
