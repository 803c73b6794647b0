/*
 * Groups DesignProperty wrappers, possibly drawn from several objects, into one expandable node
 * for a property grid. As a PropertyDescriptor it returns itself as its value and supplies an
 * ExpandableObjectConverter, so the grid expands it. As an ICustomTypeDescriptor it then answers
 * GetProperties with the held wrappers in insertion order, and GetPropertyOwner hands back each
 * wrapper's Component so edits reach the wrapped object. Entries are added whole-object through
 * AllProperties or AddObject, or one at a time through AddProperty, and removed by unique name or
 * by wrapper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace Melmeto.Data.Converters
{
	public class DesignPropertyCollection : PropertyDescriptor, ICustomTypeDescriptor
	{
		Type _typeOfTypeConverter = typeof(ExpandableObjectConverter);
		
		public DesignPropertyCollection() 
			: this("Collection") 
		{
		}

		/// <summary>
		/// Passes no attributes; the name also serves as DisplayName until SetDisplayName is given.
		/// </summary>
		public DesignPropertyCollection(string name) 
			: base(name, null) 
		{
			Collection = new List<DesignProperty>();
		}

		internal List<DesignProperty> Collection { get; set; }

		public static DesignPropertyCollection AllProperties(object component)
		{
			return AllProperties(component, false);
		}

		public void AddObject(object component)
		{
			AddObject(component, false);
		}

		/// <summary>
		/// Properties carrying Browsable(false) are skipped and every other property is wrapped
		/// against component; noCustomTypeDesc goes to TypeDescriptor, where true bypasses the
		/// component's own custom type descriptor.
		/// </summary>
		public static DesignPropertyCollection AllProperties(object component, bool noCustomTypeDesc)
		{
			DesignPropertyCollection props = new DesignPropertyCollection();
			
			foreach (PropertyDescriptor propDesc in TypeDescriptor.GetProperties(component, noCustomTypeDesc))
			{
				bool propIsVisible = true;
				
				foreach (Attribute att in propDesc.Attributes)
				{
					if (att is BrowsableAttribute && (((BrowsableAttribute)(att)).Browsable == false))
						propIsVisible = false;
				}
				
				if (propIsVisible)
					props.Add(new DesignProperty(component, propDesc));
			}

			return props;
		}

		/// <summary>
		/// Always bypasses custom type descriptors and matches the name ignoring case; the result
		/// is the raw descriptor, not a wrapper, or null when absent.
		/// </summary>
		public static PropertyDescriptor NamedProperty(object component, string propName)
		{
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(component, true);
			return pdc.Find(propName, true);
		}

		/// <summary>
		/// Adds all properties from an object. Use noCustomTypeDesc if you don't
		/// have a custom typedesc provider and want a bit of a speed boost. ;-)
		/// </summary>
		public void AddObject(object component, bool noCustomTypeDesc)
		{
 			DesignPropertyCollection pdc = AllProperties(component, noCustomTypeDesc);
			// DesignPropertyCollection is not IEnumerable, so this binds to the overload that
			// copies the other collection's list.
			AddRange(pdc);
		}

		/// <summary>
		/// Adds an item by property name and options for the display name &
		/// category.
		/// </summary>
		public void AddProperty(object component, string propName, string displayName, string category)
		{
			// Bypasses custom type descriptors like NamedProperty, so properties supplied only by
			// a custom descriptor cannot be found here.
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(component, true);
			PropertyDescriptor pd = pdc.Find(propName, true);

			if (pd == null)
			{
				StringBuilder b = new StringBuilder();
				b.AppendFormat("Unable to find property {0}. Might it be one of :", propName);

				foreach(PropertyDescriptor d in pdc)
					b.AppendFormat(" {0}", d.Name);

				throw new ArgumentOutOfRangeException("propName", b.ToString());
			}

			// A null displayName or category leaves the wrapped descriptor's text in place, since
			// DesignProperty treats null as unset.
			Add(new DesignProperty(component, pd) { SetDisplayName = displayName, SetCategory = category });
		}

		/// <summary>
		/// Add a single property by its name and an optional display name.
		/// </summary>
		public void AddProperty(object component, string propName, string displayName)
		{
			AddProperty(component, propName, displayName, null);
		}

		/// <summary>
		/// Add a property by name
		/// </summary>
		public void AddProperty(object component, string propName)
		{
			AddProperty(component, propName, null, null);
		}

		/// <summary>
		/// Hook into notification events for all properties!
		/// </summary>
		public override void AddValueChanged(object component, EventHandler handler)
		{
			// Each wrapper forwards to its own Component and ignores the component argument; only
			// properties present now are hooked, so later additions need a new subscription.
			foreach(DesignProperty dp in Collection)
				dp.AddValueChanged(component, handler);

			base.AddValueChanged(component, handler);
		}


		/// <summary>
		/// Whack our hooks if you should need to.
		/// </summary>
		public override void RemoveValueChanged(object component, EventHandler handler)
		{
			foreach (DesignProperty dp in Collection)
				dp.RemoveValueChanged(component, handler);

			base.RemoveValueChanged(component, handler);
		}

		/// <summary>
		/// Remove a property from the view by its Name & component/object.
		/// </summary>
		public void RemoveProperty(object component, string propName)
		{
			// Rebuilds the constructor's unique name, e.g. "7.Color", and compares ignoring case;
			// only the first match is removed, and entries renamed through SetName are not found.
			int n = this.Collection.FindIndex(delegate(DesignProperty item) { return item.Name.Equals(DesignProperty.UniqueName(component, propName), StringComparison.InvariantCultureIgnoreCase); });
			if (n != -1) this.Collection.RemoveAt(n); 
		}

		/// <summary>
		/// Remove a property by comparing the actual DesignProperty objects.
		/// </summary>
		public void RemoveProperty(DesignProperty dp)
		{
			// Contains uses DesignProperty.Equals, matching a wrapper of the same descriptor on
			// the same component; failing that, the first entry with the same Name, ignoring case,
			// is removed.
			if (Collection.Contains(dp))
			{
				Collection.Remove(dp);
				return;
			}
			
			int n = this.Collection.FindIndex(delegate(DesignProperty item) { return item.Name.Equals(dp.Name, StringComparison.InvariantCultureIgnoreCase); });
			if (n != -1)  this.Collection.RemoveAt(n);			
		}

		/// <summary>
		/// Optionally used to specify a help string that may be displayed in a
		/// property grid browser.
		/// </summary>
		public string Help { get; set; }

		/// <summary>
		/// Optionally used to set a display name for this property collection.
		/// </summary>
		public string SetDisplayName	
		{
			set	{ _displayName = value; }
		}
		

		#region ICustomTypeDescriptor Members

		public AttributeCollection GetAttributes()
		{
			return new AttributeCollection(new Attribute[] {});
		}

		public string GetClassName()
		{
			// Passing true keeps TypeDescriptor from calling back into this object's own
			// ICustomTypeDescriptor methods, which would recurse; GetComponentName, GetConverter
			// and GetEditor do the same.
			return TypeDescriptor.GetClassName(this, true);
		}

		public string GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		public TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		public EventDescriptor GetDefaultEvent()
		{
			return null;
		}

		public PropertyDescriptor GetDefaultProperty()
		{
			return null;
		}

		public object GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		public EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return new EventDescriptorCollection(null);
		}

		public EventDescriptorCollection GetEvents()
		{
			return new EventDescriptorCollection(null);
		}

		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			PropertyDescriptorCollection coll = new PropertyDescriptorCollection(null);	
			
			foreach(DesignProperty dp in Collection)
				coll.Add(dp);
			
			return coll;
		}

		public PropertyDescriptorCollection GetProperties()
		{
			return GetProperties(new Attribute[]{});
		}

		public object GetPropertyOwner(PropertyDescriptor pd)
		{
			// A wrapper's owner is its stored Component, which is the wrapper itself when it was
			// built with a null component.
			if (pd is DesignProperty)
				return ((DesignProperty)pd).Component;
		
			return this;
		}

		private string _displayName;

		#endregion

		#region Collection Members

		public void Add(DesignProperty item)
		{
			Collection.Add(item);
		}

		public void AddRange(IEnumerable<DesignProperty> collection)
		{
			Collection.AddRange(collection);
		}


		public void AddRange(DesignPropertyCollection otherCollection)
		{
			Collection.AddRange(otherCollection.Collection);
		}
		

		public DesignProperty FindProperty(Predicate<DesignProperty> match)
		{
			return Collection.Find(match);
		}

		/// <summary>
		/// A public GetEnumerator lets foreach walk the wrappers without the class implementing
		/// IEnumerable.
		/// </summary>
		public List<DesignProperty>.Enumerator GetEnumerator()
		{
			return Collection.GetEnumerator();
		}

		/// <summary>
		/// Dictionary.Add throws on a repeated key, which is rethrown as an ArgumentException
		/// naming the duplicate; names compare case-sensitively here, unlike in RemoveProperty, and
		/// calls compile only in DEBUG builds.
		/// </summary>
		[Conditional("DEBUG")]
		private void ValidateUnique()
		{
			Dictionary<string, DesignProperty> tmp = new Dictionary<string, DesignProperty>();

			foreach (DesignProperty dp in Collection)
			{
				try
				{
					tmp.Add(dp.Name, dp);
				}
				catch (Exception x)
				{
					throw new ArgumentException(string.Format("DesignProperty '{0}' was already in the collection", dp.Name), x);
				}
			}
		}

		#endregion

		#region Abstract PropertyDescriptor Implementations

		/// <summary>
		/// The node itself cannot be reset or assigned; ResetValue and SetValue below do nothing.
		/// </summary>
		public override bool CanResetValue(object component)
		{
			return false;
		}

		public override Type ComponentType
		{
			get { return typeof(DesignPropertyCollection); }
		}

		/// <summary>
		/// The value is the collection itself whatever component is passed, which lets the
		/// expandable converter ask it for child properties.
		/// </summary>
		public override object GetValue(object component)
		{
			return this;
		}

		public override bool IsReadOnly
		{
			get { return false; }
		}

		public override Type PropertyType
		{
			get { return typeof(DesignPropertyCollection); }
		}

		public override void ResetValue(object component)
		{
		}

		public override void SetValue(object component, object value)
		{
		}

		public override bool ShouldSerializeValue(object component)
		{
			return true;
		}

		public override TypeConverter Converter
		{
			get
			{
				return (TypeConverter) Activator.CreateInstance(_typeOfTypeConverter);
			}
		}

		public override string DisplayName
		{
			get
			{
				// Only null falls back to the constructor name; an empty string is shown as it is,
				// unlike DesignProperty's overrides.
				if (_displayName != null)
					return _displayName;

				return base.DisplayName;
			}
		}
		#endregion

		#region Object Overrides

		public override string ToString()
		{
			// Help becomes the text the grid shows beside the node; without it the node shows
			// nothing.
			if (!string.IsNullOrEmpty(Help))
				return Help;

			return string.Empty;
		}

		public override int GetHashCode()
		{
			if (!string.IsNullOrEmpty(Help))
				return Help.GetHashCode();
			
			return base.GetHashCode();
		}

		#endregion
	}
}
