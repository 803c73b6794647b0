// Stand-in for the DevExpress XtraEditors controls used by the evidence grids: SplitContainerControl over a
// WinForms SplitContainer, ComboBoxEdit over a ComboBox, SpinEdit over a NumericUpDown, PictureEdit over a
// PictureBox, ControlNavigator as a row of buttons that raises ButtonClick. Only the members the callers use.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }

    public enum PictureSizeMode { Clip, Stretch, Zoom, Squeeze }

    public class ImageComboBoxItem
    {
        public ImageComboBoxItem(string description, object value, int imageIndex)
        {
            Description = description;
            Value = value;
            ImageIndex = imageIndex;
        }

        public string Description { get; set; }
        public object Value { get; set; }
        public int ImageIndex { get; set; }

        public override string ToString()
        {
            return Description;
        }
    }

    public class ImageComboBoxItemCollection : List<ImageComboBoxItem>
    {
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemImageComboBox : RepositoryItemComboBox
    {
        private readonly ImageComboBoxItemCollection items = new ImageComboBoxItemCollection();
        public new ImageComboBoxItemCollection Items { get { return items; } }
        public object SmallImages { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }

        /// <summary>The description of the item whose value equals the given value.</summary>
        public string GetDisplayText(object value)
        {
            foreach (ImageComboBoxItem item in items)
                if (Equals(item.Value, value) || (item.Value != null && value != null && item.Value.ToString() == value.ToString()))
                    return item.Description;
            return value == null ? string.Empty : value.ToString();
        }
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        public BorderStyles BorderStyle { get; set; }
        public PictureSizeMode SizeMode { get; set; }
        public bool AllowFocused { get; set; } = true;
        public bool ReadOnly { get; set; }
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        private readonly FormatInfo displayFormat = new FormatInfo();
        public decimal MinValue { get; set; }
        public decimal MaxValue { get; set; }
        public bool IsFloatValue { get; set; } = true;
        public string EditMask { get; set; }
        public FormatInfo DisplayFormat { get { return displayFormat; } }
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    public class EditorViewInfo
    {
        public Rectangle Bounds { get; set; }
    }

    public class NavigatorButtonsViewInfo
    {
        private readonly EditorViewInfo textViewInfo = new EditorViewInfo();
        public EditorViewInfo TextViewInfo { get { return textViewInfo; } }
    }
}

namespace DevExpress.XtraEditors
{
    public enum SplitFixedPanel { None, Panel1, Panel2 }

    public enum NavigatorButtonsTextLocation { None, Begin, Center, End }

    public enum NavigatorButtonType { Custom, First, PrevPage, Prev, Next, NextPage, Last, Append, Remove, Edit, EndEdit, CancelEdit }

    /// <summary>Gives editors a shared look (a layout control is one).</summary>
    public interface IStyleController
    {
    }

    public class SplitGroupPanel : Panel
    {
        private readonly AppearanceObject appearance = new AppearanceObject();
        public AppearanceObject Appearance { get { return appearance; } }
    }

    /// <summary>Two panels with a movable splitter (a WinForms SplitContainer).</summary>
    public class SplitContainerControl : UserControl, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }

        private readonly SplitContainer split = new SplitContainer { Dock = DockStyle.Fill };
        private readonly SplitGroupPanel panel1 = new SplitGroupPanel { Dock = DockStyle.Fill };
        private readonly SplitGroupPanel panel2 = new SplitGroupPanel { Dock = DockStyle.Fill };

        public event EventHandler SplitterPositionChanged;

        public SplitContainerControl()
        {
            split.Panel1.Controls.Add(panel1);
            split.Panel2.Controls.Add(panel2);
            Controls.Add(split);
            split.SplitterMoved += delegate
            {
                if (SplitterPositionChanged != null)
                    SplitterPositionChanged(this, EventArgs.Empty);
            };
        }

        public SplitGroupPanel Panel1 { get { return panel1; } }
        public SplitGroupPanel Panel2 { get { return panel2; } }

        public bool Horizontal
        {
            get { return split.Orientation == Orientation.Vertical; }
            set { split.Orientation = value ? Orientation.Vertical : Orientation.Horizontal; }
        }

        public SplitFixedPanel FixedPanel
        {
            get { return (SplitFixedPanel)(int)split.FixedPanel; }
            set { split.FixedPanel = (FixedPanel)(int)value; }
        }

        /// <summary>The size of the fixed panel (Panel1 unless Panel2 is fixed).</summary>
        public int SplitterPosition
        {
            get
            {
                int size = split.Orientation == Orientation.Vertical ? split.Width : split.Height;
                return FixedPanel == SplitFixedPanel.Panel2 ? size - split.SplitterDistance - split.SplitterWidth : split.SplitterDistance;
            }
            set
            {
                int size = split.Orientation == Orientation.Vertical ? split.Width : split.Height;
                int distance = FixedPanel == SplitFixedPanel.Panel2 ? size - value - split.SplitterWidth : value;
                if (distance > 0 && distance < size)
                    split.SplitterDistance = distance;
            }
        }
    }

    public abstract class BaseEdit : UserControl
    {
        public event EventHandler EditValueChanged;

        public virtual object EditValue { get; set; }
        public new BorderStyles BorderStyle { get; set; }
        public bool EnterMoveNextControl { get; set; }
        public IStyleController StyleController { get; set; }

        protected void RaiseEditValueChanged()
        {
            if (EditValueChanged != null)
                EditValueChanged(this, EventArgs.Empty);
        }
    }

    /// <summary>A drop-down list of Properties.Items.</summary>
    public class ComboBoxEdit : BaseEdit
    {
        /// <summary>
        /// The list accepts only a pick from the items, and Properties.TextEditStyle is ignored in
        /// this stub. A DevExpress ComboBoxEdit with the default Standard style also lets the user
        /// type text that is not in the list.
        /// </summary>
        private readonly ComboBox combo = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly RepositoryItemComboBox properties = new RepositoryItemComboBox();

        public event EventHandler SelectedIndexChanged;

        public ComboBoxEdit()
        {
            Controls.Add(combo);
            combo.DropDown += delegate { FillItems(); };
            combo.SelectedIndexChanged += delegate
            {
                if (applyingEditValue)
                    return;
                if (SelectedIndexChanged != null)
                    SelectedIndexChanged(this, EventArgs.Empty);
                RaiseEditValueChanged();
            };
        }

        public RepositoryItemComboBox Properties { get { return properties; } }

        public int SelectedIndex
        {
            get { return combo.SelectedIndex; }
            set { FillItems(); combo.SelectedIndex = value; }
        }

        public object SelectedItem
        {
            get { FillItems(); return combo.SelectedItem; }
        }

        /// <summary>The value set; it stays the value (and selects its item once the items hold it).</summary>
        private object editValue;
        private bool applyingEditValue;

        public override object EditValue
        {
            get { FillItems(); return combo.SelectedItem ?? editValue; }
            set
            {
                editValue = value;
                FillItems();
                combo.SelectedIndex = IndexOf(value);
            }
        }

        private int IndexOf(object value)
        {
            int index = properties.Items.IndexOf(value);
            if (index < 0 && value != null)
                index = properties.Items.FindIndex(delegate(object item) { return item != null && item.ToString() == value.ToString(); });
            return index;
        }

        private void FillItems()
        {
            if (combo.Items.Count == properties.Items.Count)
            {
                bool same = true;
                for (int i = 0; i < combo.Items.Count && same; i++)
                    same = ReferenceEquals(combo.Items[i], properties.Items[i]);
                if (same)
                    return;
            }
            combo.Items.Clear();
            combo.Items.AddRange(properties.Items.ToArray());
            // Items added after the value was set: the value's item is selected (the value itself is unchanged).
            int index = editValue == null ? -1 : IndexOf(editValue);
            if (index >= 0)
            {
                applyingEditValue = true;
                try { combo.SelectedIndex = index; }
                finally { applyingEditValue = false; }
            }
        }
    }

    /// <summary>A number editor (a WinForms NumericUpDown).</summary>
    public class SpinEdit : BaseEdit
    {
        private readonly NumericUpDown spin = new NumericUpDown { Dock = DockStyle.Fill };
        private readonly RepositoryItemSpinEdit properties = new RepositoryItemSpinEdit();

        public event EventHandler ValueChanged;

        public SpinEdit()
        {
            Controls.Add(spin);
            spin.ValueChanged += delegate
            {
                if (ValueChanged != null)
                    ValueChanged(this, EventArgs.Empty);
                RaiseEditValueChanged();
            };
        }

        public RepositoryItemSpinEdit Properties { get { return properties; } }

        public override object EditValue
        {
            get { return spin.Value; }
            set
            {
                // In this stub the range is always applied, so MinValue and MaxValue left at 0
                // clamp every value to 0. In DevExpress a spin editor whose MinValue and MaxValue
                // are both 0 has no limits.
                spin.Minimum = properties.MinValue;
                spin.Maximum = Math.Max(properties.MaxValue, properties.MinValue);
                // Convert.ToDecimal turns null into 0, so a null EditValue becomes 0 here.
                // Properties.IsFloatValue, EditMask and DisplayFormat are not used.
                decimal number = Convert.ToDecimal(value);
                spin.Value = Math.Min(Math.Max(number, spin.Minimum), spin.Maximum);
            }
        }
    }

    /// <summary>Shows an image (a WinForms PictureBox).</summary>
    public class PictureEdit : BaseEdit
    {
        private readonly PictureBox picture = new PictureBox { Dock = DockStyle.Fill };
        private readonly RepositoryItemPictureEdit properties = new RepositoryItemPictureEdit();

        public PictureEdit()
        {
            Controls.Add(picture);
            picture.Click += delegate(object sender, EventArgs e) { OnClick(e); };
        }

        public RepositoryItemPictureEdit Properties { get { return properties; } }

        public Image Image
        {
            get { return picture.Image; }
            set
            {
                // The size mode is read only when Image is set, so changing Properties.SizeMode
                // later has no effect until the next image. Squeeze falls back to Normal, unlike
                // DevExpress, which shrinks a larger image to fit.
                picture.SizeMode = properties.SizeMode == PictureSizeMode.Zoom ? PictureBoxSizeMode.Zoom
                    : properties.SizeMode == PictureSizeMode.Stretch ? PictureBoxSizeMode.StretchImage : PictureBoxSizeMode.Normal;
                picture.Image = value;
            }
        }
    }

    public class NavigatorButton
    {
        public NavigatorButton(NavigatorButtonType buttonType)
        {
            ButtonType = buttonType;
            Visible = true;
            Enabled = true;
        }

        public NavigatorButtonType ButtonType { get; private set; }
        public bool Visible { get; set; }
        public bool Enabled { get; set; }
        public string Hint { get; set; }
    }

    public class NavigatorButtonClickEventArgs : EventArgs
    {
        public NavigatorButtonClickEventArgs(NavigatorButton button)
        {
            Button = button;
        }

        public NavigatorButton Button { get; private set; }
        public bool Handled { get; set; }
    }

    public delegate void NavigatorButtonClickEventHandler(object sender, NavigatorButtonClickEventArgs e);

    public abstract class NavigatorButtonsBase
    {
        private readonly NavigatorButtonsViewInfo viewInfo = new NavigatorButtonsViewInfo();

        /// <summary>Where the buttons and the text area lie (read by reflection by callers).</summary>
        protected internal NavigatorButtonsViewInfo ViewInfo { get { return viewInfo; } }
    }

    public class NavigatorButtons : NavigatorButtonsBase
    {
        private readonly List<NavigatorButton> all = new List<NavigatorButton>();

        public NavigatorButtons()
        {
            foreach (NavigatorButtonType type in Enum.GetValues(typeof(NavigatorButtonType)))
                if (type != NavigatorButtonType.Custom)
                    all.Add(new NavigatorButton(type));
        }

        internal List<NavigatorButton> All { get { return all; } }

        private NavigatorButton Get(NavigatorButtonType type)
        {
            return all.Find(delegate(NavigatorButton b) { return b.ButtonType == type; });
        }

        public NavigatorButton First { get { return Get(NavigatorButtonType.First); } }
        public NavigatorButton PrevPage { get { return Get(NavigatorButtonType.PrevPage); } }
        public NavigatorButton Prev { get { return Get(NavigatorButtonType.Prev); } }
        public NavigatorButton Next { get { return Get(NavigatorButtonType.Next); } }
        public NavigatorButton NextPage { get { return Get(NavigatorButtonType.NextPage); } }
        public NavigatorButton Last { get { return Get(NavigatorButtonType.Last); } }
        public NavigatorButton Append { get { return Get(NavigatorButtonType.Append); } }
        public NavigatorButton Remove { get { return Get(NavigatorButtonType.Remove); } }
        public NavigatorButton Edit { get { return Get(NavigatorButtonType.Edit); } }
        public NavigatorButton EndEdit { get { return Get(NavigatorButtonType.EndEdit); } }
        public NavigatorButton CancelEdit { get { return Get(NavigatorButtonType.CancelEdit); } }
    }

    /// <summary>A row of navigation buttons around a text area; a click raises ButtonClick.</summary>
    public class ControlNavigator : UserControl
    {
        private const int ButtonWidth = 24;
        private const int TextWidth = 120;
        private readonly NavigatorButtons buttons = new NavigatorButtons();
        private readonly ToolTip toolTip = new ToolTip();

        public event NavigatorButtonClickEventHandler ButtonClick;

        public NavigatorButtons Buttons { get { return buttons; } }
        public object NavigatableControl { get; set; }
        public bool ShowToolTips { get; set; }
        public NavigatorButtonsTextLocation TextLocation { get; set; }

        /// <summary>
        /// The buttons are built once, when the control is created, so later changes to a
        /// NavigatorButton's Visible or Enabled do not show. DevExpress updates its buttons as
        /// these change.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            string[] glyphs = { "", "|<", "<<", "<", ">", ">>", ">|", "+", "-", "...", "ok", "x" };
            List<NavigatorButton> visible = buttons.All.FindAll(delegate(NavigatorButton b) { return b.Visible; });
            int x = 0;
            // The text area is laid out only for Center, and no record text is drawn in it.
            // DevExpress also places the text at Begin or End and shows text such as the current
            // record number.
            int half = TextLocation == NavigatorButtonsTextLocation.Center ? visible.Count / 2 : visible.Count;
            for (int i = 0; i < visible.Count; i++)
            {
                if (i == half)
                {
                    buttons.ViewInfo.TextViewInfo.Bounds = new Rectangle(x, 0, TextWidth, Math.Max(Height - 4, 16));
                    x += TextWidth;
                }
                NavigatorButton navigatorButton = visible[i];
                Button button = new Button { Text = glyphs[(int)navigatorButton.ButtonType], Bounds = new Rectangle(x, 0, ButtonWidth, Height), Enabled = navigatorButton.Enabled };
                if (ShowToolTips && navigatorButton.Hint != null)
                    toolTip.SetToolTip(button, navigatorButton.Hint);
                // A click only raises ButtonClick: NavigatableControl and Handled are ignored, and
                // the stub does no navigation. The DevExpress ControlNavigator moves the
                // navigatable control itself unless the handler sets Handled.
                button.Click += delegate
                {
                    if (ButtonClick != null)
                        ButtonClick(this, new NavigatorButtonClickEventArgs(navigatorButton));
                };
                Controls.Add(button);
                x += ButtonWidth;
            }
        }
    }
}
