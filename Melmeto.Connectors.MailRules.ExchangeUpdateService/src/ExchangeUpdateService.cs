/*
 * Hosts the Sent Items update worker as a Windows service that supports pause and continue. Start
 * and Continue queue StartService on the thread pool, which creates the SentItemsUpdateService if
 * needed, enables it and calls RunService. Pause only disables the worker, while Stop disables,
 * disposes and drops it. Each lifecycle handler logs exceptions instead of rethrowing them.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;
using System.Threading;
using Melmeto.Connectors.MailRules.ExchangeUpdateService.Resources;
using Melmeto.PolicyProcessingEngine;
using MelmeTo = Melmeto;

namespace Melmeto.Connectors.MailRules.ExchangeUpdateService
{
    internal class ExchangeUpdateService : ServiceBase
    {
        private SentItemsUpdateService sentItemsUpdateService;
        private IContainer components;

        public ExchangeUpdateService()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                base.OnStart(args);
                sentItemsUpdateService = new SentItemsUpdateService();
                // RunService runs on a pool thread, so OnStart returns without waiting for it.
                ThreadPool.QueueUserWorkItem(new WaitCallback(StartService));
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
        }

        protected override void OnStop()
        {
            try
            {
                base.OnStop();
                sentItemsUpdateService.Enabled = false;
                sentItemsUpdateService.Dispose();
                // The field is cleared so that a later StartService builds a new instance instead
                // of reusing a disposed one.
                sentItemsUpdateService = null;
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
        }

        protected override void OnPause()
        {
            try
            {
                base.OnPause();
                // The instance is kept, so Continue re-enables the same object.
                sentItemsUpdateService.Enabled = false;
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
        }

        protected override void OnContinue()
        {
            try
            {
                base.OnContinue();
                ThreadPool.QueueUserWorkItem(new WaitCallback(StartService));
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
        }

        private void StartService(object state)
        {
            try
            {
                // The field is null after OnStop, or when OnStart threw before assigning it.
                if (sentItemsUpdateService == null)
                {
                    sentItemsUpdateService = new SentItemsUpdateService();
                }

                sentItemsUpdateService.Enabled = true;
                sentItemsUpdateService.RunService();
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// CanPauseAndContinue lets the service control manager deliver Pause and Continue
        /// requests, which reach OnPause and OnContinue.
        /// </summary>
        private void InitializeComponent()
        {
            this.CanPauseAndContinue = true;
            this.ServiceName = "Melmeto Mail Disclaimers Sent Items Update Service";
        }
    }
}
