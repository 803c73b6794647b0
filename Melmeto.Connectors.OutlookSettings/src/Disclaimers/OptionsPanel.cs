/*
 * Console panel for choosing where disclaimers are deployed: Outlook, Outlook Web Access or both.
 * Initialize builds the controls and must run before UIFromConfiguration, since the constructor
 * does not call InitializeComponent. Owner must be set first, because Configuration and Icon read
 * through it. UIFromConfiguration maps the stored DeploymentMode onto one of three combo items.
 * The SelectedIndexChanged handler writes the chosen mode straight into Configuration1, so changes
 * reach the configuration as the user picks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.DirectoryServices;
using Melmeto.PolicyProcessingEngine;
using Melmeto.DirectoryServices.UI;
using Melmeto.Console;
using Melmeto.Connectors.OutlookSettings.UI;
using Melmeto.Connectors.OutlookSettings.Signatures;
using Melmeto.Common.UI.Editors;

namespace Melmeto.Connectors.OutlookSettings.Disclaimers
{
  public class OptionsPanel:UserControl,IMelmetoConsolePanel<Policy>
  {
    /// <summary>
    /// Filled in Initialize, where the DeploymentMode property name is mapped to the combo box.
    /// </summary>
    private Dictionary<string,Control> _propertyControlMap=new Dictionary<string, Control>();

    private ConsoleActionList _consoleActionList=new ConsoleActionList();

    public OptionsPanel()
    {
    }

    private System.ComponentModel.IContainer components;
    private Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx deploymentModeComboBox;
    private Melmeto.Common.UI.Editors.ComboItem cbiDeployToOutlook;
    private Melmeto.Common.UI.Editors.ComboItem cbiDeployToOWA;
    private System.Windows.Forms.Label label1;
    private Melmeto.Common.UI.IconLabel deploymentLabel;
    private Melmeto.Common.UI.Editors.ComboItem cbiDeployToBoth;

    #region Windows Forms Designer generated code

    protected override void Dispose(bool disposing)
    {
      if(disposing&&components!=null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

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
      this.deploymentModeComboBox.Location = new System.Drawing.Point(113, 28);
      this.deploymentModeComboBox.Name = "deploymentModeComboBox";
      this.deploymentModeComboBox.Size = new System.Drawing.Size(297, 20);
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
      this.label1.Text = "Deploy disclaimer to:";
      this.label1.Click += new System.EventHandler(this.label1_Click);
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

    private void deploymentModeComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Any selection other than the OWA-only or Outlook-only item, including no selection, stores
      // Outlook|OWA.
      if(deploymentModeComboBox.SelectedItem==cbiDeployToOWA)
        Configuration.DeploymentMode=Signatures.DeploymentMode.OWA;
      else if(deploymentModeComboBox.SelectedItem==cbiDeployToOutlook)
        Configuration.DeploymentMode=Signatures.DeploymentMode.Outlook;
      else
        Configuration.DeploymentMode=Signatures.DeploymentMode.Outlook|Signatures.DeploymentMode.OWA;
    }

    private Configuration1 Configuration
    {
      get
      {
        // Returns null when the owner's configuration is of another type.
        return Owner.Configuration as Configuration1;
      }
    }

    #region IMelmetoConsolePanel Members

    public ConsoleActionList Actions
    {
      get
      {
        return _consoleActionList;
      }
    }

    #endregion


    #region IMelmetoConsolePanel Members

    public string TabCaption
    {
      get
      {
        return "Options";
      }
    }

    public string WizardTitle
    {
      get
      {
        return "Options";
      }
    }

    public string WizardDescription
    {
      get
      {
        return "Please select the Disclaimer Options that you would like to set with this policy";
      }
    }

    public Icon Icon
    {
      get
      {
        return Owner.Capability.Settings.Resources.PreferencesPolicyIcon;
      }
    }

    #endregion

    #region ICapabilityEditor Members

    public PPEObject PanelOwner
    {
      get
      {
        // The owner object reported here is the Configuration1 being edited, not the Policy held
        // in Owner.
        return Configuration;
      }
    }

    #endregion

    #region ICapabilityEditor Members

    public void LoadUI()
    {
    }

    #endregion


    #region IMelmetoConsolePanel Members

    public void Initialize()
    {
      InitializeComponent();
      deploymentLabel.Image=(Image)Melmeto.Common.UI.IconLibrary.ToSmallBitmap(Resources.Icons.Deployment);
      PropertyControlMap[Configuration1.PropertyNames.DeploymentMode]=deploymentModeComboBox;
    }

    public void UIFromConfiguration(UpdateHint hint)
    {
      // Only the exact single-flag values select the single-target items; any other value, such as
      // both flags or neither, selects the combined item. Setting SelectedItem changes the
      // selected index, which can run the selection handler and write the matching mode back. For
      // example, a value with neither flag would then be stored as Outlook|OWA.
      if(Configuration.DeploymentMode==Signatures.DeploymentMode.OWA)
        deploymentModeComboBox.SelectedItem=cbiDeployToOWA;
      else if(Configuration.DeploymentMode==Signatures.DeploymentMode.Outlook)
        deploymentModeComboBox.SelectedItem=cbiDeployToOutlook;
      else
        deploymentModeComboBox.SelectedItem=cbiDeployToBoth;
    }

    public void ConfigurationFromUI()
    {
    }

    #endregion

    #region IMelmetoConsolePanel Members

    public PolicyProcessingEngine.Policy Owner
    {
      get;  
      set;
    }

    #endregion

    #region IMelmetoConsolePanel Members

    public Dictionary<string,Control> PropertyControlMap
    {
      get
      {
        return _propertyControlMap;
      }
    }

    #endregion

    private void label1_Click(object sender, EventArgs e)
    {

    }
  }
}
