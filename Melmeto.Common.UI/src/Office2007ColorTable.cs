/*
 * The Office 2007 (blue) colours for tool strips and menus, as a ProfessionalColorTable that
 * Office2007Renderer and Office2007Colors read.
 */
namespace Melmeto.Common.UI
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Only part of ProfessionalColorTable is overridden here. Every member not listed keeps the
    /// base table's value, including ButtonPressedBorder, which Office2007Renderer reads for the
    /// border of pressed buttons.
    /// </summary>
    public class Office2007ColorTable : ProfessionalColorTable
    {
        /// <summary>
        /// These are the three stops of a pressed button face.
        /// Office2007Renderer.DrawBackgroundOffice2007 fills a button's upper half from Begin to
        /// Middle and its lower half from Middle to End. A pressed button therefore darkens to
        /// (251, 140, 60) at its centre line and lightens again below it.
        /// </summary>
        private static readonly Color buttonPressedBegin = Color.FromArgb(248, 181, 106);
        private static readonly Color buttonPressedMiddle = Color.FromArgb(251, 140, 60);
        private static readonly Color buttonPressedEnd = Color.FromArgb(255, 208, 134);
        /// <summary>
        /// These are the hover stops, palest at the top: a selected face runs from (255, 245, 204)
        /// to (255, 232, 166) in its top half and on to (255, 216, 107) at its bottom edge.
        /// </summary>
        private static readonly Color buttonSelectedBegin = Color.FromArgb(255, 245, 204);
        private static readonly Color buttonSelectedMiddle = Color.FromArgb(255, 232, 166);
        private static readonly Color buttonSelectedEnd = Color.FromArgb(255, 216, 107);
        private static readonly Color blueBorder = Color.FromArgb(111, 157, 217);
        private static readonly Color stripBegin = Color.FromArgb(227, 239, 255);
        private static readonly Color stripMiddle = Color.FromArgb(218, 234, 255);
        private static readonly Color stripEnd = Color.FromArgb(177, 211, 255);
        private static readonly Color panelBegin = Color.FromArgb(191, 219, 255);
        private static readonly Color panelEnd = Color.FromArgb(132, 178, 229);

        /// <summary>
        /// The checked gradient is the hover gradient reversed (End, Middle, Begin), so a checked
        /// button is deepest at the top and palest at the bottom. Both states share Middle, so they
        /// meet at the same centre colour.
        /// </summary>
        public override Color ButtonCheckedGradientBegin { get { return buttonSelectedEnd; } }
        public override Color ButtonCheckedGradientMiddle { get { return buttonSelectedMiddle; } }
        public override Color ButtonCheckedGradientEnd { get { return buttonSelectedBegin; } }
        public override Color ButtonPressedGradientBegin { get { return buttonPressedBegin; } }
        public override Color ButtonPressedGradientMiddle { get { return buttonPressedMiddle; } }
        public override Color ButtonPressedGradientEnd { get { return buttonPressedEnd; } }
        public override Color ButtonSelectedGradientBegin { get { return buttonSelectedBegin; } }
        public override Color ButtonSelectedGradientMiddle { get { return buttonSelectedMiddle; } }
        public override Color ButtonSelectedGradientEnd { get { return buttonSelectedEnd; } }
        public override Color ButtonSelectedHighlightBorder { get { return Color.FromArgb(255, 189, 105); } }
        /// <summary>
        /// Check marks sit on the deepest hover colour and, while pressed, on the pressed centre
        /// colour.
        /// </summary>
        public override Color CheckBackground { get { return buttonSelectedEnd; } }
        public override Color CheckPressedBackground { get { return buttonPressedMiddle; } }
        /// <summary>
        /// This is the same value as blueBorder, written as a literal.
        /// </summary>
        public override Color GripDark { get { return Color.FromArgb(111, 157, 217); } }
        public override Color GripLight { get { return Color.White; } }
        /// <summary>
        /// Begin and End match, so the image margin beside menu items is a flat grey.
        /// </summary>
        public override Color ImageMarginGradientBegin { get { return Color.FromArgb(233, 238, 238); } }
        public override Color ImageMarginGradientEnd { get { return Color.FromArgb(233, 238, 238); } }
        public override Color MenuBorder { get { return Color.FromArgb(134, 134, 134); } }
        /// <summary>
        /// Pressed top-level menu items take the tool strip's blue gradient rather than the orange
        /// pressed gradient that buttons use.
        /// </summary>
        public override Color MenuItemPressedGradientBegin { get { return stripBegin; } }
        public override Color MenuItemPressedGradientMiddle { get { return stripMiddle; } }
        public override Color MenuItemPressedGradientEnd { get { return stripEnd; } }
        public override Color MenuItemSelectedGradientBegin { get { return buttonSelectedBegin; } }
        public override Color MenuItemSelectedGradientEnd { get { return buttonSelectedEnd; } }
        /// <summary>
        /// Begin and End are both panelBegin, so the menu strip, and the rafting container below,
        /// are drawn flat.
        /// </summary>
        public override Color MenuStripGradientBegin { get { return panelBegin; } }
        public override Color MenuStripGradientEnd { get { return panelBegin; } }
        public override Color OverflowButtonGradientBegin { get { return Color.FromArgb(167, 204, 255); } }
        public override Color OverflowButtonGradientMiddle { get { return Color.FromArgb(167, 204, 255); } }
        public override Color OverflowButtonGradientEnd { get { return Color.FromArgb(101, 147, 207); } }
        public override Color RaftingContainerGradientBegin { get { return panelBegin; } }
        public override Color RaftingContainerGradientEnd { get { return panelBegin; } }
        public override Color SeparatorDark { get { return Color.FromArgb(154, 198, 255); } }
        public override Color SeparatorLight { get { return Color.White; } }
        /// <summary>
        /// This is the same value as stripBegin; the status strip runs from it down to the darker
        /// panelEnd.
        /// </summary>
        public override Color StatusStripGradientBegin { get { return Color.FromArgb(227, 239, 255); } }
        public override Color StatusStripGradientEnd { get { return panelEnd; } }
        public override Color ToolStripBorder { get { return blueBorder; } }
        /// <summary>
        /// The content panel and the tool strip panel fade from panelBegin (191, 219, 255) to
        /// panelEnd (132, 178, 229).
        /// </summary>
        public override Color ToolStripContentPanelGradientBegin { get { return panelBegin; } }
        public override Color ToolStripContentPanelGradientEnd { get { return panelEnd; } }
        public override Color ToolStripDropDownBackground { get { return Color.FromArgb(250, 250, 250); } }
        public override Color ToolStripGradientBegin { get { return stripBegin; } }
        public override Color ToolStripGradientMiddle { get { return stripMiddle; } }
        public override Color ToolStripGradientEnd { get { return stripEnd; } }
        public override Color ToolStripPanelGradientBegin { get { return panelBegin; } }
        public override Color ToolStripPanelGradientEnd { get { return panelEnd; } }
    }
}
