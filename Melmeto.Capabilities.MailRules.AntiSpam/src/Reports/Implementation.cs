/*
 * The reports feature's implementation object as the policy engine sees it. It keeps the feature
 * declaration passed to Initialize and returns it through Declaration. It also holds a Feature
 * reference that is assigned from outside. The message counting for the reports is done by
 * ReportsFilter in its transport event handlers, not here.
 */
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;
using Microsoft.Exchange.Data.Transport.Smtp;
using Microsoft.Exchange.Data.Transport.Email;
using Melmeto.Messaging;
using Microsoft.Exchange.Data.Transport.Mime;
using Melmeto.Messaging.Mime;
using System.Xml.Serialization;
using reports = Melmeto.Capabilities.MailRules.AntiSpam.Features.Reports;
using Microsoft.Exchange.Data.Common;
using CommtouchLib;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Reports
{
    public class Implementation : IPPEFeatureImplementation
    {
        #region IPPEFeatureImplementation Members

        public PolicyProcessingEngine.Feature.Feature Feature { get; set; }

        public void Execute()
        {
        }
        #endregion

        #region IPPEInitialize<FeatureDeclaration> Members

        /// <summary>
        /// Null until Initialize is called, and Declaration returns it unchanged.
        /// </summary>
        private FeatureDeclaration declaration;

        public void Initialize(FeatureDeclaration declaration)
        {
            this.declaration = declaration;
        }

        public FeatureDeclaration Declaration
        {
            get { return declaration; }
        }
        #endregion
    }
}
