/*
 * Shows and edits the sender confidence settings: whether the open proxy test runs, and the proxy
 * type, server name and port. UIFromConfiguration fills the controls from the settings object
 * while isUpdating is set. After that, each control's change handler writes its value straight
 * into whatever object PanelOwner returns. When ClonePanelOwner is true, that object is a copy of
 * the owner's settings made on first read, and ConfigurationFromUI copies it back and drops it.
 * UpdateUI enables the name and port controls only when the proxy type is not "None". Initialize
 * must run first, because it creates the controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.AntiSpam.Features;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderReputation;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Common.UI.Editors;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderReputation.UI
{
    public class SenderConfidenceEditorPanel : PagePanel<ClassificationProvider>
    {
        #region Fields

        /// <summary>
        /// True only while UIFromConfiguration assigns control values, so the change handlers
        /// return early instead of writing those values back into the settings.
        /// </summary>
        private bool isUpdating;
        /// <summary>
        /// Null until PanelOwner is read with ClonePanelOwner set. It is reset to null after
        /// ConfigurationFromUI copies it back, so the next read clones again from the saved
        /// settings.
        /// </summary>
        private PPEObject m_PanelOwnerClone;

        private IContainer components;
        private LabelX openProxyInfoLabel;
        private IconLabel proxyTestHeaderLabel;
        private CheckBoxX cbPerformOpenProxyTest;
        private IconLabel connectionToInternetHeaderLabel;
        private LabelX proxyTypeInfoLabel;
        private ComboBoxEx cbProxyType;
        private LabelX proxyServerNameInfoLabel;
        private TextBoxX proxyServerNameEditor;
        private LabelX proxyServerPortLabel;
        private IntegerInput iiProxyServerPort;

        #endregion

        /// <summary>
        /// All reads and writes in this panel go through here, so they reach the clone when cloning
        /// is on and the owner's live settings otherwise.
        /// </summary>
        private SenderConfidenceSettings SenderConfidenceSettings
        {
            get
            {
                return PanelOwner as SenderConfidenceSettings;
            }
        }
        
        #region Overrides of PagePanel

        /// <summary>
        /// The clone is made once and reused until ConfigurationFromUI clears it.
        /// ConfigurationFromUI copies back whenever a clone exists, whatever this flag holds at
        /// that point.
        /// </summary>
        public bool ClonePanelOwner { get; set; }

        /// <summary>
        /// Tab caption
        /// </summary>
        public override string TabCaption
        {
            get { return "Sender Reputation"; }
        }

        /// <summary>
        /// Icon
        /// </summary>
        public override System.Drawing.Icon Icon
        {
            get { return (System.Drawing.Icon)(new IconHolder(
                new IconHolder(typeof(Icons), "ProxyServer"))); }
        }

        /// <summary>
        /// Initialization
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            InitializeComponent();

            // Keys are the full property paths on SenderConfidenceSettings, each paired with the
            // control that edits that property.
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderReputation.SenderConfidenceSettings.OpenProxyDetectionEnabled", cbPerformOpenProxyTest);
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderReputation.SenderConfidenceSettings.ProxyServerType", cbProxyType);
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderReputation.SenderConfidenceSettings.ProxyServerName", proxyServerNameEditor);
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderReputation.SenderConfidenceSettings.ProxyServerPort", iiProxyServerPort);

            proxyTestHeaderLabel.Image = IconLibrary.ToSmallBitmap(Icons.ProxyServer);
            connectionToInternetHeaderLabel.Image = IconLibrary.ToSmallBitmap(Icons.InternetConnection);
        }

        public override PPEObject PanelOwner
        {
            get
            {
                PPEObject r = null;
                
                // Without an Owner there is nothing to read or clone, so null is returned.
                if (this.Owner != null)
                {
                    if (ClonePanelOwner)
                    {
                        // The first read creates the clone and later reads return the same
                        // instance, so every edit collects on one copy.
                        r = m_PanelOwnerClone ?? (m_PanelOwnerClone = InternalClonePanelOwner());
                    }
                    else
                    {
                        // Direct mode: edits land on the owner's settings at once, and nothing
                        // needs copying back.
                        r = ((SenderReputationFilter)Owner).SenderConfidenceSettings;
                    }
                }
                return r;
            }
        }

        /// <summary>
        /// Bind UI on configuration
        /// </summary>
        /// <param name="hint">Optional structure used by the panel providing hints on what to update in the UI</param>
        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);

            // Setting Checked, SelectedIndex, Text or Value below raises change events. Without
            // this guard, those events would write values back mid-fill and call UpdateUI early.
            isUpdating = true;

            //Perform open proxy test
            cbPerformOpenProxyTest.Checked = SenderConfidenceSettings.OpenProxyDetectionEnabled;
            
            //Proxy type
            cbProxyType.Items.Clear();
            // A ListViewItem's Text holds the display string shown in the list, while its Tag
            // keeps the raw type string that is saved.
            cbProxyType.DisplayMember = "Text";
            
            // Stays -1 when the stored type matches none of the available types, and then no item
            // is selected. If the stored type equals the second available type, index 1 is
            // selected.
            int itemIndex = -1;
            foreach (string proxyType in SenderConfidenceSettings.AvailableProxyServerTypes)
            {
                ListViewItem i = new ListViewItem(SenderConfidenceSettings.GetDisplayProxyServerType(proxyType)) 
                { 
                    Tag = proxyType 
                };
                int index = cbProxyType.Items.Add(i);
                if (SenderConfidenceSettings.ProxyServerType == proxyType)
                {
                    itemIndex = index;
                }
            }
            if (itemIndex != -1)
            {
                cbProxyType.SelectedIndex = itemIndex;
            }

            //Proxy server name
            proxyServerNameEditor.Text = SenderConfidenceSettings.ProxyServerName;

            //Proxy server port
            iiProxyServerPort.Value = SenderConfidenceSettings.ProxyServerPort;

            // Runs while the guard is still up, so name and port are enabled from the stored type,
            // not from any handler.
            UpdateUI();

            isUpdating = false;
        }

        /// <summary>
        /// Bind configuration on UI
        /// </summary>
        public override void ConfigurationFromUI()
        {
            // The control values are written to the object PanelOwner returns, either the clone or
            // the live settings, before any copy-back.
            base.ConfigurationFromUI();

            SenderConfidenceSettings.OpenProxyDetectionEnabled = cbPerformOpenProxyTest.Checked;
            if (cbProxyType.SelectedItem != null) SenderConfidenceSettings.ProxyServerType = (string)((ListViewItem)cbProxyType.SelectedItem).Tag;
            SenderConfidenceSettings.ProxyServerName = proxyServerNameEditor.Text;
            SenderConfidenceSettings.ProxyServerPort = iiProxyServerPort.Value;

            // The clone is copied onto the owner's live settings and then cleared, so later edits
            // start from the saved state.
            if (m_PanelOwnerClone != null)
            {
                //We need to re-map cloned values to the source
                m_PanelOwnerClone.CopyPropsTo(((SenderReputationFilter)Owner).SenderConfidenceSettings);
                
                // Clone is no longer valid
                m_PanelOwnerClone = null;
            }
        }

        #endregion

        #region Events

        private void cbPerformOpenProxyTest_CheckedChanged(object sender, EventArgs e)
        {
            // Outside a fill, each change is written immediately, so the settings object always
            // matches the controls.
            if (isUpdating) return;

            SenderConfidenceSettings.OpenProxyDetectionEnabled = cbPerformOpenProxyTest.Checked;
        }

        private void cbProxyType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isUpdating) return;

            // Only the proxy type affects which fields are enabled, so only this handler refreshes
            // them.
            SenderConfidenceSettings.ProxyServerType = (string)((ListViewItem)cbProxyType.SelectedItem).Tag;
            UpdateUI();
        }

        private void proxyServerNameEditor_TextChanged(object sender, EventArgs e)
        {
            if (isUpdating) return;

            SenderConfidenceSettings.ProxyServerName = proxyServerNameEditor.Text;
        }

        private void iiProxyServerPort_ValueChanged(object sender, EventArgs e)
        {
            if (isUpdating) return;

            // The control limits the value to 0 through 65535 through its MinValue and MaxValue.
            SenderConfidenceSettings.ProxyServerPort = iiProxyServerPort.Value;
        }

        #endregion

        #region Private methods

        private void UpdateUI()
        {
            // An exact, case-sensitive match against "None". Any other value, null included,
            // enables the name and port controls.
            bool enabled = SenderConfidenceSettings.ProxyServerType != "None";
            proxyServerNameInfoLabel.Enabled = proxyServerNameEditor.Enabled = proxyServerPortLabel.Enabled = iiProxyServerPort.Enabled = enabled;
        }

        private PPEObject InternalClonePanelOwner()
        {
            // Always copies the owner's live settings, never an existing clone.
            PPEObject clone = (PPEObject)((PPEObject)((SenderReputationFilter) Owner).SenderConfidenceSettings).Clone();
            // we clone that with modified flag to prevent cloning of cloned values
            clone.Modified = false;
            return clone;
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Releases the components container, if one was created, before the base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places the ten controls and hooks the four change handlers that feed the
        /// settings. BeginInit and EndInit wrap the IntegerInput setup so its limits and value are
        /// applied as a group.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SenderConfidenceEditorPanel));
            this.openProxyInfoLabel = new LabelX();
            this.proxyTestHeaderLabel = new IconLabel();
            this.cbPerformOpenProxyTest = new CheckBoxX();
            this.connectionToInternetHeaderLabel = new IconLabel();
            this.proxyTypeInfoLabel = new LabelX();
            this.cbProxyType = new ComboBoxEx();
            this.proxyServerNameInfoLabel = new LabelX();
            this.proxyServerNameEditor = new TextBoxX();
            this.proxyServerPortLabel = new LabelX();
            this.iiProxyServerPort = new IntegerInput();
            ((ISupportInitialize)(this.iiProxyServerPort)).BeginInit();
            this.SuspendLayout();
            // 
            // openProxyInfoLabel
            // 
            this.openProxyInfoLabel.Location = new Point(21, 27);
            this.openProxyInfoLabel.Name = "openProxyInfoLabel";
            this.openProxyInfoLabel.Size = new Size(503, 52);
            this.openProxyInfoLabel.Style = eDotNetBarStyle.OfficeXP;
            this.openProxyInfoLabel.TabIndex = 1;
            this.openProxyInfoLabel.Text = resources.GetString("openProxyInfoLabel.Text");
            this.openProxyInfoLabel.TextLineAlignment = StringAlignment.Near;
            this.openProxyInfoLabel.WordWrap = true;
            // 
            // proxyTestHeaderLabel
            // 
            this.proxyTestHeaderLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.proxyTestHeaderLabel.Location = new Point(3, 3);
            this.proxyTestHeaderLabel.Name = "proxyTestHeaderLabel";
            this.proxyTestHeaderLabel.Padding = new Padding(20, 0, 0, 0);
            this.proxyTestHeaderLabel.Size = new Size(533, 18);
            this.proxyTestHeaderLabel.TabIndex = 0;
            this.proxyTestHeaderLabel.Text = "Open Proxy Test";
            // 
            // cbPerformOpenProxyTest
            // 
            this.cbPerformOpenProxyTest.AutoSize = true;
            this.cbPerformOpenProxyTest.Location = new Point(21, 85);
            this.cbPerformOpenProxyTest.Name = "cbPerformOpenProxyTest";
            this.cbPerformOpenProxyTest.Size = new Size(363, 15);
            this.cbPerformOpenProxyTest.TabIndex = 2;
            this.cbPerformOpenProxyTest.Text = "Perform an open proxy test when determining sender confidence level";
            this.cbPerformOpenProxyTest.TextColor = SystemColors.WindowText;
            this.cbPerformOpenProxyTest.CheckedChanged += new EventHandler(this.cbPerformOpenProxyTest_CheckedChanged);
            // 
            // connectionToInternetHeaderLabel
            // 
            this.connectionToInternetHeaderLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.connectionToInternetHeaderLabel.Location = new Point(3, 106);
            this.connectionToInternetHeaderLabel.Name = "connectionToInternetHeaderLabel";
            this.connectionToInternetHeaderLabel.Padding = new Padding(20, 0, 0, 0);
            this.connectionToInternetHeaderLabel.Size = new Size(533, 18);
            this.connectionToInternetHeaderLabel.TabIndex = 3;
            this.connectionToInternetHeaderLabel.Text = "Connection to Internet";
            // 
            // proxyTypeInfoLabel
            // 
            this.proxyTypeInfoLabel.Location = new Point(21, 130);
            this.proxyTypeInfoLabel.Name = "proxyTypeInfoLabel";
            this.proxyTypeInfoLabel.Size = new Size(61, 15);
            this.proxyTypeInfoLabel.Style = eDotNetBarStyle.OfficeXP;
            this.proxyTypeInfoLabel.TabIndex = 4;
            this.proxyTypeInfoLabel.Text = "Proxy Type:";
            this.proxyTypeInfoLabel.TextLineAlignment = StringAlignment.Near;
            this.proxyTypeInfoLabel.WordWrap = true;
            // 
            // cbProxyType
            // 
            this.cbProxyType.DisplayMember = "Text";
            this.cbProxyType.DrawMode = DrawMode.OwnerDrawFixed;
            this.cbProxyType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbProxyType.FormattingEnabled = true;
            this.cbProxyType.ItemHeight = 14;
            this.cbProxyType.Location = new Point(21, 151);
            this.cbProxyType.Name = "cbProxyType";
            this.cbProxyType.Size = new Size(116, 20);
            this.cbProxyType.TabIndex = 5;
            this.cbProxyType.SelectedIndexChanged += new EventHandler(this.cbProxyType_SelectedIndexChanged);
            // 
            // proxyServerNameInfoLabel
            // 
            this.proxyServerNameInfoLabel.Location = new Point(21, 177);
            this.proxyServerNameInfoLabel.Name = "proxyServerNameInfoLabel";
            this.proxyServerNameInfoLabel.Size = new Size(101, 15);
            this.proxyServerNameInfoLabel.Style = eDotNetBarStyle.OfficeXP;
            this.proxyServerNameInfoLabel.TabIndex = 6;
            this.proxyServerNameInfoLabel.Text = "Proxy Server Name:";
            this.proxyServerNameInfoLabel.TextLineAlignment = StringAlignment.Near;
            this.proxyServerNameInfoLabel.WordWrap = true;
            // 
            // proxyServerNameEditor
            // 
            this.proxyServerNameEditor.Border.Class = "TextBoxBorder";
            this.proxyServerNameEditor.Location = new Point(22, 198);
            this.proxyServerNameEditor.Name = "proxyServerNameEditor";
            this.proxyServerNameEditor.Size = new Size(462, 20);
            this.proxyServerNameEditor.TabIndex = 7;
            this.proxyServerNameEditor.TextChanged += new EventHandler(this.proxyServerNameEditor_TextChanged);
            // 
            // proxyServerPortLabel
            // 
            this.proxyServerPortLabel.Location = new Point(21, 224);
            this.proxyServerPortLabel.Name = "proxyServerPortLabel";
            this.proxyServerPortLabel.Size = new Size(92, 15);
            this.proxyServerPortLabel.Style = eDotNetBarStyle.OfficeXP;
            this.proxyServerPortLabel.TabIndex = 8;
            this.proxyServerPortLabel.Text = "Proxy Server Port:";
            this.proxyServerPortLabel.TextLineAlignment = StringAlignment.Near;
            this.proxyServerPortLabel.WordWrap = true;
            // 
            // iiProxyServerPort
            // 
            this.iiProxyServerPort.BackgroundStyle.Class = "DateTimeInputBackground";
            this.iiProxyServerPort.Location = new Point(22, 245);
            this.iiProxyServerPort.MaxValue = 65535;
            this.iiProxyServerPort.MinValue = 0;
            this.iiProxyServerPort.Name = "iiProxyServerPort";
            this.iiProxyServerPort.ShowUpDown = true;
            this.iiProxyServerPort.Size = new Size(115, 20);
            this.iiProxyServerPort.TabIndex = 9;
            this.iiProxyServerPort.ValueChanged += new EventHandler(this.iiProxyServerPort_ValueChanged);
            // 
            // SenderConfidenceEditorPanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.iiProxyServerPort);
            this.Controls.Add(this.proxyServerNameEditor);
            this.Controls.Add(this.cbProxyType);
            this.Controls.Add(this.proxyServerPortLabel);
            this.Controls.Add(this.proxyServerNameInfoLabel);
            this.Controls.Add(this.proxyTypeInfoLabel);
            this.Controls.Add(this.openProxyInfoLabel);
            this.Controls.Add(this.connectionToInternetHeaderLabel);
            this.Controls.Add(this.proxyTestHeaderLabel);
            this.Controls.Add(this.cbPerformOpenProxyTest);
            this.Name = "SenderConfidenceEditorPanel";
            this.Size = new Size(536, 435);
            ((ISupportInitialize)(this.iiProxyServerPort)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
