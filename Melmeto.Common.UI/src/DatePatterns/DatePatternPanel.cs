/*
 * Edits a copy of a DatePattern through three child controls: a date range, a repetition algorithm
 * and a duration. Assigning DatePattern clones the value and loads its DateSchedule into the
 * children with _updatingUI raised, so their ValueChanged handlers do not write back during
 * loading. After that, each child change is written into DatePattern.DateSchedule and reported as
 * ValueChanged, and the host reads DatePattern to get the result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.DatePatterns;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI.Resources;

namespace Melmeto.Common.UI.DatePatterns
{
    public partial class DatePatternPanel : UserControl
    {
        private DatePattern _datePattern = null;
        private bool _updatingUI = false;

        public DatePatternPanel()
        {
            InitializeComponent();

            // The default pattern is not loaded into the child controls here; they keep their own
            // initial values until DatePattern is assigned.
            _datePattern = new DatePattern();

            lblDateRange.Image = VistaIcon.ToBitmap(Icons.Calendar_YearMonths, SystemInformation.SmallIconSize);
            lblDatePattern.Image = VistaIcon.ToBitmap(Icons.DatePattern, SystemInformation.SmallIconSize);
            lblValidFor.Image = VistaIcon.ToBitmap(Icons.DateDuration, SystemInformation.SmallIconSize);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public DatePattern DatePattern
        {
            get
            {
                return _datePattern;
            }
            set
            {
                // Null is stored as is, and SetControls then leaves the children unchanged; any
                // other value is replaced by the result of its Clone(), so edits are made on that
                // clone rather than on the object passed in.
                if(value == null)
                    _datePattern = value;
                else
                    _datePattern = value.Clone() as DatePattern;

                SetControls();
            }
        }

        /// <summary>
        /// datepattern change event
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Expose the three heading labels so a hosting screen can reach them.
        /// </summary>
        public Control RangeLabel { get { return lblDateRange; } }
        public Control PatternLabel { get { return lblDatePattern; } }
        public Control DurationLabel { get { return lblValidFor; } }

        private void SetControls()
        {
            if(DatePattern != null)
            {
                _updatingUI = true;
                try
                {
                    dateRangeControl1.DateRange = DatePattern.DateSchedule.AlgorithmRange;

                    dateAlgorithmControl1.Algorithm = DatePattern.DateSchedule;
                    algorithmDurationControl1.TimeSpan = DatePattern.DateSchedule.AlgorithmDuration; 
                }
                finally
                {
                    _updatingUI = false;
                }
            }
        }

        private void dateRangeControl1_ValueChanged(object sender, EventArgs e)
        {
            if (!_updatingUI && DatePattern != null)
            {
                DatePattern.DateSchedule.AlgorithmRange = dateRangeControl1.DateRange;

                if (ValueChanged != null)
                    ValueChanged(this, e);
            }
        }

        private void dateAlgorithmControl1_ValueChanged(object sender, EventArgs e)
        {
            if (!_updatingUI && DatePattern != null)
            {
                // A repetition change replaces DateSchedule with the algorithm object now selected
                // in dateAlgorithmControl1, which can be a different instance, so the current
                // range and duration are copied onto it to keep them.
                DatePattern.DateSchedule = dateAlgorithmControl1.Algorithm;
                dateAlgorithmControl1.Algorithm.AlgorithmRange = dateRangeControl1.DateRange;
                dateAlgorithmControl1.Algorithm.AlgorithmDuration = algorithmDurationControl1.TimeSpan;

                if (ValueChanged != null)
                    ValueChanged(this, e);
            }
        }

        private void algorithmDurationControl1_ValueChanged(object sender, EventArgs e)
        {
            if (!_updatingUI && DatePattern != null)
            {
                DatePattern.DateSchedule.AlgorithmDuration = algorithmDurationControl1.TimeSpan;

                if (ValueChanged != null)
                    ValueChanged(this, e);
            }
        }
    }
}
