/*
 * Runs connector setup checks from the management UI. It finds two Windows services by name, may
 * change one service's logon account, and starts either service when it is stopped. It also copies
 * a client executable to a deployment folder with retries, and writes that folder's permissions.
 * The service checks report problems in message boxes and swallow exceptions, whereas
 * PerformUIStartupChecks and EnsureOSUCPermissions raise MelmetoUserException so the caller sees
 * the failure. All settings come from the connector's Settings object through GetSettings.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Reflection;
using System.Security.Permissions;
using System.Threading;
using System.ServiceProcess;
using System.Windows.Forms;
using Microsoft.Win32;

using Melmeto.Common;
using Melmeto.Common.UI;
using Melmeto.Common.Win32;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.OutlookSettings
{
    public class Setup : ConnectorSetup
    {
        // Public / Overrides

        public override void Initialize(MelmetoDeclaration declaration, ConnectorDeclaration connectorDeclaration)
        {
            // no-op
        }

        #region Utility Services
        
        /// <summary>
        /// Return the ServiceController for the connector service, or null if its not installed
        /// </summary>
        /// <returns></returns>
        private ServiceControllerEx GetOutlookConnectorServiceController()
        {
            ServiceControllerEx controller;

            try
            {
                // The read of ServiceName sits inside the try along with the constructor, so any
                // exception from either, such as for a service that is not installed, ends in a
                // null return instead of reaching the caller.
                controller = new ServiceControllerEx("Melmeto Outlook Settings Connector Service");
                string s = controller.ServiceName;
                return controller;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same lookup pattern as GetOutlookConnectorServiceController, applied to the web server
        /// service.
        /// </summary>
        private ServiceControllerEx GetWebHostServiceController()
        {
            ServiceControllerEx controller;

            try
            {
                controller = new ServiceControllerEx("Melmeto Web Server Service");
                string s = controller.ServiceName;
                return controller;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Null when the connector's settings are of another type; callers below dereference the
        /// result directly.
        /// </summary>
        private Settings GetSettings(Connector connector)
        {
            return connector.Settings as Settings;
        }

        /// <summary>
        /// Ensure the connector settings service is running.
        /// </summary>
        private void CheckOutlookConnectorSettingsWindowsService(IPPEUIController uiController, Connector connector)
        {
            try
            {
                // Check the OWA Outlook connector is running
               ServiceControllerEx controller = GetOutlookConnectorServiceController();
               // Null means the service was not found, and the whole check is skipped without a
               // message; the using block disposes the controller afterwards.
               if (controller != null)
               {
                   using (controller)
                   {
                       // Check the credentials for the service are set correctly
                       if (GetSettings(connector).ServerOWAUpdates && controller.LogonUser.ToLower() == "localsystem")
                       {
                           // The account is changed only while the service still logs on as
                           // LocalSystem (compared case-insensitively through ToLower) and
                           // ServerOWAUpdates is set; a service already running under another
                           // account is left as it is.
                           controller.SetLogonUser(GetSettings(connector).ServiceAccount.Logon, GetSettings(connector).SecureServiceAccountPassword);
                       }

                       // A disabled service is never started; the user is warned instead, and
                       // Start is tried only when the service is enabled and not already running.
                       if(controller.Disabled)
                       {
                            uiController.ShowMessageBox("The Melmeto Outlook Connector Settings Service is disabled. Outlook Signatures and settings will not be correctly deployed to your users. Please enable this service. Please use the Control Panel Services applet to start this service.", "Signature Manager", MessageBoxIcon.Warning, MessageBoxButtons.OK);
                       }
                       else if (controller.Status != ServiceControllerStatus.Running)
                       {
                           // Start the service
                           controller.Start();
                       }
                   }
               }
            }
            catch (System.Exception exception)
            {
                // Failures from lookup, logon change or start all land here and are shown as a
                // warning without being rethrown, so startup carries on.
                uiController.ShowMessageBox(String.Format("The Melmeto Outlook Connector Settings Service could not be started at this time ({0}). This service must be started before signatures can be sucessfully deployed. Please use the Control Panel Services applet to start this service.", exception.Message), "Melmeto Signature Manager", MessageBoxIcon.Warning, MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Ensure the web server service is running.
        /// </summary>
        private void CheckWebHostWindowsService(IPPEUIController uiController, Connector connector)
        {
            try
            {
                // Check the web server service is running
                ServiceControllerEx controller = GetWebHostServiceController();
                if (controller != null)
                {
                    using (controller)
                    {
                        // Unlike the connector service, a disabled web server service is passed
                        // over without any message.
                        if (!controller.Disabled && controller.Status != ServiceControllerStatus.Running)
                        {
                            // Start the service
                            controller.Start();
                        }
                    }
                }
            }
            catch (System.Exception exception)
            {
                uiController.ShowMessageBox(String.Format("The Melmeto Web Server Service could not be started at this time ({0}). This service must be started before signatures can be sucessfully deployed. Please use the Control Panel Services applet to start this service.", exception.Message), "Melmeto Signature Manager", MessageBoxIcon.Warning, MessageBoxButtons.OK);
            }
        }

        public void CheckWebConnection(Settings settings)
        {
        }

        /// <summary>
        /// Check the URL is not SSL
        /// </summary>
        public bool CheckSSL(Settings settings)
        {
            try
            {
                return false;
            }
            catch (WebException webException)
            {
                HttpWebResponse webResponse;

                // Check web response as this may be what we're looking for.
                webResponse = webException.Response as HttpWebResponse;

                // If we have a response check the status code
                if (webResponse != null)
                {
                    using (webResponse)
                    {
                        return (int)webResponse.StatusCode == 403;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Shows an SSL warning when CheckSSL returns true and otherwise calls CheckWebConnection;
        /// an exception from either, or from reading the settings, is reported along with the
        /// service URL.
        /// </summary>
        private void CheckWebService(IPPEUIController uiController, Connector connector)
        {
            try
            {
                if (CheckSSL(GetSettings(connector)))
                {
                    uiController.ShowMessageBox(String.Format("The Outlook Settings Web service at {0} is configured for secure sockets (SSL). Signature Manager does not support an SSL connection. Signatures and settings will not be correctly deployed to your users. Please reconfigure the web service",
                        GetSettings(connector).WebServiceUrl), "Signature Manager", MessageBoxIcon.Warning, MessageBoxButtons.OK);
                }
                else
                {
                    CheckWebConnection(GetSettings(connector));
                }
            }
            catch (System.Exception exception)
            {
                // {1} appears twice, so the message has a blank line between its text and the
                // reported error.
                uiController.ShowMessageBox(String.Format("There was an error contacting the Outlook Settings Web service at {0}. Outlook Signatures and settings will not be correctly deployed to your users. Please reconfigure the web service. The reported error was {1}{1}{2}",
                    GetSettings(connector).WebServiceUrl, Environment.NewLine, exception.Message), "Signature Manager", MessageBoxIcon.Warning, MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Deploy the Local Outlook Client exe to the deployment folder. If there is already a file there replace it if its write time differs
        /// </summary>
        /// <param name="settings"></param>
        public void DeployOSUC(Settings settings)
        {
            // A null or empty folder means no deployment is configured, and the method returns
            // without doing anything.
            if (!String.IsNullOrEmpty(settings.OSUCDeploymentFolder))
            {
                // Find the local OSUC file
                string sourceFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "ExSync.exe");
                // The source is the copy beside the running assembly, and the destination keeps
                // the same file name.
                string destinationFile = Path.Combine(settings.OSUCDeploymentFolder, "ExSync.exe");

                // A missing source throws at once, outside the retry loop, so it is not retried.
                if (!File.Exists(sourceFile))
                {
                    throw new Exception(String.Format("The Outlook Settings Update Client application (ExSync.Exe) cannot be found in the folder {0}. Please reinstall the product.", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)));
                }

                // Up to six attempts in all: the first try plus five retries, each after a 5
                // second pause, so a lasting failure is thrown after about 25 seconds of waiting.
                int tries = 0;
                while (true)
                {
                    try
                    {
                        bool copyFile = false;

                        // The copy is skipped only when the destination exists with the same
                        // last-write time; any difference, newer or older, triggers a copy.
                        if (!File.Exists(destinationFile))
                        {
                            copyFile = true;
                        }
                        else
                        {
                            DateTime sourceWriteTime = File.GetLastWriteTime(sourceFile);
                            DateTime destinationWriteTime = File.GetLastWriteTime(destinationFile);
                            if (sourceWriteTime != destinationWriteTime)
                            {
                                copyFile = true;
                            }
                        }

                        if (copyFile)
                        {
                            // Copy file much easier with shell
                            NativeMethods.SHFILEOPSTRUCT operationStruct = new NativeMethods.SHFILEOPSTRUCT();
                            operationStruct.hwnd = IntPtr.Zero;
                            operationStruct.hNameMappings = IntPtr.Zero;
                            operationStruct.lpszProgressTitle = "";
                            operationStruct.fAnyOperationsAborted = IntPtr.Zero;
                            // FOF_SILENT | FOF_NOCONFIRMATION | FOF_NOERRORUI
                            operationStruct.fFlags = 0x414;
                            // The shell expects each path list to end with an extra null after the
                            // final path's own terminator, hence the two '\0' characters after the
                            // single path.
                            operationStruct.pFrom = sourceFile + '\0' + '\0';
                            operationStruct.pTo = destinationFile + '\0' + '\0';
                            // FO_COPY
                            operationStruct.wFunc = new IntPtr(2);
                            int result = NativeMethods.SHFileOperation(ref operationStruct);
                            // A non-zero return becomes an IOException so that it goes through the
                            // retry handling below; the code is printed in hex.
                            if (result != 0)
                            {
                                throw new IOException(String.Format("SHFileOperation failed and returned code {0:X}", result));
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        if (tries < 5)
                        {
                            tries++;
                            Thread.Sleep(5000);
                        }
                        else
                        {
                            // Once the retries run out, the last exception goes on to the caller.
                            throw exception;
                        }
                        // continue goes back for another attempt, while break is reached only
                        // after an attempt finishes without an exception, whether or not a copy
                        // was needed.
                        continue;
                    }

                    break;
                }
            }
        }

		/// <summary>
		/// Only the deployment folder permissions are handled here, and only for an enabled
		/// connector.
		/// </summary>
		public override void PerformUIStartupChecks(IPPEUIController uiController, Connector connector)
		{
			// Check the Deployment Client
			Settings settings = GetSettings(connector);

            try
            {
                if (settings.Enabled)
                {
                    // Grant permissions only if connector is enabled.
                    EnsureOSUCPermissions(settings);
                }
            }
            catch (Exception exception)
            {
                // A MelmetoUserException already carries a message for the user and is passed on
                // as it is; any other error is wrapped with the folder path and the original
                // message.
                if (exception is MelmetoUserException)
                {
                    throw;
                }
                else
                {
                    throw new MelmetoUserException("Deploying Outlook Settings Permissions", String.Format("Unable to update the specified deployment folder permissions({0}). The reported error was: {1}. Please make sure that the folder exists and that you have permission to write to it.", settings.OSUCDeploymentFolder, exception.Message));
                }
            }
        }

        /// <summary>
        /// Ensure that the NTFS and Share permissions for the deployment folder allow
        /// the client any access required.
        /// </summary>
        /// <param name="settings"></param>
        private void EnsureOSUCPermissions(Settings settings)
        {
            // With no folder configured there is nothing to grant permissions on.
            if (!String.IsNullOrEmpty(settings.OSUCDeploymentFolder))
            {
                OSUCFolderPermissionsResult result = settings.WriteOSUCPermissions();

                // Both the folder result and the share result have to be acceptable; if either
                // fails, the settings object builds the text describing the outcome.
                if (!(
                        (PermissionsWriteOK(result.RootWriteResult)) &&
                        (PermissionsWriteOK(result.ShareWriteResult))
                    )
                )
                {
                    throw new MelmetoUserException("Updating Outlook Settings Permissions", settings.GetOSUCPermissionsText(result));
                }
            }
        }

        /// <summary>
        /// UnableReadSecurity is accepted alongside Succeeded, so only the other results make
        /// EnsureOSUCPermissions throw.
        /// </summary>
        private static bool PermissionsWriteOK(RootPermissionsResult result)
        {
            return (result == RootPermissionsResult.Succeeded) ||(result == RootPermissionsResult.UnableReadSecurity);
        }

        /// <summary>
        /// Same rule as the overload above, applied to the share result type.
        /// </summary>
        private static bool PermissionsWriteOK(SharePermissionResult result)
        {
            return (result == SharePermissionResult.Succeeded) ||(result == SharePermissionResult.UnableReadSecurity);
        }
        #endregion
    }
}
