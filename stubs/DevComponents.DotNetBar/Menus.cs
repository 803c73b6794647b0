// Stand-in for DevComponents DotNetBar's ContextMenuBar (a hidden bar holding the context menus of
// other controls) and Command (a shared click handler), over WinForms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

#if MELMETO_DOTNETBAR
namespace Melmeto.Common.UI.DotNetBar
#else
namespace DevComponents.DotNetBar
#endif
{
    /// <summary>A bar that is never shown itself: its items are the context menus it gives controls.</summary>
    public class ContextMenuBar : Bar
    {
        private readonly Dictionary<Control, BaseItem> menus = new Dictionary<Control, BaseItem>();

        public ContextMenuBar()
        {
            Visible = false;
        }

        protected override void SetVisibleCore(bool value)
        {
            base.SetVisibleCore(false);
        }

        /// <summary>Shows the sub items of menu when the user right-clicks the control.</summary>
        public void SetContextMenuEx(Control control, BaseItem menu)
        {
            if (menus.ContainsKey(control))
            {
                menus[control] = menu;
                return;
            }
            menus.Add(control, menu);
            control.MouseUp += delegate(object sender, MouseEventArgs e)
            {
                ButtonItem button = menus[control] as ButtonItem;
                if (e.Button == MouseButtons.Right && button != null)
                    button.Popup(control.PointToScreen(e.Location));
            };
        }

        public BaseItem GetContextMenuEx(Control control)
        {
            BaseItem menu;
            return menus.TryGetValue(control, out menu) ? menu : null;
        }
    }

    /// <summary>A command: Execute raises Executed with the item that ran it as sender.</summary>
    public class Command : Component
    {
        public Command() { }
        public Command(IContainer container) { if (container != null) container.Add(this); }

        public event EventHandler Executed;

        public void Execute(object sender)
        {
            if (Executed != null) Executed(sender, EventArgs.Empty);
        }
    }
}
