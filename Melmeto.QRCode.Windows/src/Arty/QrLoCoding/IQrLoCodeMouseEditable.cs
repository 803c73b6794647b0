using System;
using System.Drawing;

namespace Melmeto.QRCode.Windows.Arty.QrLoCoding
{
    /// <summary>
    /// The canvas a QrLoCodeMouseEditor works on: it shows Image, takes the cursor to show, and
    /// passes its mouse moves, presses and releases (in image pixels) to the hooked handlers.
    /// </summary>
    public interface IQrLoCodeMouseEditable
    {
        CursorType CanvasCursor { get; set; }

        Image Image { get; set; }

        Size MaxVisibleCanvasSize { get; }

        void HoldUpdating();

        void ReleaseUpdating();

        void MouseHookup(Action<Point> mouseMove, Action<Point> mouseDown, Action<Point> mouseUp);

        void MouseUnhook();
    }

    /// <summary>
    /// The cursors the editor asks its canvas to show.
    /// </summary>
    public enum CursorType
    {
        Default,
        Movable,
        Moving,
        Sizing,
        SizeableTopLeft,
        SizeableTopRight,
        SizeableBottomLeft,
        SizeableBottomRight
    }

    /// <summary>
    /// Which part of the composition the editor works on.
    /// </summary>
    public enum QrLoCodeEditMode
    {
        Preview,
        EditCode,
        EditLogo
    }

    /// <summary>
    /// The editor's state: previewing, waiting on the code or logo, or moving or sizing it.
    /// </summary>
    public enum QrLoCodeEditorMode
    {
        Preview,
        EditingCode,
        EditingLogo,
        MovingCode,
        MovingLogo,
        SizingCode,
        SizingLogo
    }

    /// <summary>
    /// The edits the editor allows.
    /// </summary>
    [Flags]
    public enum QrLoCodeEditTypes
    {
        None = 0,
        Moving = 1,
        Sizing = 2
    }

    public enum RectCornerID
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }

    public enum CartesianCoordinate
    {
        X,
        Y
    }
}
