namespace Melmeto.Connectors.MailRules.Disclaimers.UI
{
	partial class SettingsEditPanel
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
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
			this.buttonDelete = new Melmeto.Common.UI.DotNetBar.ButtonX();
			this.buttonEdit = new Melmeto.Common.UI.DotNetBar.ButtonX();
			this.buttonAdd = new Melmeto.Common.UI.DotNetBar.ButtonX();
			this.listHostPanel = new Melmeto.Common.UI.DotNetBar.PanelEx();
			this.replySeparatorList = new System.Windows.Forms.ListBox();
			this.replySeparatorLabel = new Melmeto.Common.UI.IconLabel();
			this.useSenderAsFromLabel = new Melmeto.Common.UI.IconLabel();
			this.useSenderAsFromSubLabel = new System.Windows.Forms.Label();
			this.rbDontUseSenderAsFrom = new Melmeto.Common.UI.MelmetoCheckBoxX();
			this.rbUseSenderAsFrom = new Melmeto.Common.UI.MelmetoCheckBoxX();
			this.listHostPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonDelete
			// 
			this.buttonDelete.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.buttonDelete.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.buttonDelete.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.OrangeWithBackground;
			this.buttonDelete.Location = new System.Drawing.Point( 447, 101 );
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size( 75, 23 );
			this.buttonDelete.TabIndex = 4;
			this.buttonDelete.Text = "&Delete";
			this.buttonDelete.Click += new System.EventHandler( this.buttonDelete_Click );
			// 
			// buttonEdit
			// 
			this.buttonEdit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.buttonEdit.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.buttonEdit.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.OrangeWithBackground;
			this.buttonEdit.Location = new System.Drawing.Point( 447, 53 );
			this.buttonEdit.Name = "buttonEdit";
			this.buttonEdit.Size = new System.Drawing.Size( 75, 23 );
			this.buttonEdit.TabIndex = 3;
			this.buttonEdit.Text = "&Edit...";
			this.buttonEdit.Click += new System.EventHandler( this.buttonEdit_Click );
			// 
			// buttonAdd
			// 
			this.buttonAdd.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.buttonAdd.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.buttonAdd.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.OrangeWithBackground;
			this.buttonAdd.Location = new System.Drawing.Point( 447, 24 );
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size( 75, 23 );
			this.buttonAdd.TabIndex = 2;
			this.buttonAdd.Text = "&Add...";
			this.buttonAdd.Click += new System.EventHandler( this.buttonAdd_Click );
			// 
			// listHostPanel
			// 
			this.listHostPanel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.listHostPanel.CanvasColor = System.Drawing.SystemColors.Control;
			this.listHostPanel.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2003;
			this.listHostPanel.Controls.Add( this.replySeparatorList );
			this.listHostPanel.Location = new System.Drawing.Point( 17, 24 );
			this.listHostPanel.Name = "listHostPanel";
			this.listHostPanel.Padding = new System.Windows.Forms.Padding( 1 );
			this.listHostPanel.Size = new System.Drawing.Size( 405, 237 );
			this.listHostPanel.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.listHostPanel.Style.BackColor1.Color = System.Drawing.SystemColors.Window;
			this.listHostPanel.Style.BackColor2.Color = System.Drawing.SystemColors.Window;
			this.listHostPanel.Style.Border = Melmeto.Common.UI.DotNetBar.eBorderType.SingleLine;
			this.listHostPanel.Style.BorderColor.ColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.ItemBorder;
			this.listHostPanel.Style.ForeColor.ColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.ItemText;
			this.listHostPanel.Style.GradientAngle = 90;
			this.listHostPanel.TabIndex = 1;
			// 
			// replySeparatorList
			// 
			this.replySeparatorList.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.replySeparatorList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.replySeparatorList.FormattingEnabled = true;
			this.replySeparatorList.IntegralHeight = false;
			this.replySeparatorList.Location = new System.Drawing.Point( 1, 1 );
			this.replySeparatorList.Name = "replySeparatorList";
			this.replySeparatorList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.replySeparatorList.Size = new System.Drawing.Size( 403, 235 );
			this.replySeparatorList.TabIndex = 0;
			this.replySeparatorList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler( this.replySeparatorList_MouseDoubleClick );
			this.replySeparatorList.SelectedIndexChanged += new System.EventHandler( this.replySeparatorList_SelectedIndexChanged );
			this.replySeparatorList.KeyDown += new System.Windows.Forms.KeyEventHandler( this.replySeparatorList_KeyDown );
			// 
			// replySeparatorLabel
			// 
			this.replySeparatorLabel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.replySeparatorLabel.Location = new System.Drawing.Point( 3, 0 );
			this.replySeparatorLabel.Name = "replySeparatorLabel";
			this.replySeparatorLabel.Padding = new System.Windows.Forms.Padding( 20, 0, 0, 0 );
			this.replySeparatorLabel.Size = new System.Drawing.Size( 529, 18 );
			this.replySeparatorLabel.TabIndex = 0;
			this.replySeparatorLabel.Text = "Reply Separator";
			// 
			// useSenderAsFromLabel
			// 
			this.useSenderAsFromLabel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.useSenderAsFromLabel.Location = new System.Drawing.Point( 3, 276 );
			this.useSenderAsFromLabel.Name = "useSenderAsFromLabel";
			this.useSenderAsFromLabel.Padding = new System.Windows.Forms.Padding( 20, 0, 0, 0 );
			this.useSenderAsFromLabel.Size = new System.Drawing.Size( 529, 18 );
			this.useSenderAsFromLabel.TabIndex = 0;
			this.useSenderAsFromLabel.Text = "Message Sender";
			// 
			// useSenderAsFromSubLabel
			// 
			this.useSenderAsFromSubLabel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.useSenderAsFromSubLabel.Location = new System.Drawing.Point( 3, 306 );
			this.useSenderAsFromSubLabel.Name = "useSenderAsFromSubLabel";
			this.useSenderAsFromSubLabel.Padding = new System.Windows.Forms.Padding( 20, 0, 0, 0 );
			this.useSenderAsFromSubLabel.Size = new System.Drawing.Size( 529, 18 );
			this.useSenderAsFromSubLabel.TabIndex = 0;
			this.useSenderAsFromSubLabel.Text = "When processing messages for policy evaluation and {field} content:";
			// 
			// rbDontUseSenderAsFrom
			// 
			this.rbDontUseSenderAsFrom.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.rbDontUseSenderAsFrom.AutoSize = true;
			this.rbDontUseSenderAsFrom.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
			this.rbDontUseSenderAsFrom.Location = new System.Drawing.Point( 26, 330 );
			this.rbDontUseSenderAsFrom.Name = "rbDontUseSenderAsFrom";
			this.rbDontUseSenderAsFrom.RadioGroup = null;
			this.rbDontUseSenderAsFrom.Size = new System.Drawing.Size( 304, 15 );
			this.rbDontUseSenderAsFrom.TabIndex = 1;
			this.rbDontUseSenderAsFrom.TabStop = true;
			this.rbDontUseSenderAsFrom.Text = "Sender is identified from message\'s FROM header field";
			this.rbDontUseSenderAsFrom.TextColor = System.Drawing.SystemColors.WindowText;
			this.rbDontUseSenderAsFrom.CheckValueChanged += new System.EventHandler( this.rbUseSenderAsFrom_CheckValueChanged );
			// 
			// rbUseSenderAsFrom
			// 
			this.rbUseSenderAsFrom.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.rbUseSenderAsFrom.AutoSize = true;
			this.rbUseSenderAsFrom.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
			this.rbUseSenderAsFrom.Location = new System.Drawing.Point( 26, 350 );
			this.rbUseSenderAsFrom.Name = "rbUseSenderAsFrom";
			this.rbUseSenderAsFrom.RadioGroup = null;
			this.rbUseSenderAsFrom.Size = new System.Drawing.Size( 304, 15 );
			this.rbUseSenderAsFrom.TabIndex = 1;
			this.rbUseSenderAsFrom.TabStop = true;
			this.rbUseSenderAsFrom.Text = "Sender is identified from message\'s SENDER header field";
			this.rbUseSenderAsFrom.TextColor = System.Drawing.SystemColors.WindowText;
			this.rbUseSenderAsFrom.CheckValueChanged += new System.EventHandler( this.rbUseSenderAsFrom_CheckValueChanged );
			// 
			// SettingsEditPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.Controls.Add( this.buttonDelete );
			this.Controls.Add( this.buttonEdit );
			this.Controls.Add( this.buttonAdd );
			this.Controls.Add( this.useSenderAsFromLabel );
			this.Controls.Add( this.useSenderAsFromSubLabel );
			this.Controls.Add( this.rbDontUseSenderAsFrom );
			this.Controls.Add( this.rbUseSenderAsFrom );
			this.Controls.Add( this.listHostPanel );
			this.Controls.Add( this.replySeparatorLabel );
			this.Name = "SettingsEditPanel";
			this.Size = new System.Drawing.Size( 532, 341 );
			this.listHostPanel.ResumeLayout( false );
			this.ResumeLayout( false );

		}

		#endregion

		private Melmeto.Common.UI.DotNetBar.ButtonX buttonDelete;
		private Melmeto.Common.UI.DotNetBar.ButtonX buttonEdit;
		private Melmeto.Common.UI.DotNetBar.ButtonX buttonAdd;
		private Melmeto.Common.UI.IconLabel replySeparatorLabel;
		private Melmeto.Common.UI.DotNetBar.PanelEx listHostPanel;
		private System.Windows.Forms.ListBox replySeparatorList;
		private Melmeto.Common.UI.IconLabel useSenderAsFromLabel;
		private System.Windows.Forms.Label useSenderAsFromSubLabel;
		private Melmeto.Common.UI.MelmetoCheckBoxX rbDontUseSenderAsFrom;
		private Melmeto.Common.UI.MelmetoCheckBoxX rbUseSenderAsFrom;
	}
}
