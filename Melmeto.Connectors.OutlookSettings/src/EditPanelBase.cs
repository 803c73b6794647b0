/*
 * Base WinForms settings tab for a capability in the console. It shows a General heading and an
 * enable checkbox captioned with the capability's display name, and keeps that checkbox tied to
 * the Enabled flag of the settings a subclass supplies. Owner must be assigned before Initialize
 * or PanelOwner, since both read Owner.Settings. Initialize also maps the Enabled property key to
 * the checkbox in PropertyControlMap. Checkbox changes write straight to Settings.Enabled, which
 * leaves ConfigurationFromUI with nothing to copy.
 */
using System;
using System.Collections.Generic;
using Melmeto.PolicyProcessingEngine;
using System.Windows.Forms;
using Melmeto.Console;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;

using Melmeto.Console.Resources;
using Melmeto.Common;
using Melmeto.Common.UI.DotNetBar.Controls;
using System.ComponentModel;

namespace Melmeto.Connectors.OutlookSettings
{
    public abstract class EditPanelBase : UserControl, IMelmetoConsolePanel<Capability>
    {
        /// <summary>
        /// Maps a property key to the control that edits it; Initialize adds the Enabled entry.
        /// </summary>
        Dictionary<string, Control> _propertyControlMap = new Dictionary<string, Control>();
        ConsoleActionList _consoleActionList = new ConsoleActionList();
        private Capability _owner;

        public EditPanelBase()
        {
            InitializeComponent();
        }

        public ConsoleActionList Actions
        {
            get { return _consoleActionList; }
        }

        public string WizardTitle
        {
            get { return ""; }
        }

        public string WizardDescription
        {
            get { return ""; }
        }

        public System.Drawing.Icon Icon
        {
            // Goes through the subclass's Settings, so it fails if that returns null.
            get { return Settings.Resources.PreferencesPolicyIcon; }
        }

        public PPEObject PanelOwner
        {
            get
            {
                return Owner.Settings;
            }
        }

        /// <summary>
        /// Called by the console to allow the panel to load any UI before display. 
        /// </summary>
        public void LoadUI()
        {
        }

        public void Initialize()
        {
            generalLabel.Image = Common.UI.IconLibrary.ToSmallBitmap(Melmeto.Console.Resources.Icons.Preferences);
            // The ampersand makes E the keyboard mnemonic. RecalcLayout runs after the text
            // changes so the checkbox is laid out with the new caption.
            cbEnabled.Text = string.Format("&Enable {0} Policies", Owner.Settings.Resources.DisplayName);
            cbEnabled.RecalcLayout();
            // Registered under the Enabled key so the console can find the control that edits that
            // property.
            PropertyControlMap[CapabilitySettings.PropertyNames.Enabled] = cbEnabled;
        }

        /// <summary>
        /// Called by the console to initialize the UI from data stored in the configuration. 
        /// </summary>
        public void UIFromConfiguration(UpdateHint hint)
        {
            cbEnabled.Checked = Settings.Enabled;
        }

        /// <summary>
        /// Called by the console to initialize the configuration from data stored in the ui. 
        /// </summary>
        public void ConfigurationFromUI()
        {
        }

        public Capability Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        public Dictionary<string, Control> PropertyControlMap
        {
            get { return _propertyControlMap; }
        }

        protected abstract CapabilitySettings Settings { get; }

        public abstract string TabCaption { get; }

        #region Event Handlers

        /// <summary>
        /// Writes through on each change, so the settings already hold the value without waiting
        /// for ConfigurationFromUI.
        /// </summary>
        private void cbEnabled_CheckedChanged(object sender, EventArgs e)
        {
            Settings.Enabled = cbEnabled.Checked;
        }

        #endregion Event Handlers

        /// <summary>
        /// Designer layout: a heading anchored to stretch across the top, with the enable checkbox
        /// indented below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.generalLabel = new Common.UI.IconLabel();
            this.cbEnabled = new Common.UI.DotNetBar.Controls.CheckBoxX();
            this.SuspendLayout();
            // generalLabel
            this.generalLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.generalLabel.Location = new System.Drawing.Point(3, 0);
            this.generalLabel.Name = "generalLabel";
            this.generalLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.generalLabel.Size = new System.Drawing.Size(369, 18);
            this.generalLabel.TabIndex = 0;
            this.generalLabel.Text = "&General";
            // cbEnabled
            this.cbEnabled.AntiAlias = false;
            this.cbEnabled.Location = new System.Drawing.Point(24, 21);
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.Size = new System.Drawing.Size(215, 23);
            this.cbEnabled.TabIndex = 2;
            this.cbEnabled.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbEnabled.CheckedChanged += new System.EventHandler(this.cbEnabled_CheckedChanged);
            // EditPanelBase
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbEnabled);
            this.Controls.Add(this.generalLabel);
            this.Name = "EditPanelBase";
            this.Size = new System.Drawing.Size(375, 326);
            this.ResumeLayout(false);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;
        private IconLabel generalLabel;
        private CheckBoxX cbEnabled;
    }
}
