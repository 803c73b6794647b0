// Stand-in for DevExpress XtraLayout: LayoutControl is a WinForms panel that shows the controls of its
// items stacked from the top; groups and items keep the designer's layout settings as plain properties.
// Only the members the callers use.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraLayout.Utils
{
    public enum LayoutVisibility { Always, Never, OnlyInCustomization, OnlyInRuntime }

    public struct Padding
    {
        public Padding(int left, int right, int top, int bottom) : this()
        {
            Left = left; Right = right; Top = top; Bottom = bottom;
        }

        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
    }
}

namespace DevExpress.XtraLayout
{
    using DevExpress.XtraLayout.Utils;

    public enum SizeConstraintsType { Default, SupportHorzAlignment, Custom }

    public enum TextAlignModeGroup { UseParentOptions, AlignLocal, AlignWithChildren, AutoSize, CustomSize }

    public class OptionsItemTextGroup
    {
        public TextAlignModeGroup TextAlignMode { get; set; }
        public int TextToControlDistance { get; set; }
    }

    public class BaseLayoutItem : Component, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }

        public string Name { get; set; }
        public string Text { get; set; }
        public string CustomizationFormText { get; set; }
        public bool TextVisible { get; set; } = true;
        public Locations TextLocation { get; set; }
        public Size TextSize { get; set; }
        public int TextToControlDistance { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        public Size MinSize { get; set; }
        public Size MaxSize { get; set; }
        public SizeConstraintsType SizeConstraintsType { get; set; }
        public Padding Padding { get; set; }
        public Padding Spacing { get; set; }
        public bool ShowInCustomizationForm { get; set; } = true;
        public LayoutVisibility Visibility { get; set; }
    }

    public class LayoutControlItem : BaseLayoutItem
    {
        public Control Control { get; set; }
    }

    public class LayoutItemCollection : List<BaseLayoutItem>
    {
    }

    public class LayoutControlGroup : BaseLayoutItem
    {
        private readonly LayoutItemCollection items = new LayoutItemCollection();
        private readonly OptionsItemTextGroup optionsItemText = new OptionsItemTextGroup();

        public LayoutItemCollection Items { get { return items; } }
        public OptionsItemTextGroup OptionsItemText { get { return optionsItemText; } }
        public Image CaptionImage { get; set; }
        public Padding CaptionImagePadding { get; set; }
        public bool GroupBordersVisible { get; set; } = true;
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
        public GroupElementLocation ExpandButtonLocation { get; set; }

        public void Remove(BaseLayoutItem item)
        {
            items.Remove(item);
        }
    }

    public class TabbedControlGroup : BaseLayoutItem
    {
        private readonly LayoutItemCollection tabPages = new LayoutItemCollection();

        public LayoutItemCollection TabPages { get { return tabPages; } }
        public LayoutControlGroup SelectedTabPage { get; set; }
        public int SelectedTabPageIndex { get; set; }
    }

    /// <summary>Shows the controls of the root group's items, each docked to the top.</summary>
    public class LayoutControl : Panel, ISupportInitialize, DevExpress.XtraEditors.IStyleController
    {
        private LayoutControlGroup root;

        public bool AllowCustomizationMenu { get; set; }

        public LayoutControlGroup Root
        {
            get { return root; }
            set { root = value; }
        }

        /// <summary>
        /// Unlike DevExpress's LayoutControl, which places each item at its own location and size
        /// in a grid, this stub ignores Location, Padding, Spacing, Visibility, nested groups and
        /// tabbed groups. It stacks only the LayoutControlItems directly in Root from the top, each
        /// at the full client width. Each gets the item's Size height, or the control's own height
        /// when that is 0, so items of 30 and 0 (control 20) land at tops 0 and 30.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            if (root != null)
            {
                int top = 0;
                foreach (BaseLayoutItem item in root.Items)
                {
                    LayoutControlItem controlItem = item as LayoutControlItem;
                    if (controlItem == null || controlItem.Control == null)
                        continue;
                    int height = controlItem.Size.Height > 0 ? controlItem.Size.Height : controlItem.Control.Height;
                    controlItem.Control.SetBounds(0, top, ClientSize.Width, height);
                    top += height;
                }
            }
            base.OnLayout(levent);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
