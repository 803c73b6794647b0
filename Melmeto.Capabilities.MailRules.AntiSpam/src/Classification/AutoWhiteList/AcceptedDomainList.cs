/*
 * Collection of accepted domains that is obtained by running the Exchange Get-AcceptedDomain
 * cmdlet. CreateNewElement supplies a blank AcceptedDomain for each element and does not read the
 * properties dictionary it receives.
 */
using System;
using System.Collections.Generic;
using Melmeto.PolicyProcessingEngine;
using Microsoft.Exchange.Data.Common;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteList
{
    /// <summary>
    /// Defines a collection of Accepted Domains.
    /// </summary>
    public class AcceptedDomainList : PPEPSObjectCollection<AcceptedDomain>
    {
        /// <summary>Gets the command used to retrieve a PPE Object</summary>
        public override PPEPSCmd GetCmdlet
        {
            get { return new PPEPSCmd("Get-AcceptedDomain"); }
        }

        /// <summary>
        /// Creates a new object of the type stored by this collection.
        /// </summary>
        /// <param name="properties"></param>
        /// <returns></returns>
        protected override AcceptedDomain CreateNewElement(Dictionary<string, object> properties)
        {
            return new AcceptedDomain();
        }
    }
}
