/*
 * Sets how sensitive the policy's image scanner is, and holds a switch for whether suspect images
 * trigger the policy. Initialize fills a drop-down list with one entry for each Sensitivity enum
 * value and registers both controls in PropertyControlMap. UIFromConfiguration selects the entry
 * that matches Options.Sensitivity and sets the check box from Options.TreatSuspectAsPorn. Each
 * change handler then writes its value straight back to the Options object taken from
 * Owner.Configuration. The check box and the label that explains it are created hidden.
 */
using Melmeto.Common.Imaging;
using Melmeto.Common.UI;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using System;
using System.Linq;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.UI
{
	/// <seealso cref="Melmeto.Console.Elements.PagePanel{Melmeto.PolicyProcessingEngine.Policy}" />
	public class SensitivityPanel : PagePanel<Policy>
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblDescription;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		/// <summary>
		/// Holds SensitivityRenderer items and shows each one's Text property, because
		/// DisplayMember is Text. As a DropDownList it accepts only listed entries.
		/// </summary>
		private Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx cbSensitivity;
		/// <summary>
		/// Created with Visible set to false, yet it is still mapped, loaded and written back like
		/// a visible control.
		/// </summary>
		private Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX cbSuspect;
		private System.Windows.Forms.Label label4;

		/// <summary>
		/// Initializes a new instance of the <see cref="SensitivityPanel"/> class.
		/// </summary>
		public SensitivityPanel()
			: base()
		{
		}

		/// <summary>
		/// Gets the scanner options.
		/// </summary>
		private Options Options { get { return (Owner.Configuration as Configuration).Options; } }

		/// <summary>
		/// Gets the tab caption.
		/// </summary>
		public override string TabCaption
		{
			get { return "Sensitivity"; }
		}
		/// <summary>
		/// Gets the tab icon.
		/// </summary>
		public override System.Drawing.Icon Icon
		{
			get
			{
				return Melmeto.Capabilities.MailRules.ImageAnalyzer.Resources.Icons.Battery;
			}
		}
		/// <summary>
		/// Gets the panel owner.
		/// </summary>
		public override PPEObject PanelOwner
		{
			get { return Options; }
		}

		/// <summary>
		/// Gets the title that a wizard panel is to use
		/// </summary>
		public override string WizardTitle
		{
			get
			{
				return "Sensitivity Settings";
			}
		}

		/// <summary>
		/// Gets the description that a wizard panel is to use. Can be an empty or null string.
		/// </summary>
		public override string WizardDescription
		{
			get { return "Set the sensitivity for the filter used by this policy. A more sensitive filter will detect more suspect images but may mistake clean images for suspect ones."; }
		}

		/// <summary>
		/// This method is invoked when a wizard or tab page is being initialized. At this point
		/// all panel objects are available, but file I/O has not been done yet so that configurations
		/// are not yet loaded.
		/// </summary>
		public override void Initialize()
		{
			InitializeComponent();

			// Must follow InitializeComponent and come before UIFromConfiguration, which selects
			// among these items.
			FillSensitivityList();

			PropertyControlMap[Options.PropertyNames.Sensitivity] = cbSensitivity;
			PropertyControlMap[Options.PropertyNames.TreatSuspectAsPorn] = cbSuspect;
		}

		/// <summary>
		/// Update the control from the current configuration.
		/// </summary>
		/// <param name="hint">An optional <see cref="Melmeto.Console.UpdateHint"/></param>
		public override void UIFromConfiguration(Melmeto.Console.UpdateHint hint)
		{
			// Each item is compared with the stored value. For example, if Options.Sensitivity
			// equals the third enum value, the third renderer at index 2 is selected. If nothing
			// matches, the previous selection stays.
			foreach (SensitivityRenderer sensitivity in cbSensitivity.Items)
			{
				if (Options.Sensitivity == sensitivity.Sensitivity)
				{
					// Assigning SelectedItem raises SelectedIndexChanged when the index changes,
					// which writes the same sensitivity back to Options.
					cbSensitivity.SelectedItem = sensitivity;
				}
			}

			cbSuspect.Checked = Options.TreatSuspectAsPorn;
		}

		private void FillSensitivityList()
		{

			// Enum.GetValues returns the values sorted by their underlying numbers, so the list
			// runs in that order. Each boxed value is cast back to Sensitivity for its renderer.
			foreach (var sensitivity in Enum.GetValues(typeof(Sensitivity)))
			{
				cbSensitivity.Items.Add(new SensitivityRenderer((Sensitivity)sensitivity));
			}
		}

		/// <summary>
		/// Handles the SelectedIndexChanged event of the cbSensitivity control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void cbSensitivity_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Reads the enum value back out of the chosen renderer, so Options always receives a
			// defined Sensitivity member.
			Options.Sensitivity = ((SensitivityRenderer)cbSensitivity.SelectedItem).Sensitivity;
		}

		/// <summary>
		/// Handles the CheckedChanged event of the cbSuspect control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void cbSuspect_CheckedChanged(object sender, EventArgs e)
		{
			// Writes the flag even though the check box is hidden, so only UIFromConfiguration or
			// code that sets Checked changes it.
			Options.TreatSuspectAsPorn = cbSuspect.Checked;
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
			// The container is released only when disposing is true, and the base panel is always
			// disposed afterwards.
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblDescription = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.cbSensitivity = new Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx();
			this.cbSuspect = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.label4 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblDescription
			// 
			this.lblDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lblDescription.Location = new System.Drawing.Point(4, 4);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(510, 32);
			this.lblDescription.TabIndex = 0;
			this.lblDescription.Text = "You can alter the sensitivity of the image scanner by selecting from the list belo" +
    "w. We strongly recommend that you use the normal setting unless:";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(39, 43);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(298, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "- You are very sensitive to the transmission of suspect material";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(39, 66);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(387, 19);
			this.label2.TabIndex = 1;
			this.label2.Text = "- You routinely transmit legitimate images that may trigger the content filter.";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(7, 100);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(57, 13);
			this.label3.TabIndex = 2;
			this.label3.Text = "Sensitivity:";
			// 
			// cbSensitivity
			// 
			this.cbSensitivity.DisplayMember = "Text";
			this.cbSensitivity.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cbSensitivity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSensitivity.FormattingEnabled = true;
			this.cbSensitivity.ItemHeight = 14;
			this.cbSensitivity.Location = new System.Drawing.Point(70, 97);
			this.cbSensitivity.Name = "cbSensitivity";
			this.cbSensitivity.Size = new System.Drawing.Size(109, 20);
			this.cbSensitivity.TabIndex = 3;
			this.cbSensitivity.SelectedIndexChanged += new System.EventHandler(this.cbSensitivity_SelectedIndexChanged);
			// 
			// cbSuspect
			// 
			this.cbSuspect.Location = new System.Drawing.Point(10, 164);
			this.cbSuspect.Name = "cbSuspect";
			this.cbSuspect.Size = new System.Drawing.Size(216, 23);
			this.cbSuspect.TabIndex = 4;
			this.cbSuspect.Text = "Policy is triggered by suspect images";
			this.cbSuspect.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbSuspect.Visible = false;
			this.cbSuspect.CheckedChanged += new System.EventHandler(this.cbSuspect_CheckedChanged);
			// 
			// label4
			// 
			this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.label4.Location = new System.Drawing.Point(3, 129);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(511, 32);
			this.label4.TabIndex = 0;
			this.label4.Text = "You can also opt to trigger the policy when a suspect image is received. Suspect " +
	"Images have a lower probability of being suspect but may still contain improper" +
	" material.";
			this.label4.Visible = false;
			// 
			// SensitivityPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cbSuspect);
			this.Controls.Add(this.cbSensitivity);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.lblDescription);
			this.Name = "SensitivityPanel";
			this.Size = new System.Drawing.Size(517, 195);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
