/*
 * Edits the proxy settings held by the owning filter's settings object, and tests whether the
 * detection service can be reached through them. UIFromConfiguration copies the stored values into
 * the controls while isUpdating is set, so the change handlers stay quiet during the load. After
 * that, each handler writes its one value straight back, wrapped in BeginUpdate and EndUpdate on
 * the capability-level Settings found through the owner's connector. UpdateUI enables or disables
 * the proxy fields based on the stored values. CheckCommtouchSettings can run before Initialize,
 * so it builds the controls itself when needed.
 */
using System;
using System.Windows.Forms;
using System.Net.Mail;
using System.ComponentModel;
using Melmeto.Common.UI;
using Melmeto.Common;

using Melmeto.PolicyProcessingEngine;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using DotNetBar = Melmeto.Common.UI.DotNetBar;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.UI
{
	public class CommtouchSettingsEditorPanel : PagePanel<ClassificationProvider>
	{
		/// <summary>
		/// Set while UIFromConfiguration fills the controls; every change handler returns early
		/// while it is true, so loading values neither writes them back nor opens an update scope.
		/// </summary>
		private bool isUpdating = false;
		/// <summary>
		/// Makes sure InitializeComponent runs once, whether Initialize or CheckCommtouchSettings
		/// is called first; a second run would replace the control fields and add a duplicate set
		/// of controls.
		/// </summary>
		private bool initialized = false;

		private IContainer components;
		private IconLabel connectivityHeaderLabel;
		private CheckBoxX cbUseProxyServer;
		private Melmeto.Common.UI.Editors.IntegerInput iiProxyServerPort;
		private TextBoxX proxyServerNameEditor;
		private ComboBoxEx cbProxyAuthenticationType;
		private DotNetBar.LabelX proxyServerPortInfoLabel;
		private DotNetBar.LabelX proxyServerNameInfoLabel;
		private DotNetBar.LabelX proxyAuthenticationInfoLabel;
		private DotNetBar.LabelX proxyUserNameInfoLabel;
		private TextBoxX userNameEditor;
		private DotNetBar.LabelX proxyPasswordInfoLabel;
		private TextBoxX passwordEditor;
		private DotNetBar.LabelX useProxyServerInfoLabel;
		private DotNetBar.ButtonX btnCheck;
		private DotNetBar.LabelX labelX1;
		private TextBoxX testResultEditor;
		
		#region Imitators
		
		/// <summary>
		/// The as cast yields null for any other owner type, so every settings access below expects
		/// the owner to be a CommtouchFilter.
		/// </summary>
		private CommtouchFilter TypedOwner
		{
			get { return Owner as CommtouchFilter; }
		}

		private CommtouchSettings CommtouchSettings
		{
			get { return TypedOwner.CommtouchSettings; }
		}

		/// <summary>
		/// Walks the capabilities of the connector that is the parent of the owner's feature and
		/// returns the first whose Settings is a Settings instance, or null if none is. The
		/// handlers use it only to wrap their writes in BeginUpdate and EndUpdate.
		/// </summary>
		private Settings CapabilitySettings
		{
			get
			{
				foreach (Capability capability in (Owner.Configuration.Feature.Parent as Connector).Capabilities)
				{
					if (capability.Settings is Settings)
					{
						return capability.Settings as Settings;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Starts false and is set to true only when the latest CheckCommtouchSettings call got an
		/// empty result.
		/// </summary>
		public bool LastCheckState { get; set; }

		public override string TabCaption
		{
			get
			{
				return "Connectivity";
			}
		}

		public override string WizardName
		{
			get { return TabCaption; }
		}

		public override string WizardTitle
		{
			get { return TabCaption; }
		}

		public override string WizardDescription
		{
			get
			{
				return "Commtouch® Recurrent Pattern Detection tests require connection to the Internet.";
			}
		}

		public override System.Drawing.Icon Icon
		{
			get
			{
				return (System.Drawing.Icon)(new Melmeto.Common.Imaging.Icons.IconHolder((new Melmeto.Common.Imaging.Icons.IconHolder(typeof(Icons), "ProxyServer"))));
			}
		}

		/// <summary>
		/// Calls the base first, then builds the controls if needed, then registers each editor in
		/// PropertyControlMap under the full name of the settings property it edits.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			if (!initialized)
			{
				InitializeComponent();
				initialized = true;
			}
			PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.CommtouchSettings.UseProxyServer", cbUseProxyServer);
			PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.CommtouchSettings.Address", proxyServerNameEditor);
			PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.CommtouchSettings.Port", iiProxyServerPort);
			PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.CommtouchSettings.Authentication", cbProxyAuthenticationType);
			PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.CommtouchSettings.UserName", userNameEditor);
			PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.CommtouchSettings.Password", passwordEditor);            
			
			connectivityHeaderLabel.Image = IconLibrary.ToSmallBitmap(Icons.ProxyServer);
		}

		public override PPEObject PanelOwner
		{
			get { return CommtouchSettings; }
		}

		public override void UIFromConfiguration(UpdateHint hint)
		{
			base.UIFromConfiguration(hint);

			isUpdating = true;
			
			cbUseProxyServer.Checked = CommtouchSettings.UseProxyServer;
			proxyServerNameEditor.Text = CommtouchSettings.Address;
			iiProxyServerPort.Value = CommtouchSettings.Port;
			
			// Stays -1 when no enum value equals the stored Authentication; the list has just been
			// cleared, so in that case nothing is selected.
			int selectedIndex = -1;
			cbProxyAuthenticationType.Items.Clear();
			foreach (Enum enumValue in Enum.GetValues(typeof(ProxyServerAuthentication)))
			{
				// Each entry is a ListViewItem whose text is the value's description and whose Tag
				// holds the enum value. DisplayMember "Text" shows the description, and both
				// readers below cast the value back from Tag.
				cbProxyAuthenticationType.Items.Add(new ListViewItem(EnumDescriptionAttribute.GetDescription(enumValue)) { Tag = enumValue });
				if ((ProxyServerAuthentication)enumValue == CommtouchSettings.Authentication)
				{
					selectedIndex = cbProxyAuthenticationType.Items.Count - 1;
				}
			}
			if (selectedIndex > -1)
			{
				cbProxyAuthenticationType.SelectedIndex = selectedIndex;
			}
			userNameEditor.Text = CommtouchSettings.UserName;
			passwordEditor.Text = CommtouchSettings.Password;

	        UpdateUI();
			isUpdating = false;
		}

		/// <summary>
		/// Writes every control back in one pass, without the BeginUpdate and EndUpdate pair the
		/// individual handlers use.
		/// </summary>
		public override void ConfigurationFromUI()
		{
			base.ConfigurationFromUI();
			
			CommtouchSettings.UseProxyServer = cbUseProxyServer.Checked;
			CommtouchSettings.Address = proxyServerNameEditor.Text;
			CommtouchSettings.Port = iiProxyServerPort.Value;
			CommtouchSettings.Authentication = (ProxyServerAuthentication)(cbProxyAuthenticationType.SelectedItem as ListViewItem).Tag;
			CommtouchSettings.UserName = userNameEditor.Text;
			CommtouchSettings.Password = passwordEditor.Text;
		}

		/// <summary>
		/// Like the handlers below, it writes one value between BeginUpdate and EndUpdate, with
		/// EndUpdate in finally so the pair closes even if the setter throws. Turning the proxy on
		/// or off changes which fields are usable, so this handler also calls UpdateUI.
		/// </summary>
		private void cbUseProxyServer_CheckedChanged(object sender, EventArgs e)
		{
			if (isUpdating)
				return;

			try
			{
				CapabilitySettings.BeginUpdate();

				CommtouchSettings.UseProxyServer = cbUseProxyServer.Checked;
				UpdateUI();
			}
			finally
			{
				CapabilitySettings.EndUpdate();
			}
		}

		private void proxyServerNameEditor_TextChanged(object sender, EventArgs e)
		{
			if (isUpdating)
				return;

			try
			{
				CapabilitySettings.BeginUpdate();

				CommtouchSettings.Address = proxyServerNameEditor.Text;
			}
			finally
			{
				CapabilitySettings.EndUpdate();
			}
		}

		private void iiProxyServerPort_ValueChanged(object sender, EventArgs e)
		{
			if (isUpdating)
				return;

			try
			{
				CapabilitySettings.BeginUpdate();

				CommtouchSettings.Port = iiProxyServerPort.Value;
			}
			finally
			{
				CapabilitySettings.EndUpdate();
			}
		}

		private void cbProxyAuthenticationType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (isUpdating)
				return;

			try
			{
				CapabilitySettings.BeginUpdate();

				CommtouchSettings.Authentication = (ProxyServerAuthentication)(cbProxyAuthenticationType.SelectedItem as ListViewItem).Tag;
			}
			finally
			{
				CapabilitySettings.EndUpdate();
			}
            // Runs after the update scope closes. Choosing NoAuth disables user name and password;
            // any other value enables them while the proxy is on.
            UpdateUI();
		}

		private void userNameEditor_TextChanged(object sender, EventArgs e)
		{
			if (isUpdating)
				return;

			try
			{
				CapabilitySettings.BeginUpdate();

				CommtouchSettings.UserName = userNameEditor.Text;
			}
			finally
			{
				CapabilitySettings.EndUpdate();
			}
		}

		private void passwordEditor_TextChanged(object sender, EventArgs e)
		{
			if (isUpdating || sender != passwordEditor)
				return;

			try
			{
				CapabilitySettings.BeginUpdate();

				CommtouchSettings.Password = passwordEditor.Text;
			}
			finally
			{
				CapabilitySettings.EndUpdate();
			}
		}

        #endregion

		private void btnCheck_Click(object sender, EventArgs e)
		{
			CheckCommtouchSettings();
		}

		/// <summary>
		/// Reads only the stored settings, not the controls. Example: with UseProxyServer true and
		/// NoAuth, name, port and authentication are enabled but user name and password are not.
		/// With UseProxyServer false, all six editors and their labels are disabled.
		/// </summary>
		private void UpdateUI()
		{
			proxyServerNameInfoLabel.Enabled = proxyServerNameEditor.Enabled =
				proxyServerPortInfoLabel.Enabled = iiProxyServerPort.Enabled =
				proxyAuthenticationInfoLabel.Enabled = cbProxyAuthenticationType.Enabled =
				CommtouchSettings.UseProxyServer;

			proxyUserNameInfoLabel.Enabled = userNameEditor.Enabled =
				proxyPasswordInfoLabel.Enabled = passwordEditor.Enabled =
				CommtouchSettings.UseProxyServer & !(CommtouchSettings.Authentication == ProxyServerAuthentication.NoAuth);
		}
        

		/// <summary>
		/// Shows a waiting message and forces a repaint with Invalidate and Refresh, so the message
		/// appears before ValidateCommtouchAddress blocks this thread. A null or empty result
		/// counts as success: the text turns green, LastCheckState becomes true and the method
		/// returns true. Non-empty text is shown in red. An exception is shown in a message box
		/// instead. Both failure paths fall through to set LastCheckState false and return false.
		/// </summary>
		public bool CheckCommtouchSettings()
		{
			try
			{
				if (!initialized)
				{
					InitializeComponent();
					initialized = true;
				}
				
				testResultEditor.ForeColor = System.Drawing.SystemColors.WindowText;

				testResultEditor.Text = "Checking connectivity. Please wait.";
				Invalidate();
				Refresh();
				
				string result = CommtouchSettings.ValidateCommtouchAddress();

				if (String.IsNullOrEmpty(result))
				{
					testResultEditor.ForeColor = System.Drawing.Color.Green;
					testResultEditor.Text = "Commtouch® connection settings correct. Detection center authenticated.";
					LastCheckState = true;
					return true;
				}
				else
				{
					testResultEditor.ForeColor = System.Drawing.Color.Red;
					// Environment.NewLine puts the returned error text on its own line below the
					// fixed sentence in the multiline box.
					testResultEditor.Text = string.Format("There was a problem checking your settings. {0}{1}", Environment.NewLine, result);
				}
			}
			catch (Exception ex)
			{
				ExceptionMessageBox.Show(ex);
			}
			LastCheckState = false;
			return false;
		}
		
		#region Designer Code
		
		/// <summary>
		/// Disposes the components container only when called with disposing true and the container
		/// exists, then lets the base class release everything else.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Creates the controls, places them at fixed positions, hooks each editor's change event
		/// to its handler and adds them to the panel. The port input is limited to 0 through 65535,
		/// the full TCP port range. BeginInit/EndInit and SuspendLayout/ResumeLayout group the
		/// setup so layout happens once at the end.
		/// </summary>
		private void InitializeComponent()
		{
			connectivityHeaderLabel = new IconLabel();
			cbUseProxyServer = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			iiProxyServerPort = new Melmeto.Common.UI.Editors.IntegerInput();
			proxyServerNameEditor = new TextBoxX();
			cbProxyAuthenticationType = new ComboBoxEx();
			proxyServerPortInfoLabel = new DotNetBar.LabelX();
			proxyServerNameInfoLabel = new DotNetBar.LabelX();
			proxyAuthenticationInfoLabel = new DotNetBar.LabelX();
			proxyUserNameInfoLabel = new DotNetBar.LabelX();
			userNameEditor = new TextBoxX();
			proxyPasswordInfoLabel = new DotNetBar.LabelX();
			passwordEditor = new TextBoxX();
			useProxyServerInfoLabel = new DotNetBar.LabelX();
			btnCheck = new DotNetBar.ButtonX();
			labelX1 = new DotNetBar.LabelX();
			testResultEditor = new TextBoxX();
			((System.ComponentModel.ISupportInitialize)(this.iiProxyServerPort)).BeginInit();
			this.SuspendLayout();
			//
			//connectivityHeaderLabel
			//
			connectivityHeaderLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			connectivityHeaderLabel.Location = new System.Drawing.Point(3, 3);
			connectivityHeaderLabel.Name = "connectivityHeaderLabel";
			connectivityHeaderLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			connectivityHeaderLabel.Size = new System.Drawing.Size(453, 18);
			connectivityHeaderLabel.TabIndex = 0;
			connectivityHeaderLabel.Text = "Connection Settings";
			
			//
			//cbUseProxyServer
			//
			this.cbUseProxyServer.AutoSize = true;
			this.cbUseProxyServer.Location = new System.Drawing.Point(23, 48);
			this.cbUseProxyServer.Name = "cbUseProxyServer";
			this.cbUseProxyServer.Size = new System.Drawing.Size(108, 15);
			this.cbUseProxyServer.TabIndex = 2;
			this.cbUseProxyServer.Text = "Use Proxy Server";
			this.cbUseProxyServer.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbUseProxyServer.CheckedChanged += new System.EventHandler(this.cbUseProxyServer_CheckedChanged);
						
			//
			//iiProxyServerPort
			//
			this.iiProxyServerPort.BackgroundStyle.Class = "DateTimeInputBackground";
			this.iiProxyServerPort.Location = new System.Drawing.Point(149, 97);
			this.iiProxyServerPort.MaxValue = 65535;
			this.iiProxyServerPort.MinValue = 0;
			this.iiProxyServerPort.Name = "iiProxyServerPort";
			this.iiProxyServerPort.ShowUpDown = true;
			this.iiProxyServerPort.Size = new System.Drawing.Size(115, 20);
			this.iiProxyServerPort.TabIndex = 6;
			this.iiProxyServerPort.ValueChanged += new System.EventHandler(this.iiProxyServerPort_ValueChanged);
			// 
			//proxyServerNameEditor
			//
			this.proxyServerNameEditor.Border.Class = "TextBoxBorder";
			this.proxyServerNameEditor.Location = new System.Drawing.Point(149, 71);
			this.proxyServerNameEditor.Name = "proxyServerNameEditor";
			this.proxyServerNameEditor.Size = new System.Drawing.Size(273, 20);
			this.proxyServerNameEditor.TabIndex = 4;
			this.proxyServerNameEditor.TextChanged += new System.EventHandler(this.proxyServerNameEditor_TextChanged);
						
			//
			//cbProxyAuthenticationType
			//
			this.cbProxyAuthenticationType.DisplayMember = "Text";
			this.cbProxyAuthenticationType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cbProxyAuthenticationType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbProxyAuthenticationType.FormattingEnabled = true;
			this.cbProxyAuthenticationType.ItemHeight = 14;
            this.cbProxyAuthenticationType.Location = new System.Drawing.Point(149, 123);
			this.cbProxyAuthenticationType.Name = "cbProxyAuthenticationType";
			this.cbProxyAuthenticationType.Size = new System.Drawing.Size(273, 20);
			this.cbProxyAuthenticationType.TabIndex = 8;
			this.cbProxyAuthenticationType.SelectedIndexChanged += new System.EventHandler(this.cbProxyAuthenticationType_SelectedIndexChanged);
						
			//
			//proxyServerPortInfoLabel
			//
			this.proxyServerPortInfoLabel.Location = new System.Drawing.Point(42, 100);
			this.proxyServerPortInfoLabel.Name = "proxyServerPortInfoLabel";
			this.proxyServerPortInfoLabel.Size = new System.Drawing.Size(92, 15);
			this.proxyServerPortInfoLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
			this.proxyServerPortInfoLabel.TabIndex = 5;
			this.proxyServerPortInfoLabel.Text = "Proxy Server Port:";
			this.proxyServerPortInfoLabel.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.proxyServerPortInfoLabel.WordWrap = true;
			// 
			//proxyServerNameInfoLabel
			//
			this.proxyServerNameInfoLabel.Location = new System.Drawing.Point(42, 73);
			this.proxyServerNameInfoLabel.Name = "proxyServerNameInfoLabel";
			this.proxyServerNameInfoLabel.Size = new System.Drawing.Size(101, 15);
			this.proxyServerNameInfoLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
			this.proxyServerNameInfoLabel.TabIndex = 3;
			this.proxyServerNameInfoLabel.Text = "Proxy Server Name:";
			this.proxyServerNameInfoLabel.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.proxyServerNameInfoLabel.WordWrap = true;
			// 
			//proxyAuthenticationInfoLabel
			//
			this.proxyAuthenticationInfoLabel.Location = new System.Drawing.Point(42, 126);
			this.proxyAuthenticationInfoLabel.Name = "proxyAuthenticationInfoLabel";
			this.proxyAuthenticationInfoLabel.Size = new System.Drawing.Size(105, 15);
			this.proxyAuthenticationInfoLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
			this.proxyAuthenticationInfoLabel.TabIndex = 7;
			this.proxyAuthenticationInfoLabel.Text = "Proxy Authentication:";
			this.proxyAuthenticationInfoLabel.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.proxyAuthenticationInfoLabel.WordWrap = true;
			// 
			//proxyUserNameInfoLabel
			//
			this.proxyUserNameInfoLabel.Location = new System.Drawing.Point(42, 151);
			this.proxyUserNameInfoLabel.Name = "proxyUserNameInfoLabel";
			this.proxyUserNameInfoLabel.Size = new System.Drawing.Size(61, 15);
			this.proxyUserNameInfoLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
			this.proxyUserNameInfoLabel.TabIndex = 9;
			this.proxyUserNameInfoLabel.Text = "User Name:";
			this.proxyUserNameInfoLabel.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.proxyUserNameInfoLabel.WordWrap = true;
						
			//
			//userNameEditor
			//
			this.userNameEditor.Border.Class = "TextBoxBorder";
			this.userNameEditor.Location = new System.Drawing.Point(149, 149);
			this.userNameEditor.Name = "userNameEditor";
			this.userNameEditor.Size = new System.Drawing.Size(273, 20);
			this.userNameEditor.TabIndex = 10;
			this.userNameEditor.TextChanged += new System.EventHandler(this.userNameEditor_TextChanged);
						
			//
			//proxyPasswordInfoLabel
			//
			this.proxyPasswordInfoLabel.Location = new System.Drawing.Point(42, 177);
			this.proxyPasswordInfoLabel.Name = "proxyPasswordInfoLabel";
			this.proxyPasswordInfoLabel.Size = new System.Drawing.Size(55, 15);
			this.proxyPasswordInfoLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
			this.proxyPasswordInfoLabel.TabIndex = 11;
			this.proxyPasswordInfoLabel.Text = "Password:";
			this.proxyPasswordInfoLabel.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.proxyPasswordInfoLabel.WordWrap = true;
						
			//
			//passwordEditor
			//
			this.passwordEditor.Border.Class = "TextBoxBorder";
			this.passwordEditor.Location = new System.Drawing.Point(149, 175);
			this.passwordEditor.Name = "passwordEditor";
			this.passwordEditor.Size = new System.Drawing.Size(273, 20);
			this.passwordEditor.TabIndex = 12;
			this.passwordEditor.UseSystemPasswordChar = true;
			this.passwordEditor.TextChanged += new System.EventHandler(this.passwordEditor_TextChanged);
						
			//
			//useProxyServerInfoLabel
			//
			this.useProxyServerInfoLabel.Location = new System.Drawing.Point(23, 27);
			this.useProxyServerInfoLabel.Name = "useProxyServerInfoLabel";
			this.useProxyServerInfoLabel.Size = new System.Drawing.Size(424, 15);
			this.useProxyServerInfoLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
			this.useProxyServerInfoLabel.TabIndex = 1;
			this.useProxyServerInfoLabel.Text = "If this server connects to the Internet through a Proxy Server enter the details b" +
					"elow:";
			this.useProxyServerInfoLabel.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.useProxyServerInfoLabel.WordWrap = true;
						
			//
			//btnCheck
			//
			this.btnCheck.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnCheck.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.Office2007WithBackground;
			this.btnCheck.Location = new System.Drawing.Point(23, 207);
			this.btnCheck.Name = "btnCheck";
			this.btnCheck.Size = new System.Drawing.Size(124, 23);
			this.btnCheck.TabIndex = 13;
			this.btnCheck.Text = "Test Connectivity";
			this.btnCheck.Click += new System.EventHandler(this.btnCheck_Click);
						
			//
			//labelX1
			//
			this.labelX1.Location = new System.Drawing.Point(23, 236);
			this.labelX1.Name = "labelX1";
			this.labelX1.Size = new System.Drawing.Size(38, 15);
			this.labelX1.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
			this.labelX1.TabIndex = 14;
			this.labelX1.Text = "Status:";
			this.labelX1.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.labelX1.WordWrap = true;
						
			//
			//testResultEditor
			//
			this.testResultEditor.BackColor = System.Drawing.SystemColors.Window;
			this.testResultEditor.Border.Class = "TextBoxBorder";
			this.testResultEditor.Location = new System.Drawing.Point(23, 257);
			this.testResultEditor.Multiline = true;
			this.testResultEditor.Name = "testResultEditor";
			this.testResultEditor.ReadOnly = true;
			this.testResultEditor.Size = new System.Drawing.Size(399, 97);
			this.testResultEditor.TabIndex = 15;
			this.testResultEditor.UseSystemPasswordChar = true;
			this.testResultEditor.TextChanged += new System.EventHandler(this.passwordEditor_TextChanged);
			// 
			//CommtouchSettingsEditorPanel
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cbProxyAuthenticationType);
			this.Controls.Add(this.iiProxyServerPort);
			this.Controls.Add(this.btnCheck);
			this.Controls.Add(this.testResultEditor);
			this.Controls.Add(this.passwordEditor);
			this.Controls.Add(this.userNameEditor);
			this.Controls.Add(this.proxyServerNameEditor);
			this.Controls.Add(this.proxyServerPortInfoLabel);
			this.Controls.Add(this.labelX1);
			this.Controls.Add(this.proxyPasswordInfoLabel);
			this.Controls.Add(this.proxyUserNameInfoLabel);
			this.Controls.Add(this.useProxyServerInfoLabel);
			this.Controls.Add(this.proxyServerNameInfoLabel);
			this.Controls.Add(this.proxyAuthenticationInfoLabel);
			this.Controls.Add(this.cbUseProxyServer);
			this.Controls.Add(this.connectivityHeaderLabel);
			this.Name = "CommtouchSettingsEditorPanel";
			this.Size = new System.Drawing.Size(456, 369);
			((System.ComponentModel.ISupportInitialize)(this.iiProxyServerPort)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		#endregion
	}
}
