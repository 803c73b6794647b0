/*
 * Shows a policy's mail template in a preview pane, with a bottom bar that names its category and
 * template as links. Toolbar actions, bar buttons and a context menu all lead to the same handlers
 * for edit, template library and properties. Setting Owner subscribes to the Template's name,
 * category and modified properties, which refresh the link text or the preview, and Dispose clears
 * Owner to drop those handlers. Library changes are made on a cloned policy in a modal console
 * form and copied back into the owner's configuration only on OK. Owner must be set before
 * Initialize and LoadUI, since both read its capability resources.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.Gallery.Feature;
using Melmeto.Common.Gallery.Feature.UI;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.ManagementConsole;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Resources;
using View = Melmeto.ManagementConsole.View;
using ActionSeparator = Melmeto.Console.Elements.ActionSeparator;

namespace Melmeto.Connectors.MailRules.UI
{
    /// <summary>
    /// Derived classes supply the Template to show and the panel used to pick another one from the
    /// library.
    /// </summary>
    public abstract class TemplatePreviewBase : PagePanel<Policy>
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private LabelItem templateNameLabel;

        /// <summary>
        /// Starts empty and is handed out as is through PropertyControlMap.
        /// </summary>
        private Dictionary<string, Control> _propertyControlMap = new Dictionary<string, Control>();
        /// <summary>
        /// The three actions are built in AddActions(ConsoleActionList); they stay null if an
        /// override of it does not call the base version.
        /// </summary>
        private Melmeto.Console.Elements.Action m_TemplatePropertiesAction;
        private Melmeto.Console.Elements.Action m_TemplateLibraryAction;
        private Melmeto.Console.Elements.Action m_EditTemplateAction;
        private ButtonItem buttonEdit;
        private ButtonItem buttonGallery;
        private ButtonItem viewerContextMenu;
        private ButtonItem editContextMenuItem;
        private ButtonItem templateLibraryContextMenuItem;
        private ButtonItem propertiesContextMenuItem;
        protected ContextMenuBar contextMenuBar;
        private Bar commandBar;
        private PreviewControl previewControl;
        private ConsoleActionList actions;
        private Policy _policy;

        protected abstract TemplateHolder Template { get; }

        protected abstract PagePanel<Policy> CreateTemplateEditPanel(bool showCategoryView);

        public TemplatePreviewBase()
        {
        }

        public override ConsoleActionList Actions
        {
            // Null until Initialize has run AddActions.
            get { return actions; }
        }

        public override string TabCaption
        {
            get { return "Template"; }
        }

        public override Icon Icon
        {
            get { return Melmeto.Connectors.MailRules.Resources.Icons.TemplateLibrary; }
        }

        public override PPEObject PanelOwner
        {
            // Null while no owner is set; otherwise it is the configuration that
            // UpdateConfiguration writes into.
            get { return Owner == null ? null : Owner.Configuration; }
        }

        public override void Initialize()
        {
            base.Initialize();

            // Controls must exist before the label handler is wired and before the context menu
            // images are set below.
            InitializeComponent();

            this.templateNameLabel.MarkupLinkClick += new MarkupLinkClickEventHandler(this.templateNameLabel_MarkupLinkClick);

            // Builds the action list, which reads Owner's resources, so Owner must already be set.
            AddActions();

            this.editContextMenuItem.Image = IconLibrary.ToSmallBitmap(Owner.Capability.Settings.Resources.EditPolicyIcon);
            this.templateLibraryContextMenuItem.Image = IconLibrary.ToSmallBitmap(Owner.Capability.Settings.Resources.DesignPolicyIcon);
            this.propertiesContextMenuItem.Image = IconLibrary.ToSmallBitmap(Melmeto.Common.Gallery.Resources.Icons.Properties);
        }

        private void AddActions()
        {
            this.actions = new ConsoleActionList();
            this.AddActions(this.actions);
        }

        /// <summary>
        /// Add the actions to the tab's toolbar.
        /// </summary>
        /// <param name="actionList"></param>
        protected virtual void AddActions(ConsoleActionList actionList)
        {
            // The separator heads the list; Edit and Template Library are grouped under Template,
            // while Properties goes under Tools.
            actionList.Add(new ActionSeparator(ConsoleActionType.Template));

            this.m_EditTemplateAction = new Melmeto.Console.Elements.Action(
                    "Edit Template",
                    "Edit the selected template.",
                    Owner.Capability.Settings.Resources.EditPolicyIcon,
                    ConsoleActionType.Template,
                    new Melmeto.Console.Elements.Action.ActionFiredHandler(buttonEdit_Click));

            actionList.Add(this.m_EditTemplateAction);

            this.m_TemplateLibraryAction = new Melmeto.Console.Elements.Action(
                    "Template Library",
                    "Select another template.",
                    Owner.Capability.Settings.Resources.DesignPolicyIcon,
                    ConsoleActionType.Template,
                    new Melmeto.Console.Elements.Action.ActionFiredHandler(buttonGallery_Click));

            actionList.Add(this.m_TemplateLibraryAction);

            this.m_TemplatePropertiesAction = new Melmeto.Console.Elements.Action(
                    "Properties",
                    "Display information about this template",
                    Melmeto.Common.Gallery.Resources.Icons.Properties,
                    ConsoleActionType.Tools,
                    new Melmeto.Console.Elements.Action.ActionFiredHandler(buttonProperties_Click));

            actionList.Add(this.m_TemplatePropertiesAction);
        }

        protected Melmeto.Console.Elements.Action EditTemplateAction
        {
            get { return m_EditTemplateAction; }
        }

        protected Melmeto.Console.Elements.Action TemplateLibraryAction
        {
            get { return m_TemplateLibraryAction; }
        }

        protected Melmeto.Console.Elements.Action TemplatePropertiesAction
        {
            get { return m_TemplatePropertiesAction; }
        }

        /// <summary>
        /// This function finds the view the user is currently viewing in the mmc child window.
        /// </summary>
        /// <returns>the view</returns>
        private View FindRootView()
        {
            View result = null;
            // Walks up from the parent rather than from this panel, and stops at the first
            // ancestor that is a sheet with a view. It returns null if there is none, for example
            // before the panel is hosted.
            Control ctl = this.Parent;

            for (; ctl != null; ctl = ctl.Parent)
            {
                ISheet sheet = ctl as ISheet;

                if (sheet != null && sheet.View != null)
                {
                    result = sheet.View;
                    break;
                }
            }

            return result;
        }

        private void SetLinkText()
        {
            // Skipped before InitializeComponent has created the label, or when there is no
            // template.
            if (templateNameLabel != null && Template != null)
            {
                // Each anchor Name is matched in templateNameLabel_MarkupLinkClick. For example,
                // category Finance and name Invoice give two links reading "Finance : Invoice".
                templateNameLabel.Text =
                    string.Format(
                    "<a Name='Category'>{0}</a> : <a Name='Template'>{1}</a>",
                    Template.Category,
                    Template.Name);
                // The label stretches inside the bar, so the bar is laid out again to fit the new
                // text length.
                this.commandBar.RecalcLayout();
            }
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            // The hint is not used; both the label and the preview are always refreshed.
            SetLinkText();

            previewControl.Template = this.Template;
        }

        public override void ConfigurationFromUI()
        {
            // Nothing is read back from the controls here, because the edit and library dialogs
            // apply their changes directly.
            base.ConfigurationFromUI();
        }

        public override void LoadUI()
        {
            base.LoadUI();

            // The bar buttons get their images here, and the context menu items get theirs in
            // Initialize. Both read Owner's resources.
            this.buttonEdit.Image = IconLibrary.ToSmallBitmap(Owner.Capability.Settings.Resources.EditPolicyIcon);
            this.buttonGallery.Image = IconLibrary.ToSmallBitmap(Owner.Capability.Settings.Resources.DesignPolicyIcon);
        }

        /// <summary>
        /// Property to get/set the Policy (Owner) of the panel.
        /// </summary>
        public override Policy Owner
        {
            get { return _policy; }
            set
            {
                //eventual deregister of owner handlers
                if (_policy != null && Template != null)
                {
                    // Handlers are removed before _policy is replaced, so Template is read while
                    // the old owner is still set.
                    Template.Properties["Gallery.Template.Name"].PPEPropertyChanged -= new PPEProperty.PPEPropertyChangedHandler(TemplateName_PPEPropertyChanged);
                    Template.Properties["Gallery.Template.Category"].PPEPropertyChanged -= new PPEProperty.PPEPropertyChangedHandler(TemplateCategory_PPEPropertyChanged);
                    Template.Properties["Gallery.Template.Modified"].PPEPropertyChanged -= new PPEProperty.PPEPropertyChangedHandler(Template_PPEPropertyChanged);
                }

                _policy = value;

                //registering owner handlers
                if (_policy != null && Template != null)
                {
                    // Name and category changes rewrite the link text, and Modified reloads the
                    // preview.
                    Template.Properties["Gallery.Template.Name"].PPEPropertyChanged += new PPEProperty.PPEPropertyChangedHandler(TemplateName_PPEPropertyChanged);
                    Template.Properties["Gallery.Template.Category"].PPEPropertyChanged += new PPEProperty.PPEPropertyChangedHandler(TemplateCategory_PPEPropertyChanged);
                    Template.Properties["Gallery.Template.Modified"].PPEPropertyChanged += new PPEProperty.PPEPropertyChangedHandler(Template_PPEPropertyChanged);
                }
            }
        }

        private void TemplateName_PPEPropertyChanged(object sender, PPEPropertyEventArgs args)
        {
            SetLinkText();
        }

        private void TemplateCategory_PPEPropertyChanged(object sender, PPEPropertyEventArgs args)
        {
            SetLinkText();
        }

        private void Template_PPEPropertyChanged(object sender, PPEPropertyEventArgs args)
        {
            // The preview does not exist before InitializeComponent.
            if (previewControl != null)
            {
                // Assigning the same template again makes the preview pick up the change.
                previewControl.Template = this.Template;
            }
        }

        public override Dictionary<string, Control> PropertyControlMap
        {
            get { return _propertyControlMap; }
        }

        private void templateNameLabel_MarkupLinkClick(object sender, MarkupLinkClickEventArgs e)
        {
            // The view is used only as a check: when no hosting sheet is found, link clicks do
            // nothing.
            View view = FindRootView();
            if (view != null)
            {
                // Category opens the library in category view, and Template opens it without.
                if (e.Name == "Category")
                {
                    ChangeGalleryItem(true);
                }
                else if (e.Name == "Template")
                {
                    ChangeGalleryItem(false);
                }
            }
        }

        // As the first-use wizard's preview page does, a policy without a template has nothing to edit.
        private void buttonEdit_Click(object sender, EventArgs e)
        {
            // The tab shows the template as saved (and below, as renamed): it hears only the changes of the template it
            // had when its owner was set, not those of one picked since from the library.
            if (Template != null && TemplateLibraryHelper.Edit(Template, this))
                UIFromConfiguration(UpdateHint.Redraw);
        }

        private void buttonProperties_Click(object sender, EventArgs e)
        {
            // The preview is redrawn only when the dialog reports a change.
            if (Template != null && TemplateLibraryHelper.ShowPropertiesDialog(Template, this))
                UIFromConfiguration(UpdateHint.Redraw);
        }

        private void buttonGallery_Click(object sender, EventArgs e)
        {
            ChangeGalleryItem(false);
        }

        /// <summary>
        /// Counts clicks on the preview while the Edit button is visible.
        /// </summary>
        private int singleMouseClickCount;

        private void previewControl_Click(object sender, EventArgs e)
        {
            // The Edit button starts hidden, so clicks are neither counted nor acted on unless
            // something shows it.
            if (!buttonEdit.Visible)
                return;

            singleMouseClickCount++;
            // Every second click pulses the Edit button: click one sets the count to 1, and click
            // two reaches 2, pulses three times and resets the count to 0.
            if (singleMouseClickCount > 1)
            {
                buttonEdit.Pulse(3);
                singleMouseClickCount = 0;
            }
        }

        private void ChangeGalleryItem(bool categoryView)
        {
            using (new WaitCursor())
            {
                using (MelmetoConsoleForm<Policy> consoleForm = new MelmetoConsoleForm<Policy>())
                {
                    // The dialog edits a copy, so cancelling leaves the owner untouched. Owner
                    // must not be null here.
                    Policy newPolicy = Owner.Clone() as Policy;
                    consoleForm.Owner = newPolicy;
                    consoleForm.PagePanel = CreateTemplateEditPanel(categoryView);
                    consoleForm.Width = 650;
                    consoleForm.Height = 550;
                    // The starting size of 650 by 550 is also the smallest size the form can be
                    // shrunk to.
                    consoleForm.MinimumSize = new Size(consoleForm.Width, consoleForm.Height);

                    if (consoleForm.ShowDialog(FindForm()) == DialogResult.OK)
                    {
                        // The copy's configuration is pushed into the current owner before
                        // redrawing, so the preview and label show the picked template.
                        UpdateConfiguration(newPolicy);
                        UIFromConfiguration(UpdateHint.Redraw);
                    }
                }
            }
        }

        protected bool TemplateVisible
        {
            get { return previewControl.Visible; }
            // The preview and command bar are shown or hidden together, but the getter reads only
            // the preview.
            set
            {
                previewControl.Visible = value;
                commandBar.Visible = value;
            }
        }

        protected virtual void UpdateConfiguration(Policy ownerPolicy)
        {
            // Copies properties into the existing configuration object instead of replacing Owner.
            ownerPolicy.Configuration.CopyPropsTo(PanelOwner);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Going through the Owner setter removes the template property handlers before the
                // controls are disposed.
                Owner = null;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.commandBar = new Melmeto.Common.UI.DotNetBar.Bar();
            this.templateNameLabel = new Melmeto.Common.UI.DotNetBar.LabelItem();
            this.buttonEdit = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.buttonGallery = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.previewControl = new Melmeto.Common.Gallery.Feature.UI.PreviewControl();
            this.contextMenuBar = new Melmeto.Common.UI.DotNetBar.ContextMenuBar();
            this.viewerContextMenu = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.editContextMenuItem = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.templateLibraryContextMenuItem = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.propertiesContextMenuItem = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.commandBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.contextMenuBar)).BeginInit();
            this.SuspendLayout();
            // 
            // commandBar
            // 
            this.commandBar.AccessibleDescription = "bar1 (bar1)";
            this.commandBar.AccessibleName = "bar1";
            this.commandBar.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
            this.commandBar.AutoCreateCaptionMenu = false;
            this.commandBar.AutoSyncBarCaption = true;
            this.commandBar.CanAutoHide = false;
            this.commandBar.CanCustomize = false;
            this.commandBar.CanDockLeft = false;
            this.commandBar.CanDockRight = false;
            this.commandBar.CanDockTab = false;
            this.commandBar.CanDockTop = false;
            this.commandBar.CanReorderTabs = false;
            this.commandBar.CanUndock = false;
            this.commandBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.commandBar.Items.AddRange(new BaseItem[] {
            this.templateNameLabel,
            this.buttonEdit,
            this.buttonGallery});
            this.commandBar.Location = new System.Drawing.Point(0, 437);
            this.commandBar.Name = "commandBar";
            this.commandBar.RoundCorners = false;
            this.commandBar.Size = new System.Drawing.Size(668, 25);
            this.commandBar.Stretch = true;
            this.commandBar.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2003;
            this.commandBar.TabIndex = 0;
            this.commandBar.TabStop = false;
            // 
            // templateNameLabel
            // 
            this.templateNameLabel.Name = "templateNameLabel";
            this.templateNameLabel.Stretch = true;
            // 
            // buttonEdit
            // 
            this.buttonEdit.BeginGroup = true;
            this.buttonEdit.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonEdit.ImagePaddingHorizontal = 8;
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.Text = "Edit...";
            this.buttonEdit.Visible = false;
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            // 
            // buttonGallery
            // 
            this.buttonGallery.ButtonStyle = Melmeto.Common.UI.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonGallery.ImagePaddingHorizontal = 8;
            this.buttonGallery.Name = "buttonGallery";
            this.buttonGallery.Text = "Template Library...";
            this.buttonGallery.Visible = false;
            this.buttonGallery.Click += new System.EventHandler(this.buttonGallery_Click);
            // 
            // previewControl
            // 
            this.previewControl.BackColor = System.Drawing.SystemColors.Window;
            this.contextMenuBar.SetContextMenuEx(this.previewControl, this.viewerContextMenu);
            this.previewControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.previewControl.DoubleClickEditEnabled = true;
            this.previewControl.Location = new System.Drawing.Point(0, 0);
            this.previewControl.Name = "previewControl";
            this.previewControl.Size = new System.Drawing.Size(668, 437);
            this.previewControl.TabIndex = 0;
            this.previewControl.Click += new System.EventHandler(this.previewControl_Click);
            // 
            // contextMenuBar
            // 
            this.contextMenuBar.Items.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {
            this.viewerContextMenu});
            this.contextMenuBar.Location = new System.Drawing.Point(240, 110);
            this.contextMenuBar.Name = "contextMenuBar";
            this.contextMenuBar.Size = new System.Drawing.Size(136, 25);
            this.contextMenuBar.Stretch = true;
            this.contextMenuBar.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2003;
            this.contextMenuBar.TabIndex = 1;
            this.contextMenuBar.TabStop = false;
            // 
            // viewerContextMenu
            // 
            this.viewerContextMenu.AutoExpandOnClick = true;
            this.viewerContextMenu.ImagePaddingHorizontal = 8;
            this.viewerContextMenu.Name = "viewerContextMenu";
            this.viewerContextMenu.SubItems.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {
            this.editContextMenuItem,
            this.templateLibraryContextMenuItem,
            this.propertiesContextMenuItem});
            this.viewerContextMenu.Text = "viewerContextMenu";
            // 
            // editContextMenuItem
            // 
            this.editContextMenuItem.ImagePaddingHorizontal = 8;
            this.editContextMenuItem.Name = "editContextMenuItem";
            this.editContextMenuItem.Text = "&Edit";
            this.editContextMenuItem.Click += new System.EventHandler(this.buttonEdit_Click);
            // 
            // templateLibraryContextMenuItem
            // 
            this.templateLibraryContextMenuItem.ImagePaddingHorizontal = 8;
            this.templateLibraryContextMenuItem.Name = "templateLibraryContextMenuItem";
            this.templateLibraryContextMenuItem.Text = "&Template Library";
            this.templateLibraryContextMenuItem.Click += new System.EventHandler(this.buttonGallery_Click);
            // 
            // propertiesContextMenuItem
            // 
            this.propertiesContextMenuItem.ImagePaddingHorizontal = 8;
            this.propertiesContextMenuItem.Name = "propertiesContextMenuItem";
            this.propertiesContextMenuItem.Text = "&Properties";
            this.propertiesContextMenuItem.Click += new System.EventHandler(this.buttonProperties_Click);
            // 
            // TemplatePreviewBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.contextMenuBar);
            this.Controls.Add(this.previewControl);
            this.Controls.Add(this.commandBar);
            this.Name = "TemplatePreviewBase";
            this.Size = new System.Drawing.Size(668, 462);
            ((System.ComponentModel.ISupportInitialize)(this.commandBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.contextMenuBar)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
