// Stands in for Add-in Express's Outlook form regions (AddinExpress.OL): an ADXOlForm is shown as its own window for
// each new mail inspector (compose/read window) and one for the explorer's reading pane, with the region events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using AddinExpress.MSO;
using Microsoft.Office.Interop.Outlook;

namespace AddinExpress.OL
{
    public enum ADXRegionState
    {
        rsNormal = 0,
        rsMinimized = 1,
        rsHidden = 2,
        Normal = rsNormal,
        Minimized = rsMinimized,
        Hidden = rsHidden
    }

    [Flags]
    public enum ADXOlInspectorItemTypes
    {
        olMail = 1
    }

    public enum ADXOlInspectorLayout
    {
        ilHorizontal = 0
    }

    public enum ADXOlCachingStrategy
    {
        csNone = 0,
        csPerFolder = 1
    }

    [Flags]
    public enum ADXOlExplorerItemTypes
    {
        olMailItem = 1
    }

    [Flags]
    public enum ADXOlExplorerLayout
    {
        elBottomReadingPane = 1,
        elRightReadingPane = 2
    }

    /// <summary>A form region: shown in an inspector (InspectorObj) or in the explorer's reading pane (ExplorerObj).</summary>
    public class ADXOlForm : Form
    {
        public delegate void BeforeFormShow_EventHandler();
        public delegate void AfterFormShow_EventHandler();
        public delegate void SelectionChange_EventHandler();

        private ADXRegionState _regionState;

        public object InspectorObj { get; internal set; }
        public object ExplorerObj { get; internal set; }

        public event BeforeFormShow_EventHandler ADXBeforeFormShow;
        public event AfterFormShow_EventHandler ADXAfterFormShow;
        public event SelectionChange_EventHandler ADXSelectionChange;

        /// <summary>A hidden region is not shown; a minimized one shows its header only (here: it stays shown).</summary>
        public ADXRegionState RegionState
        {
            get { return _regionState; }
            set
            {
                _regionState = value;
                if (IsHandleCreated) Visible = value != ADXRegionState.Hidden;
            }
        }

        internal void ShowRegion()
        {
            if (ADXBeforeFormShow != null) ADXBeforeFormShow();
            Show();
            if (ADXAfterFormShow != null) ADXAfterFormShow();
        }

        internal void RaiseSelectionChange()
        {
            if (ADXSelectionChange != null) ADXSelectionChange();
        }
    }

    public class ADXOlFormsCollectionItem : Component
    {
        public ADXOlFormsCollectionItem(IContainer container)
        {
            container.Add(this);
        }

        /// <summary>
        /// These layout, caching and theme settings are stored but never read in this stub, whereas
        /// Add-in Express uses them to place, style and reuse the form regions.
        /// </summary>
        public string FormClassName { get; set; }
        public ADXOlInspectorItemTypes InspectorItemTypes { get; set; }
        public ADXOlInspectorLayout InspectorLayout { get; set; }
        public ADXOlExplorerItemTypes ExplorerItemTypes { get; set; }
        public ADXOlExplorerLayout ExplorerLayout { get; set; }
        public ADXOlCachingStrategy Cached { get; set; }
        public bool UseOfficeThemeForBackground { get; set; }
    }

    /// <summary>Opens the listed form regions: one per new mail inspector, closed with it; one for the explorer.</summary>
    public class ADXOlFormsManager : Component, IADXHostComponent
    {
        private ADXAddinModule _owner;

        public ADXOlFormsManager(IContainer container)
        {
            Items = new List<ADXOlFormsCollectionItem>();
            container.Add(this);
        }

        public List<ADXOlFormsCollectionItem> Items { get; private set; }

        public void SetOwner(ADXAddinModule owner)
        {
            _owner = owner;
        }

        public void OnHostConnected(ADXAddinModule module)
        {
            var application = module.HostApplication as _Application;
            if (application == null) return;
            application.Inspectors.NewInspector += NewInspector;
            foreach (var item in Items)
            {
                if (item.ExplorerItemTypes == 0) continue;
                var explorer = application.ActiveExplorer();
                var form = CreateForm(item);
                form.ExplorerObj = explorer;
                ((ExplorerEvents_10_Event)explorer).SelectionChange += form.RaiseSelectionChange;
                form.ShowRegion();
            }
        }

        private void NewInspector(Inspector inspector)
        {
            if (!(inspector.CurrentItem is MailItem)) return;
            foreach (var item in Items)
            {
                if ((item.InspectorItemTypes & ADXOlInspectorItemTypes.olMail) == 0) continue;
                var form = CreateForm(item);
                form.InspectorObj = inspector;
                ((InspectorEvents_10_Event)inspector).Close += form.Close;
                form.ShowRegion();
            }
        }

        private ADXOlForm CreateForm(ADXOlFormsCollectionItem item)
        {
            var owner = _owner ?? ADXAddinModule.CurrentInstance;
            return (ADXOlForm)Activator.CreateInstance(owner.GetType().Assembly.GetType(item.FormClassName, true));
        }
    }
}
