/*
 * Console action that copies the text of every operation recorded by the last test pipeline run to
 * the Windows clipboard, one operation per line, then reports success or failure in a message box.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using Melmeto.Common;
using Melmeto.Console.Elements;
using Melmeto.Common.UI;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine.Pipeline;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.Actions
{
    public class CopyDataAction : FeatureAction
    {
        #region Static fields

        private static readonly Icon s_FeatureIcon = Icons.Copy;
        private const string outputPropertyPipelineOutput = "PipelineOutput";
        
        #endregion

        #region Constructors

        public CopyDataAction(Melmeto.PolicyProcessingEngine.Feature.Feature owner)
            : base(owner, Strings.captionCopyDataAction, Strings.descriptionCopyDataAction, s_FeatureIcon, ConsoleActionType.FeatureConfiguration)
        {
        }

        #endregion

        #region ConsoleAction members

        /// <summary>
        /// Items are joined with Environment.NewLine only between them, so three operations give
        /// three lines with no trailing break, and an empty list copies an empty string.
        /// </summary>
        protected override void OnActionFired(System.EventArgs e)
        {
            base.OnActionFired(e);

            IPPEFeatureConfiguration configuration = this.Owner.Configuration;
            // A completed run stores the pipeline under this output key; before any run there is
            // nothing to copy.
            TestingPipeline pipelineOutput = (TestingPipeline)configuration.Output[outputPropertyPipelineOutput];
            if (pipelineOutput == null)
                return;

            StringBuilder data = new StringBuilder();
            for (int i = 0; i < pipelineOutput.OperationMaster.Items.Count; i++)
            {
                if (data.Length > 0)
                    data.Append(Environment.NewLine);

                data.Append(pipelineOutput.OperationMaster.Items[i].ToString());
            }

            // The clipboard is tried twice: first after clearing it, then with a plain SetText if
            // the first attempt threw. copiedOk decides which message box is shown.
            bool copiedOk = false;
            try
            {
                Clipboard.Clear();
                Clipboard.SetText(data.ToString());
                copiedOk = true;
            }
            catch { /* Ignore error and try normal method */ }

            if (!copiedOk)
                try
                {
                    Clipboard.SetText(data.ToString());
                    copiedOk = true;
                }
                catch { }

            if (copiedOk)
                MessageBox.Show("Information has been placed on clipboard.", "Operation success", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show("There was an error accessing Windows Clipboard.", "Operation failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #endregion
    }
}
