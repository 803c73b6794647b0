// Stand-in for DevComponents DotNetBar's .Controls namespace (CheckBoxX, TextBoxX, ComboBoxEx) over WinForms controls.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#if MELMETO_DOTNETBAR
namespace Melmeto.Common.UI.DotNetBar.Controls
{
    using Melmeto.Common.UI.DotNetBar;
#else
namespace DevComponents.DotNetBar.Controls
{
    using DevComponents.DotNetBar;
#endif
    /// <summary>A check box (CheckBoxX). In radio style a click only checks, and checking unchecks the
    /// radio-style siblings of the same group in the same parent.</summary>
    [ToolboxItem(true)]
    public class CheckBoxX : CheckBox
    {
        private readonly ElementStyle backgroundStyle = new ElementStyle();
        private eCheckBoxStyle checkBoxStyle;

        public CheckBoxX()
        {
            CheckValueChecked = "Y";
            CheckValueUnchecked = "N";
        }

        public ElementStyle BackgroundStyle { get { return backgroundStyle; } }
        public bool FocusCuesEnabled { get; set; }
        public eDotNetBarStyle Style { get; set; }
        public bool TextVisible { get; set; } = true;
        public StringAlignment TextAlignment { get; set; }
        public bool AntiAlias { get; set; }
        public object CheckValueChecked { get; set; }
        public object CheckValueUnchecked { get; set; }
        public bool EnableMarkup { get; set; }
        /// <summary>Lays the check box out again (after its text or style changed).</summary>
        public void RecalcLayout() { PerformLayout(); Invalidate(); }

        /// <summary>The colour of the text (the fore colour).</summary>
        public Color TextColor
        {
            get { return ForeColor; }
            set { ForeColor = value; }
        }

        public eCheckBoxStyle CheckBoxStyle
        {
            get { return checkBoxStyle; }
            set
            {
                checkBoxStyle = value;
                AutoCheck = value != eCheckBoxStyle.RadioButton;
            }
        }

        /// <summary>The value standing for the checked state: CheckValueChecked or CheckValueUnchecked.</summary>
        public object CheckValue
        {
            get { return Checked ? CheckValueChecked : CheckValueUnchecked; }
            set { Checked = Equals(value, CheckValueChecked) || (value != null && CheckValueChecked != null && value.ToString() == CheckValueChecked.ToString()); }
        }

        public event EventHandler CheckValueChanged;

        /// <summary>Whether another radio-style box belongs to this box's group.</summary>
        protected virtual bool IsInRadioGroupWith(CheckBoxX other)
        {
            return true;
        }

        protected override void OnClick(EventArgs e)
        {
            if (checkBoxStyle == eCheckBoxStyle.RadioButton && !Checked)
                Checked = true;
            base.OnClick(e);
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            if (checkBoxStyle == eCheckBoxStyle.RadioButton && Checked && Parent != null)
            {
                foreach (Control c in Parent.Controls)
                {
                    CheckBoxX other = c as CheckBoxX;
                    if (other != null && other != this && other.checkBoxStyle == eCheckBoxStyle.RadioButton && other.Checked && IsInRadioGroupWith(other))
                        other.Checked = false;
                }
            }
            base.OnCheckedChanged(e);
            if (CheckValueChanged != null) CheckValueChanged(this, EventArgs.Empty);
        }
    }

    /// <summary>A text box (TextBoxX) with a border style and a watermark.</summary>
    [ToolboxItem(true)]
    public class TextBoxX : TextBox
    {
        private readonly ElementStyle border = new ElementStyle();
#if MELMETO_DOTNETBAR
        private readonly global::Melmeto.Common.UI.Editors.InputButtonSettings buttonCustom = new global::Melmeto.Common.UI.Editors.InputButtonSettings();
        /// <summary>The custom button at the right end (shown when Visible); a click raises ButtonCustomClick.</summary>
        public global::Melmeto.Common.UI.Editors.InputButtonSettings ButtonCustom { get { return buttonCustom; } }
#else
        private readonly global::DevComponents.Editors.InputButtonSettings buttonCustom = new global::DevComponents.Editors.InputButtonSettings();
        /// <summary>The custom button at the right end (shown when Visible); a click raises ButtonCustomClick.</summary>
        public global::DevComponents.Editors.InputButtonSettings ButtonCustom { get { return buttonCustom; } }
#endif
        public event EventHandler ButtonCustomClick;
        private Button customButton;

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (buttonCustom.Visible && customButton == null)
            {
                customButton = new Button { Dock = DockStyle.Right, Width = 20, Cursor = Cursors.Default, TabStop = false };
                customButton.Click += (s, e) => { if (ButtonCustomClick != null) ButtonCustomClick(this, e); };
                Controls.Add(customButton);
            }
            if (customButton != null)
            {
                customButton.Visible = buttonCustom.Visible;
                customButton.Text = String.IsNullOrEmpty(buttonCustom.Text) ? "..." : buttonCustom.Text;
            }
        }

        public ElementStyle Border { get { return border; } }
        public string WatermarkText { get; set; }
        public Color WatermarkColor { get; set; }
        public bool WatermarkEnabled { get; set; } = true;
        public Font WatermarkFont { get; set; }
        public bool FocusHighlightEnabled { get; set; }
    }

    /// <summary>A combo box (ComboBoxEx). Set to draw its items itself (owner draw), it draws each item's text
    /// unless DisableInternalDrawing is set; DrawItem handlers then draw over it.</summary>
    [ToolboxItem(true)]
    public class ComboBoxEx : ComboBox
    {
        public eDotNetBarStyle Style { get; set; }
        public string WatermarkText { get; set; }
        public bool DisableInternalDrawing { get; set; }
        public bool FocusCuesEnabled { get; set; }
        public bool RenderBorder { get; set; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (!DisableInternalDrawing && e.Index >= 0 && e.Index < Items.Count)
            {
                e.DrawBackground();
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font ?? Font, e.Bounds,
                    (e.State & DrawItemState.Selected) != 0 ? e.ForeColor : ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            }
            base.OnDrawItem(e);
        }
    }

    /// <summary>A masked text box (MaskedTextBoxAdv) over the WinForms MaskedTextBox.</summary>
    [ToolboxItem(true)]
    public class MaskedTextBoxAdv : MaskedTextBox
    {
        private readonly ElementStyle backgroundStyle = new ElementStyle();
        public ElementStyle BackgroundStyle { get { return backgroundStyle; } }
    }

    /// <summary>A list view (ListViewEx) with a border style.</summary>
    [ToolboxItem(true)]
    public class ListViewEx : ListView
    {
        private readonly ElementStyle border = new ElementStyle();
        public ElementStyle Border { get { return border; } }
    }
}
