/*
 * Gathers DesignProperty wrappers from one or more components and presents them as a single object
 * to a property grid. As an ICustomTypeDescriptor, it hands the grid its wrapped properties and
 * reports each one's host through GetPropertyOwner, so edits reach the real component. As a
 * PropertyDescriptor whose value is itself and whose converter is expandable, a collection can
 * also appear as an expandable entry. Properties are added by scanning a component or by name, and
 * removed by the host-qualified name that DesignProperty builds. Help text serves as both the
 * string form and the hash.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// Provides a list of design properties
    /// </summary>
    public class DesignPropertyCollection : PropertyDescriptor, ICustomTypeDescriptor
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignPropertyCollection"/> class.
        /// </summary>
        public DesignPropertyCollection() : this("Collection")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignPropertyCollection"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public DesignPropertyCollection(string name)
            : base(name, null)
        {
            // The base constructor gets no attributes. The list starts empty and keeps insertion
            // order, which is the order GetProperties returns.
            Collection = new List<DesignProperty>();
        }
        #endregion

        #region Public Changeable Properties

        /// <summary>
        /// Gets or sets the list of properties held in this Collection.
        /// </summary>
        /// <value>The collection.</value>
        internal List<DesignProperty> Collection { get; set; }
        #endregion

        #region Factory methods


        /// <summary>
        /// Populates with the properties of the type.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <param name="noCustomTypeDesc">if set to <c>true</c> [no custom type desc].</param>
        /// <returns></returns>
        public static DesignPropertyCollection AllProperties(object component, bool noCustomTypeDesc)
        {
            // Scans with TypeDescriptor, so when noCustomTypeDesc is false a component's own
            // ICustomTypeDescriptor decides which properties are listed.
            DesignPropertyCollection result = new DesignPropertyCollection();
            foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(component, noCustomTypeDesc))
            {
                bool add = true;
                // Any BrowsableAttribute set to false excludes the property, and properties
                // without one are included.
                foreach (Attribute a in p.Attributes)
                {
                    if (a is BrowsableAttribute)
                    {
                        BrowsableAttribute b = (BrowsableAttribute)a;
                        if (!b.Browsable)
                            add = false;
                    }
                }
                if (add)
                    result.Add(new DesignProperty(component, p));
            }
            return result;
        }

        /// <summary>
        /// Gets a property from a component
        /// </summary>
        /// <param name="component">The component.</param>
        /// <param name="propName">Name of the prop.</param>
        /// <returns></returns>
        public static PropertyDescriptor NamedProperty(object component, string propName)
        {
            // Always bypasses custom type descriptors and matches case-insensitively. Returns null
            // when no property has that name.
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(component, true);
            return pdc.Find(propName, true);
        }
        #endregion

        #region Manipulate DynProps
        /// <summary>
        /// Adds all the properties of a component value
        /// </summary>
        /// <param name="component">The component.</param>
        /// <param name="noCustomTypeDesc">if set to <c>true</c> no <see cref="ICustomTypeDescriptor"/> TypeDescriptors are used.</param>
        public void AddObject(object component)
        {
            AddObject(component, false);
        }

        public void AddObject(object component, bool noCustomTypeDesc)
        {
            DesignPropertyCollection toAdd = AllProperties(component, noCustomTypeDesc);
            // The new entries are appended after the existing ones without any duplicate check.
            this.AddRange(toAdd);
        }

        /// <summary>
        /// Adds a single property from a component
        /// </summary>
        /// <param name="component">The component.</param>
        /// <param name="propName">Name of the prop.</param>
        /// <param name="displayName">The display name.</param>
        public void AddProperty(object component, string propName, string displayName)
        {
            // Looks up the property the same way as NamedProperty: custom descriptors are bypassed
            // and case is ignored.
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(component, true);
            PropertyDescriptor pd = pdc.Find(propName, true);
            if (pd == null)
            {
                // The message lists every available property name after the one requested. The
                // requested name itself is passed as the exception's parameter name.
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("Unable to find property {0}. Might it be one of :", propName);
                foreach (PropertyDescriptor probe in pdc)
                    sb.AppendFormat(" {0}", probe.Name);

                throw new ArgumentOutOfRangeException(propName, sb.ToString());
            }
            // A null displayName leaves the wrapper showing the descriptor's own display name.
            this.Add(new DesignProperty(component, pd) { SetDisplayName = displayName });
        }

        /// <summary>
        /// Adds a property from a component
        /// </summary>
        /// <param name="component">The component.</param>
        /// <param name="propName">The prop name.</param>
        public void AddProperty(object component, string propName)
        {
            AddProperty(component, propName, null);
        }

        /// <summary>
        /// Returned subcomponents can change their values
        /// without this component knowing about it.
        /// </summary>
        public override void AddValueChanged(object component, EventHandler handler)
        {
            // Only properties present at this moment receive the handler, so ones added later are
            // not subscribed.
            foreach (DesignProperty p in Collection)
            {
                p.AddValueChanged(component, handler);
            }
            // The base call also records the handler against this collection's own descriptor.
            base.AddValueChanged(component, handler);
        }

        /// <summary>
        /// Corresponding remove
        /// </summary>
        /// <param name="component"></param>
        /// <param name="handler"></param>
        public override void RemoveValueChanged(object component, EventHandler handler)
        {
            // Mirrors AddValueChanged, so every handler is removed only if the same properties are
            // still present as when it was added.
            foreach (DesignProperty p in Collection)
            {
                p.RemoveValueChanged(component, handler);
            }
            base.RemoveValueChanged(component, handler);
        }

        /// <summary>
        /// Removes the property.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <param name="propName">Name of the prop.</param>
        public void RemoveProperty(object component, string propName)
        {
            // Entries are named by DesignProperty.UniqueName, so the search rebuilds that
            // host-qualified name and compares it ignoring case. Only the first match is removed,
            // and a missing name is ignored.
            int index = this.Collection.FindIndex(delegate(DesignProperty item) { return item.Name.Equals(DesignProperty.UniqueName(component, propName), StringComparison.InvariantCultureIgnoreCase); });
            if (index != -1)
                this.Collection.RemoveAt(index);
        }

        /// <summary>
        /// Removes the property.
        /// </summary>
        /// <param name="dp">The dp.</param>
        public void RemoveProperty( DesignProperty dp )
        {
            // Contains relies on DesignProperty.Equals, which is forwarded to the wrapped
            // descriptor. If that finds nothing, the case-insensitive name search removes the
            // first entry with the same Name.
            if (this.Collection.Contains(dp))
            {
                this.Collection.Remove(dp);
            }
            else
            {
                int index = this.Collection.FindIndex( delegate( DesignProperty item ) { return item.Name.Equals( dp.Name, StringComparison.InvariantCultureIgnoreCase ); } );
                if (index != -1)
                    this.Collection.RemoveAt(index);
            }
        }

        /// <summary>
        /// Gets or sets the help string
        /// </summary>
        /// <value>The help.</value>
        public string Help { get; set; }

        /// <summary>
        /// Sets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public string SetDisplayName
        {
            set
            {
                // Stored as given. A null leaves DisplayName falling back to the constructor's
                // name, but an empty string is shown as empty.
                _displayName = value;
            }

        }

        private string _displayName;

        #endregion


        #region ICustomTypeDescriptor Members

        /// <summary>
        /// Returns an empty collection of attributes.
        /// </summary>
        public AttributeCollection GetAttributes()
        {
            // Returns no attributes, so nothing filters or categorizes the collection object
            // itself.
            return new AttributeCollection(new Attribute[0]);
        }

        /// <summary>
        /// Returns the class name of this object.
        /// </summary>
        public string GetClassName()
        {
            // These lookups pass true to skip custom type descriptors, so they do not call back
            // into this class's own ICustomTypeDescriptor methods.
            return TypeDescriptor.GetClassName(this, true);
        }

        /// <summary>
        /// Returns the name of this object.
        /// </summary>
        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        /// <summary>
        /// Returns a type converter for this object.
        /// </summary>
        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        /// <summary>
        /// Returns the event that is the default for this object. By default, this is a null reference (<see langword="Nothing" /> in Visual Basic).
        /// </summary>
        public EventDescriptor GetDefaultEvent()
        {
            return null;
        }

        /// <summary>
        /// Returns the property that is the default for this object. By default, this is a null reference (<see langword="Nothing" /> in Visual Basic).
        /// </summary>
        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        /// <summary>
        /// Returns an editor of the specified type for this object.
        /// </summary>
        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }


        /// <summary>
        /// Returns a collection of custom event descriptors for the object represented by this type descriptor. By default, this is an empty collection.
        /// </summary>
        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return new EventDescriptorCollection(null);
        }

        /// <summary>
        /// Returns a collection of custom event descriptors for the object represented by this type descriptor. By default, this is an empty collection.
        /// </summary>
        public EventDescriptorCollection GetEvents()
        {
            return new EventDescriptorCollection(null);
        }

        /// <summary>
        /// Returns a collection holding the design properties of this collection.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The attributes filter is not applied: every wrapped property is returned, in
            // insertion order.
            PropertyDescriptorCollection result = new PropertyDescriptorCollection(null);
            foreach (DesignProperty p in Collection)
                result.Add(p);
            return result;
        }

        /// <summary>
        /// Returns a collection holding the design properties of this collection.
        /// </summary>
        public PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(new Attribute[0]);
        }

        /// <summary>
        /// Returns an object that contains the property described by the specified property descriptor.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // DesignProperty entries report their bound host, so the grid passes that host to
            // GetValue and SetValue. Any other descriptor is owned by the collection.
            if (pd is DesignProperty)
                return ((DesignProperty)pd).Component;
            return this;
        }
        #endregion

        #region List implementation

        /// <summary>
        /// Adds the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        public void Add(DesignProperty item)
        {
            // Appends without checking for duplicate names.
            Collection.Add(item);
        }

        /// <summary>
        /// Adds a range of design properties
        /// </summary>
        /// <param name="collection">A collection of design properties.</param>
        public void AddRange(IEnumerable<DesignProperty> collection)
        {
            this.Collection.AddRange(collection);
        }

        /// <summary>
        /// Adds a range of design properties
        /// </summary>
        /// <param name="otherCollection">The other collection.</param>
        public void AddRange(DesignPropertyCollection otherCollection)
        {
            // Copies references, so the same DesignProperty objects end up in both collections.
            this.Collection.AddRange(otherCollection.Collection);
        }
        #endregion

        #region Searching

        /// <summary>
        /// Finds the first property matching the predicate.
        /// </summary>
        /// <param name="match">The match.</param>
        /// <returns></returns>
        public DesignProperty FindProperty(Predicate<DesignProperty> match)
        {
            // Returns null when nothing matches.
            return Collection.Find(match);
        }
        #endregion

        #region Debug time validation
        /// <summary>
        /// Calls to this method are left out unless DEBUG is defined. Names are compared
        /// case-sensitively, and the ArgumentException that Dictionary.Add throws on a duplicate is
        /// wrapped with the clashing name.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private void ValidateUnique()
        {
            Dictionary<string, DesignProperty> check = new Dictionary<string, DesignProperty>();
            foreach (DesignProperty p in Collection)
            {
                try
                {
                    check.Add(p.Name, p);
                }
                catch (Exception e)
                {
                    throw new ArgumentException(string.Format("DesignProperty '{0}' was already in the collection", p.Name), e);
                }

            }
        }
        #endregion

        #region PropertyDescriptor


        /// <summary>
        /// Returns whether resetting an object changes its value; always <c>true</c>.
        /// </summary>
        /// <value></value>
        public override bool CanResetValue(object component)
        {
            // yes, we can just get rid of them..
            return true;
        }

        /// <summary>
        /// When overridden in a derived class, gets the type of the component this property is bound to.
        /// </summary>
        /// <value></value>
        public override Type ComponentType
        {
            get { return typeof(DesignPropertyCollection); }
        }

        /// <summary>
        /// When overridden in a derived class, gets the current value of the property on a component.
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        public override object GetValue(object component)
        {
            // The collection is its own value, which, together with the expandable converter, lets
            // a grid expand it into the properties it contains.
            return this;
        }

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether this property is read-only.
        /// </summary>
        /// <value></value>
        public override bool IsReadOnly
        {
            // Reported as writable, although SetValue below ignores assignments.
            get { return false; }
        }

        /// <summary>
        /// When overridden in a derived class, gets the type of the property.
        /// </summary>
        /// <value></value>
        public override Type PropertyType
        {
            get { return typeof(DesignPropertyCollection); }
        }

        /// <summary>
        /// When overridden in a derived class, resets the value for this property of the component.
        /// </summary>
        /// <param name="component"></param>
        public override void ResetValue(object component)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Sets nothing; the collection cannot be assigned a value.
        /// </summary>
        /// <param name="component"></param>
        /// <param name="value"></param>
        public override void SetValue(object component, object value)
        {
        }

        /// <summary>
        /// When overridden in a derived class, determines a value indicating whether the value of this property needs to be persisted.
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        public override bool ShouldSerializeValue(object component)
        {
            // Always reported as needing to be persisted.
            return true;
        }

        /// <summary>
        /// Gets the type converter for this property.
        /// </summary>
        /// <value></value>
        public override TypeConverter Converter
        {
            get
            {
                // A new converter is returned on each read. When the value is expanded, it is
                // asked through its ICustomTypeDescriptor implementation for its properties.
                return new ExpandableObjectConverter();
            }
        }

        /// <summary>
        /// Gets the display name for the property.
        /// </summary>
        /// <value></value>
        public override string DisplayName
        {
            get
            {
                // Only null falls back to the base display name, which is the name given to the
                // constructor ("Collection" by default).
                if (_displayName != null)
                    return _displayName;
                return base.DisplayName;
            }
        }
        #endregion

        /// <summary>
        /// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"></see> is suitable for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"></see>.
        /// </returns>
        public override int GetHashCode()
        {
            // With Help set, two collections with equal Help text hash alike. Without it, the base
            // descriptor's hash is used.
            if (string.IsNullOrEmpty(Help))
                return base.GetHashCode();
            return Help.GetHashCode();
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
        /// </returns>
        public override string ToString()
        {
            // With no Help set, the result is an empty string rather than the collection's name.
            if (string.IsNullOrEmpty(Help))
                return string.Empty;
            return Help;
        }

    }
}
