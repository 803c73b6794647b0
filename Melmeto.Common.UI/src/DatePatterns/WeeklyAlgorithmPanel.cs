/*
 * A Windows Forms panel that edits a weekly recurrence rule of type Weekly_EveryNWeeksOn through a
 * numeric week interval and seven weekday checkboxes. Data flows both ways: assigning Algorithm
 * pushes the rule's values into the controls through SetControlState, and every control's change
 * handler writes its value straight back into the same rule object and raises AlgorithmChanged.
 * The _updatingUI flag is the shared state that keeps these two directions apart.
 * InitializeComponent must run before any rule is assigned, because SetControlState writes to the
 * controls it creates.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevComponents.DotNetBar.Controls;

using Melmeto.Common.DatePatterns;
using Melmeto.Common.DatePatterns.Algorithms;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI.Editors;
using Melmeto.Common.UI.Resources;

namespace Melmeto.Common.UI.DatePatterns
{
    public class WeeklyAlgorithmPanel : UserControl
    {
        /// <summary>
        /// Holds the rule last accepted by the Algorithm setter; only a Weekly_EveryNWeeksOn ever
        /// gets stored here.
        /// </summary>
        private AlgorithmicDate _algorithmicDate;
        /// <summary>
        /// The same object as _algorithmicDate, typed for direct access, cached by SetControlState
        /// so the change handlers can write into it without casting.
        /// </summary>
        private Weekly_EveryNWeeksOn _everyNWeeksOn;

        /// <summary>
        /// True only while SetControlState copies rule values into the controls, so the handlers
        /// can tell programmatic changes from user edits.
        /// </summary>
        private bool _updatingUI = false;

        private IContainer components = null;
        private PictureBox iconType;
        private Label lblEvery;
        private Label lblWeeksOn;
        private CheckBoxX chkMonday;
        private CheckBoxX chkTuesday;
        private CheckBoxX chkWednesday;
        private CheckBoxX chkThursday;
        private CheckBoxX chkFriday;
        private CheckBoxX chkSaturday;
        private CheckBoxX chkSunday;
        private IntegerInput intNWeeks;

        public WeeklyAlgorithmPanel ()
        {
            // Creates the controls before anything else, since the Algorithm assignment below
            // reads into them.
            InitializeComponent();

            iconType.Image = VistaIcon.ToBitmap(Icons.Calendar_Week, SystemInformation.IconSize);

            // Going through the property runs SetControlState, so the controls show the default
            // rule and _everyNWeeksOn is non-null before the user can click anything. No one can
            // be subscribed yet, so no AlgorithmChanged is raised here.
            Algorithm = new Weekly_EveryNWeeksOn();
        }

        /// <summary>
        /// Hidden from the property grid and from designer serialization, so the designer never
        /// writes an Algorithm value into generated code; the rule is set only at run time.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public AlgorithmicDate Algorithm
        {
            get { return _algorithmicDate; }
            set
            {
                // Null or any other AlgorithmicDate type is silently ignored: the previous rule
                // stays in place and no event is raised.
                if (value is Weekly_EveryNWeeksOn)
                {
                    _algorithmicDate = value;

                    // The event fires before SetControlState, so a subscriber reading the controls
                    // at this moment still sees the previous rule's values.
                    if (AlgorithmChanged != null)
                        AlgorithmChanged(this, new EventArgs());

                    SetControlState();
                }
            }
        }

        public event EventHandler AlgorithmChanged;

        private void SetControlState ()
        {
            // Setting Checked or Value below can raise CheckedChanged or ValueChanged. Without
            // this flag each handler would write the value back into the rule and raise
            // AlgorithmChanged once per control.
            _updatingUI = true;
            try
            {
                if (Algorithm is Weekly_EveryNWeeksOn)
                {
                    // Cached here because every change handler writes through this reference.
                    _everyNWeeksOn = Algorithm as Weekly_EveryNWeeksOn;

                    intNWeeks.Value = _everyNWeeksOn.NWeeks;

                    // ValidOnDay is indexed Sunday = 0 through Saturday = 6, the same numbering as
                    // System.DayOfWeek. So Monday reads index 1, and Sunday, shown last, reads
                    // index 0.
                    chkMonday.Checked = _everyNWeeksOn.ValidOnDay[1];
                    chkTuesday.Checked = _everyNWeeksOn.ValidOnDay[2];
                    chkWednesday.Checked = _everyNWeeksOn.ValidOnDay[3];
                    chkThursday.Checked = _everyNWeeksOn.ValidOnDay[4];
                    chkFriday.Checked = _everyNWeeksOn.ValidOnDay[5];
                    chkSaturday.Checked = _everyNWeeksOn.ValidOnDay[6];
                    chkSunday.Checked = _everyNWeeksOn.ValidOnDay[0];
                }
            }
            finally
            {
                // Cleared in finally so an exception while loading the controls cannot leave every
                // handler permanently switched off.
                _updatingUI = false;
            }
        }

        private void chkMonday_CheckedChanged (object sender, EventArgs e)
        {
            // Acts only on user edits. For example, ticking Monday sets ValidOnDay[1] to true and
            // raises AlgorithmChanged exactly once.
            if (!_updatingUI)
            {
                _everyNWeeksOn.ValidOnDay[1] = chkMonday.Checked;

                if (AlgorithmChanged != null)
                    AlgorithmChanged(this, new EventArgs());
            }
        }

        private void chkTuesday_CheckedChanged (object sender, EventArgs e)
        {
            if (!_updatingUI)
            {
                _everyNWeeksOn.ValidOnDay[2] = chkTuesday.Checked;

                if (AlgorithmChanged != null)
                    AlgorithmChanged(this, new EventArgs());
            }
        }

        private void chkWednesday_CheckedChanged (object sender, EventArgs e)
        {
            if (!_updatingUI)
            {
                _everyNWeeksOn.ValidOnDay[3] = chkWednesday.Checked;

                if (AlgorithmChanged != null)
                    AlgorithmChanged(this, new EventArgs());
            }
        }

        private void chkThursday_CheckedChanged (object sender, EventArgs e)
        {
            if (!_updatingUI)
            {
                _everyNWeeksOn.ValidOnDay[4] = chkThursday.Checked;

                if (AlgorithmChanged != null)
                    AlgorithmChanged(this, new EventArgs());
            }
        }

        private void chkFriday_CheckedChanged (object sender, EventArgs e)
        {
            if (!_updatingUI)
            {
                _everyNWeeksOn.ValidOnDay[5] = chkFriday.Checked;

                if (AlgorithmChanged != null)
                    AlgorithmChanged(this, new EventArgs());
            }
        }

        private void chkSaturday_CheckedChanged (object sender, EventArgs e)
        {
            if (!_updatingUI)
            {
                _everyNWeeksOn.ValidOnDay[6] = chkSaturday.Checked;

                if (AlgorithmChanged != null)
                    AlgorithmChanged(this, new EventArgs());
            }
        }

        private void chkSunday_CheckedChanged (object sender, EventArgs e)
        {
            if (!_updatingUI)
            {
                // Sunday maps to index 0, not 7, matching the read in SetControlState.
                _everyNWeeksOn.ValidOnDay[0] = chkSunday.Checked;

                if (AlgorithmChanged != null)
                    AlgorithmChanged(this, new EventArgs());
            }
        }

        private void intNWeeks_ValueChanged (object sender, EventArgs e)
        {
            if (!_updatingUI)
            {
                // The value is always between 1 and 999 here, because intNWeeks enforces MinValue
                // and MaxValue.
                _everyNWeeksOn.NWeeks = intNWeeks.Value;

                if (AlgorithmChanged != null)
                    AlgorithmChanged(this, new EventArgs());
            }
        }

        protected override void Dispose (bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base Dispose also disposes the child controls added to Controls in
            // InitializeComponent.
            base.Dispose(disposing);
        }

        private void InitializeComponent ()
        {
            this.iconType = new PictureBox();
            this.lblEvery = new Label();
            this.lblWeeksOn = new Label();
            this.chkMonday = new CheckBoxX();
            this.chkTuesday = new CheckBoxX();
            this.chkWednesday = new CheckBoxX();
            this.chkThursday = new CheckBoxX();
            this.chkFriday = new CheckBoxX();
            this.chkSaturday = new CheckBoxX();
            this.chkSunday = new CheckBoxX();
            this.intNWeeks = new IntegerInput();
            ((ISupportInitialize)(this.iconType)).BeginInit();
            ((ISupportInitialize)(this.intNWeeks)).BeginInit();
            // Layout is suspended while the controls are configured and added, then resumed once
            // at the end.
            this.SuspendLayout();
            // 
            // iconType
            // 
            this.iconType.Location = new Point(3, 3);
            this.iconType.Name = "iconType";
            this.iconType.Size = new Size(32, 32);
            this.iconType.TabIndex = 6;
            // With TabStop off, the icon is skipped by keyboard navigation, so its TabIndex of 6
            // does not compete with chkWednesday. The tab order then runs from the interval input
            // through Monday to Sunday.
            this.iconType.TabStop = false;
            // 
            // lblEvery
            // 
            this.lblEvery.AutoSize = true;
            this.lblEvery.Location = new Point(11, 45);
            this.lblEvery.Name = "lblEvery";
            this.lblEvery.Size = new Size(34, 13);
            this.lblEvery.TabIndex = 1;
            this.lblEvery.Text = "Every";
            // 
            // lblWeeksOn
            // 
            this.lblWeeksOn.AutoSize = true;
            this.lblWeeksOn.Location = new Point(105, 45);
            this.lblWeeksOn.Name = "lblWeeksOn";
            this.lblWeeksOn.Size = new Size(62, 13);
            this.lblWeeksOn.TabIndex = 3;
            this.lblWeeksOn.Text = "week(s) on:";
            // 
            // chkMonday
            // 
            this.chkMonday.AutoSize = true;
            this.chkMonday.AntiAlias = false;
            this.chkMonday.Location = new Point(14, 71);
            this.chkMonday.Name = "chkMonday";
            this.chkMonday.Size = new Size(64, 17);
            this.chkMonday.TabIndex = 4;
            this.chkMonday.Text = "Monday";
            this.chkMonday.CheckedChanged += new EventHandler(this.chkMonday_CheckedChanged);
            // 
            // chkTuesday
            // 
            this.chkTuesday.AutoSize = true;
            this.chkTuesday.Location = new Point(84, 71);
            this.chkTuesday.Name = "chkTuesday";
            this.chkTuesday.Size = new Size(67, 17);
            this.chkTuesday.TabIndex = 5;
            this.chkTuesday.Text = "Tuesday";
            this.chkTuesday.AntiAlias = false;
            this.chkTuesday.CheckedChanged += new EventHandler(this.chkTuesday_CheckedChanged);
            // 
            // chkWednesday
            // 
            this.chkWednesday.AutoSize = true;
            this.chkWednesday.Location = new Point(157, 71);
            this.chkWednesday.Name = "chkWednesday";
            this.chkWednesday.Size = new Size(83, 17);
            this.chkWednesday.TabIndex = 6;
            this.chkWednesday.Text = "Wednesday";
            this.chkWednesday.AntiAlias = false;
            this.chkWednesday.CheckedChanged += new EventHandler(this.chkWednesday_CheckedChanged);
            // 
            // chkThursday
            // 
            this.chkThursday.AutoSize = true;
            this.chkThursday.Location = new Point(246, 71);
            this.chkThursday.Name = "chkThursday";
            this.chkThursday.Size = new Size(70, 17);
            this.chkThursday.TabIndex = 7;
            this.chkThursday.Text = "Thursday";
            this.chkThursday.AntiAlias = false;
            this.chkThursday.CheckedChanged += new EventHandler(this.chkThursday_CheckedChanged);
            // 
            // chkFriday
            // 
            this.chkFriday.AutoSize = true;
            this.chkFriday.Location = new Point(14, 94);
            this.chkFriday.Name = "chkFriday";
            this.chkFriday.Size = new Size(54, 17);
            this.chkFriday.TabIndex = 8;
            this.chkFriday.Text = "Friday";
            this.chkFriday.AntiAlias = false;
            this.chkFriday.CheckedChanged += new EventHandler(this.chkFriday_CheckedChanged);
            // 
            // chkSaturday
            // 
            this.chkSaturday.AutoSize = true;
            this.chkSaturday.Location = new Point(84, 94);
            this.chkSaturday.Name = "chkSaturday";
            this.chkSaturday.Size = new Size(68, 17);
            this.chkSaturday.TabIndex = 9;
            this.chkSaturday.Text = "Saturday";
            this.chkSaturday.AntiAlias = false;
            this.chkSaturday.CheckedChanged += new EventHandler(this.chkSaturday_CheckedChanged);
            // 
            // chkSunday
            // 
            this.chkSunday.AutoSize = true;
            this.chkSunday.Location = new Point(157, 94);
            this.chkSunday.Name = "chkSunday";
            this.chkSunday.Size = new Size(62, 17);
            this.chkSunday.TabIndex = 10;
            this.chkSunday.Text = "Sunday";
            this.chkSunday.AntiAlias = false;
            this.chkSunday.CheckedChanged += new EventHandler(this.chkSunday_CheckedChanged);
            // 
            // intNWeeks
            // 
            this.intNWeeks.BackgroundStyle.Class = "DateTimeInputBackground";
            this.intNWeeks.Location = new Point(51, 43);
            // Limits the interval to 1 through 999 weeks, which bounds every NWeeks value written
            // back by intNWeeks_ValueChanged.
            this.intNWeeks.MaxValue = 999;
            this.intNWeeks.MinValue = 1;
            this.intNWeeks.Name = "intNWeeks";
            this.intNWeeks.ShowUpDown = true;
            this.intNWeeks.Size = new Size(48, 20);
            this.intNWeeks.TabIndex = 2;
            // The initial Value is set before the ValueChanged handler is attached on the next
            // line. Otherwise the handler would run while _everyNWeeksOn is still null.
            this.intNWeeks.Value = 1;
            this.intNWeeks.ValueChanged += new EventHandler(this.intNWeeks_ValueChanged);
            // 
            // WeeklyAlgorithmPanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.intNWeeks);
            this.Controls.Add(this.chkSunday);
            this.Controls.Add(this.chkSaturday);
            this.Controls.Add(this.chkFriday);
            this.Controls.Add(this.chkThursday);
            this.Controls.Add(this.chkWednesday);
            this.Controls.Add(this.chkTuesday);
            this.Controls.Add(this.chkMonday);
            this.Controls.Add(this.lblWeeksOn);
            this.Controls.Add(this.lblEvery);
            this.Controls.Add(this.iconType);
            // The minimum size equals the design size, so a host cannot shrink the panel below the
            // area the two checkbox rows need.
            this.MinimumSize = new Size(315, 112);
            this.Name = "WeeklyAlgorithmPanel";
            this.Size = new Size(315, 112);
            ((ISupportInitialize)(this.iconType)).EndInit();
            ((ISupportInitialize)(this.intNWeeks)).EndInit();
            this.ResumeLayout(false);
            // PerformLayout applies the layout that was deferred by SuspendLayout.
            this.PerformLayout();
        }
    }
}
