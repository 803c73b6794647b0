/*
 * A Windows Forms panel edits a monthly recurrence that is either a fixed day every N months
 * (Monthly_Cardinal) or an ordinal day such as "last weekday" every N months (Monthly_Ordinal).
 * The Algorithm setter stores the rule, raises AlgorithmChanged and calls SetControlState, which
 * copies the rule's values into the controls. Control handlers write edits straight back into the
 * shared rule object and raise AlgorithmChanged again. The _updatingUI flag stops those handlers
 * from writing back while SetControlState is filling the controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.DatePatterns;
using Melmeto.Common.DatePatterns.Algorithms;
using Melmeto.Common.UI.Editors;
using Melmeto.Common.UI.Resources;
using ComboItem = Melmeto.Common.UI.Editors.ComboItem;
using IntegerInput = Melmeto.Common.UI.Editors.IntegerInput;

namespace Melmeto.Common.UI.DatePatterns
{
	public class MonthlyAlgorithmPanel : UserControl
	{
		/// <summary>
		/// Holds whichever of _cardinal or _ordinal is active; the setter only ever stores one of
		/// those two types.
		/// </summary>
		private AlgorithmicDate _algorithmicDate;
		/// <summary>
		/// True only inside SetControlState, so that the ValueChanged, SelectedIndexChanged and
		/// CheckedChanged events it triggers are ignored.
		/// </summary>
		private bool _updatingUI;
		/// <summary>
		/// Both rules are kept so that switching radio buttons restores what was last entered for
		/// the other mode.
		/// </summary>
		private Monthly_Cardinal _cardinal = new Monthly_Cardinal();
		private Monthly_Ordinal _ordinal = new Monthly_Ordinal();
		
		/// <summary>
		/// Assigning _ordinal first fills the ordinal combos and month count, so they show valid
		/// values even though cardinal ends up as the default. The events raised here reach no
		/// handler, because nothing can subscribe before the constructor returns.
		/// </summary>
		public MonthlyAlgorithmPanel()
		{
			InitializeComponent();

			iconType.Image = Imaging.Icons.VistaIcon.ToBitmap(Icons.Calendar_MonthDays, SystemInformation.IconSize);

			// Default
			Algorithm = _ordinal;
			Algorithm = _cardinal;
		}

		#region [-] Public Event Handling [-]

		public event EventHandler AlgorithmChanged;

		#endregion


		#region [- Properties -]

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AlgorithmicDate Algorithm
		{
			get { return _algorithmicDate; }
			set
			{
				// Null or any other rule type is ignored, with no event raised.
				if (value is Monthly_Cardinal || value is Monthly_Ordinal)
				{
					_algorithmicDate = value;

					// Get this out to the control using us as quickly as possible - it will want to build
					// its label
					if (AlgorithmChanged != null)
						AlgorithmChanged(this, new EventArgs());

					SetControlState();
				}
			}
		}

		#endregion


		#region [- Control Events -]

		/// <summary>
		/// Disables every input, then enables and fills only the group for the active rule, and
		/// rebinds _cardinal or _ordinal to the assigned instance so that later edits change the
		/// host's object.
		/// </summary>
		private void SetControlState()
		{
			_updatingUI = true;

			try
			{
				// Cascade down the UI
				intCardinalDay.Enabled = false;
				intNCardinalMonths.Enabled = false;
				cbOrdinal.Enabled = false;
				cbOrdinalDay.Enabled = false;
				intNOrdinalMonths.Enabled = false;
				lblMonths.Enabled = false;
				lblMonths2.Enabled = false;
				lblOfEvery.Enabled = false;
				lblOfEvery2.Enabled = false;

				if (Algorithm is Monthly_Cardinal)
				{
					// Algorithm Picked Day X of every Y months
					radDay.Checked = true;

					// Assign the algorithm for easier reference
					_cardinal = Algorithm as Monthly_Cardinal;

					// Enable the controls for this
					intCardinalDay.Value = _cardinal.DayN;
					intCardinalDay.Enabled = true;
					intNCardinalMonths.Value = _cardinal.NMonths;
					intNCardinalMonths.Enabled = true;
					lblOfEvery.Enabled = true;
					lblMonths.Enabled = true;
				}
				else if (Algorithm is Monthly_Ordinal)
				{
					// Algorithm Picked the Nth day of every Y months
					radThe.Checked = true;

					// Assign the algorithm for easier reference
					_ordinal = Algorithm as Monthly_Ordinal;

					// Enable the controls for this
					cbOrdinal.SelectedIndex = (int) _ordinal.OrdinalDayOfMonth.Ordinal;
					cbOrdinal.Enabled = true;
					cbOrdinalDay.SelectedIndex = (int) _ordinal.OrdinalDayOfMonth.OrdinalDay;
					cbOrdinalDay.Enabled = true;
					intNOrdinalMonths.Value = _ordinal.NMonths;
					intNOrdinalMonths.Enabled = true;
					lblOfEvery2.Enabled = true;
					lblMonths2.Enabled = true;
				}
			}
			finally
			{
				_updatingUI = false;
			}
		}

		/// <summary>
		/// Acts only on the button becoming checked, which re-applies the remembered _cardinal with
		/// its earlier values.
		/// </summary>
		private void radDay_CheckedChanged(object sender, EventArgs e)
		{
			if (_updatingUI)
				return;

			if (radDay.Checked) Algorithm = _cardinal;
		}

		private void intCardinalDay_ValueChanged(object sender, EventArgs e)
		{
			if (_updatingUI)
				return;

			// The designer limits this to 1–31. The control already shows the value, so the event
			// is raised without calling SetControlState.
			_cardinal.DayN = intCardinalDay.Value;

			if (AlgorithmChanged != null)
				AlgorithmChanged(this, new EventArgs());
		}

		private void intNCardinalMonths_ValueChanged(object sender, EventArgs e)
		{
			if (_updatingUI)
				return;

			_cardinal.NMonths = intNCardinalMonths.Value;

			if (AlgorithmChanged != null)
				AlgorithmChanged(this, new EventArgs());
		}

		private void radThe_CheckedChanged(object sender, EventArgs e)
		{
			if (_updatingUI)
				return;

			// As with radDay, the remembered _ordinal is restored together with its earlier
			// selections.
			if (radThe.Checked) Algorithm = _ordinal;
		}

		private void cbOrdinal_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_updatingUI)
				return;

			_ordinal.OrdinalDayOfMonth.Ordinal = (Ordinal)cbOrdinal.SelectedIndex;

			if (AlgorithmChanged != null)
				AlgorithmChanged(this, new EventArgs());
		}

		private void cbOrdinalDay_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_updatingUI)
				return;

			// Index 7 ("day") and above select the day-type entries that follow the seven
			// weekdays.
			_ordinal.OrdinalDayOfMonth.OrdinalDay = (OrdinalDay)cbOrdinalDay.SelectedIndex;

			if (AlgorithmChanged != null)
				AlgorithmChanged(this, new EventArgs());
		}

		private void intNOrdinalMonths_ValueChanged(object sender, EventArgs e)
		{
			if (_updatingUI)
				return;

			// The designer limits this to 1–999, the same range used for the cardinal month count.
			_ordinal.NMonths = intNOrdinalMonths.Value;

			if (AlgorithmChanged != null)
				AlgorithmChanged(this, new EventArgs());
		}
		
		#endregion

		#region Designer Generated Code

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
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
			this.iconType = new System.Windows.Forms.PictureBox();
			this.radDay = new Melmeto.Common.UI.MelmetoCheckBoxX();
			this.lblOfEvery = new System.Windows.Forms.Label();
			this.lblMonths = new System.Windows.Forms.Label();
			this.radThe = new Melmeto.Common.UI.MelmetoCheckBoxX();
			this.lblMonths2 = new System.Windows.Forms.Label();
			this.lblOfEvery2 = new System.Windows.Forms.Label();
			this.intNOrdinalMonths = new Melmeto.Common.UI.Editors.IntegerInput();
			this.cbOrdinalDay = new DevComponents.DotNetBar.Controls.ComboBoxEx();
			this.cbiSunday = new Editors.ComboItem();
			this.cbiMonday = new Editors.ComboItem();
			this.cbiTuesday = new Editors.ComboItem();
			this.cbiWednesday = new Editors.ComboItem();
			this.cbiThursday = new Editors.ComboItem();
			this.cbiFriday = new Editors.ComboItem();
			this.cbiSaturday = new Editors.ComboItem();
			this.cbiDay = new Editors.ComboItem();
			this.cbiWeekday = new Editors.ComboItem();
			this.cbiWeekendDay = new Editors.ComboItem();
			this.cbOrdinal = new DevComponents.DotNetBar.Controls.ComboBoxEx();
			this.cbiFirst = new Editors.ComboItem();
			this.cbiSecond = new Editors.ComboItem();
			this.cbiThird = new Editors.ComboItem();
			this.cbiFourth = new Editors.ComboItem();
			this.cbiLast = new Editors.ComboItem();
			this.intNCardinalMonths = new Melmeto.Common.UI.Editors.IntegerInput();
			this.intCardinalDay = new Melmeto.Common.UI.Editors.IntegerInput();
			((System.ComponentModel.ISupportInitialize)(this.iconType)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.intNOrdinalMonths)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.intNCardinalMonths)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.intCardinalDay)).BeginInit();
			this.SuspendLayout();
			// 
			// iconType
			// 
			this.iconType.Location = new System.Drawing.Point(3, 3);
			this.iconType.Name = "iconType";
			this.iconType.Size = new System.Drawing.Size(32, 32);
			this.iconType.TabIndex = 6;
			this.iconType.TabStop = false;
			// 
			// radDay
			// 
			this.radDay.AntiAlias = false;
			this.radDay.AutoSize = true;
			this.radDay.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
			this.radDay.Location = new System.Drawing.Point(12, 41);
			this.radDay.Name = "radDay";
			this.radDay.Size = new System.Drawing.Size(42, 15);
			this.radDay.TabIndex = 1;
			this.radDay.TabStop = false;
			this.radDay.Text = "Day";
			this.radDay.TextColor = System.Drawing.SystemColors.WindowText;
			this.radDay.CheckedChanged += new System.EventHandler(this.radDay_CheckedChanged);
			// 
			// lblOfEvery
			// 
			this.lblOfEvery.AutoSize = true;
			this.lblOfEvery.Location = new System.Drawing.Point(111, 43);
			this.lblOfEvery.Name = "lblOfEvery";
			this.lblOfEvery.Size = new System.Drawing.Size(45, 13);
			this.lblOfEvery.TabIndex = 3;
			this.lblOfEvery.Text = "of every";
			// 
			// lblMonths
			// 
			this.lblMonths.AutoSize = true;
			this.lblMonths.Location = new System.Drawing.Point(211, 43);
			this.lblMonths.Name = "lblMonths";
			this.lblMonths.Size = new System.Drawing.Size(47, 13);
			this.lblMonths.TabIndex = 5;
			this.lblMonths.Text = "month(s)";
			// 
			// radThe
			// 
			this.radThe.AntiAlias = false;
			this.radThe.AutoSize = true;
			this.radThe.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
			this.radThe.Location = new System.Drawing.Point(12, 67);
			this.radThe.Name = "radThe";
			this.radThe.Size = new System.Drawing.Size(41, 15);
			this.radThe.TabIndex = 6;
			this.radThe.TabStop = false;
			this.radThe.Text = "The";
			this.radThe.TextColor = System.Drawing.SystemColors.WindowText;
			this.radThe.CheckedChanged += new System.EventHandler(this.radThe_CheckedChanged);
			// 
			// lblMonths2
			// 
			this.lblMonths2.AutoSize = true;
			this.lblMonths2.Location = new System.Drawing.Point(197, 95);
			this.lblMonths2.Name = "lblMonths2";
			this.lblMonths2.Size = new System.Drawing.Size(47, 13);
			this.lblMonths2.TabIndex = 11;
			this.lblMonths2.Text = "month(s)";
			// 
			// lblOfEvery2
			// 
			this.lblOfEvery2.AutoSize = true;
			this.lblOfEvery2.Location = new System.Drawing.Point(99, 95);
			this.lblOfEvery2.Name = "lblOfEvery2";
			this.lblOfEvery2.Size = new System.Drawing.Size(45, 13);
			this.lblOfEvery2.TabIndex = 9;
			this.lblOfEvery2.Text = "of every";
			// 
			// intNOrdinalMonths
			// 
			this.intNOrdinalMonths.BackgroundStyle.Class = "DateTimeInputBackground";
			this.intNOrdinalMonths.Location = new System.Drawing.Point(147, 93);
			this.intNOrdinalMonths.MaxValue = 999;
			this.intNOrdinalMonths.MinValue = 1;
			this.intNOrdinalMonths.Name = "intNOrdinalMonths";
			this.intNOrdinalMonths.ShowUpDown = true;
			this.intNOrdinalMonths.Size = new System.Drawing.Size(48, 20);
			this.intNOrdinalMonths.TabIndex = 10;
			this.intNOrdinalMonths.Value = 1;
			this.intNOrdinalMonths.ValueChanged += new System.EventHandler(this.intNOrdinalMonths_ValueChanged);
			// 
			// cbOrdinalDay
			// 
			this.cbOrdinalDay.DisplayMember = "Text";
			this.cbOrdinalDay.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cbOrdinalDay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbOrdinalDay.FormattingEnabled = true;
			this.cbOrdinalDay.ItemHeight = 14;
			this.cbOrdinalDay.Items.AddRange(new object[] {
            this.cbiSunday,
            this.cbiMonday,
            this.cbiTuesday,
            this.cbiWednesday,
            this.cbiThursday,
            this.cbiFriday,
            this.cbiSaturday,
            this.cbiDay,
            this.cbiWeekday,
            this.cbiWeekendDay});
			this.cbOrdinalDay.Location = new System.Drawing.Point(147, 67);
			this.cbOrdinalDay.Name = "cbOrdinalDay";
			this.cbOrdinalDay.Size = new System.Drawing.Size(95, 20);
			this.cbOrdinalDay.TabIndex = 8;
			this.cbOrdinalDay.SelectedIndexChanged += new System.EventHandler(this.cbOrdinalDay_SelectedIndexChanged);
			// 
			// cbiSunday
			// 
			this.cbiSunday.Text = "Sunday";
			// 
			// cbiMonday
			// 
			this.cbiMonday.Text = "Monday";
			// 
			// cbiTuesday
			// 
			this.cbiTuesday.Text = "Tuesday";
			// 
			// cbiWednesday
			// 
			this.cbiWednesday.Text = "Wednesday";
			// 
			// cbiThursday
			// 
			this.cbiThursday.Text = "Thursday";
			// 
			// cbiFriday
			// 
			this.cbiFriday.Text = "Friday";
			// 
			// cbiSaturday
			// 
			this.cbiSaturday.Text = "Saturday";
			// 
			// cbiDay
			// 
			this.cbiDay.Text = "day";
			// 
			// cbiWeekday
			// 
			this.cbiWeekday.Text = "weekday";
			// 
			// cbiWeekendDay
			// 
			this.cbiWeekendDay.Text = "weekend day";
			// 
			// cbOrdinal
			// 
			this.cbOrdinal.DisplayMember = "Text";
			this.cbOrdinal.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cbOrdinal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbOrdinal.FormattingEnabled = true;
			this.cbOrdinal.ItemHeight = 14;
			this.cbOrdinal.Items.AddRange(new object[] {
            this.cbiFirst,
            this.cbiSecond,
            this.cbiThird,
            this.cbiFourth,
            this.cbiLast});
			this.cbOrdinal.Location = new System.Drawing.Point(59, 67);
			this.cbOrdinal.Name = "cbOrdinal";
			this.cbOrdinal.Size = new System.Drawing.Size(82, 20);
			this.cbOrdinal.TabIndex = 7;
			this.cbOrdinal.SelectedIndexChanged += new System.EventHandler(this.cbOrdinal_SelectedIndexChanged);
			// 
			// cbiFirst
			// 
			this.cbiFirst.Text = "first";
			// 
			// cbiSecond
			// 
			this.cbiSecond.Text = "second";
			// 
			// cbiThird
			// 
			this.cbiThird.Text = "third";
			// 
			// cbiFourth
			// 
			this.cbiFourth.Text = "fourth";
			// 
			// cbiLast
			// 
			this.cbiLast.Text = "last";
			// 
			// intNCardinalMonths
			// 
			this.intNCardinalMonths.BackgroundStyle.Class = "DateTimeInputBackground";
			this.intNCardinalMonths.Location = new System.Drawing.Point(160, 41);
			this.intNCardinalMonths.MaxValue = 999;
			this.intNCardinalMonths.MinValue = 1;
			this.intNCardinalMonths.Name = "intNCardinalMonths";
			this.intNCardinalMonths.ShowUpDown = true;
			this.intNCardinalMonths.Size = new System.Drawing.Size(48, 20);
			this.intNCardinalMonths.TabIndex = 4;
			this.intNCardinalMonths.Value = 1;
			this.intNCardinalMonths.ValueChanged += new System.EventHandler(this.intNCardinalMonths_ValueChanged);
			// 
			// intCardinalDay
			// 
			this.intCardinalDay.BackgroundStyle.Class = "DateTimeInputBackground";
			this.intCardinalDay.Location = new System.Drawing.Point(59, 41);
			this.intCardinalDay.MaxValue = 31;
			this.intCardinalDay.MinValue = 1;
			this.intCardinalDay.Name = "intCardinalDay";
			this.intCardinalDay.ShowUpDown = true;
			this.intCardinalDay.Size = new System.Drawing.Size(48, 20);
			this.intCardinalDay.TabIndex = 2;
			this.intCardinalDay.Value = 1;
			this.intCardinalDay.ValueChanged += new System.EventHandler(this.intCardinalDay_ValueChanged);
			// 
			// MonthlyAlgorithmPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblMonths2);
			this.Controls.Add(this.lblOfEvery2);
			this.Controls.Add(this.intNOrdinalMonths);
			this.Controls.Add(this.cbOrdinalDay);
			this.Controls.Add(this.cbOrdinal);
			this.Controls.Add(this.radThe);
			this.Controls.Add(this.lblMonths);
			this.Controls.Add(this.lblOfEvery);
			this.Controls.Add(this.intNCardinalMonths);
			this.Controls.Add(this.intCardinalDay);
			this.Controls.Add(this.radDay);
			this.Controls.Add(this.iconType);
			this.MinimumSize = new System.Drawing.Size(259, 117);
			this.Name = "MonthlyAlgorithmPanel";
			this.Size = new System.Drawing.Size(259, 117);
			((System.ComponentModel.ISupportInitialize)(this.iconType)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.intNOrdinalMonths)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.intNCardinalMonths)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.intCardinalDay)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox iconType;
		private MelmetoCheckBoxX radDay;
		private IntegerInput intCardinalDay;
		private IntegerInput intNCardinalMonths;
		private Label lblOfEvery;
		private Label lblMonths;
		private MelmetoCheckBoxX radThe;
		private DevComponents.DotNetBar.Controls.ComboBoxEx cbOrdinal;
		private ComboItem cbiFirst;
		private ComboItem cbiSecond;
		private ComboItem cbiThird;
		private ComboItem cbiFourth;
		private ComboItem cbiLast;
		/// <summary>
		/// The order of these declarations does not matter; only the order in Items.AddRange maps
		/// an index to an OrdinalDay.
		/// </summary>
		private DevComponents.DotNetBar.Controls.ComboBoxEx cbOrdinalDay;
		private ComboItem cbiDay;
		private ComboItem cbiWeekday;
		private ComboItem cbiWeekendDay;
		private ComboItem cbiMonday;
		private ComboItem cbiTuesday;
		private ComboItem cbiWednesday;
		private ComboItem cbiThursday;
		private ComboItem cbiFriday;
		private ComboItem cbiSaturday;
		private ComboItem cbiSunday;
		private Label lblMonths2;
		private Label lblOfEvery2;
		private IntegerInput intNOrdinalMonths;
		#endregion
	}
}
