/*
 * Entry point of the process: it hands one ExchangeUpdateService instance to ServiceBase.Run,
 * which blocks while the service runs.
 */
using System.ServiceProcess;

namespace Melmeto.Connectors.MailRules.ExchangeUpdateService
{
    /// <summary>
    /// Program class.
    /// </summary>
    static class Program
    {
        private static void Main()
        {
            ServiceBase[] servicesToRun = new ServiceBase[] { new ExchangeUpdateService() };
            ServiceBase.Run(servicesToRun);
        }

    }
}
