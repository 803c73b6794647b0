// Stands in for the Exchange management snap-in of Windows PowerShell (the Exchange server is a host that can't
// be had here): installed when the setting EXCHANGE_REPLAY_DIRECTORY (an environment variable) names the transport
// server's replay folder; its one cmdlet, get-transportserver, answers with that folder.
using System;

namespace System.Management.Automation.Runspaces
{
	internal static class ExchangeSnapIn
	{
		private const string ReplayDirectorySetting = "EXCHANGE_REPLAY_DIRECTORY";

		internal static bool IsExchangeSnapIn(string name)
		{
			return name != null && name.StartsWith("Microsoft.Exchange.Management.PowerShell.", StringComparison.OrdinalIgnoreCase);
		}

		internal static bool IsInstalled(string name)
		{
			return IsExchangeSnapIn(name) && !string.IsNullOrEmpty(Environment.GetEnvironmentVariable(ReplayDirectorySetting));
		}

		/// <summary>
		/// The output of a cmdlet of the snap-in, or null when the snap-in has no such cmdlet.
		/// </summary>
		internal static PSObject Invoke(string commandName)
		{
			if (!string.Equals(commandName, "get-transportserver", StringComparison.OrdinalIgnoreCase))
				return null;
			var server = new PSObject();
			server.Properties.Add(new PSNoteProperty("Name", Environment.MachineName));
			server.Properties.Add(new PSNoteProperty("ReplayDirectoryPath", Environment.GetEnvironmentVariable(ReplayDirectorySetting)));
			return server;
		}
	}
}
