/*
 * Ties the shared database maintenance job to the quarantine feature by returning a fixed provider
 * id.
 */
using System;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.Quarantine;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.Quarantine
{
    public class QuarantineMaintenance : DatabaseMaintenanceJob
    {
        /// <summary>
        /// The fixed id is handed back by FeatureProviderId on every call.
        /// </summary>
        private static readonly Guid s_QuarantineProvider = new Guid("C08653FD-6A5F-4A61-B440-2BF5B8135F33");

        protected override Guid FeatureProviderId
        {
            get { return s_QuarantineProvider; }
        }
    }
}
