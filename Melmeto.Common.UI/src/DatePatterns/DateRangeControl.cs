/*
 * Connects the start and end date editors and the ending radio pair to an assigned DateRange
 * object. Setting DateRange copies its Start, End and EndApplicable into the controls. After that,
 * each user edit writes only the field it changed back into that same object and raises
 * ValueChanged. The _updatingUI flag stops values loaded by EnableControls from being treated as
 * user edits and written back.
 */
using System;
using System.Windows.Forms;
using Melmeto.Common.DatePatterns;
using System.ComponentModel;
using DevComponents.DotNetBar.Editors.DateTimeAdv;

namespace Melmeto.Common.UI.DatePatterns
{
    public partial class DateRangeControl : UserControl
    {

        DateRange _dateRange;
        /// <summary>
        /// True only while EnableControls is assigning control values; every handler checks it
        /// before writing to the range.
        /// </summary>
        bool _updatingUI;
        public event EventHandler ValueChanged;

        public DateRangeControl()
        {
            this.InitializeComponent();
            var df = DateTimeInput.GetActiveCulture().DateTimeFormat;
            // Replaces the designer's fixed format with the active culture's patterns, e.g.
            // "M/d/yyyy" plus "h:mm:ss tt" gives "M/d/yyyy h:mm:ss tt".
            this.dtRangeStart.CustomFormat = this.dtRangeEnd.CustomFormat = string.Format("{0} {1}",df.ShortDatePattern, df.LongTimePattern);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DateRange DateRange
        {
            get
            {
                return _dateRange;
            }
            set
            {
                // The object is held by reference, so the handlers below modify the caller's
                // instance in place.
                _dateRange = value;
                EnableControls();
            }
        }

        void EnableControls()
        {
            // A null range leaves the controls showing whatever they last held.
            if (DateRange != null) {
                try
                {
                    _updatingUI = true;
                    this.dtRangeStart.Value = DateRange.Start;
                    this.dtRangeEnd.Value = DateRange.End;
                    if (!DateRange.EndApplicable)
                    {
                        radNeverEnding.Checked = true;
                    }
                    else
                    {
                        radEnding.Checked = true;
                    }
                }
                finally
                {
                    // Resetting in finally means a failed assignment cannot leave later user edits
                    // unsaved.
                    _updatingUI = false;
                }
            }
        }

        private void radNeverEnding_CheckedChanged(object sender, EventArgs e)
        {
            // Runs even during loading, so the end editor's enabled state follows a loaded
            // EndApplicable value.
            dtRangeEnd.Enabled = false;
            if (!_updatingUI && DateRange != null)
            {
                DateRange.EndApplicable = false;
                if (ValueChanged != null)
                {
                    ValueChanged(this, new EventArgs());
                }
            }
        }

        private void radEnding_CheckedChanged(object sender, EventArgs e)
        {
            dtRangeEnd.Enabled = true;
            if (!_updatingUI && DateRange != null)
            {
                DateRange.EndApplicable = true;
                if (ValueChanged != null)
                {
                    ValueChanged(this, new EventArgs());
                }
            }
        }

        private void dtRangeStart_ValueChanged(object sender, EventArgs e)
        {
            if (!_updatingUI && DateRange != null)
            {
                DateRange.Start = dtRangeStart.Value;
                if (ValueChanged != null)
                {
                    ValueChanged(this, new EventArgs());
                }
            }
        }

        private void dtRangeEnd_ValueChanged(object sender, EventArgs e)
        {
            if (!_updatingUI && DateRange != null)
            {
                DateRange.End = dtRangeEnd.Value;
                if (ValueChanged != null)
                {
                    ValueChanged(this, new EventArgs());
                }
            }
        }
    }
}
