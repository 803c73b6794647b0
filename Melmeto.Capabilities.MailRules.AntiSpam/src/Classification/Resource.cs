/*
 * Supplies the icon and node name that identify this feature in the console. The icon is looked up
 * among the resource icons under the name "Classification", and the node name is the fixed text
 * "Features".
 */
using System;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using reso = Melmeto.Capabilities.MailRules.AntiSpam.Resources;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification
{
    public class Resource : IPPEFeatureResource
    {
        public System.Drawing.Icon Icon
        {
            get
            {
                return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof(reso.Icons), "Classification")));
            }
        }

        public string NodeName
        {
            get
            {
                return "Features";
            }
        }

        public object this[string name]
        {
            get { throw new NotImplementedException(); }
        }
    }
}
