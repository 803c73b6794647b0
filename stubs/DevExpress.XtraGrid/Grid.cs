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

namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending, Descending }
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

        public GridControl()
        {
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
        }

        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                if (updateCount == 0)
                    RefreshDataSource();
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
            GridView view = mainView as GridView;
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
                        : new DataGridViewTextBoxColumn();
                    gridColumn.Name = column.Name;
                    gridColumn.HeaderText = column.Caption;
                    gridColumn.DataPropertyName = column.FieldName;
                    gridColumn.ReadOnly = !column.OptionsColumn.AllowEdit;
                    if (column.Width > 0) gridColumn.Width = column.Width;
                    gridColumn.Tag = column;
                    grid.Columns.Add(gridColumn);
                }
            }
            grid.DataSource = null;
            grid.DataSource = List;
            if (view != null)
                view.SetFocusedRow(grid.CurrentCell != null ? grid.CurrentCell.RowIndex : (List != null && List.Count > 0 ? 0 : -1), -1);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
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
    }

    public class GridColumn : Component
    {
        private readonly OptionsColumn optionsColumn = new OptionsColumn();
        private readonly AppearanceObject appearanceCell = new AppearanceObject();

        public GridColumn()
        {
            Visible = true;
        }

        public string Name { get; set; }
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; }
        public int Width { get; set; }
        public RepositoryItem ColumnEdit { get; set; }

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

namespace DevExpress.XtraGrid.Views.Base
{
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
    }

    public class OptionsSelection
    {
        public bool EnableAppearanceFocusedRow { get; set; }
    }

    public class OptionsView
    {
        public bool ShowGroupPanel { get; set; }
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

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event CancelEventHandler ShowingEditor;
        public event CustomRowCellEditEventHandler CustomRowCellEdit;

        public GridColumnCollection Columns { get { return columns; } }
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
            get { return focusedRowHandle >= 0 ? 1 : 0; }
        }

        public object GetRow(int rowHandle)
        {
            IList list = GridControl == null ? null : GridControl.List;
            return list != null && rowHandle >= 0 && rowHandle < list.Count ? list[rowHandle] : null;
        }

        public void RefreshData()
        {
            if (GridControl != null)
                GridControl.Grid.Refresh();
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
