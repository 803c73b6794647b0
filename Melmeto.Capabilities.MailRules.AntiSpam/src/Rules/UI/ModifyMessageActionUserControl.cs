/*
 * Edits a ModifyMessageActionSettings owner through check boxes, radio-style buttons, text boxes
 * and an integer editor. UIFromConfiguration copies the owner's ModificationType flags and text
 * values into the controls while isLoading is set, then UpdateUI enables only the controls that
 * the current checks make relevant. After loading, each control's change handler writes straight
 * back to the owner. Check-state handlers flip one flag with XOR and refresh enabling, while text
 * and value handlers copy the new value. Initialize must run before UIFromConfiguration, since it
 * builds the controls that the other methods read.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Console;
using Melmeto.Console.Elements;

using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.UI
{
    public class ModifyMessageActionUserControl : PagePanel<AntiSpamActionSettings>
    {
        private bool isLoading; // this is to stop value changed events while the controls are being loaded

        /// <summary>
        /// The as cast yields null when Owner is some other settings type, so UIFromConfiguration
        /// and every handler that dereferences it would then throw NullReferenceException.
        /// </summary>
        private ModifyMessageActionSettings ActionSettings
        {
            get { return this.Owner as ModifyMessageActionSettings; }
        }        

        public ModifyMessageActionUserControl()
        {
        }

        /// <summary>
        /// Controls are created here rather than in the constructor, so the control fields stay
        /// null until this runs; each map entry pairs a settings property name with the editor that
        /// shows it.
        /// </summary>
        public override void Initialize()
        {
            InitializeComponent();

            this.PropertyControlMap.Add(ModifyMessageActionSettings.PropertyNames.SCLRating, this.sclEditor);
            this.PropertyControlMap.Add(ModifyMessageActionSettings.PropertyNames.HeaderName, this.headerNameEditor);
            this.PropertyControlMap.Add(ModifyMessageActionSettings.PropertyNames.HeaderValue, this.headerValueEditor);
            this.PropertyControlMap.Add(ModifyMessageActionSettings.PropertyNames.PrependSubject, this.prependTextEditor);
            this.PropertyControlMap.Add(ModifyMessageActionSettings.PropertyNames.AppendSubject, this.appendTextEditor);
            this.PropertyControlMap.Add(ModifyMessageActionSettings.PropertyNames.ReplaceSubject, this.replaceSubjectEditor);
        }

        public override PPEObject PanelOwner
        {
            get { return ActionSettings; }
        }

        /// <summary>
        /// Over ride to set state of controls based on property values
        /// </summary>
        /// <param name="hint">
        /// Passed on to the base implementation
        /// </param>
        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);

            // Raised after the base call so the assignments below do not reach the handlers, whose
            // XOR toggles would otherwise flip each flag a second time and store the opposite of
            // what was loaded.
            this.isLoading = true;

            // Basic stuff 
            this.cbSetSCL.Checked = (ActionSettings.ModificationType & ModificationType.SetSCL) == ModificationType.SetSCL;
            this.sclEditor.Value = ActionSettings.SCLRating;

            this.cbAddReplaceHeader.Checked = (ActionSettings.ModificationType & ModificationType.AddHeader) == ModificationType.AddHeader;
            this.headerNameEditor.Text = ActionSettings.HeaderName;
            this.headerValueEditor.Text = ActionSettings.HeaderValue;
            // Both header buttons are set explicitly so exactly one ends up checked whatever their
            // previous state was.
            this.rbReplaceHeader.Checked = !ActionSettings.AppendHeader;
            this.rbAppendValue.Checked = ActionSettings.AppendHeader;

            // subject stuff 
            this.cbAlterSubject.Checked = (ActionSettings.ModificationType & ModificationType.AlterSubject) == ModificationType.AlterSubject;
            this.rbModifySubject.Checked = (ActionSettings.ModificationType & ModificationType.ModifySubject) == ModificationType.ModifySubject;
            
            this.cbPrependText.Checked = (ActionSettings.ModificationType & ModificationType.PrependTextToSubject) == ModificationType.PrependTextToSubject;            
            this.prependTextEditor.Text = ActionSettings.PrependSubject;

            this.cbAppendText.Checked = (ActionSettings.ModificationType & ModificationType.AppendTextToSubject) == ModificationType.AppendTextToSubject;
            this.appendTextEditor.Text = ActionSettings.AppendSubject;

            this.rbReplaceSubject.Checked = (ActionSettings.ModificationType & ModificationType.ReplaceSubject) == ModificationType.ReplaceSubject;
            this.replaceSubjectEditor.Text = ActionSettings.ReplaceSubject;

            // Called while isLoading is still set; UpdateUI only changes Enabled, so it writes
            // nothing back to the settings.
            UpdateUI();
            this.isLoading = false;
        }

        /// <summary>
        /// Not all controls are useful under all conditions, this method sort that out based on the states that we are in
        /// </summary>
        private void UpdateUI()
        {
            // SCL editor follows its check box
            this.sclEditor.Enabled = this.cbSetSCL.Checked;

            // basic stuff behaves like a group,  same enabled state
            this.lblHeaderName.Enabled = this.headerNameEditor.Enabled = this.cbAddReplaceHeader.Checked;
            this.lblHeaderValue.Enabled = this.headerValueEditor.Enabled = this.cbAddReplaceHeader.Checked;

            this.lblHeaderExists.Enabled = this.rbAppendValue.Enabled = this.rbReplaceHeader.Enabled = this.cbAddReplaceHeader.Checked;

            // subject stuff, enable the radio buttons that only apply when subject alteration is enabled
            this.rbModifySubject.Enabled = this.rbReplaceSubject.Enabled = this.cbAlterSubject.Checked;

            // prepend and append are dependendent on overall  subject modification and it's state
            this.cbPrependText.Enabled = this.cbAppendText.Enabled = rbModifySubject.Enabled && rbModifySubject.Checked;
            // Enabling cascades three levels: cbAlterSubject enables the subject radios,
            // rbModifySubject being enabled and checked enables the prepend and append boxes, and
            // each of those enables its own text editor. Example: with Alter subject, Modify
            // subject and Prepend checked, the prepend editor is enabled; unchecking Alter subject
            // disables it while its check box and the stored text stay as they were.
            this.prependTextEditor.Enabled = this.cbPrependText.Enabled && this.cbPrependText.Checked;
            this.appendTextEditor.Enabled = this.cbAppendText.Enabled && this.cbAppendText.Checked;
            
            // replace subject is dependant on overall subject modification and it's state
            this.replaceSubjectEditor.Enabled = rbReplaceSubject.Enabled && rbReplaceSubject.Checked;            
        }

        #region UI Events

        private void cbSetSCL_CheckedChanged(object sender, EventArgs e)
        {          
            // Every handler returns early during loading; without this, the programmatic changes
            // made in UIFromConfiguration would be written back to the owner.
            if (this.isLoading)
                return;
            
            // XOR keeps the flag equal to the box only while each change of Checked raises exactly
            // one event; an extra or missed event leaves them inverted. Example: SetSCL clear and
            // the box becomes checked, so the toggle sets SetSCL.
            ActionSettings.ModificationType ^= ModificationType.SetSCL;
            UpdateUI();
        }

        private void sclEditor_ValueChanged(object sender, EventArgs e)
        {
            if (this.isLoading)
                return;
            
            // The designer limits this editor to 0 through 9 and disallows an empty state, so the
            // stored rating stays within that range.
            ActionSettings.SCLRating = this.sclEditor.Value;
        }

        private void cbAddReplaceHeader_CheckedChanged(object sender, EventArgs e)
        {
            if (this.isLoading)
                return;
            
            ActionSettings.ModificationType ^= ModificationType.AddHeader;
            UpdateUI();
        }

        private void headerNameEditor_TextChanged(object sender, EventArgs e)
        {
            if (this.isLoading)
                return;
            
            ActionSettings.HeaderName = this.headerNameEditor.Text;
        }

        private void headerValueEditor_TextChanged(object sender, EventArgs e)
        {
            if (this.isLoading)
                return;
            
            ActionSettings.HeaderValue = this.headerValueEditor.Text;
        }

        /// <summary>
        /// Both header radio buttons are wired to this handler; it reads rbAppendValue whichever
        /// one fired, so AppendHeader is true only when Append value is selected.
        /// </summary>
        private void cbAppendValue_CheckedChanged(object sender, EventArgs e)
        {
            if (this.isLoading)
                return;
            
            ActionSettings.AppendHeader = this.rbAppendValue.Checked;
        }

        private void cbAlterSubject_CheckedChanged(object sender, EventArgs e)
        {
            if (this.isLoading)
                return;
            
            ActionSettings.ModificationType ^= ModificationType.AlterSubject;

            // When the subject box is turned on and neither PrependTextToSubject nor
            // ReplaceSubject is set, Modify subject is selected as a default so that one subject
            // radio is chosen.
            if ((cbAlterSubject.Checked == true) &&
                ((ActionSettings.ModificationType & ModificationType.PrependTextToSubject) != ModificationType.PrependTextToSubject) &&
                ((ActionSettings.ModificationType & ModificationType.ReplaceSubject) != ModificationType.ReplaceSubject)) // nothing else set yet
            {
                // Because isLoading is false here, this assignment raises
                // rbModifySubject_CheckedChanged, which toggles ModifySubject on and calls
                // UpdateUI before the UpdateUI below runs.
                this.rbModifySubject.Checked = true; // set a standard setting that will be replaced by actual setting when changed
            }
            
            UpdateUI();
        }

        /// <summary>
        /// The two subject buttons share the SubjectRadios group, so selecting one also changes the
        /// other; each handler flips only its own flag, ModifySubject here and ReplaceSubject in
        /// rbReplaceSubject_CheckedChanged.
        /// </summary>
        private void rbModifySubject_CheckedChanged(object sender, EventArgs e)
        {
            if (this.isLoading)
                return;                        
            
            // toggle setting flag
            ActionSettings.ModificationType ^= ModificationType.ModifySubject;
            
            UpdateUI();
        }

        private void cbPrependText_CheckedChanged(object sender, EventArgs e)
        {
            if (this.isLoading)
                return;                        
            
            // toggle setting flag
            ActionSettings.ModificationType ^= ModificationType.PrependTextToSubject;
            
            UpdateUI();
        }

        private void prependTextEditor_TextChanged(object sender, EventArgs e)
        {
            if (this.isLoading)
                return;
            
            // Text is stored on every change regardless of the prepend flag, and toggling that
            // flag never clears it, so the text survives being switched off and on again.
            ActionSettings.PrependSubject = this.prependTextEditor.Text;
        }

        private void cbAppendText_CheckedChanged(object sender, EventArgs e)
        {
            if (this.isLoading)
                return;                        
            
            // toggle setting flag
            ActionSettings.ModificationType ^= ModificationType.AppendTextToSubject;
            
            UpdateUI();
        }

        private void appendTextEditor_TextChanged(object sender, EventArgs e)
        {
            if (this.isLoading)
                return;
            
            ActionSettings.AppendSubject = this.appendTextEditor.Text;
        }

        /// <summary>
        /// The replace editor is enabled only while this button is both enabled and checked, which
        /// UpdateUI recomputes after the flag flips.
        /// </summary>
        private void rbReplaceSubject_CheckedChanged(object sender, EventArgs e)
        {
            if (this.isLoading)
                return;
                                  
            // toggle setting flag
            ActionSettings.ModificationType ^= ModificationType.ReplaceSubject;
            
            UpdateUI();
        }

        private void replaceSubjectEditor_TextChanged(object sender, EventArgs e)
        {
            if (this.isLoading)
                return;
            
            ActionSettings.ReplaceSubject = this.replaceSubjectEditor.Text;
        }

        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblRejectMessage = new System.Windows.Forms.Label();
            this.cbSetSCL = new CheckBoxX();
            this.sclEditor = new Common.UI.Editors.IntegerInput();
            this.cbAddReplaceHeader = new CheckBoxX();
            this.lblHeaderName = new System.Windows.Forms.Label();
            this.headerNameEditor = new TextBoxX();
            this.lblHeaderValue = new System.Windows.Forms.Label();
            this.headerValueEditor = new TextBoxX();
            this.lblHeaderExists = new System.Windows.Forms.Label();
            this.rbReplaceHeader = new MelmetoCheckBoxX();
            this.rbAppendValue = new MelmetoCheckBoxX();
            this.cbAlterSubject = new CheckBoxX();
            this.rbModifySubject = new MelmetoCheckBoxX();
            this.rbReplaceSubject = new MelmetoCheckBoxX();
            this.cbPrependText = new CheckBoxX();
            this.cbAppendText = new CheckBoxX();
            this.prependTextEditor = new TextBoxX();
            this.appendTextEditor = new TextBoxX();
            this.replaceSubjectEditor = new TextBoxX();
            ((System.ComponentModel.ISupportInitialize)(this.sclEditor)).BeginInit();
            this.SuspendLayout();
            this.lblRejectMessage.AutoSize = true;
            this.lblRejectMessage.Location = new System.Drawing.Point(0, 0);
            this.lblRejectMessage.Name = "lblRejectMessage";
            this.lblRejectMessage.Size = new System.Drawing.Size(262, 13);
            this.lblRejectMessage.TabIndex = 0;
            this.lblRejectMessage.Text = "The message will be modified using the options below:";
            this.cbSetSCL.Location = new System.Drawing.Point(14, 25);
            this.cbSetSCL.Name = "cbSetSCL";
            this.cbSetSCL.Size = new System.Drawing.Size(209, 18);
            this.cbSetSCL.TabIndex = 1;
            this.cbSetSCL.Text = "Set Spam Confidence Level (SCL) to:";
            this.cbSetSCL.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbSetSCL.CheckedChanged += new System.EventHandler(this.cbSetSCL_CheckedChanged);
            this.sclEditor.AllowEmptyState = false;
            this.sclEditor.BackgroundStyle.Class = "DateTimeInputBackground";

            this.sclEditor.Location = new System.Drawing.Point(229, 25);
            this.sclEditor.MaxValue = 9;
            this.sclEditor.MinValue = 0;
            this.sclEditor.Name = "sclEditor";
            this.sclEditor.ShowUpDown = true;
            this.sclEditor.Size = new System.Drawing.Size(43, 20);
            this.sclEditor.TabIndex = 2;
            this.sclEditor.ValueChanged += new System.EventHandler(this.sclEditor_ValueChanged);
            this.cbAddReplaceHeader.Location = new System.Drawing.Point(14, 51);
            this.cbAddReplaceHeader.Name = "cbAddReplaceHeader";
            this.cbAddReplaceHeader.Size = new System.Drawing.Size(209, 18);
            this.cbAddReplaceHeader.TabIndex = 3;
            this.cbAddReplaceHeader.Text = "Add/replace an Internet header field";
            this.cbAddReplaceHeader.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbAddReplaceHeader.CheckedChanged += new System.EventHandler(this.cbAddReplaceHeader_CheckedChanged);
            this.lblHeaderName.AutoSize = true;
            this.lblHeaderName.Location = new System.Drawing.Point(32, 84);
            this.lblHeaderName.Name = "lblHeaderName";
            this.lblHeaderName.Size = new System.Drawing.Size(96, 13);
            this.lblHeaderName.TabIndex = 4;
            this.lblHeaderName.Text = "Header field name:";
            this.headerNameEditor.Border.Class = "TextBoxBorder";
            this.headerNameEditor.Location = new System.Drawing.Point(134, 82);
            this.headerNameEditor.Name = "headerNameEditor";
            this.headerNameEditor.Size = new System.Drawing.Size(244, 20);
            this.headerNameEditor.TabIndex = 5;
            this.headerNameEditor.TextChanged += new System.EventHandler(this.headerNameEditor_TextChanged);
            this.lblHeaderValue.AutoSize = true;
            this.lblHeaderValue.Location = new System.Drawing.Point(32, 111);
            this.lblHeaderValue.Name = "lblHeaderValue";
            this.lblHeaderValue.Size = new System.Drawing.Size(96, 13);
            this.lblHeaderValue.TabIndex = 6;
            this.lblHeaderValue.Text = "Header field value:";
            this.headerValueEditor.Border.Class = "TextBoxBorder";
            this.headerValueEditor.Location = new System.Drawing.Point(134, 109);
            this.headerValueEditor.Name = "headerValueEditor";
            this.headerValueEditor.Size = new System.Drawing.Size(244, 20);
            this.headerValueEditor.TabIndex = 7;
            this.headerValueEditor.TextChanged += new System.EventHandler(this.headerValueEditor_TextChanged);
            this.lblHeaderExists.AutoSize = true;
            this.lblHeaderExists.Location = new System.Drawing.Point(32, 139);
            this.lblHeaderExists.Name = "lblHeaderExists";
            this.lblHeaderExists.Size = new System.Drawing.Size(81, 13);
            this.lblHeaderExists.TabIndex = 8;
            this.lblHeaderExists.Text = "If header exists:";
            this.rbReplaceHeader.CheckBoxStyle = Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.rbReplaceHeader.Location = new System.Drawing.Point(134, 139);
            this.rbReplaceHeader.Name = "rbReplaceHeader";
            this.rbReplaceHeader.RadioGroup = "HeaderRadios";
            this.rbReplaceHeader.Size = new System.Drawing.Size(99, 18);
            this.rbReplaceHeader.TabIndex = 9;
            this.rbReplaceHeader.TabStop = false;
            this.rbReplaceHeader.Text = "Replace value";
            this.rbReplaceHeader.TextColor = System.Drawing.SystemColors.WindowText;
            this.rbReplaceHeader.CheckedChanged += new System.EventHandler(this.cbAppendValue_CheckedChanged);
            this.rbAppendValue.CheckBoxStyle = Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.rbAppendValue.Location = new System.Drawing.Point(239, 139);
            this.rbAppendValue.Name = "rbAppendValue";
            this.rbAppendValue.RadioGroup = "HeaderRadios";
            this.rbAppendValue.Size = new System.Drawing.Size(99, 18);
            this.rbAppendValue.TabIndex = 10;
            this.rbAppendValue.TabStop = false;
            this.rbAppendValue.Text = "Append value";
            this.rbAppendValue.TextColor = System.Drawing.SystemColors.WindowText;
            this.rbAppendValue.CheckedChanged += new System.EventHandler(this.cbAppendValue_CheckedChanged);
            this.cbAlterSubject.Location = new System.Drawing.Point(14, 163);
            this.cbAlterSubject.Name = "cbAlterSubject";
            this.cbAlterSubject.Size = new System.Drawing.Size(114, 18);
            this.cbAlterSubject.TabIndex = 11;
            this.cbAlterSubject.Text = "Alter subject line";
            this.cbAlterSubject.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbAlterSubject.CheckedChanged += new System.EventHandler(this.cbAlterSubject_CheckedChanged);
            this.rbModifySubject.CheckBoxStyle = Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.rbModifySubject.Location = new System.Drawing.Point(35, 187);
            this.rbModifySubject.Name = "rbModifySubject";
            this.rbModifySubject.RadioGroup = "SubjectRadios";
            this.rbModifySubject.Size = new System.Drawing.Size(114, 18);
            this.rbModifySubject.TabIndex = 12;
            this.rbModifySubject.TabStop = false;
            this.rbModifySubject.Text = "Modify subject";
            this.rbModifySubject.TextColor = System.Drawing.SystemColors.WindowText;
            this.rbModifySubject.CheckedChanged += new System.EventHandler(this.rbModifySubject_CheckedChanged);
            this.rbReplaceSubject.CheckBoxStyle = Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.rbReplaceSubject.Location = new System.Drawing.Point(35, 264);
            this.rbReplaceSubject.Name = "rbReplaceSubject";
            this.rbReplaceSubject.RadioGroup = "SubjectRadios";
            this.rbReplaceSubject.Size = new System.Drawing.Size(140, 18);
            this.rbReplaceSubject.TabIndex = 17;
            this.rbReplaceSubject.TabStop = false;
            this.rbReplaceSubject.Text = "Replace subject with:";
            this.rbReplaceSubject.TextColor = System.Drawing.SystemColors.WindowText;
            this.rbReplaceSubject.CheckedChanged += new System.EventHandler(this.rbReplaceSubject_CheckedChanged);
            this.cbPrependText.Location = new System.Drawing.Point(61, 211);
            this.cbPrependText.Name = "cbPrependText";
            this.cbPrependText.Size = new System.Drawing.Size(139, 18);
            this.cbPrependText.TabIndex = 13;
            this.cbPrependText.Text = "Prepend text to subject:";
            this.cbPrependText.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbPrependText.CheckedChanged += new System.EventHandler(this.cbPrependText_CheckedChanged);
            this.cbAppendText.Location = new System.Drawing.Point(61, 238);
            this.cbAppendText.Name = "cbAppendText";
            this.cbAppendText.Size = new System.Drawing.Size(139, 18);
            this.cbAppendText.TabIndex = 15;
            this.cbAppendText.Text = "Append text to subject:";
            this.cbAppendText.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbAppendText.CheckedChanged += new System.EventHandler(this.cbAppendText_CheckedChanged);
            this.prependTextEditor.Border.Class = "TextBoxBorder";
            this.prependTextEditor.Location = new System.Drawing.Point(206, 211);
            this.prependTextEditor.Name = "prependTextEditor";
            this.prependTextEditor.Size = new System.Drawing.Size(172, 20);
            this.prependTextEditor.TabIndex = 14;
            this.prependTextEditor.TextChanged += new System.EventHandler(this.prependTextEditor_TextChanged);            
            // appendTextEditor
            this.appendTextEditor.Border.Class = "TextBoxBorder";
            this.appendTextEditor.Location = new System.Drawing.Point(206, 237);
            this.appendTextEditor.Name = "appendTextEditor";
            this.appendTextEditor.Size = new System.Drawing.Size(172, 20);
            this.appendTextEditor.TabIndex = 16;
            this.appendTextEditor.TextChanged += new System.EventHandler(this.appendTextEditor_TextChanged);
            this.replaceSubjectEditor.Border.Class = "TextBoxBorder";
            this.replaceSubjectEditor.Location = new System.Drawing.Point(206, 263);
            this.replaceSubjectEditor.Name = "replaceSubjectEditor";
            this.replaceSubjectEditor.Size = new System.Drawing.Size(172, 20);
            this.replaceSubjectEditor.TabIndex = 18;
            this.replaceSubjectEditor.TextChanged += new System.EventHandler(this.replaceSubjectEditor_TextChanged);
            // ModifyMessageActionUserControl
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.rbReplaceHeader);
            this.Controls.Add(this.replaceSubjectEditor);
            this.Controls.Add(this.appendTextEditor);
            this.Controls.Add(this.prependTextEditor);
            this.Controls.Add(this.headerValueEditor);
            this.Controls.Add(this.headerNameEditor);
            this.Controls.Add(this.sclEditor);
            this.Controls.Add(this.rbAppendValue);
            this.Controls.Add(this.rbReplaceSubject);
            this.Controls.Add(this.cbAppendText);
            this.Controls.Add(this.cbPrependText);
            this.Controls.Add(this.rbModifySubject);
            this.Controls.Add(this.cbAlterSubject);
            this.Controls.Add(this.cbAddReplaceHeader);
            this.Controls.Add(this.cbSetSCL);
            this.Controls.Add(this.lblHeaderExists);
            this.Controls.Add(this.lblHeaderValue);
            this.Controls.Add(this.lblHeaderName);
            this.Controls.Add(this.lblRejectMessage);
            this.Name = "ModifyMessageActionUserControl";
            this.Size = new System.Drawing.Size(414, 286);
            ((System.ComponentModel.ISupportInitialize)(this.sclEditor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// The rb fields are MelmetoCheckBoxX instances that the designer sets to radio-button
        /// style and groups by RadioGroup name, HeaderRadios or SubjectRadios.
        /// </summary>
        private Label lblRejectMessage;
        private CheckBoxX cbSetSCL;
        private Common.UI.Editors.IntegerInput sclEditor;
        private CheckBoxX cbAddReplaceHeader;
        private Label lblHeaderName;
        private TextBoxX headerNameEditor;
        private Label lblHeaderValue;
        private TextBoxX headerValueEditor;
        private Label lblHeaderExists;
        private MelmetoCheckBoxX rbReplaceHeader;
        private MelmetoCheckBoxX rbAppendValue;
        private CheckBoxX cbAlterSubject;
        private CheckBoxX cbPrependText;
        private CheckBoxX cbAppendText;
        private TextBoxX prependTextEditor; 
        private TextBoxX appendTextEditor;
        private TextBoxX replaceSubjectEditor;
        private MelmetoCheckBoxX rbModifySubject;
        private MelmetoCheckBoxX rbReplaceSubject;

        #endregion
    }
}
