/*
 * Supplies the console icon and node caption for the test-policy feature from the connector's
 * resources. TestPolicyConfiguration creates it in CreateResources.
 */
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;
using System.Drawing;
using Melmeto.Connectors.OutlookSettings.Resources;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy
{
    public class TestPolicyResources : FeatureResourcesBase<TestPolicyResources>
    {
        #region Inherited

        /// <summary>
        /// Test Policy extension icon.
        /// </summary>
        public override System.Drawing.Icon Icon
        {
            get
            {
                return Melmeto.Connectors.OutlookSettings.Resources.Icons.PolicyTester;
            }
        }

        public override string NodeName
        {
            get
            {

                // Read from Strings on every access, with no copy cached here.
                return Melmeto.Connectors.OutlookSettings.Resources.Strings.captionTestPolicyMailRules;
            }
        }
        #endregion
    }
}
