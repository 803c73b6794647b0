/*
 * Binds the image-scanning policy's Options to a settings page. Initialize builds the controls,
 * fills the sensitivity list and registers which control stands for each option property, and
 * UIFromConfiguration then copies Options into the controls. From then on, each control's change
 * handler writes straight back into Options. The handlers that touch the action, header or warning
 * also call CheckEnabling, which enables or greys the header and warning controls to match the
 * chosen action. Options is looked up through the owner's configuration on every access, so the
 * page never keeps its own copy of the settings.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Common.Imaging;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Console;
using Melmeto.Console.Elements;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.UI
{
	/// <summary>
	/// Page shown under the Options tab; PanelOwner hands the base class the Options object this
	/// page edits.
	/// </summary>
	public class ConfigurationPanel : PagePanel<Policy>
	{
		private System.ComponentModel.IContainer components;
		private IconLabel headerSensitivity;
		private ComboBoxEx cbSensitivity;
		private IconLabel headerAction;
		private TextBoxX txtValue;
		private TextBoxX txtHeader;
		private CheckBoxX cbHeader;
		private TextBoxX txtDisclaimer;
		private CheckBoxX cbDisclaimer;
		/// <summary>
		/// The three action choices are CheckBoxX controls drawn in radio-button style;
		/// rbAddTextToTop and rbWrapMessage are a second such pair, grouped inside panel1.
		/// </summary>
		private CheckBoxX rbMonitor;
		private CheckBoxX rbQuarantine;
		private CheckBoxX cbSuspect;
		private CheckBoxX cbDoNothing;
		private System.Windows.Forms.Label lblMonitorExplanation;
		private System.Windows.Forms.Label lblQuarantineExplanation;
		private Melmeto.Common.UI.DotNetBar.LabelX lblHeaderKey;
		private Melmeto.Common.UI.DotNetBar.LabelX lblHeaderValue;
		private CheckBoxX rbAddTextToTop;
		private CheckBoxX rbWrapMessage;
		private System.Windows.Forms.Label lblDoNothingExplanation;
		private System.Windows.Forms.Panel panel1;

		public ConfigurationPanel()
		{
		}

		/// <summary>
		/// Resolved on every read, so handlers always write into the configuration currently
		/// attached to Owner.
		/// </summary>
		private Options Options
		{
			get { return (Owner.Configuration as Configuration).Options; }
		}

		public override string TabCaption
		{
			get { return "Options"; }
		}

		public override Icon Icon
		{
			get { return Resources.Icons.Preferences; }
		}

		public override PPEObject PanelOwner
		{
			get { return Options; }
		}

		/// <summary>
		/// InitializeComponent must run first, because the sensitivity list and the property map
		/// both use controls it creates.
		/// </summary>
		public override void Initialize()
		{
			InitializeComponent();
			FillSensitivityList();
			InitializePropertyControlMap();

			headerSensitivity.Image = IconLibrary.ToSmallBitmap(Resources.Icons.Sensitivity);
			headerAction.Image = IconLibrary.ToSmallBitmap(Resources.Icons.Action);
		}

		/// <summary>
		/// Assigning Checked and Text here can raise the same change handlers a user edit would, so
		/// these lines may also write values back into Options; CheckEnabling runs last so enabling
		/// reflects the final values.
		/// </summary>
		public override void UIFromConfiguration(UpdateHint hint)
		{
			// Selects the renderer whose Sensitivity matches; if none matches, the previous
			// selection is left unchanged.
			foreach (SensitivityRenderer sensitivityRenderer in cbSensitivity.Items)
				if (Options.Sensitivity == sensitivityRenderer.Sensitivity)
					cbSensitivity.SelectedItem = sensitivityRenderer;

			var action = Options.Action;
			rbQuarantine.Checked = (action == Action.Quarantine);
			rbMonitor.Checked = (action == Action.Monitor);
			cbDoNothing.Checked = (action == Action.Nothing);

			// The two layout choices are set as opposites, so exactly one is checked for either
			// value of Wrap.
			rbWrapMessage.Checked = Options.Wrap;
			rbAddTextToTop.Checked = !Options.Wrap;

			cbHeader.Checked = Options.AddHeader;
			txtValue.Text = Options.HeaderValue;
			txtHeader.Text = Options.HeaderKey;

			cbDisclaimer.Checked = Options.AddDisclaimer;
			UpdateDisclaimer();

			cbSuspect.Checked = Options.TreatSuspectAsPorn;

			CheckEnabling();
		}

		/// <summary>
		/// Adds one item per Sensitivity value in the enum's declared order, so a new enum member
		/// appears in the list without code changes.
		/// </summary>
		private void FillSensitivityList()
		{
			foreach (Sensitivity sensitivity in Enum.GetValues(typeof(Sensitivity)))
				cbSensitivity.Items.Add(new SensitivityRenderer(sensitivity));
		}

		private void InitializePropertyControlMap()
		{
			// Action is spread over three radio controls and Wrap over two; only rbMonitor and
			// rbWrapMessage are registered to stand for them.
			PropertyControlMap[Options.PropertyNames.Sensitivity] = cbSensitivity;
			PropertyControlMap[Options.PropertyNames.TreatSuspectAsPorn] = cbSuspect;
			PropertyControlMap[Options.PropertyNames.Action] = rbMonitor;
			PropertyControlMap[Options.PropertyNames.AddHeader] = cbHeader;
			PropertyControlMap[Options.PropertyNames.Wrap] = rbWrapMessage;
			PropertyControlMap[Options.PropertyNames.AddDisclaimer] = cbDisclaimer;
			PropertyControlMap[Options.PropertyNames.HeaderKey] = txtHeader;
		}

		private void UpdateDisclaimer()
		{
			txtDisclaimer.Text = Options.DisclaimerText;
		}

		/// <summary>
		/// Enabling is decided from the values in Options, not from the controls' checked states,
		/// so handlers must store their value before calling this.
		/// </summary>
		private void CheckEnabling()
		{
			// Checking the warning box makes sure a template exists, under a wait cursor, and then
			// reloads its text into txtDisclaimer.
			if (cbDisclaimer.Checked)
				using (new WaitCursor())
				{
					Options.EnsureDisclaimerTemplateExists();
					UpdateDisclaimer();
				}

			// Only Monitor leaves the header and warning controls usable. For example, with
			// Monitor, AddHeader true and AddDisclaimer false, the header fields are enabled while
			// the warning text and both layout choices are greyed.
			if (Options.Action == Action.Monitor)
			{
				rbWrapMessage.Enabled = Options.AddDisclaimer;
				rbAddTextToTop.Enabled = Options.AddDisclaimer;
				lblHeaderValue.Enabled = Options.AddHeader;
				lblHeaderKey.Enabled = Options.AddHeader;
				txtValue.Enabled = Options.AddHeader;
				txtHeader.Enabled = Options.AddHeader;
				cbHeader.Enabled = true;
				txtDisclaimer.Enabled = Options.AddDisclaimer;
				cbDisclaimer.Enabled = true;
			}
			else if (Options.Action == Action.Quarantine)
			{
				lblHeaderValue.Enabled = false;
				lblHeaderKey.Enabled = false;
				txtValue.Enabled = false;
				txtHeader.Enabled = false;
				txtDisclaimer.Enabled = false;
				cbHeader.Enabled = false;
				rbWrapMessage.Enabled = false;
				rbAddTextToTop.Enabled = false;
				cbDisclaimer.Enabled = false;
			}
			else
			{
				// Any action other than Monitor or Quarantine gets the same fully disabled layout
				// as Quarantine.
				lblHeaderValue.Enabled = false;
				lblHeaderKey.Enabled = false;
				txtValue.Enabled = false;
				txtHeader.Enabled = false;
				txtDisclaimer.Enabled = false;
				cbHeader.Enabled = false;
				rbWrapMessage.Enabled = false;
				rbAddTextToTop.Enabled = false;
				cbDisclaimer.Enabled = false;
			}

			// These controls draw with TextColor, so it is set by hand to GrayText when a control
			// is disabled, and Invalidate forces a repaint in the new color.
			cbHeader.TextColor = cbHeader.Enabled ? SystemColors.WindowText : SystemColors.GrayText;
			rbWrapMessage.TextColor = rbWrapMessage.Enabled ? SystemColors.WindowText : SystemColors.GrayText;
			rbAddTextToTop.TextColor = rbAddTextToTop.Enabled ? SystemColors.WindowText : SystemColors.GrayText;
			cbDisclaimer.TextColor = cbDisclaimer.Enabled ? SystemColors.WindowText : SystemColors.GrayText;

			cbHeader.Invalidate();
			rbWrapMessage.Invalidate();
			rbAddTextToTop.Invalidate();
			cbDisclaimer.Invalidate();

			// The LabelX captions use ForeColor instead and are greyed the same way.
			lblHeaderValue.ForeColor = lblHeaderValue.Enabled ? SystemColors.ControlText : SystemColors.GrayText;
			lblHeaderKey.ForeColor = lblHeaderKey.Enabled ? SystemColors.ControlText : SystemColors.GrayText;
		}

		private void cbSensitivity_SelectedIndexChanged(object sender, EventArgs e)
		{
			Options.Sensitivity = ((SensitivityRenderer) cbSensitivity.SelectedItem).Sensitivity;
		}

		private void rbQuarantine_CheckedChanged(object sender, EventArgs e)
		{
			// Each action handler rebuilds Action from all three radios, so whichever
			// CheckedChanged event fires last still lands on the checked one. For example, if
			// rbQuarantine is being unchecked while rbMonitor is checked, the result is Monitor.
			Options.Action = rbQuarantine.Checked ? Action.Quarantine : (rbMonitor.Checked ? Action.Monitor: Action.Nothing);
			CheckEnabling();
		}

		private void rbMonitor_CheckedChanged(object sender, EventArgs e)
		{
            Options.Action = rbMonitor.Checked ? Action.Monitor : (rbQuarantine.Checked ? Action.Quarantine : Action.Nothing);
			CheckEnabling();
		}

		private void rbDoNothing_CheckedChanged(object sender, EventArgs e)
		{
			// When cbDoNothing is unchecked and rbMonitor is not checked, this falls back to
			// Quarantine.
			Options.Action = cbDoNothing.Checked? Action.Nothing : (rbMonitor.Checked ? Action.Monitor : Action.Quarantine);
			CheckEnabling();
		}
   
		private void cbHeader_CheckedChanged(object sender, EventArgs e)
		{
			Options.AddHeader = cbHeader.Checked;
			CheckEnabling();
		}

		private void txtHeader_TextChanged(object sender, EventArgs e)
		{
			Options.HeaderKey = txtHeader.Text;
		}

		private void txtValue_TextChanged(object sender, EventArgs e)
		{
			Options.HeaderValue = txtValue.Text;
		}

		private void cbDisclaimer_CheckedChanged(object sender, EventArgs e)
		{
			Options.AddDisclaimer = cbDisclaimer.Checked;
			CheckEnabling();
		}

		private void cbWrap_CheckedChanged(object sender, EventArgs e)
		{
			Options.Wrap = rbWrapMessage.Checked;
		}

		private void DisclaimerTemplate_PPEObjectContentChanged(object sender, EventArgs args)
		{
			UpdateDisclaimer();
		}

		private void cbSuspect_CheckedChanged(object sender, EventArgs e)
		{
			Options.TreatSuspectAsPorn = cbSuspect.Checked;
			CheckEnabling();
		}

		private void txtDisclaimer_ContentChange(object sender, EventArgs args)
		{
			// Also fires when UpdateDisclaimer sets the text, which writes the loaded text back
			// into DisclaimerText.
			Options.DisclaimerText = txtDisclaimer.Text;
		}

		private void rbAddTextToTop_CheckedChanged(object sender, System.EventArgs e)
		{
			// Both layout radios write Wrap, each from its own checked state, so the value follows
			// whichever radio was toggled last.
			Options.Wrap = !rbAddTextToTop.Checked;
		}

		private void rbWrapMessage_CheckedChanged(object sender, System.EventArgs e)
		{
			Options.Wrap = rbWrapMessage.Checked;
		}

		protected override void Dispose( bool disposing )
		{
			// Designer-created components are disposed only on an explicit Dispose call, not from
			// the finalizer path.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.headerSensitivity = new Melmeto.Common.UI.IconLabel();
			this.cbSensitivity = new Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx();
			this.headerAction = new Melmeto.Common.UI.IconLabel();
			this.cbHeader = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.cbDisclaimer = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.rbMonitor = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.rbQuarantine = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.cbSuspect = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.cbDoNothing = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.lblMonitorExplanation = new System.Windows.Forms.Label();
			this.lblQuarantineExplanation = new System.Windows.Forms.Label();
			this.lblHeaderKey = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.lblHeaderValue = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.txtValue = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			this.txtHeader = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			this.txtDisclaimer = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			this.rbAddTextToTop = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.rbWrapMessage = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.lblDoNothingExplanation = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// headerSensitivity
			// 
			this.headerSensitivity.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.headerSensitivity.AntiAlias = false;
			this.headerSensitivity.Location = new System.Drawing.Point(3, 3);
			this.headerSensitivity.Name = "headerSensitivity";
			this.headerSensitivity.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.headerSensitivity.Size = new System.Drawing.Size(707, 18);
			this.headerSensitivity.TabIndex = 1;
			this.headerSensitivity.Text = "Sensitivity";
			// 
			// cbSensitivity
			// 
			this.cbSensitivity.DisplayMember = "Text";
			this.cbSensitivity.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cbSensitivity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSensitivity.FormattingEnabled = true;
			this.cbSensitivity.ItemHeight = 14;
			this.cbSensitivity.Location = new System.Drawing.Point(21, 27);
			this.cbSensitivity.Name = "cbSensitivity";
			this.cbSensitivity.Size = new System.Drawing.Size(109, 20);
			this.cbSensitivity.TabIndex = 2;
			this.cbSensitivity.SelectedIndexChanged += new System.EventHandler(this.cbSensitivity_SelectedIndexChanged);
			// 
			// headerAction
			// 
			this.headerAction.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.headerAction.AntiAlias = false;
			this.headerAction.Location = new System.Drawing.Point(3, 82);
			this.headerAction.Name = "headerAction";
			this.headerAction.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.headerAction.Size = new System.Drawing.Size(707, 18);
			this.headerAction.TabIndex = 3;
			this.headerAction.Text = "Action";
			// 
			// cbHeader
			// 
			this.cbHeader.AntiAlias = false;
			this.cbHeader.Location = new System.Drawing.Point(53, 147);
			this.cbHeader.Name = "cbHeader";
			this.cbHeader.Size = new System.Drawing.Size(169, 23);
			this.cbHeader.TabIndex = 6;
			this.cbHeader.Text = "Add a header to the message:";
			this.cbHeader.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbHeader.CheckedChanged += new System.EventHandler(this.cbHeader_CheckedChanged);
			// 
			// cbDisclaimer
			// 
			this.cbDisclaimer.AntiAlias = false;
			this.cbDisclaimer.AutoSize = true;
			this.cbDisclaimer.Location = new System.Drawing.Point(53, 195);
			this.cbDisclaimer.Name = "cbDisclaimer";
			this.cbDisclaimer.Size = new System.Drawing.Size(229, 15);
			this.cbDisclaimer.TabIndex = 11;
			this.cbDisclaimer.Text = "Add the following warning to the message:";
			this.cbDisclaimer.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbDisclaimer.CheckedChanged += new System.EventHandler(this.cbDisclaimer_CheckedChanged);
			// 
			// rbMonitor
			// 
			this.rbMonitor.AntiAlias = false;
			this.rbMonitor.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
			this.rbMonitor.FocusCuesEnabled = false;
			this.rbMonitor.Location = new System.Drawing.Point(19, 103);
			this.rbMonitor.Name = "rbMonitor";
			this.rbMonitor.Size = new System.Drawing.Size(75, 21);
			this.rbMonitor.TabIndex = 5;
			this.rbMonitor.Text = "Monitor";
			this.rbMonitor.TextColor = System.Drawing.SystemColors.WindowText;
			this.rbMonitor.CheckedChanged += new System.EventHandler(this.rbMonitor_CheckedChanged);
			// 
			// rbQuarantine
			// 
			this.rbQuarantine.AntiAlias = false;
			this.rbQuarantine.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
			this.rbQuarantine.FocusCuesEnabled = false;
			this.rbQuarantine.Location = new System.Drawing.Point(21, 381);
			this.rbQuarantine.Name = "rbQuarantine";
			this.rbQuarantine.Size = new System.Drawing.Size(76, 23);
			this.rbQuarantine.TabIndex = 4;
			this.rbQuarantine.Text = "Quarantine";
			this.rbQuarantine.TextColor = System.Drawing.SystemColors.WindowText;
			this.rbQuarantine.CheckedChanged += new System.EventHandler(this.rbQuarantine_CheckedChanged);
			// 
			// cbSuspect
			// 
			this.cbSuspect.AntiAlias = false;
			this.cbSuspect.Location = new System.Drawing.Point(21, 53);
			this.cbSuspect.Name = "cbSuspect";
			this.cbSuspect.Size = new System.Drawing.Size(210, 23);
			this.cbSuspect.TabIndex = 16;
			this.cbSuspect.Text = "Policy is triggered by suspect images";
			this.cbSuspect.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbSuspect.Visible = false;
			this.cbSuspect.CheckedChanged += new System.EventHandler(this.cbSuspect_CheckedChanged);
			// 
			// cbDoNothing
			// 
			this.cbDoNothing.AntiAlias = false;
			this.cbDoNothing.AutoSize = true;
			this.cbDoNothing.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
			this.cbDoNothing.FocusCuesEnabled = false;
			this.cbDoNothing.Location = new System.Drawing.Point(21, 430);
			this.cbDoNothing.Name = "cbDoNothing";
			this.cbDoNothing.Size = new System.Drawing.Size(165, 15);
			this.cbDoNothing.TabIndex = 5;
			this.cbDoNothing.Text = "Do not Monitor or Quarantine";
			this.cbDoNothing.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbDoNothing.CheckedChanged += new System.EventHandler(this.rbDoNothing_CheckedChanged);
			// 
			// lblMonitorExplanation
			// 
			this.lblMonitorExplanation.AutoSize = true;
			this.lblMonitorExplanation.Location = new System.Drawing.Point(54, 130);
			this.lblMonitorExplanation.Name = "lblMonitorExplanation";
			this.lblMonitorExplanation.Size = new System.Drawing.Size(342, 13);
			this.lblMonitorExplanation.TabIndex = 18;
			this.lblMonitorExplanation.Text = "Monitor/mark any mails that are identified as containing suspect images";
			// 
			// lblQuarantineExplanation
			// 
			this.lblQuarantineExplanation.AutoSize = true;
			this.lblQuarantineExplanation.Location = new System.Drawing.Point(54, 407);
			this.lblQuarantineExplanation.Name = "lblQuarantineExplanation";
			this.lblQuarantineExplanation.Size = new System.Drawing.Size(414, 13);
			this.lblQuarantineExplanation.TabIndex = 19;
			this.lblQuarantineExplanation.Text = "Prevent any mails that are identified as containing suspect images from being deli" +
				"vered";
			// 
			// lblHeaderKey
			// 
			this.lblHeaderKey.AntiAlias = false;
			this.lblHeaderKey.Location = new System.Drawing.Point(105, 170);
			this.lblHeaderKey.Name = "lblHeaderKey";
			this.lblHeaderKey.Size = new System.Drawing.Size(43, 23);
			this.lblHeaderKey.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.OfficeXP;
			this.lblHeaderKey.TabIndex = 20;
			this.lblHeaderKey.Text = "Header:";
			// 
			// lblHeaderValue
			// 
			this.lblHeaderValue.AntiAlias = false;
			this.lblHeaderValue.Location = new System.Drawing.Point(335, 170);
			this.lblHeaderValue.Name = "lblHeaderValue";
			this.lblHeaderValue.Size = new System.Drawing.Size(32, 23);
			this.lblHeaderValue.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.OfficeXP;
			this.lblHeaderValue.TabIndex = 20;
			this.lblHeaderValue.Text = "Value:";
			// 
			// txtValue
			// 
			this.txtValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtValue.Border.Class = "TextBoxBorder";
			this.txtValue.Location = new System.Drawing.Point(373, 172);
			this.txtValue.Name = "txtValue";
			this.txtValue.Size = new System.Drawing.Size(321, 20);
			this.txtValue.TabIndex = 10;
			this.txtValue.TextChanged += new System.EventHandler(this.txtValue_TextChanged);
			// 
			// txtHeader
			// 
			this.txtHeader.Border.Class = "TextBoxBorder";
			this.txtHeader.Location = new System.Drawing.Point(153, 172);
			this.txtHeader.Name = "txtHeader";
			this.txtHeader.Size = new System.Drawing.Size(157, 20);
			this.txtHeader.TabIndex = 8;
			this.txtHeader.TextChanged += new System.EventHandler(this.txtHeader_TextChanged);
			// 
			// txtDisclaimer
			// 
			this.txtDisclaimer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtDisclaimer.Border.Class = "TextBoxBorder";
			this.txtDisclaimer.Location = new System.Drawing.Point(105, 219);
			this.txtDisclaimer.Multiline = true;
			this.txtDisclaimer.Name = "txtDisclaimer";
			this.txtDisclaimer.Size = new System.Drawing.Size(589, 113);
			this.txtDisclaimer.TabIndex = 12;
			this.txtDisclaimer.TextChanged += new System.EventHandler(this.txtDisclaimer_ContentChange);
			// 
			// rbAddTextToTop
			// 
			this.rbAddTextToTop.AntiAlias = false;
			this.rbAddTextToTop.AutoSize = true;
			this.rbAddTextToTop.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
			this.rbAddTextToTop.Checked = true;
			this.rbAddTextToTop.CheckState = System.Windows.Forms.CheckState.Checked;
			this.rbAddTextToTop.CheckValue = "Y";
			this.rbAddTextToTop.FocusCuesEnabled = false;
			this.rbAddTextToTop.Location = new System.Drawing.Point(3, 3);
			this.rbAddTextToTop.Name = "rbAddTextToTop";
			this.rbAddTextToTop.Size = new System.Drawing.Size(209, 15);
			this.rbAddTextToTop.TabIndex = 21;
			this.rbAddTextToTop.Text = "Add this text to the top of the message";
			this.rbAddTextToTop.TextColor = System.Drawing.SystemColors.WindowText;
			this.rbAddTextToTop.CheckedChanged += new System.EventHandler(this.rbAddTextToTop_CheckedChanged);
			// 
			// rbWrapMessage
			// 
			this.rbWrapMessage.AntiAlias = false;
			this.rbWrapMessage.AutoSize = true;
			this.rbWrapMessage.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
			this.rbWrapMessage.FocusCuesEnabled = false;
			this.rbWrapMessage.Location = new System.Drawing.Point(3, 25);
			this.rbWrapMessage.Name = "rbWrapMessage";
			this.rbWrapMessage.Size = new System.Drawing.Size(374, 15);
			this.rbWrapMessage.TabIndex = 21;
			this.rbWrapMessage.Text = "Wrap the original message in a new message using this text as the body";
			this.rbWrapMessage.TextColor = System.Drawing.SystemColors.WindowText;
			this.rbWrapMessage.CheckedChanged += new System.EventHandler(this.rbWrapMessage_CheckedChanged);
			// 
			// lblDoNothingExplanation
			// 
			this.lblDoNothingExplanation.AutoSize = true;
			this.lblDoNothingExplanation.Location = new System.Drawing.Point(54, 453);
			this.lblDoNothingExplanation.Name = "lblDoNothingExplanation";
			this.lblDoNothingExplanation.Size = new System.Drawing.Size(362, 13);
			this.lblDoNothingExplanation.TabIndex = 19;
			this.lblDoNothingExplanation.Text = "Messages will not be stored for review, but notification settings will still appl" +
				"y";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.rbWrapMessage);
			this.panel1.Controls.Add(this.rbAddTextToTop);
			this.panel1.Location = new System.Drawing.Point(105, 338);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(394, 44);
			this.panel1.TabIndex = 22;
			// 
			// ConfigurationPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.lblHeaderValue);
			this.Controls.Add(this.lblHeaderKey);
			this.Controls.Add(this.lblDoNothingExplanation);
			this.Controls.Add(this.lblQuarantineExplanation);
			this.Controls.Add(this.lblMonitorExplanation);
			this.Controls.Add(this.cbSuspect);
			this.Controls.Add(this.txtValue);
			this.Controls.Add(this.txtHeader);
			this.Controls.Add(this.cbHeader);
			this.Controls.Add(this.txtDisclaimer);
			this.Controls.Add(this.cbDisclaimer);
			this.Controls.Add(this.cbDoNothing);
			this.Controls.Add(this.rbMonitor);
			this.Controls.Add(this.rbQuarantine);
			this.Controls.Add(this.cbSensitivity);
			this.Controls.Add(this.headerAction);
			this.Controls.Add(this.headerSensitivity);
			this.Name = "ConfigurationPanel";
			this.Size = new System.Drawing.Size(713, 490);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
