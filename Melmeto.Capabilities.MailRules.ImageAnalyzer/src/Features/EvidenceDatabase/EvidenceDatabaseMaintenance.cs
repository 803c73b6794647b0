/*
 * Registers the evidence database maintenance job under the capability provider; the base job does
 * the work for the feature provider whose id is returned here.
 */
using System;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.EvidenceDatabase
{
  [Job(JobGuid, "IA-EvidenceDatabaseMaintenance", CapabilityProvider.CapabilityId)]
  public class EvidenceDatabaseMaintenance : DatabaseMaintenanceJob
  {
    public const string JobGuid = "C0045C54-E0C4-47D9-98BE-D8D61914E25B";

    private static readonly Guid s_EvidenceDatabaseProvider = new Guid("CF886567-4681-4306-8F2C-5E828CE0F3EE");

    protected override Guid FeatureProviderId
    {
      get
      {
        return s_EvidenceDatabaseProvider;
      }
    }
  }
}
