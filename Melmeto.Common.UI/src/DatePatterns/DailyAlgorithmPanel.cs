/*
 * Edits a daily recurrence rule: every N days (Daily_EveryNDays), every weekday
 * (Daily_EveryWeekday) or every weekend day (Daily_EveryWeekendDay), one radio each. Written from
 * its caller, DateAlgorithmControl, after WeeklyAlgorithmPanel: assigning Algorithm accepts only
 * those three types, raises AlgorithmChanged and shows the rule; a user edit writes the interval
 * back into the rule, or picks a new rule of the chosen type, and raises AlgorithmChanged.
 * DatePatternPanel copies the range and duration onto a newly picked rule.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

using Melmeto.Common.DatePatterns;
using Melmeto.Common.DatePatterns.Algorithms;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI.Editors;
using Melmeto.Common.UI.Resources;

namespace Melmeto.Common.UI.DatePatterns
{
    public class DailyAlgorithmPanel : UserControl
    {
        /// <summary>
        /// The current rule. After the constructor it always holds one of the three daily types,
        /// because the setter rejects every other value.
        /// </summary>
        private AlgorithmicDate _algorithmicDate;

        /// <summary>
        /// True only while SetControlState copies rule values into the controls.
        /// </summary>
        private bool _updatingUI = false;

        private PictureBox iconType;
        private CheckBoxX radEveryNDays;
        private CheckBoxX radEveryWeekday;
        private CheckBoxX radEveryWeekendDay;
        private IntegerInput intNDays;
        private Label lblDays;

        public DailyAlgorithmPanel()
        {
            InitializeComponent();

            iconType.Image = VistaIcon.ToBitmap(Icons.Calendar_Day, SystemInformation.IconSize);

            // No handler can be attached yet, so this raises no AlgorithmChanged. It only gives
            // Algorithm a non-null starting rule and checks the "Every" radio through
            // SetControlState.
            Algorithm = new Daily_EveryNDays();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public AlgorithmicDate Algorithm
        {
            get { return _algorithmicDate; }
            set
            {
                // Any other type, or null, is ignored as in the weekly panel.
                if (value is Daily_EveryNDays || value is Daily_EveryWeekday || value is Daily_EveryWeekendDay)
                {
                    _algorithmicDate = value;

                    // The event fires before SetControlState runs, so handlers see the new rule
                    // while the controls still show the old one.
                    if (AlgorithmChanged != null)
                        AlgorithmChanged(this, new EventArgs());

                    SetControlState();
                }
            }
        }

        public event EventHandler AlgorithmChanged;

        private void SetControlState()
        {
            _updatingUI = true;
            try
            {
                var everyNDays = Algorithm as Daily_EveryNDays;
                radEveryNDays.Checked = everyNDays != null;
                radEveryWeekday.Checked = Algorithm is Daily_EveryWeekday;
                radEveryWeekendDay.Checked = Algorithm is Daily_EveryWeekendDay;
                // The count is copied only from an every-N-days rule. For the other types intNDays
                // keeps its last value, which radio_CheckedChanged reuses if the user switches
                // back to "Every".
                if (everyNDays != null)
                    intNDays.Value = everyNDays.NDays;
                intNDays.Enabled = everyNDays != null;
            }
            finally
            {
                _updatingUI = false;
            }
        }

        private void radio_CheckedChanged(object sender, EventArgs e)
        {
            // Checking one radio also unchecks another, and both raise CheckedChanged. Only the
            // newly checked radio goes on, so a switch creates exactly one rule.
            if (_updatingUI || !((CheckBoxX)sender).Checked)
                return;

            // A new rule is made only when the type actually changes, so re-checking the current
            // radio keeps the existing rule object. For example, with a weekday rule and intNDays
            // at 3, clicking "Every" assigns Daily_EveryNDays with NDays 3, and the setter then
            // enables intNDays.
            if (sender == radEveryNDays && !(Algorithm is Daily_EveryNDays))
                Algorithm = new Daily_EveryNDays { NDays = intNDays.Value };
            else if (sender == radEveryWeekday && !(Algorithm is Daily_EveryWeekday))
                Algorithm = new Daily_EveryWeekday();
            else if (sender == radEveryWeekendDay && !(Algorithm is Daily_EveryWeekendDay))
                Algorithm = new Daily_EveryWeekendDay();
        }

        private void intNDays_ValueChanged(object sender, EventArgs e)
        {
            var everyNDays = Algorithm as Daily_EveryNDays;
            if (!_updatingUI && everyNDays != null)
            {
                // The interval is changed on the existing rule in place, so its other settings
                // stay. The event is raised here because the Algorithm setter is not used.
                everyNDays.NDays = intNDays.Value;

                if (AlgorithmChanged != null)
                    AlgorithmChanged(this, new EventArgs());
            }
        }

        private void InitializeComponent()
        {
            this.iconType = new PictureBox();
            this.radEveryNDays = new CheckBoxX();
            this.radEveryWeekday = new CheckBoxX();
            this.radEveryWeekendDay = new CheckBoxX();
            this.intNDays = new IntegerInput();
            this.lblDays = new Label();
            ((ISupportInitialize)(this.iconType)).BeginInit();
            ((ISupportInitialize)(this.intNDays)).BeginInit();
            this.SuspendLayout();
            // 
            // iconType
            // 
            this.iconType.Location = new Point(3, 3);
            this.iconType.Name = "iconType";
            this.iconType.Size = new Size(32, 32);
            this.iconType.TabStop = false;
            // 
            // radEveryNDays
            // 
            this.radEveryNDays.AutoSize = true;
            this.radEveryNDays.AntiAlias = false;
            this.radEveryNDays.CheckBoxStyle = eCheckBoxStyle.RadioButton;
            this.radEveryNDays.Location = new Point(11, 45);
            this.radEveryNDays.Name = "radEveryNDays";
            this.radEveryNDays.Size = new Size(52, 17);
            this.radEveryNDays.TabIndex = 0;
            this.radEveryNDays.Text = "Every";
            this.radEveryNDays.CheckedChanged += new EventHandler(this.radio_CheckedChanged);
            // 
            // intNDays
            // 
            this.intNDays.Location = new Point(65, 43);
            this.intNDays.MaxValue = 999;
            this.intNDays.MinValue = 1;
            this.intNDays.Name = "intNDays";
            this.intNDays.ShowUpDown = true;
            this.intNDays.Size = new Size(48, 20);
            this.intNDays.TabIndex = 1;
            this.intNDays.Value = 1;
            this.intNDays.ValueChanged += new EventHandler(this.intNDays_ValueChanged);
            // 
            // lblDays
            // 
            this.lblDays.AutoSize = true;
            this.lblDays.Location = new Point(117, 46);
            this.lblDays.Name = "lblDays";
            this.lblDays.Size = new Size(40, 13);
            this.lblDays.Text = "day(s)";
            // 
            // radEveryWeekday
            // 
            this.radEveryWeekday.AutoSize = true;
            this.radEveryWeekday.AntiAlias = false;
            this.radEveryWeekday.CheckBoxStyle = eCheckBoxStyle.RadioButton;
            this.radEveryWeekday.Location = new Point(11, 68);
            this.radEveryWeekday.Name = "radEveryWeekday";
            this.radEveryWeekday.Size = new Size(96, 17);
            this.radEveryWeekday.TabIndex = 2;
            this.radEveryWeekday.Text = "Every weekday";
            this.radEveryWeekday.CheckedChanged += new EventHandler(this.radio_CheckedChanged);
            // 
            // radEveryWeekendDay
            // 
            this.radEveryWeekendDay.AutoSize = true;
            this.radEveryWeekendDay.AntiAlias = false;
            this.radEveryWeekendDay.CheckBoxStyle = eCheckBoxStyle.RadioButton;
            this.radEveryWeekendDay.Location = new Point(11, 88);
            this.radEveryWeekendDay.Name = "radEveryWeekendDay";
            this.radEveryWeekendDay.Size = new Size(118, 17);
            this.radEveryWeekendDay.TabIndex = 3;
            this.radEveryWeekendDay.Text = "Every weekend day";
            this.radEveryWeekendDay.CheckedChanged += new EventHandler(this.radio_CheckedChanged);
            // 
            // DailyAlgorithmPanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.radEveryWeekendDay);
            this.Controls.Add(this.radEveryWeekday);
            this.Controls.Add(this.lblDays);
            this.Controls.Add(this.intNDays);
            this.Controls.Add(this.radEveryNDays);
            this.Controls.Add(this.iconType);
            this.MinimumSize = new Size(162, 106);
            this.Name = "DailyAlgorithmPanel";
            this.Size = new Size(162, 106);
            ((ISupportInitialize)(this.iconType)).EndInit();
            ((ISupportInitialize)(this.intNDays)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
