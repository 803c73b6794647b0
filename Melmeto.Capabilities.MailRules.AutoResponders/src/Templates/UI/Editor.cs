/*
 * Hosts a modal editor for one auto-response template, switching between lazily built HTML, rich
 * text, plain text and code-behind editor controls that all share one designer object.
 * EditGalleryEntry stores the template and its designer, then shows the form. On load the HTML tab
 * is selected, and each tab change goes through SetSelectedTab and ActivateEditor to create, wire
 * and show that tab's editor. Each tab switch or editor ribbon change removes and re-merges the
 * save bar, plus the preview bar when the active editor's panel is a preview. The recipient
 * resolver and Apply button rewrite the designer's preview envelopes, and closing flushes every
 * created editor before the dirty prompt or validation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.AutoResponders.Resources;
using Melmeto.Common;
using Melmeto.Common.Help;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.Editors;
using Melmeto.Data.Templates;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.Messaging;
using ButtonItem = Melmeto.Common.UI.DotNetBar.ButtonItem;

namespace Melmeto.Capabilities.MailRules.AutoResponders.Templates.UI
{
    public class Editor : MelmetoForm
    {
        /// <summary>
        /// Set by the resolver status handler and read by the Enter key handler, which applies the
        /// preview recipient only while this is true.
        /// </summary>
        private bool acceptAction;
        /// <summary>
        /// Backing fields for the editor properties below; each stays null until its property is
        /// first read.
        /// </summary>
        private HtmlEditorControl m_HtmlEditorControl;
        private RtfEditorControl m_RtfEditorControl;
        private PlainTextEditorControl m_PlainTextEditorControl;
        private CodeBehindEditorControl m_CodeBehindEditor;

        private System.ComponentModel.IContainer components;
        private Melmeto.Common.UI.DotNetBar.RibbonControl ribbonControl;
        private Melmeto.Common.UI.DotNetBar.RibbonPanel htmlRibbonPanel;
        private Melmeto.Common.UI.DotNetBar.RibbonPanel richTextRibbonPanel;
        private Melmeto.Common.UI.DotNetBar.RibbonTabItem htmlTab;
        private Melmeto.Common.UI.DotNetBar.RibbonTabItem rtfTab;
        private Melmeto.Common.UI.DotNetBar.RibbonPanel plainTextRibbonPanel;
        private Melmeto.Common.UI.DotNetBar.RibbonPanel codeBehindPanel;
        private Melmeto.Common.UI.DotNetBar.RibbonTabItem plainTextTab;
        private Melmeto.Common.UI.DotNetBar.RibbonTabItem codeBehindTab;
        private System.Windows.Forms.Panel editorHostPanel;
        private Melmeto.Common.UI.DotNetBar.RibbonBarMergeContainer previewUsersContainer;
        private Melmeto.Common.UI.DotNetBar.RibbonBar previewRibbonBar;
        private Melmeto.Common.UI.DotNetBar.ButtonItem biApply;
        private Melmeto.Common.UI.DotNetBar.LabelItem lblTo;
        private Melmeto.Common.UI.DotNetBar.RibbonBarMergeContainer saveActionContrainer;
        private Melmeto.Common.UI.DotNetBar.RibbonBar saveActionRibbonBar;
        private Melmeto.Common.UI.DotNetBar.ButtonItem biSaveClose;
        private Melmeto.DirectoryServices.UI.DirectoryEntryResolver drToUser;
        private Melmeto.Common.UI.DotNetBar.ControlContainerItem fromContainer;
        private Melmeto.Common.UI.DotNetBar.SuperTooltip superTooltip;

        /// <summary>
        /// Set by EditGalleryEntry before the dialog is shown; the closing handlers read its Dirty
        /// flag, so opening the form by a bare ShowDialog leaves it null when the form closes.
        /// </summary>
        private AutoResponseTemplate Template { get; set; }
        /// <summary>
        /// Taken from the template. Every editor receives it on first activation, Apply rebuilds
        /// preview messages through it, and the OK close validates it.
        /// </summary>
        private AutoResponseTemplateDesigner Designer { get; set; }

        /// <summary>
        /// Created on first read, so an editor exists only once its tab has been selected.
        /// </summary>
        private HtmlEditorControl htmlEditorControl
        {
            get
            {
                if (m_HtmlEditorControl == null)
                {
                    m_HtmlEditorControl = new HtmlEditorControl();
                }
                return m_HtmlEditorControl;
            }
        }

        /// <summary>
        /// The rich text editor is created with its insert-image button hidden.
        /// </summary>
        private RtfEditorControl rtfEditorControl
        {
            get
            {
                if (m_RtfEditorControl == null)
                {
                    m_RtfEditorControl = new RtfEditorControl
                        {
                            InsertImageButtonHidden = true
                        };

                }
                return m_RtfEditorControl;
            }
        }

        private PlainTextEditorControl plainTextEditorControl
        {
            get
            {
                if (m_PlainTextEditorControl == null)
                {
                    m_PlainTextEditorControl = new PlainTextEditorControl();
                }
                return m_PlainTextEditorControl;
            }
        }

        private CodeBehindEditorControl codeBehindEditor
        {
            get
            {
                if (m_CodeBehindEditor == null)
                {
                    m_CodeBehindEditor = new CodeBehindEditorControl();
                }
                return m_CodeBehindEditor;
            }
        }

        /// <summary>
        /// Reads the machine registry switch on every call, and the tab shows only when the value
        /// converts to 1. Convert.ToInt32 turns null into 0, and any exception from the lookup or
        /// the conversion is caught, so both cases hide the tab.
        /// </summary>
        private bool ShowCodeBehindEditor
        {
            get
            {
                try
                {
                    return (Convert.ToInt32(Information.LocalMachineRegistryRoot.GetValue("ShowCodeBehindEditor")) == 1);
                }
                catch
                {
                    return false;
                }
            }
        }

        public Editor()
        {
            SupportLoosingActivation = true;
            InitializeComponent();
            // Visibility is fixed once per form instance, so a changed registry value takes effect
            // only in a new form.
            codeBehindTab.Visible = ShowCodeBehindEditor;
            // Limits what the recipient box can resolve to the mail rules user query.
            drToUser.DirectoryEntryResolution.Filter = StandardQueries.MailRulesUser;
            // These two subscriptions are removed in Dispose before the resolver is disposed.
            drToUser.DirectoryEntryResolution.ResolutionStatusChange += DirectoryEntryResolution_ResolutionStatusChange;
            drToUser.KeyDown += DirectoryEntryResolution_KeyDown;
        }

        /// <summary>
        /// Unhooks the resolver events, then disposes the resolver, preview bar, created editors
        /// and ribbon. Each field is nulled, so a repeated call skips it, and the designer
        /// container and base form are disposed last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (drToUser != null)
            {
                drToUser.DirectoryEntryResolution.ResolutionStatusChange -= DirectoryEntryResolution_ResolutionStatusChange;
                drToUser.KeyDown -= DirectoryEntryResolution_KeyDown;
                drToUser.Dispose();
                drToUser = null;
            }
            if (previewRibbonBar != null)
            {
                previewRibbonBar.Dispose();
                previewRibbonBar = null;
            }
            if (previewRibbonBar != null)
            {
                previewRibbonBar.Dispose();
                previewRibbonBar = null;
            }
            if (m_HtmlEditorControl != null)
            {
                m_HtmlEditorControl.Dispose();
                m_HtmlEditorControl = null;
            }
            if (m_RtfEditorControl != null)
            {
                m_RtfEditorControl.Dispose();
                m_RtfEditorControl = null;
            }
            if (m_PlainTextEditorControl != null)
            {
                m_PlainTextEditorControl.Dispose();
                m_PlainTextEditorControl = null;
            }
            if (ribbonControl != null)
            {
                ribbonControl.Dispose();
                ribbonControl = null;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Calls the static assembly loaders of three editor types before the form is used. Any
        /// exception is swallowed, so callers never see a failure from this method.
        /// </summary>
        public void PreloadEditors()
        {
            try
            {
                HtmlEditorControl.LoadAssemblies();
                RtfEditorControl.LoadAssemblies();
                PlainTextEditorControl.LoadAssemblies();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the ShowDialog result. If the designer cast fails, the template is null or the
        /// dialog throws, it shows the exception and returns Abort.
        /// </summary>
        public DialogResult EditGalleryEntry(AutoResponseTemplate template, IWin32Window parent)
        {
            try
            {
                Template = template;
                Designer = (AutoResponseTemplateDesigner)template.Designer;
                return ShowDialog(parent);
            }
            catch (Exception ex)
            {
                ExceptionMessageBox.Show(parent, ex);
                return DialogResult.Abort;
            }
        }

        /// <summary>
        /// Only editors already activated are in Editors, so tabs never opened have nothing to
        /// flush.
        /// </summary>
        private void FlushChanges()
        {
            Editors.ForEach(delegate(EditorBase editor) { editor.FlushChanges(); });
        }

        /// <summary>
        /// Runs on every ribbon tab change. Both merged bars are removed first, so the later merge
        /// lands on the newly selected tab rather than staying on the old one.
        /// </summary>
        private void SetSelectedTab(RibbonTabItem newTab)
        {
            ribbonControl.SuspendLayout();
            previewUsersContainer.RemoveMergedRibbonBars(ribbonControl);
            saveActionContrainer.RemoveMergedRibbonBars(ribbonControl);
            using (new WaitCursor())
            {
                if (newTab == htmlTab)
                {
                    ActivateEditor(htmlEditorControl);
                }

                if (newTab == rtfTab)
                {
                    ActivateEditor(rtfEditorControl);
                }

                if (newTab == plainTextTab)
                {
                    ActivateEditor(plainTextEditorControl);
                }

                if (newTab == codeBehindTab)
                {
                    ActivateEditor(codeBehindEditor);
                }
            }
            // The save bar is inserted on every tab, but the preview bar only when the shown
            // editor's current panel is a preview. For example, a preview panel gets both bars,
            // while any other panel gets only Save & Close.
            saveActionContrainer.MergeIntoRibbonTabItemName = ribbonControl.SelectedRibbonTabItem.Name;
            saveActionContrainer.MergeInsertRibbonBars(ribbonControl);
            if ((CurrentEditor != null) && (CurrentEditor.CurrentEditorPanel != null) && CurrentEditor.CurrentEditorPanel.IsPreview)
            {
                previewUsersContainer.MergeIntoRibbonTabItemName = ribbonControl.SelectedRibbonTabItem.Name;
                previewUsersContainer.MergeRibbonBars(ribbonControl);
            }
            ribbonControl.ResumeLayout();
        }

        /// <summary>
        /// The first visible entry in Editors; ActivateEditor keeps at most one visible. Null
        /// before any editor has been activated.
        /// </summary>
        private EditorBase CurrentEditor
        {
            get
            {
                foreach (EditorBase editor in Editors)
                {
                    if (editor.Visible)
                    {
                        return editor;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Editors in the order they were first activated; it also records which lazy editors are
        /// already wired, hosted and holding the designer.
        /// </summary>
        private readonly List<EditorBase> Editors = new List<EditorBase>();

        private void ActivateEditor(EditorBase editorControl)
        {
            editorHostPanel.SuspendLayout();
            // First activation only: docks the control, subscribes to its ribbon changes, hands
            // over the designer and hosts it. Later switches reuse the control without adding
            // duplicate event handlers.
            if (!Editors.Contains(editorControl))
            {
                editorControl.Dock = DockStyle.Fill;
                editorControl.RibbonModified += Editor_RibbonModified;
                editorControl.SetDesigner(Designer);
                editorHostPanel.Controls.Add(editorControl);
                Editors.Add(editorControl);
            }
            // Shows the chosen editor and hides all others, which is what CurrentEditor relies on.
            foreach (Control editor in Editors)
            {
                editor.Visible = (editor == editorControl);
            }
            editorControl.Focus();
            editorHostPanel.ResumeLayout();
        }

        private void ribbonControl_SelectedRibbonTabChanged(object sender, EventArgs e)
        {
            SetSelectedTab(ribbonControl.SelectedRibbonTabItem);
        }

        private void SignatureEditor_Load(object sender, EventArgs e)
        {
            // Selecting the HTML tab here lets the tab-change handler activate its editor when the
            // form opens.
            ribbonControl.SelectedRibbonTabItem = htmlTab;
            biSaveClose.Image = IconLibrary.ToLargeBitmap(Icons.Save);
        }

        /// <summary>
        /// Raised by an editor when its own ribbon bars change. It rebuilds the merge in the same
        /// order as SetSelectedTab, but also merges the sender's bars and tests the sender's panel
        /// instead of CurrentEditor.
        /// </summary>
        private void Editor_RibbonModified(object sender, EventArgs e)
        {
            ribbonControl.SuspendLayout();
            previewUsersContainer.RemoveMergedRibbonBars(ribbonControl);
            saveActionContrainer.RemoveMergedRibbonBars(ribbonControl);
            // The handler is attached only in ActivateEditor, to EditorBase controls, so the cast
            // matches the senders wired there.
            var editor = sender as EditorBase;
            saveActionContrainer.MergeIntoRibbonTabItemName = ribbonControl.SelectedRibbonTabItem.Name;
            saveActionContrainer.MergeInsertRibbonBars(ribbonControl);
            editor.MergeRibbonBars(ribbonControl);
            if ((editor.CurrentEditorPanel != null) && editor.CurrentEditorPanel.IsPreview)
            {
                previewUsersContainer.MergeIntoRibbonTabItemName = ribbonControl.SelectedRibbonTabItem.Name;
                previewUsersContainer.MergeRibbonBars(ribbonControl);
            }
            ribbonControl.ResumeLayout();
        }

        /// <summary>
        /// A Cancel close may be kept open by the dirty prompt. On an OK close the template is
        /// marked dirty and the editors are flushed, and the final Cancel value comes from
        /// Designer.Validate, so the dialog closes with OK only when validation passes.
        /// </summary>
        private void SignatureEditor_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.Cancel)
            {
                e.Cancel = OnCancelDialog();
            }

            if (DialogResult == DialogResult.OK)
            {
                // Marks the template dirty on every OK close, whether or not any text changed.
                Template.Dirty = true;
                using (new WaitCursor())
                {
                    e.Cancel = OnCloseDialog();
                }

                if (!e.Cancel)
                {
                    FlushChanges();
                }

                e.Cancel = !Designer.Validate();
            }
        }

        private void biApply_Click(object sender, EventArgs e)
        {
            AutoResponseTemplateDesigner design = Designer;
            // Resets preview messages to their defaults first, so a recipient applied earlier is
            // dropped before any new one is set.
            design.LoadDefaultPreviewMessages();
            // With any other status, or with no selected item, the default recipients stay as
            // loaded.
            if (drToUser.DirectoryEntryResolution.ResolutionStatus == ResolutionStatus.Resolved || drToUser.DirectoryEntryResolution.ResolutionStatus == ResolutionStatus.Ambiguous)
            {
                if (drToUser.DirectoryEntryResolution.SelectedItem != null)
                {
                    foreach (IEnvelope envelope in design.PreviewEnvelopes.Values)
                    {
                        // Each envelope ends with the resolved address as its sole recipient and
                        // sole To entry, and one object fills both lists.
                        envelope.Recipients.Clear();
                        var p = MailUser.Create(SmtpMailAddress.Create(drToUser.DirectoryEntryResolution.SelectedItem.Mail));
                        envelope.Recipients.Add(p);
                        envelope.Message.To.Clear();
                        envelope.Message.To.Add(p);
                    }
                }
            }

            // The shown preview is redrawn only when the active panel is a preview; other panels
            // pick up the new envelopes when next refreshed.
            if ((CurrentEditor != null) && (CurrentEditor.CurrentEditorPanel != null) && CurrentEditor.CurrentEditorPanel.IsPreview)
            {
                CurrentEditor.RefreshPanel(CurrentEditor.CurrentEditorPanel);
            }
        }

        private void DirectoryEntryResolution_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter applies the recipient only when acceptAction is set.
            if (acceptAction && e.KeyCode == Keys.Enter)
            {
                biApply_Click(sender, EventArgs.Empty);
            }
        }

        private void DirectoryEntryResolution_ResolutionStatusChange(object sender, EventArgs args)
        {
            var resolution = sender as DirectoryEntryResolver;
            if (resolution != null)
            {
                // Only found or multiple-found statuses enable the Enter shortcut; any other
                // status, including a full-name match, clears it.
                acceptAction = (resolution.DirectoryEntryResolution.ResolutionStatus == ResolutionStatus.Resolved) ||
                               (resolution.DirectoryEntryResolution.ResolutionStatus == ResolutionStatus.Ambiguous);
            }
        }

        private void biSaveClose_Click(object sender, EventArgs e)
        {
            // Setting OK closes the modal editor through the closing handler's flush and validate path, and a No there keeps
            // it open (Mono raises the closing events in the setter, so a Close after it would end the editor all the same).
            DialogResult = DialogResult.OK;
        }

        private void superTooltip_MarkupLinkClick(object sender, MarkupLinkClickEventArgs e)
        {
            // The link named "Help System" opens the help contents; any other link opens its HRef.
            if (e.Name == "Help System")
            {
                HelpRegistrar.OpenTableOfContents(sender as Control);
            }
            else
            {
                HelpRegistrar.OpenUrl(sender as Control, e.HRef);
            }
        }

        /// <summary>
        /// Wired in the designer code; on Enter it applies the recipient whatever the resolution
        /// status and marks the key handled.
        /// </summary>
        private void drToUser_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    biApply_Click(sender, EventArgs.Empty);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Returns true to keep the form open. Editors are flushed first so pending edits reach the
        /// template before Dirty is read. A clean template closes without asking; on a dirty one,
        /// Yes discards and closes and No returns to editing.
        /// </summary>
        protected bool OnCancelDialog()
        {
            FlushChanges();
            if (Template.Dirty)
            {
                switch (MessageBox.Show("There are unsaved changes to your template. Are you sure you want to cancel?", "Cancel Template Changes", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1))
                {
                    case DialogResult.Yes:
                        return false;
                    case DialogResult.No:
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Always returns false, so this step of the OK path never keeps the form open.
        /// </summary>
        protected bool OnCloseDialog()
        {
            return false;
        }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ribbonControl = new Melmeto.Common.UI.DotNetBar.RibbonControl();
            this.htmlRibbonPanel = new Melmeto.Common.UI.DotNetBar.RibbonPanel();
            this.codeBehindPanel = new Melmeto.Common.UI.DotNetBar.RibbonPanel();
            this.plainTextRibbonPanel = new Melmeto.Common.UI.DotNetBar.RibbonPanel();
            this.richTextRibbonPanel = new Melmeto.Common.UI.DotNetBar.RibbonPanel();
            this.htmlTab = new Melmeto.Common.UI.DotNetBar.RibbonTabItem();
            this.rtfTab = new Melmeto.Common.UI.DotNetBar.RibbonTabItem();
            this.plainTextTab = new Melmeto.Common.UI.DotNetBar.RibbonTabItem();
            this.codeBehindTab = new Melmeto.Common.UI.DotNetBar.RibbonTabItem();
            this.editorHostPanel = new System.Windows.Forms.Panel();
            this.saveActionContrainer = new Melmeto.Common.UI.DotNetBar.RibbonBarMergeContainer();
            this.saveActionRibbonBar = new Melmeto.Common.UI.DotNetBar.RibbonBar();
            this.biSaveClose = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.previewUsersContainer = new Melmeto.Common.UI.DotNetBar.RibbonBarMergeContainer();
            this.previewRibbonBar = new Melmeto.Common.UI.DotNetBar.RibbonBar();
            this.drToUser = new Melmeto.DirectoryServices.UI.DirectoryEntryResolver();
            this.lblTo = new Melmeto.Common.UI.DotNetBar.LabelItem();
            this.fromContainer = new Melmeto.Common.UI.DotNetBar.ControlContainerItem();
            this.biApply = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.superTooltip = new Melmeto.Common.UI.DotNetBar.SuperTooltip();
            this.ribbonControl.SuspendLayout();
            this.editorHostPanel.SuspendLayout();
            this.saveActionContrainer.SuspendLayout();
            this.previewUsersContainer.SuspendLayout();
            this.previewRibbonBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // ribbonControl
            // 
            this.ribbonControl.AutoExpand = false;
            this.ribbonControl.CanCustomize = false;
            this.ribbonControl.Controls.Add(this.richTextRibbonPanel);
            this.ribbonControl.Controls.Add(this.htmlRibbonPanel);
            this.ribbonControl.Controls.Add(this.codeBehindPanel);
            this.ribbonControl.Controls.Add(this.plainTextRibbonPanel);
            this.ribbonControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.ribbonControl.EnableQatPlacement = false;
            this.ribbonControl.Items.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {
            this.htmlTab,
            this.rtfTab,
            this.plainTextTab,
            this.codeBehindTab});
            this.ribbonControl.KeyTipsFont = new System.Drawing.Font("Tahoma", 7F);
            this.ribbonControl.Location = new System.Drawing.Point(0, 0);
            this.ribbonControl.Margin = new System.Windows.Forms.Padding(0);
            this.ribbonControl.Name = "ribbonControl";
            this.ribbonControl.Padding = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.ribbonControl.Size = new System.Drawing.Size(819, 118);
            this.ribbonControl.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.ribbonControl.TabGroupHeight = 14;
            this.ribbonControl.TabIndex = 4;
            this.ribbonControl.Text = "ribbonControl";
            this.ribbonControl.UseCustomizeDialog = false;
            this.ribbonControl.SelectedRibbonTabChanged += new System.EventHandler(this.ribbonControl_SelectedRibbonTabChanged);
            // 
            // htmlRibbonPanel
            // 
            this.htmlRibbonPanel.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.htmlRibbonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.htmlRibbonPanel.Location = new System.Drawing.Point(0, 25);
            this.htmlRibbonPanel.Name = "htmlRibbonPanel";
            this.htmlRibbonPanel.Padding = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.htmlRibbonPanel.Size = new System.Drawing.Size(844, 91);
            this.htmlRibbonPanel.TabIndex = 1;
            // 
            // codeBehindPanel
            // 
            this.codeBehindPanel.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.codeBehindPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.codeBehindPanel.Location = new System.Drawing.Point(0, 25);
            this.codeBehindPanel.Name = "codeBehindPanel";
            this.codeBehindPanel.Padding = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.codeBehindPanel.Size = new System.Drawing.Size(844, 91);
            this.codeBehindPanel.TabIndex = 4;
            this.codeBehindPanel.Visible = false;
            // 
            // plainTextRibbonPanel
            // 
            this.plainTextRibbonPanel.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.plainTextRibbonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plainTextRibbonPanel.Location = new System.Drawing.Point(0, 25);
            this.plainTextRibbonPanel.Name = "plainTextRibbonPanel";
            this.plainTextRibbonPanel.Padding = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.plainTextRibbonPanel.Size = new System.Drawing.Size(844, 91);
            this.plainTextRibbonPanel.TabIndex = 3;
            this.plainTextRibbonPanel.Visible = false;
            // 
            // richTextRibbonPanel
            // 
            this.richTextRibbonPanel.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.richTextRibbonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextRibbonPanel.Location = new System.Drawing.Point(0, 25);
            this.richTextRibbonPanel.Name = "richTextRibbonPanel";
            this.richTextRibbonPanel.Padding = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.richTextRibbonPanel.Size = new System.Drawing.Size(819, 91);
            this.richTextRibbonPanel.TabIndex = 2;
            // 
            // htmlTab
            // 
            this.htmlTab.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.htmlTab.ImagePaddingHorizontal = 8;
            this.htmlTab.KeyTips = "H";
            this.htmlTab.Name = "htmlTab";
            this.htmlTab.Panel = this.htmlRibbonPanel;
            this.htmlTab.Tag = "0";
            this.htmlTab.Text = "HTML";
            // 
            // rtfTab
            // 
            this.rtfTab.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.rtfTab.Checked = true;
            this.rtfTab.ImagePaddingHorizontal = 8;
            this.rtfTab.KeyTips = "R";
            this.rtfTab.Name = "rtfTab";
            this.rtfTab.Panel = this.richTextRibbonPanel;
            this.rtfTab.Tag = "1";
            this.rtfTab.Text = "Rich Text";
            this.rtfTab.Visible = false;
            // 
            // plainTextTab
            // 
            this.plainTextTab.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.plainTextTab.ImagePaddingHorizontal = 8;
            this.plainTextTab.KeyTips = "P";
            this.plainTextTab.Name = "plainTextTab";
            this.plainTextTab.Panel = this.plainTextRibbonPanel;
            this.plainTextTab.Tag = "2";
            this.plainTextTab.Text = "Plain Text";
            // 
            // codeBehindTab
            // 
            this.codeBehindTab.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.codeBehindTab.ImagePaddingHorizontal = 8;
            this.codeBehindTab.KeyTips = "C";
            this.codeBehindTab.Name = "codeBehindTab";
            this.codeBehindTab.Panel = this.codeBehindPanel;
            this.codeBehindTab.Text = "Code Behind";
            // 
            // editorHostPanel
            // 
            this.editorHostPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.editorHostPanel.BackColor = System.Drawing.Color.Transparent;
            this.editorHostPanel.Controls.Add(this.saveActionContrainer);
            this.editorHostPanel.Controls.Add(this.previewUsersContainer);
            this.editorHostPanel.Location = new System.Drawing.Point(0, 119);
            this.editorHostPanel.Margin = new System.Windows.Forms.Padding(0);
            this.editorHostPanel.Name = "editorHostPanel";
            this.editorHostPanel.Size = new System.Drawing.Size(819, 454);
            this.editorHostPanel.TabIndex = 5;
            // 
            // saveActionContrainer
            // 
            this.saveActionContrainer.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.saveActionContrainer.Controls.Add(this.saveActionRibbonBar);
            this.saveActionContrainer.Location = new System.Drawing.Point(163, 269);
            this.saveActionContrainer.MergeRibbonTabItemIndex = -10;
            this.saveActionContrainer.Name = "saveActionContrainer";
            this.saveActionContrainer.Size = new System.Drawing.Size(200, 100);
            this.saveActionContrainer.TabIndex = 1;
            this.saveActionContrainer.Visible = false;
            // 
            // saveActionRibbonBar
            // 
            this.saveActionRibbonBar.AutoOverflowEnabled = false;
            this.saveActionRibbonBar.Items.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {
            this.biSaveClose});
            this.saveActionRibbonBar.Location = new System.Drawing.Point(0, 0);
            this.saveActionRibbonBar.Name = "saveActionRibbonBar";
            this.saveActionRibbonBar.Size = new System.Drawing.Size(131, 100);
            this.saveActionRibbonBar.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.saveActionRibbonBar.TabIndex = 0;
            this.saveActionRibbonBar.Text = "Actions";
            // 
            // biSaveClose
            // 
            this.biSaveClose.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.biSaveClose.ImagePaddingHorizontal = 8;
            this.biSaveClose.ImagePosition = Melmeto.Common.UI.DotNetBar.eImagePosition.Top;
            this.biSaveClose.KeyTips = "S";
            this.biSaveClose.Name = "biSaveClose";
            this.biSaveClose.SubItemsExpandWidth = 14;
            this.biSaveClose.Text = "Save &&<br/> Close";
            this.biSaveClose.Click += new System.EventHandler(this.biSaveClose_Click);
            // 
            // previewUsersContainer
            // 
            this.previewUsersContainer.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.previewUsersContainer.Controls.Add(this.previewRibbonBar);
            this.previewUsersContainer.Location = new System.Drawing.Point(163, 130);
            this.previewUsersContainer.MergeRibbonTabItemIndex = 10;
            this.previewUsersContainer.Name = "previewUsersContainer";
            this.previewUsersContainer.Size = new System.Drawing.Size(326, 104);
            this.previewUsersContainer.TabIndex = 0;
            this.previewUsersContainer.Visible = false;
            // 
            // previewRibbonBar
            // 
            this.previewRibbonBar.AutoOverflowEnabled = true;
            this.previewRibbonBar.Controls.Add(this.drToUser);
            this.previewRibbonBar.Items.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {
            this.lblTo,
            this.fromContainer,
            this.biApply});
            this.previewRibbonBar.Location = new System.Drawing.Point(0, 0);
            this.previewRibbonBar.Name = "previewRibbonBar";
            this.previewRibbonBar.Size = new System.Drawing.Size(326, 103);
            this.previewRibbonBar.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.previewRibbonBar.TabIndex = 0;
            this.previewRibbonBar.Text = "Preview Message";
            this.previewRibbonBar.VerticalItemAlignment = Melmeto.Common.UI.DotNetBar.eVerticalItemsAlignment.Middle;
            // 
            // drToUser
            // 
            this.drToUser.Border.Class = "TextBoxBorder";
            this.drToUser.ButtonCustom.Visible = true;
            this.drToUser.Location = new System.Drawing.Point(31, 33);
            this.drToUser.Name = "drToUser";
            this.drToUser.Size = new System.Drawing.Size(244, 20);
            this.drToUser.TabIndex = 27;
            this.drToUser.KeyDown += new System.Windows.Forms.KeyEventHandler(this.drToUser_KeyDown);
            // 
            // lblTo
            // 
            this.lblTo.Name = "lblTo";
            this.lblTo.Text = "To: ";
            // 
            // fromContainer
            // 
            this.fromContainer.AllowItemResize = false;
            this.fromContainer.Control = this.drToUser;
            this.fromContainer.KeyTips = "F";
            this.fromContainer.MenuVisibility = Melmeto.Common.UI.DotNetBar.eMenuVisibility.VisibleAlways;
            this.fromContainer.Name = "fromContainer";
            // 
            // biApply
            // 
            this.biApply.ImagePaddingHorizontal = 8;
            this.biApply.KeyTips = "A";
            this.biApply.Name = "biApply";
            this.biApply.Text = "Apply";
            this.biApply.Click += new System.EventHandler(this.biApply_Click);
            // 
            // superTooltip
            // 
            this.superTooltip.DelayTooltipHideDuration = 200;
            this.superTooltip.MinimumTooltipSize = new System.Drawing.Size(250, 1);
            this.superTooltip.PositionBelowControl = false;
            this.superTooltip.MarkupLinkClick += new Melmeto.Common.UI.DotNetBar.MarkupLinkClickEventHandler(this.superTooltip_MarkupLinkClick);
            // 
            // Editor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(819, 573);
            this.Controls.Add(this.editorHostPanel);
            this.Controls.Add(this.ribbonControl);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 200);
            this.Name = "Editor";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Template Editor";
            this.Load += new System.EventHandler(this.SignatureEditor_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SignatureEditor_FormClosing);
            this.ribbonControl.ResumeLayout(false);
            this.ribbonControl.PerformLayout();
            this.editorHostPanel.ResumeLayout(false);
            this.saveActionContrainer.ResumeLayout(false);
            this.previewUsersContainer.ResumeLayout(false);
            this.previewRibbonBar.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
