// Stands in for DevExpress XtraGrid: GridControl shows its MainView's columns over a WinForms
// DataGridView bound to DataSource; GridView keeps the focused row, hands out row objects and
// raises FocusedRowChanged, ShowingEditor and CustomRowCellEdit. Only the members the callers use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending, Descending }

    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }

    public enum CollectionChangeAction { Add, Remove, Refresh }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(CollectionChangeAction action, int controllerRow)
        {
            Action = action;
            ControllerRow = controllerRow;
        }

        public CollectionChangeAction Action { get; private set; }
        public int ControllerRow { get; private set; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

namespace DevExpress.XtraGrid
{
    public class ViewCollection : List<BaseView>
    {
    }

    public class RepositoryItemCollection : List<RepositoryItem>
    {
    }

    public class GridControl : UserControl, ISupportInitialize
    {
        private readonly DataGridView grid;
        private readonly ViewCollection viewCollection = new ViewCollection();
        private readonly RepositoryItemCollection repositoryItems = new RepositoryItemCollection();
        private object dataSource;
        private BaseView mainView;
        private int updateCount;
        private bool initializing;

        public GridControl()
        {
            // OptionsView.ShowIndicator is ignored because row headers are always hidden. A
            // DevExpress GridView shows its row indicator by default.
            grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AutoGenerateColumns = false,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                RowHeadersVisible = false
            };
            Controls.Add(grid);
            grid.CurrentCellChanged += delegate
            {
                GridView view = mainView as GridView;
                if (view != null && grid.CurrentCell != null)
                    view.SetFocusedRow(grid.CurrentCell.RowIndex, grid.CurrentCell.ColumnIndex);
            };
            grid.CellBeginEdit += delegate(object sender, DataGridViewCellCancelEventArgs e)
            {
                GridView view = mainView as GridView;
                if (view != null)
                    e.Cancel = view.RaiseShowingEditor();
            };
            grid.CellFormatting += delegate(object sender, DataGridViewCellFormattingEventArgs e)
            {
                GridView view = mainView as GridView;
                GridColumn column = e.ColumnIndex >= 0 ? grid.Columns[e.ColumnIndex].Tag as GridColumn : null;
                if (view == null || column == null || e.RowIndex < 0)
                    return;
                if (column.UnboundType != DevExpress.Data.UnboundColumnType.Bound)
                {
                    e.Value = view.GetUnboundValue(e.RowIndex, column);
                    e.FormattingApplied = !(e.Value is System.Drawing.Image);
                }
                else
                {
                    string text = view.FormatCellValue(column, e.Value);
                    if (text != null && !(grid.Columns[e.ColumnIndex] is DataGridViewImageColumn))
                    {
                        e.Value = text;
                        e.FormattingApplied = true;
                    }
                }
            };
            grid.SelectionChanged += delegate
            {
                GridView view = mainView as GridView;
                if (view != null)
                    view.RaiseSelectionChanged();
            };
            grid.CellMouseMove += delegate(object sender, DataGridViewCellMouseEventArgs e)
            {
                if (ToolTipController != null)
                    ToolTipController.ShowHint(ToolTipController.GetInfo(this, PointToClient(Control.MousePosition)));
            };
            grid.MouseMove += delegate(object sender, MouseEventArgs e) { if (mainView != null) mainView.RaiseMouseMove(e); };
            grid.MouseUp += delegate(object sender, MouseEventArgs e) { if (mainView != null) mainView.RaiseMouseUp(e); };
            grid.DoubleClick += delegate(object sender, EventArgs e) { if (mainView != null) mainView.RaiseDoubleClick(e); };
            grid.KeyDown += delegate(object sender, KeyEventArgs e) { OnKeyDown(e); };
        }

        public DefaultBoolean AllowRestoreSelectionAndFocusedRow { get; set; }
        public bool ServerMode { get; set; }
        public bool ShowOnlyPredefinedDetails { get; set; }
        public object MenuManager { get; set; }

        /// <summary>Asked for the tip of the cell under the mouse when the mouse rests on the grid.</summary>
        public ToolTipController ToolTipController { get; set; }

        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                if (updateCount == 0 && !initializing)
                    BindDataSource();
            }
        }

        public BaseView MainView
        {
            get { return mainView; }
            set
            {
                mainView = value;
                if (mainView != null)
                    mainView.GridControl = this;
            }
        }

        public ViewCollection ViewCollection
        {
            get { return viewCollection; }
        }

        public RepositoryItemCollection RepositoryItems
        {
            get { return repositoryItems; }
        }

        internal IList List
        {
            get
            {
                IList list = dataSource as IList;
                if (list != null) return list;
                IListSource source = dataSource as IListSource;
                return source != null ? source.GetList() : null;
            }
        }

        internal DataGridView Grid
        {
            get { return grid; }
        }

        public void BeginUpdate()
        {
            updateCount++;
        }

        public void EndUpdate()
        {
            if (updateCount > 0 && --updateCount == 0)
                RefreshDataSource();
        }

        public void RefreshDataSource()
        {
            bindPending = false;
            GridView view = mainView as GridView;
            // Each refresh rebuilds every column from the view and binds the data source again,
            // and then focus is set again. In DevExpress, RefreshDataSource reloads the data and
            // keeps the columns.
            grid.Columns.Clear();
            if (view != null)
            {
                List<GridColumn> columns = new List<GridColumn>(view.Columns);
                columns.Sort(delegate(GridColumn a, GridColumn b) { return a.VisibleIndex.CompareTo(b.VisibleIndex); });
                foreach (GridColumn column in columns)
                {
                    if (!column.Visible)
                        continue;
                    DataGridViewColumn gridColumn = column.ColumnEdit is RepositoryItemCheckEdit
                        ? (DataGridViewColumn)new DataGridViewCheckBoxColumn()
                        : column.ColumnEdit is RepositoryItemPictureEdit
                        ? new DataGridViewImageColumn { ImageLayout = DataGridViewImageCellLayout.Zoom }
                        : new DataGridViewTextBoxColumn();
                    gridColumn.Name = column.Name;
                    gridColumn.HeaderText = column.Caption;
                    gridColumn.DataPropertyName = column.FieldName;
                    // Only OptionsColumn.AllowEdit makes a column read-only here.
                    // OptionsBehavior.Editable is not read, though in DevExpress setting it to
                    // false makes the whole view read-only.
                    gridColumn.ReadOnly = !column.OptionsColumn.AllowEdit;
                    if (column.Width > 0) gridColumn.Width = column.Width;
                    gridColumn.Tag = column;
                    grid.Columns.Add(gridColumn);
                }
            }
            if (view != null)
            {
                grid.MultiSelect = view.OptionsSelection.MultiSelect;
                if (view.RowHeight > 0)
                    grid.RowTemplate.Height = view.RowHeight;
            }
            grid.DataSource = null;
            grid.DataSource = List;
            if (view != null)
                view.SetFocusedRow(grid.CurrentCell != null ? grid.CurrentCell.RowIndex : (List != null && List.Count > 0 ? 0 : -1), -1);
        }

        /// <summary>While the designer sets the grid up, the data source is bound only at EndInit (with its view and columns).</summary>
        public void BeginInit()
        {
            initializing = true;
        }

        public void EndInit()
        {
            initializing = false;
            if (updateCount == 0)
                BindDataSource();
        }

        /// <summary>
        /// Shows the data source's rows; in server mode the rows are fetched once the grid's owner has finished
        /// setting up (after the current message), as a server-mode grid fetches them when it is first shown.
        /// </summary>
        private void BindDataSource()
        {
            if (!ServerMode)
            {
                RefreshDataSource();
                return;
            }
            bindPending = true;
            if (IsHandleCreated)
                BeginInvoke((MethodInvoker)BindPending);
        }

        private bool bindPending;

        private void BindPending()
        {
            if (bindPending)
            {
                bindPending = false;
                RefreshDataSource();
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (bindPending)
                BeginInvoke((MethodInvoker)BindPending);
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public OptionsColumn()
        {
            AllowEdit = true;
            AllowSort = DefaultBoolean.Default;
        }

        public bool AllowEdit { get; set; }
        public DefaultBoolean AllowSort { get; set; }
        public bool AllowFocus { get; set; } = true;
        public DefaultBoolean AllowGroup { get; set; }
        public bool AllowIncrementalSearch { get; set; } = true;
        public bool AllowShowHide { get; set; } = true;
        public bool AllowSize { get; set; } = true;
        public bool ShowCaption { get; set; } = true;
        public bool ShowInCustomizationForm { get; set; } = true;
        public bool TabStop { get; set; } = true;
    }

    public enum FilterPopupMode { Default, List, CheckedList, Date, DateSmart }

    public class OptionsColumnFilter
    {
        public bool AllowAutoFilter { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
        public FilterPopupMode FilterPopupMode { get; set; }
    }

    public class GridColumn : Component
    {
        private readonly OptionsColumn optionsColumn = new OptionsColumn();
        private readonly AppearanceObject appearanceCell = new AppearanceObject();

        public GridColumn()
        {
            // New columns start visible in this stub, and Visible is independent of VisibleIndex.
            // In DevExpress a new column is hidden, its VisibleIndex is -1, and setting either
            // property updates the other.
            Visible = true;
        }

        public string Name { get; set; }
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; }
        public int Width { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        public string CustomizationCaption { get; set; }
        public int MinWidth { get; set; }
        public int ImageIndex { get; set; } = -1;
        public System.Drawing.StringAlignment ImageAlignment { get; set; }
        public DevExpress.Data.UnboundColumnType UnboundType { get; set; }

        private readonly FormatInfo displayFormat = new FormatInfo();
        private readonly OptionsColumnFilter optionsFilter = new OptionsColumnFilter();
        public FormatInfo DisplayFormat { get { return displayFormat; } }
        public OptionsColumnFilter OptionsFilter { get { return optionsFilter; } }

        public override string ToString()
        {
            return Caption ?? Name ?? FieldName;
        }

        public OptionsColumn OptionsColumn
        {
            get { return optionsColumn; }
        }

        public AppearanceObject AppearanceCell
        {
            get { return appearanceCell; }
        }
    }

    public class GridColumnCollection : List<GridColumn>
    {
    }

    public class GridColumnSortInfo
    {
        public GridColumnSortInfo(GridColumn column, DevExpress.Data.ColumnSortOrder sortOrder)
        {
            Column = column;
            SortOrder = sortOrder;
        }

        public GridColumn Column { get; private set; }
        public DevExpress.Data.ColumnSortOrder SortOrder { get; private set; }
    }

    public class GridColumnSortInfoCollection : List<GridColumnSortInfo>
    {
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public class GridHitInfo
    {
        public GridHitInfo()
        {
            RowHandle = -1;
        }

        public int RowHandle { get; set; }
        public GridColumn Column { get; set; }
        public bool InRowCell { get; set; }

        public bool IsValid
        {
            get { return true; }
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ScrollVisibility { Never, Always, Auto }

    public class CustomColumnDataEventArgs : EventArgs
    {
        public CustomColumnDataEventArgs(GridColumn column, int rowHandle, bool isGetData)
        {
            Column = column;
            RowHandle = rowHandle;
            IsGetData = isGetData;
        }

        public GridColumn Column { get; private set; }
        public int RowHandle { get; private set; }
        public int ListSourceRowIndex { get { return RowHandle; } }
        public bool IsGetData { get; private set; }
        public bool IsSetData { get { return !IsGetData; } }
        public object Value { get; set; }
    }

    public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle)
        {
            PrevFocusedRowHandle = prevFocusedRowHandle;
            FocusedRowHandle = focusedRowHandle;
        }

        public int PrevFocusedRowHandle { get; private set; }
        public int FocusedRowHandle { get; private set; }
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public abstract class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; }

        public GridControl GridControl { get; set; }

        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseUp;
        public event EventHandler DoubleClick;

        internal void RaiseMouseMove(MouseEventArgs e) { if (MouseMove != null) MouseMove(this, e); }
        internal void RaiseMouseUp(MouseEventArgs e) { if (MouseUp != null) MouseUp(this, e); }
        internal void RaiseDoubleClick(EventArgs e) { if (DoubleClick != null) DoubleClick(this, e); }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class CustomRowCellEditEventArgs : EventArgs
    {
        public CustomRowCellEditEventArgs(int rowHandle, GridColumn column, RepositoryItem repositoryItem)
        {
            RowHandle = rowHandle;
            Column = column;
            RepositoryItem = repositoryItem;
        }

        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
        public RepositoryItem RepositoryItem { get; set; }
    }

    public delegate void CustomRowCellEditEventHandler(object sender, CustomRowCellEditEventArgs e);

    public class OptionsBehavior
    {
        public DefaultBoolean AllowAddRows { get; set; }
        public DefaultBoolean AllowDeleteRows { get; set; }
        public bool ImmediateUpdateRowPosition { get; set; }
        public bool KeepFocusedRowOnUpdate { get; set; }
        public bool Editable { get; set; } = true;
    }

    public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }

    public class OptionsDetail
    {
        public bool EnableMasterViewMode { get; set; }
    }

    public class OptionsFilter
    {
        public bool AllowColumnMRUFilterList { get; set; }
        public bool AllowFilterEditor { get; set; }
        public bool AllowMRUFilterList { get; set; }
    }

    public class OptionsCustomization
    {
        public bool AllowColumnMoving { get; set; }
        public bool AllowFilter { get; set; }
        public bool AllowGroup { get; set; }
        public bool AllowQuickHideColumns { get; set; }
        public bool AllowSort { get; set; }
    }

    public class OptionsMenu
    {
        public bool EnableColumnMenu { get; set; }
        public bool EnableFooterMenu { get; set; }
        public bool EnableGroupPanelMenu { get; set; }
        public bool ShowDateTimeGroupIntervalItems { get; set; }
        public bool ShowGroupSortSummaryItems { get; set; }
    }

    public class OptionsSelection
    {
        public bool EnableAppearanceFocusedRow { get; set; }
        public bool EnableAppearanceFocusedCell { get; set; }
        public bool MultiSelect { get; set; }
    }

    public class OptionsView
    {
        public bool ShowGroupPanel { get; set; }
        public bool ColumnAutoWidth { get; set; }
        public bool EnableAppearanceEvenRow { get; set; }
        public bool ShowBands { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
    }

    public class GridView : BaseView
    {
        private readonly GridColumnCollection columns = new GridColumnCollection();
        private readonly GridColumnSortInfoCollection sortInfo = new GridColumnSortInfoCollection();
        private readonly OptionsBehavior optionsBehavior = new OptionsBehavior();
        private readonly OptionsCustomization optionsCustomization = new OptionsCustomization();
        private readonly OptionsMenu optionsMenu = new OptionsMenu();
        private readonly OptionsSelection optionsSelection = new OptionsSelection();
        private readonly OptionsView optionsView = new OptionsView();
        private int focusedRowHandle = -1;

        private readonly OptionsDetail optionsDetail = new OptionsDetail();
        private readonly OptionsFilter optionsFilter = new OptionsFilter();
        private int viewUpdateCount;

        public OptionsDetail OptionsDetail { get { return optionsDetail; } }
        public OptionsFilter OptionsFilter { get { return optionsFilter; } }
        public DrawFocusRectStyle FocusRectStyle { get; set; }
        public object Images { get; set; }
        public int RowHeight { get; set; }

        public event DevExpress.Data.SelectionChangedEventHandler SelectionChanged;
        public event CustomColumnDataEventHandler CustomUnboundColumnData;

        /// <summary>The number of rows in the data source.</summary>
        public int RowCount
        {
            get
            {
                IList list = GridControl == null ? null : GridControl.List;
                return list == null ? 0 : list.Count;
            }
        }

        /// <summary>The cell under a point of the grid control.</summary>
        public GridHitInfo CalcHitInfo(System.Drawing.Point point)
        {
            GridHitInfo info = new GridHitInfo();
            if (GridControl == null)
                return info;
            DataGridView.HitTestInfo hit = GridControl.Grid.HitTest(point.X, point.Y);
            if (hit.Type == DataGridViewHitTestType.Cell)
            {
                info.RowHandle = hit.RowIndex;
                info.Column = GridControl.Grid.Columns[hit.ColumnIndex].Tag as GridColumn;
                info.InRowCell = info.Column != null;
            }
            return info;
        }

        /// <summary>The cell's text as the grid shows it.</summary>
        public string GetRowCellDisplayText(int rowHandle, GridColumn column)
        {
            object row = GetRow(rowHandle);
            if (row == null || column == null)
                return string.Empty;
            object value;
            if (column.UnboundType != DevExpress.Data.UnboundColumnType.Bound)
                value = GetUnboundValue(rowHandle, column);
            else
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(row)[column.FieldName];
                value = property == null ? null : property.GetValue(row);
            }
            return FormatCellValue(column, value) ?? (value == null ? string.Empty : value.ToString());
        }

        /// <summary>The text of a value by the column's editor or display format (null: no format).</summary>
        internal string FormatCellValue(GridColumn column, object value)
        {
            RepositoryItemImageComboBox imageCombo = column.ColumnEdit as RepositoryItemImageComboBox;
            if (imageCombo != null)
                return imageCombo.GetDisplayText(value);
            IFormattable formattable = value as IFormattable;
            // The format string is applied whatever DisplayFormat.FormatType holds. DevExpress
            // applies a column's DisplayFormat only when its FormatType is not None.
            if (formattable != null && !string.IsNullOrEmpty(column.DisplayFormat.FormatString))
            {
                string format = column.DisplayFormat.FormatString;
                return format.Contains("{") ? string.Format(format, value) : formattable.ToString(format, null);
            }
            return null;
        }

        internal object GetUnboundValue(int rowHandle, GridColumn column)
        {
            CustomColumnDataEventArgs e = new CustomColumnDataEventArgs(column, rowHandle, true);
            if (CustomUnboundColumnData != null)
                CustomUnboundColumnData(this, e);
            return e.Value;
        }

        public int[] GetSelectedRows()
        {
            List<int> rows = new List<int>();
            if (GridControl != null)
                foreach (DataGridViewRow row in GridControl.Grid.SelectedRows)
                    rows.Add(row.Index);
            if (rows.Count == 0 && focusedRowHandle >= 0 && focusedRowHandle < RowCount)
                rows.Add(focusedRowHandle);
            rows.Sort();
            return rows.ToArray();
        }

        public void SelectRow(int rowHandle)
        {
            if (GridControl != null && rowHandle >= 0 && rowHandle < GridControl.Grid.Rows.Count)
                GridControl.Grid.Rows[rowHandle].Selected = true;
        }

        public void ClearSelection()
        {
            if (GridControl != null)
                GridControl.Grid.ClearSelection();
        }

        public void MoveBy(int delta)
        {
            int count = RowCount;
            if (count > 0)
                FocusedRowHandle = Math.Max(0, Math.Min(count - 1, focusedRowHandle + delta));
        }

        public void MoveFirst() { if (RowCount > 0) FocusedRowHandle = 0; }
        public void MoveLast() { if (RowCount > 0) FocusedRowHandle = RowCount - 1; }
        public void MoveNext() { MoveBy(1); }
        public void MovePrev() { MoveBy(-1); }

        public void BeginUpdate()
        {
            viewUpdateCount++;
        }

        public void EndUpdate()
        {
            if (viewUpdateCount > 0 && --viewUpdateCount == 0 && GridControl != null)
                GridControl.RefreshDataSource();
        }

        internal void RaiseSelectionChanged()
        {
            // The event always reports Refresh with row -1. DevExpress reports Add or Remove with
            // the row handle when one row's selection changes.
            if (SelectionChanged != null)
                SelectionChanged(this, new DevExpress.Data.SelectionChangedEventArgs(DevExpress.Data.CollectionChangeAction.Refresh, -1));
        }

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event CancelEventHandler ShowingEditor;
        public event CustomRowCellEditEventHandler CustomRowCellEdit;

        public GridColumnCollection Columns { get { return columns; } }
        /// <summary>
        /// Entries added here are never applied, so rows always show in list order, unlike
        /// DevExpress, which sorts the view by them.
        /// </summary>
        public GridColumnSortInfoCollection SortInfo { get { return sortInfo; } }
        public OptionsBehavior OptionsBehavior { get { return optionsBehavior; } }
        public OptionsCustomization OptionsCustomization { get { return optionsCustomization; } }
        public OptionsMenu OptionsMenu { get { return optionsMenu; } }
        public OptionsSelection OptionsSelection { get { return optionsSelection; } }
        public OptionsView OptionsView { get { return optionsView; } }

        public GridColumn FocusedColumn { get; set; }

        public int FocusedRowHandle
        {
            get { return focusedRowHandle; }
            set
            {
                SetFocusedRow(value, -1);
                if (GridControl != null && value >= 0 && value < GridControl.Grid.Rows.Count && GridControl.Grid.Columns.Count > 0)
                    GridControl.Grid.CurrentCell = GridControl.Grid.Rows[value].Cells[0];
            }
        }

        public int SelectedRowsCount
        {
            // The count is 1 or 0, depending only on whether a row has focus, even with
            // MultiSelect on. In DevExpress it is the number of selected rows.
            get { return focusedRowHandle >= 0 ? 1 : 0; }
        }

        public object GetRow(int rowHandle)
        {
            IList list = GridControl == null ? null : GridControl.List;
            return list != null && rowHandle >= 0 && rowHandle < list.Count ? list[rowHandle] : null;
        }

        /// <summary>The row handle of a data-source row: the rows show in list order, so it is the list index.</summary>
        public int GetRowHandle(int dataSourceIndex) { return dataSourceIndex; }

        /// <summary>Reloads the rows from the data source (a plain list tells the grid of no change) and repaints.</summary>
        public void RefreshData()
        {
            if (GridControl == null)
                return;
            DataGridView grid = GridControl.Grid;
            if (grid.DataSource != null && grid.BindingContext != null)
                ((CurrencyManager)grid.BindingContext[grid.DataSource]).Refresh();
            grid.Refresh();
        }

        internal void SetFocusedRow(int rowHandle, int columnIndex)
        {
            if (columnIndex >= 0 && GridControl != null && columnIndex < GridControl.Grid.Columns.Count)
                FocusedColumn = GridControl.Grid.Columns[columnIndex].Tag as GridColumn;

            if (rowHandle == focusedRowHandle)
                return;
            int previous = focusedRowHandle;
            focusedRowHandle = rowHandle;
            if (FocusedRowChanged != null)
                FocusedRowChanged(this, new FocusedRowChangedEventArgs(previous, rowHandle));
            // CustomRowCellEdit is raised only when the focused row changes, and only for the
            // focused column. Its RepositoryItem result is not used. DevExpress raises it for each
            // cell it shows or edits and uses the editor the handler assigns.
            if (CustomRowCellEdit != null && FocusedColumn != null)
                CustomRowCellEdit(this, new CustomRowCellEditEventArgs(rowHandle, FocusedColumn, FocusedColumn.ColumnEdit));
        }

        internal bool RaiseShowingEditor()
        {
            CancelEventArgs e = new CancelEventArgs();
            if (ShowingEditor != null)
                ShowingEditor(this, e);
            return e.Cancel;
        }
    }
}
