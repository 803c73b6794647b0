// Stand-in for DevExpress.Utils tool tips, formats and image collections used by the evidence grids:
// ToolTipController asks its GetActiveObjectInfo handlers for the tip of the control under the mouse
// and shows it in a WinForms ToolTip. Only the members the callers use.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils.Menu
{
    /// <summary>A popup menu item (the namespace is imported by the evidence grids).</summary>
    public class DXMenuItem
    {
        public string Caption { get; set; }
    }
}

namespace DevExpress.Utils
{
    public enum Locations { Default, Top, Bottom, Left, Right }

    public enum GroupElementLocation { Default, BeforeText, AfterText }

    public enum FormatType { None, Numeric, DateTime, Custom }

    public enum ToolTipType { Default, Standard, SuperTip }

    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; }
    }

    public class BaseToolTipItem
    {
    }

    public class ToolTipItem : BaseToolTipItem
    {
        private readonly AppearanceObject appearance = new AppearanceObject();
        public AppearanceObject Appearance { get { return appearance; } }
        public string Text { get; set; }
    }

    public class ToolTipTitleItem : ToolTipItem
    {
    }

    public class ToolTipItemCollection : List<BaseToolTipItem>
    {
    }

    public class SuperToolTip
    {
        private readonly ToolTipItemCollection items = new ToolTipItemCollection();
        public ToolTipItemCollection Items { get { return items; } }

        public override string ToString()
        {
            List<string> lines = new List<string>();
            foreach (BaseToolTipItem item in items)
            {
                ToolTipItem textItem = item as ToolTipItem;
                if (textItem != null && !string.IsNullOrEmpty(textItem.Text))
                    lines.Add(textItem.Text);
            }
            return string.Join(Environment.NewLine, lines.ToArray());
        }
    }

    public class ToolTipControlInfo
    {
        public ToolTipControlInfo()
        {
        }

        public ToolTipControlInfo(object obj, string text)
        {
            Object = obj;
            Text = text;
        }

        public object Object { get; set; }
        public string Text { get; set; }
        public ToolTipType ToolTipType { get; set; }
        public SuperToolTip SuperTip { get; set; }
    }

    public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
    {
        public ToolTipControllerGetActiveObjectInfoEventArgs(Control control, Point controlMousePosition)
        {
            SelectedControl = control;
            ControlMousePosition = controlMousePosition;
        }

        public Control SelectedControl { get; private set; }
        public Point ControlMousePosition { get; private set; }
        public ToolTipControlInfo Info { get; set; }
    }

    public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

    /// <summary>Shows the tip the GetActiveObjectInfo handlers give for a control.</summary>
    public class ToolTipController : Component
    {
        private readonly ToolTip toolTip = new ToolTip();

        /// <summary>
        /// Handlers run only when GetInfo is called in this stub, unlike DevExpress, which raises
        /// the event itself as the pointer rests over a control using the controller.
        /// </summary>
        public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;

        public ToolTipController()
        {
        }

        public ToolTipController(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }

        public int InitialDelay
        {
            get { return toolTip.InitialDelay; }
            set { toolTip.InitialDelay = value; }
        }

        public int ReshowDelay
        {
            get { return toolTip.ReshowDelay; }
            set { toolTip.ReshowDelay = value; }
        }

        /// <summary>Asks the handlers for the tip at the position and shows it (or hides any tip).</summary>
        public ToolTipControlInfo GetInfo(Control control, Point controlMousePosition)
        {
            ToolTipControllerGetActiveObjectInfoEventArgs e = new ToolTipControllerGetActiveObjectInfoEventArgs(control, controlMousePosition);
            if (GetActiveObjectInfo != null)
                GetActiveObjectInfo(this, e);
            return e.Info;
        }

        public void ShowHint(ToolTipControlInfo info)
        {
            if (info == null)
                return;
            Control control = Form.ActiveForm;
            // A super tip is shown as plain text, its text items joined by line breaks, unlike
            // DevExpress, which draws the formatted super tip.
            string text = info.SuperTip != null ? info.SuperTip.ToString() : info.Text;
            if (control != null)
                toolTip.Show(text, control, control.PointToClient(Control.MousePosition));
        }
    }

    public class ImageCollectionStreamer
    {
    }

    public class ImageCollection : Component, ISupportInitialize
    {
        /// <summary>
        /// The stream is only held: no images are read from it, unlike DevExpress, whose
        /// ImageCollection fills its Images from the stored stream.
        /// </summary>
        public ImageCollectionStreamer ImageStream { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }
}
