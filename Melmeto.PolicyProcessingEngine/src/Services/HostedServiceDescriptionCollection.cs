/*
 * Collection of service descriptions keyed by the described ServiceType rather than by each item's
 * own runtime type, so each service type holds at most one description.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Melmeto.PolicyProcessingEngine.Services
{
	[CollectionDataContract]
	public sealed class HostedServiceDescriptionCollection:
		KeyedByTypeCollection<HostedServiceDescription>
	{
		public HostedServiceDescriptionCollection() {}

		public HostedServiceDescriptionCollection(IEnumerable<HostedServiceDescription> serviceDescriptions)
			: base(serviceDescriptions) {}

		protected override Type GetKeyForItem(HostedServiceDescription item)
		{
			return item.ServiceType;
		}
	}
}
