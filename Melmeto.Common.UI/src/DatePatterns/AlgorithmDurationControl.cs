/*
 * Edits how long each occurrence of a date pattern lasts, as a count of minutes, hours or days.
 * Written from its caller, DatePatternPanel: TimeSpan shows a duration in the largest of those
 * units that divides it evenly, and reads back count times unit; a user edit raises ValueChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Melmeto.Common.UI.Editors;

namespace Melmeto.Common.UI.DatePatterns
{
    public class AlgorithmDurationControl : UserControl
    {
        private static readonly TimeSpan[] Units = { TimeSpan.FromMinutes(1), TimeSpan.FromHours(1), TimeSpan.FromDays(1) };

        private bool _updatingUI;
        private IntegerInput intCount;
        private ComboBox cmbUnit;

        public event EventHandler ValueChanged;

        public AlgorithmDurationControl()
        {
            intCount = new IntegerInput { Location = new Point(0, 3), Size = new Size(60, 20), MinValue = 0, MaxValue = 99999, ShowUpDown = true, TabIndex = 0 };
            cmbUnit = new ComboBox { Location = new Point(66, 3), Size = new Size(100, 21), DropDownStyle = ComboBoxStyle.DropDownList, TabIndex = 1 };
            cmbUnit.Items.AddRange(new object[] { "minute(s)", "hour(s)", "day(s)" });
            cmbUnit.SelectedIndex = 2;
            intCount.Value = 1;
            intCount.ValueChanged += Edited;
            cmbUnit.SelectedIndexChanged += Edited;
            Controls.Add(cmbUnit);
            Controls.Add(intCount);
            MinimumSize = Size = new Size(195, 26);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public TimeSpan TimeSpan
        {
            get { return TimeSpan.FromTicks(intCount.Value * Units[cmbUnit.SelectedIndex].Ticks); }
            set
            {
                _updatingUI = true;
                try
                {
                    int unit = Units.Length - 1;
                    while (unit > 0 && value.Ticks % Units[unit].Ticks != 0)
                        unit--;
                    cmbUnit.SelectedIndex = unit;
                    intCount.Value = (int)(value.Ticks / Units[unit].Ticks);
                }
                finally
                {
                    _updatingUI = false;
                }
            }
        }

        private void Edited(object sender, EventArgs e)
        {
            if (!_updatingUI && ValueChanged != null)
                ValueChanged(this, e);
        }
    }
}
