// Own engine code: the editor of one advanced (weekly) schedule of a policy's date pattern,
// written from its caller (019 AdvancedSchedulePage, which hosts it filling the page).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Console
{
    /// <summary>
    /// Edits a <see cref="WeeklySchedule"/>: its name, the dates it runs between, and the hours of
    /// each day of the week it applies in.
    /// </summary>
    public class AdvancedScheduleForm : PagePanel<WeeklySchedule>
    {
        /// <summary>
        /// Each grid cell stands for one whole hour. Every read and write of the schedule grid
        /// passes this granularity with the column index as the hour, so column 9 maps to the
        /// 60-minute slot that starts at 09:00 on that row's day.
        /// </summary>
        private const WeeklySchedule.GranularityValue Granularity = WeeklySchedule.GranularityValue.SixtyMinutes;
        /// <summary>
        /// The flag is stored separately so it can be set before Initialize creates the controls.
        /// Initialize then applies it through Visible = m_NameVisible.
        /// </summary>
        private bool m_NameVisible = true;
        private Label lblName;
        private TextBox txtName;
        private DateTimePicker dtpFrom;
        private DateTimePicker dtpTo;
        private DataGridView grdHours;
        /// <summary>
        /// A working copy of the owner's grid that the checkboxes edit. It is null until
        /// UIFromConfiguration first runs, and ConfigurationFromUI copies it back into the owner.
        /// </summary>
        private WeeklySchedule.ScheduleGrid m_Grid;

        /// <summary>
        /// Whether the schedule's name can be edited (hidden where a page names the schedule itself).
        /// </summary>
        [DefaultValue(true)]
        public bool NameVisible
        {
            get { return m_NameVisible; }
            set
            {
                m_NameVisible = value;
                // The label and box exist only after Initialize. Before that, only the stored flag
                // changes.
                if (txtName != null)
                    lblName.Visible = txtName.Visible = value;
            }
        }

        public override PPEObject PanelOwner
        {
            get { return Owner; }
        }

        public override void Initialize()
        {
            base.Initialize();
            SuspendLayout();
            lblName = new Label { Text = "Name:", Location = new Point(12, 15), AutoSize = true, Visible = m_NameVisible };
            txtName = new TextBox { Name = "txtName", Location = new Point(90, 12), Width = 280, Visible = m_NameVisible };
            Label lblFrom = new Label { Text = "Starting:", Location = new Point(12, 45), AutoSize = true };
            dtpFrom = new DateTimePicker { Name = "dtpFrom", Location = new Point(90, 42), Width = 130, Format = DateTimePickerFormat.Short };
            Label lblTo = new Label { Text = "Ending:", Location = new Point(240, 45), AutoSize = true };
            dtpTo = new DateTimePicker { Name = "dtpTo", Location = new Point(300, 42), Width = 130, Format = DateTimePickerFormat.Short };

            grdHours = new DataGridView
            {
                Name = "grdHours",
                Location = new Point(12, 76),
                Size = new Size(580, 190),
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeColumns = false,
                AllowUserToResizeRows = false,
                RowHeadersWidth = 84,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize,
            };
            // There is one three-state checkbox column per hour from 0 to 23, so a column's index
            // equals the hour passed to the grid. The third state shows an hour that the grid
            // reports as neither wholly applicable nor wholly not.
            for (int hour = 0; hour < 24; hour++)
            {
                grdHours.Columns.Add(new DataGridViewCheckBoxColumn
                {
                    HeaderText = hour.ToString("00"),
                    Width = 20,
                    ThreeState = true,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                });
            }
            // Monday first, as a working week reads.
            for (int day = 1; day <= 7; day++)
            {
                // day runs from 1 to 7, and day % 7 turns 7 into 0 (Sunday). The rows therefore
                // read Monday to Saturday, then Sunday. The DayOfWeek goes into the row's Tag,
                // which the fill loop and the change handler read instead of the row index.
                DayOfWeek dayOfWeek = (DayOfWeek)(day % 7);
                int row = grdHours.Rows.Add();
                grdHours.Rows[row].HeaderCell.Value = dayOfWeek.ToString();
                grdHours.Rows[row].Tag = dayOfWeek;
            }
            // A checkbox click only marks the cell dirty. Committing the edit at once raises
            // CellValueChanged on the click rather than when the cell loses focus.
            grdHours.CurrentCellDirtyStateChanged += delegate
            {
                if (grdHours.IsCurrentCellDirty)
                    grdHours.CommitEdit(DataGridViewDataErrorContexts.Commit);
            };
            grdHours.CellValueChanged += grdHours_CellValueChanged;

            Controls.AddRange(new Control[] { lblName, txtName, lblFrom, dtpFrom, lblTo, dtpTo, grdHours });
            ResumeLayout(false);

            SetControlProperty(txtName, WeeklySchedule.PropertyNames.ScheduleName);
            SetControlProperty(dtpFrom, WeeklySchedule.PropertyNames.RangeFrom);
            SetControlProperty(dtpTo, WeeklySchedule.PropertyNames.RangeTo);
            SetControlProperty(grdHours, WeeklySchedule.PropertyNames.ScheduleGrid);
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);
            txtName.Text = Owner.Name;
            dtpFrom.Value = Owner.RangeFrom;
            dtpTo.Value = Owner.RangeTo;

            // The page edits a copy, so finer slots of an hour the user leaves alone stay as they are.
            m_Grid = new WeeklySchedule.ScheduleGrid(Owner.Grid);
            // The handler is detached while the cells are filled, so setting values from m_Grid
            // does not write them straight back into m_Grid. It is attached again after the loop.
            grdHours.CellValueChanged -= grdHours_CellValueChanged;
            foreach (DataGridViewRow row in grdHours.Rows)
            {
                for (int hour = 0; hour < 24; hour++)
                {
                    // A null answer is shown as the indeterminate state, true as checked and false
                    // as unchecked.
                    bool? applies = m_Grid.isApplicable((DayOfWeek)row.Tag, hour, Granularity);
                    row.Cells[hour].Value = applies == null ? CheckState.Indeterminate
                                          : applies.Value ? CheckState.Checked : CheckState.Unchecked;
                }
            }
            grdHours.CellValueChanged += grdHours_CellValueChanged;
        }

        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();
            Owner.Name = txtName.Text;
            // .Date drops any time of day the picker carries, so the range is stored as whole
            // dates.
            Owner.RangeFrom = dtpFrom.Value.Date;
            Owner.RangeTo = dtpTo.Value.Date;
            // The owner gets a fresh copy, so later clicks in this form do not reach the saved
            // grid until the next save.
            Owner.Grid = new WeeklySchedule.ScheduleGrid(m_Grid);
        }

        private void grdHours_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells report index -1. A null m_Grid means the form has not been filled yet,
            // so there is nothing to edit.
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || m_Grid == null)
                return;
            DataGridViewRow row = grdHours.Rows[e.RowIndex];
            object value = row.Cells[e.ColumnIndex].Value;
            // An hour left mixed keeps its slots.
            if (value is CheckState && (CheckState)value != CheckState.Indeterminate)
                m_Grid.setApplicability((DayOfWeek)row.Tag, e.ColumnIndex, Granularity, (CheckState)value == CheckState.Checked);
        }
    }
}
