/*
 * A console action that copies the test pipeline's OperationMaster items to the clipboard as text,
 * one item per line. A message box then reports success or failure. The pipeline is read from the
 * configuration output under the PipelineOutput key that the test run sets.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.Connectors.OutlookSettings.Resources;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.Actions
{
    public class CopyDataAction : FeatureAction
    {
        private static readonly Icon s_FeatureIcon = Icons.Copy;

        public CopyDataAction(Feature owner)
            : base(owner, Strings.captionCopyDataAction, Strings.descriptionCopyDataAction, s_FeatureIcon, ConsoleActionType.Update)
        {
        }

        protected override void OnActionFired(EventArgs e)
        {
            base.OnActionFired(e);

            IPPEFeatureConfiguration configuration = Owner.Configuration;

            // The value is read with an unchecked cast. A null pipeline, before any run, leaves
            // nothing to copy.
            Melmeto.PolicyProcessingEngine.Pipeline.TestingPipeline pipeline = (Melmeto.PolicyProcessingEngine.Pipeline.TestingPipeline)configuration.Output[TestPolicyConfiguration.PropertyNames.outputPropertyPipelineOutput];
            if (pipeline == null)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();
            // A newline separates items, with none before the first, and each item is appended
            // through its ToString. For example, items A, B and C give A, newline, B, newline, C.
            for (int eachElement = 0; eachElement < pipeline.OperationMaster.Items.Count; eachElement++)
            {
                if (sb.Length > 0)
                {
                    sb.Append(Environment.NewLine);
                }
                sb.Append(pipeline.OperationMaster.Items[eachElement]);
            }
            bool t_Copied = false;

            // With no items the text is empty, which Clipboard.SetText rejects. Both attempts then
            // fail and the failure message appears.
            try
            {
                //you need to empty clipboard first.
                //sometimes setting clipboard text directly will not set it successfully
                Clipboard.Clear();
                Clipboard.SetText(sb.ToString());
                t_Copied = true;
            }
            catch
            {
                // One retry, setting the text without clearing first. If that also throws,
                // t_Copied stays false.
                try
                {
                    Clipboard.SetText(sb.ToString());
                    t_Copied = true;
                }
                catch
                {

                }
            }


            if (t_Copied)
            {
                MessageBox.Show("Information has been placed on clipboard.",
                    "Operation success", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("There was an error accessing Windows Clipboard.",
                                "Operation failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
         
        }
    }
}
