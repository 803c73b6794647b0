/*
 * Edits a campaign policy's deployment mode through a combo box with three items: Outlook, Outlook
 * Web Access, or both. Initialize builds the controls and must run before UIFromConfiguration,
 * which selects the item that matches the stored mode. Each selection change writes the mode
 * straight to the owner's Configuration1, so ConfigurationFromUI has nothing left to copy. Owner
 * must be set first, because the configuration, icon and panel owner are all read through it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Melmeto.Common.UI;
using Melmeto.Console;
using Melmeto.Connectors.OutlookSettings.Signatures;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.UI.Editors;

namespace Melmeto.Connectors.OutlookSettings.Campaigns
{
    /// <summary>
    /// Options tab choosing where the campaign is deployed: desktop, web or both.
    /// </summary>
    public class OptionsPanel : UserControl, IMelmetoConsolePanel<Policy>
    {
        /// <summary>
        /// Maps a property name to the control that shows it. Initialize adds only the deployment
        /// mode combo box.
        /// </summary>
        private Dictionary<string, Control> _propertyControlMap = new Dictionary<string, Control>();
        /// <summary>
        /// Returned by Actions. Nothing is added to it in this panel.
        /// </summary>
        private ConsoleActionList _consoleActionList = new ConsoleActionList();

        private System.ComponentModel.IContainer components;
        private Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx deploymentModeComboBox;
        private ComboItem cbiDeployToOutlook;
        private ComboItem cbiDeployToOWA;
        private ComboItem cbiDeployToBoth;
        private Label label1;
        private IconLabel deploymentLabel;

        public OptionsPanel()
        {
        }

        /// <summary>
        /// Any item other than the two single choices, including no selection, stores both flags.
        /// </summary>
        private void deploymentModeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Compares against the item instances created in InitializeComponent, so only those
            // exact objects match.
            if (this.deploymentModeComboBox.SelectedItem == this.cbiDeployToOWA)
            {
                this.Configuration.DeploymentMode = Signatures.DeploymentMode.OWA;
            }
            else if (this.deploymentModeComboBox.SelectedItem == this.cbiDeployToOutlook)
            {
                this.Configuration.DeploymentMode = Signatures.DeploymentMode.Outlook;
            }
            else
            {
                this.Configuration.DeploymentMode = Signatures.DeploymentMode.Outlook | Signatures.DeploymentMode.OWA;
            }
        }


        #region Properties
        /// <summary>
        /// The cast gives null when the owner's configuration is not a Configuration1. The handler
        /// and UIFromConfiguration read it without a check.
        /// </summary>
        private Configuration1 Configuration
        {
            get { return Owner.Configuration as Configuration1; }
        }

        public ConsoleActionList Actions
        {
            get { return _consoleActionList; }
        }

        public string TabCaption
        {
            get { return "Options"; }
        }

        public string WizardTitle
        {
            get { return "Options"; }
        }

        public string WizardDescription
        {
            get { return "Please select the Campaign Options that you would like to set with this policy"; }
        }
        public System.Drawing.Icon Icon
        {
            // Reads through Owner, so Owner must already be set.
            get { return Owner.Capability.Settings.Resources.PreferencesPolicyIcon; }
        }

        /// <summary>
        /// Returns the same Configuration1 object that this panel edits.
        /// </summary>
        public PPEObject PanelOwner
        {
            get { return Configuration; }
        }

        #endregion

        #region IPanelWizard Members
        /// <summary>
        /// Left empty, because UIFromConfiguration fills the combo box.
        /// </summary>
        public void LoadUI()
        {

        }

        /// <summary>
        /// Builds the controls here and not in the constructor, so the combo box exists only after
        /// Initialize is called.
        /// </summary>
        public void Initialize()
        {
            InitializeComponent();

            deploymentLabel.Image = IconLibrary.ToSmallBitmap(Connectors.OutlookSettings.Resources.Icons.Deployment);

            // Lets validation for the deployment mode mark the combo box.
            PropertyControlMap[Configuration1.PropertyNames.DeploymentMode] = deploymentModeComboBox;
        }

        #region Update Methods
        /// <summary>
        /// Exact matches only. Any other value, including both flags or none, shows the "both"
        /// item.
        /// </summary>
        public void UIFromConfiguration(UpdateHint hint)
        {
            if (Configuration.DeploymentMode == Signatures.DeploymentMode.OWA)
            {
                // Setting SelectedItem fires SelectedIndexChanged, which writes the same mode back
                // to the configuration.
                this.deploymentModeComboBox.SelectedItem = this.cbiDeployToOWA;
            }
            else if (Configuration.DeploymentMode == Signatures.DeploymentMode.Outlook)
            {
                this.deploymentModeComboBox.SelectedItem = this.cbiDeployToOutlook;
            }
            else 
            {
                // It's both
                this.deploymentModeComboBox.SelectedItem = this.cbiDeployToBoth;
            }
        }

        /// <summary>
        /// Empty, because the selection handler has already stored every change in the
        /// configuration.
        /// </summary>
        public void ConfigurationFromUI()
        {

        }
        #endregion

        #region Ownership
        /// <summary>
        /// Must be set before UIFromConfiguration runs or the selection changes, since
        /// Configuration reads Owner.Configuration.
        /// </summary>
        public Policy Owner
        {
            get;
            set;
        }
        #endregion

        #region PropertyControlMap Methods
        public Dictionary<string, Control> PropertyControlMap
        {
            get { return _propertyControlMap; }
        }
        #endregion
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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
            this.deploymentModeComboBox = new Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx();
            this.cbiDeployToOutlook = new Melmeto.Common.UI.Editors.ComboItem();
            this.cbiDeployToOWA = new Melmeto.Common.UI.Editors.ComboItem();
            this.label1 = new System.Windows.Forms.Label();
            this.deploymentLabel = new Melmeto.Common.UI.IconLabel();
            this.cbiDeployToBoth = new Melmeto.Common.UI.Editors.ComboItem();
            this.SuspendLayout();
            // 
            // deploymentModeComboBox
            // 
            this.deploymentModeComboBox.DisplayMember = "Text";
            this.deploymentModeComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.deploymentModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.deploymentModeComboBox.FormattingEnabled = true;
            this.deploymentModeComboBox.ItemHeight = 14;
            this.deploymentModeComboBox.Items.AddRange(new object[] {
            this.cbiDeployToOutlook,
            this.cbiDeployToOWA,
            this.cbiDeployToBoth});
            this.deploymentModeComboBox.Location = new System.Drawing.Point(117, 28);
            this.deploymentModeComboBox.Name = "deploymentModeComboBox";
            this.deploymentModeComboBox.Size = new System.Drawing.Size(294, 20);
            this.deploymentModeComboBox.TabIndex = 7;
            this.deploymentModeComboBox.SelectedIndexChanged += new System.EventHandler(this.deploymentModeComboBox_SelectedIndexChanged);
            // 
            // cbiDeployToOutlook
            // 
            this.cbiDeployToOutlook.Text = "Microsoft Outlook";
            // 
            // cbiDeployToOWA
            // 
            this.cbiDeployToOWA.Text = "Microsoft Outlook Web Access";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(104, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Deploy campaign to:";
            // 
            // deploymentLabel
            // 
            this.deploymentLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.deploymentLabel.Location = new System.Drawing.Point(3, 3);
            this.deploymentLabel.Name = "deploymentLabel";
            this.deploymentLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.deploymentLabel.Size = new System.Drawing.Size(446, 21);
            this.deploymentLabel.TabIndex = 5;
            this.deploymentLabel.Text = "Deployment Options";
            // 
            // cbiDeployToBoth
            // 
            this.cbiDeployToBoth.Text = "Microsoft Outlook and Microsoft Outlook Web Access";
            // 
            // OptionsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.deploymentModeComboBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.deploymentLabel);
            this.Name = "OptionsPanel";
            this.Size = new System.Drawing.Size(452, 102);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
