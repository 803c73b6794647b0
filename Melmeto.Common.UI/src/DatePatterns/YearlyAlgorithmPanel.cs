/*
 * A user control that edits a yearly repeat rule as either a fixed month and day number or an
 * ordinal, a day kind and a month. It keeps one instance of each rule kind, so switching the radio
 * buttons back and forth keeps the values each one held. Setting Algorithm raises AlgorithmChanged
 * and then SetControlState copies the rule into the controls while _updatingUI is set, so the
 * change handlers do not write those values back. User edits go the other way: each handler writes
 * one field of the current rule and raises AlgorithmChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Designer;
using DevComponents.DotNetBar.SuperGrid;
using Melmeto.Common.DatePatterns;
using Melmeto.Common.DatePatterns.Algorithms;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI.Editors;
using Melmeto.Common.UI.Resources;
using ComboItem = Melmeto.Common.UI.Editors.ComboItem;

namespace Melmeto.Common.UI.DatePatterns
{
	public class YearlyAlgorithmPanel : UserControl
	{
		/// <summary>
		/// Raised when Algorithm is replaced and after each user edit to a field of the current
		/// rule, but never while SetControlState is loading the controls.
		/// </summary>
		public event EventHandler AlgorithmChanged;
		
		#region Fields

		#region Components

		private IContainer components;
		private PictureBox iconType;
		private ComboBoxEx cbOrdinalDay;
		private ComboItem cbiMonday;
		private ComboItem cbiTuesday;
		private ComboItem cbiWednesday;
		private ComboItem cbiThursday;
		private ComboItem cbiFriday;
		private ComboItem cbiSaturday;
		private ComboItem cbiSunday;
		private ComboItem cbiDay;
		private ComboItem cbiWeekday;
		private ComboItem cbiWeekendDay;
		private ComboBoxEx cbOrdinal;
		private ComboItem cbiFirst;
		private ComboItem cbiSecond;
		private ComboItem cbiThird;
		private ComboItem cbiFourth;
		private ComboItem cbiLast;
		private MelmetoCheckBoxX radThe;
		private IntegerInput intCardinalDay;
		private MelmetoCheckBoxX radEvery;
		private ComboBoxEx cbCardinalMonth;
		private ComboBoxEx cbOrdinalMonth;
		private Label lblOf;
		
		#endregion
		
		/// <summary>
		/// The rule being edited. After the constructor it is always a Yearly_Cardinal or a
		/// Yearly_Ordinal, because the setter ignores other values.
		/// </summary>
		AlgorithmicDate _algorithmicDate;
		
		Yearly_Cardinal _cardinal = new Yearly_Cardinal();
		Yearly_Ordinal _ordinal = new Yearly_Ordinal();
		
		/// <summary>
		/// True only inside SetControlState, so the selection and value events it triggers return
		/// without touching the rules or raising AlgorithmChanged.
		/// </summary>
		bool _updatingUI;
		
		#endregion
		
		#region Public

		#region Constructors

		public YearlyAlgorithmPanel()
		{
			InitializeComponent();
			
			//-- Load the icon for the header --//
			iconType.Image = (Image)VistaIcon.ToBitmap(Icons.Calendar_YearWeeks, SystemInformation.IconSize);
			
			//-- Populate the month comboboxes --//
			for(int i = 1; i <= 12; i++)
			{
				// The year only serves to build a DateTime, and "MMMM" gives the full month name
				// in the current culture. Item index 0 is January, so the combo index plus 1 is
				// the month number.
				DateTime date = new DateTime(2008, i, 1);
				cbOrdinalMonth.Items.Add(date.ToString("MMMM"));
				cbCardinalMonth.Items.Add(date.ToString("MMMM"));
			}
			

			//-- Move to a cardinal algorithm --//
			Algorithm = _ordinal;
			// Assigning the ordinal rule first runs SetControlState for it, which fills the
			// ordinal controls from its defaults. The cardinal assignment then leaves the panel on
			// the "Every" form, and the ordinal controls keep their selections while disabled.
			Algorithm = _cardinal;
		}
		
		

		#endregion

		#region Properties

		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public AlgorithmicDate Algorithm
		{
			get {
				return _algorithmicDate; 
			}
			set {
				// Null and any other rule type fail these tests, so the field, the controls and
				// the event all stay unchanged.
				if ((value is Yearly_Cardinal)||(value is Yearly_Ordinal))
				{
					_algorithmicDate = value;
					
					// The event fires before the controls are refreshed, so handlers see the new
					// Algorithm while the controls may still show the old rule.
					if (AlgorithmChanged != null)
						AlgorithmChanged(this, new EventArgs());
					
					SetControlState();
				}
			}
		}				

		#endregion
		
		#endregion
		
		#region Protected

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			
			base.Dispose(disposing);
		}

		#endregion
		
		#region Private

		/// <summary>
		/// Disables every input, then enables and loads only the inputs for the current rule type.
		/// Storing the rule into _cardinal or _ordinal makes a rule assigned from outside the
		/// instance that later edits change.
		/// </summary>
		void SetControlState()
		{
			//-- Update UI flag --//
			_updatingUI = true;
			
			// The finally block clears the flag even if a selection or value assignment throws, so
			// later user edits are not ignored.
			try
			{
				//-- Disable all --//
				cbCardinalMonth.Enabled = false;
				intCardinalDay.Enabled = false;
				cbOrdinal.Enabled = false;
				cbOrdinalDay.Enabled = false;
				cbOrdinalMonth.Enabled = false;
				lblOf.Enabled = false;
				
				if (Algorithm is Yearly_Cardinal)
				{
					radEvery.Checked = true;
					_cardinal = Algorithm as Yearly_Cardinal;
					
					// Month 1..12 maps to index 0..11; for example, Month 3 selects index 2,
					// March.
					cbCardinalMonth.SelectedIndex = _cardinal.Month-1;
					cbCardinalMonth.Enabled = true;
					
					intCardinalDay.Value = _cardinal.Day;
					intCardinalDay.Enabled = true;
					return ;
				}
				
				if (Algorithm is Yearly_Ordinal)
				{
					radThe.Checked = true;
					_ordinal = Algorithm as Yearly_Ordinal;
					
					// The index is the enum value cast to int, so the item order first, second,
					// third, fourth, last must match the Ordinal order.
					cbOrdinal.SelectedIndex = (int)_ordinal.OrdinalDayOfMonth.Ordinal;
					cbOrdinal.Enabled = true;
					
					// Items run Sunday to Saturday, then day, weekday and weekend day, and this
					// order must match the OrdinalDay values.
					cbOrdinalDay.SelectedIndex = (int)_ordinal.OrdinalDayOfMonth.OrdinalDay;
					cbOrdinalDay.Enabled = true;
					
					// Month must hold a value here; subtracting 1 gives the 0-based combo index.
					cbOrdinalMonth.SelectedIndex = _ordinal.OrdinalDayOfMonth.Month.Value - 1;
					cbOrdinalMonth.Enabled = true;
					lblOf.Enabled = true;
					
					return ;
				}
				
			}
			finally
			{
				//-- Reset UI flag -//
				_updatingUI = false;
			}			
		}

		#region Event Handlers
		
		/// <summary>
		/// Both radios raise CheckedChanged on a switch, but only the one becoming checked acts. It
		/// restores the kept instance as the current rule, with its earlier values.
		/// </summary>
		void radEvery_CheckedChanged(object sender, EventArgs e)
		{
			if (!_updatingUI && radEvery.Checked)
				Algorithm = _cardinal;
		}

		void cbCardinalMonth_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!_updatingUI)
			{
				// Edits the rule in place instead of assigning Algorithm, so the controls are not
				// reloaded.
				_cardinal.Month = cbCardinalMonth.SelectedIndex + 1;
				
				if (AlgorithmChanged != null)
					AlgorithmChanged(this, new EventArgs());
			}
		}

		void intCardinalDay_ValueChanged(object sender, EventArgs e)
		{
			if (!_updatingUI)
			{
				// The input limits the value to 1..31 (set in InitializeComponent), whatever month
				// is selected.
				_cardinal.Day = intCardinalDay.Value;
				
				if (AlgorithmChanged != null)
					AlgorithmChanged(this, new EventArgs());
			}			
		}

		void radThe_CheckedChanged(object sender, EventArgs e)
		{
			if (!_updatingUI && radThe.Checked)
				Algorithm = _ordinal; 
		}

		void cbOrdinal_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!_updatingUI)
			{
				// Casts the index straight to Ordinal, relying on the same item order that
				// SetControlState uses.
				_ordinal.OrdinalDayOfMonth.Ordinal = (Ordinal)cbOrdinal.SelectedIndex;
				
				if (AlgorithmChanged != null)
					AlgorithmChanged(this, new EventArgs());
			}			
		}

		void cbOrdinalDay_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!_updatingUI)
			{
				_ordinal.OrdinalDayOfMonth.OrdinalDay = (OrdinalDay) cbOrdinalDay.SelectedIndex;
				
				if (AlgorithmChanged != null)
					AlgorithmChanged(this, new EventArgs());
			}
		}

		void cbOrdinalMonth_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!_updatingUI)
			{
				_ordinal.OrdinalDayOfMonth.Month = cbOrdinalMonth.SelectedIndex + 1;
				
				if (AlgorithmChanged != null)
					AlgorithmChanged(this, new EventArgs());
			}
		}
		
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// The change handlers are wired here, before the constructor fills the month combos. Those
		/// later Items.Add calls do not change the selected index, so the handlers do not fire.
		/// </summary>
		private void InitializeComponent()
		{
			iconType = new PictureBox();
			radThe = new MelmetoCheckBoxX();
			radEvery = new MelmetoCheckBoxX();
			lblOf = new Label();
			cbOrdinalMonth = new ComboBoxEx();
			cbCardinalMonth = new ComboBoxEx();
			cbOrdinalDay = new ComboBoxEx();
			cbiSunday = new ComboItem();
			cbiMonday = new ComboItem();
			cbiTuesday = new ComboItem();
			cbiWednesday = new ComboItem();
			cbiThursday = new ComboItem();
			cbiFriday = new ComboItem();
			cbiSaturday = new ComboItem();
			cbiDay = new ComboItem();
			cbiWeekday = new ComboItem();
			cbiWeekendDay = new ComboItem();
			cbOrdinal = new ComboBoxEx();
			cbiFirst = new ComboItem();
			cbiSecond = new ComboItem();
			cbiThird = new ComboItem();
			cbiFourth = new ComboItem();
			cbiLast = new ComboItem();
			intCardinalDay = new IntegerInput();
			((ISupportInitialize)iconType).BeginInit();
			((ISupportInitialize)intCardinalDay).BeginInit();
			SuspendLayout();
			// 
			// iconType
			// 
			iconType.Location = new Point(3, 3);
			iconType.Name = "iconType";
			iconType.Size = new Size(32, 32);
			iconType.TabIndex = 6;
			iconType.TabStop = false;
			// 
			// radThe
			// 
			radThe.AntiAlias = false;
			radThe.AutoSize = true;
			radThe.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
			radThe.Location = new Point(12, 67);
			radThe.Name = "radThe";
			radThe.Size = new Size(41, 15);
			radThe.TabIndex = 1;
			radThe.TabStop = false;
			radThe.Text = "The";
			radThe.TextColor = SystemColors.WindowText;
			radThe.CheckedChanged += new EventHandler(radThe_CheckedChanged);
			// 
			// radEvery
			// 
			radEvery.AntiAlias = false;
			radEvery.AutoSize = true;
			radEvery.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
			radEvery.Location = new Point(12, 41);
			radEvery.Name = "radEvery";
			radEvery.Size = new Size(51, 15);
			radEvery.TabIndex = 0;
			radEvery.TabStop = false;
			radEvery.Text = "Every";
			radEvery.TextColor = SystemColors.WindowText;
			radEvery.CheckedChanged += new EventHandler(radEvery_CheckedChanged);
			// 
			// lblOf
			// 
			lblOf.AutoSize = true;
			lblOf.Location = new Point(132, 95);
			lblOf.Name = "lblOf";
			lblOf.Size = new Size(16, 13);
			lblOf.TabIndex = 6;
			lblOf.Text = "of";
			// 
			// cbOrdinalMonth
			// 
			cbOrdinalMonth.DisplayMember = "Text";
			cbOrdinalMonth.DrawMode = DrawMode.OwnerDrawFixed;
			cbOrdinalMonth.DropDownStyle = ComboBoxStyle.DropDownList;
			cbOrdinalMonth.FormattingEnabled = true;
			cbOrdinalMonth.ItemHeight = 14;
			cbOrdinalMonth.Location = new Point(152, 93);
			cbOrdinalMonth.Name = "cbOrdinalMonth";
			cbOrdinalMonth.Size = new Size(108, 20);
			cbOrdinalMonth.TabIndex = 7;
			cbOrdinalMonth.SelectedIndexChanged += new EventHandler(cbOrdinalMonth_SelectedIndexChanged);
			// 
			// cbCardinalMonth
			// 
			cbCardinalMonth.DisplayMember = "Text";
			cbCardinalMonth.DrawMode = DrawMode.OwnerDrawFixed;
			cbCardinalMonth.DropDownStyle = ComboBoxStyle.DropDownList;
			cbCardinalMonth.FormattingEnabled = true;
			cbCardinalMonth.ItemHeight = 14;
			cbCardinalMonth.Location = new Point(64, 41);
			cbCardinalMonth.Name = "cbCardinalMonth";
			cbCardinalMonth.Size = new Size(108, 20);
			cbCardinalMonth.TabIndex = 2;
			cbCardinalMonth.SelectedIndexChanged += new EventHandler(cbCardinalMonth_SelectedIndexChanged);
			// 
			// cbOrdinalDay
			// 
			cbOrdinalDay.DisplayMember = "Text";
			cbOrdinalDay.DrawMode = DrawMode.OwnerDrawFixed;
			cbOrdinalDay.DropDownStyle = ComboBoxStyle.DropDownList;
			cbOrdinalDay.FormattingEnabled = true;
			cbOrdinalDay.ItemHeight = 14;
			cbOrdinalDay.Items.AddRange(new object[] {
				cbiSunday,
				cbiMonday,
				cbiTuesday,
				cbiWednesday,
				cbiThursday,
				cbiFriday,
				cbiSaturday,
				cbiDay,
				cbiWeekday,
				cbiWeekendDay});
			cbOrdinalDay.Location = new Point(152, 67);
			cbOrdinalDay.Name = "cbOrdinalDay";
			cbOrdinalDay.Size = new Size(95, 20);
			cbOrdinalDay.TabIndex = 5;
			cbOrdinalDay.SelectedIndexChanged += new EventHandler(cbOrdinalDay_SelectedIndexChanged);
			// 
			// cbiSunday
			// 
			cbiSunday.Text = "Sunday";
			// 
			// cbiMonday
			// 
			cbiMonday.Text = "Monday";
			// 
			// cbiTuesday
			// 
			cbiTuesday.Text = "Tuesday";
			// 
			// cbiWednesday
			// 
			cbiWednesday.Text = "Wednesday";
			// 
			// cbiThursday
			// 
			cbiThursday.Text = "Thursday";
			// 
			// cbiFriday
			// 
			cbiFriday.Text = "Friday";
			// 
			// cbiSaturday
			// 
			cbiSaturday.Text = "Saturday";
			// 
			// cbiDay
			// 
			cbiDay.Text = "day";
			// 
			// cbiWeekday
			// 
			cbiWeekday.Text = "weekday";
			// 
			// cbiWeekendDay
			// 
			cbiWeekendDay.Text = "weekend day";
			// 
			// cbOrdinal
			// 
			cbOrdinal.DisplayMember = "Text";
			cbOrdinal.DrawMode = DrawMode.OwnerDrawFixed;
			cbOrdinal.DropDownStyle = ComboBoxStyle.DropDownList;
			cbOrdinal.FormattingEnabled = true;
			cbOrdinal.ItemHeight = 14;
			cbOrdinal.Items.AddRange(new object[] {
				cbiFirst,
				cbiSecond,
				cbiThird,
				cbiFourth,
				cbiLast});
			cbOrdinal.Location = new Point(64, 67);
			cbOrdinal.Name = "cbOrdinal";
			cbOrdinal.Size = new Size(82, 20);
			cbOrdinal.TabIndex = 4;
			cbOrdinal.SelectedIndexChanged += new EventHandler(cbOrdinal_SelectedIndexChanged);
			// 
			// cbiFirst
			// 
			cbiFirst.Text = "first";
			// 
			// cbiSecond
			// 
			cbiSecond.Text = "second";
			// 
			// cbiThird
			// 
			cbiThird.Text = "third";
			// 
			// cbiFourth
			// 
			cbiFourth.Text = "fourth";
			// 
			// cbiLast
			// 
			cbiLast.Text = "last";
			// 
			// intCardinalDay
			// 
			intCardinalDay.BackgroundStyle.Class = "DateTimeInputBackground";
			intCardinalDay.Location = new Point(178, 41);
			intCardinalDay.MaxValue = 31;
			intCardinalDay.MinValue = 1;
			intCardinalDay.Name = "intCardinalDay";
			intCardinalDay.ShowUpDown = true;
			intCardinalDay.Size = new Size(48, 20);
			intCardinalDay.TabIndex = 3;
			intCardinalDay.Value = 1;
			intCardinalDay.ValueChanged += new EventHandler(intCardinalDay_ValueChanged);
			// 
			// YearlyAlgorithmPanel
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(lblOf);
			Controls.Add(cbOrdinalMonth);
			Controls.Add(cbCardinalMonth);
			Controls.Add(cbOrdinalDay);
			Controls.Add(cbOrdinal);
			Controls.Add(radThe);
			Controls.Add(intCardinalDay);
			Controls.Add(radEvery);
			Controls.Add(iconType);
			MinimumSize = new Size(262, 116);
			Name = "YearlyAlgorithmPanel";
			Size = new Size(262, 116);
			((ISupportInitialize)iconType).EndInit();
			((ISupportInitialize)intCardinalDay).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion

		#endregion
    }
}
