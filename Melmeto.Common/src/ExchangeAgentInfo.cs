/*
 * Holds an agent's identity, enabled flag and priority, fixed at construction. Returning null from
 * InitializeLifetimeService gives a remoted instance an infinite lease.
 */
using System;

namespace Melmeto.Common
{
	[Serializable]
	public sealed class ExchangeAgentInfo : MarshalByRefObject
	{

		public ExchangeAgentInfo(string identity, bool enabled, int priority)
		{
			Identity = identity;
			Enabled = enabled;
			Priority = priority;
		}

		public string Identity
		{
			get;
			private set;
		}

		public bool Enabled
		{
			get;
			private set;
		}

		public int Priority
		{
			get;
			private set;
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
