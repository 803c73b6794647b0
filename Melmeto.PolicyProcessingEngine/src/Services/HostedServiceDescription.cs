/*
 * Data-contract description of a hosted service. It stores the service type as an
 * assembly-qualified name and the endpoints as a read-only snapshot, so both serialize and neither
 * changes after construction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;

namespace Melmeto.PolicyProcessingEngine.Services
{
	/// <summary>
	/// Describes the endpoints for a hosted service.
	/// </summary>
	[DataContract]
	public sealed class HostedServiceDescription
	{
        #region Member Variables
        [DataMember]
        private readonly ReadOnlyCollection<HostedServiceEndpoint> m_Endpoints;

        [DataMember]
        private readonly string m_ServiceType;

        #endregion

		#region Constructors and destructor

		public HostedServiceDescription(Type serviceType, IEnumerable<HostedServiceEndpoint> endpoints)
		{
			if (serviceType == null)
				throw new ArgumentNullException("serviceType");
			this.m_ServiceType = serviceType.AssemblyQualifiedName;
			// Copies the endpoints into an array, so later changes to the caller's sequence are
			// not seen; a null sequence throws from ToArray.
			this.m_Endpoints = new ReadOnlyCollection<HostedServiceEndpoint>(endpoints.ToArray());
		}

		#endregion

		#region Properties

		public IList<HostedServiceEndpoint> Endpoints
		{
			get { return this.m_Endpoints; }
		}

		public Type ServiceType
		{
			// Resolved on every read; Type.GetType returns null when the named type cannot be
			// loaded.
			get { return Type.GetType(this.m_ServiceType); }
		}

		#endregion
	}
}
