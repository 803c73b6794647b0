/*
 * Defines an abstract grid layout element whose nested Asset entries each wrap one replaceable
 * fragment, placed at a row and column and spanning rows and columns given by its CellFormat.
 * Every cell lookup, in HTML compilation, designer rendering and automatic placement, scans Assets
 * in list order and asks each asset's GetApplicability, so the first asset covering a cell either
 * owns it or hides it as overflow. Compile and Render both call EnsureLayout first and stop or
 * fall back when the grid has no width or no height. Both push the layout's three styles before
 * writing and pop them afterwards. Property setters move change-event subscriptions from the old
 * object to the new one and call FireChanged, so edits to assets, formats or styles surface as
 * changes of the layout itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using ComponentModel = System.ComponentModel;
using Design = System.Drawing.Design;

using Melmeto.Common;
using Melmeto.Common.Collections;
using Melmeto.Data.Converters;
using Melmeto.Data.Converters.Attributes;
using Melmeto.Data.Converters.FormatWriters;
using Melmeto.Data.DOM.Html;
using Melmeto.Data.Templates.Interfaces;

namespace Melmeto.Data.Templates.Components
{
    /// <summary>
    /// Abstract layout fragment: derived types supply CreateFragment and Clone, and this class
    /// keeps the grid size, the asset list, the table format and the styles, and turns them into
    /// HTML markup.
    /// </summary>
    [Serializable()]
    public abstract class StructuredLayout
       : InsertableComponent, 
       IFragmentEditor, 
       IUpdateRtfDom, 
       IFindFragmentOfType, 
       ICanHandleCorporateAssets, 
       IHandlePostXmlSerialize, 
       ICopy<StructuredLayout>, 
       IProvideDynamicProperties,
       IProvideContainedProperties,
       IProvideContainedFragments
    {
        /// <summary>
        /// Used both as the initial DisplayName and as its DefaultValue attribute, so the two stay
        /// in step.
        /// </summary>
        const string DefaultDisplayName = "Layout Field";
        private ColorSwatch _colorSwatch;
        private FragmentCollection<Asset> _assets;
        private Size _gridSize;
        private TableFormat _tableFormat;
        /// <summary>
        /// Cached lazily by the Content getter and dropped by the Content setter, so a fresh
        /// LayoutPart is built after each assignment.
        /// </summary>
        private LayoutPart _layoutPart;
        private FragmentStyle _constantStyle;
        private FragmentStyle _fieldStyle;

        /// <summary>
        /// One grid entry: a wrapped fragment plus its position and CellFormat. Most of its members
        /// delegate to the wrapped fragment and tolerate a null Fragment.
        /// </summary>
        [System.Serializable()]
        [WebEditorModel("Melmeto.WebConsole.Models.PropertyEditor.AssetPropertyEditorModel")]
		public class Asset : ReplaceableFragment, IFragment, IFragmentEditor, IHavePart, IComparable, IComparable<Asset>, ICloneable, IProvideContainedProperties, IProvideDynamicProperties, ICopy<Asset>, IProvideContainedFragments
        {
            /// <summary>
            /// Result of testing one grid cell against an asset's position and spans.
            /// </summary>
            public enum Applicability
            {
                NotApplicable,
                CellOwner,
                Overflow,
            }

            private ReplaceableFragment _fragment;
            private CellFormat _cellFormat;
            private int _row;
            private int _column;
            private string _name;

            /// <summary>
            /// Row and Column of -1 mark an asset that has no cell yet. CollisionDetection,
            /// ContainedProperties and EnsureGridIsLargeEnough all test Column against -1.
            /// </summary>
            public Asset()
            {
                Row = -1;
                Column = -1;
                CellFormat = new CellFormat();
            }

            public Asset(Asset other) : base(other)
            {
            }

            /// <summary>
            /// Routes the base class's untyped copy into the typed CopyFrom. The "as" cast hands a
            /// non-Asset argument on as null.
            /// </summary>
            protected override void InternalCopyFrom(object other)
            {
                CopyFrom(other as Asset);
            }

            /// <summary>
            /// Requires other, other.Fragment and other.CellFormat to be non-null, since all three
            /// are dereferenced.
            /// </summary>
            public void CopyFrom(Asset other)
            {
                
                Column = other.Column;
                Row = other.Row;                
                // Fragment and CellFormat are cloned, so the copy owns separate objects, and the
                // setters hook the clones' change events rather than the source's.
                Fragment = other.Fragment.Clone() as ReplaceableFragment;
                Name = other.Name;
                CellFormat = other.CellFormat.Clone() as CellFormat;
            }

            [ComponentModel.Description("The column in the structured layout that this asset will take")]
            public int Column
            {
                get { return _column; }
                set
                {
                    // Only a real change of value raises FireChanged, so assigning the same column
                    // again produces no notification.
                    if (_column != value)
                    {
                        _column = value;
                        FireChanged();
                    }
                }
            }

            [ComponentModel.Description("The row in the structured layout that this asset will take")]
            public int Row
            {
                get { return _row; }
                set
                {
                    if (_row != value)
                    {
                        _row = value;
                        FireChanged();
                    }
                }
            }

			/// <summary>
			/// Spans come from here. GetApplicability reads RowSpan and ColSpan, and the HTML
			/// output takes the cell tag from this object's HtmlTag.
			/// </summary>
			[ComponentModel.Browsable(false)]
            public CellFormat CellFormat
            {
                get { return _cellFormat; }
                set
                {
                    // The handler is unhooked from the old format before the swap, so only the
                    // current format raises changes. Unlike Row and Column, this setter fires
                    // FireChanged even when the same object is assigned again.
                    if (_cellFormat != null)
                    {
                        _cellFormat.FormatChanged -= OnFragmentChanged;
                    }
                    
                    _cellFormat = value;

                    if (_cellFormat != null)
                    {
                        _cellFormat.FormatChanged += OnFragmentChanged;
                    }
                    
                    FireChanged();
                }
            }

			/// <summary>
			/// The wrapped content. Most Asset members forward to it and fall back to a default
			/// when it is null.
			/// </summary>
			[ComponentModel.Browsable(false)]
            [ComponentModel.TypeConverter(typeof(ComponentModel.ExpandableObjectConverter))]
            public ReplaceableFragment Fragment
            {
                get { return _fragment; }
                set
                {
                    // The FragmentChanged subscription moves to the new fragment, so edits inside
                    // the wrapped fragment reach this asset's change handler.
                    if (_fragment != null)
                    {
                        _fragment.FragmentChanged -= OnFragmentChanged;
                    }

                    _fragment = value;

                    if (_fragment != null)
                    {
                        _fragment.FragmentChanged += OnFragmentChanged;
                    }
                    FireChanged();
                }
            }
            
			[ComponentModel.Browsable(false)]
            public string Name
            {
                get { return _name; }
                set
                {
                    if (_name != value)
                    {
                        _name = value;
                        FireChanged();
                    }
                }
            }

            /// <summary>
            /// Example: an asset at Row 1, Column 2 with RowSpan 2 and ColSpan 3 returns CellOwner
            /// for (1,2), Overflow for (2,4) because 2 &lt; 3 and 4 &lt; 5, and NotApplicable for
            /// (3,2) because 3 is not below 1 + 2.
            /// </summary>
            public Applicability GetApplicability(int row, int col)
            {
                // The owner test comes first, because the origin cell also lies inside the span
                // rectangle.
                if (row == Row && col == Column)
                {
                    return Applicability.CellOwner;
                }
                else if (row >= Row && row < (Row + CellFormat.RowSpan) && col >= Column && col < (Column + CellFormat.ColSpan))
                {
                    return Applicability.Overflow;
                }
                else
                {
                    return Applicability.NotApplicable;
                }
            }


            /// <summary>
            /// Excluded from XML because the value lives on the wrapped fragment. Setting it
            /// without a fragment does nothing.
            /// </summary>
            [XmlIgnore]
			[ComponentModel.Browsable(false)]
            public override IInsertableObject InsertableObject
            {
                get { return Fragment == null ? null : Fragment.InsertableObject; }
                set 
				{
					if (Fragment != null)
					{
						Fragment.InsertableObject = value;
					}
				}
            }
            
			/// <summary>
			/// An asset without a fragment counts as constant.
			/// </summary>
			[ComponentModel.Browsable(false)]
			[XmlIgnore]
            public override bool IsConstant
            {
                get { return Fragment == null || Fragment.IsConstant; }
            }

			[XmlIgnore]
			[ComponentModel.Browsable(false)]
            public string Id
            {
                get { return Fragment == null ? null : Fragment.Id; }
                set { if (Fragment != null) Fragment.Id = value; }
            }

			[ComponentModel.Browsable(false)]
			[XmlIgnore]
            public string Text
            {
                // Returns a fixed placeholder label when there is no fragment, and setting the
                // text then has no effect.
                get { return Fragment == null ? "(No fragment)" : Fragment.Text; }
                set { if (Fragment != null) Fragment.Text = value; }
            }

            public bool HasSmartTag
            {
                // True only when the wrapped fragment is an IFragmentEditor that reports a smart
                // tag itself. The ShowSmartTag overloads forward in that same case.
                get { return Fragment != null && Fragment is IFragmentEditor && ((IFragmentEditor)Fragment).HasSmartTag; }
            }

            public bool ShowSmartTagOnNew
            {
                get { return Fragment != null && Fragment is IFragmentEditor && ((IFragmentEditor)Fragment).ShowSmartTagOnNew; }
            }

            public DialogResult ShowSmartTag(int top, int left)
            {
                if (Fragment != null && Fragment is IFragmentEditor)
                    return ((IFragmentEditor)Fragment).ShowSmartTag(top, left);
                else
                    throw new NotImplementedException();
            }

            public DialogResult ShowSmartTag()
            {
                if (Fragment != null && Fragment is IFragmentEditor)
                    return ((IFragmentEditor)Fragment).ShowSmartTag();
                else
                    throw new NotImplementedException();
            }

			[ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
			[XmlIgnore]
			[ComponentModel.Browsable(false)]
			[ComponentModel.DesignerSerializationVisibility(ComponentModel.DesignerSerializationVisibility.Hidden)]
            public override PartBase Part
            {
                get { return Fragment == null ? null : Fragment.Part; }
                set { if (Fragment != null) Fragment.Part = value; }
            }

            /// <summary>
            /// Builds the clone through the copy constructor.
            /// </summary>
            public override object Clone()
            {
                return new Asset(this);
            }

            /// <summary>
            /// Sorts by Row, then Column, then the fragments' own order, and falls back to hash
            /// codes when a fragment is missing. A null other sorts after this asset.
            /// </summary>
            public int CompareTo(Asset other)
            {
                if (other == null)
                {
                    return -1;
                }

                // Example: an asset at (0,3) against one at (1,0) returns 0 - 1 = -1, so the
                // earlier row comes first whatever the columns are.
                if (Row != other.Row)
                {
                    return Row - other.Row;
                }

                if (Column != other.Column)
                {
                    return Column - other.Column;
                }

                if (Fragment != null && other.Fragment != null)
                {
                    return Fragment.CompareTo(other.Fragment);
                }

                return this.GetHashCode() - other.GetHashCode();
            }


            /// <summary>
            /// A non-Asset argument becomes null through the cast, and that null sorts after this
            /// asset.
            /// </summary>
            public override int CompareTo(object obj)
            {
                return CompareTo(obj as Asset);
            }


            public override void Compile(TemplateCompiler compiler)
            {
                throw new NotImplementedException();
            }

			/// <summary>
			/// The getter prefers the wrapped fragment's style and uses the base style only when
			/// there is no fragment.
			/// </summary>
			[XmlIgnore]
			[ComponentModel.Browsable(false)]
            public override FragmentStyle CharacterStyle
            {
                get
                {
                    if (Fragment != null)
                        return Fragment.CharacterStyle;
                    else
                        return base.CharacterStyle;
                }
                set 
				{ 
					if (Fragment != null) Fragment.CharacterStyle = value;
					// The base style is also set, so the getter still returns the assigned style
					// if the fragment is later removed.
					base.CharacterStyle = value;
				}
            }

			/// <summary>
			/// A new collection is built on each read. It holds the fragment's contained
			/// properties, or nothing when the fragment does not provide any.
			/// </summary>
			[XmlIgnore]
			[ComponentModel.Browsable(false)]
            public DesignPropertyCollection ContainedProperties
            {
                get 
				{ 
					DesignPropertyCollection result = new DesignPropertyCollection();

					if (Fragment != null && Fragment is IProvideContainedProperties)
					{
						result.AddRange(((IProvideContainedProperties)Fragment).ContainedProperties);
					}

					return result;
				}
            }

			/// <summary>
			/// Combines the asset's own properties, the CellFormat's properties and the wrapped
			/// fragment's dynamic properties into a single new collection.
			/// </summary>
			[ComponentModel.Browsable(false)]
			[XmlIgnore]
            public override DesignPropertyCollection DynamicProperties
            {
                get
                {
                    DesignPropertyCollection result = new DesignPropertyCollection();
                    result.AddRange(DesignPropertyCollection.AllProperties(this, true));

                    result.AddObject(CellFormat);

                    if (Fragment != null)
                    {
                        result.AddRange(Fragment.DynamicProperties);
                    }

                    return result;
                }
            }

			List<Fragment> IProvideContainedFragments.ContainedFragments { get { return ContainedFragments; } }

			/// <summary>
			/// The new collection is tied to this asset's Part and is filled only when the fragment
			/// provides contained fragments.
			/// </summary>
			[ComponentModel.Browsable(false)]
			[XmlIgnore]
			public FragmentCollection<Fragment> ContainedFragments
			{
				get
				{
					FragmentCollection<Fragment> result = new FragmentCollection<Fragment>(Part);

					if (Fragment is IProvideContainedFragments)
					{
						result.AddRange(((IProvideContainedFragments)Fragment).ContainedFragments);
					}

					return result;
				}
			}

            /// <summary>
            /// Wraps the output in a div styled with the fragment's character style. The
            /// Encapsulator is disposed after the inner render, which closes the wrapper around it.
            /// </summary>
            public override void Render(IMelmetoTextWriter writer)
            {
                HtmlTag tag = new HtmlTag("<div>");
                if (Fragment != null)
                {
                    // The style is applied before the Encapsulator is created, so the div's
                    // opening markup already carries it.
                    Fragment.CharacterStyle.ApplyStyle(tag, false);
                }
                using(Encapsulator enc = new Encapsulator(writer, this, tag))
                {
                    if (Fragment != null)
                    {
                        Fragment.Render(writer);
                    }
                    else
                    {
                        base.Render(writer);
                    }
                }
            }

            /// <summary>
            /// Forwards removal to the wrapped fragment. When it does not contain fragments, the
            /// call does nothing.
            /// </summary>
            public void DeleteFragment(Fragment fragmentToDelete)
            {
                if (Fragment is IProvideContainedFragments)
                {
                    ((IProvideContainedFragments)Fragment).DeleteFragment(fragmentToDelete);
                }
            }

            public void AddFragment(Fragment fragmentToAdd)
            {
                if (Fragment is IProvideContainedFragments)
                {
                    ((IProvideContainedFragments)Fragment).AddFragment(fragmentToAdd);
                }
            }
		}

        /// <summary>
        /// Derived layouts decide which fragment is produced for a part.
        /// </summary>
        public abstract override IFragment CreateFragment(PartBase part);

        public abstract override object Clone();

        /// <summary>
        /// Default values: an empty 0x0 grid, fresh formats and styles, a black-and-white swatch
        /// and CustomLayout off. IsEmpty is true until the grid gets a size.
        /// </summary>
        public StructuredLayout() 
        {     
            DisplayName = DefaultDisplayName;
            TableFormatting = new TableFormat();
            Assets = new FragmentCollection<Asset>();
            GridSize = new Size(0, 0);
            ConstantStyle = new FragmentStyle();
            FieldStyle = new FragmentStyle();
            Swatch = ColorSwatch.BlackAndWhite;
            CustomLayout = false;
        }

        /// <summary>
        /// Sets the same defaults as the parameterless constructor, after the base has stored the
        /// insertable object and part.
        /// </summary>
        public StructuredLayout(IInsertableObject insertableObject, PartBase part) : base(insertableObject, part) 
        {
            DisplayName = DefaultDisplayName;
            Assets = new FragmentCollection<Asset>();
            GridSize = new Size(0, 0);
            TableFormatting = new TableFormat();
            ConstantStyle = new FragmentStyle();
            FieldStyle = new FragmentStyle();
            Swatch = ColorSwatch.BlackAndWhite;
            CustomLayout = false;

        }
        /// <summary>
        /// The body is empty, so any copying depends on the base constructor.
        /// </summary>
        public StructuredLayout(StructuredLayout other) : 
            base(other) 
        {
        }

        /// <summary>
        /// The "as" cast passes a non-StructuredLayout argument on as null, and CopyFrom
        /// dereferences it.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
           CopyFrom(other as StructuredLayout);
        }

        /// <summary>
        /// The base state is copied first. After that the asset list, table format and swatch are
        /// cloned, so the copy can be edited without touching the source.
        /// </summary>
        public void CopyFrom(StructuredLayout other)
        {

            base.CopyFrom(other);

            // Cloning the asset collection gives the copy its own collection. The Assets setter
            // then hooks CollectionChanged and sets its Part.
            Assets = other.Assets.Clone() as FragmentCollection<Asset>;
            GridSize = other.GridSize;
            TableFormatting = other.TableFormatting.Clone() as TableFormat;
            // Both styles are cloned, so the copy owns separate style objects and its font
            // changes do not reach the source layout.
            ConstantStyle = other.ConstantStyle.Clone() as FragmentStyle;
            FieldStyle = other.FieldStyle.Clone() as FragmentStyle;
            Swatch = other.Swatch.Clone() as ColorSwatch;        
        }


        /// <summary>
        /// The style for the non-field text. Compile and InternalRender push it onto the writer's
        /// ConstantStyle stack.
        /// </summary>
        [System.ComponentModel.Category("Appearance"),
            System.ComponentModel.DisplayName("Text font"),
            System.ComponentModel.Description("Control the font to be applied to the non-field text within this composite field")]
        public FragmentStyle ConstantStyle
        {
            get { return _constantStyle; }
            set
            {
                if (_constantStyle != null)
                {
                    _constantStyle.StyleChanged -= OnStyleChanged;
                }
                _constantStyle = value;
                if (_constantStyle != null)
                {
                    _constantStyle.StyleChanged += OnStyleChanged;
                    // FireChanged runs only for a non-null style. Assigning null unhooks the old
                    // style and raises no change.
                    FireChanged();
                }
            }
        }

        [System.ComponentModel.Category("Appearance"),
            System.ComponentModel.DisplayName("Fields font"),
            System.ComponentModel.Description("Control the font to be applied to the fields within this composite field")]
        public FragmentStyle FieldStyle
        {
            get { return _fieldStyle; }
            // Same pattern as ConstantStyle: the old style is unhooked, and a change is fired only
            // when the new style is non-null.
            set
            {
                if (_fieldStyle != null)
                {
                    _fieldStyle.StyleChanged -= OnStyleChanged;
                }
                _fieldStyle = value;
                if (_fieldStyle != null)
                {
                    _fieldStyle.StyleChanged += OnStyleChanged;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// An editor-facing view of the layout. The getter returns a LayoutPart wrapping this
        /// layout, and the setter takes its grid size, assets and table format from the value's
        /// Layout.
        /// </summary>
        [ComponentModel.Category("Content")]
        [XmlIgnore]
        [ComponentModel.DisplayName("Content")]
        [ComponentModel.Description("The content of the layout field.")]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [ComponentModel.Editor("Melmeto.Common.UI.Editors.StructuredLayoutUITypeEditor, Melmeto.Common.UI.Editors, Culture=neutral, PublicKeyToken=1123eb20e0421193", typeof (UITypeEditor))]
        public LayoutPart Content
        {
            get
            {
                // The LayoutPart is created only on the first read, and its PartChanged is routed
                // into the layout's change handling.
                if (_layoutPart == null)
                {
                    _layoutPart = new LayoutPart(this);
                    _layoutPart.PartChanged += OnFragmentChanged;
                }
                return _layoutPart;
            }

            set
            {
                // The value's collections are assigned directly, without the cloning CopyFrom
                // uses, so this layout and value.Layout share the same asset collection and table
                // format afterwards.
                GridSize = value.Layout.GridSize;
                Assets = value.Layout.Assets;
                TableFormatting = value.Layout.TableFormatting;

                if (_layoutPart != null)
                {
                    _layoutPart.PartChanged -= OnFragmentChanged;
                }
                // The cached part is dropped after unhooking, so the next read of Content builds a
                // new LayoutPart over the updated state.
                _layoutPart = null;

                FireChanged();
            }
        }

        /// <summary>
        /// Raises a fragment change for any change to the asset collection. Derived classes can
        /// override it to react further.
        /// </summary>
        protected virtual void OnAssetsChanged(object sender, EventArgs e)
        {
            OnFragmentChanged(sender, e);
        }

        /// <summary>
        /// The layout's assets in list order. That order decides which asset wins when spans
        /// overlap a cell.
        /// </summary>
        [ComponentModel.Category("Content"), 
			ComponentModel.Browsable(false),
         ComponentModel.Description("The assets required to render this structured layout object")]
        public FragmentCollection<Asset> Assets
        {
            get { return _assets; }
            set
            {
                if (_assets != null)
                {
                    _assets.CollectionChanged -= OnAssetsChanged;
                }
                _assets = value;
                if (_assets != null)
                {
                    _assets.CollectionChanged += OnAssetsChanged;
					// The collection receives the layout's Part. The Part setter does the same in
					// the other direction, so they stay aligned whichever is assigned last.
					_assets.Part = Part;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Sets GridSize to the smallest size that holds every placed asset, so the grid can shrink
        /// as well as grow. Example: a single asset at Row 1, Column 2 with RowSpan 2 and ColSpan 3
        /// gives a width of 5 and a height of 3. With no placed assets the grid becomes 0x0.
        /// </summary>
        protected void EnsureGridIsLargeEnough()
        {
            Size newSize = new Size();
            foreach (Asset asset in Assets)
            {
                // Unplaced assets (Column -1) are skipped, so they do not affect the size.
                if (asset.Column != -1)
                {
                    newSize.Width = Math.Max(newSize.Width, asset.Column + asset.CellFormat.ColSpan);
                    newSize.Height = Math.Max(newSize.Height, asset.Row + asset.CellFormat.RowSpan);
                }
            }
            GridSize = newSize;
        }

        /// <summary>
        /// Returns every asset to the unplaced state with 1x1 spans. Calling
        /// EnsureGridIsLargeEnough afterwards yields a 0x0 grid.
        /// </summary>
        protected void DisconnectAssetsFromGrid()
        {
            foreach (Asset asset in Assets)
            {
                asset.Column = -1;
                asset.Row = -1;
                asset.CellFormat.ColSpan = 1;
                asset.CellFormat.RowSpan = 1;
            }
        }
        
        [ComponentModel.Description("The size of the grid")]
        [ComponentModel.Category("Layout")]
        public Size GridSize
        {
            get { return _gridSize; }
            set 
            {
                // Size compares by value, so setting equal dimensions again raises no change.
                if (_gridSize != value)
                {
                    _gridSize = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Supplies the table's opening tag for both HTML compilation and designer rendering. Its
        /// FormatChanged event is routed into the fragment change handler.
        /// </summary>
        [ComponentModel.Browsable(false)]
        [ComponentModel.Category("Appearance")]
        [ComponentModel.DisplayName("Table Format")]
        [ComponentModel.Description("Attributes for this table. Note: Some of these properties may not be fully respected in RTF and Plain Text formats")]
        public TableFormat TableFormatting
        {
            get { return _tableFormat; }
            set
            {
                if (_tableFormat != null)
                {
                    _tableFormat.FormatChanged -= OnFragmentChanged;
                }
                _tableFormat = value;
                if (_tableFormat != null)
                {
                    _tableFormat.FormatChanged += OnFragmentChanged;
                }
                FireChanged();
            }
        }

        /// <summary>
        /// Its properties appear in the property list through AppearanceProperties, and its
        /// SwatchChanged event is handled as a style change.
        /// </summary>
        [ComponentModel.Category("Theme"),
        ComponentModel.Browsable(false),
        ComponentModel.Description("Color swatch used in this layout")]
        public  ColorSwatch Swatch 
        {
            get { return _colorSwatch; }
            set
            {
                if (_colorSwatch != null)
                {
                    _colorSwatch.SwatchChanged -= OnStyleChanged;
                }
                _colorSwatch = value;
                if (_colorSwatch != null)
                {
                    _colorSwatch.SwatchChanged += OnStyleChanged;
                }
                FireChanged();

            }
        }

        /// <summary>
        /// True when either dimension is zero. Compile then writes nothing and Render falls back to
        /// the base rendering. For example, a 3x0 grid counts as empty.
        /// </summary>
        [ComponentModel.Browsable(false)]
        [XmlIgnore]
        public bool IsEmpty
        {
            get
            {
                Size theSize = GridSize;
                return theSize.Width == 0 || GridSize.Height == 0;
            }
        }

        /// <summary>
        /// The DefaultValue attribute lets the component model treat DefaultDisplayName as the
        /// default value.
        /// </summary>
        [ComponentModel.DefaultValue(DefaultDisplayName)]
        [ComponentModel.Browsable(false)]
        public override string DisplayName
        {
            get
            {
                return base.DisplayName;
            }
            set
            {
                base.DisplayName = value;
            }
        }

		/// <summary>
		/// Fixed metadata values: category, sort key, description and icon.
		/// </summary>
		[ComponentModel.Browsable(false)]
        public override string Category
        {
            get
            {
                return "Advanced";
            }
        }

		[ComponentModel.Browsable(false)]
        public override string CategorySort
        {
            get
            {
                return "999";
            }
        }

		[ComponentModel.Browsable(false)]
		public override string Description
		{
			get
			{
				return "A layout object.";
			}
		}

		[ComponentModel.Browsable(false)]
        public override Icon Icon
        {
            get
            {
                return Melmeto.Data.Templates.Resources.Icons.Layout;
            }
        }


        #region Compilation Code for HTML

        /// <summary>
        /// Writes the markup for one grid cell. The first asset whose span covers the cell decides
        /// what is written: the owner writes a full cell, an overflow position writes nothing, and
        /// an uncovered cell writes an empty placeholder cell.
        /// </summary>
        void CompileHTMLCell(TemplateCompiler compiler, int currentRow, int currentColumn)
        {
            // first, find an asset that is applicable
            Asset theAsset = null;
            // Assets are scanned in list order and the loop breaks at the first match, so when
            // spans overlap, the earlier asset in the list takes the cell.
            for (int i = 0; i < Assets.Count; i++)
            {
                if (Assets[i].GetApplicability(currentRow, currentColumn) != Asset.Applicability.NotApplicable)
                {
                    theAsset = Assets[i];
                    break;
                }
            }

            if (theAsset != null)
            {
                switch (theAsset.GetApplicability(currentRow, currentColumn))
                {
                    default:
                        // theAsset should never get this applicability.
                        break;
                    case Asset.Applicability.CellOwner:                        
                        // The opening tag comes from the asset's CellFormat. The fragment is then
                        // compiled between it and a literal closing cell tag.
                        compiler.CompileBaseWriterConstant(HtmlTagForAsset(theAsset, currentRow).OpeningHTML);
                        theAsset.Fragment.Compile(compiler);                        
                        // The closing tag is a fixed string here, while the designer path closes
                        // the cell through the Encapsulator.
                        compiler.CompileBaseWriterConstant("</td>");
                        break;

                    case Asset.Applicability.Overflow:
                        // we don't write any tag.
                        break;
                }
            }
            else
            {
                // there is no tag on this cell.
                compiler.CompileBaseWriterConstant("<td>&nbsp;</td>");
            }
        }

        /// <summary>
        /// Writes one table row by compiling every column from 0 to GridSize.Width - 1 between the
        /// row's opening and closing tags.
        /// </summary>
        void CompileHTMLRow(TemplateCompiler compiler, int currentRow)
        {

            HtmlTableRowElement tag = new HtmlTableRowElement();
            compiler.CompileBaseWriterConstant(tag.Tag.OpeningHTML);
            
            for (int c = 0; c < GridSize.Width; c++)
            {
                CompileHTMLCell(compiler, currentRow, c);
            }


            compiler.CompileBaseWriterConstant(tag.Tag.ClosingHTML);
        }

        /// <summary>
        /// Writes the whole table: the opening tag from TableFormatting, one row for each unit of
        /// GridSize.Height, then the closing tag. A 3x2 grid gives two rows, each visiting three
        /// column positions.
        /// </summary>
        void CompileHTML(TemplateCompiler compiler)
        {
            compiler.Comment(string.Format("Output this {0}x{1} structured layout in HTML format.", this.GridSize.Width, this.GridSize.Height));
            // the table tag itself

            HtmlTag openingTag = new HtmlTag(TableFormatting.HtmlTag);
            // The current style is applied to the table tag before its opening HTML is taken, so
            // the table carries the style that Compile pushed.
            compiler.CurrentStyle.ApplyStyle(openingTag, false);
            compiler.CompileBaseWriterConstant(openingTag.OpeningHTML);

            // create rows for each vertical grid number
            for (int r = 0; r < GridSize.Height; r++)
            {
                // Rows are emitted top to bottom, and cells within a row left to right, so the
                // output follows the same row-major order as TakeNextFreeCell.
                CompileHTMLRow(compiler, r);
            }

            compiler.CompileBaseWriterConstant(openingTag.ClosingHTML);

        }
        #endregion
        void CompileRTF(TemplateCompiler compiler)
        {
            compiler.CompileBaseWriterConstant("{\\rtf1\\ansicpg RTF structured layout not implemented yet}");
        }

        void CompilePlainText(TemplateCompiler compiler)
        {
            compiler.CompileBaseWriterConstant("Plain text structured layout not implemented yet");
        }

        /// <summary>
        /// Entry point for template compilation. The output format is chosen from the type at the
        /// top of the compiler's OutputNameStack: HtmlTextWriter gives the table, RtfTextWriter
        /// goes to CompileRTF, and any other type goes to CompilePlainText.
        /// </summary>
        public override void Compile(TemplateCompiler compiler)
        {
            // EnsureLayout runs before the emptiness test, so the test sees the grid as
            // EnsureLayout leaves it.
            EnsureLayout();
            if (IsEmpty) return;

            // All three styles are pushed before writing so the cell fragments compile with the
            // layout's character, constant and field styles. Each has its own stack, and each is
            // popped once below.
            compiler.CurrentStyle.PushStyle(this.CharacterStyle);
            compiler.ConstantStyle.PushStyle(this.ConstantStyle);
            compiler.FieldStyle.PushStyle(this.FieldStyle);
            // Only the top of the OutputNameStack is read. It is not popped.
            if ((compiler.OutputNameStack.Peek().Type == typeof(HtmlTextWriter)))
            {
                CompileHTML(compiler);
            }
            else if (compiler.OutputNameStack.Peek().Type == typeof(RtfTextWriter))
            {
                CompileRTF(compiler);
            }
            else
            {
                CompilePlainText(compiler);
            }
            // The pops affect three separate stacks, so their order relative to each other does
            // not matter. What matters is that each push has exactly one matching pop.
            compiler.ConstantStyle.PopStyle();
            compiler.FieldStyle.PopStyle();
            compiler.CurrentStyle.PopStyle();


        }

		/// <summary>
		/// The new Part is also passed to the asset collection, so the assets follow the layout
		/// when it moves to another part.
		/// </summary>
		[ComponentModel.Browsable(false)]
        [ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
        [XmlIgnore]
        [ComponentModel.DesignerSerializationVisibility(ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override PartBase Part
        {
            get { return base.Part; }
            set 
            { 
                base.Part = value;
                // The null check covers the case where Part is set before Assets has been
                // assigned. The Assets setter copies Part itself later.
                if(Assets != null)
                {
                    Assets.Part = Part;
                }
            }
        }

        /// <summary>
        /// The layout always reports a smart tag, but it does not open one automatically when it is
        /// first inserted.
        /// </summary>
        [ComponentModel.Browsable(false)]
        [ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
        [XmlIgnore]
        [ComponentModel.DesignerSerializationVisibility(ComponentModel.DesignerSerializationVisibility.Hidden)]
        public bool HasSmartTag
        {
            get { return true; }
        }

        [ComponentModel.Browsable(false)]
        [ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
        [XmlIgnore]
        [ComponentModel.DesignerSerializationVisibility(ComponentModel.DesignerSerializationVisibility.Hidden)]
        public bool ShowSmartTagOnNew
        {
            get { return false; }
        }

        public DialogResult ShowSmartTag(int top, int left)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Opens the property editor for the Content property, found by reflection on the runtime
        /// type, and reports OK whatever the editor returns.
        /// </summary>
        public DialogResult ShowSmartTag()
        {
            EditProperty(this, GetType().GetProperty("Content"));
            return DialogResult.OK;
        }

        /// <summary>
        /// The cell's markup comes only from the asset's CellFormat tag.
        /// </summary>
        private HtmlTag HtmlTagForAsset(Asset theAsset, int currentRow)
        {
            return theAsset.CellFormat.HtmlTag;
        }

        /// <summary>
        /// The designer counterpart of CompileHTMLCell. It uses the same first-match lookup, but
        /// the owning asset is rendered through an Encapsulator, and an uncovered cell writes an
        /// empty placeholder cell straight to the base writer.
        /// </summary>
        private void RenderCell(HtmlTextWriter writer, int currentRow, int currentColumn)
        {
            Asset theAsset = null;
            for (int i = 0; i < Assets.Count; i++)
            {
                if (Assets[i].GetApplicability(currentRow, currentColumn) != Asset.Applicability.NotApplicable)
                {
                    theAsset = Assets[i];
                    break;
                }
            }

            if (theAsset != null)
            {
                switch (theAsset.GetApplicability(currentRow, currentColumn))
                {
                    default:
                        // theAsset should never get this applicability.
                        break;
                    case Asset.Applicability.CellOwner:

                        HtmlTag theTag = HtmlTagForAsset(theAsset, currentRow);

                        // The Encapsulator writes the cell tag around the asset's own Render,
                        // which adds the asset's styled div inside the cell.
                        using (Encapsulator enc = new Encapsulator(writer, theAsset, theTag))
                        {
                            theAsset.Render(writer);                            
                        }

                        break;

                    case Asset.Applicability.Overflow:
                        // we don't write any tag.
                        break;
                }
            }
            else
            {
                // there is no tag on this cell.
                writer.BaseWriter.Write("<td>&nbsp;</td>");                
            }

        }

        /// <summary>
        /// Writes the row heading cell at the left of a designer row. Rows are numbered from 1, so
        /// grid row 0 shows "1".
        /// </summary>
        void RenderDesignerHeadingCell(Encapsulator enc, int currentRow)
        {
            HtmlTag theTag = new HtmlTag("<td>");
            theTag.CreateAttributes();
            HtmlStyle theStyle = new HtmlStyle("");
            theStyle.Add("border", "1px solid black");
            theStyle.Add("background", "silver");
            theStyle.Add("color", "black");
            theStyle.Add("font-family", "Tahoma");
            theStyle.Add("font-size", "8pt");
            // When not editing, a silver border entry is added to the style, and
            // DesignVariantWriter adjusts the tag to its disabled appearance.
            if (!enc.Editing)
            {
                theStyle.Add("border", "1px solid silver"); 
            }
            theTag.Attributes.Set("style", theStyle.InnerHTML);
            if (!enc.Editing)
            {
                DesignVariantWriter.AdjustTagForDisabled(theTag);
            }
            // The heading is written raw to the base writer, padded with non-breaking spaces.
            enc.Writer.BaseWriter.Write(string.Format("{0}&nbsp;{1}&nbsp;{2}", theTag.OpeningHTML, (currentRow + 1), theTag.ClosingHTML));
        }

        /// <summary>
        /// Wraps one row in an Encapsulator owned by the layout. When adornments are shown, the row
        /// heading comes first so it lines up under the blank corner cell of the heading row.
        /// </summary>
        private void RenderRow(HtmlTextWriter writer, int currentRow)
        {
            HtmlTag theTag = new HtmlTag("<tr>");
            using (Encapsulator enc = new Encapsulator(writer, this, theTag))
            {
                if (enc.ShowRenderingAdornments)
                {
                    RenderDesignerHeadingCell(enc, currentRow);
                }
                for (int i = 0; i < GridSize.Width; i++)
                {
                    RenderCell(writer, currentRow, i);
                }        
            }
        }

        /// <summary>
        /// Writes the column heading row above the grid, lettering columns from A, so column 0
        /// shows "A" and column 2 shows "C".
        /// </summary>
        void RenderDesignerHeadingRow(Encapsulator enc)
        {
            // The empty first cell sits above the column of row headings that RenderRow adds,
            // keeping the letters aligned with their columns.
            enc.Writer.BaseWriter.Write("<tr><td></td>");
            HtmlTag theTag = new HtmlTag("<td>");
            theTag.CreateAttributes();
            theTag.Attributes.Set("align", "center");
            HtmlStyle theStyle = new HtmlStyle("");
            theStyle.Add("border", "1px solid black");
            theStyle.Add("background", "silver");
            theStyle.Add("color", "black");            
            theStyle.Add("font-family", "Tahoma");
            theStyle.Add("font-size", "8pt");
            if (!enc.Editing)
            {
                theStyle.Add("border", "1px solid silver");
            }
            theTag.Attributes.Set("style", theStyle.InnerHTML);
            if (!enc.Editing)
            {
                DesignVariantWriter.AdjustTagForDisabled(theTag);
            }
            for (int i = 0; i < GridSize.Width; i++)
            {
                // The letter is computed as 65 plus the column index, cast to char, so the letters
                // run past Z once the grid is wider than 26 columns.
                enc.Writer.BaseWriter.Write(string.Format("{0}&nbsp;{1}&nbsp;{2}", theTag.OpeningHTML, (char)(65 + i), theTag.ClosingHTML));
            }
            enc.Writer.BaseWriter.Write("</tr>");
        }

        /// <summary>
        /// Designer HTML rendering of the whole table. It mirrors Compile: three style pushes, the
        /// table tag from TableFormatting, rows in order, and pops in reverse.
        /// </summary>
        void InternalRender(HtmlTextWriter writer)
        {
            writer.CurrentStyle.PushStyle(CharacterStyle);
            writer.ConstantStyle.PushStyle(ConstantStyle);
            writer.FieldStyle.PushStyle(FieldStyle);
                        
            HtmlTag theTag = TableFormatting.HtmlTag;

            // Applying the current style before the Encapsulator opens means the table's opening
            // tag already carries the pushed character style.
            writer.CurrentStyle.ApplyStyle(theTag, false);

            using (Encapsulator enc = new Encapsulator(writer, this, theTag))
            {
                // The heading row is written only when the Encapsulator reports adornments, so the
                // plain output contains just the grid rows.
                if (enc.ShowRenderingAdornments)
                {
                    RenderDesignerHeadingRow(enc);
                }
                for (int i = 0; i < GridSize.Height; i++)
                {            
                    RenderRow(writer, i);
                }
            }

            writer.FieldStyle.PopStyle();
            writer.ConstantStyle.PopStyle();
            writer.CurrentStyle.PopStyle();

        }

        /// <summary>
        /// Uses the grid rendering only for an HtmlTextWriter with a non-empty grid. Empty grids
        /// and other writers get the base rendering.
        /// </summary>
        public override void Render(IMelmetoTextWriter writer)
        {
            EnsureLayout();
            if (IsEmpty)
            {
                base.Render(writer);
            }
            else if (writer is HtmlTextWriter)
            {
                InternalRender((HtmlTextWriter)writer);
            }
            else
            {
                base.Render(writer);     
            }
        }

        /// <summary>
        /// Updates the RTF document for the layout itself first, then for each non-null asset in
        /// list order.
        /// </summary>
        public override void UpdateDom(Melmeto.Data.DOM.Rtf.RtfDocument doc)
        {
            base.UpdateDom(doc);
            foreach (Asset theAsset in Assets)
            {
                if (theAsset != null)
                {
                    theAsset.UpdateDom(doc);
                }
            }    
        }

        /// <summary>
        /// When disposing, each asset's wrapped fragment is disposed before the base dispose runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (Asset theAsset in Assets)
                {
                    theAsset.Fragment.Dispose();
                }
            }
            base.Dispose(disposing);
        }




        #region IFindFragmentOfType Members

        /// <summary>
        /// Searches depth-first in asset order and returns the first match. Each asset's own
        /// fragment is tested before anything nested inside it. Returns null when nothing matches.
        /// </summary>
        public IFragment FindFragmentOfType(Type typeOfFragment)
        {
            IFindFragmentOfType foundFragment;
            IFragment theFoundFragment;
            foreach (Asset theAsset in Assets)
            {
                // IsAssignableFrom accepts the exact type and any derived type, so searching for a
                // base type also finds subclasses.
                if (typeOfFragment.IsAssignableFrom(theAsset.Fragment.GetType()))
                {
                    return theAsset.Fragment;
                }
                foundFragment = theAsset.Fragment as IFindFragmentOfType;
                if (foundFragment != null)
                {
                    theFoundFragment = foundFragment.FindFragmentOfType(typeOfFragment);
                    if (theFoundFragment != null)
                    {
                        return theFoundFragment;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Collects every match rather than stopping at the first. A matching fragment is listed
        /// before any matches nested inside it.
        /// </summary>
        public List<IFragment> FindFragmentsOfType(Type typeofFragment)
        {
            List<IFragment> results = new List<IFragment>();
            IFindFragmentOfType foundFragment;
            foreach (Asset theAsset in Assets)
            {
                if (typeofFragment.IsAssignableFrom(theAsset.Fragment.GetType()))
                {
                    results.Add(theAsset.Fragment);
                }
                foundFragment = theAsset.Fragment as IFindFragmentOfType;
                if (foundFragment != null)
                {
                    results.AddRange(foundFragment.FindFragmentsOfType(typeofFragment));
                }
            }
            return results;
        }

        #endregion

        #region ICanHandleCorporateAssets Members

        /// <summary>
        /// Notifications are suspended while each asset's fragment imports the corporate assets,
        /// and a single FireChanged is raised at the end instead of one for each child.
        /// </summary>
        public virtual void ImportAssets(CorporateAssets theAssets)
        {
            SuspendChangeNotifications();
            ICanHandleCorporateAssets other;
            foreach (Asset theAsset in this.Assets)
            {
                other = theAsset.Fragment as ICanHandleCorporateAssets;
                if (other != null)
                {
                    other.ImportAssets(theAssets);
                }
            }
            ResumeChangeNotifications();
            // The default font is merged into the layout's character style after the children have
            // been updated, just before the final change notification.
            CharacterStyle.Merge(theAssets.DefaultFont);
            FireChanged();
        }

        #endregion

        #region IHandlePostXmlSerialize Members

        /// <summary>
        /// Each asset's fragment finishes its post-deserialization step before the layout's base
        /// step runs.
        /// </summary>
        public override void PostXmlSerialize()
        {
            IHandlePostXmlSerialize postXml;
            foreach (Asset asset in Assets)
            {
                postXml = asset.Fragment;
                if (postXml != null)
                {
                    postXml.PostXmlSerialize();
                }
            }

            base.PostXmlSerialize();
        }

        #endregion


        #region IProvideDynamicProperties Members
        /// <summary>
        /// Exposes the swatch's own dynamic properties as part of the layout's property list.
        /// </summary>
        [XmlIgnore]
		[ComponentModel.Browsable(false)]
        private DesignPropertyCollection AppearanceProperties
        {
            get 
            {
                return Swatch.DynamicProperties;
            }
        }

		/// <summary>
		/// Exposes only the font face and size of the character style, under display labels of
		/// their own.
		/// </summary>
		[ComponentModel.Browsable(false)]
		[XmlIgnore]
        private DesignPropertyCollection LayoutProperties
        {
            get
            {
                DesignPropertyCollection result = new DesignPropertyCollection();
                result.AddProperty(this.CharacterStyle, "FontFace", "Default Font Face");
                result.AddProperty(this.CharacterStyle, "UIFontSize", "Default Font Size");
                return result;
            }
        }

		/// <summary>
		/// Builds the property list for editors: all of the layout's properties, with the whole
		/// CharacterStyle entry taken out.
		/// </summary>
		[ComponentModel.Browsable(false)]
		[XmlIgnore]
        public override DesignPropertyCollection DynamicProperties
        {
            get 
            {
                DesignPropertyCollection result = DesignPropertyCollection.AllProperties(this, true);
                // Removing CharacterStyle and then adding LayoutProperties means the style appears
                // only as its font face and size entries.
                result.RemoveProperty(this, "CharacterStyle");

                result.AddRange(AppearanceProperties);
                result.AddRange(LayoutProperties);
                result.AddObject(TableFormatting, true);
                return result; 
            }
        }


		/// <summary>
		/// Collects contained properties only from placed assets. Unplaced assets (Column -1)
		/// contribute nothing.
		/// </summary>
		[ComponentModel.Browsable(false)]
		[XmlIgnore]
		public DesignPropertyCollection ContainedProperties
		{
			get
			{
				DesignPropertyCollection list = new DesignPropertyCollection();
				foreach (Asset theAsset in Assets)
				{
					if (theAsset.Column != -1)
					{
						list.AddRange(theAsset.ContainedProperties);
					}
				}

				return list;
			}
		}

		
		List<Fragment> IProvideContainedFragments.ContainedFragments { get { return ContainedFragments; } }

		/// <summary>
		/// Lists the Asset wrappers themselves rather than their inner fragments, so DeleteFragment
		/// receives Assets back and can cast them.
		/// </summary>
		[ComponentModel.Browsable(false)]
		[XmlIgnore]
		public FragmentCollection<Fragment> ContainedFragments
		{
			get
			{
				FragmentCollection<Fragment> collection = new FragmentCollection<Fragment>(Part);
				foreach (Asset theAsset in Assets)
				{
					collection.Add(theAsset);
				}

				return collection;
			}
		}

        #endregion


        /// <summary>
        /// The argument must be an Asset, as ContainedFragments supplies. Any other fragment type
        /// makes the cast throw.
        /// </summary>
        public void DeleteFragment(Fragment fragmentToDelete)
        {
            CustomLayout = true;
            // Removing the asset frees its cells, but GridSize is left unchanged.
            Assets.Remove((Asset)fragmentToDelete);
            FireChanged();
        }

        /// <summary>
        /// Accepts either a ready Asset or a bare ReplaceableFragment, which is wrapped in a new
        /// unplaced Asset. The asset is placed before it is added to the collection.
        /// </summary>
        public void AddFragment(Fragment fragmentToAdd)
        {
            CustomLayout = true;
            Asset theAsset = fragmentToAdd as Asset;
            if (theAsset == null)
            {
                // A fragment that is not a ReplaceableFragment makes this cast throw.
                theAsset = new Asset() { Fragment = (ReplaceableFragment)fragmentToAdd };                
            }
            // Placement happens while the asset is not yet in Assets, so the occupancy scan only
            // sees the other assets.
            CollisionDetection(theAsset);
            Assets.Add(theAsset);
            FireChanged();
        }

        /// <summary>
        /// Scans the grid in row-major order and gives the asset the first cell that no existing
        /// asset owns or overflows into. Example: on a 2x2 grid whose only asset sits at (0,0) with
        /// ColSpan 2, cells (0,0) and (0,1) are taken, so the asset gets Row 1, Column 0. Returns
        /// false when every cell is covered.
        /// </summary>
        private bool TakeNextFreeCell(Asset theAsset)
        {


            for (int r = 0; r < GridSize.Height; r++)
            {
                for (int c = 0; c < GridSize.Width; c++)
                {
                    // first, ensure that the c r cell is not already taken
                    bool cellTaken = false;
                    // Each candidate cell is tested against every asset, so the cost grows with
                    // rows times columns times assets.
                    for (int i = 0; i < Assets.Count; i++)
                    {
                        if (Assets[i].GetApplicability(r, c) != Asset.Applicability.NotApplicable)
                        {
                            cellTaken = true;
                            break;
                        }                        
                    }

                    // if cell is free, take it
                    if (!cellTaken)
                    {
                        // Only the position is assigned. The asset keeps its current spans, and
                        // they are not checked against the free space.
                        theAsset.Row = r;
                        theAsset.Column = c;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Places an unplaced asset in the first free cell. When the grid is full, one row is added
        /// and the scan runs again.
        /// </summary>
        private void CollisionDetection(Asset theAsset)
        {
            if (theAsset.Column == -1)
            {
                if (!TakeNextFreeCell(theAsset))
                {
                    // the table was full, so we need to add a row for this asset.
                    this.GridSize = new Size(this.GridSize.Width, this.GridSize.Height + 1);
                    // The added row is empty, so this second scan succeeds whenever the grid width
                    // is at least 1. With a width of 0 there is no cell, and the asset keeps Row
                    // and Column -1.
                    TakeNextFreeCell(theAsset);
                }                
            }
            else
            { 
                // we're setting the column or row
                throw new NotImplementedException();
            }
        }

    }
}
