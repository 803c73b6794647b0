/*
 * Loads and saves the PowerShell-backed objects found under a PPEObject tree. Load and Save both
 * collect the IPowershellSerializer objects, call a pre hook on each, open one runspace with the
 * combined set of required snap-ins, and call PSLoad or PSSave on each object in turn. A failure
 * in one object is logged to the diagnostics operation instead of stopping the rest, and a post
 * hook runs on each object at the end. RunCmdlet logs a pipeline's commands and parameters before
 * invoking it. CheckPSError turns queued pipeline error records into one exception. Monitor and
 * Unmonitor call the matching method on each IPowershellMonitor in the tree.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.IO;
using Melmeto.PolicyProcessingEngine.Resources;
using Melmeto.Common;

using Melmeto.Diagnostics;
using DiagnosticsOperation = Melmeto.Diagnostics.Operation;
using System.Windows.Forms;

namespace Melmeto.PolicyProcessingEngine
{
    public static class PowershellHelper
    {
        /// <summary>
        /// Gets the collection of IPowershellSerializer instances which are attached to a PolicyConfig
        /// </summary>
        /// <param name="startingPoint"></param>
        /// <param name="modifiedOnly"></param>
        /// <returns></returns>
        public static IEnumerable<PPEObject> GetPowershellSerializers(PPEObject startingPoint, bool modifiedOnly)
        {
            // Keeps objects that implement IPowershellSerializer; when modifiedOnly is true, only
            // those whose Modified flag is set are kept.
            IEnumerable<PPEObject> serializers = 
                PPEHelper.GetObjects(startingPoint, 
                    (ppeObject) => 
                        ppeObject is IPowershellSerializer && (!modifiedOnly || ppeObject.Modified)
                    , true);

            return serializers;
        }

        /// <summary>
        /// Gets a collection of the snapin names which are required by a collection of PPEObjects.
        /// </summary>
        /// <param name="objects"></param>
        /// <returns></returns>
        public static IEnumerable<string> GetRequiredSnapIns(IEnumerable<PPEObject> objects)
        {
            // Duplicates are dropped with a case-sensitive List.Contains check, and first-seen
            // order is kept; for example, serializers needing [A, B] and [B, C] give [A, B, C].
            List<string> snapInNames = new List<string>();

            // The foreach casts each element to IPowershellSerializer, so an object that does not
            // implement it throws InvalidCastException.
            foreach (IPowershellSerializer serializer in objects)
            {
                var snapIns = serializer.RequiredSnapIns;

                // A serializer whose RequiredSnapIns is null adds nothing.
                if (snapIns != null)
                {
                    foreach (string snapIn in snapIns)
                    {
                        if (!snapInNames.Contains(snapIn))
                        {
                            snapInNames.Add(snapIn);
                        }
                    }
                }
            }

            return snapInNames;
        }


        /// <summary>
        /// Gets a runspace configured with the specified snapin names.
        /// </summary>
        /// <param name="requiredSnapIns"></param>
        /// <returns></returns>
        private static Runspace GetRunspace(IEnumerable<string> requiredSnapIns)
        {
            RunspaceConfiguration configuration = RunspaceConfiguration.Create();

            PSSnapInException snapInError;

            foreach (string snapInName in requiredSnapIns)
            {
                // The first snap-in that fails to load throws its PSSnapInException, and no
                // runspace is created.
                snapInError = null;
                configuration.AddPSSnapIn(snapInName, out snapInError);
                if (snapInError != null)
                {
                    throw snapInError;
                }
            }

            // The runspace is returned already open, and the caller owns it; Load and Save dispose
            // it with a using block.
            Runspace result = RunspaceFactory.CreateRunspace(configuration);
            result.Open();

            return result;
        }

        /// <summary>
        /// Each command's text and each parameter value are written as info details before the
        /// whole pipeline runs; Convert.ToString turns a null value into an empty string.
        /// Exceptions from Invoke reach the caller.
        /// </summary>
        public static Collection<PSObject> RunCmdlet(Pipeline pipeLine, DiagnosticsOperation operation)
        {
            foreach (Command command in pipeLine.Commands)
            {
                OperationDetail detail = operation
                    .Info(string.Format("Running Cmdlet: {0}", command.CommandText));

                foreach (var parameter in command.Parameters)
                {
                    detail.Info(string.Format("Parameter {0}: {1}", parameter.Name, Convert.ToString(parameter.Value)));
                }
            }

            return pipeLine.Invoke();
        }
        public static void CheckPSError(Pipeline pipeline)
        {
            // NonBlockingRead takes only the error records already queued and does not wait for
            // more.
            var pipeLineError = pipeline.Error.NonBlockingRead();
            if (pipeLineError.Count > 0)
            {
                // The 50 characters per record are only an initial capacity, for example 150 for
                // three records; the texts are joined with no separator.
                StringBuilder error = new StringBuilder(50 * pipeLineError.Count);

                foreach (var item in pipeLineError)
                {
                    error.Append(item.ToString());
                }

                throw new InvalidOperationException(error.ToString());
            }
        }

        /// <summary>
        /// Loads a collection of IPowershellSerializer instances from a PolicyConfig.
        /// </summary>
        /// <param name="startingPoint"></param>
        public static void Load(PPEObject startingPoint, DiagnosticsOperation operation)
        {
            // modifiedOnly is false here, so every serializer in the tree is loaded.
            IEnumerable<PPEObject> serializers = GetPowershellSerializers(startingPoint, false);

            // All Preload calls finish before the runspace is built. If GetRunspace throws, Load
            // exits after the Preload hooks and before any Postload hook.
            foreach (IPowershellSerializer serializer in serializers)
            {
                serializer.Preload();
            }

            // One runspace is shared by all serializers and is disposed before the Postload hooks
            // run.
            using (Runspace rs = GetRunspace(GetRequiredSnapIns(serializers)))
            {
                foreach (IPowershellSerializer serializer in serializers)
                {
                    try
                    {
                        serializer.PSLoad(rs, false, operation);
                    }
                    catch (Exception x)
                    {
                        // A load failure is recorded only as an info message holding the message
                        // and the full exception text, and then the next serializer is loaded.
                        operation.Info(string.Format("{0}{1}{2}", x.Message, Environment.NewLine, x.ToString()));
                    }
                }
            }

            // Postload runs for every serializer, including those whose PSLoad failed.
            foreach (IPowershellSerializer serializer in serializers)
            {
                serializer.Postload();
            }
        }

        /// <summary>
        /// Saves the collection of IPowershellSerializer instances contained in a PolicyConfig
        /// </summary>
        /// <param name="startingPoint"></param>
        /// <param name="modifiedOnly"></param>
        public static void Save(PPEObject startingPoint, bool modifiedOnly, DiagnosticsOperation operation)
        {
            // With modifiedOnly true, only modified serializers get the hooks and a snap-in entry,
            // and the flag is also passed on to PSSave.
            IEnumerable<PPEObject> serializers = GetPowershellSerializers(startingPoint, modifiedOnly);

            foreach (IPowershellSerializer serializer in serializers)
            {
                serializer.Presave();
            }

            using (Runspace rs = GetRunspace(GetRequiredSnapIns(serializers)))
            {
                foreach (IPowershellSerializer serializer in serializers)
                {
                    try
                    {
                        // A failure is logged as an error of the operation and not rethrown, so
                        // the other items are still saved.
                        serializer.PSSave(rs, modifiedOnly, false, operation);
                    }
                    catch (Exception x)
                    {
                        operation.Error(x.Message, x.ToString());
                    }
                }
            }

            // Postsave runs for every selected serializer, including those whose PSSave failed.
            foreach (IPowershellSerializer serializer in serializers)
            {
                serializer.Postsave();
            }
        }

        public static void Monitor(PPEObject startingPoint)
        {
            // Selects any IPowershellMonitor in the tree, whether or not it is also a serializer.
            IEnumerable<PPEObject> serializers = PPEHelper.GetObjects(startingPoint, powershellMonitor => powershellMonitor is IPowershellMonitor, true);

            // Exceptions from Monitor are not caught, so one that fails stops the monitors after
            // it.
            foreach (IPowershellMonitor powershellMonitor in serializers)
            {
                powershellMonitor.Monitor();
            }
        }

		public static void Unmonitor(PPEObject startingPoint)
		{
			// Same selection as Monitor; an exception from one Unmonitor call stops the remaining
			// ones.
			IEnumerable<PPEObject> serializers = PPEHelper.GetObjects(startingPoint, powershellMonitor => powershellMonitor is IPowershellMonitor, true);

			foreach (IPowershellMonitor powershellMonitor in serializers)
			{
				powershellMonitor.Unmonitor();
			}
		}
    }
}
