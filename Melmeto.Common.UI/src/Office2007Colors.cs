/*
 * Exposes a fixed palette of named colours for menus, tool strips, buttons, separators and status
 * strips as static read-only properties. Every property forwards to the same Office2007ColorTable
 * instance held in one static field. The static constructor builds that instance once, and the
 * runtime runs it before the first property read, so callers need no setup call and never create
 * an instance of their own.
 */
namespace Melmeto.Common.UI
{
    using System.Drawing;

    public static class Office2007Colors
    {
        /// <summary>
        /// Shared by every getter. It is assigned only in the static constructor and never replaced
        /// afterwards, so all callers read the same table.
        /// </summary>
        static Office2007ColorTable colorTable;

        /// <summary>
        /// Runs exactly once per application domain, before any getter executes, so colorTable is
        /// already set when it is first read. If construction threw, every later property access
        /// would fail with a TypeInitializationException.
        /// </summary>
        static Office2007Colors()
        {
            colorTable = new Office2007ColorTable();
        }

        /// <summary>
        /// Each getter goes back to colorTable on every read instead of keeping its own copy, so it
        /// returns whatever that table reports at the moment of the call.
        /// </summary>
        public static Color ButtonPressedGradientBegin => colorTable.ButtonPressedGradientBegin;
        public static Color ButtonPressedGradientEnd => colorTable.ButtonPressedGradientEnd;
        public static Color ButtonPressedGradientMiddle => colorTable.ButtonPressedGradientMiddle;
        public static Color ButtonSelectedGradientBegin => colorTable.ButtonSelectedGradientBegin;
        public static Color ButtonSelectedGradientEnd => colorTable.ButtonSelectedGradientEnd;
        public static Color ButtonSelectedGradientMiddle => colorTable.ButtonSelectedGradientMiddle;
        public static Color ButtonSelectedHighlightBorder => colorTable.ButtonSelectedHighlightBorder;
        public static Color CheckBackground => colorTable.CheckBackground;
        public static Color GripDark => colorTable.GripDark;
        public static Color GripLight => colorTable.GripLight;
        public static Color ImageMarginGradientBegin => colorTable.ImageMarginGradientBegin;
        public static Color MenuBorder => colorTable.MenuBorder;
        public static Color MenuItemPressedGradientBegin => colorTable.MenuItemPressedGradientBegin;
        public static Color MenuItemPressedGradientEnd => colorTable.MenuItemPressedGradientEnd;
        public static Color MenuItemPressedGradientMiddle => colorTable.MenuItemPressedGradientMiddle;
        public static Color MenuItemSelectedGradientBegin => colorTable.MenuItemSelectedGradientBegin;
        public static Color MenuItemSelectedGradientEnd => colorTable.MenuItemSelectedGradientEnd;
        public static Color MenuStripGradientBegin => colorTable.MenuStripGradientBegin;
        public static Color MenuStripGradientEnd => colorTable.MenuStripGradientEnd;
        /// <summary>
        /// The Begin, Middle and End properties of each gradient all read from the one shared
        /// table, so the stops of a gradient always come from the same source.
        /// </summary>
        public static Color OverflowButtonGradientBegin => colorTable.OverflowButtonGradientBegin;
       
        public static Color OverflowButtonGradientEnd => colorTable.OverflowButtonGradientEnd;
        public static Color OverflowButtonGradientMiddle => colorTable.OverflowButtonGradientMiddle;
        public static Color RaftingContainerGradientBegin => colorTable.RaftingContainerGradientBegin;
        public static Color RaftingContainerGradientEnd => colorTable.RaftingContainerGradientEnd;
        public static Color SeparatorDark => colorTable.SeparatorDark;
        public static Color SeparatorLight => colorTable.SeparatorLight;
        public static Color StatusStripGradientBegin => colorTable.StatusStripGradientBegin;
        public static Color StatusStripGradientEnd => colorTable.StatusStripGradientEnd;
        /// <summary>
        /// Tool strips and drop-down menus take their outlines from separate entries,
        /// ToolStripBorder and MenuBorder, so each can be coloured differently.
        /// </summary>
        public static Color ToolStripBorder => colorTable.ToolStripBorder;
        public static Color ToolStripContentPanelGradientBegin => colorTable.ToolStripContentPanelGradientBegin;
        public static Color ToolStripContentPanelGradientEnd => colorTable.ToolStripContentPanelGradientEnd;
        public static Color ToolStripDropDownBackground => colorTable.ToolStripDropDownBackground;
        public static Color ToolStripGradientBegin => colorTable.ToolStripGradientBegin;
        public static Color ToolStripGradientEnd => colorTable.ToolStripGradientEnd;
        public static Color ToolStripGradientMiddle => colorTable.ToolStripGradientMiddle;
        public static Color ToolStripPanelGradientBegin => colorTable.ToolStripPanelGradientBegin;
        public static Color ToolStripPanelGradientEnd => colorTable.ToolStripPanelGradientEnd;
        public static Color ImageMarginGradientMiddle => colorTable.ImageMarginGradientMiddle;
        public static Color ImageMarginGradientEnd => colorTable.ImageMarginGradientEnd;
        public static Color CheckPressedBackground => colorTable.CheckPressedBackground;
        public static Color ButtonCheckedGradientEnd => colorTable.ButtonCheckedGradientEnd;
        public static Color ButtonCheckedGradientMiddle => colorTable.ButtonCheckedGradientMiddle;
    }
}
