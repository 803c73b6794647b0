using System.ComponentModel;
using System.Windows.Forms;
using Melmeto.IdentityManager.Core;
using Microsoft.Office.Interop.Outlook;

namespace Melmeto.EAM.AddIn
{
	partial class InspectorForm
	{
		#region Fields

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		private System.Windows.Forms.Label labelSendAs;
		private System.Windows.Forms.ComboBox comboBoxAliases;
		private System.Windows.Forms.Label labelPaneProductName;
		private System.Windows.Forms.Panel panel1;

		#endregion

		#region Methods (protected)

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(InspectorForm));
			labelSendAs = new System.Windows.Forms.Label();
			comboBoxAliases = new System.Windows.Forms.ComboBox();
			labelPaneProductName = new System.Windows.Forms.Label();
			panel1 = new System.Windows.Forms.Panel();
			panel1.SuspendLayout();
			SuspendLayout();
			// 
			// labelSendAs
			// 
			labelSendAs.AutoSize = true;
			labelSendAs.Location = new System.Drawing.Point(20, 18);
			labelSendAs.Name = "labelSendAs";
			labelSendAs.Size = new System.Drawing.Size(47, 13);
			labelSendAs.TabIndex = 1;
			labelSendAs.Text = "Send As";
			// 
			// comboBoxAliases
			// 
			comboBoxAliases.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxAliases.FormattingEnabled = true;
			comboBoxAliases.Location = new System.Drawing.Point(74, 14);
			comboBoxAliases.Name = "comboBoxAliases";
			comboBoxAliases.Size = new System.Drawing.Size(318, 21);
			comboBoxAliases.TabIndex = 2;
			// 
			// labelPaneProductName
			// 
			labelPaneProductName.AutoSize = true;
			labelPaneProductName.Location = new System.Drawing.Point(12, 7);
			labelPaneProductName.Name = "labelPaneProductName";
			labelPaneProductName.Size = new System.Drawing.Size(156, 13);
			labelPaneProductName.TabIndex = 4;
			labelPaneProductName.Text = " Melmeto Email Alias Manager ";
			// 
			// panel1
			// 
			panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			panel1.BorderStyle = BorderStyle.FixedSingle;
			panel1.Controls.Add(comboBoxAliases);
			panel1.Controls.Add(labelSendAs);
			panel1.Location = new System.Drawing.Point(-1, 13);
			panel1.Name = "panel1";
			panel1.Size = new System.Drawing.Size(843, 55);
			panel1.TabIndex = 5;
			// 
			// InspectorForm
			// 
			ClientSize = new System.Drawing.Size(841, 57);
			Controls.Add(labelPaneProductName);
			Controls.Add(panel1);
			Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            Location = new System.Drawing.Point(0, 0);
            Name = "InspectorForm";
			Text = "Melmeto Email Alias Manager";
			ADXBeforeFormShow += new AddinExpress.OL.ADXOlForm.BeforeFormShow_EventHandler(InspectorFormAdxBeforeFormShow);
			ADXAfterFormShow += new AddinExpress.OL.ADXOlForm.AfterFormShow_EventHandler(InspectorFormAdxAfterFormShow);
			panel1.ResumeLayout(false);
			panel1.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion
	}
}
