/*
 * Edits the address of one IP list record: a text box is filled from the record's IPRange, filters
 * typed keys, and writes its text back on every change and again when the console saves.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.UI
{
	public class IPAddressRecordEditorControl : IPRecordEditorControl
	{
		#region Fields

		private System.ComponentModel.IContainer components;
        private Label addressInfoLabel;
        private Label addressExampleLabel;
		protected Common.UI.IconLabel addressHeaderLabel;
        private Common.UI.DotNetBar.Controls.TextBoxX ipAddressEditor;

		#endregion

		#region Properties

		/// <summary>
		/// Null when Owner is not an IPAddressRecord.
		/// </summary>
		private IPAddressRecord IPAddressRecord
		{
			get
			{
				return Owner as IPAddressRecord;
			}
		}

		#endregion

		#region Constructors and Destructors

		public IPAddressRecordEditorControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Runs after the constructor's InitializeComponent, so the header label and text box
		/// already exist when they are configured here.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			addressHeaderLabel.Image = Melmeto.Common.UI.IconLibrary.ToSmallBitmap(Resources.Icons.IPAllow);

			PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPRecord.IPRange", ipAddressEditor);
		}

		public override void UIFromConfiguration(Melmeto.Console.UpdateHint hint)
		{
			base.UIFromConfiguration(hint);

			// Assigning different text raises TextChanged, so loading also writes the record back
			// through SaveAddress.
			this.ipAddressEditor.Text = this.IPAddressRecord.IPRange;
		}

		/// <summary>
		/// The text is saved again even though TextChanged already saved it, so the record holds
		/// the final text whenever the console saves.
		/// </summary>
		public override void ConfigurationFromUI()
		{
			base.ConfigurationFromUI();

			SaveAddress();
		}

		private void ipAddressEditor_TextChanged(object sender, EventArgs e)
		{
			SaveAddress();
		}

		private void ipAddressEditor_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Allows digits, hex letters, x, dots, slashes, parentheses, dashes and colons.
			// Together these cover the IPv4, IPv6, CIDR, netmask and low-high forms. Spaces are
			// rejected.
			const string regex = @"[0-9A-Fa-fxX./()\-:]";

			// Control keys such as Backspace always pass the filter.
			if (!Char.IsControl(e.KeyChar))
			{
				if (!Regex.IsMatch(e.KeyChar.ToString(), regex))
				{
					// Marking the key handled keeps it out of the text box.
					e.Handled = true;
				}
			}
		}

		private void SaveAddress() 
		{
			bool savedIPRange = false;

			try
			{
				IPRange range = IPRange.Parse(this.ipAddressEditor.Text);
				// Only single addresses and CIDR ranges are stored in parsed form; other formats,
				// and text whose parse throws FormatException or ArgumentException, reach the raw
				// save below, so half-typed input is still kept.
				if (range.RangeFormat == IPRange.Format.SingleAddress || range.RangeFormat == IPRange.Format.CIDR)
				{
					// Normalize IP Address and save it
					this.IPAddressRecord.IPRange = range.ToString();
					savedIPRange = true;
				}
			}
			catch(FormatException)
			{
			}
			catch(ArgumentException)
			{
			}

			if (!savedIPRange)
			{
				// Save untouched IP Address text
				this.IPAddressRecord.IPRange = this.ipAddressEditor.Text;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// InitializeComponent never assigns components, so it can be null here.
			if( disposing && (components != null) )
			{
				components.Dispose();
			}

			base.Dispose( disposing );
		}

		/// <summary>
		/// Places the address block at the top and moves the inherited expiration and comment
		/// controls below it.
		/// </summary>
		private void InitializeComponent()
		{
            this.addressInfoLabel = new System.Windows.Forms.Label();
            this.addressExampleLabel = new System.Windows.Forms.Label();
            this.addressHeaderLabel = new Melmeto.Common.UI.IconLabel();
            this.ipAddressEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            ((System.ComponentModel.ISupportInitialize)(this.dtiExpirationDate)).BeginInit();
            this.SuspendLayout();
            // 
            // expirationLabel
            // 
            this.expirationLabel.Location = new System.Drawing.Point(3, 88);
            this.expirationLabel.Size = new System.Drawing.Size(492, 18);
            this.expirationLabel.TabIndex = 4;
            // 
            // commentLabel
            // 
            this.commentLabel.Location = new System.Drawing.Point(3, 194);
            this.commentLabel.TabIndex = 8;
            // 
            // cbExpirationDisabled
            // 
            this.cbExpirationDisabled.Location = new System.Drawing.Point(32, 112);
            this.cbExpirationDisabled.TabIndex = 5;
            // 
            // cbExpirationEnabled
            // 
            this.cbExpirationEnabled.Location = new System.Drawing.Point(32, 141);
            this.cbExpirationEnabled.TabIndex = 6;
            // 
            // dtiExpirationDate
            // 
            this.dtiExpirationDate.BackgroundStyle.Class = "DateTimeInputBackground";
            this.dtiExpirationDate.ButtonDropDown.Visible = true;
            this.dtiExpirationDate.Location = new System.Drawing.Point(53, 168);
            this.dtiExpirationDate.MonthCalendar.AnnuallyMarkedDates = new System.DateTime[0];
            this.dtiExpirationDate.MonthCalendar.BackgroundStyle.BackColor = System.Drawing.SystemColors.Window;
            this.dtiExpirationDate.MonthCalendar.ClearButtonVisible = true;
            this.dtiExpirationDate.MonthCalendar.CommandsBackgroundStyle.BackColor2SchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.BarBackground2;
            this.dtiExpirationDate.MonthCalendar.CommandsBackgroundStyle.BackColorGradientAngle = 90;
            this.dtiExpirationDate.MonthCalendar.CommandsBackgroundStyle.BackColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.BarBackground;
            this.dtiExpirationDate.MonthCalendar.CommandsBackgroundStyle.BorderTop = Melmeto.Common.UI.DotNetBar.eStyleBorderType.Solid;
            this.dtiExpirationDate.MonthCalendar.CommandsBackgroundStyle.BorderTopColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.dtiExpirationDate.MonthCalendar.CommandsBackgroundStyle.BorderTopWidth = 1;
            this.dtiExpirationDate.MonthCalendar.DisplayMonth = new System.DateTime(2010, 4, 1, 0, 0, 0, 0);
            this.dtiExpirationDate.MonthCalendar.FirstDayOfWeek = System.DayOfWeek.Monday;
            this.dtiExpirationDate.MonthCalendar.MarkedDates = new System.DateTime[0];
            this.dtiExpirationDate.MonthCalendar.MonthlyMarkedDates = new System.DateTime[0];
            this.dtiExpirationDate.MonthCalendar.NavigationBackgroundStyle.BackColor2SchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.PanelBackground2;
            this.dtiExpirationDate.MonthCalendar.NavigationBackgroundStyle.BackColorGradientAngle = 90;
            this.dtiExpirationDate.MonthCalendar.NavigationBackgroundStyle.BackColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.PanelBackground;
            this.dtiExpirationDate.MonthCalendar.TodayButtonVisible = true;
            this.dtiExpirationDate.TabIndex = 7;
            // 
            // commentEditor
            // 
            this.commentEditor.Border.Class = "TextBoxBorder";
            this.commentEditor.Location = new System.Drawing.Point(32, 218);
            this.commentEditor.Size = new System.Drawing.Size(442, 78);
            this.commentEditor.TabIndex = 9;
            // 
            // addressInfoLabel
            // 
            this.addressInfoLabel.Location = new System.Drawing.Point(29, 27);
            this.addressInfoLabel.Name = "addressInfoLabel";
            this.addressInfoLabel.Size = new System.Drawing.Size(127, 13);
            this.addressInfoLabel.TabIndex = 1;
            this.addressInfoLabel.Text = "Address or address range";
            // 
            // addressExampleLabel
            // 
            this.addressExampleLabel.Location = new System.Drawing.Point(29, 66);
            this.addressExampleLabel.Name = "addressExampleLabel";
            this.addressExampleLabel.Size = new System.Drawing.Size(127, 13);
            this.addressExampleLabel.TabIndex = 3;
            this.addressExampleLabel.Text = "Example: 192.168.1.0/24";
            // 
            // addressHeaderLabel
            // 
            this.addressHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.addressHeaderLabel.Location = new System.Drawing.Point(3, 3);
            this.addressHeaderLabel.Name = "addressHeaderLabel";
            this.addressHeaderLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.addressHeaderLabel.Size = new System.Drawing.Size(494, 18);
            this.addressHeaderLabel.TabIndex = 0;
            this.addressHeaderLabel.Text = "Address";
            // 
            // ipAddressEditor
            // 
            this.ipAddressEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ipAddressEditor.Border.Class = "TextBoxBorder";
            this.ipAddressEditor.Location = new System.Drawing.Point(32, 43);
            this.ipAddressEditor.Name = "ipAddressEditor";
            this.ipAddressEditor.Size = new System.Drawing.Size(442, 20);
            this.ipAddressEditor.TabIndex = 2;
            this.ipAddressEditor.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ipAddressEditor_KeyPress);
            this.ipAddressEditor.TextChanged += new System.EventHandler(this.ipAddressEditor_TextChanged);
            // 
            // IPAddressRecordEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ipAddressEditor);
            this.Controls.Add(this.addressHeaderLabel);
            this.Controls.Add(this.addressExampleLabel);
            this.Controls.Add(this.addressInfoLabel);
            this.Name = "IPAddressEditorControl";
            this.Size = new System.Drawing.Size(497, 315);
            this.Controls.SetChildIndex(this.addressInfoLabel, 0);
            this.Controls.SetChildIndex(this.expirationLabel, 0);
            this.Controls.SetChildIndex(this.commentLabel, 0);
            this.Controls.SetChildIndex(this.cbExpirationDisabled, 0);
            this.Controls.SetChildIndex(this.cbExpirationEnabled, 0);
            this.Controls.SetChildIndex(this.dtiExpirationDate, 0);
            this.Controls.SetChildIndex(this.commentEditor, 0);
            this.Controls.SetChildIndex(this.addressExampleLabel, 0);
            this.Controls.SetChildIndex(this.addressHeaderLabel, 0);
            this.Controls.SetChildIndex(this.ipAddressEditor, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dtiExpirationDate)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

		#endregion
	}
}
