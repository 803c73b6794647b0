/*
 * Keeps an ordered collection of labeled fields and turns it into one rendered fragment arranged
 * as a labeled grid, a plain grid, a flowed run, one field per line, or per-field separators.
 * Fields are stored as LabeledField entries in Content, and every property change marks the layout
 * dirty and raises a change event. OnLayout builds a fresh ExpandableField or Tabulator from
 * clones of those fields and keeps it in _theFields. Pre-rendering, rendering and DOM updates run
 * the layout first when needed and then delegate to that result. Protected helpers let derived
 * types find fields by type or bound property and append them with labels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Data.Converters;
using Melmeto.Data.Converters.Attributes;
using Melmeto.Data.DOM;
using Melmeto.Data.DOM.Html;
using Melmeto.Data.Templates.Renderer.Helpers;
using Melmeto.Data.Templates.Renderer.Interfaces;
using Melmeto.Data.Templates.Resources;

namespace Melmeto.Data.Templates.Components
{
    [Serializable]
    [XmlInclude(typeof(LabeledField))]
    [WebDesigner("Melmeto.WebConsole.Models.PropertyEditor.Designers.ListOfFieldsDesigner")]
    [SupportedProducts(SupportedProductFlags.Signature | SupportedProductFlags.Banner | SupportedProductFlags.Footer)]
    [InsertableComponent("ListOfFields", "Melmeto.Data.Templates.Components.ListOfFields")]
    public class ListOfFields : ExpandableField, IInsertableComponent, IHaveTableFormat
    {
        /// <summary>
        /// Arrangements that OnLayout switches on; DynamicProperties also uses the value to pick
        /// which layout-specific settings the editor shows.
        /// </summary>
        public enum FieldLayout
        {
            [LocalizedDescription(typeof(FieldLayout), "FieldLayout_GridLabel_Description")]
            GridLabel,

            [LocalizedDescription(typeof(FieldLayout), "FieldLayout_Grid_Description")]
            Grid,

            [LocalizedDescription(typeof(FieldLayout), "FieldLayout_Flowed_Description")]
            Flowed,

            [LocalizedDescription(typeof(FieldLayout), "FieldLayout_OnePerLine_Description")]
            OnePerLine,

            [LocalizedDescription(typeof(FieldLayout), "FieldLayout_FieldControlsLayout_Description")]
            FieldControlsLayout 
        }

        /// <summary>
        /// Text put after each field in Flowed layout; the single space matches the DefaultValue on
        /// FlowedSeparator.
        /// </summary>
        private string _flowedSeparator = " ";
        /// <summary>
        /// Fields per grid row, kept at 1 or more by GridColumnsBacking; in GridLabel each field
        /// takes two cells, so the table is twice this wide.
        /// </summary>
        private int _gridColumns = 1;
        private FieldLayout _layout;
        private FragmentStyle _separatorStyle;
        private TableFormat _tableFormat;
        /// <summary>
        /// Result of the last layout, read by rendering, pre-rendering, DOM updates and the
        /// ConstantStyle setter; null before the first layout, and also after one that found no
        /// fields.
        /// </summary>
        private ReplaceableFragment _theFields;
        private readonly string _defaultDisplayName = Localize.ListOfFields_DefaultDisplayName_List_Of_Fields;
        
        /// <summary>
        /// Defaults for a new list: labeled grid layout, fresh table format and separator style,
        /// and no custom layout; the two other field-building constructors below apply the same
        /// defaults after their base call.
        /// </summary>
        public ListOfFields()
        {
            DisplayName = _defaultDisplayName;
            Layout = FieldLayout.GridLabel;
            TableFormat = new TableFormat();
            SeparatorStyle = new FragmentStyle();
            CustomLayout = false;
        }

        public ListOfFields(PartBase part)
            : base(part)
        {
            DisplayName = _defaultDisplayName;
            Layout = FieldLayout.GridLabel;
            TableFormat = new TableFormat();
            SeparatorStyle = new FragmentStyle();
            CustomLayout = false;
        }

        public ListOfFields(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
            DisplayName = _defaultDisplayName;
            Layout = FieldLayout.GridLabel;
            TableFormat = new TableFormat();
            SeparatorStyle = new FragmentStyle();
            CustomLayout = false;
        }

        /// <summary>
        /// Copy constructor that sets nothing itself; all state comes from base(other).
        /// </summary>
        public ListOfFields(ListOfFields other)
            : base(other)
        {
        }

        public override string Category
        {
            get { return Localize.ListOfFields_Category_Dynamic_Content; }
        }

        /// <summary>
        /// Fixed sort key for the category; it is a string, so it sorts as text.
        /// </summary>
        public override string CategorySort
        {
            get { return "006"; }
        }

        [LocalizedDisplayName(typeof(ListOfFields), "ListOfFields_ConstantStyle_DisplayName")]
        [LocalizedDescription(typeof(ListOfFields), "ListOfFields_ConstantStyle_Description")]
        [LocalizedCategory(typeof(ListOfFields), "ListOfFields_ConstantStyle_Category")]
        [Browsable(false)]
        [AdvancedProperty(false)]
        [FormatSpecificProperty(FormatSpecificPropertyAttribute.FormatFlags.HTML | FormatSpecificPropertyAttribute.FormatFlags.RTF)]
        public override FragmentStyle ConstantStyle
        {
            get
            {
                return base.ConstantStyle;
            }
            // Besides storing the style on the base, pushes it onto an existing layout result so
            // the change shows without a new layout.
            set
            {
                base.ConstantStyle = value;
                if (_theFields != null)
                {
                    _theFields.CharacterStyle = value;
                }
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public override ExpandableFieldPart Content
        {
            get
            {
                return base.Content;
            }
            set
            {
                base.Content = value;
            }
        }

        public override string Description
        {
            get { return Localize.ListOfFields_Description_A_collection_of_fields__laid_out_in_the_specified_manner; }
        }

        [LocalizedDefaultValue(typeof(ListOfFields), "ListOfFields_DefaultDisplayName_List_Of_Fields")]
        [Browsable(false)]
        public override string DisplayName
        {
            get
            {
                return _defaultDisplayName;
            }
        }

        /// <summary>
        /// Builds the editor's property list from the current layout: grid layouts get the column
        /// count and the table format's own properties, Flowed gets the separator text and style,
        /// FieldControlsLayout only the separator style, and OnePerLine neither. ConstantStyle is
        /// always added and the persisted GridColumnsBacking is always removed, so users edit
        /// GridColumns instead.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public override DesignPropertyCollection DynamicProperties
        {
            get
            {
                DesignPropertyCollection dynamicProperties = base.DynamicProperties;
                switch (Layout)
                {
                    case FieldLayout.GridLabel:
                    case FieldLayout.Grid:
                        dynamicProperties.AddProperty(this, "GridColumns");
                        dynamicProperties.AddRange(TableFormat.DynamicProperties);
                        break;

                    case FieldLayout.Flowed:
                        dynamicProperties.AddProperty(this, "FlowedSeparator");
                        dynamicProperties.AddProperty(this, "SeparatorStyle");
                        break;
                    case FieldLayout.FieldControlsLayout:
                        dynamicProperties.AddProperty(this, "SeparatorStyle");
                        break;
                }

                dynamicProperties.AddProperty(this, "ConstantStyle");
                dynamicProperties.RemoveProperty(this, "GridColumnsBacking");
                
                return dynamicProperties;
            }
        }

        [LocalizedDisplayName(typeof(ListOfFields), "ListOfFields_Fields_DisplayName")]
        [LocalizedDescription(typeof(ListOfFields), "ListOfFields_Fields_Description")]
        [LocalizedCategory(typeof(ListOfFields), "ListOfFields_Fields_Category")]
        [Editor("Melmeto.Common.UI.Editors.ListOfFieldsUITypeEditor, Melmeto.Common.UI.Editors, Culture=neutral", typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        [Browsable(false)]
        public virtual LabeledFieldCollection Fields
        {
            // Builds a new collection on each read from the LabeledField entries in Content, so
            // changes to the returned collection reach the list only when it is assigned back.
            get
            {
                var col = new LabeledFieldCollection(Part);
                col.AddRange(Content.Fragments.OfType<LabeledField>());
                col.Layout = Layout;
                return col;
            }
            // Replaces every field in Content in one go, with change notifications suspended so
            // only one FireChanged is raised at the end. The same fields in the same order return
            // early with no event, and entries with a null Fragment are dropped.
            set
            {
                if (Content.Fragments.OfType<LabeledField>().SequenceEqual(value))
                {
                    return;
                }

                SuspendChangeNotifications();
                Content.Clear();
                foreach (LabeledField f in value)
                {
                    if (f.Fragment == null)
                    {
                        continue;
                    }
                    Content.AddFragment(f);
                }
                ResumeChangeNotifications();

                NeedsLayout = true;
                FireChanged();
            }
        }

        [LocalizedCategory(typeof(ListOfFields), "ListOfFields_FlowedSeparator_Category")]
        [LocalizedDisplayName(typeof(ListOfFields), "ListOfFields_FlowedSeparator_DisplayName")]
        [LocalizedDescription(typeof(ListOfFields), "ListOfFields_FlowedSeparator_Description")]
        [DefaultValue(" ")]
        [Browsable(false)]
        [Editor(typeof(FieldSeparatorEditor), typeof(UITypeEditor))]
        public string FlowedSeparator
        {
            get { return _flowedSeparator; }
            set
            {
                if (_flowedSeparator == value) return;
                _flowedSeparator = value;
                NeedsLayout = true;
                FireChanged();
            }
        }

        /// <summary>
        /// Persisted column count: any value of 0 or less is stored as 1, and an unchanged value
        /// raises no change.
        /// </summary>
        [DefaultValue(1)]
        public int GridColumnsBacking
        {
            get { return _gridColumns; }
            set
            {
                if (value <= 0)
                {
                    value = 1;
                }
                if (_gridColumns == value) return;
                _gridColumns = value;
                NeedsLayout = true;
                FireChanged();
            }
        }

        [LocalizedCategory(typeof(ListOfFields), "ListOfFields_GridColumns_Category")]
        [LocalizedDisplayName(typeof(ListOfFields), "ListOfFields_GridColumns_DisplayName")]
        [LocalizedDescription(typeof(ListOfFields), "ListOfFields_GridColumns_Description")]
        [DefaultValue(1)]
        [Browsable(false)]
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int GridColumns
        {
            get
            {
                if (Layout == FieldLayout.GridLabel)
                {
                    return GridColumnsBacking * 2;
                }
                return GridColumnsBacking;
            }
            set
            {
                if (Layout == FieldLayout.GridLabel)
                {
                    if (value % 2 == 1)
                    {
                        value++;
                    }
                    GridColumnsBacking = value / 2;
                }
                else
                {
                    GridColumnsBacking = value;
                }
            }
        }

        public override Icon Icon
        {
            get { return Resources.Icons.ListOfFields; }
        }

        [LocalizedDisplayName(typeof(ListOfFields), "ListOfFields_Layout_DisplayName")]
        [LocalizedDescription(typeof(ListOfFields), "ListOfFields_Layout_Description")]
        [LocalizedCategory(typeof(ListOfFields), "ListOfFields_Layout_Category")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(EnumConverter<FieldLayout>))]
        public FieldLayout Layout
        {
            get { return _layout; }
            set
            {
                if (value == _layout) return;
                _layout = value;
                NeedsLayout = true;
                FireChanged();
            }
        }

        [LocalizedCategory(typeof(ListOfFields), "ListOfFields_SeparatorStyle_Category")]
        [LocalizedDisplayName(typeof(ListOfFields), "ListOfFields_SeparatorStyle_DisplayName")]
        [LocalizedDescription(typeof(ListOfFields), "ListOfFields_SeparatorStyle_Description")]
        [Browsable(false)]
        public FragmentStyle SeparatorStyle
        {
            get { return _separatorStyle; }
            // Moves the change handler from the old style to the new one and links the new style
            // to this list's CharacterStyle and to this container. Null is accepted and only
            // clears it. Layout is marked needed even when the same instance is assigned again.
            set
            {
                if (_separatorStyle != null)
                {
                    _separatorStyle.FormatChanged -= OnFragmentChanged;
                }
                _separatorStyle = value;
                if (_separatorStyle != null)
                {
                    _separatorStyle.FormatChanged += OnFragmentChanged;
                    _separatorStyle.Owner = CharacterStyle;
                    _separatorStyle.Container = this;
                    _separatorStyle.ContainerProperty = DesignPropertyCollection.NamedProperty(this, "SeparatorStyle");
                }
                NeedsLayout = true;
                FireChanged();
            }
        }

        [LocalizedDisplayName(typeof(ListOfFields), "ListOfFields_TableFormat_DisplayName")]
        [LocalizedDescription(typeof(ListOfFields), "ListOfFields_TableFormat_Description")]
        [Browsable(false)]
        [FormatSpecificProperty(FormatSpecificPropertyAttribute.FormatFlags.RTF)]
        public TableFormat TableFormat
        {
            get { return _tableFormat; }
            // Moves the style-change handler to the new format, records this list as its
            // container, and runs OnSetContainer so the format's Owner picks up the cell format of
            // an enclosing container.
            set
            {
                if (_tableFormat != null)
                {
                    _tableFormat.FormatChanged -= OnStyleChanged;
                }
                _tableFormat = value;
                if (_tableFormat != null)
                {
                    _tableFormat.FormatChanged += OnStyleChanged;
                    _tableFormat.Container = this;
                    _tableFormat.ContainerProperty = DesignPropertyCollection.NamedProperty(this, "TableFormat");
                    OnSetContainer();
                }
                NeedsLayout = true;
                FireChanged();
            }
        }

        /// <summary>
        /// Each entry in Content must be a LabeledField, so anything else is wrapped in one; the
        /// cast means a fragment that is not a ReplaceableFragment throws InvalidCastException
        /// here.
        /// </summary>
        public override void AddFragment(Fragment fragmentToAdd)
        {
            LabeledField field = fragmentToAdd as LabeledField;
            if (field == null)
            {
                field = new LabeledField(Part) {Fragment = (ReplaceableFragment) fragmentToAdd};
            }

            base.AddFragment(field);
        }

        public override object Clone()
        {
            return new ListOfFields(this);
        }

        /// <summary>
        /// Copies the layout settings after the base state. Table format and separator style are
        /// cloned rather than shared, and their setters hook this list's handlers onto the clones.
        /// NeedsLayout is set last because the setters may raise changes before everything is
        /// copied.
        /// </summary>
        public void CopyFrom(ListOfFields other)
        {
            base.CopyFrom(other);
            Layout = other.Layout;
            FlowedSeparator = other.FlowedSeparator;
            GridColumnsBacking = other.GridColumnsBacking;
            TableFormat = (TableFormat)other.TableFormat.Clone();
            SeparatorStyle = (FragmentStyle)other.SeparatorStyle.Clone();
            NeedsLayout = true;
        }

        public override IFragment CreateFragment(PartBase part)
        {
            return new ListOfFields(part);
        }

        /// <summary>
        /// Every change, including those from the property setters and the style handlers, marks
        /// the layout dirty before the base raises the event.
        /// </summary>
        public override void FireChanged()
        {
            NeedsLayout = true;
            base.FireChanged();
        }

        /// <summary>
        /// The layout result must exist before its own pre-render step can run.
        /// </summary>
        public override void PreRenderFinal(RenderedImprint imprint)
        {
            PerformLayout();

            if (_theFields != null)
            {
                _theFields.PreRenderFinal(imprint);
            }
        }


        /// <summary>
        /// In design mode an empty list renders as its display name in braces, so the user sees a
        /// placeholder. Outside design mode an empty list writes nothing.
        /// </summary>
        public override void RenderFinal(IMelmetoTextWriter writer, RenderedImprint imprint)
        {
            PerformLayout();
            
            if (imprint.RenderMode == RenderedImprint.RenderModeEnum.Design && 
                _theFields == null)
            {
                writer.Write(string.Format("{{{0}}}", DisplayName));
                return;
            }

            if (_theFields != null)
            {
                _theFields.RenderFinal(writer, imprint);
            }
        }

        /// <summary>
        /// Wraps the fields in a plain fragment collection so the designer can prune unsupported
        /// ones. It then rebuilds a LabeledFieldCollection from what is left and assigns it through
        /// the Fields setter, which replaces Content. The cast back is valid because only
        /// LabeledField entries went in.
        /// </summary>
        public override void RemoveUnsupportedFragments(TemplateDesigner designer, PartType partType, List<System.Type> specifiedTypes)
        {
            LabeledFieldCollection fields = Fields;
            FragmentCollection<Fragment> existingFields = new FragmentCollection<Fragment>();

            foreach (var field in fields)
            {
                existingFields.Add(field);
            }

            designer.RemoveUnsupportedFragments(existingFields, partType, specifiedTypes);

            var fs = new LabeledFieldCollection(Fields.Part);
            fs.AddRange(existingFields.Cast<LabeledField>());
            Fields = fs;
        }

        /// <summary>
        /// Runs EnsureLayout. If that leaves no layout result, it marks the layout as needed and
        /// runs EnsureLayout a second time; an empty list still ends with a null result, since
        /// OnLayout returns early.
        /// </summary>
        private void PerformLayout()
        {
            EnsureLayout();

            if (_theFields == null)
            {
                NeedsLayout = true;
                EnsureLayout();
            }
        }

        /// <summary>
        /// Opens the property editor on Fields; OK is returned only when EditProperty reports
        /// success, and any other outcome gives Cancel.
        /// </summary>
        public override System.Windows.Forms.DialogResult ShowSmartTag()
        {
            EnsureLayout();
            if (!Fragment.EditProperty(this, typeof(ListOfFields).GetProperty("Fields")))
            {
                return System.Windows.Forms.DialogResult.Cancel;
            }
            return System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// First field whose fragment is of the given type or derives from it; null when the
        /// collection is null or has no match.
        /// </summary>
        protected static LabeledField FindLabeledComponent(LabeledFieldCollection fragments, System.Type type)
        {
            return fragments == null ? null : fragments.FirstOrDefault(field => type.IsAssignableFrom(field.Fragment.GetType()));
        }

        /// <summary>
        /// Looks up a field by data source and property name, through a TemplateField built from
        /// them.
        /// </summary>
        protected static LabeledField FindLabeledField(LabeledFieldCollection fragments, string source, string name)
        {
            return FindLabeledField(fragments, new TemplateField(source, name), name);
        }

        /// <summary>The field that shows the property <paramref name="name"/> of the imprint type <paramref name="source"/>.</summary>
        protected static LabeledField FindLabeledField(LabeledFieldCollection fragments, System.Type source, string name)
        {
            return FindLabeledField(fragments, new TemplateField(source.GetProperty(name)), name);
        }

        /// <summary>
        /// Keeps fields whose fragment type fits the template field's fragment type, then returns
        /// the first bound to a property with exactly the given name (case-sensitive). Returns null
        /// for a null collection.
        /// </summary>
        private static LabeledField FindLabeledField(LabeledFieldCollection fragments, TemplateField theField, string name)
        {
            if (fragments == null)
            {
                return null;
            }

            return fragments.Where(field => theField.FragmentType.IsAssignableFrom(field.Fragment.GetType())).FirstOrDefault(field => field.TemplateField.PropInfo.Name.Equals(name));
        }

        /// <summary>
        /// Reuses the matching field from the supplied collection if there is one, removing it
        /// there so later lookups in that collection can't match it again. Otherwise it creates a
        /// component of the given type with its parameterless constructor and wraps it with the
        /// label, turning on HideIfBlank where supported. Either way the field is appended directly
        /// to Content.Fragments, not through AddFragment.
        /// </summary>
        protected LabeledField AddLabeledComponent(LabeledFieldCollection fragments, string label, System.Type type)
        {
            LabeledField field = FindLabeledComponent(fragments, type);
            if (field != null)
            {
                fragments.Remove(field);
            }
            else
            {
                var component = TemplateDesigner.CreateFragment(Activator.CreateInstance(type) as IInsertableObject,
                                                                    this.Part as FormatPartBase, false);
                field = new LabeledField(Part) { Fragment = (ReplaceableFragment)component, Label = label };

                if (field.FragmentCanHideIfBlank)
                {
                    ((ICanHideIfBlank)field.Fragment).HideIfBlank = true;
                }
            }
            Content.Fragments.Add(field);
            return field;
        }

        /// <summary>
        /// Looks up by data source and property name; the arguments are the same as for the typed
        /// overload.
        /// </summary>
        protected LabeledField AddLabeledField(LabeledFieldCollection fragments, string label, string source, string name)
        {
            return AddLabeledField(fragments, label, new TemplateField(source, name), name);
        }

        /// <summary>Adds a field showing the property <paramref name="name"/> of the imprint type <paramref name="source"/>.</summary>
        protected LabeledField AddLabeledField(LabeledFieldCollection fragments, string label, System.Type source, string name)
        {
            return AddLabeledField(fragments, label, new TemplateField(source.GetProperty(name)), name);
        }

        /// <summary>
        /// Works like AddLabeledComponent, but matches on the bound property. When no match exists
        /// and the created fragment is not a ReplaceableFragment, nothing is added and null is
        /// returned.
        /// </summary>
        private LabeledField AddLabeledField(LabeledFieldCollection fragments, string label, TemplateField templateField, string name)
        {
            LabeledField field = FindLabeledField(fragments, templateField, name);
            if (field != null)
            {
                fragments.Remove(field);
            }
            else
            {
                var component = TemplateDesigner.CreateFragment(templateField, (this.Part as FormatPartBase), false) as ReplaceableFragment;
                if (component != null)
                {
                    field = new LabeledField(Part) { Fragment = component, Label = label };
                    if (field.FragmentCanHideIfBlank)
                    {
                        ((ICanHideIfBlank)field.Fragment).HideIfBlank = true;
                    }
                }

            }

            if (field != null)
            {
                Content.Fragments.Add(field);
            }
            return field;
        }

        /// <summary>
        /// The as cast passes null on to CopyFrom when the source is not a ListOfFields.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            CopyFrom(other as ListOfFields);
        }

        [XmlIgnore]
        [Browsable(false)]
        public override bool TreatConstantsAsMarkup
        {
            get { return base.TreatConstantsAsMarkup; }
            set { base.TreatConstantsAsMarkup = value; }
        }

        /// <summary>
        /// Public way to run OnLayout directly, whatever the state of NeedsLayout.
        /// </summary>
        public void OnLayoutExternal()
        {
            OnLayout();
        }

        /// <summary>
        /// The layout result updates the document first, then the base does.
        /// </summary>
        public override void UpdateDom(Melmeto.Data.DOM.Rtf.RtfDocument doc)
        {
            if (_theFields != null)
            {
                _theFields.UpdateDom(doc);
            }
            base.UpdateDom(doc);
        }
        
        /// <summary>
        /// Throws away the previous result and its separator setup before rebuilding, so an empty
        /// list ends with _theFields null. Only the flowed layouts set up smart separators
        /// afterwards. The base OnSetContainer is called, not this class's override.
        /// </summary>
        protected override void OnLayout()
        {
            _theFields = null;

            ClearSeperableFragments();

            if (IsEmpty)
            {
                return;
            }

            switch (Layout)
            {
                case FieldLayout.Flowed:
                    LayoutFlowed(FlowedSeparator);
                    this.ConfigureSmartSeparators();
                    break;
                case FieldLayout.OnePerLine:
                    var newLineSeparator = Environment.NewLine;
                    LayoutFlowed(newLineSeparator);
                    this.ConfigureSmartSeparators();
                    break;
                case FieldLayout.Grid:
                    LayoutGrid();
                    break;
                case FieldLayout.GridLabel:
                    LayoutGridLabeled();
                    break;
                case FieldLayout.FieldControlsLayout:
                    LayoutFieldControls();
                    break;
            }
            base.OnSetContainer();
        }

        /// <summary>
        /// Gives the separator style the field style's class. The table format gets as its Owner
        /// the cell format of the nearest container that has one, and keeps its old owner when
        /// there is none.
        /// </summary>
        protected override void OnSetContainer()
        {
            base.OnSetContainer();

            if (FieldStyle != null && SeparatorStyle != null)
            {
                SeparatorStyle.Class = FieldStyle.Class;
            }

            if (TableFormat != null)
            {
                var c = FindContainerOfType<IHaveCellFormat>();
                if (c != null)
                {
                    TableFormat.Owner = c.CellFormat;
                }
            }
        }

        /// <summary>
        /// Clones the field's inner fragment, not the LabeledField, so the layout result never
        /// holds the fragments stored in Content.
        /// </summary>
        private static Fragment CloneFragment(ExpandableField impl, LabeledField field)
        {
            Fragment frag = field.Fragment.Clone() as Fragment;

            impl.AddFragment(frag);
            return frag;
        }

        /// <summary>
        /// Fills one grid cell with the field's label as a text block, using the label cell
        /// format's HTML tag and the label style owned by the list's constant style.
        /// </summary>
        private static void GridLayoutFieldLabel(LabeledFieldCollection fieldsCopy, int i, int curRow, int curCell, Tabulator impl, FragmentStyle constantStyle)
        {
            TextBlock textBlock = (TextBlock)impl.Rows[curRow].Cells[curCell].Content.AddComponent(typeof(TextBlock));
            ((HtmlElement)impl.Rows[curRow].Cells[curCell].HtmlTableCellProperties).Tag = fieldsCopy[i].LabelCellFormat.HtmlTag;

            textBlock.CharacterStyle = fieldsCopy[i].LabelStyle;
            textBlock.CharacterStyle.Owner = constantStyle;
            textBlock.SuspendChangeNotifications();
            textBlock.Content = fieldsCopy[i].Label;
            textBlock.TreatAsMarkup = fieldsCopy[i].TreatLabelAsMarkup;
            textBlock.ResumeChangeNotifications();
        }

        /// <summary>
        /// A label only gets its own text block when the fragment has no prefix of its own and the
        /// label is not null or empty.
        /// </summary>
        private void AddPrefixAsTextBlock(ExpandableField impl, LabeledField field)
        {
            if (field.FragmentHasPrefix)
            {
                return;
            }

            if (string.IsNullOrEmpty(field.Label))
            {
                return;
            }

            var textBlock = (TextBlock)impl.AddComponent(typeof(TextBlock));
            textBlock.SuspendChangeNotifications();
            textBlock.CharacterStyle = field.LabelStyle;
            textBlock.CharacterStyle.Owner = ConstantStyle;
            textBlock.CharacterStyle.Class = field.LabelStyle.Class;
            textBlock.Content = field.Label;
            textBlock.TreatAsMarkup = field.TreatLabelAsMarkup;
            textBlock.ResumeChangeNotifications();
        }

        /// <summary>
        /// A row condition is set only when GridColumns is 2, meaning one label/value pair per row,
        /// so the row holds this field alone. The fragment must also support HideIfBlank with it
        /// turned on and be bound to a template field; then the row's Condition takes that fragment
        /// and template field.
        /// </summary>
        private void GridLayoutCondition(Tabulator impl, int curRow, LabeledFieldCollection fieldsCopy, int i)
        {
            if (GridColumns != 2 || !fieldsCopy[i].FragmentCanHideIfBlank)
            {
                return;
            }

            if (!((ICanHideIfBlank) fieldsCopy[i].Fragment).HideIfBlank)
            {
                return;
            }

            if (!(fieldsCopy[i].Fragment is IHaveTemplateField))
            {
                return;
            }

            impl.Rows[curRow].Condition.Fragment = fieldsCopy[i].Fragment;
            impl.Rows[curRow].Condition.TemplateField = ((IHaveTemplateField) fieldsCopy[i].Fragment).TemplateField;
        }

        /// <summary>
        /// Puts a clone of the field's fragment in the data cell. A prefix on the clone is cleared
        /// because the label already has its own cell, and a missing PrefixStyle is replaced with
        /// an empty one. Replaceable fragments keep the original's style, owned by a clone of the
        /// list's CharacterStyle. A field with no fragment leaves its cell empty.
        /// </summary>
        private void GridLayoutFieldData(int curCell, Tabulator impl, int curRow, LabeledFieldCollection fieldsCopy, int i)
        {
            fieldsCopy[i].SuspendChangeNotifications();
            Fragment fragment = fieldsCopy[i].Fragment == null ? null : fieldsCopy[i].Fragment.Clone() as Fragment;
            if (fragment != null)
            {
                if (fieldsCopy[i].FragmentHasPrefix)
                {
                    var hp = (IHavePrefix)fragment;
                    hp.Prefix = string.Empty;
                    if (hp.PrefixStyle == null)
                    {
                        hp.PrefixStyle = new FragmentStyle();
                    }
                }

                var replaceable = fragment as ReplaceableFragment;
                if (replaceable != null)
                {
                    replaceable.SuspendChangeNotifications();
                    replaceable.CharacterStyle = fieldsCopy[i].Fragment.CharacterStyle;
                    replaceable.CharacterStyle.Owner = CharacterStyle.Clone();
                    replaceable.ResumeChangeNotifications();
                }

                impl.Rows[curRow].Cells[curCell].AddFragment(fragment);
                ((HtmlElement)impl.Rows[curRow].Cells[curCell].HtmlTableCellProperties).Tag = fieldsCopy[i].CellFormat.HtmlTag;
            }
            fieldsCopy[i].ResumeChangeNotifications();
        }

        /// <summary>
        /// The generated result takes this list's owner and uses the list as its container.
        /// </summary>
        private void InitCommonImplementation(ReplaceableFragment impl)
        {
            impl.Owner = Owner;
            impl.Container = this;
        }

        /// <summary>
        /// Each field's separator depends on the field after it: a newline if that field starts a
        /// new line, otherwise its FieldSeparator. The last field gets null. For fields A, B (new
        /// line) and C (separator ", "), A gets a newline, B gets ", " and C gets null.
        /// </summary>
        private void LayoutFieldControls()
        {
            var impl = new ExpandableField(Part);
            InitCommonImplementation(impl);

            var fieldsCopy = this.Fields;

            for (int i = 0; i < fieldsCopy.Count; i++)
            {
                var field = fieldsCopy[i];

                AddPrefixAsTextBlock(impl, field);

                impl.ConstantStyle = ConstantStyle;
                string nextSeparator = null;
                if (i != fieldsCopy.Count - 1)
                {
                    nextSeparator = fieldsCopy[i + 1].FieldStartsNewLine ? Environment.NewLine : fieldsCopy[i+1].FieldSeparator;
                }

                var frag = CloneFragment(impl, field);
                this.AddSeperableFragment(frag as ICanHasSmartSeparator, nextSeparator, this.SeparatorStyle);
            }

            _theFields = impl;
        }

        /// <summary>
        /// The same separator follows every field, the last one included; OnePerLine passes
        /// Environment.NewLine here.
        /// </summary>
        private void LayoutFlowed(string fieldSeparator)
        {
            var impl = new ExpandableField(Part);
            InitCommonImplementation(impl);

            foreach (LabeledField field in Fields)
            {
                AddPrefixAsTextBlock(impl, field);

                SuspendChangeNotifications();
                field.Label = field.Label;
                impl.ConstantStyle = ConstantStyle;
                ResumeChangeNotifications();

                var frag = CloneFragment(impl, field);
                this.AddSeperableFragment(frag as ICanHasSmartSeparator, fieldSeparator, this.SeparatorStyle);
            }
            _theFields = impl;
        }

        /// <summary>
        /// Builds a table GridColumnsBacking cells wide with enough rows for all fields. With 5
        /// fields and 2 columns that is ceiling(5/2) = 3 rows, and the last row keeps one empty
        /// cell.
        /// </summary>
        private void LayoutGrid()
        {
            var impl = new Tabulator(Part);
            InitCommonImplementation(impl);
            ((HtmlElement)impl.HtmlTableProperties).Tag = TableFormat.HtmlTag;

            LabeledFieldCollection fieldsCopy = this.Fields;
            impl.Rows = MakeRowCollection(GridColumnsBacking, (int) Math.Ceiling((float) fieldsCopy.Count/GridColumnsBacking), TableFormat.Alignment.HtmlStyle);

            int curRow = 0;
            int curCell = 0;
            for (int i = 0; i < fieldsCopy.Count; i++)
            {
                // Without a prefix, a non-empty label becomes a text block in the same cell as the
                // value. Otherwise the label style is set up on the original fragment's prefix
                // just before that fragment is cloned.
                if (!fieldsCopy[i].FragmentHasPrefix && !string.IsNullOrEmpty(fieldsCopy[i].Label))
                {
                    TextBlock labelBlock = (TextBlock)impl.Rows[curRow].Cells[curCell].Content.AddComponent(typeof(TextBlock));

                    labelBlock.SuspendChangeNotifications();
                    labelBlock.CharacterStyle = fieldsCopy[i].LabelStyle;
                    labelBlock.CharacterStyle.Owner = ConstantStyle.Clone();
                    labelBlock.CharacterStyle.Class = fieldsCopy[i].LabelStyle.Class;
                    labelBlock.Content = fieldsCopy[i].Label;
                    labelBlock.TreatAsMarkup = fieldsCopy[i].TreatLabelAsMarkup;
                    labelBlock.ResumeChangeNotifications();
                }
                else
                {
                    fieldsCopy[i].SuspendChangeNotifications();
                    fieldsCopy[i].Label = fieldsCopy[i].Label;
                    fieldsCopy[i].LabelStyle = fieldsCopy[i].LabelStyle;
                    fieldsCopy[i].LabelStyle.Owner = ConstantStyle.Clone();
                    fieldsCopy[i].LabelStyle.Class = fieldsCopy[i].LabelStyle.Class;
                    if (fieldsCopy[i].FragmentHasPrefix)
                    {
                        ((IHavePrefix)fieldsCopy[i].Fragment).PrefixStyle = fieldsCopy[i].LabelStyle;
                        ((IHavePrefix)fieldsCopy[i].Fragment).PrefixStyle.Owner = ConstantStyle;
                    }
                    fieldsCopy[i].ResumeChangeNotifications();
                }

                impl.Rows[curRow].Cells[curCell].AddFragment(fieldsCopy[i].Fragment.Clone() as Fragment);
                ((HtmlElement)impl.Rows[curRow].Cells[curCell].HtmlTableCellProperties).Tag =
                    fieldsCopy[i].CellFormat.HtmlTag;

                // As in GridLayoutCondition, only a one-column grid ties the row's condition to
                // the field, since the row then holds that field alone.
                if (GridColumnsBacking == 1 && fieldsCopy[i].FragmentCanHideIfBlank && ((ICanHideIfBlank)fieldsCopy[i].Fragment).HideIfBlank && fieldsCopy[i].Fragment is IHaveTemplateField)
                {
                    impl.Rows[curRow].Condition.Fragment = fieldsCopy[i].Fragment;
                    impl.Rows[curRow].Condition.TemplateField = ((IHaveTemplateField)fieldsCopy[i].Fragment).TemplateField;
                }

                // Moves to the next row once the cell index reaches the table's width.
                curCell++;
                if (curCell == impl.TableSize.Width)
                {
                    curCell = 0;
                    curRow++;
                }
            }
            _theFields = impl;
        }

        /// <summary>
        /// Each field takes a label cell and then a data cell, so the table is _gridColumns * 2
        /// cells wide. With 5 fields and 2 pairs per row that is 4 columns and ceiling(10/4) = 3
        /// rows, the last holding a single pair.
        /// </summary>
        private void LayoutGridLabeled()
        {
            var impl = new Tabulator(Part);
            InitCommonImplementation(impl);
            ((HtmlElement)impl.HtmlTableProperties).Tag = TableFormat.HtmlTag;

            LabeledFieldCollection fieldsCopy = this.Fields;
            impl.Rows = MakeRowCollection(_gridColumns * 2, (int) Math.Ceiling((float) (fieldsCopy.Count*2)/(_gridColumns*2)), TableFormat.Alignment.HtmlStyle);

            int curRow = 0;
            int curCell = 0;
            for (int i = 0; i < fieldsCopy.Count; i++)
            {
                GridLayoutFieldLabel(fieldsCopy, i, curRow, curCell, impl, ConstantStyle);
                curCell++;

                GridLayoutFieldData(curCell, impl, curRow, fieldsCopy, i);
                GridLayoutCondition(impl, curRow, fieldsCopy, i);
                
                // The index has already moved past the label cell, so this second step moves past
                // the data cell before checking for a row wrap.
                if (++curCell == impl.TableSize.Width)
                {
                    curCell = 0;
                    curRow++;
                }
            }
            _theFields = impl;
        }

        /// <summary>
        /// Creates rowCount rows, each with columnCount empty cells, and gives each row's tr
        /// element the alignment style; a row count of zero gives an empty collection.
        /// </summary>
        private TabulatorRowCollection MakeRowCollection(int columnCount, int rowCount, string style)
        {
            TabulatorRowCollection rows = new TabulatorRowCollection();

            for (int i = 0; i < rowCount; i++)
            {
                TabulatorRow row = new TabulatorRow
                                   {
                                       HtmlTableRowProperties = new HtmlTableRowElement("<tr>") { Style = style }
                                   };

                for (int x = 0; x < columnCount; x++)
                {
                    row.Cells.Add(new TabulatorCell());
                }

                rows.Add(row);
            }
            
            return rows;
        }
        

        /// <summary>
        /// Disposes the layout result and unhooks the handlers from the separator style and table
        /// format, which leaves those objects holding no reference to this list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (_theFields != null)
            {
                _theFields.Dispose();
                _theFields = null;
            }
            if (_separatorStyle != null)
            {
                _separatorStyle.FormatChanged -= OnFragmentChanged;
                _separatorStyle = null;
            }
            if (_tableFormat != null)
            {
                _tableFormat.FormatChanged -= OnStyleChanged;
                _tableFormat = null;
            }
        }
    }
}
