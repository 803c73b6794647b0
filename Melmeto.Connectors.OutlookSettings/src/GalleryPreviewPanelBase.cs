/*
 * Console panel that previews the gallery entry named by the policy configuration's moniker and
 * lets the user swap, edit or create that entry. Owner must be set before Initialize or
 * UIFromConfiguration runs, because both read the configuration through it. UIFromConfiguration
 * loads the entry into the preview or shows the error panel. The Gallery button edits a cloned
 * policy in a dialog and copies its configuration back only on OK. Edit and New pass an entry to
 * the provider's editor, and only a confirmed edit refreshes the preview and stores the entry's
 * moniker.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.Gallery;
using Melmeto.Common.Gallery.UI;
using Melmeto.Common.UI;
using Melmeto.Console;
using Melmeto.Connectors.OutlookSettings.Signatures;
using Melmeto.Common.UI.DotNetBar;

namespace Melmeto.Connectors.OutlookSettings
{
    public abstract class GalleryPreviewPanelBase : UserControl, IMelmetoConsolePanel<Policy>
    {
        /// <summary>
        /// Initialize maps the gallery options' moniker property name to dummyLabel, an empty label
        /// inside validatorPanel.
        /// </summary>
        private Dictionary<string, Control> _propertyControlMap = new Dictionary<string, Control>();
        private ConsoleActionList _consoleActionList = new ConsoleActionList();

        private System.ComponentModel.IContainer components;

        private Melmeto.Common.UI.DotNetBar.ButtonX galleryButton;

        private PreviewControl previewControl;
        private Melmeto.Common.UI.DotNetBar.ButtonX editButton;
        private System.Windows.Forms.FlowLayoutPanel actionsPanel;
        private Melmeto.Common.UI.DotNetBar.ButtonX newButton;
        private System.Windows.Forms.Panel validatorPanel;
        private Label dummyLabel;

        private Melmeto.Common.UI.DotNetBar.PanelEx errorPanel;

        private IconLibrary iconLibrary = new IconLibrary();

        public abstract string TabCaption { get; }

        public abstract string WizardTitle { get; }

        public abstract string WizardDescription { get; }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Required for reusability")]
        protected abstract GalleryBrowserPanelBase CreateBrowserPanel();

        /// <summary>
        /// As-cast: null when Owner's configuration is not a ConfigurationBase; every member that
        /// uses it also needs Owner to be non-null.
        /// </summary>
        private ConfigurationBase Configuration
        {
            get { return Owner.Configuration as ConfigurationBase; }
        }

        private CapabilityResources Resources
        {
            get { return Owner.Capability.Settings.Resources; }
        }

        // Constructors
        public GalleryPreviewPanelBase()
        {
            InitializeComponent();
        }

        #region Properties

        public ConsoleActionList Actions
        {
            get { return _consoleActionList; }
        }

        public System.Drawing.Icon Icon
        {
            get { return this.Resources.DesignPolicyIcon; }
        }

        /// <summary>
        /// Returns the configuration's GalleryOptions. This is the same object whose moniker
        /// property name Initialize maps to dummyLabel.
        /// </summary>
        public PPEObject PanelOwner
        {
            get { return (Owner.Configuration as ConfigurationBase).GalleryOptions; }
        }

        public System.Drawing.Icon TemplateIcon
        {
            get { return this.Resources.Icon; }
        }

        #region IPanelWizard Members

        /// <summary>
        /// Reads Owner, so Owner must already be assigned. The Edit icon comes from this
        /// connector's resources; the other two come from the capability's resources.
        /// </summary>
        public void Initialize()
        {
            {
                galleryButton.Image = IconLibrary.ToSmallBitmap(Owner.Capability.Settings.Resources.DesignPolicyIcon);
            }

            editButton.Image = IconLibrary.ToSmallBitmap(Connectors.OutlookSettings.Resources.Icons.Edit);
            newButton.Image = IconLibrary.ToSmallBitmap(Owner.Capability.Settings.Resources.AddPolicyIcon);

            PropertyControlMap[Configuration.GalleryOptions.PropertyNames_Moniker] = dummyLabel;
        }

        #endregion

        #region References

        public void LoadUI()
        {
        }
        #endregion

        #region Update Methods
        /// <summary>
        /// Any exception from CanLoad, Load or UpdateUI is swallowed, and the error panel is shown
        /// instead.
        /// </summary>
        public void UIFromConfiguration(UpdateHint hint)
        {
            bool success = false;

            errorPanel.Visible = false;

            try
            {
                if (Configuration.GalleryProvider.CanLoad(Configuration.Moniker))
                {
                    // success is set before UpdateUI runs, so an exception thrown while loading or
                    // showing the entry reaches the catch and turns it back to false.
                    success = true;
                    UpdateUI(Configuration.GalleryProvider.Load(Configuration.Moniker, true));
                }
            }
            catch 
            {
                success = false;
            }

            if (!success)
            {
                // errorPanel was added to Controls before previewControl, so when visible it fills
                // the panel above the preview. actionsPanel was added first, so its buttons stay
                // on top.
                errorPanel.Visible = true;
                editButton.Enabled = false;

                // With a null moniker, the message shows "Unable to identify" in place of a
                // location.
                string monikerLocation = Configuration.Moniker != null ? Configuration.Moniker.Location : "Unable to identify";

                errorPanel.Text = string.Format("<p align='center'>Error: Unable to load {0}</p>", monikerLocation);
            }
        }

        /// <summary>
        /// Left empty because the button handlers write to the configuration directly, through
        /// UpdateConfiguration or CopyPropsTo.
        /// </summary>
        public void ConfigurationFromUI()
        {
        }
        #endregion

        #region Ownership
        public Policy Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }
        private Policy _owner;
        #endregion

        #region PropertyControlMap Methods
        public Dictionary<string, Control> PropertyControlMap
        {
            get { return _propertyControlMap; }
        }
        #endregion

        #region GalleryBrowserHandlers

        /// <summary>
        /// The browser dialog works on a clone of Owner, so Cancel leaves the real policy as it
        /// was. Only OK copies the clone's configuration properties into Owner's configuration and
        /// reloads the preview.
        /// </summary>
        private void galleryButton_Click(object sender, System.EventArgs e)
        {
            using (new WaitCursor())
            {
                using (MelmetoConsoleForm<Policy> f = new MelmetoConsoleForm<Policy>())
                {
                    this.Configuration.Clone();

                    Policy p = this.Owner.Clone() as Policy;

                    f.Owner = p;

                    // The subclass decides which browser panel is hosted; a new one is created for
                    // each dialog.
                    MelmetoConsolePanelHost<Policy> consoleHost = new MelmetoConsolePanelHost<Policy>(this.CreateBrowserPanel());

                    f.PagePanel = consoleHost;

                    f.Width = 650;
                    f.Height = 550;

                    if (f.ShowDialog(this.FindForm()) == System.Windows.Forms.DialogResult.OK)
                    {
                        p.Configuration.CopyPropsTo(this.Owner.Configuration);
                        this.UIFromConfiguration(UpdateHint.DefaultUIUpdate);
                    }
                }
            }
        }

        /// <summary>
        /// Reloads the entry from the current moniker rather than reusing the previewed one. If
        /// Edit returns false, the preview, the edit parameter and the configuration all stay
        /// unchanged.
        /// </summary>
        private void editButton_Click(object sender, System.EventArgs e)
        {
            using (new WaitCursor())
            {
                IGalleryEntry galleryEntry =
                    this.Configuration.GalleryProvider.Load(this.Configuration.Moniker, true);

                string editParameter  = this.previewControl.EditParameter;

                //
                // This line is NOT redundant! It's very important to do this in
                // all Gallery handling components
                //
                if (
                    this.Configuration.GalleryProvider.Edit(
                        galleryEntry, 
                        this.FindForm(),
                        ref editParameter))
                {
                    this.previewControl.EditParameter = editParameter;

                    this.UpdateUI(galleryEntry);
                    // UpdateUI runs before the moniker is stored, so the preview shows the edited
                    // entry even if the entry's Moniker is null and this call throws.
                    this.UpdateConfiguration(galleryEntry);
                }
            }
        }

        /// <summary>
        /// The new entry is referenced by the configuration only after Edit returns true; a
        /// cancelled new entry leaves the current moniker in place.
        /// </summary>
        private void newButton_Click(object sender, System.EventArgs e)
        {
            using (new WaitCursor())
            {
                IGalleryEntry galleryEntry =
                    this.Configuration.GalleryProvider.CreateNewGalleryEntry();

                string editParameter = this.previewControl.EditParameter;

                //
                // This line is NOT redundant! It's very important to do this in
                // all Gallery handling components
                //
                if (
                    this.Configuration.GalleryProvider.Edit(
                        galleryEntry,
                        this.FindForm(),
                        ref editParameter))
                {
                    this.previewControl.EditParameter = editParameter;
                    
                    this.UpdateUI(galleryEntry);
                    this.UpdateConfiguration(galleryEntry);
                }
            }
        }

        /// <summary>
        /// Layout is suspended while the preview is rebuilt and resumed in finally, even if
        /// SetupPreviewControl throws. Edit is disabled for a null or read-only entry.
        /// </summary>
        private void UpdateUI(IGalleryEntry value)
        {
            this.SuspendLayout();

            try
            {
                if (value != null)
                {
                    this.previewControl.SetupPreviewControl(
                        this.Configuration.GalleryProvider,
                        value);

                    this.editButton.Enabled = !value.ReadOnly;
                }
                else
                {
                    this.editButton.Enabled = false;
                }
            }
            finally
            {
                this.ResumeLayout();
            }
        }

        private void UpdateConfiguration(IGalleryEntry value)
        {
            // A null entry leaves the stored moniker unchanged.
            if (value != null)
            {
                this.Configuration.Moniker = value.Moniker.Clone();
            }
        }
        #endregion

        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in InitializeComponent, so this branch runs only if
            // something else sets it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.galleryButton = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.previewControl = new Melmeto.Common.Gallery.UI.PreviewControl();
            this.editButton = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.actionsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.validatorPanel = new System.Windows.Forms.Panel();
            this.dummyLabel = new System.Windows.Forms.Label();
            this.newButton = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.errorPanel = new Melmeto.Common.UI.DotNetBar.PanelEx();
            this.actionsPanel.SuspendLayout();
            this.validatorPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // galleryButton
            // 
            this.galleryButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.galleryButton.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.BlueOrb;
            this.galleryButton.Location = new System.Drawing.Point(189, 0);
            this.galleryButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.galleryButton.Name = "galleryButton";
            this.galleryButton.Size = new System.Drawing.Size(75, 23);
            this.galleryButton.TabIndex = 2;
            this.galleryButton.Text = "&Gallery...";
            this.galleryButton.Click += new System.EventHandler(this.galleryButton_Click);
            // 
            // previewControl
            // 
            this.previewControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.previewControl.Location = new System.Drawing.Point(0, 0);
            this.previewControl.Margin = new System.Windows.Forms.Padding(0);
            this.previewControl.Name = "previewControl";
            this.previewControl.Size = new System.Drawing.Size(456, 342);
            this.previewControl.TabIndex = 4;
            // 
            // editButton
            // 
            this.editButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.editButton.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.BlueOrb;
            this.editButton.Location = new System.Drawing.Point(108, 0);
            this.editButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.editButton.Name = "editButton";
            this.editButton.Size = new System.Drawing.Size(75, 23);
            this.editButton.TabIndex = 2;
            this.editButton.Text = "&Edit...";
            this.editButton.Click += new System.EventHandler(this.editButton_Click);
            // 
            // actionsPanel
            // 
            this.actionsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.actionsPanel.AutoSize = true;
            this.actionsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(217)))), ((int)(((byte)(247)))));
            this.actionsPanel.Controls.Add(this.validatorPanel);
            this.actionsPanel.Controls.Add(this.newButton);
            this.actionsPanel.Controls.Add(this.editButton);
            this.actionsPanel.Controls.Add(this.galleryButton);
            this.actionsPanel.Location = new System.Drawing.Point(189, 318);
            this.actionsPanel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.actionsPanel.Name = "actionsPanel";
            this.actionsPanel.Size = new System.Drawing.Size(267, 24);
            this.actionsPanel.TabIndex = 6;
            // 
            // validatorPanel
            // 
            this.validatorPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.validatorPanel.Controls.Add(this.dummyLabel);
            this.validatorPanel.Location = new System.Drawing.Point(0, 0);
            this.validatorPanel.Margin = new System.Windows.Forms.Padding(0);
            this.validatorPanel.Name = "validatorPanel";
            this.validatorPanel.Size = new System.Drawing.Size(24, 24);
            this.validatorPanel.TabIndex = 8;
            // 
            // dummyLabel
            // 
            this.dummyLabel.AutoSize = true;
            this.dummyLabel.BackColor = System.Drawing.Color.Transparent;
            this.dummyLabel.Location = new System.Drawing.Point(3, 6);
            this.dummyLabel.Name = "dummyLabel";
            this.dummyLabel.Size = new System.Drawing.Size(0, 13);
            this.dummyLabel.TabIndex = 8;
            // 
            // newButton
            // 
            this.newButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.newButton.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.BlueOrb;
            this.newButton.Location = new System.Drawing.Point(27, 0);
            this.newButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.newButton.Name = "newButton";
            this.newButton.Size = new System.Drawing.Size(75, 23);
            this.newButton.TabIndex = 2;
            this.newButton.Text = "&New...";
            this.newButton.Click += new System.EventHandler(this.newButton_Click);
            // 
            // errorPanel
            // 
            this.errorPanel.CanvasColor = System.Drawing.SystemColors.Control;
            this.errorPanel.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.errorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.errorPanel.Location = new System.Drawing.Point(0, 0);
            this.errorPanel.Margin = new System.Windows.Forms.Padding(0);
            this.errorPanel.MarkupUsesStyleAlignment = true;
            this.errorPanel.Name = "errorPanel";
            this.errorPanel.Size = new System.Drawing.Size(456, 345);
            this.errorPanel.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.errorPanel.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(217)))), ((int)(((byte)(247)))));
            this.errorPanel.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(217)))), ((int)(((byte)(247)))));
            this.errorPanel.Style.ForeColor.ColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.ItemDesignTimeBorder;
            this.errorPanel.Style.GradientAngle = 90;
            this.errorPanel.TabIndex = 7;
            // 
            // GalleryPreviewPanelBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.actionsPanel);
            this.Controls.Add(this.errorPanel);
            this.Controls.Add(this.previewControl);
            this.MinimumSize = new System.Drawing.Size(456, 100);
            this.Name = "GalleryPreviewPanelBase";
            this.Size = new System.Drawing.Size(456, 345);
            this.actionsPanel.ResumeLayout(false);
            this.validatorPanel.ResumeLayout(false);
            this.validatorPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
