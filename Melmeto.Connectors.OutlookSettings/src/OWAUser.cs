namespace Melmeto.Connectors.OutlookSettings
{
	using System;
	using System.Linq;
	using System.DirectoryServices;
	using Melmeto.DirectoryServices;
	using Melmeto.PolicyProcessingEngine;
	
	/// <summary>
	/// Lightweight object to wrap a user's outlook address book
	/// entry.
	/// </summary>
	public class OWAUser : OutlookUser
	{
		protected override string PipelineSubmissionOperationTitle
		{
			get
			{
				return "Processing Outlook Web Access User: " + DisplayName;
			}
		}

		/// <summary>
		/// Method for container operands to Queryable to see if they support
		/// a given policy capability.
		/// </summary>
		/// <param name="CapabilityId">Id of a capability to be queried.</param>
		/// <returns>Truth.</returns>
		public override bool IsCapabilitySupported(Guid CapabilityId)
		{
			// OWA users support only these three policy kinds. Any other capability is logged
			// against the user and refused.
			if (
				 (CapabilityId == Campaigns.Implementation.CampaignCapabilityId)
				 ||
				 (CapabilityId == Disclaimers.Implementation.DisclaimerCapabilityId)
				 ||
				 (CapabilityId == OutlookSettings.Signatures.Implementation.SignatureCapabilityId)
			 )
				return true;

			this.PolicyDetail.Info("Outlook Web Access users only support signature/campaign/disclaimer policies. This policy will not be applied.").CustomType = PipelineOperand.CustomIcons.PolicyNotMatched;
			return false;
		}

		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="objectGuid">Guid of the user in mobjects db. this guid may or may not exist in AD and may be unrelated to an Outlook address Book entry</param>
		public OWAUser(Guid objectGuid) : base(objectGuid)
		{ }

		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="lde">an address book entry's DirectoryEntry</param>
		public OWAUser(LocalDirectoryEntry lde) : base(lde)
		{ }
	}
}
