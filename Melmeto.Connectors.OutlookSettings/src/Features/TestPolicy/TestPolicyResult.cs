/*
 * Holds the outcome of a policy test: the operand before and after the run, the audit items, the
 * pipeline that ran and the temp files written for signature images. Each value sits in a named
 * engine property. The setters for both users and the pipeline dispose the value they replace, so
 * this object owns those values. Dispose releases them and deletes every temp path it has
 * collected. Output counts as available once a pipeline is set, and Modified always reads false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Remoting;

using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.PolicyProcessingEngine.Feature;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy
{
    public class TestPolicyResult : FeatureOutputParameterBase
    {
        /// <summary>
        /// Every path ever passed to TempFiles, kept apart from the property so Dispose can still
        /// delete replaced entries. For example, setting [a, b] and then [b, c] leaves this list as
        /// [a, b, c], while the property holds only [b, c].
        /// </summary>
        List<String> tempFiles = new List<string>();

        #region Constructor

        public TestPolicyResult()
            : base()
        {
            this.NoBubbleModify = false;
        }

        #endregion

        #region Properties names nested class

        public static class PropertyNames
        {
            public static readonly string OriginalOutlookUser = "TestPolicyResult.OriginalOutlookUser";
            public static readonly string OutputOutlookUser = "TestPolicyResult.OutputOutlookUser";
            public static readonly string AuditTrails = "TestPolicyResult.AuditTrails";
            public static readonly string PipelineOutput = "TestPolicyResult.PipelineOutput";
            public static readonly string OutputTempFiles = "TestPolicyResult.TempFiles";
        }

        #endregion

        #region Properties

        public OutlookUser OriginalOutlookUser
        {
            get
            {
                return (OutlookUser)Properties[PropertyNames.OriginalOutlookUser].Value;
            }
            set
            {
                // Reference check: reassigning the same instance does nothing. A different value
                // disposes the current user before it is stored.
                if (this.OriginalOutlookUser != value)
                {
                    if (this.OriginalOutlookUser != null)
                    {
                        this.OriginalOutlookUser.Dispose();
                    }

                    this.Properties[PropertyNames.OriginalOutlookUser].Value = value;
                    // Refreshes output availability after each store. Only the pipeline affects
                    // the outcome, through OutputAvailableImpl.
                    CheckOutputAvailable();
                }
            }
        }

        public OutlookUser OutputOutlookUser
        {
            get
            {
                return (OutlookUser)Properties[PropertyNames.OutputOutlookUser].Value;
            }
            set
            {
                if (this.OutputOutlookUser != value)
                {
                    if (this.OutputOutlookUser != null)
                    {
                        this.OutputOutlookUser.Dispose();
                    }

                    this.Properties[PropertyNames.OutputOutlookUser].Value = value;
                    CheckOutputAvailable();
                }
                
            }
        }

        /// <summary>
        /// Gets or sets a list of AuditItems
        /// </summary>
        public List<AuditItem> AuditTrails
        {
            get
            {
                return (List<AuditItem>)Properties[PropertyNames.AuditTrails].Value;
            }
            set
            {
                // Stored with no equality check and nothing disposed, since audit items are not
                // released by this class.
                Properties[PropertyNames.AuditTrails].Value = value;
                CheckOutputAvailable();
            }
        }

        /// <summary>
        /// Gets or sets the Test Pipeline used to produce this output.
        /// </summary>
        public TestingPipeline PipelineOutput
        {
            get
            {
                return (TestingPipeline)Properties[PropertyNames.PipelineOutput].Value;
            }
            set
            {
                if (value != this.PipelineOutput)
                {
                    // Unlike the user setters, this skips a pipeline that is already disposed.
                    if (this.PipelineOutput != null && !this.PipelineOutput.IsDisposed)
                    {
                        this.PipelineOutput.Dispose();
                    }
                    Properties[PropertyNames.PipelineOutput].Value = value;
                    CheckOutputAvailable();
                }
            }
        }

        public List<String> TempFiles
        {
            get
            {
                return (List<String>)Properties[PropertyNames.OutputTempFiles].Value;
            }
            set
            {
                // A null value adds nothing to the private list but still stores null in the
                // property.
                if (value != null)
                {
                    foreach (string Destination in value)
                    {
                        if (!tempFiles.Contains(Destination))
                        {
                            tempFiles.Add(Destination);
                        }
                    }
                }
                Properties[PropertyNames.OutputTempFiles].Value = value;
            }
        }

        /// <summary>
        /// Gets a value that determines whether the object has been modified and
        /// has not had changes written to it.
        /// </summary>
        public override Boolean Modified
        {
            get
            {
                return false;
            }
            set
            {
                //Do not set 'Modify' State
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Defines object's properties.
        /// </summary>
        protected override void DefineProperties()
        {
            DefineProperty(PropertyNames.OriginalOutlookUser, typeof(OutlookUser), null);
            DefineProperty(PropertyNames.OutputOutlookUser, typeof(OutlookUser), null);
            DefineProperty(PropertyNames.AuditTrails, typeof(List<AuditItem>), new List<AuditItem>());
            // No default value is given here. OutputAvailableImpl stays false until a pipeline is
            // set.
            DefineProperty(PropertyNames.PipelineOutput, typeof(TestingPipeline));
            DefineProperty(PropertyNames.OutputTempFiles, typeof(List<String>), new List<String>());
        }

        /// <summary>
        /// Resets the empty output object to appropriate default values.
        /// </summary>
        protected override void ResetImpl()
        {
            // Goes through the setter, so the current pipeline is disposed before the base reset
            // runs.
            PipelineOutput = null;
            base.ResetImpl();
        }

        #endregion

        #region Methods

        protected override void Dispose(bool disposing)
        {
           
            // The guard makes a repeated Dispose skip the releases. Releases and deletions happen
            // only when disposing is true.
            if (!Disposed)
            {
                if (disposing)
                {
                    // this must be dispose first
                    if (OriginalOutlookUser != null)
                    {
                        this.OriginalOutlookUser.Dispose();
                    }

                    if (OutputOutlookUser != null)
                    {
                        this.OutputOutlookUser.Dispose();
                    }

                    if (PipelineOutput != null)
                    {
                        // No IsDisposed check here, unlike in the setter.
                        this.PipelineOutput.Dispose();
                    }
                    if (tempFiles != null && tempFiles.Count > 0)
                    {
                        foreach (string fileName in tempFiles)
                        {
                            try
                            {
                                // Each failed delete is swallowed, so the remaining files are
                                // still attempted.
                                File.Delete(fileName);
                            }
                            catch 
                            { }
                        }
                    }
                }

            }

            // The base class disposes in every case, including when already disposed.
            base.Dispose(disposing);
        }

        #region Properties

        protected override Boolean OutputAvailableImpl
        {
            get 
            { 
                // Output is available exactly when a pipeline is held, whatever the other
                // properties contain.
                return (PipelineOutput != null); 
            }
        }

        #endregion //Properties
        #endregion
    }
}
