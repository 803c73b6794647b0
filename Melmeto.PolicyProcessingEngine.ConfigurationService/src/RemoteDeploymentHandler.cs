/*
 * Publishes the configuration to remote deployment files when the settings allow it. The
 * configuration is exported once into a single stream, and that stream is then written to each
 * target path. The targets are the previous path, if it changed, followed by the current path.
 * Each target gets its own temporary file in the target's folder. That file then either replaces
 * an existing target, with retries, or is copied to a new one, and the temporary file is deleted
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Melmeto.Common.Extensions;
using Melmeto.Diagnostics;
using Melmeto.IO;
using Melmeto.PolicyProcessingEngine.ConfigurationService.Resources;
using Melmeto.PolicyProcessingEngine.Export;

namespace Melmeto.PolicyProcessingEngine.ConfigurationService
{
    internal class RemoteDeploymentHandler
    {
        public void Deploy(MelmetoConfiguration melmetoConfiguration, ConfigurationSettings configurationSettings)
        {
            ExDebug.Print("RemoteDeploymentHandler", () => "CanRemoteDeploy: Before CanRemoteDeploy");
            
            // Check that current user has permission to export files to the remote deployment folder
            if (configurationSettings.CanRemoteDeploy())
            {
                ExDebug.Print("RemoteDeploymentHandler", () => "Deploy: CanRemoteDeploy = true");

                ExDebug.Print("RemoteDeploymentHandler", () => "Deploy: Before GetRemoteDeploymentFiles");
                // ToList runs the lazy iterator once, so the same list is both logged and
                // deployed.
                var remoteDeploymentFiles = GetRemoteDeploymentFiles(configurationSettings).ToList();

                ExDebug.Print("RemoteDeploymentHandler",
                    () => String.Format("Deploy: DeloyRemoteConfig - Files {0}", String.Join(",", remoteDeploymentFiles.ToArray())));
                DeployRemoteConfig(melmetoConfiguration, remoteDeploymentFiles);
            }
            else
            {
                ExDebug.Print("RemoteDeploymentHandler", () => "Deploy: CanRemoteDeploy = false");
            }
        }

        private static void DeployRemoteConfig(MelmetoConfiguration melmetoConfiguration, IEnumerable<string> exportFiles)
        {
            ExDebug.Print("RemoteDeploymentHandler", () => "DeployRemoteConfig " + exportFiles.Aggregate("", (a, b) => a + ";" + b));
            // The export is produced once and the same stream is passed to every target file.
            using (Stream targetStream = new FileBackedMemoryStream())
            {
                ExportHelper.ExportConfiguration(melmetoConfiguration, targetStream, new ExportOptions {RemoteDeployment = true});
                
                targetStream.Flush();

                // Paths arrive in the order GetRemoteDeploymentFiles yields them, so a changed
                // location has its old file updated before the new one.
                foreach (var remoteDeploymentFile in exportFiles)
                {
                    SaveToRemoteDeployment(remoteDeploymentFile, targetStream);
                }
            }
        }

        private static String GenerateTemporaryName(string fileName)
        {
            // In the event that the Remote Deployment path is a folder use the folder name to construct the temp file name
            fileName = Path.GetFullPath(fileName);
            // GetDirectoryName returns null for a root path, and in that case the system temp
            // folder is used instead.
            var dir = Path.GetDirectoryName(fileName) ?? Path.GetTempPath();
            var folderName = Path.GetFileNameWithoutExtension(dir);
            // For example, C:\Deploy\cfg.xml gives dir C:\Deploy and folderName Deploy, which
            // yields Deploy followed by 32 hex digits and .tmp inside C:\Deploy. Keeping the file
            // there keeps it on the same volume as the target, which File.Replace requires.
            var tempFileName = String.Format("{0}{1:N}.tmp", folderName, Guid.NewGuid());

            return Path.Combine(dir, tempFileName);
        }

        private static IEnumerable<string> GetRemoteDeploymentFiles(ConfigurationSettings settings)
        {
            string currentRemoteDeployCfgPath = Path.Combine(settings.RemoteDeploymentFolder, settings.RemoteDeploymentFileName);

            // This will not be an object when running the reset command
            var revertObject = settings.RevertObject as ConfigurationSettings;
            // The previous path is included only when the revert settings name a folder and the
            // path differs by case-sensitive comparison. Paths that differ only in case are
            // therefore both written.
            if (revertObject != null && !string.IsNullOrEmpty(revertObject.RemoteDeploymentFolder))
            {
                string previousRemoteDeployCfgPath = Path.Combine(revertObject.RemoteDeploymentFolder,
                    revertObject.RemoteDeploymentFileName);

                if (!string.Equals(previousRemoteDeployCfgPath, currentRemoteDeployCfgPath))
                    yield return previousRemoteDeployCfgPath;
            }

            // The current path is always yielded, and always last.
            yield return currentRemoteDeployCfgPath;
        }

        private static void SaveToRemoteDeployment(string remoteDeploymentFile, Stream export)
        {
            ExDebug.Print("RemoteDeploymentHandler", () => "SaveToRemoteDeployment: Attempting save to temp file.");
            // Write export to a file
            var tempFileName = GenerateTemporaryName(remoteDeploymentFile);
            ExDebug.Print("RemoteDeploymentHandler", () => String.Format("SaveToRemoteDeployment: Saving to {0}.", tempFileName));

            try
            {
                ExDebug.Print("RemoteDeploymentHandler", () => "SaveToRemoteDeployment: Opening stream.");
                // FileMode.Create overwrites any leftover file, and FileShare.None keeps other
                // readers off the temporary file while it is being filled.
                using (
                    var fileStream = new FileStream(tempFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                {
                    ExDebug.Print("RemoteDeploymentHandler", () => "SaveToRemoteDeployment: Copying configuration to temp location.");
                    StreamExtensions.CopyTo(export, fileStream);
                }

                ExDebug.Print("RemoteDeploymentHandler", () => "SaveToRemoteDeployment: Check for existing remote deployment file.");
                // An existing target is swapped in through retries. A new target is created by
                // File.Copy without overwrite, which throws if the file has appeared in the
                // meantime; the general catch rethrows that error.
                if (File.Exists(remoteDeploymentFile))
                {
                    ExDebug.Print("RemoteDeploymentHandler", () => "SaveToRemoteDeployment: Remote deployment file exists.");
                    // Swap the files
                    TryReplace(tempFileName, remoteDeploymentFile);
                }
                else
                {
                    File.Copy(tempFileName, remoteDeploymentFile);
                }
            }
            catch (UnauthorizedAccessException exp)
            {
                // Access-denied errors are reported and swallowed, so deployment moves on to the
                // next path. Any other exception is logged and rethrown, which ends the loop in
                // DeployRemoteConfig.
                ExDebug.Print("RemoteDeploymentHandler", () => String.Format("SaveToRemoteDeployment: UnauthorizedAccessException: {0}", exp));
                Operation.WriteException(
                    String.Format(Localize.RemoteDeploymentHandler_DeployRemoteConfig_Unable_to_access_the_Remote_Deployment_file___0_____it_is_in_use,
                        remoteDeploymentFile),
                    exp);
            }
            catch (Exception exp)
            {
                ExDebug.Print("RemoteDeploymentHandler", () => String.Format("SaveToRemoteDeployment: Exception: {0}", exp));
                throw;
            }
            finally
            {
                // Remove the temporary file if it is still there
                if (!TryDelete(tempFileName))
                {
                    // The temporary file is cleaned up on success and on failure alike; this line
                    // logs only when deletion throws.
                    ExDebug.Print("RemoteDeploymentHandler", () => String.Format("SaveToRemoteDeployment: Unable to delete temp file {0}", tempFileName));
                }
            }
        }

        private static bool TryDelete(string filePath)
        {
            try
            {
                // File.Delete does not throw for a missing file, so a temporary file already moved
                // by File.Replace still counts as deleted.
                File.Delete(filePath);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static void TryReplace(string sourcePath, string destinationPath)
        {
            // Retry swapping the file with a doubling delay, this can fail if transport, agent or monitoring service currently reading the file
            var retryCount = 5;
            var initialDelay = 500;
            bool retry;

            do
            {
                // The lambdas capture this copy rather than retryCount, which changes later. The
                // catch logs current - 1, matching the count after the decrement.
                var current = retryCount;      // Needed to resolve closure issue
                ExDebug.Print("RemoteDeploymentHandler", () => String.Format("TryReplace: Source: {0}, Destination: {1}, Attempts Remaining: {2}", sourcePath, destinationPath, current));
                // Reset on each pass so that a successful attempt leaves the loop.
                retry = false;
                try
                {
                    // A null backup name means the destination's old content is discarded, not
                    // backed up.
                    File.Replace(sourcePath, destinationPath, null);

                    ExDebug.Print("RemoteDeploymentHandler", () => "TryReplace: File replaced.");
                }
                catch (Exception exp)
                {
                    ExDebug.Print("RemoteDeploymentHandler", () => String.Format("TryReplace: File replace failed {0}. {1}", current - 1, exp));

                    // The post-decrement throws when the count was already 0. That gives six
                    // attempts in all and five sleeps of 500, 1000, 2000, 4000 and 8000 ms, 15.5
                    // seconds in total. The bare throw keeps the last failure's stack trace.
                    if (retryCount-- == 0)
                        throw;

                    retry = true;

                    Thread.Sleep(initialDelay);
                    initialDelay *= 2;
                }
            } while (retry);
        }
    }
}
