using System;
using System.Resources;

namespace Melmeto.Diagnostics
{
	/// <summary>
	/// Names a resource (an icon, an image) by the resource class that holds it and its name, so it
	/// can be passed to another application domain and loaded there.
	/// </summary>
	[Serializable]
	public class ResourceIdentifier
	{
		public ResourceIdentifier(Type resourceType, string name)
		{
			if (resourceType == null)
			{
				throw new ArgumentNullException("resourceType");
			}
			ResourceType = resourceType;
			Name = name;
		}

		/// <summary>
		/// The strongly typed resource class; its full name is the resources' base name.
		/// </summary>
		public Type ResourceType { get; private set; }

		public string Name { get; private set; }

		/// <summary>
		/// The resource itself, or null when there is none by that name.
		/// </summary>
		public object Resource
		{
			get { return new ResourceManager(ResourceType).GetObject(Name); }
		}
	}
}
