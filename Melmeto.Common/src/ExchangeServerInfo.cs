using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Melmeto.Common
{
	/// <summary>
	/// What the management shell reports about this Exchange server. Default stands for a server that
	/// could not be queried: no roles and empty texts.
	/// </summary>
	[Serializable]
	public sealed class ExchangeServerInfo : MarshalByRefObject
	{
		public ExchangeServerInfo(IList<string> exchangeRoles, string edition, string version, string domain)
		{
			ExchangeRoles = exchangeRoles;
			Edition = edition;
			Version = version;
			Domain = domain;
		}

		public static ExchangeServerInfo Default
		{
			get { return new ExchangeServerInfo(new ReadOnlyCollection<string>(new string[0]), string.Empty, string.Empty, string.Empty); }
		}

		public IList<string> ExchangeRoles { get; private set; }

		public string Edition { get; private set; }

		public string Version { get; private set; }

		public string Domain { get; private set; }

		public bool IsEdgeServer { get; set; }

		public bool IsHubTransportServer { get; set; }

		public bool IsClientAccessServer { get; set; }

		public bool IsMailboxServer { get; set; }

		public override object InitializeLifetimeService()
		{
			// A null lease keeps the remote object alive until its domain unloads.
			return null;
		}
	}
}
