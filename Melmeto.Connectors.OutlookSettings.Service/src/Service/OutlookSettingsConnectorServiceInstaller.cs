/*
 * Registers the connector service with Windows at install time: the attribute lets the install
 * tool find this class, and its two installers make the service run as LocalSystem and start
 * automatically.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace Melmeto.Connectors.OutlookSettings.Service
{
    [RunInstaller(true)]
    public class OutlookSettingsConnectorServiceInstaller : Installer
    {
        private ServiceInstaller _serviceInstaller;
        private ServiceProcessInstaller _processInstaller;

        public OutlookSettingsConnectorServiceInstaller()
        {

            _processInstaller = new ServiceProcessInstaller();
            _serviceInstaller = new ServiceInstaller();

            _processInstaller.Account = ServiceAccount.LocalSystem;
            _serviceInstaller.StartType = ServiceStartMode.Automatic;
            // Must match the ServiceName the service sets in InitializeComponent.
            _serviceInstaller.ServiceName = "Melmeto Outlook Settings Connector Service";
            Installers.Add(_serviceInstaller);
            Installers.Add(_processInstaller);
        }
    }
}
