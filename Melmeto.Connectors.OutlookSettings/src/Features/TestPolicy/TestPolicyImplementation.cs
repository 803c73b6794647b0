/*
 * Runs a policy test. It reads the configured TestOutlookUser, turns it into an OutlookUser
 * operand and runs that through a TestingPipeline built for the enclosing connector. While the run
 * goes on, it gathers the audit items raised as operands are processed. Afterwards it writes
 * embedded signature images to files and hands the operand before and after the run, the audits,
 * the file list and the pipeline to the configured output. Only a missing input is thrown to the
 * caller; any later error is shown in a message box. The class also adds the test action to the
 * console for its own feature.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Net.Mail;
using System.Runtime.Remoting;

using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.Common.Extensions;
using Melmeto.Common.UI;
using Melmeto.Data.Converters;
using Melmeto.IO;
using Melmeto.Connectors.OutlookSettings.Resources;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy
{
    public class TestPolicyImplementation : FeatureImplementationBase, IConsoleActionClient
    {

        #region Helpers
        /// <summary>
        /// Retrieves the current transport connector the extension is contained in
        /// </summary>
        private Connector FindFeatureConnector()
        {
            // Walks up the Parent chain to the first host with Connector visibility. If none
            // exists the loop ends at null and null is returned. A matching host that is not a
            // Connector makes the cast throw.
            IPPEFeatureHost extender = this.Feature.Parent;
            while (extender != null && extender.SupportedFeatureVisibility != FeatureVisibility.Connector)
            {
                extender = extender.Parent;
            }
            return (Connector)extender;
        }
        #endregion

        #region Inherited

        protected override void ExecuteImpl()
        {
            // Declared here, outside the try blocks, so the finally clause can detach the handler.
            ProcessingPipeline.OperandProcessedHandler handler = null;
            {
                // Abort execution if input has not been supplied
                IPPEFeatureInput input = this.Feature.Configuration.Input;
                // This check sits before the try, so a missing input throws to the caller instead
                // of showing a message box.
                if (input == null)
                {
                    throw new FeatureImplementationException(Melmeto.Connectors.OutlookSettings.Resources.Strings.errorMissingTestProperties);
                }

                // Create the pipeline operand to be used in the test (Send Mail Operand)
                OutlookUser sendMailOperand = ((TestOutlookUser)input).ToOutlookUser();

                // Identify the current transport connector
                Connector featureConnector = FindFeatureConnector();

                // Create a list to hold the audits
                List<AuditItem> auditTrails = new List<AuditItem>();

                // Create a new instance of a Testing pipeline
                TestingPipeline pipeline = null;

                try
                {
                    // Built inside the try, so a failing constructor is caught and reported. The
                    // pipeline then stays null and no disposal is attempted.
                    pipeline = new TestingPipeline(featureConnector);
                    // Create an event handler that will collect audits and add them to the list
                    if (handler == null)
                    {
                        // The delegate captures auditTrails, so audits from every OperandProcessed
                        // event collect in the list handed to the output. An error while adding
                        // them is shown and goes no further.
                        handler = new ProcessingPipeline.OperandProcessedHandler(delegate(object sender, OperandProcessedEventArgs e)
                        {
                            try
                            {
                                auditTrails.AddRange(e.Operand.AuditTrail);
                            }
                            catch (Exception ex)
                            {
                                ExceptionMessageBox.Show(ex);
                            }
                        });
                    }

                    // Attached just before the run. The finally clause detaches it whether the run
                    // succeeds or fails.
                    pipeline.OperandProcessed += handler;
                    try
                    {
                        // The clone is taken before the run, so the output can hold the operand
                        // both as it was and as the pipeline left it.
                        OutlookUser initialMailOperand = sendMailOperand.Clone() as OutlookUser;

                        // Test the rules in the test pipeline
                        pipeline.ConnectorImplementation.TestPipeline(pipeline, sendMailOperand);


                        // Check any email signatures that have logo images and subsequently load them into images under the temp folder
                        List<string> t_TempFiles = new List<string>();
                        // Reads the signatures of the operand after the run. Each image is written
                        // to its UrlInMarkup path with FileMode.Create, which overwrites any
                        // existing file. A path is recorded once even when several images share
                        // it.
                        foreach (Signature t_Signature in sendMailOperand.Signatures)
                        {
                            if ((t_Signature.Images != null) && (t_Signature.Images.Count > 0))
                            {
                                foreach (EmbeddedImage t_Image in t_Signature.Images)
                                {
                                    using (FileStream t_FileStream = new FileStream(t_Image.UrlInMarkup, FileMode.Create))
                                    {
                                        t_Image.ImageBits.CopyTo(t_FileStream);
                                        t_FileStream.Flush();

                                        if (!t_TempFiles.Contains(t_Image.UrlInMarkup))
                                        {
                                            t_TempFiles.Add(t_Image.UrlInMarkup);
                                        }

                                    }
                                }
                            }

                        }

                        // Pass the results of the test back to the configuration output
                        IPPEFeatureOutput output = this.Feature.Configuration.Output;
                        // With no output, the results are dropped, but the image files are already
                        // on disk.
                        if (output != null)
                        {
                            Dictionary<string, object> result = new Dictionary<string, object>()
                            {
                                {TestPolicyConfiguration.PropertyNames.outputOriginalOutlookUser, initialMailOperand }
                                , {TestPolicyConfiguration.PropertyNames.outputOutlookUser, sendMailOperand}
                                , {TestPolicyConfiguration.PropertyNames.outputPropertyAuditTrails, auditTrails}
                                , {TestPolicyConfiguration.PropertyNames.outputPropertyTempFiles, t_TempFiles}
                                , {TestPolicyConfiguration.PropertyNames.outputPropertyPipelineOutput, pipeline}
                            };

                            // On success the pipeline is not disposed here; it is handed on inside
                            // the result.
                            output.SetOutput(result);
                        }
                    }
                    catch (RemotingException ex)
                    {
                        // A remoting failure is wrapped with its own message. The outer catch then
                        // shows it like any other error.
                        throw new FeatureImplementationException(Melmeto.Connectors.OutlookSettings.Resources.Strings.errorTestPolicyRemoting, ex);
                    }
                    finally
                    {
                        pipeline.OperandProcessed -= handler;
                    }
                }
                catch (Exception ex)
                {
                    // The pipeline is disposed only on failure, since on success the output keeps
                    // it.
                    if (pipeline != null)
                    {
                        pipeline.Dispose();
                    }
                    // The exception is shown and not rethrown, so ExecuteImpl returns normally
                    // after a failed run.
                    ExceptionMessageBox.Show(ex);
                }
 
                
            }

            
        }

        #endregion

        #region IConsoleActionClient members

        void IConsoleActionClient.AddActions(ConsoleActionList actionList, PPEObject viewOwner)
        {
            // Reference comparison: actions are added only when the view belongs to this feature.
            if (viewOwner == this.Feature)
            {
                Melmeto.PolicyProcessingEngine.Feature.Feature feature = (Melmeto.PolicyProcessingEngine.Feature.Feature)viewOwner;
                // Each read of InputPanels builds new panels. The action is added only when at
                // least one input panel exists.
                if (feature.Configuration.InputPanels != null
                    && feature.Configuration.InputPanels.Count > 0)
                {
                    actionList.Add(new UI.Actions.TestPolicyAction(feature ,feature.Configuration.Input));
                }
            }
        }
        #endregion

        #region IContextInsensitiveActionClient Members

        /// <summary>
        /// Left empty, so no context-insensitive actions are added.
        /// </summary>
        public void AddContextInsensitiveActions(ConsoleActionList actionList)
        {
            
        }
        #endregion
 
    }
}
