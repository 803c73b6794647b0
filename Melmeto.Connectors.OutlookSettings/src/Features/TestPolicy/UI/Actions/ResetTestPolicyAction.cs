/*
 * A console action that resets the feature configuration's input and output after the base
 * handling runs. Unlike TestPolicyConfiguration.Cancel, it does not mark properties unmodified
 * afterwards.
 */
using System;

using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.Connectors.OutlookSettings.Resources;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.Actions
{
    public class ResetTestPolicyAction : FeatureAction
    {
        #region Constructor

        public ResetTestPolicyAction(Feature owner)
            : base( owner, 
                    Strings.captionActionResetTestPolicy, 
                    Strings.descriptionActionResetTestPolicy,
                    Icons.Clear, 
                    ConsoleActionType.CustomAction )
        {


        }

        #endregion

        #region Overrides

        protected override void OnActionFired(EventArgs e)
        {
            base.OnActionFired(e);
            
            Owner.Configuration.Input.Reset();
            Owner.Configuration.Output.Reset();
        }

        #endregion
    }
}
