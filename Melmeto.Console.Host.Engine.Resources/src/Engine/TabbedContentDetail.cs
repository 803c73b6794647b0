// Own engine code: the tabs of a dialog that shows several panels of one object
// (007 TabbedForm), written from the callers.
using System;
using System.Windows.Forms;
using Melmeto.PolicyProcessingEngine;
using TabControl = Melmeto.Common.UI.DotNetBar.TabControl;
using TabItem = Melmeto.Common.UI.DotNetBar.TabItem;

namespace Melmeto.Console
{
    using Melmeto.Console.Elements;

    /// <summary>
    /// One tab per panel of an object of type T, filling the control it is made for. Each panel
    /// gets the owner and is filled from the configuration when it is added.
    /// </summary>
    public class TabbedContentDetail<T>
    {
        private readonly TabControl m_Tabs;
        private T m_Owner;

        public TabbedContentDetail(Control host)
        {
            m_Tabs = new TabControl { Dock = DockStyle.Fill };
            if (host != null)
                host.Controls.Add(m_Tabs);
        }

        public TabControl Tabs
        {
            get { return m_Tabs; }
        }

        /// <summary>
        /// The object the panels edit; set on every panel, which is then filled again.
        /// </summary>
        public T Owner
        {
            get { return m_Owner; }
            set
            {
                m_Owner = value;
                foreach (TabItem item in m_Tabs.Tabs)
                    LoadPanel(GetTabItemPanel(item));
            }
        }

        public void AddPanel(PagePanel<T> panel)
        {
            AddPanel(panel, m_Tabs.Tabs.Count);
        }

        public void AddPanel(PagePanel<T> panel, int index)
        {
            LoadPanel(panel);
            TabItem item = new TabItem { Text = panel.TabCaption, Tag = panel };
            if (panel.Icon != null)
                item.Image = panel.Icon.ToBitmap();
            item.AttachedControl = panel;
            m_Tabs.Tabs.Insert(Math.Min(Math.Max(index, 0), m_Tabs.Tabs.Count), item);
        }

        public void RemovePanel(PagePanel<T> panel)
        {
            TabItem item = FindTabItem(panel);
            if (item != null)
                m_Tabs.Tabs.Remove(item);
        }

        public PagePanel<T> GetTabPanel(int index)
        {
            return GetTabItemPanel(m_Tabs.Tabs[index]);
        }

        public PagePanel<T> GetTabItemPanel(TabItem item)
        {
            return item == null ? null : item.Tag as PagePanel<T>;
        }

        /// <summary>
        /// Shows the tab of the panel that edits the given object.
        /// </summary>
        public void ShowTab(PPEObject panelOwner)
        {
            foreach (TabItem item in m_Tabs.Tabs)
            {
                PagePanel<T> panel = GetTabItemPanel(item);
                if (panel != null && ReferenceEquals(panel.PanelOwner, panelOwner))
                {
                    m_Tabs.SelectedTab = item;
                    return;
                }
            }
        }

        public void SelectTab(int index)
        {
            m_Tabs.SelectedTabIndex = index;
        }

        private TabItem FindTabItem(PagePanel<T> panel)
        {
            foreach (TabItem item in m_Tabs.Tabs)
                if (ReferenceEquals(item.Tag, panel))
                    return item;
            return null;
        }

        private void LoadPanel(PagePanel<T> panel)
        {
            if (panel == null || m_Owner == null)
                return;
            panel.Owner = m_Owner;
            panel.EnsureLoaded(UpdateHint.Load);
            panel.Modified = false;
        }
    }
}
