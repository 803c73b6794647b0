using System;

namespace Melmeto.Diagnostics.Obsolete.Persistance
{
	/// <summary>
	/// Used to cache queries, so they can be iterated through from an arbitrary point
	/// </summary>
	[Serializable]
	[Obsolete]
	internal class PersistanceQueryCache
	{
	}
}
