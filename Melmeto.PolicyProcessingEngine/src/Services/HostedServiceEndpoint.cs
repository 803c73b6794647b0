/*
 * Immutable data-contract wrapper for one endpoint address. The constructor rejects null, and the
 * private field is what DataContractSerializer writes and reads.
 */
using System;
using System.Runtime.Serialization;

namespace Melmeto.PolicyProcessingEngine.Services
{
	/// <summary>
	/// Description for a service endpoint.
	/// </summary>
	[DataContract]
	public sealed class HostedServiceEndpoint
	{
        #region Member Variables
        [DataMember]
        private readonly Uri m_Address;

        #endregion

		#region Constructors and destructor

		public HostedServiceEndpoint(Uri address)
		{
			if (address == null)
				throw new ArgumentNullException("address");
			this.m_Address = address;

		}

		#endregion

		#region Properties

		public Uri Address
		{
			get { return this.m_Address; }
		}

		#endregion
	}
}
