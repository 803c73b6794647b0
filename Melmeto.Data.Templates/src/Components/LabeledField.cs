/*
 * Pairs a replaceable fragment with a text label, a label style and two cell formats (one for the
 * label cell, one for the field cell), plus the line-break and separator settings used when fields
 * flow in a ListOfFields. When the fragment implements IHavePrefix, the label text and style are
 * read from and written to the fragment's prefix, while the serialization properties expose the
 * values held here. Each style or format setter moves the FormatChanged handler to the new object,
 * points the object back at this field and calls OnSetContainer, which finds owners by walking up
 * the containers. ContainedProperties builds the designer's property list, which changes with the
 * enclosing list's layout and whether the output format is HTML.
 */
using System;
using Melmeto.Common;
using Melmeto.Data.Converters;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;

namespace Melmeto.Data.Templates.Components
{
	[Serializable]
	public class LabeledField: FragmentWrapper, IComparable<LabeledField>, ICopy<LabeledField>, IHaveFragments
	{
		private CellFormat _fieldCellFormat;
		private bool _fieldStartsNewLine;
		/// <summary>
		/// Default separator between fields on one line; the FieldSeparator setter turns an empty
		/// string into a single space.
		/// </summary>
		private string _fieldSeparator = " ● ";
		private string _label;
		private CellFormat _labelCellFormat;
		private FragmentStyle _labelStyle;
		private bool _treatLabelAsMarkup;
		/// <summary>
		/// The style and formats are assigned through their setters so each one gets the change
		/// handler and its container link straight away.
		/// </summary>
		public LabeledField()
		{
			LabelStyle = new FragmentStyle();
			LabelCellFormat = new CellFormat();
			CellFormat = new CellFormat();
		}

		public LabeledField(PartBase part) : base(part)
		{
			LabelStyle = new FragmentStyle();
			LabelCellFormat = new CellFormat();
			CellFormat = new CellFormat();
		}

		/// <summary>
		/// Sets TreatLabelAsMarkup after base(other); unlike the other constructors, it does not
		/// create LabelStyle or either cell format itself.
		/// </summary>
		public LabeledField(LabeledField other)
			: base(other)
		{
			TreatLabelAsMarkup = other.TreatLabelAsMarkup;
		}

		#region FragmentWrapper

		[Browsable(false)]
		[LocalizedDisplayName(typeof(LabeledField), "LabeledField_CellFormat_DisplayName")]
		public CellFormat CellFormat
		{
			get { return _fieldCellFormat; }
			// The handler is removed from the old format before the swap, so a replaced format no
			// longer raises OnStyleChanged here; assigning null skips the wiring and only calls
			// FireChanged.
			set
			{
				if (_fieldCellFormat != null)
					_fieldCellFormat.FormatChanged -= OnStyleChanged;
				_fieldCellFormat = value;
				if (_fieldCellFormat != null)
				{
					_fieldCellFormat.FormatChanged += OnStyleChanged;
					_fieldCellFormat.Container = this;
					_fieldCellFormat.ContainerProperty = DesignPropertyCollection.NamedProperty(this, "CellFormat");
					// OnSetContainer runs again so the new format picks up the row or table owner
					// and the label cell copies it.
					OnSetContainer();
				}
				FireChanged();
			}
		}

		[XmlIgnore]
		[Browsable(false)]
		public override DesignPropertyCollection ContainedProperties
		{
			get
			{
				var outer = new DesignPropertyCollection();

				// GridLabel is the layout used when no enclosing ListOfFields is found.
				var layout = ListOfFields.FieldLayout.GridLabel;
				var listOfFields = this.FindContainerOfType<ListOfFields>();
				if (listOfFields != null)
					layout = listOfFields.Layout;

				var labelCategory =
					new DesignPropertyCollection(string.Format(Resources.Localize.LabeledField_ContainedProperties__0__Label, Fragment.InsertableObject.DisplayName));
				labelCategory.AddObject(LabelStyle);

				// The label cell format and the markup option are offered only for the GridLabel
				// layout with HTML output.
				if (layout == ListOfFields.FieldLayout.GridLabel && FormatSpecificPropertyAttribute.Format == FormatSpecificPropertyAttribute.FormatFlags.Html)
				{
					labelCategory.AddRange(LabelCellFormat.DynamicProperties);
					labelCategory.AddProperty(this, "TreatLabelAsMarkup");
				}

				outer.Add(new DesignProperty(this, labelCategory)
				{
					SetCategory = Resources.Localize.LabeledField_ContainedProperties_Fields,
					SetDescription = Resources.Localize.LabeledField_ContainedProperties_A_string_of_text_that_appears_before_the_field__expand_for_more_properties,
					SetEditor = editorType => IndirectUITypeEditor.GetEditor(this, DesignPropertyCollection.NamedProperty(this, "Label"), editorType),
					SetTypeConverter = new IndirectPropertyTypeConverter(this, DesignPropertyCollection.NamedProperty(this, "Label"))
				});

				var fieldCategory = new DesignPropertyCollection(string.Format(
					Resources.Localize.LabeledField_ContainedProperties__0__Field, Fragment.InsertableObject.DisplayName));

				fieldCategory.AddRange(DesignPropertyCollection.AllProperties(Fragment));

				// With a prefix-capable fragment, the fragment's own Prefix entry is removed,
				// because the Label entry above edits that same prefix.
				if (FragmentHasPrefix)
					fieldCategory.RemoveProperty(Fragment, DesignProperty.UniqueName(Fragment, "Prefix"));

				// The field cell's properties appear for both grid layouts, and only for HTML
				// output.
				if ((layout == ListOfFields.FieldLayout.Grid || layout == ListOfFields.FieldLayout.GridLabel)
				    && FormatSpecificPropertyAttribute.Format == FormatSpecificPropertyAttribute.FormatFlags.Html)
					fieldCategory.AddRange(CellFormat.DynamicProperties);

				outer.Add(new DesignProperty(this, fieldCategory)
				{
					SetCategory = Resources.Localize.LabeledField_ContainedProperties_Fields,
					SetDescription = Resources.Localize.LabeledField_ContainedProperties_The_field__expand_for_more_properties
				});

				// The layout entries appear only in FieldControlsLayout and are skipped for the
				// first field in the list.
				if (layout == ListOfFields.FieldLayout.FieldControlsLayout && listOfFields != null
				    && listOfFields.Fields[0] != this)
				{
					var layoutCategory = new DesignPropertyCollection(string.Format(Resources.Localize.LabeledField_ContainedProperties__0__Layout,
					                                                Fragment.InsertableObject.DisplayName));
					layoutCategory.AddProperty(this, "FieldStartsNewLine");

					// A separator is only offered while the field stays on the same line as the
					// one before it.
					if (!FieldStartsNewLine)
						layoutCategory.AddProperty(this, "FieldSeparator");

					outer.Add(new DesignProperty(this, layoutCategory)
					          	{
												  SetCategory = Resources.Localize.LabeledField_ContainedProperties_Fields,
												  SetDescription = Resources.Localize.LabeledField_ContainedProperties_The_field_layout__expand_for_more_properties
					          	});
				}

				if (ShowFragmentName)
					fieldCategory.AddProperty(this, "FragmentDisplayName");

				if (FragmentCanHideIfBlank)
					outer.AddProperty(Fragment as ICanHideIfBlank, "HideIfBlank",
										string.Format("{0} {1}", Fragment.InsertableObject.DisplayName,
										Resources.Localize.FormatableStringFragment_HideIfBlank_DisplayName), 
										Resources.Localize.LabeledField_ContainedProperties_Fields);

				// The base class's properties come after all of the field-specific entries.
				outer.AddRange(base.ContainedProperties);
				return outer;
			}
		}

		[Browsable(false)]
		[XmlIgnore]
		public override DesignPropertyCollection DynamicProperties
		{
			// Returns an empty set; this field exposes its settings through ContainedProperties
			// instead.
			get { return new DesignPropertyCollection(); }
		}

		#endregion

		[Browsable(false)]
		[LocalizedDisplayName(typeof(LabeledField), "LabeledField_FieldSeparator_DisplayName")]
		[LocalizedDescription(typeof(LabeledField), "LabeledField_FieldSeparator_Description")]
		[Editor(typeof(FieldSeparatorEditor), typeof(UITypeEditor))]
		public string FieldSeparator
		{
			get { return _fieldSeparator; }
			set
			{
				// Only an empty string is replaced; null is stored as given.
				if (value == string.Empty)
					value = " ";

				_fieldSeparator = value;

				NeedsLayout = true;

				FireChanged();
			}
		}

		[Browsable(false)]
		[LocalizedDisplayName(typeof(LabeledField), "LabeledField_FieldStartsNewLine_DisplayName")]
		[LocalizedDescription(typeof(LabeledField), "LabeledField_FieldStartsNewLine_Description")]
		[RefreshProperties(RefreshProperties.All)]
		public bool FieldStartsNewLine
		{
			get { return _fieldStartsNewLine; }
			set
			{
				_fieldStartsNewLine = value;

				NeedsLayout = true;

				FireChanged();
			}
		}

		[Browsable(true)]
		[LocalizedDisplayName(typeof(LabeledField), "LabeledField_Fragment_DisplayName")]
		[LocalizedDescription(typeof(LabeledField), "LabeledField_Fragment_Description")]
		public string FragmentDisplayName
		{
			get
			{
				// Gives an empty name when the fragment is not an InsertableComponent, and the
				// setter then drops the value without raising a change.
				return (Fragment as InsertableComponent != null) ? ((InsertableComponent)Fragment).DisplayName : string.Empty;
			}
			set
			{
				if (Fragment as InsertableComponent != null)
				{
					((InsertableComponent)Fragment).DisplayName = value;
					FireChanged();
				}

			}
		}

		[Browsable(false)]
		public bool ShowFragmentName { get; set; }

		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[Browsable(false)]
		public override ReplaceableFragment Fragment
		{
			get { return base.Fragment; }
			set
			{
				base.Fragment = value;
				// Each time a prefix-capable fragment is assigned, its PrefixExcludesFieldStyle is
				// set to true.
				if (Fragment != null && FragmentHasPrefix)
					((IHavePrefix)Fragment).PrefixExcludesFieldStyle = true;
			}
		}

		[XmlIgnore]
		[Browsable(false)]
		public bool FragmentCanHideIfBlank
		{
			get { return Fragment is ICanHideIfBlank; }
		}

		[XmlIgnore]
		[Browsable(false)]
		public bool FragmentHasPrefix
		{
			get { return Fragment is IHavePrefix; }
		}

		[XmlIgnore]
		[Browsable(false)]
		public bool FragmentHasSuffix
		{
			get { return Fragment is IHaveSuffix; }
		}

		[XmlIgnore]
		[Browsable(false)]
		[Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
		[RefreshProperties(RefreshProperties.All)]
		public string Label
		{
			get
			{
				// A non-empty prefix takes precedence over the local label. For example, if the
				// prefix is "Name:" and _label is "X", the getter returns "Name:". If the prefix
				// is empty, it returns "X".
				if (FragmentHasPrefix && !String.IsNullOrEmpty(((IHavePrefix)Fragment).Prefix))
					return ((IHavePrefix)Fragment).Prefix;
				return _label;
			}
			set
			{
				// Writes the prefix (when there is one) and the local copy together, so both hold
				// the same text afterwards.
				if (FragmentHasPrefix)
					((IHavePrefix)Fragment).Prefix = value;
				_label = value;
				FireChanged();
			}
		}

		[Browsable(false)]
		[LocalizedDisplayName(typeof(ExpandableField), "ExpandableField_TreatConstantsAsMarkup_DisplayName")]
		[LocalizedDescription(typeof(ExpandableField), "ExpandableField_TreatConstantsAsMarkup_Description")]
		[LocalizedCategory(typeof(ExpandableField), "ExpandableField_TreatConstantsAsMarkup_Category")]
		[DefaultValue(false)]
		public bool TreatLabelAsMarkup
		{
			get { return _treatLabelAsMarkup; }
			set
			{
				_treatLabelAsMarkup = value;
				NeedsLayout = true;
				FireChanged();
			}
		}

		[Browsable(false)]
		[LocalizedDisplayName(typeof(LabeledField), "LabeledField_LabelCellFormat_DisplayName")]
		[FormatSpecificProperty(FormatSpecificPropertyAttribute.FormatFlags.Html)]
		public CellFormat LabelCellFormat
		{
			get { return _labelCellFormat; }
			set
			{
				if (_labelCellFormat != null)
					_labelCellFormat.FormatChanged -= OnStyleChanged;
				_labelCellFormat = value;
				if (_labelCellFormat != null)
				{
					_labelCellFormat.FormatChanged += OnStyleChanged;
					_labelCellFormat.Container = this;
					_labelCellFormat.ContainerProperty = DesignPropertyCollection.NamedProperty(this, "LabelCellFormat");
					OnSetContainer();
				}
				FireChanged();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[XmlElement(ElementName = "Label")]
		public string LabelSerialization
		{
			// Serializes through Label, so a prefix-backed label is what gets written, run through
			// GetFix and restored through SetFix.
			get { return InsertableComponent.GetFix(Label); }
			set { Label = InsertableComponent.SetFix(value); }
		}

		[XmlIgnore]
		[Browsable(false)]
		[LocalizedDisplayName(typeof(LabeledField), "LabeledField_LabelStyle_DisplayName")]
		[FormatSpecificProperty(FormatSpecificPropertyAttribute.FormatFlags.All)]
		public FragmentStyle LabelStyle
		{
			// With a prefix-capable fragment, the label style is the fragment's PrefixStyle and
			// _labelStyle is not read.
			get { return FragmentHasPrefix ? ((IHavePrefix)Fragment).PrefixStyle : _labelStyle; }
			set
			{
				if (FragmentHasPrefix)
					((IHavePrefix)Fragment).PrefixStyle = value;
				// SetLabelStyle runs in both cases, so _labelStyle tracks the value and is wired
				// to OnStyleChanged and this container.
				SetLabelStyle(value);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[XmlElement(ElementName = "LabelStyle")]
		public FragmentStyle LabelStyleSerialization
		{
			// Gives null when the fragment has a prefix, because the label style then lives in the
			// fragment's PrefixStyle.
			get { return !FragmentHasPrefix ? _labelStyle : null; }
			set { SetLabelStyle(value); }
		}

		#region IComparable<LabeledField> Members

		public override object Clone()
		{
			return new LabeledField(this);
		}

		/// <summary>
		/// Any object that is not a LabeledField becomes null and therefore compares as -1.
		/// </summary>
		public override int CompareTo(object obj)
		{
			return CompareTo(obj as LabeledField);
		}

		public int CompareTo(LabeledField other)
		{
			// A null argument always gives -1, and any other comparison is left to the base class.
			if (other == null)
				return -1;
			return base.CompareTo(other);
		}

		#endregion

		#region ICopy<LabeledField> Members

		/// <summary>
		/// The base copy runs first, so this field's Fragment is in place before Label and
		/// FragmentDisplayName write through to it. The styles and formats are cloned, so the two
		/// fields never share objects that raise OnStyleChanged. The label style is taken from
		/// other._labelStyle, not from the prefix-aware LabelStyle.
		/// </summary>
		public void CopyFrom(LabeledField other)
		{
			base.CopyFrom(other);
			Label = other.Label;
			SetLabelStyle(other._labelStyle.Clone() as FragmentStyle);
			LabelCellFormat = other.LabelCellFormat.Clone() as CellFormat;
			CellFormat = other.CellFormat.Clone() as CellFormat;
			ShowFragmentName = other.ShowFragmentName;
			FieldStartsNewLine = other.FieldStartsNewLine;
			FieldSeparator = other.FieldSeparator;
			FragmentDisplayName = other.FragmentDisplayName;
			TreatLabelAsMarkup = other.TreatLabelAsMarkup;
		}

		#endregion

		public override string ToString()
		{
			if (Fragment == null)
				return "Uninitialized asset";

			return string.Format("LabeledField for {0}", Fragment.InsertableObject.DisplayName);
		}

		protected override void InternalCopyFrom(object other)
		{
			CopyFrom(other as LabeledField);
		}

		/// <summary>
		/// The base class runs first, then the label style is linked to its owner, then the cell
		/// formats are.
		/// </summary>
		protected override void OnSetContainer()
		{
			base.OnSetContainer();
			InheritLabelStyle();
			FormatCell();
		}

		/// <summary>
		/// The nearest row format wins over a table format, and if neither is found the owner stays
		/// as it was. The label cell then copies the field cell's owner and class, and this is
		/// skipped if either format is null.
		/// </summary>
		private void FormatCell()
		{
			var row = this.FindContainerOfType<IHaveRowFormat>();
			var table = this.FindContainerOfType<IHaveTableFormat>();
			if (row != null)
			{
				if (CellFormat != null)
					CellFormat.Owner = row.RowFormat;
			}
			else if (table != null)
			{
				if (CellFormat != null)
					CellFormat.Owner = table.TableFormat;
			}

			if (CellFormat == null)
				return;
			if (LabelCellFormat == null)
				return;

			LabelCellFormat.Owner = CellFormat.Owner;
			LabelCellFormat.Class = CellFormat.Class;
		}

		/// <summary>
		/// The label style's owner is the enclosing fragment's CharacterStyle and its class is the
		/// host's ConstantStyle, and each is set only when that container is found.
		/// </summary>
		private void InheritLabelStyle()
		{
			var frag = this.FindContainerOfType<ReplaceableFragment>();
			if (frag != null)
				if (LabelStyle != null)
					LabelStyle.Owner = frag.CharacterStyle;

			var host = this.FindContainerOfType<IHaveClassStyles>();
			if (host == null)
				return;

			if (LabelStyle != null)
				LabelStyle.Class = host.ConstantStyle;
		}

		/// <summary>
		/// Wraps the single fragment in a list so the designer's list-based filter can be reused.
		/// An empty list afterwards means the fragment was unsupported, so Fragment is cleared.
		/// </summary>
		public void RemoveUnsupportedFragments(TemplateDesigner designer, PartType partType, List<Type> specifiedTypes)
		{
			var list = new FragmentCollection<Fragment> { Fragment };
			designer.RemoveUnsupportedFragments(list, partType, specifiedTypes);
			if (list.Count == 0)
				Fragment = null;
		}

		/// <summary>
		/// Subscribes to FormatChanged on the new style; a null argument throws.
		/// </summary>
		private void SetLabelStyle(FragmentStyle labelStyle)
		{
			if (_labelStyle != null)
				_labelStyle.FormatChanged -= OnStyleChanged;
			_labelStyle = labelStyle;
			_labelStyle.FormatChanged += OnStyleChanged;
			_labelStyle.Container = this;
			_labelStyle.ContainerProperty = DesignPropertyCollection.NamedProperty(this, "LabelStyle");
			OnSetContainer();
		}

		/// <summary>
		/// After base disposal, each format and the style has its handler detached and its
		/// reference cleared, and null ones are skipped.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (_fieldCellFormat != null)
			{
				_fieldCellFormat.FormatChanged -= OnStyleChanged;
				_fieldCellFormat = null;
			}
			if (_labelCellFormat != null)
			{
				_labelCellFormat.FormatChanged -= OnStyleChanged;
				_labelCellFormat = null;
			}
			if (_labelStyle != null)
			{
				_labelStyle.FormatChanged -= OnStyleChanged;
				_labelStyle = null;
			}
		}
	}
}
