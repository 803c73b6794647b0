// Stand-in for DevExpress XtraNavBar's NavBarControl: groups of link items stacked in a scrolling panel;
// clicking a link raises its LinkClicked event.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraNavBar
{
    public class NavBarLinkEventArgs : EventArgs
    {
        public NavBarLinkEventArgs(NavBarItemLink link) { Link = link; }
        public NavBarItemLink Link { get; private set; }
    }

    public delegate void NavBarLinkEventHandler(object sender, NavBarLinkEventArgs e);

    /// <summary>An item that can be shown as links in groups.</summary>
    public class NavBarItem : Component
    {
        public NavBarItem() { }
        public NavBarItem(string caption) { Caption = caption; }
        public string Caption { get; set; }
        public string Hint { get; set; }
        public Image SmallImage { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public object Tag { get; set; }
        public event NavBarLinkEventHandler LinkClicked;

        internal void RaiseLinkClicked(NavBarItemLink link)
        {
            if (Enabled && LinkClicked != null) LinkClicked(this, new NavBarLinkEventArgs(link));
        }
    }

    /// <summary>An item shown in a group.</summary>
    public class NavBarItemLink
    {
        public NavBarItemLink(NavBarItem item) { Item = item; }
        public NavBarItem Item { get; private set; }
        public NavBarGroup Group { get; internal set; }
        public string Caption { get { return Item.Caption; } }
    }

    public class NavItemLinkCollection : List<NavBarItemLink>
    {
        private readonly NavBarGroup group;
        internal NavItemLinkCollection(NavBarGroup group) { this.group = group; }

        public NavBarItemLink Add(NavBarItem item)
        {
            NavBarItemLink link = new NavBarItemLink(item) { Group = group };
            base.Add(link);
            group.Changed();
            return link;
        }

        public new void Clear()
        {
            base.Clear();
            group.Changed();
        }
    }

    /// <summary>A titled group of links.</summary>
    public class NavBarGroup : Component
    {
        private readonly NavItemLinkCollection itemLinks;

        public NavBarGroup() { itemLinks = new NavItemLinkCollection(this); }
        public NavBarGroup(string caption) : this() { Caption = caption; }

        public string Caption { get; set; }
        public bool Expanded { get; set; } = true;
        public bool Visible { get; set; } = true;
        public Image SmallImage { get; set; }
        public object Tag { get; set; }
        public NavItemLinkCollection ItemLinks { get { return itemLinks; } }
        internal NavBarControl NavBar { get; set; }

        internal void Changed()
        {
            if (NavBar != null) NavBar.Rebuild();
        }
    }

    public class NavBarGroupCollection : List<NavBarGroup>
    {
        private readonly NavBarControl owner;
        internal NavBarGroupCollection(NavBarControl owner) { this.owner = owner; }

        /// <summary>
        /// Only this Add, Clear and LinkCollection's Add and Clear rebuild the bar. Remove, Insert
        /// and other List methods are not hidden, so they change the list without redrawing it.
        /// Changing a group's or item's Caption, Visible, Expanded or Enabled after it is shown is
        /// also not redrawn until the next rebuild, unlike DevExpress's NavBarControl, which
        /// repaints on such changes.
        /// </summary>
        public new NavBarGroup Add(NavBarGroup group)
        {
            group.NavBar = owner;
            base.Add(group);
            owner.Rebuild();
            return group;
        }

        public NavBarGroup Add()
        {
            return Add(new NavBarGroup());
        }

        public new void Clear()
        {
            base.Clear();
            owner.Rebuild();
        }
    }

    public class NavBarItemCollection : List<NavBarItem>
    {
        public NavBarItem Add(string caption)
        {
            NavBarItem item = new NavBarItem(caption);
            Add(item);
            return item;
        }
    }

    /// <summary>The navigation bar: a vertical list of groups with their links.</summary>
    public class NavBarControl : Panel
    {
        private readonly NavBarGroupCollection groups;
        private readonly NavBarItemCollection items = new NavBarItemCollection();
        private int updateCount;

        public NavBarControl()
        {
            groups = new NavBarGroupCollection(this);
            AutoScroll = true;
        }

        public NavBarGroupCollection Groups { get { return groups; } }
        public NavBarItemCollection Items { get { return items; } }

        public void BeginUpdate() { updateCount++; }

        public void EndUpdate()
        {
            if (updateCount > 0) updateCount--;
            Rebuild();
        }

        /// <summary>Shows each visible group as a bold caption followed by its links.</summary>
        internal void Rebuild()
        {
            // Unlike DevExpress's NavBarControl, which draws its groups itself and collapses or
            // expands a group when its header is clicked, this stub recreates plain Label and
            // LinkLabel child controls. A click on a group caption does nothing, and SmallImage
            // and Hint are never shown.
            if (updateCount > 0) return;
            SuspendLayout();
            Controls.Clear();
            int y = 4;
            foreach (NavBarGroup group in groups)
            {
                if (!group.Visible) continue;
                Label caption = new Label { Text = group.Caption, Font = new Font(Font, FontStyle.Bold), Location = new Point(4, y), AutoSize = true };
                Controls.Add(caption);
                y += caption.PreferredHeight + 4;
                if (!group.Expanded) continue;
                foreach (NavBarItemLink link in group.ItemLinks)
                {
                    if (!link.Item.Visible) continue;
                    NavBarItemLink current = link;
                    LinkLabel label = new LinkLabel { Text = link.Caption, Location = new Point(12, y), AutoSize = true, Enabled = link.Item.Enabled };
                    label.LinkClicked += delegate { current.Item.RaiseLinkClicked(current); };
                    Controls.Add(label);
                    y += label.PreferredHeight + 2;
                }
                y += 6;
            }
            ResumeLayout();
        }
    }
}
