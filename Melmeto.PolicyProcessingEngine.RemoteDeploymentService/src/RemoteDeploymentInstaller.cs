/*
 * Installer picked up by installation tools through RunInstaller(true), registering one service
 * that runs as LocalSystem and starts automatically. InitializeComponent sets fixed default names;
 * the constructor then replaces the service and display names with one built from the product's
 * full name, except in design mode. The description keeps its fixed text.
 */
using System;
using System.Configuration.Install;
using System.ServiceProcess;

namespace Melmeto.PolicyProcessingEngine.RemoteDeploymentService
{
    [System.ComponentModel.RunInstaller(true)]
    public class RemoteDeploymentInstaller : Installer
    {
        #region constructors

        public RemoteDeploymentInstaller()
            : base()
        {
            InitializeComponent();

            // The product declaration is only read outside the designer, so the designer shows the
            // fixed defaults from InitializeComponent.
            if (!DesignMode)
            {
                var declaration = MelmetoDeclaration.Create();
                var adaptor = declaration.ProductAdaptorDeclaration.ProductAdaptor;

                // The display name copies the service name, so both change together when the
                // product name changes.
                siRemoteDeployment.ServiceName = $"{adaptor.FullProductName} Remote Deployment Service";
                siRemoteDeployment.DisplayName = siRemoteDeployment.ServiceName;
            }
        }

        #endregion constructors

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion IDisposable Members

        #region private

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private ServiceProcessInstaller spiRemoteDeployment;
        private ServiceInstaller siRemoteDeployment;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.spiRemoteDeployment = new System.ServiceProcess.ServiceProcessInstaller();
            this.siRemoteDeployment = new System.ServiceProcess.ServiceInstaller();
            // 
            // spiRemoteDeployment
            // 
            this.spiRemoteDeployment.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.spiRemoteDeployment.Password = null;
            this.spiRemoteDeployment.Username = null;
            // 
            // siRemoteDeployment
            // 
            this.siRemoteDeployment.Description = "Melmeto Remote Deployment Service";
            this.siRemoteDeployment.DisplayName = "Melmeto Remote Deployment Service";
            this.siRemoteDeployment.ServiceName = "Melmeto Remote Deployment Service";
            this.siRemoteDeployment.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // RemoteDeploymentInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.spiRemoteDeployment,
            this.siRemoteDeployment});

        }

        #endregion private
    }
}
