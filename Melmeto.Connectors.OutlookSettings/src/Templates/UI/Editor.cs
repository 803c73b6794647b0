/*
 * Runs a modal editor dialog for a template. Up to four editor controls (HTML, rich text, plain
 * text, code behind) are created on first use and switched by the selected ribbon tab, and all of
 * them share one designer. EditGalleryEntry stores the template and designer, then shows the
 * dialog. On Load the HTML tab is selected, which leads to SetSelectedTab and ActivateEditor. The
 * Actions bar is merged into whichever tab is selected, and the Preview bar only when the visible
 * editor's current panel is a preview. Closing with OK flushes every activated editor, and then
 * the designer's validation decides whether the form actually closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Melmeto.Common.UI.DotNetBar;
using static Melmeto.Common.Information;
using Melmeto.Common.UI;
using Melmeto.Common.UI.Editors;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Specialized;
using Melmeto.DirectoryServices;
using Melmeto.Connectors.OutlookSettings.Resources;
using Melmeto.DirectoryServices.UI;

namespace Melmeto.Connectors.OutlookSettings.Templates.UI
{
    public partial class Editor : MelmetoForm
    {
        /// <summary>
        /// Holds each editor that has been activated at least once, in activation order.
        /// FlushChanges, CurrentEditor and the visibility loop in ActivateEditor only see editors
        /// in this list, so an editor that was never opened is never flushed.
        /// </summary>
        readonly List<EditorBase> Editors = new List<EditorBase>();

        /// <summary>
        /// Set by EditGalleryEntry before ShowDialog. The closing and cancel handlers read it
        /// without a null check.
        /// </summary>
        private Template Template { get; set; }
        /// <summary>
        /// Also set by EditGalleryEntry. It is handed to each editor on first activation, so every
        /// editor works against the same designer instance.
        /// </summary>
        private TemplateDesigner Designer { get; set; }

        public Editor()
        {
            SupportLoosingActivation = true;
            InitializeComponent();
            // The code behind tab is shown only when the registry value reads as 1. The value is
            // read once here, at construction.
            codeBehindTab.Visible = ShowCodeBehindEditor;  
            drFromUser.DirectoryEntryResolution.Filter = StandardQueries.SignatureManagerUser;
            // Resolution status changes drive acceptAction, which decides whether Enter in the
            // resolver acts as Apply.
            drFromUser.DirectoryEntryResolution.ResolutionStatusChange += DirectoryEntryResolution_ResolutionStatusChange;

            drFromUser.KeyDown += DirectoryEntryResolution_KeyDown;
        }

        /// <summary>
        /// Loads assemblies for the three document editors ahead of their first use. Any exception
        /// is swallowed, so a failure here never stops the caller.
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
                //nothing to do are do if we have no editors
            }
        }

        /// <summary>
        /// Each editor control below is created on first access of its property and reused
        /// afterwards. Dispose releases the HTML, rich text and plain text backing fields.
        /// </summary>
        HtmlEditorControl m_HtmlEditorControl;
        HtmlEditorControl htmlEditorControl
        {
            get
            {
                if (m_HtmlEditorControl == null)
                    m_HtmlEditorControl = new HtmlEditorControl();

                return m_HtmlEditorControl;
            }
        }

        RtfEditorControl m_RtfEditorControl;
        RtfEditorControl rtfEditorControl
        {
            get
            {
                if (m_RtfEditorControl == null)
                    m_RtfEditorControl = new RtfEditorControl();

                return m_RtfEditorControl;
            }
        }

        PlainTextEditorControl m_PlainTextEditorControl;
        PlainTextEditorControl plainTextEditorControl
        {
            get
            {
                if (m_PlainTextEditorControl == null)
                    m_PlainTextEditorControl = new PlainTextEditorControl();

                return m_PlainTextEditorControl;
            }
        }

        CodeBehindEditorControl m_CodeBehindEditor;
        CodeBehindEditorControl codeBehindEditor
        {
            get
            {
                if (m_CodeBehindEditor == null)
                    m_CodeBehindEditor = new CodeBehindEditorControl();

                return m_CodeBehindEditor;
            }
        }

        /// <summary>
        /// Convert.ToInt32 turns a missing (null) value into 0, giving false. A value that cannot
        /// be converted throws, and the catch also returns false, so only a value of 1 enables the
        /// tab.
        /// </summary>
        private bool ShowCodeBehindEditor
        {
            get
            {
                try
                {
                    return Convert.ToInt32(LocalMachineRegistryRoot.GetValue("ShowCodeBehindEditor")) == 1;
                }
                catch
                {
                    return false;
                }
            }
        }

        #region Public Methods

        /// <summary>
        /// If the template already carries a SignatureTemplateDesigner, that designer is reused.
        /// Otherwise, including when Designer is null, a new one wraps the template. Any exception
        /// is shown to the user and reported as Abort instead of being thrown.
        /// </summary>
        public DialogResult EditGalleryEntry(Template template, IWin32Window parent)
        {
            try
            {
                Template = template;
                Designer = template.Designer as SignatureTemplateDesigner ?? new SignatureTemplateDesigner(template);
                return ShowDialog(parent);
            }
            catch (Exception exception)
            {
                ExceptionMessageBox.Show(parent, exception);

                return DialogResult.Abort;
            }
        }

        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Pushes each activated editor's pending edits into the shared designer, in activation
        /// order.
        /// </summary>
        private void FlushChanges()
        {
            Editors.ForEach(delegate(EditorBase editor)
            {
                editor.FlushChanges();
            });
        }

        /// <summary>
        /// Both merged bars are removed first, so that re-merging does not stack copies. The editor
        /// is switched inside a wait cursor, and then the bars are merged back into the newly
        /// selected tab. A tab that matches none of the four leaves the editor visibility
        /// unchanged.
        /// </summary>
        void SetSelectedTab(RibbonTabItem newTab)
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
            // The merge target follows the selected tab's name, so Save & Close appears on
            // whichever tab is active.
            saveActionContrainer.MergeIntoRibbonTabItemName = ribbonControl.SelectedRibbonTabItem.Name;
            saveActionContrainer.MergeInsertRibbonBars(ribbonControl);
            // The Preview bar with the From field and Apply is shown only while the visible editor
            // displays a preview panel.
            if (CurrentEditor != null && CurrentEditor.CurrentEditorPanel != null && CurrentEditor.CurrentEditorPanel.IsPreview)
            {
                previewUsersContainer.MergeIntoRibbonTabItemName = ribbonControl.SelectedRibbonTabItem.Name;
                previewUsersContainer.MergeRibbonBars(ribbonControl);
            }
            ribbonControl.ResumeLayout();
        }

        /// <summary>
        /// ActivateEditor leaves at most one editor visible, so the first visible one is the active
        /// editor. This is null before any activation.
        /// </summary>
        EditorBase CurrentEditor
        {
            get
            {
                foreach (EditorBase editor in Editors)
                {
                    if (editor.Visible)
                        return editor;
                }

                return null;
            }
        }

        /// <summary>
        /// The Contains check means the RibbonModified subscription, the designer assignment and
        /// the adding to the panel happen once per editor. Repeated tab switches therefore do not
        /// attach duplicate handlers.
        /// </summary>
        private void ActivateEditor(EditorBase editorControl)
        {
            editorHostPanel.SuspendLayout();

            if (!Editors.Contains(editorControl))
            {
                editorControl.Dock = DockStyle.Fill;
                editorControl.RibbonModified += Editor_RibbonModified;

                editorControl.SetDesigner(Designer);

                editorHostPanel.Controls.Add(editorControl);
                Editors.Add(editorControl);
            }

            // Only the requested editor stays visible, and every other activated editor is hidden.
            foreach (Control control in Editors)
                control.Visible = (control == editorControl);

            editorControl.Focus();

            editorHostPanel.ResumeLayout();
        }

        #endregion Private Methods

        #region Events Handlers
        private void ribbonControl_SelectedRibbonTabChanged(object sender, EventArgs e)
        {
            SetSelectedTab(ribbonControl.SelectedRibbonTabItem);
        }

        private void SignatureEditor_Load(object sender, EventArgs e)
        {
            // Selecting the HTML tab here is what first creates and shows an editor.
            ribbonControl.SelectedRibbonTabItem = htmlTab;

            biSaveClose.Image = IconLibrary.ToLargeBitmap(Icons.Save);
        }

        /// <summary>
        /// Runs the same remove-then-merge sequence as SetSelectedTab, but also merges the editor's
        /// own bars after the Actions bar. It checks the sender's panel rather than CurrentEditor.
        /// The sender is an EditorBase because only ActivateEditor subscribes this handler.
        /// </summary>
        void Editor_RibbonModified(object sender, EventArgs e)
        {
            ribbonControl.SuspendLayout();

            previewUsersContainer.RemoveMergedRibbonBars(ribbonControl);
            saveActionContrainer.RemoveMergedRibbonBars(ribbonControl);
            var editor = sender as EditorBase;
            saveActionContrainer.MergeIntoRibbonTabItemName = ribbonControl.SelectedRibbonTabItem.Name;
            saveActionContrainer.MergeInsertRibbonBars(ribbonControl);
            editor.MergeRibbonBars(ribbonControl);
            if (editor.CurrentEditorPanel != null && editor.CurrentEditorPanel.IsPreview)
            {
                previewUsersContainer.MergeIntoRibbonTabItemName = ribbonControl.SelectedRibbonTabItem.Name;
                previewUsersContainer.MergeRibbonBars(ribbonControl);
            }
            ribbonControl.ResumeLayout();
        }

        /// <summary>
        /// On Cancel, OnCancelDialog may keep the form open. On OK, the template is marked dirty
        /// and editors are flushed unless OnCloseDialog vetoes. The final assignment overwrites
        /// e.Cancel, so on OK the designer's Validate result alone decides whether the form closes.
        /// </summary>
        private void SignatureEditor_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.Cancel)
            {
                e.Cancel = OnCancelDialog();
            }

            if (DialogResult == DialogResult.OK)
            {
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

        /// <summary>
        /// Copies the resolved user's distinguished name to the designer, then rebuilds the visible
        /// preview panel so it reflects that user.
        /// </summary>
        private void biApply_Click(object sender, EventArgs e)
        {
            SignatureTemplateDesigner signatureTemplateDesigner = Designer as SignatureTemplateDesigner;
            signatureTemplateDesigner.PreviewUserDN = drFromUser.DirectoryEntryResolution.DistinguishedName;
            if (CurrentEditor != null && CurrentEditor.CurrentEditorPanel != null && CurrentEditor.CurrentEditorPanel.IsPreview)
            {
                CurrentEditor.RefreshPanel(CurrentEditor.CurrentEditorPanel);
            }
        }

        /// <summary>
        /// This is true only while the resolver reports Resolved. Enter in the resolver then
        /// behaves like clicking Apply.
        /// </summary>
        bool acceptAction = false;
        void DirectoryEntryResolution_KeyDown(object sender, KeyEventArgs e)
        {
            if (acceptAction && e.KeyCode == Keys.Enter)
            {
                biApply_Click(sender, EventArgs.Empty);
            }
        }

        void DirectoryEntryResolution_ResolutionStatusChange(object sender, EventArgs args)
        {
            DirectoryEntryResolver resolverControl = drFromUser;
            if (resolverControl != null)
            {
                acceptAction = (resolverControl.DirectoryEntryResolution.ResolutionStatus == ResolutionStatus.Resolved ||
                                resolverControl.DirectoryEntryResolution.ResolutionStatus == ResolutionStatus.Resolved);
            }
        }

        /// <summary>
        /// Setting OK before Close sends the closing handler down its OK branch, where validation
        /// can still keep the form open.
        /// </summary>
        private void biSaveClose_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        #endregion Events Handlers

        #region Overridables

        /// <summary>
        /// The resolver's handlers are detached before it is disposed. Each field is nulled after
        /// disposal, so a repeated Dispose call skips it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (drFromUser != null)
            {
                drFromUser.DirectoryEntryResolution.ResolutionStatusChange -= DirectoryEntryResolution_ResolutionStatusChange;

                drFromUser.KeyDown -= DirectoryEntryResolution_KeyDown;

                drFromUser.Dispose();
                drFromUser = null;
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
        /// Editors are flushed before Dirty is checked. The method returns true, which keeps the
        /// form open, only when the template is dirty and the user answers No. A clean template or
        /// a Yes answer lets the form close.
        /// </summary>
        protected bool OnCancelDialog()
        {
            FlushChanges();

            if (Template.Dirty)
            {
                switch (MessageBox.Show("There are unsaved changes to your template. Are you sure you want to cancel?",
                    "Cancel Template Changes", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question, MessageBoxDefaultButton.Button1))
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
        /// Returns false, so on the OK path the changes are always flushed before validation.
        /// </summary>
        protected bool OnCloseDialog()
        {
            return false;
        }

        #endregion Overridables
    }
}
