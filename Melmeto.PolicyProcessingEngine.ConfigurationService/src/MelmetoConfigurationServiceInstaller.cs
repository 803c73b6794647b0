/*
 * Registers the configuration service with Windows at install time. RunInstaller lets installation
 * tools find this class, whose constructor sets up a LocalSystem process installer and an
 * automatically started service named by MelmetoDeclaration.
 */
using System.Configuration.Install;
using System.ServiceProcess;
using System.ComponentModel;

namespace Melmeto.PolicyProcessingEngine.ConfigurationService
{
	[RunInstaller(true)]
    public class MelmetoConfigurationServiceInstaller : Installer
    {
        private ServiceInstaller _serviceInstaller;
        private ServiceProcessInstaller _processInstaller;

        public MelmetoConfigurationServiceInstaller()
        {
            _processInstaller = new ServiceProcessInstaller();
            _serviceInstaller = new ServiceInstaller();

            //set the privileges
            _processInstaller.Account = ServiceAccount.LocalSystem;

            // Automatic start makes Windows start the service at boot without anyone starting it
            // by hand.
            _serviceInstaller.StartType = ServiceStartMode.Automatic;

            MelmetoDeclaration declaration = MelmetoDeclaration.Create();
            _serviceInstaller.ServiceName = declaration.ConfigurationServiceName;

            Installers.Add(_serviceInstaller);
            Installers.Add(_processInstaller);
        }
    }
}
