/*
 * Entry point that hands one connector service to the service control manager, which keeps the
 * process running until the service stops; any exception that escapes is written to the
 * Application event log.
 */
using System;
using System.ServiceProcess;
using System.Diagnostics;

namespace Melmeto.Connectors.OutlookSettings.Service
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            try
            {
                ServiceBase[] ServicesToRun;
                ServicesToRun = new ServiceBase[]
                { 
                    new OutlookSettingsConnectorService()
                };
                ServiceBase.Run(ServicesToRun);
            }
            catch (Exception ex)
            {
                // The exception is formatted whole, so its type, message and stack trace reach the
                // log.
                EventLog.WriteEntry("Application",
                    string.Format("Failed to start Outlook settings service. The error was {0}", ex));
            }
        }
    }
}
