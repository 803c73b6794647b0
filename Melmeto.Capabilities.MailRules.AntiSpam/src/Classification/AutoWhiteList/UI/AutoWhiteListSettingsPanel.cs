/*
 * Shows and edits the auto white list's one setting, the maximum number of entries, which lives on
 * the panel's owning filter. UIFromConfiguration copies the stored value into the integer input.
 * Both the ValueChanged handler and ConfigurationFromUI write the value back, so edits reach the
 * settings object at once as well as on save. Initialize runs after InitializeComponent has
 * created the input, which it maps to the MaximumEntries property name.
 */
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI;
using Melmeto.Console;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteList.UI
{
	public class AutoWhiteListSettingsPanel : GeneralSettingsPanel
	{
		private System.ComponentModel.IContainer components;
		private Melmeto.Common.UI.IconLabel maximumEntriesHeaderLabel;
		/// <summary>
		/// The only editable control on the panel; both write paths and PropertyControlMap refer to
		/// it, and it cannot be left empty.
		/// </summary>
		private Melmeto.Common.UI.Editors.IntegerInput iiMaximumEntries;
		private Melmeto.Common.UI.DotNetBar.LabelX maximumEntriesInfoLabel;
		private Melmeto.Common.UI.DotNetBar.LabelX maximumEntriesLabel;

		public AutoWhiteListSettingsPanel()
		{
			// Must run before Initialize, which reads iiMaximumEntries and
			// maximumEntriesHeaderLabel; both are null until this call creates them.
			this.InitializeComponent();
		}

		/// <summary>
		/// Casts twice without checking, so an Owner that is not an AutoWhiteListFilter, or
		/// GeneralSettings of another type, throws InvalidCastException.
		/// </summary>
		private AutoWhiteListSettings AutoWhiteListSettings
		{
			get
			{
				return
					(AutoWhiteListSettings) ((AutoWhiteListFilter) this.Owner).GeneralSettings;
			}
		}

		public override void Initialize()
		{
			base.Initialize();
			// The key is a plain string of the settings type's full name plus the property name,
			// so it does not change if either is renamed.
			PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteList.AutoWhiteListSettings.MaximumEntries", iiMaximumEntries);
			// icons
			maximumEntriesHeaderLabel.Image = Icons.WhiteList.ToSmallBitmap();
		}

		public override Melmeto.PolicyProcessingEngine.PPEObject PanelOwner
		{
			// Goes through the same unchecked casts, so a wrong Owner throws here as well.
			get { return this.AutoWhiteListSettings; }
		}

		public override string TabCaption
		{
			get { return "General"; }
		}

		public override System.Drawing.Icon Icon
		{
			get { return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof(Melmeto.Capabilities.MailRules.AntiSpam.Resources.Icons), "Settings"))); }
		}

		public override void UIFromConfiguration(UpdateHint hint)
		{
			base.UIFromConfiguration(hint);
			// Replaces the designer default of 50000 with the stored value; the input's MinValue
			// stays 100.
			iiMaximumEntries.Value = this.AutoWhiteListSettings.MaximumEntries;
		}

		public override void ConfigurationFromUI()
		{
			base.ConfigurationFromUI();
			// Sets the same value the ValueChanged handler writes, so the stored value matches the
			// input at save even if no change event fired.
			this.AutoWhiteListSettings.MaximumEntries = iiMaximumEntries.Value;
		}

		private void iiMaximumEntries_ValueChanged(object sender, System.EventArgs e)
		{
			// Writes on every change of the input, not only when the panel is saved.
			this.AutoWhiteListSettings.MaximumEntries = iiMaximumEntries.Value;
		}

		protected override void Dispose(bool disposing)
		{
			// InitializeComponent never assigns components, so as the code stands this check skips
			// its Dispose call.
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Starts the input at 50000 with MinValue 100 and hooks ValueChanged. Each SetChildIndex
		/// call moves a control to index 0, so iiMaximumEntries, moved last, ends up in front.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoWhiteListSettingsPanel));
			this.maximumEntriesHeaderLabel = new Melmeto.Common.UI.IconLabel();
			this.iiMaximumEntries = new Melmeto.Common.UI.Editors.IntegerInput();
			this.maximumEntriesInfoLabel = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.maximumEntriesLabel = new Melmeto.Common.UI.DotNetBar.LabelX();
			((System.ComponentModel.ISupportInitialize) (this.iiMaximumEntries)).BeginInit();
			this.SuspendLayout();
			// 
			// maximumEntriesHeaderLabel
			// 
			this.maximumEntriesHeaderLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.maximumEntriesHeaderLabel.Location = new System.Drawing.Point(3, 54);
			this.maximumEntriesHeaderLabel.Name = "maximumEntriesHeaderLabel";
			this.maximumEntriesHeaderLabel.Padding = new Padding(20, 0, 0, 0);
			this.maximumEntriesHeaderLabel.Size = new System.Drawing.Size(461, 18);
			this.maximumEntriesHeaderLabel.TabIndex = 6;
			this.maximumEntriesHeaderLabel.Text = "Auto White List settings";
			// 
			// iiMaximumEntries
			// 
			this.iiMaximumEntries.AllowEmptyState = false;
			this.iiMaximumEntries.BackgroundStyle.Class = "DateTimeInputBackground";
			this.iiMaximumEntries.Location = new System.Drawing.Point(248, 80);
			this.iiMaximumEntries.MinValue = 100;
			this.iiMaximumEntries.Name = "iiMaximumEntries";
			this.iiMaximumEntries.ShowUpDown = true;
			this.iiMaximumEntries.Size = new System.Drawing.Size(67, 20);
			this.iiMaximumEntries.TabIndex = 13;
			this.iiMaximumEntries.Value = 50000;
			this.iiMaximumEntries.ValueChanged += new System.EventHandler(this.iiMaximumEntries_ValueChanged);
			// 
			// maximumEntriesInfoLabel
			// 
			this.maximumEntriesInfoLabel.Location = new System.Drawing.Point(23, 112);
			this.maximumEntriesInfoLabel.Name = "maximumEntriesInfoLabel";
			this.maximumEntriesInfoLabel.Size = new System.Drawing.Size(426, 100);
			this.maximumEntriesInfoLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.OfficeXP;
			this.maximumEntriesInfoLabel.TabIndex = 14;
			this.maximumEntriesInfoLabel.Text = resources.GetString("maximumEntriesInfoLabel.Text");
			this.maximumEntriesInfoLabel.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.maximumEntriesInfoLabel.WordWrap = true;
			// 
			// maximumEntriesLabel
			// 
			this.maximumEntriesLabel.Location = new System.Drawing.Point(23, 82);
			this.maximumEntriesLabel.Name = "maximumEntriesLabel";
			this.maximumEntriesLabel.Size = new System.Drawing.Size(230, 15);
			this.maximumEntriesLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.OfficeXP;
			this.maximumEntriesLabel.TabIndex = 14;
			this.maximumEntriesLabel.Text = "Maximum number of Auto White List entries:";
			this.maximumEntriesLabel.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.maximumEntriesLabel.WordWrap = true;
			// 
			// AutoWhiteListSettingsPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.iiMaximumEntries);
			this.Controls.Add(this.maximumEntriesLabel);
			this.Controls.Add(this.maximumEntriesInfoLabel);
			this.Controls.Add(this.maximumEntriesHeaderLabel);
			this.Name = "AutoWhiteListSettingsPanel";
			this.Controls.SetChildIndex(this.maximumEntriesHeaderLabel, 0);
			this.Controls.SetChildIndex(this.maximumEntriesInfoLabel, 0);
			this.Controls.SetChildIndex(this.maximumEntriesLabel, 0);
			this.Controls.SetChildIndex(this.iiMaximumEntries, 0);
			((System.ComponentModel.ISupportInitialize) (this.iiMaximumEntries)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
