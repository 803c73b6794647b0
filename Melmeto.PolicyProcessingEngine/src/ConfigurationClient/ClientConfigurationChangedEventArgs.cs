using System;

namespace Melmeto.PolicyProcessingEngine.ConfigurationClient
{
	/// <summary>
	/// Raised by the client MelmetoInstallation when the configuration service reports a saved
	/// configuration.
	/// </summary>
	public class ClientConfigurationChangedEventArgs : EventArgs
	{
		public ClientConfigurationChangedEventArgs(Guid configurationId, Guid token)
		{
			ConfigurationId = configurationId;
			Token = token;
		}

		/// <summary>
		/// The Id of the configuration that changed.
		/// </summary>
		public Guid ConfigurationId { get; private set; }

		/// <summary>
		/// The token the saving client passed with the configuration.
		/// </summary>
		public Guid Token { get; private set; }
	}
}
