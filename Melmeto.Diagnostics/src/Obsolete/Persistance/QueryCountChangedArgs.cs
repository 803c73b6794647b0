using System;

namespace Melmeto.Diagnostics.Obsolete.Persistance
{
	[Serializable]
	[Obsolete]
	public class QueryCountChangedArgs : EventArgs
	{
		private int m_count;
		
		public QueryCountChangedArgs()
		{}
		
		public QueryCountChangedArgs(int c)
		{
			// Any count is accepted unchecked; the parameterless constructor leaves it at zero.
			Count = c;
		}
		
		/// <summary>
		/// Wraps the persistant m_count object.
		/// </summary>
		/// <value>The count.</value>
		public int Count
		{
			get {return m_count;}
			set {m_count = value;}
		}
	}
}
