// Stand-in for DevComponents DotNetBar (and its renamed copy Melmeto.Common.UI.DotNetBar): the styled
// controls as plain WinForms controls; style objects are kept but only their colours are drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#if MELMETO_DOTNETBAR
namespace Melmeto.Common.UI.DotNetBar
#else
namespace DevComponents.DotNetBar
#endif
{
    public enum eDotNetBarStyle { OfficeXP, Office2000, Office2003, VS2005, Office2007, StyleManagerControlled, Windows7, Office2010, Metro }
    public enum eButtonColor { Flat, Orange, OrangeWithBackground, BlueWithBackground, Blue, Office2007WithBackground, MagentaWithBackground, BlueOrb }
    public enum eButtonStyle { Default, TextOnlyAlways, ImageAndText, TextOnly }
    public enum eButtonTextAlignment { Center, Left, Right }
    public enum eImagePosition { Left, Right, Top, Bottom }
    public enum eOrientation { Horizontal, Vertical }
    public enum eBorderType { None, SingleLine, DoubleLine, Raised, Sunken, Etched, Bump, Etch, RaisedInner, SunkenOuter, Solid }
    [Flags] public enum eBorderSide { None = 0, Left = 1, Right = 2, Top = 4, Bottom = 8, All = 15 }
    public enum eDotNetBarColorScheme { Default }
    public enum eTabStripStyle { Flat, Office2003, OneNote, VS2005, Office2007Document, Office2007Dock, SimulatedTheme, Metro, VS2005Document }
    public enum eTabLayoutType { FitContainer, FixedWithNavigationBox, MultiLine, MultiLineFitContainer, SingleLine, MultilineWithNavigationBox }
    public enum eTabStripAlignment { Top, Bottom, Left, Right }
    public enum eStyleBackgroundImage { Stretch, Center, Tile }
    public enum eColorSchemePart { None, PanelBackground, PanelBackground2, PanelBorder, PanelText, BarBackground, BarBackground2, ItemText, CustomizeBackground, BarDockedBorder, BarDockedText, BarText, Border, ItemBorder, ItemDesignTimeBorder, ItemPressedBackground, ItemPressedBackground2, MenuText }
    public enum eRenderMode { Global, Instance, Custom }
    public enum eCheckBoxStyle { CheckBox, RadioButton }
    public enum eShortcut { None, F1, F2, CtrlC, CtrlA, CtrlV, CtrlX, CtrlZ, CtrlY, Del, Ins }

    /// <summary>A colour with an optional colour-scheme part, as the style objects hold it.</summary>
    public class ColorEx
    {
        public Color Color { get; set; }
        public eColorSchemePart ColorSchemePart { get; set; }
        public byte Alpha { get; set; } = 255;
    }

    /// <summary>Border and background description of a styled element (ItemStyle/ElementStyle).</summary>
    public class ItemStyle
    {
        private readonly ColorEx backColor1 = new ColorEx();
        private readonly ColorEx backColor2 = new ColorEx();
        private readonly ColorEx borderColor = new ColorEx();
        private readonly ColorEx foreColor = new ColorEx();
        public ColorEx BackColor1 { get { return backColor1; } }
        public ColorEx BackColor2 { get { return backColor2; } }
        public ColorEx BorderColor { get { return borderColor; } }
        public ColorEx ForeColor { get { return foreColor; } }
        public eBorderType Border { get; set; }
        public eBorderSide BorderSide { get; set; } = eBorderSide.All;
        public int GradientAngle { get; set; }
        public StringAlignment Alignment { get; set; }
        public StringAlignment LineAlignment { get; set; }
        public bool WordWrap { get; set; }
        public Image BackgroundImage { get; set; }
        public eStyleBackgroundImage BackgroundImagePosition { get; set; }
        public int CornerDiameter { get; set; }
        public string Class { get; set; }
        public int MarginLeft { get; set; }
        public int MarginRight { get; set; }
        public int MarginTop { get; set; }
        public int MarginBottom { get; set; }
        public int BorderWidth { get; set; } = 1;
        public StringTrimming TextTrimming { get; set; }
        public void Reset() { Class = null; Border = eBorderType.None; }
    }

    public enum eCornerType { Inherit, Square, Rounded, Diagonal }
    public enum eStyleBorderType { None, Solid, Dash, Dot, DashDot, DashDotDot, Double, Etched, Raised, Sunken }

    /// <summary>Look of an element (background, border) by style class or explicit colours.</summary>
    public class ElementStyle
    {
        public string Name { get; set; }
        public string Class { get; set; }
        public eCornerType CornerType { get; set; }
        public int BorderTopWidth { get; set; }
        public int BorderBottomWidth { get; set; }
        public int BorderLeftWidth { get; set; }
        public int BorderRightWidth { get; set; }
        public eColorSchemePart BackColorSchemePart { get; set; }
        public eColorSchemePart BackColor2SchemePart { get; set; }
        public eColorSchemePart BorderColorSchemePart { get; set; }
        public eColorSchemePart BorderTopColorSchemePart { get; set; }
        public eStyleBorderType Border { get; set; }
        public eStyleBorderType BorderTop { get; set; }
        public eStyleBorderType BorderBottom { get; set; }
        public eStyleBorderType BorderLeft { get; set; }
        public eStyleBorderType BorderRight { get; set; }
        public Color BorderColor { get; set; }
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public int BackColorGradientAngle { get; set; }
        public Color TextColor { get; set; }
        public Font Font { get; set; }
        public int CornerDiameter { get; set; }
        public int PaddingLeft { get; set; }
        public int PaddingRight { get; set; }
        public int PaddingTop { get; set; }
        public int PaddingBottom { get; set; }
        public bool WordWrap { get; set; }
        public void Reset() { Class = null; Border = eStyleBorderType.None; BackColor = BackColor2 = BorderColor = TextColor = Color.Empty; }
    }

    /// <summary>A push button (ButtonX).</summary>
    [ToolboxItem(true)]
    public class ButtonX : Button
    {
        public eButtonColor ColorTable { get; set; }
        public eDotNetBarStyle Style { get; set; }
        public eButtonTextAlignment TextAlignment { get; set; }
        public eImagePosition ImagePosition { get; set; }
        public string Tooltip { get; set; }
        public bool FocusCuesEnabled { get; set; }
        public bool AutoExpandOnClick { get; set; }
        public bool Checked { get; set; }

        private readonly ShortcutsCollection shortcuts = new ShortcutsCollection();
        /// <summary>Keys that press the button (kept).</summary>
        public ShortcutsCollection Shortcuts { get { return shortcuts; } }
        /// <summary>The command a click executes, with the button as sender.</summary>
        public Command Command { get; set; }
#if MELMETO_DOTNETBAR
        public global::Melmeto.Common.UI.DotNetBar.Rendering.BaseRenderer Renderer { get; set; }
#else
        public global::DevComponents.DotNetBar.Rendering.BaseRenderer Renderer { get; set; }
#endif
        public eRenderMode RenderMode { get; set; }
        public ShapeDescriptor Shape { get; set; }

        private readonly SubItemsCollection subItems = new SubItemsCollection();
        /// <summary>The items of a split button's drop-down menu, shown under the button on a click.</summary>
        public SubItemsCollection SubItems { get { return subItems; } }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (Command != null) Command.Execute(this);
            if (subItems.Count > 0)
            {
                ButtonItem menu = new ButtonItem();
                menu.SubItems.AddRange(subItems.ToArray());
                menu.Popup(PointToScreen(new Point(0, Height)));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (RenderMode == eRenderMode.Custom && Renderer != null) Renderer.PaintButton(this, e);
        }
    }

    /// <summary>The outline of a button (kept; buttons draw as WinForms buttons).</summary>
    public abstract class ShapeDescriptor
    {
    }

    public class RoundRectangleShapeDescriptor : ShapeDescriptor
    {
        public RoundRectangleShapeDescriptor() { }
        public RoundRectangleShapeDescriptor(int cornerSize) { TopLeft = TopRight = BottomLeft = BottomRight = cornerSize; }
        public int TopLeft { get; set; }
        public int TopRight { get; set; }
        public int BottomLeft { get; set; }
        public int BottomRight { get; set; }
    }

    /// <summary>A label (LabelX) with a background style.</summary>
    [ToolboxItem(true)]
    public class LabelX : Label
    {
        private readonly ElementStyle backgroundStyle = new ElementStyle();
        public ElementStyle BackgroundStyle { get { return backgroundStyle; } }
        public eDotNetBarStyle Style { get; set; }
        public Image Symbol { get; set; }
        public eImagePosition ImagePosition { get; set; }
        public StringAlignment TextLineAlignment { get; set; }
        public bool WordWrap { get; set; }
        public bool SingleLineColor { get; set; }
        public Color PaddingColor { get; set; }
        public bool AntiAlias { get; set; }
        public int PaddingTop { get; set; }
        public int PaddingBottom { get; set; }
        public int PaddingLeft { get; set; }
        public int PaddingRight { get; set; }

        /// <summary>Raised when a link in the label's markup text is clicked.</summary>
        public event MarkupLinkClickEventHandler MarkupLinkClick;

        private MarkupText markup;

        /// <summary>Text with a tag in it shows as markup (MarkupText), other text as a label's.</summary>
        public override string Text { get { return base.Text; } set { base.Text = value; markup = value != null && value.IndexOf('<') >= 0 ? new MarkupText(value) : null; Invalidate(); } }

        private Rectangle TextBounds { get { return new Rectangle(Padding.Left, Padding.Top, Width - Padding.Horizontal, Height - Padding.Vertical); } }

        public override Size GetPreferredSize(Size proposedSize)
        {
            if (markup == null) return base.GetPreferredSize(proposedSize);
            Size text = markup.Layout(Font, Point.Empty, WordWrap && proposedSize.Width > 1 && proposedSize.Width < int.MaxValue ? proposedSize.Width - Padding.Horizontal : int.MaxValue);
            return new Size(text.Width + Padding.Horizontal, text.Height + Padding.Vertical);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (markup == null) base.OnPaint(e);
            else markup.Draw(e.Graphics, Font, ForeColor, TextBounds, WordWrap);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Cursor = markup != null && markup.LinkAt(Font, TextBounds, WordWrap, e.Location) != null ? Cursors.Hand : Cursors.Default;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            MarkupLinkClickEventArgs link = markup == null || e.Button != MouseButtons.Left ? null : markup.LinkAt(Font, TextBounds, WordWrap, e.Location);
            if (link != null && MarkupLinkClick != null) MarkupLinkClick(this, link);
        }

        /// <summary>Text alignment as StringAlignment, mapped onto the label's ContentAlignment.</summary>
        public new StringAlignment TextAlignment
        {
            get { return base.TextAlign == ContentAlignment.MiddleCenter ? StringAlignment.Center : (base.TextAlign == ContentAlignment.MiddleRight ? StringAlignment.Far : StringAlignment.Near); }
            set { base.TextAlign = value == StringAlignment.Center ? ContentAlignment.MiddleCenter : (value == StringAlignment.Far ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft); }
        }
    }

    /// <summary>A panel (PanelEx) that paints its style's background colours and border.</summary>
    [ToolboxItem(true)]
    public class PanelEx : Panel
    {
        private readonly ItemStyle style = new ItemStyle();
        private readonly ItemStyle styleMouseDown = new ItemStyle();
        private readonly ItemStyle styleMouseOver = new ItemStyle();
        public ItemStyle Style { get { return style; } }
        public ItemStyle StyleMouseDown { get { return styleMouseDown; } }
        public ItemStyle StyleMouseOver { get { return styleMouseOver; } }
        public eDotNetBarStyle ColorSchemeStyle { get; set; }
        public Color CanvasColor { get; set; }
        public bool DisabledBackColor { get; set; }
        public bool AntiAlias { get; set; }
        public bool MarkupUsesStyleAlignment { get; set; }

        /// <summary>Raised when a link in the panel's markup text is clicked.</summary>
        public event MarkupLinkClickEventHandler MarkupLinkClick;

        protected virtual void OnMarkupLinkClick(MarkupLinkClickEventArgs e)
        {
            if (MarkupLinkClick != null) MarkupLinkClick(this, e);
        }

        private MarkupText markup;

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text { get { return base.Text; } set { base.Text = value; markup = string.IsNullOrEmpty(value) ? null : new MarkupText(value); Invalidate(); } }

        private Rectangle TextBounds { get { return new Rectangle(Padding.Left, Padding.Top, Width - Padding.Horizontal, Height - Padding.Vertical); } }

        /// <summary>With text, the panel's width (or the width offered) and the height of its text wrapped there.</summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            if (markup == null) return base.GetPreferredSize(proposedSize);
            int width = proposedSize.Width > 1 && proposedSize.Width < int.MaxValue ? proposedSize.Width : Width;
            Size text = markup.Layout(Font, Point.Empty, style.WordWrap ? width - Padding.Horizontal : int.MaxValue);
            return new Size(style.WordWrap ? width : text.Width + Padding.Horizontal, text.Height + Padding.Vertical);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            StylePainter.Paint(e.Graphics, ClientRectangle, style);
            if (markup != null)
                markup.Draw(e.Graphics, Font, style.ForeColor.Color.IsEmpty ? ForeColor : style.ForeColor.Color, TextBounds, style.WordWrap);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Cursor = markup != null && markup.LinkAt(Font, TextBounds, style.WordWrap, e.Location) != null ? Cursors.Hand : Cursors.Default;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            MarkupLinkClickEventArgs link = markup == null || e.Button != MouseButtons.Left ? null : markup.LinkAt(Font, TextBounds, style.WordWrap, e.Location);
            if (link != null) OnMarkupLinkClick(link);
        }
    }

    public delegate void MarkupLinkClickEventHandler(object sender, MarkupLinkClickEventArgs e);

    /// <summary>A link clicked in a panel's text.</summary>
    public class MarkupLinkClickEventArgs : EventArgs
    {
        public MarkupLinkClickEventArgs(string name, string hRef) { Name = name; HRef = hRef; }
        public string Name { get; private set; }
        public string HRef { get; private set; }
    }

    internal static class StylePainter
    {
        public static void Paint(Graphics g, Rectangle r, ItemStyle style)
        {
            if (r.Width <= 0 || r.Height <= 0) return;
            Color c1 = style.BackColor1.Color, c2 = style.BackColor2.Color;
            if (!c1.IsEmpty)
            {
                using (Brush b = c2.IsEmpty ? (Brush)new SolidBrush(c1) : new System.Drawing.Drawing2D.LinearGradientBrush(r, c1, c2, style.GradientAngle))
                    g.FillRectangle(b, r);
            }
            if (style.Border != eBorderType.None)
            {
                using (Pen p = new Pen(style.BorderColor.Color.IsEmpty ? SystemColors.ControlDark : style.BorderColor.Color))
                {
                    if ((style.BorderSide & eBorderSide.Top) != 0) g.DrawLine(p, r.Left, r.Top, r.Right - 1, r.Top);
                    if ((style.BorderSide & eBorderSide.Bottom) != 0) g.DrawLine(p, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
                    if ((style.BorderSide & eBorderSide.Left) != 0) g.DrawLine(p, r.Left, r.Top, r.Left, r.Bottom - 1);
                    if ((style.BorderSide & eBorderSide.Right) != 0) g.DrawLine(p, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
                }
            }
        }
    }

    /// <summary>Colour blend stop of a tab/panel background.</summary>
    public class BackgroundColorBlend
    {
        public BackgroundColorBlend() { }
        public BackgroundColorBlend(Color color, float position) { Color = color; Position = position; }
        public Color Color { get; set; }
        public float Position { get; set; }
    }

    public class BackgroundColorBlendCollection : List<BackgroundColorBlend>
    {
        public void AddRange(BackgroundColorBlend[] items) { base.AddRange(items); }
    }
}
