/*
 * A generic page panel that edits the single string Record of a DataRecord owner through one text
 * box. Initialize registers the text box under the owner's PropertyName. UIFromConfiguration loads
 * Record into the box. ConfigurationFromUI and the TextChanged handler both write the box text
 * back to Record. Because every keystroke writes through, Record always matches the box without
 * waiting for ConfigurationFromUI. Loading a value also raises TextChanged when the text differs,
 * which writes the same value straight back to the owner.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features
{
    public class DataRecordEditorControl<T> : PagePanel<T>
        where T : DataRecord
    {
        #region Controls

        private IContainer components = null;
        private TextBoxX addressEditor;
        private Label lbAddress;

        #endregion

        /************************************************************************/
        /* ***** CONSTRUCTORS ***** ***** CONSTRUCTORS ***** ***** CONSTRUCTORS ** */
        /************************************************************************/

        #region Constructors

        public DataRecordEditorControl()
        {
            InitializeComponent();
        }

        #endregion

        /************************************************************************/
        /* ***** PROPERTIES ***** ***** PROPERTIES ***** ***** PROPERTIES ***** **/
        /************************************************************************/

        #region Properties

        public string LabelText
        {
            // Callers can replace the designer caption "Address to exclude:" so that the same
            // editor serves other record kinds.
            get { return lbAddress.Text; }
            set { lbAddress.Text = value; }
        }

        public override PPEObject PanelOwner
        {
            // Returns the owner, typed as T, cast to PPEObject for code that works with the base
            // property type.
            get { return (PPEObject)Owner; }
        }

        #endregion

        /************************************************************************/
        /* ***** OVERRIDDEN ***** ***** OVERRIDDEN ***** ***** OVERRIDDEN ** */
        /* ***** METHODS OVERRIDDEN **** ***** METHODS OVERRIDDEN **** */
        /************************************************************************/

        #region Overridden Methods

        public override void Initialize()
        {
            base.Initialize();
            // Owner is dereferenced here, so it must be assigned before Initialize runs. Mapping
            // the text box to the owner's property name ties it to that property in the base
            // panel.
            PropertyControlMap.Add(Owner.PropertyName, addressEditor);
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);
            // Setting Text raises addressEditor_TextChanged whenever the value changes, which
            // writes this same string back to Owner.Record.
            this.addressEditor.Text = Owner.Record;
        }

        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();
            this.Owner.Record = this.addressEditor.Text;
        }

        private void addressEditor_TextChanged(object sender, EventArgs e)
        {
            // This writes through on every edit. For example, typing "a@b" makes three assignments
            // to Record, one for each character.
            this.Owner.Record = this.addressEditor.Text;
        }


        #endregion Overridden Methods

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.addressEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.lbAddress = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // addressEditor
            // 
            this.addressEditor.Border.Class = "TextBoxBorder";
            this.addressEditor.Location = new System.Drawing.Point(3, 20);
            this.addressEditor.Name = "addressEditor";
            this.addressEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            |System.Windows.Forms.AnchorStyles.Right)));
            this.addressEditor.Size = new System.Drawing.Size(312, 20);
            this.addressEditor.TabIndex = 1;
            this.addressEditor.TextChanged += new System.EventHandler(this.addressEditor_TextChanged);
            // 
            // lbAddress
            // 
            this.lbAddress.Location = new System.Drawing.Point(4, 4);
            this.lbAddress.Name = "lbAddress";
            this.lbAddress.Size = new System.Drawing.Size(312, 13);
            this.lbAddress.TabIndex = 0;
            this.lbAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbAddress.Text = "Address to exclude:";
            // 
            // AddressEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbAddress);
            this.Controls.Add(this.addressEditor);
            this.Name = "AddressEditorControl";
            this.Size = new System.Drawing.Size(342, 44);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
