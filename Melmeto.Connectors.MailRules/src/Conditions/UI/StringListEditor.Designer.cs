using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI;

namespace Melmeto.Connectors.MailRules.Conditions.UI
{
	partial class StringListEditor
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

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

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StringListEditor));
            this.toolStrip = new ToolStrip();
            this.txtAdd = new ToolStripTextBoxSpring();
            this.btnAdd = new ToolStripButton();
            this.btnEdit = new ToolStripButton();
            this.btnRemove = new ToolStripButton();
            this.lstText = new ListView();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new ToolStripItem[] {
            this.txtAdd,
            this.btnAdd,
            this.btnEdit,
            this.btnRemove});
            this.toolStrip.Location = new Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(364, 25);
            this.toolStrip.TabIndex = 0;
            this.toolStrip.Text = "toolStrip1";
            // 
            // txtAdd
            // 
            this.txtAdd.AcceptsReturn = true;
            this.txtAdd.CausesValidation = false;
            this.txtAdd.Name = "txtAdd";
            this.txtAdd.Size = new System.Drawing.Size(100, 25);
            // 
            // btnAdd
            // 
            this.btnAdd.Image = ((Image)(resources.GetObject("btnAdd.Image")));
            this.btnAdd.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnAdd.ImageTransparentColor = Color.Magenta;
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(46, 22);
            this.btnAdd.Text = "Add";
            this.btnAdd.ToolTipText = "Add text to list";
            // 
            // btnEdit
            // 
            this.btnEdit.Image = ((Image)(resources.GetObject("btnEdit.Image")));
            this.btnEdit.ImageTransparentColor = Color.Magenta;
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(45, 22);
            this.btnEdit.Text = "Edit";
            this.btnEdit.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btnRemove
            // 
            this.btnRemove.Image = ((Image)(resources.GetObject("btnRemove.Image")));
            this.btnRemove.ImageTransparentColor = Color.Magenta;
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(66, 22);
            this.btnRemove.Text = "Remove";
            // 
            // lstText
            // 
            this.lstText.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left)
            | AnchorStyles.Right;
            this.lstText.BorderStyle = BorderStyle.FixedSingle;
            this.lstText.FullRowSelect = true;
            this.lstText.HideSelection = false;
            this.lstText.LabelEdit = true;
            this.lstText.Location = new Point(0, 25);
            this.lstText.Name = "lstText";
            this.lstText.Size = new System.Drawing.Size(364, 343);
            this.lstText.TabIndex = 1;
            this.lstText.UseCompatibleStateImageBehavior = false;
            this.lstText.View = View.List;
            // 
            // StringListEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lstText);
            this.Controls.Add(this.toolStrip);
            this.Name = "StringListEditor";
            this.Size = new System.Drawing.Size(364, 368);
            this.SizeChanged += new System.EventHandler(this.StringListEditor_SizeChanged);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

        private ToolStrip toolStrip;
        private ToolStripTextBoxSpring txtAdd;
        private ToolStripButton btnAdd;
        private ToolStripButton btnEdit;
        private ToolStripButton btnRemove;
        private ListView lstText;
    }
}
