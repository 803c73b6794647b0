// Stand-in for DevExpress XtraEditors repository items: the settings of an in-place editor (text box,
// check box, combo box ...) that a ribbon edit item shows. Only what callers set is kept.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    public enum ImageLocation { Default, TopCenter, MiddleCenter, MiddleLeft, MiddleRight }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Glyph, Combo, Ellipsis, Close, Search }

    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    /// <summary>A button shown inside an editor.</summary>
    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind) { Kind = kind; Enabled = true; Visible = true; }

        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
            ImageLocation imageLocation, Image image, KeyShortcut shortcut, AppearanceObject appearance, string toolTip,
            object tag, object superTip, bool enableImageTransparency)
        {
            // Width, isLeft, imageLocation, shortcut, appearance, superTip and
            // enableImageTransparency are dropped in this stub, while the DevExpress EditorButton
            // keeps them as properties.
            Kind = kind;
            Caption = caption;
            Enabled = enabled;
            Visible = visible;
            Image = image;
            ToolTip = toolTip;
            Tag = tag;
        }

        public ButtonPredefines Kind { get; set; }
        public string Caption { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }
        public Image Image { get; set; }
        public string ToolTip { get; set; }
        public object Tag { get; set; }
    }

    public class EditorButtonCollection : List<EditorButton>
    {
    }

    public class ComboBoxItemCollection : List<object>
    {
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>The settings of an in-place editor.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        private readonly AppearanceObject appearance = new AppearanceObject();
        private readonly AppearanceObject appearanceFocused = new AppearanceObject();

        public string Name { get; set; }
        public bool AutoHeight { get; set; } = true;
        public int EditValueChangedDelay { get; set; }
        public bool UseParentBackground { get; set; }
        public AppearanceObject Appearance { get { return appearance; } }
        public AppearanceObject AppearanceFocused { get { return appearanceFocused; } }

        /// <summary>
        /// Both calls do nothing in this stub.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        private readonly AppearanceObject appearanceReadOnly = new AppearanceObject();
        /// <summary>The text shown for an empty value.</summary>
        public string NullText { get; set; }
        public AppearanceObject AppearanceReadOnly { get { return appearanceReadOnly; } }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        private readonly EditorButtonCollection buttons = new EditorButtonCollection();
        public EditorButtonCollection Buttons { get { return buttons; } }
        public TextEditStyles TextEditStyle { get; set; }
    }

    public class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        private readonly ComboBoxItemCollection items = new ComboBoxItemCollection();
        public ComboBoxItemCollection Items { get { return items; } }
    }

    public class RepositoryItemCheckedComboBoxEdit : RepositoryItemButtonEdit
    {
    }

    public class RepositoryItemPopupContainerEdit : RepositoryItemButtonEdit
    {
    }

    /// <summary>A check box editor; its value is a bool.</summary>
    public class RepositoryItemCheckEdit : RepositoryItem
    {
        public string Caption { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }
    }
}
