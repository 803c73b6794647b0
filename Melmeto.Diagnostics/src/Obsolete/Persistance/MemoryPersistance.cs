using System;

namespace Melmeto.Diagnostics.Obsolete.Persistance
{
	/// <summary>
	/// Persistance class, implements IPersistance, provides an in memory persistance
	/// </summary>
	[Serializable]
	[Obsolete]
	public class MemoryPersistance
	{
	}
}
