/*
 * Runs a Windows service that renames itself after the product adaptor's product name and keeps
 * one RemoteDeploymentMonitor alive while running. The constructor hooks the exception loggers and
 * sets the name. OnStart creates the monitor, OnStop disposes it, and pause and continue switch
 * its Enabled flag. The only shared state is m_Monitor, which is set between OnStart and OnStop.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Melmeto.Common;
using System.ServiceProcess;

namespace Melmeto.PolicyProcessingEngine.RemoteDeploymentService
{
    public class RemoteDeploymentService : ServiceBase
    {
        private RemoteDeploymentMonitor m_Monitor;

        public RemoteDeploymentService()
        {
            // Both handlers are attached before anything else, so later unhandled exceptions are
            // logged.
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            try
            {
                // This must run before the name lookup, or its fixed default name would overwrite
                // the product-specific one.
                InitializeComponent();

                // In the designer the product lookup is skipped and the default name from
                // InitializeComponent stays.
                if (!DesignMode)
                {
                    MelmetoDeclaration melmetoDeclaration = MelmetoDeclaration.Create();
                    ProductAdaptor productAdaptor = melmetoDeclaration.ProductAdaptorDeclaration.ProductAdaptor;

                    ServiceName = String.Format("Melmeto {0} Remote Deployment Service", productAdaptor.ProductName);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                // The exception is rethrown after logging, so construction fails instead of
                // leaving a half-set-up service.
                throw;
            }
        }

        protected override void OnStart(string[] args)
        {
            base.OnStart(args);

            try
            {
                m_Monitor = new RemoteDeploymentMonitor();
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                // Rethrowing lets the service controller see the failed start.
                throw;
            }
        }

        protected override void OnStop()
        {
            base.OnStop();

            m_Monitor.Dispose();
            m_Monitor = null;
        }

        protected override void OnPause()
        {
            base.OnPause();

            // Pausing only disables the monitor and keeps the instance, so continuing can
            // re-enable that same monitor.
            m_Monitor.Enabled = false;
        }

        protected override void OnContinue()
        {
            base.OnContinue();

            m_Monitor.Enabled = true;
        }

        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e.ExceptionObject != null)
            {
                // The full ToString text, including the stack trace, is logged, but only as a
                // warning.
                Log.LogWarning(e.ExceptionObject.ToString());
            }
        }

        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Log.LogError(e.Exception);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.CanPauseAndContinue = true;
            this.ServiceName = "Melmeto Remote Deployment Service";
        }

        #endregion
    }
}
