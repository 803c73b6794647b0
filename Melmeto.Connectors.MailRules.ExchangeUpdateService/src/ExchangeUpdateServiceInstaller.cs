/*
 * Registers the service with the system at install time. RunInstaller(true) lets installation
 * tools find this class, and its two child installers set the service to run as LocalSystem, start
 * automatically, and take its name, display name and description from Strings.eventSourceName.
 */
using System.Configuration.Install;
using System.ComponentModel;
using System.ServiceProcess;
using Melmeto.Connectors.MailRules.ExchangeUpdateService.Resources;

namespace Melmeto.Connectors.MailRules.ExchangeUpdateService
{
    [RunInstaller(true)]
    public class ExchangeUpdateServiceInstaller : Installer
    {
        private System.ComponentModel.IContainer components;
        private System.ServiceProcess.ServiceProcessInstaller spiExchangeUpdate;
        private System.ServiceProcess.ServiceInstaller siExchangeUpdate;
        
        public ExchangeUpdateServiceInstaller()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Design

        private void InitializeComponent()
        {
            this.spiExchangeUpdate = new System.ServiceProcess.ServiceProcessInstaller();
            this.siExchangeUpdate = new System.ServiceProcess.ServiceInstaller();
            // 
            // spiExchangeUpdate
            // 
            this.spiExchangeUpdate.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.spiExchangeUpdate.Password = null;
            this.spiExchangeUpdate.Username = null;
            // 
            // siExchangeUpdate
            // 
            this.siExchangeUpdate.Description = Strings.eventSourceName;
            this.siExchangeUpdate.DisplayName = Strings.eventSourceName;
            this.siExchangeUpdate.ServiceName = Strings.eventSourceName;
            this.siExchangeUpdate.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            
            // 
            // ExchangeUpdateServiceInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.spiExchangeUpdate,
            this.siExchangeUpdate});
        }
        #endregion
    }
}
