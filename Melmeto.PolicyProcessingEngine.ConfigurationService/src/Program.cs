using System.ServiceProcess;

namespace Melmeto.PolicyProcessingEngine.ConfigurationService
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            var servicesToRun = new ServiceBase[] 
            { 
                new MelmetoConfigurationService() 
            };
            // Blocks until the service stops; the service control manager must start this process.
            ServiceBase.Run(servicesToRun);
        }
    }
}
