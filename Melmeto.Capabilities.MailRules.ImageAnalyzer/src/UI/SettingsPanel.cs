/*
 * Edits the image rule's minimum image width and height and its record retention period on a
 * console tab. Initialize must run first, because it builds the controls that the other methods
 * use. UIFromConfiguration copies the current Settings into the three inputs. Each input's
 * ValueChanged handler then writes its value straight back to the same Settings object, so this
 * panel has no separate save step.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Remoting.Contexts;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Common.UI.Editors;
using Melmeto.DirectoryServices;
using Melmeto.Console.Elements;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Resources;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.UI
{
    /// <summary>
    /// Console tab that binds three numeric inputs to the rule's Settings. It reads Settings
    /// through Owner on each access, so edits always land on the object Owner holds at that moment.
    /// </summary>
    public class SettingsPanel : PagePanel<Capability>
    {
        private IContainer components;
        private IconLabel lblMinimumSize;
        private IntegerInput iMinWidth;
        private Label lblWidth;
        private IntegerInput iMinHeight;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private IconLabel lblRetentionPolicy;
        private IntegerInput iiRetentionDays;
        private Label lblRetain2;
        private Label lblRetain1;

        /// <summary>
        /// Read through Owner on every access; the as cast yields null when Owner.Settings is not
        /// this rule's Settings type.
        /// </summary>
        private Settings Settings
        {
            get { return Owner.Settings as Settings; }
        }

        /// <summary>
        /// Fixed caption. The icon below reuses the same Settings icon that Initialize puts on the
        /// retention heading label.
        /// </summary>
        public override string TabCaption
        {
            get { return "Settings"; }
        }

        public override Icon Icon
        {
            get { return Icons.Settings; }
        }

        public override PPEObject PanelOwner
        {
            // Hands the cast Settings to the base panel, so this is null whenever Owner.Settings
            // is of another type.
            get { return Settings; }
        }

        public SettingsPanel()
        {
        }

        public override void Initialize()
        {
            // Must come first, because the controls are created here and the two Image assignments
            // below would otherwise dereference null fields.
            InitializeComponent();
            lblMinimumSize.Image = Melmeto.Common.UI.IconLibrary.ToSmallBitmap(Icons.ImageSize);
            lblRetentionPolicy.Image = Melmeto.Common.UI.IconLibrary.ToSmallBitmap(Icons.Settings);
            // Registers controls against setting keys in the base panel's PropertyControlMap.
            PropertyControlMap["ImageAnalyzer.Capability.Setting.MinimumHeight"] = label4;
            PropertyControlMap["ImageAnalyzer.Capability.Setting.RetentionPeriod"] = lblRetain2;
        }

        /// <summary>
        /// The hint is not consulted, so every call refreshes all three inputs. If Settings is
        /// null, the first line throws NullReferenceException.
        /// </summary>
        public override void UIFromConfiguration(Melmeto.Console.UpdateHint hint)
        {
            iMinHeight.Value = Settings.MinimumHeight;
            iMinWidth.Value = Settings.MinimumWidth;
            // RetentionPeriod is a uint, and the cast to int lets it fit the input's Value.
            iiRetentionDays.Value = (int)Settings.RetentionPeriod;
        }

        private void iMinWidth_ValueChanged(object sender, EventArgs e)
        {
            // The input's MinValue and MaxValue limit the values arriving here to the range 16 to
            // 999.
            Settings.MinimumWidth = iMinWidth.Value;
        }

        private void iMinHeight_ValueChanged(object sender, EventArgs e)
        {
            // The input allows the same 16 to 999 range as the width input, so 16 is the smallest
            // height this panel can store.
            Settings.MinimumHeight = iMinHeight.Value;
        }

        private void iiRetentionDays_ValueChanged(object sender, EventArgs e)
        {
            // The input allows only 1 to 250000, so this uint cast never receives a negative
            // value.
            Settings.RetentionPeriod = (uint) iiRetentionDays.Value;
        }

        /// <summary>
        /// components is disposed only on an explicit Dispose and only when it exists. base.Dispose
        /// runs in both cases, so the base panel still releases its own resources.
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
        /// Designer layout. Each ValueChanged handler is attached only after the input's starting
        /// Value is set, so the defaults of 16 and 1 are not written into Settings while the panel
        /// is built.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMinimumSize = new IconLabel();
            this.iMinWidth = new IntegerInput();
            this.lblWidth = new Label();
            this.iMinHeight = new IntegerInput();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.lblRetentionPolicy = new IconLabel();
            this.iiRetentionDays = new IntegerInput();
            this.lblRetain2 = new Label();
            this.lblRetain1 = new Label();
            ((ISupportInitialize)(this.iMinWidth)).BeginInit();
            ((ISupportInitialize)(this.iMinHeight)).BeginInit();
            ((ISupportInitialize)(this.iiRetentionDays)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMinimumSize
            // 
            this.lblMinimumSize.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblMinimumSize.Location = new Point(3, 3);
            this.lblMinimumSize.Name = "lblMinimumSize";
            this.lblMinimumSize.Padding = new Padding(20, 0, 0, 0);
            this.lblMinimumSize.Size = new Size(358, 18);
            this.lblMinimumSize.TabIndex = 38;
            this.lblMinimumSize.Text = "Minimum Image Size";
            // 
            // iMinWidth
            // 
            this.iMinWidth.BackgroundStyle.Class = "DateTimeInputBackground";
            this.iMinWidth.Location = new Point(60, 26);
            this.iMinWidth.MaxValue = 999;
            this.iMinWidth.MinValue = 16;
            this.iMinWidth.Name = "iMinWidth";
            this.iMinWidth.ShowUpDown = true;
            this.iMinWidth.Size = new Size(55, 20);
            this.iMinWidth.TabIndex = 3;
            this.iMinWidth.Value = 16;
            this.iMinWidth.ValueChanged += new EventHandler(this.iMinWidth_ValueChanged);
            // 
            // lblWidth
            // 
            this.lblWidth.AutoSize = true;
            this.lblWidth.Location = new Point(19, 30);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.Size = new Size(38, 13);
            this.lblWidth.TabIndex = 2;
            this.lblWidth.Text = "Width:";
            // 
            // iMinHeight
            // 
            this.iMinHeight.BackgroundStyle.Class = "DateTimeInputBackground";
            this.iMinHeight.Location = new Point(60, 52);
            this.iMinHeight.MaxValue = 999;
            this.iMinHeight.MinValue = 16;
            this.iMinHeight.Name = "iMinHeight";
            this.iMinHeight.RightToLeft = RightToLeft.Yes;
            this.iMinHeight.ShowUpDown = true;
            this.iMinHeight.Size = new Size(55, 20);
            this.iMinHeight.TabIndex = 6;
            this.iMinHeight.Value = 16;
            this.iMinHeight.ValueChanged += new EventHandler(this.iMinHeight_ValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(19, 56);
            this.label1.Name = "label1";
            this.label1.Size = new Size(41, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Height:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(122, 28);
            this.label2.Name = "label2";
            this.label2.Size = new Size(33, 13);
            this.label2.TabIndex = 41;
            this.label2.Text = "pixels";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(121, 30);
            this.label3.Name = "label3";
            this.label3.Size = new Size(33, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "pixels";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(121, 56);
            this.label4.Name = "label4";
            this.label4.Size = new Size(33, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "pixels";
            // 
            // lblRetentionPolicy
            // 
            this.lblRetentionPolicy.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblRetentionPolicy.Location = new Point(3, 88);
            this.lblRetentionPolicy.Name = "lblRetentionPolicy";
            this.lblRetentionPolicy.Padding = new Padding(20, 0, 0, 0);
            this.lblRetentionPolicy.Size = new Size(355, 18);
            this.lblRetentionPolicy.TabIndex = 8;
            this.lblRetentionPolicy.Text = "Retention Period";
            // 
            // iiRetentionDays
            // 
            this.iiRetentionDays.BackgroundStyle.Class = "DateTimeInputBackground";
            this.iiRetentionDays.Location = new Point(107, 112);
            this.iiRetentionDays.MaxValue = 250000;
            this.iiRetentionDays.MinValue = 1;
            this.iiRetentionDays.Name = "iiRetentionDays";
            this.iiRetentionDays.ShowUpDown = true;
            this.iiRetentionDays.Size = new Size(55, 20);
            this.iiRetentionDays.TabIndex = 10;
            this.iiRetentionDays.Value = 1;
            this.iiRetentionDays.ValueChanged += new EventHandler(this.iiRetentionDays_ValueChanged);
            // 
            // lblRetain2
            // 
            this.lblRetain2.AutoSize = true;
            this.lblRetain2.Location = new Point(168, 116);
            this.lblRetain2.Name = "lblRetain2";
            this.lblRetain2.Size = new Size(29, 13);
            this.lblRetain2.TabIndex = 11;
            this.lblRetain2.Text = "days";
            // 
            // lblRetain1
            // 
            this.lblRetain1.AutoSize = true;
            this.lblRetain1.Location = new Point(16, 116);
            this.lblRetain1.Name = "lblRetain1";
            this.lblRetain1.Size = new Size(85, 13);
            this.lblRetain1.TabIndex = 9;
            this.lblRetain1.Text = "Keep records for";
            // 
            // SettingsPanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.iiRetentionDays);
            this.Controls.Add(this.lblRetain2);
            this.Controls.Add(this.lblRetain1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblWidth);
            this.Controls.Add(this.iMinHeight);
            this.Controls.Add(this.iMinWidth);
            this.Controls.Add(this.lblRetentionPolicy);
            this.Controls.Add(this.lblMinimumSize);
            this.Name = "SettingsPanel";
            this.Size = new Size(361, 249);
            ((ISupportInitialize)(this.iMinWidth)).EndInit();
            ((ISupportInitialize)(this.iMinHeight)).EndInit();
            ((ISupportInitialize)(this.iiRetentionDays)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
