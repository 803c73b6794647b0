/*
 * Edits a spam filter's sender reputation action: the reputation level (0–9) at which mail is
 * blocked, whether offending senders are blocked, and for how many hours. Initialize builds the
 * controls, UIFromConfiguration copies the settings into them, and ConfigurationFromUI copies them
 * back. Each control's change handler also writes its value to the settings straight away, and
 * isUpdating stops those writes while the controls are being filled. When ClonePanelOwner is set,
 * all edits go to a clone of the filter's settings, made on first use, which ConfigurationFromUI
 * copies onto the filter's real settings and then drops.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Melmeto.Common.UI;
using Melmeto.Console.Elements;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderReputation.UI;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderReputation.UI
{
	public class SenderReputationActionEditorPanel : PagePanel<ClassificationProvider>
	{
		/// <summary>
		/// True only while UIFromConfiguration sets the controls, so the change events this raises
		/// do not write the same values back or call UpdateUI early.
		/// </summary>
		bool isUpdating;
		/// <summary>
		/// Clone of the filter's settings, made on the first PanelOwner read when ClonePanelOwner
		/// is set; ConfigurationFromUI clears it so the next read clones again.
		/// </summary>
		PPEObject m_PanelOwnerClone;

		private System.ComponentModel.IContainer components;
		private Melmeto.Common.UI.DotNetBar.LabelX senderReputationLevelInfoLabel;
		private Melmeto.Common.UI.IconLabel reputationLevelHeaderLabel;
		private Melmeto.Common.UI.DotNetBar.LabelX senderReputationDetailsLabel;
		private Melmeto.Common.UI.IconLabel thresholdActionHeaderLabel;
		private Melmeto.Common.UI.Editors.IntegerInput iiSenderBlockingPeriod;
		private Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX cbSenderBlocking;
		private Melmeto.Common.UI.DotNetBar.LabelX thresholdActionInfoLabel;
		private Melmeto.Common.UI.DotNetBar.LabelX hoursLabel;
		private Melmeto.Common.UI.DotNetBar.Controls.Slider slSenderReputation;
		private Melmeto.Common.UI.DotNetBar.LabelX mark0Label;
		private Melmeto.Common.UI.DotNetBar.LabelX mark1Label;
		private Melmeto.Common.UI.DotNetBar.LabelX mark2Label;
		private Melmeto.Common.UI.DotNetBar.LabelX mark3Label;
		private Melmeto.Common.UI.DotNetBar.LabelX mark4Label;
		private Melmeto.Common.UI.DotNetBar.LabelX mark5Label;
		private Melmeto.Common.UI.DotNetBar.LabelX mark6Label;
		private Melmeto.Common.UI.DotNetBar.LabelX mark7Label;
		private Melmeto.Common.UI.DotNetBar.LabelX mark8Label;
		private Melmeto.Common.UI.DotNetBar.LabelX mark9Label;

		/// <summary>
		/// Gets the Sender Reputation Classification action settings.
		/// </summary>
		private SenderReputationActionSettings SenderReputationActionSettings
		{
			get
			{
				// Returns null when Owner is null, because PanelOwner then returns null.
				return PanelOwner as SenderReputationActionSettings;
			}
		}

		/// <summary>
		/// Gets or sets whether the clone is used for the panel owner instead.
		/// </summary>
		public bool ClonePanelOwner { get; set; }

		/// <summary>
		/// Gets the panel tab caption.
		/// </summary>
		public override string TabCaption
		{
			get { return "Actions"; }
		}

		/// <summary>
		/// Gets the icon holder.
		/// </summary>
		public override System.Drawing.Icon Icon
		{
			get
			{
				return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof(Icons),
					"Action")));
			}
		}

		/// <summary>
		/// Initializes the panel
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			// Must run before the PropertyControlMap entries and image assignments below, since
			// they use the controls it creates.
			InitializeComponent();

			// Collect the controlls bound to properties
			// Used for validation in the master panel
			PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderReputation.SenderReputationActionSettings.SrlBlockThreshold", senderReputationLevelInfoLabel);
			PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderReputation.SenderReputationActionSettings.SenderBlockingPeriod", hoursLabel);

			// Setup the HeaderLabel image
			reputationLevelHeaderLabel.Image = IconLibrary.ToSmallBitmap(Icons.SenderReputation);
			thresholdActionHeaderLabel.Image = IconLibrary.ToSmallBitmap(Icons.IPBlock);
		}

		/// <summary>
		/// Gets the property object which is the settings related to the panel.
		/// </summary>
		public override PPEObject PanelOwner
		{
			get
			{
				PPEObject returnObject = null;

				if (Owner != null)
				{
					if (ClonePanelOwner)
					{
						// The first read creates the clone and later reads return that same
						// object, so all edits build up on one clone until ConfigurationFromUI.
						returnObject = m_PanelOwnerClone ?? (m_PanelOwnerClone = InternalClonePanelOwner());
					}
					else
					{
						// Without cloning, the handlers edit the filter's live settings object
						// directly.
						returnObject = ((SenderReputationFilter)(Owner)).SenderReputationActionSettings;
					}
				}

				return returnObject;
			}
		}

		/// <summary>
		/// Populates UI controls from the action object.
		/// </summary>
		/// <param name="hint"></param>
		public override void UIFromConfiguration(Melmeto.Console.UpdateHint hint)
		{
			base.UIFromConfiguration(hint);

			isUpdating = true;

			slSenderReputation.Value = this.SenderReputationActionSettings.SrlBlockThreshold;
			cbSenderBlocking.Checked = this.SenderReputationActionSettings.SenderBlockingEnabled;
			iiSenderBlockingPeriod.Value = this.SenderReputationActionSettings.SenderBlockingPeriod;

			// Runs after the checkbox value is set, so the hours editor's enabled state matches
			// the loaded flag.
			UpdateUI();

			isUpdating = false;
		}

		/// <summary>
		/// Populates the action object from the UI.
		/// </summary>
		public override void ConfigurationFromUI()
		{
			base.ConfigurationFromUI();

			// These writes go to PanelOwner, which is the clone when cloning is on.
			this.SenderReputationActionSettings.SrlBlockThreshold = slSenderReputation.Value;
			this.SenderReputationActionSettings.SenderBlockingEnabled = cbSenderBlocking.Checked;
			this.SenderReputationActionSettings.SenderBlockingPeriod = iiSenderBlockingPeriod.Value;

			// Overwrite the original rule object's action settings
			if (m_PanelOwnerClone != null)
			{
				// Pushes the clone's values onto the filter's real settings; it is then nulled so
				// the next edit starts from a fresh clone of the updated settings.
				m_PanelOwnerClone.CopyPropsTo(((SenderReputationFilter)(Owner)).SenderReputationActionSettings);
				m_PanelOwnerClone = null;
			}
		}

		/// <summary>
		/// Handles the ValueChanged event
		/// for the sender reputation slider.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
		private void slSenderReputation_ValueChanged(object sender, EventArgs e)
		{
			// Ignored while the panel is being filled from the settings.
			if (this.isUpdating == true)
				return;

			this.SenderReputationActionSettings.SrlBlockThreshold = this.slSenderReputation.Value;
		}

		/// <summary>
		/// Handles the CheckedChanged event 
		/// for the sender blocking checkbox.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cbSenderBlocking_CheckedChanged(object sender, EventArgs e)
		{
			if (this.isUpdating == true)
				return;

			this.SenderReputationActionSettings.SenderBlockingEnabled = this.cbSenderBlocking.Checked;
			// Enables or disables the hours editor and its label to match the new flag.
			UpdateUI();
		}

		/// <summary>
		/// Handles the ValueChanged event 
		/// for the sender blocking period editor.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void iiSenderBlockingPeriod_ValueChanged(object sender, EventArgs e)
		{
			if (this.isUpdating == true)
				return;

			this.SenderReputationActionSettings.SenderBlockingPeriod = this.iiSenderBlockingPeriod.Value;
		}

		/// <summary>
		/// Handles the Click event
		/// for the labels having sender reputation level values 0 to 9.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void mark0Label_Click(object sender, EventArgs e)
		{
			// Shared Click handler for all ten mark labels; each label's text is its level, "0" to
			// "9".
			Melmeto.Common.UI.DotNetBar.LabelX reputationLabel = (Melmeto.Common.UI.DotNetBar.LabelX)(sender as Melmeto.Common.UI.DotNetBar.LabelX);
			// For example, clicking mark7Label parses "7" and moves the slider to 7, and the
			// slider's ValueChanged handler then stores 7 as the threshold.
			slSenderReputation.Value = int.Parse(reputationLabel.Text);
		}

		private void UpdateUI()
		{
			// Reads the flag from the settings rather than the checkbox, so callers must store the
			// flag before calling this.
			hoursLabel.Enabled = iiSenderBlockingPeriod.Enabled = this.SenderReputationActionSettings.SenderBlockingEnabled;
		}

		/// <summary>
		/// Creates a clone of the rule object for the SenderReputation action settings
		/// </summary>
		/// <returns></returns>
		private PPEObject InternalClonePanelOwner()
		{
			PPEObject returnObject = (PPEObject)((SenderReputationFilter)(Owner)).SenderReputationActionSettings.Clone();
			// Marks the new clone as unchanged, so it only counts as modified once the user edits
			// it.
			returnObject.Modified = false;
			return returnObject as PPEObject;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout. The hours editor is limited to 0–48 with a default of 11, and the
		/// slider has a maximum of 9 and a default of 7. UIFromConfiguration replaces these
		/// defaults with the stored settings.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SenderReputationActionEditorPanel));
			this.senderReputationLevelInfoLabel = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.reputationLevelHeaderLabel = new Melmeto.Common.UI.IconLabel();
			this.senderReputationDetailsLabel = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.thresholdActionHeaderLabel = new Melmeto.Common.UI.IconLabel();
			this.iiSenderBlockingPeriod = new Melmeto.Common.UI.Editors.IntegerInput();
			this.cbSenderBlocking = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.thresholdActionInfoLabel = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.hoursLabel = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.slSenderReputation = new Melmeto.Common.UI.DotNetBar.Controls.Slider();
			this.mark0Label = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.mark1Label = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.mark2Label = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.mark3Label = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.mark4Label = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.mark5Label = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.mark6Label = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.mark7Label = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.mark8Label = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.mark9Label = new Melmeto.Common.UI.DotNetBar.LabelX();
			((System.ComponentModel.ISupportInitialize)(this.iiSenderBlockingPeriod)).BeginInit();
			this.SuspendLayout();
			// 
			// senderReputationLevelInfoLabel
			// 
			this.senderReputationLevelInfoLabel.Location = new System.Drawing.Point(21, 27);
			this.senderReputationLevelInfoLabel.Name = "senderReputationLevelInfoLabel";
			this.senderReputationLevelInfoLabel.Size = new System.Drawing.Size(212, 15);
			this.senderReputationLevelInfoLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2000;
			this.senderReputationLevelInfoLabel.TabIndex = 1;
			this.senderReputationLevelInfoLabel.Text = "Sender Reputation Level Block Threshold:";
			this.senderReputationLevelInfoLabel.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.senderReputationLevelInfoLabel.WordWrap = true;
			// 
			// reputationLevelHeaderLabel
			// 
			this.reputationLevelHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.reputationLevelHeaderLabel.Location = new System.Drawing.Point(3, 3);
			this.reputationLevelHeaderLabel.Name = "reputationLevelHeaderLabel";
			this.reputationLevelHeaderLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.reputationLevelHeaderLabel.Size = new System.Drawing.Size(520, 18);
			this.reputationLevelHeaderLabel.TabIndex = 0;
			this.reputationLevelHeaderLabel.Text = "Sender Reputation Level";
			// 
			// senderReputationDetailsLabel
			// 
			this.senderReputationDetailsLabel.Location = new System.Drawing.Point(21, 102);
			this.senderReputationDetailsLabel.Name = "senderReputationDetailsLabel";
			this.senderReputationDetailsLabel.Size = new System.Drawing.Size(469, 68);
			this.senderReputationDetailsLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2000;
			this.senderReputationDetailsLabel.TabIndex = 13;
			this.senderReputationDetailsLabel.Text = resources.GetString("senderReputationDetailsLabel.Text");
			this.senderReputationDetailsLabel.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.senderReputationDetailsLabel.WordWrap = true;
			// 
			// thresholdActionHeaderLabel
			// 
			this.thresholdActionHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.thresholdActionHeaderLabel.Location = new System.Drawing.Point(3, 176);
			this.thresholdActionHeaderLabel.Name = "thresholdActionHeaderLabel";
			this.thresholdActionHeaderLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.thresholdActionHeaderLabel.Size = new System.Drawing.Size(520, 18);
			this.thresholdActionHeaderLabel.TabIndex = 14;
			this.thresholdActionHeaderLabel.Text = "Threshold Action";
			// 
			// iiSenderBlockingPeriod
			// 
			this.iiSenderBlockingPeriod.BackgroundStyle.Class = "DateTimeInputBackground";
			this.iiSenderBlockingPeriod.Location = new System.Drawing.Point(131, 235);
			this.iiSenderBlockingPeriod.MaxValue = 48;
			this.iiSenderBlockingPeriod.MinValue = 0;
			this.iiSenderBlockingPeriod.Name = "iiSenderBlockingPeriod";
			this.iiSenderBlockingPeriod.ShowUpDown = true;
			this.iiSenderBlockingPeriod.Size = new System.Drawing.Size(67, 20);
			this.iiSenderBlockingPeriod.TabIndex = 17;
			this.iiSenderBlockingPeriod.Value = 11;
			this.iiSenderBlockingPeriod.ValueChanged += new System.EventHandler(this.iiSenderBlockingPeriod_ValueChanged);
			// 
			// cbSenderBlocking
			// 
			this.cbSenderBlocking.AutoSize = true;
			this.cbSenderBlocking.BackgroundStyle.WordWrap = true;
			this.cbSenderBlocking.Location = new System.Drawing.Point(21, 236);
			this.cbSenderBlocking.Name = "cbSenderBlocking";
			this.cbSenderBlocking.Size = new System.Drawing.Size(105, 15);
			this.cbSenderBlocking.TabIndex = 16;
			this.cbSenderBlocking.Text = "Block sender for: ";
			this.cbSenderBlocking.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbSenderBlocking.CheckedChanged += new System.EventHandler(this.cbSenderBlocking_CheckedChanged);
			// 
			// thresholdActionInfoLabel
			// 
			this.thresholdActionInfoLabel.Location = new System.Drawing.Point(21, 200);
			this.thresholdActionInfoLabel.Name = "thresholdActionInfoLabel";
			this.thresholdActionInfoLabel.Size = new System.Drawing.Size(469, 30);
			this.thresholdActionInfoLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2000;
			this.thresholdActionInfoLabel.TabIndex = 15;
			this.thresholdActionInfoLabel.Text = "When the sender reputation level block threshold is exceeded, add the sender to the IP Block List for the following duration (hours):";
			this.thresholdActionInfoLabel.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.thresholdActionInfoLabel.WordWrap = true;
			// 
			// hoursLabel
			// 
			this.hoursLabel.Location = new System.Drawing.Point(204, 238);
			this.hoursLabel.Name = "hoursLabel";
			this.hoursLabel.Size = new System.Drawing.Size(37, 15);
			this.hoursLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2000;
			this.hoursLabel.TabIndex = 18;
			this.hoursLabel.Text = "hour(s)";
			this.hoursLabel.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.hoursLabel.WordWrap = true;
			// 
			// slSenderReputation
			// 
			this.slSenderReputation.FocusCuesEnabled = false;
			this.slSenderReputation.LabelVisible = false;
			this.slSenderReputation.Location = new System.Drawing.Point(21, 45);
			this.slSenderReputation.Maximum = 9;
			this.slSenderReputation.Name = "slSenderReputation";
			this.slSenderReputation.Size = new System.Drawing.Size(469, 50);
			this.slSenderReputation.TabIndex = 2;
			this.slSenderReputation.TrackMarker = false;
			this.slSenderReputation.Value = 7;
			this.slSenderReputation.ValueChanged += new System.EventHandler(this.slSenderReputation_ValueChanged);
			// 
			// mark0Label
			// 
			this.mark0Label.Location = new System.Drawing.Point(41, 80);
			this.mark0Label.Name = "mark0Label";
			this.mark0Label.Size = new System.Drawing.Size(9, 15);
			this.mark0Label.TabIndex = 3;
			this.mark0Label.Text = "0";
			this.mark0Label.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.mark0Label.WordWrap = true;
			this.mark0Label.Click += new System.EventHandler(this.mark0Label_Click);
			// 
			// mark1Label
			// 
			this.mark1Label.Location = new System.Drawing.Point(87, 80);
			this.mark1Label.Name = "mark1Label";
			this.mark1Label.Size = new System.Drawing.Size(9, 15);
			this.mark1Label.TabIndex = 4;
			this.mark1Label.Text = "1";
			this.mark1Label.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.mark1Label.WordWrap = true;
			this.mark1Label.Click += new System.EventHandler(this.mark0Label_Click);
			// 
			// mark2Label
			// 
			this.mark2Label.Location = new System.Drawing.Point(134, 80);
			this.mark2Label.Name = "mark2Label";
			this.mark2Label.Size = new System.Drawing.Size(9, 15);
			this.mark2Label.TabIndex = 5;
			this.mark2Label.Text = "2";
			this.mark2Label.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.mark2Label.WordWrap = true;
			this.mark2Label.Click += new System.EventHandler(this.mark0Label_Click);
			// 
			// mark3Label
			// 
			this.mark3Label.Location = new System.Drawing.Point(181, 80);
			this.mark3Label.Name = "mark3Label";
			this.mark3Label.Size = new System.Drawing.Size(9, 15);
			this.mark3Label.TabIndex = 6;
			this.mark3Label.Text = "3";
			this.mark3Label.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.mark3Label.WordWrap = true;
			this.mark3Label.Click += new System.EventHandler(this.mark0Label_Click);
			// 
			// mark4Label
			// 
			this.mark4Label.Location = new System.Drawing.Point(228, 80);
			this.mark4Label.Name = "mark4Label";
			this.mark4Label.Size = new System.Drawing.Size(9, 15);
			this.mark4Label.TabIndex = 7;
			this.mark4Label.Text = "4";
			this.mark4Label.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.mark4Label.WordWrap = true;
			this.mark4Label.Click += new System.EventHandler(this.mark0Label_Click);
			// 
			// mark5Label
			// 
			this.mark5Label.Location = new System.Drawing.Point(275, 80);
			this.mark5Label.Name = "mark5Label";
			this.mark5Label.Size = new System.Drawing.Size(9, 15);
			this.mark5Label.TabIndex = 8;
			this.mark5Label.Text = "5";
			this.mark5Label.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.mark5Label.WordWrap = true;
			this.mark5Label.Click += new System.EventHandler(this.mark0Label_Click);
			// 
			// mark6Label
			// 
			this.mark6Label.Location = new System.Drawing.Point(322, 80);
			this.mark6Label.Name = "mark6Label";
			this.mark6Label.Size = new System.Drawing.Size(9, 15);
			this.mark6Label.TabIndex = 9;
			this.mark6Label.Text = "6";
			this.mark6Label.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.mark6Label.WordWrap = true;
			this.mark6Label.Click += new System.EventHandler(this.mark0Label_Click);
			// 
			// mark7Label
			// 
			this.mark7Label.Location = new System.Drawing.Point(369, 80);
			this.mark7Label.Name = "mark7Label";
			this.mark7Label.Size = new System.Drawing.Size(9, 15);
			this.mark7Label.TabIndex = 10;
			this.mark7Label.Text = "7";
			this.mark7Label.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.mark7Label.WordWrap = true;
			this.mark7Label.Click += new System.EventHandler(this.mark0Label_Click);
			// 
			// mark8Label
			// 
			this.mark8Label.Location = new System.Drawing.Point(416, 80);
			this.mark8Label.Name = "mark8Label";
			this.mark8Label.Size = new System.Drawing.Size(9, 15);
			this.mark8Label.TabIndex = 11;
			this.mark8Label.Text = "8";
			this.mark8Label.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.mark8Label.WordWrap = true;
			this.mark8Label.Click += new System.EventHandler(this.mark0Label_Click);
			// 
			// mark9Label
			// 
			this.mark9Label.Location = new System.Drawing.Point(463, 80);
			this.mark9Label.Name = "mark9Label";
			this.mark9Label.Size = new System.Drawing.Size(9, 15);
			this.mark9Label.TabIndex = 12;
			this.mark9Label.Text = "9";
			this.mark9Label.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.mark9Label.WordWrap = true;
			this.mark9Label.Click += new System.EventHandler(this.mark0Label_Click);
			// 
			// SenderReputationActionEditorPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cbSenderBlocking);
			this.Controls.Add(this.iiSenderBlockingPeriod);
			this.Controls.Add(this.mark9Label);
			this.Controls.Add(this.mark8Label);
			this.Controls.Add(this.mark7Label);
			this.Controls.Add(this.mark6Label);
			this.Controls.Add(this.mark5Label);
			this.Controls.Add(this.mark4Label);
			this.Controls.Add(this.mark3Label);
			this.Controls.Add(this.mark2Label);
			this.Controls.Add(this.mark1Label);
			this.Controls.Add(this.mark0Label);
			this.Controls.Add(this.senderReputationDetailsLabel);
			this.Controls.Add(this.thresholdActionInfoLabel);
			this.Controls.Add(this.hoursLabel);
			this.Controls.Add(this.senderReputationLevelInfoLabel);
			this.Controls.Add(this.thresholdActionHeaderLabel);
			this.Controls.Add(this.reputationLevelHeaderLabel);
			this.Controls.Add(this.slSenderReputation);
			this.Name = "SenderReputationActionEditorPanel";
			this.Size = new System.Drawing.Size(526, 462);
			((System.ComponentModel.ISupportInitialize)(this.iiSenderBlockingPeriod)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
