/*
 * Wraps an existing PropertyDescriptor bound to one fixed component so a property grid can show it
 * with an overridden name, display name, category, description, converter or editor, while value
 * operations still go to the wrapped descriptor. The constructor stores the component and builds a
 * per-object unique Name. The write-only Set* properties, usually applied through an object
 * initializer, fill private overrides. Attributes, DisplayName, Category, Description, Converter
 * and GetEditor check those overrides before falling back to BaseDescriptor. Value and
 * change-event members ignore the component argument the grid passes and always use the stored
 * Component.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;

namespace Melmeto.Data.Converters
{
	public class DesignProperty : PropertyDescriptor
	{
		/// <summary>
		/// Matches the signature of IndirectEditor.GetEditor, so that method can be assigned
		/// through SetEditor; returning null makes GetEditor fall back to the wrapped descriptor's
		/// editor.
		/// </summary>
		public delegate object OnGetEditor(Type editorBaseType);

		private OnGetEditor _getEditor;
		private TypeConverter _typeConverter;
		/// <summary>
		/// The string overrides count as unset when null or empty, so assigning either restores the
		/// wrapped descriptor's text.
		/// </summary>
		private string _displayName = string.Empty;
		private string _name = string.Empty;
		private string _category = string.Empty;
		private string _description = string.Empty;
		
		public DesignProperty(object component, PropertyDescriptor descriptor)
			: base(descriptor)
		{
			// A null component is replaced by the wrapper itself, so the forwarded calls below
			// receive this object rather than null.
			Component = component == null ? this : component;
			BaseDescriptor = descriptor;
			// _name is still empty here, so Name yields BaseDescriptor.Name; e.g. property Color
			// on an IHaveId object with Id 7 becomes "7.Color", which Name and ToString return
			// from then on.
			_name = UniqueName(Component, Name);
		}
		
		/// <summary>
		/// Objects without IHaveId fall back to their hash code, so the result is only as distinct
		/// as GetHashCode; DesignPropertyCollection.RemoveProperty rebuilds this string to find
		/// entries.
		/// </summary>
		public static string UniqueName(object component, string propertyName)
		{
			IHaveId withId = component as IHaveId;
			if (withId != null)
				return string.Format("{0}.{1}", withId.Id, propertyName);

			return string.Format("{0}.{1}", component.GetHashCode(), propertyName);
		}

		public object Component { get; private set; }
		public PropertyDescriptor BaseDescriptor { get; private set; }
		
		public string SetDisplayName { set { _displayName = value; } }
		/// <summary>
		/// Replaces the unique name built by the constructor, after which RemoveProperty(component,
		/// propName) no longer finds the entry.
		/// </summary>
		public string SetName { set { _name = value; } }
		public string SetCategory { set { _category = value; } }
		public string SetDescription { set { _description = value; } }
		public OnGetEditor SetEditor {set {_getEditor = value;}}
		public TypeConverter SetTypeConverter{ set { _typeConverter = value;}}

		

        /// <summary>
        /// Keyed by attribute type so Attributes can drop base attributes of the same exact type;
        /// only overrides that are set produce an entry, and the converter attribute records the
        /// converter's type, not the assigned instance.
        /// </summary>
        private IDictionary<Type, Attribute> BuildSyntheticAttributes()
        {
            Dictionary<Type, Attribute> attrs = new Dictionary<Type, Attribute>(4);
        	if (!string.IsNullOrEmpty(_displayName))
				attrs.Add(typeof(DisplayNameAttribute), new DisplayNameAttribute(_displayName));

        	if (!string.IsNullOrEmpty(_category))
				attrs.Add(typeof(CategoryAttribute), new CategoryAttribute(_category));

        	if (!string.IsNullOrEmpty(_description))
				attrs.Add(typeof(DescriptionAttribute), new DescriptionAttribute(_description));

        	if (_typeConverter != null)
				attrs.Add(typeof(TypeConverterAttribute), new TypeConverterAttribute(_typeConverter.GetType()));

        	return attrs;
		}

		public override bool CanResetValue(object component)
		{
			return BaseDescriptor.CanResetValue(Component);
		}

		public override Type ComponentType
		{
			get { return BaseDescriptor.ComponentType; }
		}

		public override object GetValue(object component)
		{
			return BaseDescriptor.GetValue(Component);
		}

		public override bool IsReadOnly
		{
			get { return BaseDescriptor.IsReadOnly; }
		}

		public override Type PropertyType
		{
			get { return BaseDescriptor.PropertyType; }
		}

		public override void ResetValue(object component)
		{
			BaseDescriptor.ResetValue(Component);
		}

		/// <summary>
		/// For primitive property types the value is written only when its runtime type matches
		/// exactly, so e.g. a long 5 sent to an int property is dropped without error;
		/// non-primitive types are always forwarded.
		/// </summary>
		public override void SetValue(object component, object value)
		{
			if (!BaseDescriptor.PropertyType.IsPrimitive || BaseDescriptor.PropertyType == value.GetType()) {
				BaseDescriptor.SetValue(Component, value);
			}
		}

		public override bool ShouldSerializeValue(object component)
		{
			return BaseDescriptor.ShouldSerializeValue(Component);
		}

		public override TypeConverter Converter
		{
			get
			{
				if (_typeConverter != null)
					return _typeConverter;

				return BaseDescriptor.Converter;
			}
		}

		public override bool IsLocalizable
		{
			get	{ return BaseDescriptor.IsLocalizable; }
		}

		/// <summary>
		/// Declared without override, so this hides the base member and is reached only through a
		/// DesignProperty reference; the same holds for the first three GetChildProperties
		/// overloads.
		/// </summary>
		public System.ComponentModel.DesignerSerializationVisibility SerializationVisibility
		{
			get { return BaseDescriptor.SerializationVisibility; }
		}

		public override bool SupportsChangeEvents
		{
			get { return BaseDescriptor.SupportsChangeEvents; }
		}

		public override void AddValueChanged(object component, EventHandler handler)
		{
			BaseDescriptor.AddValueChanged(Component, handler);
		}

		public System.ComponentModel.PropertyDescriptorCollection GetChildProperties()
		{
			return BaseDescriptor.GetChildProperties();
		}

		public System.ComponentModel.PropertyDescriptorCollection GetChildProperties(Attribute[] filter)
		{
			return BaseDescriptor.GetChildProperties(filter);
		}

		public System.ComponentModel.PropertyDescriptorCollection GetChildProperties(object instance)
		{
			return BaseDescriptor.GetChildProperties(instance);
		}

		public override System.ComponentModel.PropertyDescriptorCollection GetChildProperties(object instance, Attribute[] filter)
		{
			return BaseDescriptor.GetChildProperties(instance, filter);
		}

		/// <summary>
		/// The callback is asked first; when there is no callback or it returns null, the wrapped
		/// descriptor's editor is used.
		/// </summary>
		public override object GetEditor(Type editorBaseType)
		{
			object editor = null;

			if (_getEditor != null)
				editor = _getEditor(editorBaseType);
			
			if (editor == null)
				editor = BaseDescriptor.GetEditor(editorBaseType);

			return editor;
		}

		public override void RemoveValueChanged(object component, EventHandler handler)
		{
 			BaseDescriptor.RemoveValueChanged(Component, handler);
		}

		#region BaseDescriptor Redirects
		
		public override System.ComponentModel.AttributeCollection Attributes
		{
			get
			{
				// Synthetic attributes come first; base attributes follow unless they are a
				// BrowsableAttribute or have exactly the type of a synthetic one, so a derived
				// attribute type is kept.
				List<Attribute> attrs = new List<Attribute>();

				var newAttributes = BuildSyntheticAttributes();
                attrs.AddRange(newAttributes.Values);

				foreach (Attribute attr in BaseDescriptor.Attributes)
				{
					if (!(attr is BrowsableAttribute) && !newAttributes.ContainsKey(attr.GetType()))
					{
						attrs.Add(attr);
					}
				}

				return new AttributeCollection(attrs.ToArray());
			}
		}

		public override string Category
		{
			get
			{
				if (!string.IsNullOrEmpty(_category))
					return _category;
				
				return BaseDescriptor.Category;
			}
		}

		public override string Description
		{
			get
			{
				if (!string.IsNullOrEmpty(_description))
					return _description;

				return  BaseDescriptor.Description;
			}
		}

		public override bool DesignTimeOnly
		{
			get { return BaseDescriptor.DesignTimeOnly; }
		}

		public override string DisplayName
		{
			get
			{
				if (!string.IsNullOrEmpty(_displayName))
					return _displayName;
				
				return BaseDescriptor.DisplayName;
			}
		}

		public override bool IsBrowsable
		{
			get { return BaseDescriptor.IsBrowsable; }
		}

		public override string Name
		{
			get
			{
				if (!string.IsNullOrEmpty(_name))
					return _name;

				return BaseDescriptor.Name;
			}
		}


		/// <summary>
		/// Equality and hashing follow the wrapped descriptor; two wrappers match when they wrap the
		/// same property of the same component.
		/// </summary>
		public override bool Equals(object obj)
		{
			DesignProperty other = obj as DesignProperty;
			if (other != null)
				return ReferenceEquals(Component, other.Component) && BaseDescriptor.Equals(other.BaseDescriptor);
			return BaseDescriptor.Equals(obj);
		}

		/// <summary>
		/// Hashes only the wrapped descriptor, so wrappers of one property on different components
		/// share a hash while Equals still tells them apart by Component.
		/// </summary>
		public override int GetHashCode()
		{
			return BaseDescriptor.GetHashCode();
		}

		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Adapts another descriptor into an OnGetEditor callback, letting a DesignProperty borrow
		/// the editor of a different property.
		/// </summary>
		public class IndirectEditor
		{
			public IndirectEditor(PropertyDescriptor desc)
			{
				Descriptor = desc;
			}

			public PropertyDescriptor Descriptor { get; private set; }

			public object GetEditor(Type editorBaseType)
			{
				return Descriptor.GetEditor(editorBaseType);
			}
		}
		#endregion
	}
}
