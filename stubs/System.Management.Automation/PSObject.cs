// Stands in for PSObject and its member model in Windows PowerShell's System.Management.Automation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace System.Management.Automation
{
	public abstract class PSMemberInfo
	{
		public string Name { get; protected set; }
		public abstract object Value { get; set; }
	}

	public abstract class PSPropertyInfo : PSMemberInfo
	{
	}

	/// <summary>
	/// A property that holds its own value.
	/// </summary>
	public class PSNoteProperty : PSPropertyInfo
	{
		private object _value;

		public PSNoteProperty(string name, object value)
		{
			Name = name;
			_value = value;
		}

		public override object Value
		{
			get { return _value; }
			set { _value = value; }
		}
	}

	/// <summary>
	/// A property of the wrapped .NET object, read and written through its descriptor.
	/// </summary>
	internal class PSAdaptedProperty : PSPropertyInfo
	{
		private readonly object _instance;
		private readonly PropertyDescriptor _descriptor;

		public PSAdaptedProperty(object instance, PropertyDescriptor descriptor)
		{
			_instance = instance;
			_descriptor = descriptor;
			Name = descriptor.Name;
		}

		public override object Value
		{
			get { return _descriptor.GetValue(_instance); }
			set { _descriptor.SetValue(_instance, value); }
		}
	}

	/// <summary>
	/// Members by name, matched without regard to case; a missing name gives null.
	/// </summary>
	public class PSMemberInfoCollection<T> : IEnumerable<T> where T : PSMemberInfo
	{
		private readonly List<T> _members = new List<T>();

		public T this[string name]
		{
			get { return _members.FirstOrDefault(member => string.Equals(member.Name, name, StringComparison.OrdinalIgnoreCase)); }
		}

		public void Add(T member)
		{
			_members.Add(member);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return _members.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>
	/// Wraps an object; its public properties and any added note properties are its members.
	/// </summary>
	public class PSObject
	{
		private readonly PSMemberInfoCollection<PSPropertyInfo> _properties = new PSMemberInfoCollection<PSPropertyInfo>();

		public PSObject() : this(null)
		{
		}

		public PSObject(object obj)
		{
			BaseObject = obj;
			if (obj != null)
			{
				foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(obj))
					_properties.Add(new PSAdaptedProperty(obj, descriptor));
			}
		}

		public object BaseObject { get; private set; }

		public PSMemberInfoCollection<PSPropertyInfo> Properties
		{
			get { return _properties; }
		}

		public PSMemberInfoCollection<PSMemberInfo> Members
		{
			get
			{
				var members = new PSMemberInfoCollection<PSMemberInfo>();
				foreach (var property in _properties)
					members.Add(property);
				return members;
			}
		}

		public override string ToString()
		{
			return BaseObject != null ? BaseObject.ToString() : string.Empty;
		}
	}

	public sealed class PSCredential
	{
		public PSCredential(string userName, System.Security.SecureString password)
		{
			UserName = userName;
			Password = password;
		}

		public string UserName { get; private set; }
		public System.Security.SecureString Password { get; private set; }
	}

	public class PSSnapInInfo
	{
		internal PSSnapInInfo(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
