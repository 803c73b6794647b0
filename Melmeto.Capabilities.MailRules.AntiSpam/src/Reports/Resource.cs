/*
 * Passes the reports feature's node name and icon to the console, as the classification and
 * rules features' Resource classes do for theirs.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Reports
{
    using System;

    using Melmeto.Common.Imaging.Icons;
    using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
    using Melmeto.PolicyProcessingEngine.Feature;

    public class Resource : IPPEFeatureResource
    {
        public System.Drawing.Icon Icon
        {
            get { return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof(Icons), "Reports"))); }
        }

        public string NodeName
        {
            get { return "Anti-spam Reports"; }
        }

        public object this[string name]
        {
            get { throw new NotImplementedException(); }
        }
    }
}
