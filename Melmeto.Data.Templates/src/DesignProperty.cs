/*
 * Wraps an existing PropertyDescriptor and ties it to one host component, so a grid listing
 * properties from many objects reads, writes, resets and watches each value on the right object.
 * Every value operation ignores the component argument it is given and uses the stored Component
 * instead. Display name, name, category and description can each be overridden through write-only
 * setters, as can the editor and the type converter. Empty overrides fall back to the wrapped
 * descriptor. The name is qualified by its host at construction, so properties of different
 * components can share one list.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// A wrapped property descriptor that forwards to another descriptor
    /// for a given host component.
    /// </summary>
    public class DesignProperty : PropertyDescriptor
    {
        #region Events

        /// <summary>
        /// Handles a request to obtain an editor for a property
        /// </summary>
        /// <param name="editorBaseType">The base type of the editor.</param>
        /// <returns></returns>
        public delegate object OnGetEditor( Type editorBaseType );

        #endregion

        #region Private members

        /// <summary>
        /// The descriptor that all behaviour is forwarded to.
        /// </summary>
        PropertyDescriptor _descriptor;
        /// <summary>
        /// An optional editor source, consulted before the wrapped descriptor's editor.
        /// </summary>
        OnGetEditor _getEditor;
        /// <summary>
        /// Replaces the wrapped descriptor's converter when set.
        /// </summary>
        TypeConverter _typeConverter;

        /// <summary>
        /// Empty means no override. The getters test with IsNullOrEmpty, so setting an empty string
        /// also restores the wrapped value.
        /// </summary>
        string _displayName = string.Empty;
        string _name = string.Empty;
        string _category = string.Empty;
        string _description = string.Empty;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignProperty"/> class.
        /// </summary>
        /// <param name="descriptor">The descriptor.</param>
        public DesignProperty(object component, PropertyDescriptor descriptor) : base (descriptor)
        {
            // A null host makes the wrapper its own component, so the stored Component is never
            // null.
            this.Component = component == null ? (object)this : component ;
            this._descriptor = descriptor;
            // While _name is still empty, Name returns the descriptor's name. For example, a Color
            // property on a component with hash code 42 is renamed "42.Color".
            this._name = UniqueName( this.Component, this.Name );
        }

        /// <summary>
        /// Generates the unique name of a property
        /// </summary>
        /// <param name="component">The component.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        public static string UniqueName(object component, string propertyName)
        {
            // Fragments are keyed by their Id and other objects by GetHashCode. The result is the
            // host key, a dot, then the property name. RemoveProperty in DesignPropertyCollection
            // rebuilds the same string to find entries.
            if (component is IFragment)
                return string.Format("{0}.{1}", ((IFragment)component).Id, propertyName);
            else
                return string.Format("{0}.{1}", component.GetHashCode(), propertyName);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the host component.
        /// </summary>
        /// <value>The component.</value>
        public object Component { get; private set; }
        /// <summary>
        /// Sets the alternative display name
        /// </summary>
        /// <value>The name of the set display.</value>
        public string SetDisplayName
        {
            set { _displayName = value; }
        }
        /// <summary>
        /// Sets an alternative property name
        /// </summary>
        /// <value>The name of the set.</value>
        public string SetName
        {
            set { _name = value; }
        }
        /// <summary>
        /// Sets an alternative category
        /// </summary>
        /// <value>The set category.</value>
        public string SetCategory
        {
            set { _category = value; }
        }
        /// <summary>
        /// Sets an alternative description
        /// </summary>
        /// <value>The set description.</value>
        public string SetDescription
        {
            set { _description = value; }
        }

        /// <summary>
        /// Sets the editor.
        /// </summary>
        /// <value>The editor.</value>
        public OnGetEditor SetEditor
        {
            set { _getEditor = value; }
        }

        /// <summary>
        /// Sets the type converter.
        /// </summary>
        /// <value>The type converter.</value>
        public TypeConverter SetTypeConverter
        {
            set { _typeConverter = value; }
        }

        #endregion

        #region PropertyDescriptor Overrides

        /// <summary>
        /// Returns whether resetting the host component changes its value.
        /// </summary>
        /// <value></value>
        public override bool CanResetValue( object component )
        {
            // Uses the bound Component, not the argument, as do all the value operations below.
            return _descriptor.CanResetValue(Component);
        }   
     
        /// <summary>
        /// When overridden in a derived class, gets the type of the component this property is bound to.
        /// </summary>
        /// <value></value>
        public override Type ComponentType
	    {
            get { return _descriptor.ComponentType; }
	    }
	 
        /// <summary>
        /// When overridden in a derived class, gets the current value of the property on a component.
        /// </summary>
        public override Object GetValue( Object component )
	    {
            // The grid may pass any object as the component, but the value still comes from the
            // host. This is why ColorSwatch.NamedColor can call this with null.
            return _descriptor.GetValue(Component);
	    }

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether this property is read-only.
        /// </summary>
        /// <value></value>
        public override bool IsReadOnly
	    {
		    get { return _descriptor.IsReadOnly; }
	    }
	 
        /// <summary>
        /// When overridden in a derived class, gets the type of the property.
        /// </summary>
        /// <value></value>
        public override Type PropertyType
	    {
            get { return _descriptor.PropertyType; }
	    }
	 
        /// <summary>
        /// When overridden in a derived class, resets the value for this property of the component.
        /// </summary>
        public override void ResetValue( Object component )
	    {
            _descriptor.ResetValue(Component);
	    }

        /// <summary>
        /// When overridden in a derived class, sets the value of the component to a different value.
        /// </summary>
	    public override void SetValue( Object component, Object value )
	    {
            _descriptor.SetValue(Component, value);
	    }
	 
        /// <summary>
        /// When overridden in a derived class, determines a value indicating whether the value of this property needs to be persisted.
        /// </summary>
        public override bool ShouldSerializeValue( Object component )
	    {
            return _descriptor.ShouldSerializeValue(Component);
	    }
        /// <summary>
        /// Gets the type converter for this property.
        /// </summary>
        /// <value></value>
        public override TypeConverter Converter { get { if (_typeConverter != null) return _typeConverter; return _descriptor.Converter; } }

        /// <summary>
        /// Gets a value indicating whether this <see cref="T:System.ComponentModel.PropertyDescriptor"></see> is localizable.
        /// </summary>
        /// <value></value>
        public override bool IsLocalizable { get { return _descriptor.IsLocalizable; } }
        /// <summary>
        /// Gets the serialization visibility for this property.
        /// </summary>
        /// <value></value>
        public DesignerSerializationVisibility SerializationVisibility { get { return _descriptor.SerializationVisibility; } }
        /// <summary>
        /// Gets a value indicating whether this component supports the <see cref="E:System.ComponentModel.PropertyDescriptor.ValueChanged"></see> event.
        /// </summary>
        /// <value></value>
        public override bool SupportsChangeEvents
		{
		    get { return _descriptor.SupportsChangeEvents; }
		}

        /// <summary>
        /// When overridden in a derived class, adds a value-changed event handler for a specific component.
        /// </summary>
        public override void AddValueChanged( object component, EventHandler handler )
	    {
            // Subscribes on the host component, the same target RemoveValueChanged uses, so the
            // handler can be removed later.
            _descriptor.AddValueChanged(Component, handler);
	    }

        /// <summary>
        /// Retrieves the set of properties for this type.
        /// </summary>
        public PropertyDescriptorCollection GetChildProperties()
        {
            // The child-property overloads forward straight through. Those taking an instance use
            // the caller's instance, not the bound Component.
            return _descriptor.GetChildProperties();
        }

        /// <summary>
        /// Retrieves the set of properties for this type. By default, a property has no child properties.
        /// </summary>
        public PropertyDescriptorCollection GetChildProperties(Attribute[] filter)
        {
            return _descriptor.GetChildProperties(filter);
        }

        /// <summary>
        /// Retrieves the set of properties for the component instance.
        /// </summary>
        public PropertyDescriptorCollection GetChildProperties(object instance)
        {
            return _descriptor.GetChildProperties(instance);
        }

        /// <summary>
        /// Retrieves the set of properties for the component instance that are marked with the specified attributes.
        /// </summary>
        public override PropertyDescriptorCollection GetChildProperties(object instance, Attribute[] filter)
        {
            return _descriptor.GetChildProperties(instance, filter);
        }

        /// <summary>
        /// When overridden in a derived class, gets an editor of the specified type.
        /// </summary>
        public override Object GetEditor( Type editorBaseType )
        {
            // An editor delegate that returns null for a given base type defers to the wrapped
            // descriptor's editor.
            object editor = null;
            if (_getEditor != null)
                editor = _getEditor(editorBaseType);
            if (editor == null)
                editor = _descriptor.GetEditor(editorBaseType);
            return editor;
        }

        /// <summary>
        /// When overridden in a derived class, removes a value-changed event handler for a component.
        /// </summary>
        public override void RemoveValueChanged( object component, EventHandler handler )
        {
            _descriptor.RemoveValueChanged(Component, handler);
        }

        /// <summary>
        /// Gets the collection of attributes for this <see cref="T:System.ComponentModel.MemberDescriptor"></see>.
        /// <para>
        /// Browsable attributes of the wrapped descriptor are left out.
        /// </para>
        /// </summary>
        /// <value></value>
        public override AttributeCollection Attributes
        {
            get 
            {
                //since this is not a browsable property we remove browsable attribute from the original descriptor
                List<Attribute> a = new List<Attribute>();

                // Dropping every BrowsableAttribute means a wrapped property marked
                // Browsable(false) is no longer hidden by attribute filtering. A new collection is
                // built on every read.
                foreach (Attribute attr in _descriptor.Attributes)
                {
                    if (!(attr is BrowsableAttribute))
                        a.Add(attr);
                }

                return new AttributeCollection(a.ToArray());
            }
        }      

        /// <summary>
        /// Gets the category to which this property belongs.
        /// </summary>
        /// <value></value>
        public override string Category
        {
            get 
            {
                // An override that is null or empty falls back to the descriptor's category. The
                // same rule applies to description, display name and name below.
                if (!String.IsNullOrEmpty(_category))
                    return _category;
                return _descriptor.Category; 
            }
        }

        /// <summary>
        /// Gets the description of the property.
        /// </summary>
        /// <value></value>
        public override string Description
        {
            get 
            {
                if (!String.IsNullOrEmpty(_description))
                    return _description;
                return _descriptor.Description; 
            }
        }

        /// <summary>
        /// Gets a value indicating whether this property should be shown only at design time,
        /// as reported by the wrapped descriptor.
        /// </summary>
        /// <value></value>
        public override bool DesignTimeOnly
        {
            get { return _descriptor.DesignTimeOnly; }
        }

        /// <summary>
        /// Gets the display name for the property.
        /// </summary>
        /// <value></value>
        public override string DisplayName
        {
            get 
            {
                if (!String.IsNullOrEmpty(_displayName))
                    return _displayName;
                return _descriptor.DisplayName; 
            }
        }
        /// <summary>
        /// Gets a value indicating whether this <see cref="T:System.ComponentModel.MemberDescriptor"></see> is browsable.
        /// </summary>
        /// <value></value>
        public override bool IsBrowsable { get { return _descriptor.IsBrowsable; } }
        /// <summary>
        /// Gets the name of the member.
        /// </summary>
        /// <value></value>
        public override string Name
        {
            get 
            {
                // After construction, _name holds the host-qualified name, so this returns that
                // string rather than the plain property name.
                if (!String.IsNullOrEmpty(_name))
                    return _name;
                return _descriptor.Name; 
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>.
        /// </summary>
        public override bool Equals( object obj )
        {
            // Two wrappers are equal when they wrap the same descriptor for the same Component;
            // hashing comes from the wrapped descriptor.
            DesignProperty other = obj as DesignProperty;
            if (other != null)
                return ReferenceEquals(Component, other.Component) && _descriptor.Equals(other._descriptor);
            return _descriptor.Equals(obj);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"></see> is suitable for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        public override int GetHashCode()
        {
            return _descriptor.GetHashCode();
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
        /// </summary>
        public override string ToString()
        {
            // Shows the host-qualified name, such as "42.Color", rather than the display name.
            return Name;
        }

        #endregion
    }
}
