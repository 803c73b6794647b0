using System;
using System.Drawing;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Resources;

namespace Melmeto.Connectors.MailRules.Features.StoreUpdate
{
    /// <summary>
    /// Supplies the name and icons of the feature's console node. Only the test tab gets a caption
    /// and icon, and the results tabs stay empty.
    /// </summary>
    public class Resources : FeatureResourcesBase<Resources>
    {
        #region FeatureResourcesBase overrides

        public override Icon Icon
        {
            get { return global::Melmeto.Connectors.MailRules.Resources.Icons.EmailFolder; }
        }

        public override string NodeName
        {
            get { return global::Melmeto.Connectors.MailRules.Resources.Strings.captionStoreUpdateFeature; }
        }

        /// <summary>
        /// The test tab reuses the feature settings caption and the general Settings icon.
        /// </summary>
        public string TestTabCaption
        {
            get { return global::Melmeto.Connectors.MailRules.Resources.Strings.captionStoreUpdateFeatureSettings; }
        }

        public System.Drawing.Icon TestTabIcon
        {
            get { return global::Melmeto.Console.Resources.Icons.Settings; }
        }
	
        public string PipelineResultsTabCaption
        {
            // this property is required by IPPEFeatureResources but feature should just return string.Empty or null
            get { return String.Empty; }
        }

        public System.Drawing.Icon PipelineResultsTabIcon
        {
            // this property is required by IPPEFeatureResources but feature should just return string.Empty or null
            get { return null; }
        }

        public string MessagesResultsTabCaption
        {
            // this property is required by IPPEFeatureResources but feature should just return string.Empty or null
            get { return String.Empty; }
        }

        public System.Drawing.Icon MessagesResultsTabIcon
        {
            // this property is required by IPPEFeatureResources but feature should just return string.Empty or null
            get { return null; }
        }
        #endregion
    }
}
