// Stands in for DevExpress XtraGrid's banded grid view (AdvBandedGridView: bands of columns shown as one
// row of grid columns) and layout view (LayoutView: cards of fields; the grid control shows one row per
// card). The view settings are plain properties. Only the members the callers use.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraLayout;

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    public class BandedGridColumn : GridColumn
    {
        public bool AutoFillDown { get; set; }
        public int RowIndex { get; set; }
    }

    public class OptionsBand
    {
        public bool AllowSize { get; set; } = true;
        public bool FixedWidth { get; set; }
    }

    public class GridBandColumnCollection : List<BandedGridColumn>
    {
    }

    public class GridBand
    {
        private readonly GridBandColumnCollection columns = new GridBandColumnCollection();
        private readonly OptionsBand optionsBand = new OptionsBand();

        public string Name { get; set; }
        public string Caption { get; set; }
        public int Width { get; set; }
        public int MinWidth { get; set; }
        public GridBandColumnCollection Columns { get { return columns; } }
        public OptionsBand OptionsBand { get { return optionsBand; } }
    }

    public class GridBandCollection : List<GridBand>
    {
    }

    /// <summary>A grid view whose columns are grouped in bands; the grid shows the columns band by band.</summary>
    public class AdvBandedGridView : GridView
    {
        private readonly GridBandCollection bands = new GridBandCollection();

        public GridBandCollection Bands { get { return bands; } }
    }
}

namespace DevExpress.XtraGrid.Views.Layout
{
    public enum LayoutViewMode { SingleRecord, Row, Column, MultiRow, MultiColumn, Carousel }

    public enum CardsAlignment { Near, Center, Far }

    public enum FocusRectStyle { None, CardFocus, FieldFocus }

    public enum LayoutCardArrangeRule { ShowWholeCards, AllowPartialCards, AllowPartialCardFill }

    public enum LayoutItemDifferenceType { Visibility, Size, Location }

    public class LayoutViewField : LayoutControlItem
    {
        public LayoutViewColumn Column { get; internal set; }
        public int EditorPreferredWidth { get; set; }
        public int ImageToTextDistance { get; set; }
        public ContentAlignment ImageAlignment { get; set; }
    }

    public class LayoutViewCard : LayoutControlGroup
    {
    }

    public class LayoutViewOptionsBehavior
    {
        public bool AllowExpandCollapse { get; set; } = true;
        public bool AllowPanCards { get; set; } = true;
        public bool AllowRuntimeCustomization { get; set; } = true;
        public bool Editable { get; set; } = true;
        public ScrollVisibility ScrollVisibility { get; set; }
    }

    public class LayoutViewOptionsCarouselMode
    {
        public float BottomCardScale { get; set; }
        public int CardCount { get; set; }
        public InterpolationMode InterpolationMode { get; set; }
    }

    public class LayoutViewOptionsCustomization
    {
        public bool AllowFilter { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool ShowResetShrinkButtons { get; set; } = true;
    }

    public class LayoutViewOptionsFilter
    {
        public bool AllowFilterEditor { get; set; } = true;
    }

    public class LayoutViewOptionsHeaderPanel
    {
        public bool ShowColumnModeButton { get; set; }
        public bool ShowCustomizeButton { get; set; }
        public bool ShowMultiRowModeButton { get; set; }
        public bool ShowPanButton { get; set; }
        public bool ShowRowModeButton { get; set; }
        public bool ShowSingleModeButton { get; set; }
    }

    public class LayoutViewOptionsItemText
    {
        public int TextToControlDistance { get; set; }
    }

    public class LayoutViewOptionsView
    {
        public bool AllowHotTrackFields { get; set; }
        public LayoutCardArrangeRule CardArrangeRule { get; set; }
        public CardsAlignment CardsAlignment { get; set; }
        public ContentAlignment ContentAlignment { get; set; }
        public FocusRectStyle FocusRectStyle { get; set; }
        public int PartialCardWrapThreshold { get; set; }
        public bool ShowCardBorderIfCaptionHidden { get; set; }
        public bool ShowCardExpandButton { get; set; }
        public bool ShowCardLines { get; set; }
        public bool ShowHeaderPanel { get; set; }
        public LayoutViewMode ViewMode { get; set; }
    }

    /// <summary>The layout view's columns; each also stands in the grid view's column list.</summary>
    public class LayoutViewColumnCollection : IEnumerable<LayoutViewColumn>
    {
        private readonly LayoutView view;
        private readonly List<LayoutViewColumn> columns = new List<LayoutViewColumn>();

        internal LayoutViewColumnCollection(LayoutView view)
        {
            this.view = view;
        }

        public int Count { get { return columns.Count; } }
        public LayoutViewColumn this[int index] { get { return columns[index]; } }

        /// <summary>Adds a new column with its own field on the template card.</summary>
        public LayoutViewColumn Add()
        {
            LayoutViewColumn column = new LayoutViewColumn { LayoutViewField = new LayoutViewField() };
            if (view.TemplateCard != null)
                view.TemplateCard.Items.Add(column.LayoutViewField);
            Add(column);
            return column;
        }

        public void Add(LayoutViewColumn column)
        {
            columns.Add(column);
            view.AddGridColumn(column);
        }

        public void AddRange(LayoutViewColumn[] range)
        {
            foreach (LayoutViewColumn column in range)
                Add(column);
        }

        public LayoutViewColumn ColumnByFieldName(string fieldName)
        {
            return columns.Find(delegate(LayoutViewColumn c) { return c.FieldName == fieldName; });
        }

        public IEnumerator<LayoutViewColumn> GetEnumerator() { return columns.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return columns.GetEnumerator(); }
    }

    /// <summary>A view of cards; the grid control shows one row per card with the card's fields.</summary>
    public class LayoutView : GridView
    {
        private readonly LayoutViewColumnCollection columns;
        private readonly List<BaseLayoutItem> hiddenItems = new List<BaseLayoutItem>();
        private readonly LayoutViewOptionsBehavior optionsBehavior = new LayoutViewOptionsBehavior();
        private readonly LayoutViewOptionsCarouselMode optionsCarouselMode = new LayoutViewOptionsCarouselMode();
        private readonly LayoutViewOptionsCustomization optionsCustomization = new LayoutViewOptionsCustomization();
        private readonly LayoutViewOptionsFilter optionsFilter = new LayoutViewOptionsFilter();
        private readonly LayoutViewOptionsHeaderPanel optionsHeaderPanel = new LayoutViewOptionsHeaderPanel();
        private readonly LayoutViewOptionsItemText optionsItemText = new LayoutViewOptionsItemText();
        private readonly LayoutViewOptionsView optionsView = new LayoutViewOptionsView();
        private int visibleRecordIndex;

        public event Events.LayoutViewCustomCardLayoutEventHandler CustomCardLayout;
        public event Events.LayoutViewVisibleRecordIndexChangedEventHandler VisibleRecordIndexChanged;

        public LayoutView()
        {
            columns = new LayoutViewColumnCollection(this);
            FocusedRowChanged += delegate(object sender, FocusedRowChangedEventArgs e)
            {
                if (e.FocusedRowHandle >= 0)
                    VisibleRecordIndex = e.FocusedRowHandle;
            };
        }

        public new LayoutViewColumnCollection Columns { get { return columns; } }
        public List<BaseLayoutItem> HiddenItems { get { return hiddenItems; } }
        public new LayoutViewOptionsBehavior OptionsBehavior { get { return optionsBehavior; } }
        public LayoutViewOptionsCarouselMode OptionsCarouselMode { get { return optionsCarouselMode; } }
        public new LayoutViewOptionsCustomization OptionsCustomization { get { return optionsCustomization; } }
        public new LayoutViewOptionsFilter OptionsFilter { get { return optionsFilter; } }
        public LayoutViewOptionsHeaderPanel OptionsHeaderPanel { get { return optionsHeaderPanel; } }
        public LayoutViewOptionsItemText OptionsItemText { get { return optionsItemText; } }
        public new LayoutViewOptionsView OptionsView { get { return optionsView; } }

        public LayoutViewCard TemplateCard { get; set; }
        public bool ActiveFilterEnabled { get; set; }
        public DevExpress.XtraEditors.Controls.BorderStyles BorderStyle { get; set; }
        public string CardCaptionFormat { get; set; }
        public int CardHorzInterval { get; set; }
        public int CardVertInterval { get; set; }
        public Size CardMinSize { get; set; }
        public int DetailHeight { get; set; }

        /// <summary>The number of cards (rows of the data source).</summary>
        public int RecordCount { get { return RowCount; } }

        /// <summary>The index of the first card shown.</summary>
        public int VisibleRecordIndex
        {
            get { return visibleRecordIndex; }
            set
            {
                if (value == visibleRecordIndex)
                    return;
                int previous = visibleRecordIndex;
                visibleRecordIndex = value;
                if (GridControl != null && value >= 0 && value < GridControl.Grid.Rows.Count)
                    GridControl.Grid.FirstDisplayedScrollingRowIndex = value;
                if (VisibleRecordIndexChanged != null)
                    VisibleRecordIndexChanged(this, new Events.LayoutViewVisibleRecordIndexChangedEventArgs(value, previous));
            }
        }

        internal void AddGridColumn(LayoutViewColumn column)
        {
            base.Columns.Add(column);
        }

        /// <summary>The field of the card cell under a point of the grid control.</summary>
        public new ViewInfo.LayoutViewHitInfo CalcHitInfo(Point point)
        {
            DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo gridHit = base.CalcHitInfo(point);
            ViewInfo.LayoutViewHitInfo info = new ViewInfo.LayoutViewHitInfo { RowHandle = gridHit.RowHandle };
            LayoutViewColumn column = gridHit.Column as LayoutViewColumn;
            // A field is reported only when the point falls in a row cell of a layout column,
            // because the hit is taken from the grid's cell under the point; the DevExpress
            // LayoutView instead tests the point against the fields and cards it draws.
            if (gridHit.InRowCell && column != null)
            {
                info.Column = column;
                info.HitField = column.LayoutViewField;
                info.InField = info.HitField != null;
            }
            return info;
        }

        /// <summary>The cards shown: those from the first visible one to the last row on screen.</summary>
        public ViewInfo.LayoutViewInfo GetViewInfo()
        {
            ViewInfo.LayoutViewInfo info = new ViewInfo.LayoutViewInfo();
            if (GridControl != null)
            {
                // Here the visible cards are the row handles of the grid rows on screen, starting
                // at VisibleRecordIndex and counting at least one even when no row fits, rather
                // than the cards the DevExpress LayoutView arranges and draws itself.
                int shown = Math.Max(1, GridControl.Grid.DisplayedRowCount(false));
                for (int row = visibleRecordIndex; row < RowCount && row < visibleRecordIndex + shown; row++)
                    info.VisibleCards.Add(row);
            }
            return info;
        }

        /// <summary>Asks the CustomCardLayout handlers which template items this card shows differently.</summary>
        public Events.LayoutViewCardDifferences GetCardDifferences(int rowHandle)
        {
            Events.LayoutViewCustomCardLayoutEventArgs e = new Events.LayoutViewCustomCardLayoutEventArgs(rowHandle);
            if (CustomCardLayout != null)
                CustomCardLayout(this, e);
            return e.CardDifferences;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Layout.ViewInfo
{
    public class LayoutViewHitInfo
    {
        public int RowHandle { get; set; }
        public LayoutViewColumn Column { get; set; }
        public LayoutViewField HitField { get; set; }
        public bool InField { get; set; }

        public bool IsValid
        {
            get { return true; }
        }
    }

    public class LayoutViewInfo
    {
        private readonly List<int> visibleCards = new List<int>();
        public List<int> VisibleCards { get { return visibleCards; } }
    }
}

namespace DevExpress.XtraGrid.Views.Layout.Events
{
    public class LayoutViewCardDifferences
    {
        private readonly Dictionary<string, Dictionary<LayoutItemDifferenceType, object>> items =
            new Dictionary<string, Dictionary<LayoutItemDifferenceType, object>>();

        public void AddItemDifference(string itemName, LayoutItemDifferenceType type, object value)
        {
            if (!items.ContainsKey(itemName))
                items[itemName] = new Dictionary<LayoutItemDifferenceType, object>();
            items[itemName][type] = value;
        }

        /// <summary>The card's value for an item, or null when it shows as on the template card.</summary>
        public object GetItemDifference(string itemName, LayoutItemDifferenceType type)
        {
            Dictionary<LayoutItemDifferenceType, object> item;
            object value;
            return items.TryGetValue(itemName, out item) && item.TryGetValue(type, out value) ? value : null;
        }
    }

    public class LayoutViewCustomCardLayoutEventArgs : EventArgs
    {
        private readonly LayoutViewCardDifferences cardDifferences = new LayoutViewCardDifferences();

        public LayoutViewCustomCardLayoutEventArgs(int rowHandle)
        {
            RowHandle = rowHandle;
        }

        public int RowHandle { get; private set; }
        public LayoutViewCardDifferences CardDifferences { get { return cardDifferences; } }
    }

    public delegate void LayoutViewCustomCardLayoutEventHandler(object sender, LayoutViewCustomCardLayoutEventArgs e);

    public class LayoutViewVisibleRecordIndexChangedEventArgs : EventArgs
    {
        public LayoutViewVisibleRecordIndexChangedEventArgs(int visibleRecordIndex, int prevVisibleRecordIndex)
        {
            VisibleRecordIndex = visibleRecordIndex;
            PrevVisibleRecordIndex = prevVisibleRecordIndex;
        }

        public int VisibleRecordIndex { get; private set; }
        public int PrevVisibleRecordIndex { get; private set; }
    }

    public delegate void LayoutViewVisibleRecordIndexChangedEventHandler(object sender, LayoutViewVisibleRecordIndexChangedEventArgs e);
}

namespace DevExpress.XtraGrid.Columns
{
    public class LayoutViewColumn : GridColumn
    {
        private LayoutViewField layoutViewField;

        public LayoutViewField LayoutViewField
        {
            get { return layoutViewField; }
            set
            {
                layoutViewField = value;
                if (value != null)
                    value.Column = this;
            }
        }
    }
}

namespace DevExpress.XtraGrid.Repository
{
    /// <summary>The namespace of grid-only repository items (imported by the callers).</summary>
    internal static class RepositoryNamespace
    {
    }
}
