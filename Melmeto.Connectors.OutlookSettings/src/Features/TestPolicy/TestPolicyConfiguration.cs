/*
 * Configures the test-policy feature. It defines an Input property holding a TestOutlookUser and
 * an Output property holding a TestPolicyResult. It gives the console one edit panel for input and
 * two output panels, a flow diagram and rule results. Input and Output read those same property
 * values back, so the implementation and the console actions all work on the same objects. Cancel
 * resets both and then clears the modified marks.
 */
using System;
using System.Collections.Generic;

using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;
using System.Windows.Forms;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI;
using Melmeto.Connectors.OutlookSettings.Resources;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy
{
    /// <summary>
    /// TestPolicyConfiguration implements the
    /// configuration for the test pane and add it into the third level of console tree - input, output and all its configuration
    /// </summary>

    public class TestPolicyConfiguration : FeatureConfigurationBase
    {
        #region properties

        /// <summary>
        /// The returned object supplies the icon and node caption shown for this feature.
        /// </summary>
        protected override IPPEFeatureResource CreateResources()
        {
            return new TestPolicyResources();
        }

        /// <summary>
        /// Defines object's properties.
        /// </summary>
        protected override void DefineProperties()
        {
            // Base properties are defined before the two added here.
            base.DefineProperties();
            // The default input is built once, when properties are defined, from the current user
            // and the current time.
            DefineProperty(PropertyNames.Input, typeof(TestOutlookUser), TestOutlookUser.CreateDefaultTestOutlookUser() );
            DefineProperty(PropertyNames.Output, typeof(TestPolicyResult), new TestPolicyResult());
        }

        public override IList<Control> ConfigurationPanels
        {
            get
            {
                // Null means this feature offers no configuration panels.
                return null;
            }
        }

        public override IList<Control> InputPanels
        {
            get
            {
                // Every read builds a new panel. Because the list is non-empty,
                // TestPolicyImplementation adds the test action.
                return new Control[] { new TestPolicyEditPanel() };
            }
        }

        public override IList<Control> OutputPanels
        {
            get
            {
                return new Control[]
                { 
                    new TestFlowDiagramPanel(),
                    new TestRulesResultsPanel() 
                };
            }
        }

        public override IPPEFeatureInput Input
        {
            get
            {
                return (TestOutlookUser)Properties[PropertyNames.Input].Value;

            }
        }

        public override IPPEFeatureOutput Output
        {
            get
            {
                return (IPPEFeatureOutput)Properties[PropertyNames.Output].Value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The base cancel runs first, then input and output are reset. MarkPropertiesUnmodified
        /// comes last, so the resets leave no modified marks behind.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            this.Input.Reset();
            this.Output.Reset();
            MarkPropertiesUnmodified();
        }

        #endregion

         #region Property names nested class

        /// <summary>
        /// The output keys are the dictionary keys TestPolicyImplementation passes to
        /// Output.SetOutput, and CopyDataAction reads the pipeline by one of them. They differ from
        /// TestPolicyResult.PropertyNames. inputOriginalOutlookUser and outputOriginalOutlookUser
        /// hold the same text.
        /// </summary>
        public static class PropertyNames
        {
            public const String inputOriginalOutlookUser = "OriginalOutlookUser";

            public const String outputOriginalOutlookUser = "OriginalOutlookUser";
            public const String outputOutlookUser = "OutputOutlookUser";
            public const String outputPropertyPipelineOutput = "PipelineOutput";
            public const String outputPropertyAuditTrails = "AuditTrails";
            public const String outputPropertyTempFiles = "TempFiles";

            public const String Input = "TestPolicyConfiguration.Input";
            public const String Output = "TestPolicyConfiguration.Output";
        }
        #endregion
    }

}
