/*
 * Fixed name and icon for the anti-spam rules feature; Configuration holds one instance and
 * returns it from Resources.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    using System;
    using System.Drawing;

    using Melmeto.Common.Imaging.Icons;
    using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
    using Melmeto.PolicyProcessingEngine.Feature;

    /// <summary>
    /// The resources class is used to pass back the name of the Feature to the Console UI 
    /// and the icon which represents the Feature in the UI.  
    /// </summary>
    public class Resource : IPPEFeatureResource
    {
        #region IPPEFeatureResource Members

        /// <summary>
        /// Provides the icon shown against the feature in the user interface.
        /// </summary>
        public System.Drawing.Icon Icon
        {
            get
            {
                // Builds a new IconHolder on each read, wrapping another that names the Connector
                // entry of the Icons resource type.
                return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof(Icons), "Connector")));
            }
        }

        /// <summary>
        /// The full name shown in the nodes to the user in the Feature Content View
        /// </summary>
        public string NodeName
        {
            // Constant text, not read from the resources.
            get { return "Anti-spam Rules"; }
        }

        public object this[string name]
        {
            get { throw new NotImplementedException(); }
        }

        #endregion
    }
}
