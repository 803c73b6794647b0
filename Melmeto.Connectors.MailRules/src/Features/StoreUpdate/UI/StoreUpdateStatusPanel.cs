/*
 * Console tab page that shows live operation status from a service running on the local machine
 * over .NET Remoting, and edits how many days status information is kept. Controls are built in
 * Initialize, and the retention spinner writes into Configuration.StatusSettings on every change.
 * Activate starts a 10-second timer and connects at once. Each tick calls ConnectToService again,
 * which probes an existing proxy or builds a new one, so a lost link is retried on the next tick.
 * Deactivate stops the timer and drops the proxy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using Melmeto.Common;
using Melmeto.Common.UI;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.Console.Elements;
using Melmeto.Diagnostics.UI;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Pipeline;

using Melmeto.Connectors.MailRules.Features.StoreUpdate;
using Control = System.Windows.Forms.Control;
using Melmeto.Console.Resources;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.Diagnostics;
using ResourceStrings = Melmeto.Connectors.MailRules.Resources.Strings;
using Melmeto.Common.UI.Editors;

namespace Melmeto.Connectors.MailRules.Features.StoreUpdate.UI
{
    using Melmeto.Common.UI.DotNetBar;
    using Melmeto.Console;

    public class StoreUpdateStatusPanel : PagePanel<Feature>
    {
        # region user interface

        /// <summary>
        /// Created in Activate, then disposed and set to null in Deactivate; it is null while the
        /// panel is inactive.
        /// </summary>
        private System.Windows.Forms.Timer serviceConnectionTimer;
        private OperationInspectorControl operationInspectorControl1;
        private Bar statusBar;
        private LabelItem statusLabel;
        private LabelX dayLabel;
        /// <summary>
        /// Bounded to 1..128 days by MinValue and MaxValue, so the int and unsigned conversions in
        /// this class never see a negative or oversized value.
        /// </summary>
        private IntegerInput retentionPeriod;
        private IconLabel retentionLabel;
        private IContainer components;

        #endregion

        #region construction and destruction

        /// <summary />
        public StoreUpdateStatusPanel()
        {
        }

        /// <summary />
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary />
        private void InitializeComponent()
        {
            this.operationInspectorControl1 = new Diagnostics.UI.OperationInspectorControl();
            this.statusBar = new Common.UI.DotNetBar.Bar();
            this.statusLabel = new Common.UI.DotNetBar.LabelItem();
            this.dayLabel = new Melmeto.Common.UI.DotNetBar.LabelX();
            this.retentionPeriod = new Melmeto.Common.UI.Editors.IntegerInput();
            this.retentionLabel = new Melmeto.Common.UI.IconLabel();
            ((System.ComponentModel.ISupportInitialize)(this.statusBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.retentionPeriod)).BeginInit();
            this.SuspendLayout();
            // 
            // operationInspectorControl1
            // 
            this.operationInspectorControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.operationInspectorControl1.BackColor = System.Drawing.SystemColors.Control;
            this.operationInspectorControl1.Location = new System.Drawing.Point(0, 0);
            this.operationInspectorControl1.Margin = new System.Windows.Forms.Padding(0);
            this.operationInspectorControl1.Master = null;
            this.operationInspectorControl1.Name = "operationInspectorControl1";
            this.operationInspectorControl1.Size = new System.Drawing.Size(627, 421);
            this.operationInspectorControl1.TabIndex = 1;
            // 
            // statusBar
            // 
            this.statusBar.AutoCreateCaptionMenu = false;
            this.statusBar.BarType = Melmeto.Common.UI.DotNetBar.eBarType.MenuBar;
            this.statusBar.CanCustomize = false;
            this.statusBar.CanDockLeft = false;
            this.statusBar.CanDockRight = false;
            this.statusBar.CanDockTab = false;
            this.statusBar.CanDockTop = false;
            this.statusBar.CanReorderTabs = false;
            this.statusBar.CanUndock = false;
            this.statusBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.statusBar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.statusBar.Items.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {
            this.statusLabel});
            this.statusBar.Location = new System.Drawing.Point(0, 452);
            this.statusBar.Name = "statusBar";
            this.statusBar.RoundCorners = false;
            this.statusBar.Size = new System.Drawing.Size(627, 16);
            this.statusBar.Stretch = true;
            this.statusBar.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.statusBar.TabIndex = 3;
            this.statusBar.TabStop = false;
            // 
            // statusLabel
            // 
            this.statusLabel.CanCustomize = false;
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Stretch = true;
            // 
            // dayLabel
            // 
            this.dayLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.dayLabel.AutoSize = true;
            this.dayLabel.Location = new System.Drawing.Point(223, 426);
            this.dayLabel.Name = "dayLabel";
            this.dayLabel.Size = new System.Drawing.Size(33, 15);
            this.dayLabel.TabIndex = 23;
            this.dayLabel.Text = "day(s)";
            // 
            // retentionPeriod
            // 
            this.retentionPeriod.AllowEmptyState = false;
            this.retentionPeriod.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            // 
            // 
            // 
            this.retentionPeriod.BackgroundStyle.Class = "DateTimeInputBackground";
            this.retentionPeriod.Location = new System.Drawing.Point(172, 424);
            this.retentionPeriod.MaxValue = 128;
            this.retentionPeriod.MinValue = 1;
            this.retentionPeriod.Name = "retentionPeriod";
            this.retentionPeriod.ShowUpDown = true;
            this.retentionPeriod.Size = new System.Drawing.Size(46, 20);
            this.retentionPeriod.TabIndex = 22;
            this.retentionPeriod.Value = 128;
            // 
            // retentionLabel
            // 
            this.retentionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.retentionLabel.Location = new System.Drawing.Point(3, 426);
            this.retentionLabel.Name = "retentionLabel";
            this.retentionLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.retentionLabel.Size = new System.Drawing.Size(166, 15);
            this.retentionLabel.TabIndex = 24;
            this.retentionLabel.Text = "Retain status information for";
            // 
            // StoreUpdateStatusPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.retentionLabel);
            this.Controls.Add(this.dayLabel);
            this.Controls.Add(this.retentionPeriod);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.operationInspectorControl1);
            this.Name = "StoreUpdateStatusPanel";
            this.Size = new System.Drawing.Size(627, 468);
            ((System.ComponentModel.ISupportInitialize)(this.statusBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.retentionPeriod)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        # region extentions

        private Configuration Configuration
        {
            // Uses an as cast, so this is null when the owner's configuration is of another type.
            get { return Owner.Configuration as Configuration; }
        }

        public override ConsoleActionList Actions
        {
            get { return null; }
        }

        public override string TabCaption
        {
            get { return ResourceStrings.captionStoreUpdateFeatureStatus; }
        }

        public override Icon Icon
        {
            get { return Melmeto.Console.Resources.Icons.Activity; }
        }

        public override Melmeto.PolicyProcessingEngine.PPEObject PanelOwner
        {
            get { return Configuration.StatusSettings; }
        }

        public override void Initialize()
        {
            base.Initialize();
            // Controls are created here rather than in the constructor, so the fields stay null
            // until Initialize runs, and the following lines depend on this order.
            InitializeComponent();
            // Registers dayLabel as the control for the retention period property key in the base
            // class's map.
            this.PropertyControlMap["Connectors.MailRules.Features.StoreUpdate.StatusSettings.StatusRetentionPeriod"] = this.dayLabel;
            this.retentionLabel.Image = Melmeto.Common.UI.IconLibrary.ToSmallBitmap(Melmeto.Console.Resources.Icons.Activity);
            this.retentionPeriod.ValueChanged += new EventHandler(retentionPeriod_ValueChanged);
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);
            // The stored period is unsigned; casting to int is exact for any value in the
            // spinner's 1..128 range.
            this.retentionPeriod.Value = (int)Configuration.StatusSettings.RetentionPeriod;
        }

        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();
            Configuration.StatusSettings.RetentionPeriod = Convert.ToUInt32(this.retentionPeriod.Value);
        }

        public override void Activate()
        {
            base.Update();
            // The timer starts before the first synchronous ConnectToService call, so a failed
            // first attempt is retried 10 seconds later.
            serviceConnectionTimer = new System.Windows.Forms.Timer();
            serviceConnectionTimer.Interval = 10000; // 10 seconds
            serviceConnectionTimer.Tick += new EventHandler(serviceConnectionTimer_Tick);
            serviceConnectionTimer.Start();
            ConnectToService();
            base.Activate();
        }

        public override void Deactivate()
        {
            // Stopping and unhooking the timer before dropping the proxy keeps a pending tick from
            // reconnecting after the page is deactivated.
            serviceConnectionTimer.Stop();
            serviceConnectionTimer.Tick -= new EventHandler(serviceConnectionTimer_Tick);
            serviceConnectionTimer.Dispose();
            serviceConnectionTimer = null;
            DisconnectFromService();
            base.Deactivate();
        }

        private void retentionPeriod_ValueChanged(object sender, EventArgs e)
        {
            // Writes each edit straight to the configuration, so it applies without waiting for
            // ConfigurationFromUI.
            this.Configuration.StatusSettings.RetentionPeriod = Convert.ToUInt32(this.retentionPeriod.Value);
        }
        #endregion

        # region status / remoting

        private RemotableService Service { get; set; }

        private void SetStatus(string text)
        {
            SetStatus(text, null);
        }

        private void SetStatus(string text, Image image)
        {
            // The text doubles as the tooltip; a null image falls back to the clock icon, which is
            // what the one-argument overload always shows.
            this.statusLabel.Text = this.statusLabel.Tooltip = text;
            if (image != null)
                this.statusLabel.Image = image;
            else
                this.statusLabel.Image = Melmeto.Common.UI.IconLibrary.ToSmallBitmap(Melmeto.Console.Resources.Icons.Clock);
        }

        private void ConnectToService()
        {
            try
            {
                if (Service != null)
                {
                    // With a proxy already held, reading Latency serves as a liveness probe: if
                    // the remote call throws, the catch block clears Service, and the next tick
                    // builds a new proxy.
                    long latency = Service.Latency;
                    return;
                }

                SetStatus(Configuration.ConnectingLabel);
                // Pumps pending window messages so the connecting status is painted before the
                // blocking remote calls below.
                System.Windows.Forms.Application.DoEvents();
                using (new WaitCursor())
                {
                    // Activator.GetObject only builds a proxy for the loopback URL made from the
                    // configured port and the owner's declaration id. No traffic happens until the
                    // OperationMaster read below, which is where an unreachable service surfaces.
                    Service = (RemotableService)Activator.GetObject(
                        typeof(RemotableService),
                        RemotableService.GetRemoteFullUrl("127.0.0.1", Configuration.StatusSettings.Port, Owner.Declaration.Id));

                    OperationMaster operationMaster = Service.OperationMaster;
                    operationInspectorControl1.Master = operationMaster;

                    SetStatus(Configuration.ConnectSuccessLabel, Common.UI.IconLibrary.ToSmallBitmap(Melmeto.Console.Resources.Icons.ok));
                }
            }
            catch (Exception e)
            {
                /*
                 * KLUDGE: for some bizarre reason DotNETRemoting will throw an exception claiming it could
                 * not connect to the remote listener if it doesn't exist. It then refuses to allow us to connect to
                 * that same listener ever, unless we restart the Console application so that the Remoting environment
                 * is fully reset. It's still not clear why this initial exception gets thrown in the first place, so
                 * we added the 'if (service != null)' conditional around this block in an effort to remedy things a little.
                 * This won't fully work, as two unhandled exceptions get registered now, one during connection, the
                 * other during disconnection.
                 */
                if (Service != null)
                {
                    // The inspector is detached before the proxy is dropped, and the failure text
                    // carries the exception message.
                    operationInspectorControl1.Master = null;
                    Service = null;
                    SetStatus(Configuration.ConnectFailLabel + " (" + e.Message + ")", Common.UI.IconLibrary.ToSmallBitmap(Melmeto.Console.Resources.Icons.Error));
                }
            }
        }

        private void DisconnectFromService()
        {
            // After this, Service is null, so the next ConnectToService call starts over with a
            // fresh proxy.
            operationInspectorControl1.Master = null;
            Service = null;
        }

        private void serviceConnectionTimer_Tick(object sender, EventArgs e)
        {
            ConnectToService();
        }

        #endregion
    }
}
