using System.ServiceProcess;

namespace Melmeto.PolicyProcessingEngine.RemoteDeploymentService
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;

            // More than one user Service may run within the same process. To add
            // another service to this process, change the following line to
            // create a second service object.
            ServicesToRun = new ServiceBase[] { new RemoteDeploymentService() };

            // Blocks until the service stops. The service control manager must start it; it is not
            // run directly.
            ServiceBase.Run(ServicesToRun);
        }
    }
}
