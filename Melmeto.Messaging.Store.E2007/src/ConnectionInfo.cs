/*
 * Holds an EWS endpoint URL and a user email address as an immutable value. A null or empty URL,
 * including in a default instance, signals that the endpoint must be auto-detected.
 */
namespace Melmeto.Messaging.Store.E2007
{
	public struct ConnectionInfo
	{
		private readonly string m_EwsUrl;
		private readonly string m_UserEmailAddress;

		public ConnectionInfo(string ewsUrl, string userEmailAddress)
		{
			this.m_EwsUrl = ewsUrl;
			this.m_UserEmailAddress = userEmailAddress;
		}

		public bool AutoDetectRequired
		{
			get { return (string.IsNullOrEmpty(EwsUrl)); }
		}

		public string EwsUrl
		{
			get { return this.m_EwsUrl; }
		}

		public string UserEmailAddress
		{
			get { return this.m_UserEmailAddress; }
		}
	}
}
