using System;
using Melmeto.Data.Configuration.ReSharper;

namespace Melmeto.Data.Interfaces
{
	/// <summary>
	/// Semantic markup class, decorates a Cachereader to inform the
	/// caching factory in ADSCore which connection type (Remote or Local) to 
	/// instantiate.
	/// </summary>
	public class CacheReaderAttribute : Attribute
	{
		/// <summary>
		/// Creates a CacheReaderAttribute
		/// </summary>
		/// <param name="name">Name of the Cache Reader</param>
		/// <param name="location">Cache Reader Location Enum(Remote or Local)</param>
		[PublicAPI]
		public CacheReaderAttribute(string name, CacheReaderLocationEnum location)
		{
			// Name and Location are read back by the factory, which only picks a reader whose
			// attribute Location equals the requested location exactly, so a LocalOnly or Cloud
			// attribute never matches a Local or Remote lookup.
			Name = name;
			Location = location;
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		[PublicAPI]
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the location.
		/// </summary>
		/// <value>The location.</value>
		[PublicAPI]
		public CacheReaderLocationEnum Location { get; set; }
	}
}
