// Stands in for Add-in Express's add-in module and Outlook application events (AddinExpress.MSO): the host connects
// the module to its application object; the module then raises AddinInitialize and connects its components.
using System;
using System.ComponentModel;
using Microsoft.Office.Interop.Outlook;

namespace AddinExpress.MSO
{
    public delegate void ADXEvents_EventHandler(object sender, EventArgs e);
    public delegate void ADXOlExplorerInlineResponseEx_EventHandler(object sender, object itemObject, object sourceObject);
    public delegate void ADXOlExplorerInlineResponseCloseEx_EventHandler(object sender, object sourceObject);

    [Flags]
    public enum ADXOfficeHostApp
    {
        ohaOutlook = 0x10
    }

    /// <summary>A component of the module's container that starts work when the module is connected to its host.</summary>
    public interface IADXHostComponent
    {
        void OnHostConnected(ADXAddinModule module);
    }

    public class ADXAddinModule : Component
    {
        public static ADXAddinModule CurrentInstance { get; private set; }

        public object HostApplication { get; private set; }
        public string AddinName { get; set; }
        public ADXOfficeHostApp SupportedApps { get; set; }
        public bool DisplayAlerts { get; set; }

        public event ADXEvents_EventHandler AddinInitialize;

        /// <summary>Called by the host when it loads the add-in (COM's OnConnection).</summary>
        public void OnConnection(object application)
        {
            CurrentInstance = this;
            HostApplication = application;
            if (AddinInitialize != null) AddinInitialize(this, EventArgs.Empty);
            var container = GetContainer();
            if (container == null) return;
            foreach (var component in container.Components)
            {
                var hostComponent = component as IADXHostComponent;
                if (hostComponent != null) hostComponent.OnHostConnected(this);
            }
        }

        public virtual IContainer GetContainer()
        {
            return null;
        }

        public virtual void UninstallControls()
        {
        }

        /// <summary>COM registration: there is no registry of Office add-ins here, so nothing is written.</summary>
        public static void ADXRegister(Type t)
        {
        }

        public static void ADXUnregister(Type t)
        {
        }
    }

    /// <summary>Outlook's application events for the module.</summary>
    public class ADXOutlookAppEvents : Component, IADXHostComponent
    {
        public ADXOutlookAppEvents(IContainer container)
        {
            container.Add(this);
        }

        public event EventHandler Quit;
        public event ADXOlExplorerInlineResponseEx_EventHandler ExplorerInlineResponseEx;
        public event ADXOlExplorerInlineResponseCloseEx_EventHandler ExplorerInlineResponseCloseEx;

        public void OnHostConnected(ADXAddinModule module)
        {
            var application = module.HostApplication as ApplicationEvents_11_Event;
            if (application != null)
            {
                application.Quit += () => { if (Quit != null) Quit(this, EventArgs.Empty); };
            }
        }
    }
}
