/*
 * Lets the user choose daily, weekly, monthly or yearly repetition for one AlgorithmicDate and
 * forwards edits as ValueChanged. Assigning Algorithm hides every sub-panel and hands the same
 * object to all four. A sub-panel that then raises AlgorithmChanged is docked, shown and has its
 * radio checked, and its Algorithm becomes the current value. Clicking a radio assigns that
 * sub-panel's algorithm back through the property, which repeats this cycle, and _updatingUI marks
 * the span in which radio events must be ignored.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Melmeto.Common.DatePatterns;
using Melmeto.Common.DatePatterns.Algorithms;

namespace Melmeto.Common.UI.DatePatterns
{
    public partial class DateAlgorithmControl : UserControl
    {
        private AlgorithmicDate _algorithmicDate = null;
        /// <summary>
        /// True while SetControlState is pushing values into child controls, so radio
        /// CheckedChanged events caused there do not reassign Algorithm and recurse.
        /// </summary>
        private bool _updatingUI = false;

        public DateAlgorithmControl()
        {
            InitializeComponent();
            DoubleBuffered = true;

            // Set after InitializeComponent so the four sub-panels already exist; the control
            // therefore starts with a daily algorithm rather than null unless a caller assigns
            // null.
            Algorithm = new Daily_EveryNDays();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public AlgorithmicDate Algorithm
        {
            get
            {
                return _algorithmicDate;
            }
            set
            {
                _algorithmicDate = value;
                SetControlState();
            }
        }

        /// <summary>
        /// Event that is fired if the contained algorithm changes
        /// </summary>
        public event EventHandler ValueChanged;

        private void SetControlState()
        {
            _updatingUI = true;
            try
            {
                // All sub-panels are hidden first; only one whose AlgorithmChanged handler runs
                // afterwards is made visible again.
                dailyAlgorithmPanel1.Visible = false;
                weeklyAlgorithmPanel1.Visible = false;
                monthlyAlgorithmPanel1.Visible = false;
                yearlyAlgorithmPanel1.Visible = false;

                if (Algorithm == null)
                {
                    // With no algorithm, no repetition is selected and none of the sub-panels
                    // receives a value.
                    radDaily.Checked = radWeekly.Checked = radMonthly.Checked = radYearly.Checked = false;
                    return;
                }

                dailyAlgorithmPanel1.Algorithm = Algorithm;
                weeklyAlgorithmPanel1.Algorithm = Algorithm;
                monthlyAlgorithmPanel1.Algorithm = Algorithm;
                yearlyAlgorithmPanel1.Algorithm = Algorithm;
            }
            finally
            {
                _updatingUI = false;
            }
        }
 
        private void dailyAlgorithmPanel1_AlgorithmChanged(object sender, EventArgs e)
        {
            dailyAlgorithmPanel1.Dock = DockStyle.Fill;
            dailyAlgorithmPanel1.Visible = true;
            radDaily.Checked = true;
            // The field is written directly, bypassing the setter, so the sub-panels are not
            // reassigned while one of them is reporting a change.
            _algorithmicDate = dailyAlgorithmPanel1.Algorithm;

            // This handler does not check _updatingUI, so any AlgorithmChanged raised while
            // SetControlState runs is also forwarded to the host.
            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        private void weeklyAlgorithmPanel1_AlgorithmChanged(object sender, EventArgs e)
        {
            weeklyAlgorithmPanel1.Dock = DockStyle.Fill;
            weeklyAlgorithmPanel1.Visible = true;
            radWeekly.Checked = true;
            _algorithmicDate = weeklyAlgorithmPanel1.Algorithm;

            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        private void monthlyAlgorithmPanel1_AlgorithmChanged(object sender, EventArgs e)
        {
            monthlyAlgorithmPanel1.Dock = DockStyle.Fill;
            monthlyAlgorithmPanel1.Visible = true;
            radMonthly.Checked = true;
            _algorithmicDate = monthlyAlgorithmPanel1.Algorithm;

            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        private void yearlyAlgorithmPanel1_AlgorithmChanged(object sender, EventArgs e)
        {
            yearlyAlgorithmPanel1.Dock = DockStyle.Fill;
            yearlyAlgorithmPanel1.Visible = true;
            radYearly.Checked = true;
            _algorithmicDate = yearlyAlgorithmPanel1.Algorithm;

            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        private void radDaily_CheckedChanged(object sender, EventArgs e)
        {
            // Skipped during SetControlState; otherwise the whole control switches to the chosen
            // sub-panel's algorithm and reloads every sub-panel with it.
            if(!_updatingUI)
                Algorithm = dailyAlgorithmPanel1.Algorithm;
        }

        private void radWeekly_CheckedChanged(object sender, EventArgs e)
        {
            if (!_updatingUI)
                Algorithm = weeklyAlgorithmPanel1.Algorithm;
        }

        private void radMonthly_CheckedChanged(object sender, EventArgs e)
        {
            if (!_updatingUI)
                Algorithm = monthlyAlgorithmPanel1.Algorithm;
        }

        private void radYearly_CheckedChanged(object sender, EventArgs e)
        {
            if (!_updatingUI)
                Algorithm = yearlyAlgorithmPanel1.Algorithm;
        }
    }
}
