/*
 * Wizard page that edits the deployment folder path held in the connector's
 * Settings.OSUCDeploymentFolder. The path is typed into a text box or picked with the box's browse
 * button, which opens a folder dialog rooted at the network folder. Every text change is written
 * straight to Settings, and the load and save overrides also copy the value in either direction.
 * Initialize must run first, because it creates the text box, turns off ShowOSUCErrorBubbles and
 * ties the box to the folder property.
 */
using System;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.UI.DotNetBar.Controls;

namespace Melmeto.Connectors.OutlookSettings.FirstUseWizard
{
	/// <summary>
	/// Page for settings
	/// </summary>
	public class DeploymentFolderPage : ConnectorPagePanel
	{
        /// <summary>
        /// Network neighbourhood shell folder (CSIDL_NETWORK), used as the browse root.
        /// </summary>
        private const Environment.SpecialFolder NetworkFolder = (Environment.SpecialFolder)18;

        #region Constructors and destructors

        /// <summary>
		/// Instantiates a new instance of <see cref="DeploymentFolderPage"/>.
		/// </summary>
        public DeploymentFolderPage()
		{
        }

        #endregion

        #region Properties

        /// <summary>
        /// Downcasts the owner's settings with as. If Owner.Settings is not this connector's
        /// Settings type, the property yields null, and every member below that uses it throws.
        /// </summary>
        private Settings Settings
        {
            get { return this.Owner.Settings as Settings; }
        }

        /// <summary>
        /// Overrides panel owner to return the owner of Settings
        /// </summary>
        public override PPEObject PanelOwner
        {
            // Returns the owner's settings object uncast, unlike the private Settings property.
            get {  return Owner.Settings; }
        }

        #endregion

        #region Instance methods

        /// <summary>
        /// Loads data from configuration to UI
        /// </summary>
        /// <param name="hint"></param>
        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);
            this._txtExUpdateDeploymentFolder.Text = Settings.OSUCDeploymentFolder;
        }

        /// <summary>
        /// Loads the UI from the Configuration object.  Normally called from the parent after a configuration load so all the wizard's pages
        /// can load a new configuration from the UI at once.
        /// </summary>
        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();          
            Settings.OSUCDeploymentFolder = this._txtExUpdateDeploymentFolder.Text;
        }

        /// <summary>
        /// Initializes the page by binding the properties
        /// </summary>
        public override void Initialize()
        {
            this.InitializeComponent();
            base.Initialize();
            Settings.ShowOSUCErrorBubbles = false;
            base.SetControlProperty(_txtExUpdateDeploymentFolder, Settings.PropertyNames.OSUCDeploymentFolder);
        }

        private void _txtExUpdateDeploymentFolder_ButtonCustomClick(
            object sender,
            EventArgs e)
        {
            // The wait cursor stays up for the whole time the dialog is open, because it is
            // disposed only after the dialog closes.
            using (new WaitCursor())
            {
                using (FolderBrowserDialog folderbrowserDialog = new FolderBrowserDialog())
                {

                    // The root is set on the dialog's private rootFolder field through reflection
                    // rather than through the RootFolder property. When that field is not found,
                    // the dialog keeps its default root.
                    System.Reflection.FieldInfo fi = folderbrowserDialog.GetType().GetField("rootFolder", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    if (fi != null)
                    {
                        fi.SetValue(folderbrowserDialog, NetworkFolder);
                    }

                    if (folderbrowserDialog.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            // Assigning Text also raises TextChanged, which stores the chosen path
                            // in Settings. A NotSupportedException here shows a warning instead of
                            // escaping the click handler.
                            this._txtExUpdateDeploymentFolder.Text =
                                folderbrowserDialog.SelectedPath;
                        }
                        catch (NotSupportedException)
                        {
                            MessageBox.Show(
                                "Please select a valid folder",
                                "Invalid folder",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                        }
                    }
                }
            }
        }

        #endregion

        #region Event handlers

        private void _txtExUpdateDeploymentFolder_TextChanged(object sender, EventArgs e)
        {
            // Keeps Settings in step on every keystroke, so the setting holds the current text
            // even before ConfigurationFromUI runs. An empty box stores an empty string.
            Settings.OSUCDeploymentFolder = this._txtExUpdateDeploymentFolder.Text;
        }

		private void label2_Click(object sender, EventArgs e)
		{
		}

        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private TextBoxX _txtExUpdateDeploymentFolder;
        private Label label7;
        private Label label1;
        private Label label2;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
			if (disposing && this.components != null) 
			{
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeploymentFolderPage));
            this._txtExUpdateDeploymentFolder = new TextBoxX();
            this.label7 = new Label();
            this.label1 = new Label();
            this.label2 = new Label();
            this.SuspendLayout();
            // 
            // _txtExUpdateDeploymentFolder
            // 
            this._txtExUpdateDeploymentFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._txtExUpdateDeploymentFolder.Border.Class = "TextBoxBorder";
            this._txtExUpdateDeploymentFolder.ButtonCustom.Visible = true;
            this._txtExUpdateDeploymentFolder.Location = new System.Drawing.Point(18, 130);
            this._txtExUpdateDeploymentFolder.Name = "_txtExUpdateDeploymentFolder";
            this._txtExUpdateDeploymentFolder.Size = new System.Drawing.Size(405, 20);
            this._txtExUpdateDeploymentFolder.TabIndex = 18;
            this._txtExUpdateDeploymentFolder.ButtonCustomClick += new EventHandler(this._txtExUpdateDeploymentFolder_ButtonCustomClick);
            this._txtExUpdateDeploymentFolder.TextChanged += new EventHandler(this._txtExUpdateDeploymentFolder_TextChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(15, 114);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(95, 13);
            this.label7.TabIndex = 17;
            this.label7.Text = "Deployment share:";
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.label1.Location = new System.Drawing.Point(15, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(416, 58);
            this.label1.TabIndex = 19;
            this.label1.Text = resources.GetString("label1.Text");
            // 
            // label2
            // 
            this.label2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.label2.Location = new System.Drawing.Point(15, 83);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(426, 24);
            this.label2.TabIndex = 19;
            this.label2.Text = "All users requiring a signature should have access to the shared network folder.";
            this.label2.Click += new EventHandler(this.label2_Click);
            // 
            // DeploymentFolderPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._txtExUpdateDeploymentFolder);
            this.Controls.Add(this.label7);
            this.Name = "DeploymentFolderPage";
            this.Size = new System.Drawing.Size(458, 369);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
