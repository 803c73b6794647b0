#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Text;
using System.Web.UI.WebControls;
using System.Xml.Serialization;

using Melmeto.Common;
using Melmeto.Common.Interfaces;
using Melmeto.Data.Converters.Resources;
using Localize = Melmeto.Data.Converters.Resources.Localize;

#endregion

namespace Melmeto.Data.Converters
{
	/// <summary>
	/// Base style shared by HTML format objects; child formats are subscribed through their setters
	/// so that any nested change raises this object's change notification.
	/// </summary>
	[Serializable]
	public abstract class SharedFormat : FormatBase, IProvideDynamicProperties, IHaveOwner, IHaveContainer, IHaveClass, IEquatable<SharedFormat>, ICustomTypeDescriptor
	{
		private Align _alignment;
		private ColorInfo _backgroundColor;
		private Borders _border;
		/// <summary>
		/// Links back to class, container and owner are weak and not serialized, so a format never
		/// keeps its owning objects alive and a deserialized copy has no links until they are set
		/// again.
		/// </summary>
		[NonSerialized]
		private WeakReference _class;
		[NonSerialized]
		private WeakReference _container;
		[NonSerialized]
		private PropertyDescriptor _containerProp;
		private string _custom;
		private SizedFormat _height;
		[NonSerialized]
		private WeakReference _owner;
		private SizedFormat _width;

		/// <summary>
		/// Initializes a new instance of the <see cref = "SharedFormat" /> class.
		/// </summary>
		public SharedFormat()
		{
			// Every child format is created here, so the rest of the class reads Width, Height,
			// Border, Alignment and BackgroundColorInfo without null checks.
			Width = new SizedFormat();
			Height = new SizedFormat();
			Border = new Borders();
			Alignment = new Align();
			BackgroundColorInfo = new ColorInfo();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref = "SharedFormat" /> class.
		/// </summary>
		/// <param name = "other">The other.</param>
		public SharedFormat(SharedFormat other)
			: base(other)
		{
			// Children are cloned rather than shared, so editing the copy never changes the
			// source; owner and container are only re-linked, not copied.
			Width = other.Width.Clone() as SizedFormat;
			Height = other.Height.Clone() as SizedFormat;
			Border = other.Border.Clone() as Borders;
			Alignment = other.Alignment.Clone() as Align;
			BackgroundColorInfo = other.BackgroundColorInfo.Clone() as ColorInfo;
			Custom = other.Custom;
			Owner = other.Owner;
			Container = other.Container;
		}

		/// <summary>
		/// Gets the effective (possibly inherited) background color information.
		/// </summary>
		/// <value>The effective background color info.</value>
		[Browsable(false)]
		[XmlIgnore]
		public ColorInfo EffectiveBackgroundColorInfo
		{
			// Resolves an inherited background color by property name, so renaming
			// BackgroundColorInfo breaks this lookup.
			get { return InheritedPropertyHelper.GetEffectiveValue<ColorInfo>(this, "BackgroundColorInfo"); }
		}

		/// <summary>
		/// Gets a value indicating whether a SharedFormat has any content set. Used to determine whether a Shared Format should be serialized.
		/// </summary>
		/// <value><c>true</c> if the object has effect; otherwise, <c>false</c>.</value>
		[Browsable(false)]
		[XmlIgnore]
		public override bool HasEffect
		{
			// Custom counts here, but Alignment is left out of HtmlStyle, so a format with only an
			// alignment set has effect yet renders no style.
			get { return Width.HasEffect || Height.HasEffect || Border.HasEffect || Alignment.HasEffect || BackgroundColorInfo.IsEmpty == false || String.IsNullOrEmpty(Custom) == false; }
		}

		/// <summary>
		/// Gets the HTML representation of this style
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public override string HtmlStyle
		{
			get
			{
				var html = new StringBuilder();
				if (Width.HasEffect)
				{
					html.AppendFormat("width: {0}; ", Width.HtmlStyle);
				}
				if (Height.HasEffect)
				{
					html.AppendFormat("height: {0}; ", Height.HtmlStyle);
				}
				if (Border.HasEffect)
				{
					html.Append(Border.HtmlStyle);
				}
				// Uses the effective (possibly inherited) color, while HasEffect tests only the
				// local BackgroundColorInfo.
				if (EffectiveBackgroundColorInfo.IsEmpty == false)
				{
					html.AppendFormat("background-color: {0}; ", EffectiveBackgroundColorInfo.Color);
				}
				// Custom is appended verbatim as the last item, so it should end with its own
				// separator if more style text follows.
				if (String.IsNullOrEmpty(Custom) == false)
				{
					html.Append(Custom);
				}
				return html.ToString();
			}
		}

		/// <summary>
		/// Gets or sets the align.
		/// </summary>
		/// <value>The align.</value>
		[LocalizedDisplayName(typeof(SharedFormat), "SharedFormat_Alignment_DisplayName")]
		[LocalizedCategory(typeof(SharedFormat), "SharedFormat_Alignment_Category")]
		[LocalizedDescription(typeof(SharedFormat), "SharedFormat_Alignment_Description")]
		[FormatSpecificProperty(FormatSpecificPropertyAttribute.FormatFlags.Html)]
		public Align Alignment
		{
			get { return _alignment; }
			// The handler moves from the old child to the new one, so a replaced child stops
			// raising changes here; null is accepted and simply leaves nothing subscribed.
			set
			{
				if (_alignment != null)
				{
					_alignment.FormatChanged -= OnChanged;
				}
				_alignment = value;
				if (_alignment != null)
				{
					_alignment.FormatChanged += OnChanged;
				}
				FireChanged();
			}
		}

		/// <summary>
		/// Gets or sets the color of the background.
		/// </summary>
		/// <value>The color of the background.</value>
		[XmlIgnore]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Editor(typeof(UITypeEditorInheritedColor), typeof(UITypeEditor))]
		[LocalizedDescription(typeof(SharedFormat), "SharedFormat_BackgroundColor_Description")]
		[LocalizedDisplayName(typeof(SharedFormat), "SharedFormat_BackgroundColor_DisplayName")]
		[LocalizedCategory(typeof(SharedFormat), "SharedFormat_BackgroundColor_Category")]
		[TypeConverter(typeof(InheritedPropertyTypeConverter<WebColorConverter>))]
		[FormatSpecificProperty(FormatSpecificPropertyAttribute.FormatFlags.Html)]
		public Color BackgroundColor
		{
			get { return BackgroundColorInfo.ToColor(); }
			set { BackgroundColorInfo = ColorInfo.FromColor(value); }
		}

		/// <summary>
		/// Gets or sets the background color.
		/// </summary>
		/// <value>The background color.</value>
		[Browsable(false)]
		public ColorInfo BackgroundColorInfo
		{
			get { return _backgroundColor; }
			set
			{
				// Compared by reference, so assigning an equal but distinct ColorInfo still raises
				// a change.
				if (!ReferenceEquals(_backgroundColor, value))
				{
					_backgroundColor = value;
					FireChanged();
				}
			}
		}

		/// <summary>
		/// Gets the border.
		/// </summary>
		/// <value>The border.</value>
		[Browsable(false)]
		[LocalizedDisplayName(typeof(SharedFormat), "SharedFormat_Border_DisplayName")]
		[LocalizedDescription(typeof(SharedFormat), "SharedFormat_Border_Description")]
		[LocalizedCategory(typeof(SharedFormat), "SharedFormat_Border_Category")]
		[FormatSpecificProperty(FormatSpecificPropertyAttribute.FormatFlags.Html)]
		public Borders Border
		{
			get { return _border; }
			set
			{
				if (_border != null)
				{
					_border.FormatChanged -= OnChanged;
				}
				_border = value;
				if (_border != null)
				{
					// Border style names are built from this root, so it is set each time a new
					// Borders is assigned.
					_border.AttributeRoot = "border";
					_border.FormatChanged += OnChanged;
				}
				FireChanged();
			}
		}

		/// <summary>
		/// Gets or sets extra CSS style information
		/// </summary>
		/// <value>The custom CSS.</value>
		[LocalizedDescription(typeof(SharedFormat), "SharedFormat_Custom_Description")]
		[LocalizedCategory(typeof(SharedFormat), "SharedFormat_Custom_Category")]
		[AdvancedProperty(true)]
		[LocalizedDisplayName(typeof(SharedFormat), "SharedFormat_Custom_DisplayName")]
		[Editor("Melmeto.Common.UI.HtmlEditor.UserInterface.TypeEditors.UITypeEditorStyleStyle, Melmeto.Common.UI.HtmlEditor, Culture=neutral, PublicKeyToken=1123eb20e0421193", typeof(UITypeEditor))]
		public string Custom
		{
			get { return _custom; }
			set
			{
				if (_custom != value)
				{
					_custom = value;
					FireChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the height.
		/// </summary>
		/// <value>The height.</value>
		[LocalizedDisplayName(typeof(SharedFormat), "SharedFormat_Height_DisplayName")]
		[LocalizedDescription(typeof(SharedFormat), "SharedFormat_Height_Description")]
		[LocalizedCategory(typeof(SharedFormat), "SharedFormat_Height_Category")]
		[FormatSpecificProperty(FormatSpecificPropertyAttribute.FormatFlags.Html)]
		public virtual SizedFormat Height
		{
			get { return _height; }
			set
			{
				if (_height != null)
				{
					_height.FormatChanged -= OnChanged;
				}
				_height = value;
				if (_height != null)
				{
					_height.FormatChanged += OnChanged;
				}
				FireChanged();
			}
		}

		/// <summary>
		/// Gets or sets the width.
		/// </summary>
		/// <value>The width.</value>
		[LocalizedDisplayName(typeof(SharedFormat), "SharedFormat_Width_DisplayName")]
		[LocalizedDescription(typeof(SharedFormat), "SharedFormat_Width_Description")]
		[LocalizedCategory(typeof(SharedFormat), "SharedFormat_Width_Category")]
		[FormatSpecificProperty(FormatSpecificPropertyAttribute.FormatFlags.Html)]
		public virtual SizedFormat Width
		{
			get { return _width; }
			set
			{
				if (_width != null)
				{
					_width.FormatChanged -= OnChanged;
				}
				_width = value;
				if (_width != null)
				{
					_width.FormatChanged += OnChanged;
				}
				FireChanged();
			}
		}

		/// <summary>
		/// Equalses the specified obj.
		/// </summary>
		/// <param name = "obj">The obj.</param>
		public override bool Equals(object obj)
		{
			return Equals(obj as SharedFormat);
		}

		/// <summary>
		/// Gets the hash code.
		/// </summary>
		public override int GetHashCode()
		{
			// The hash comes from the base class, while Equals compares content.
			return base.GetHashCode();
		}

		/// <summary>
		/// Determines if the BackgroundColor should be serialised.
		/// </summary>
		public bool ShouldSerializeBackgroundColor()
		{
			return BackgroundColorInfo.IsEmpty == false;
		}

		#region ICustomTypeDescriptor Members

		/// <summary>
		/// Gets the properties.
		/// </summary>
		/// <param name = "attributes">The attributes.</param>
		public virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			return FormatSpecificPropertyAttribute.GetProperties(this, attributes, true);
		}

		/// <summary>
		/// Gets the attributes.
		/// </summary>
		public AttributeCollection GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		/// <summary>
		/// Gets the name of the class.
		/// </summary>
		public string GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		/// <summary>
		/// Gets the name of the component.
		/// </summary>
		public string GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		/// <summary>
		/// Gets the converter.
		/// </summary>
		public TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		/// <summary>
		/// Gets the default event.
		/// </summary>
		public EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		/// <summary>
		/// Gets the default property.
		/// </summary>
		public PropertyDescriptor GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, true);
		}

		/// <summary>
		/// Gets the editor.
		/// </summary>
		/// <param name = "editorBaseType">Type of the editor base.</param>
		public object GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		/// <summary>
		/// Gets the events.
		/// </summary>
		/// <param name = "attributes">The attributes.</param>
		public EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		/// <summary>
		/// Gets the events.
		/// </summary>
		public EventDescriptorCollection GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		/// <summary>
		/// Gets the properties.
		/// </summary>
		public PropertyDescriptorCollection GetProperties()
		{
			return GetProperties(new Attribute[] { });
		}

		/// <summary>
		/// Gets the property owner.
		/// </summary>
		/// <param name = "pd">The pd.</param>
		public object GetPropertyOwner(PropertyDescriptor pd)
		{
			// Design properties belong to a nested component, so the grid edits that component
			// instead of this format.
			var dp = pd as DesignProperty;
			if (dp != null)
			{
				return dp.Component;
			}
			return this;
		}

		#endregion

		#region IEquatable<SharedFormat> Members

		/// <summary>
		/// Determines whether the specified <see cref = "SharedFormat" /> is equal to this instance.
		/// </summary>
		/// <param name = "other">The <see cref = "SharedFormat" /> to compare with this instance.</param>
		/// <returns>
		/// <c>true</c>, if the specified <see cref = "SharedFormat" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public bool Equals(SharedFormat other)
		{
			// Custom is not compared here; two formats that differ only in Custom are equal unless
			// the base comparison tells them apart.
			if (other == null)
			{
				return false;
			}
			if (Width.Equals(other.Width) == false)
			{
				return false;
			}
			if (Height.Equals(other.Height) == false)
			{
				return false;
			}
			if (Border.Equals(other.Border) == false)
			{
				return false;
			}
			if (Alignment.Equals(other.Alignment) == false)
			{
				return false;
			}
			if (BackgroundColor.Equals(other.BackgroundColor) == false)
			{
				return false;
			}
			return base.Equals(other);
		}

		#endregion

		#region IHaveClass Members

		/// <summary>
		/// Gets or sets the class.
		/// </summary>
		/// <value>The class.</value>
		[Browsable(false)]
		[XmlIgnore]
		public object Class
		{
			get { return _class == null ? null : _class.Target; }
			// Setting null stores a weak reference to null, and the getter then returns null.
			set { _class = new WeakReference(value); }
		}

		#endregion

		#region IHaveContainer Members

		/// <summary>
		/// Gets or sets the container property.
		/// </summary>
		/// <value>The container property.</value>
		[Browsable(false)]
		[XmlIgnore]
		public PropertyDescriptor ContainerProperty
		{
			get { return _containerProp; }
			set { _containerProp = value; }
		}

		/// <summary>
		/// Gets or sets the container.
		/// </summary>
		/// <value>The container.</value>
		[Browsable(false)]
		[XmlIgnore]
		public object Container
		{
			get { return _container == null ? null : _container.Target; }
			set { _container = new WeakReference(value); }
		}

		#endregion

		#region IHaveOwner Members

		/// <summary>
		/// Gets or sets the owner.
		/// </summary>
		/// <value>The owner.</value>
		[Browsable(false)]
		[XmlIgnore]
		public object Owner
		{
			get { return _owner == null ? null : _owner.Target; }
			set { _owner = new WeakReference(value); }
		}

		#endregion

		#region IProvideDynamicProperties Members

		/// <summary>
		/// Gets a collection of properties dynamically at run-time.
		/// </summary>
		/// <value>The dynamic properties.</value>
		[Browsable(false)]
		[XmlIgnore]
		public virtual DesignPropertyCollection DynamicProperties
		{
			get
			{
				DesignPropertyCollection properties = DesignPropertyCollection.AllProperties(this, true);
				// The border sub-properties are offered only when the global format mode is HTML.
				if (FormatSpecificPropertyAttribute.Format == FormatSpecificPropertyAttribute.FormatFlags.Html)
				{
					var borderColors = new DesignPropertyCollection(Localize.SharedFormat_DynamicProperties_Border);
					borderColors.AddRange(Border.DynamicProperties);
					properties.Add(new DesignProperty(this, borderColors)
					{
						SetCategory = Localize.SharedFormat_DynamicProperties_Appearance,
						SetTypeConverter = new IndirectPropertyTypeConverter(this, DesignPropertyCollection.NamedProperty(this, "Border")),
						SetDescription = Localize.SharedFormat_DynamicProperties_Control_the_border_around_the_object
					});
				}
				return properties;
			}
		}

		#endregion
	}
}
