namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
	partial class AdvancedSchedulePage
	{
		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.asfAdvancedSchedule = new Melmeto.Console.AdvancedScheduleForm();
			this.SuspendLayout();
			// 
			// asfAdvancedSchedule
			// 
			this.asfAdvancedSchedule.AutoScroll = true;
			this.asfAdvancedSchedule.Dock = System.Windows.Forms.DockStyle.Fill;
			this.asfAdvancedSchedule.Location = new System.Drawing.Point(0, 0);
			this.asfAdvancedSchedule.Name = "asfAdvancedSchedule";
			this.asfAdvancedSchedule.NameVisible = false;
			this.asfAdvancedSchedule.Size = new System.Drawing.Size(643, 375);
			this.asfAdvancedSchedule.TabIndex = 0;
			// 
			// AdvancedSchedulePage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.asfAdvancedSchedule);
			this.Name = "AdvancedSchedulePage";
			this.Size = new System.Drawing.Size(643, 375);
			this.ResumeLayout(false);

		}

		#endregion

		private Melmeto.Console.AdvancedScheduleForm asfAdvancedSchedule;
	}
}
