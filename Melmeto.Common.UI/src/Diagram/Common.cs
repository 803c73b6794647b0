/*
 * Contracts for the diagram: how a connector is routed, what each diagram element must provide for
 * hit testing, focus, mouse capture and drawing, and a set of navigation directions that can be
 * combined.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Melmeto.Common.UI.Diagram
{
    public enum ConnectorOrientation
    {
        Horizontal,
        Vertical,
        VerticalStepRight
    }
    
    /// <summary>
    /// Defines an interface for an element on the Diagram
    /// </summary>
    public interface IDiagramElement
    {
        /// <summary>
        /// Gets the containing Diagram object.
        /// </summary>
        Diagram Site { get; }
        
        /// <summary>
        /// Both properties return IDiagramElement, so elements can nest under a parent and hold
        /// another element as their selection.
        /// </summary>
        IDiagramElement ParentElement { get; }
        IDiagramElement SelectedElement { get; set; }
        bool AcceptFocus { get; }

        /// <summary>
        /// Gets whether the mouse location falls within the physical bounds of this
        /// IDiagramElement. 
        /// </summary>
        /// <param name="location">Location of the cursor in Diagram coordinates.</param>
        /// <returns>True if the cursor falls within the bounds of the element.</returns>
        bool CheckMouseCapture(Point location);

        /// <summary>
        /// Gets whether the mouse location falls within the physical bounds of this
        /// IDiagramElement and whether the mouse event applies to it.
        /// </summary>
        /// <param name="location">Location of the cursor in Diagram coordinates.</param>
        /// <param name="mouseButtons">Mouse buttons.</param>
        /// <param name="clicks">Clicks</param>
        /// <returns>True if the cursor falls within the bounds of the element.</returns>
        bool CheckMouseClick(Point location, MouseButtons mouseButtons, int clicks);

        /// <summary>
        /// A paired capture contract: AcquireCapture and ReleaseCapture let an element take and
        /// give back mouse input, alongside the hit tests above.
        /// </summary>
        void ReleaseCapture();
        void AcquireCapture();

        /// <summary>
        /// Renders the element to a Graphics
        /// </summary>
        /// <param name="g">Graphics onto which to draw.</param>
        /// <param name="clipRect">Clipping rectangle.</param>
        void Render(Graphics g, Rectangle clipRect);
    }

    /// <summary>
    /// Byte-sized flags whose defined values are separate bits from 0x02 to 0x40, so a direction
    /// can be combined with NextGroup or Edge; for example, Left | Edge is 0x42.
    /// </summary>
    [Flags]
    public enum NavigateDirection : byte
    {
        None = 0x00, // Do not navigate at all.
        Left = 0x02, // Move left if fuzzy, else wrap
        Right = 0x04, // Move right if fuzzy, else wrap
        Up = 0x08,   // Move up if fuzzy, else wrap
        Down = 0x10, // Move down if fuzzy, else wrap
        NextGroup = 0x20, // Order groups logically, then move from group to group
        Edge = 0x40 // To edge of fuzzy set.
    }
}
