/*
 * Lets the user move or resize either the code or the logo of a QrLoCode by dragging on an
 * IQrLoCodeMouseEditable surface. Setting EditMode picks the target, hooks or unhooks the mouse
 * handlers and redraws. Mouse down snapshots the target rectangle into the Initial* properties and
 * switches EditorMode into a moving or sizing state. Mouse move computes a candidate rectangle
 * from that snapshot and the mouse delta, and draws it as a hatched outline over a copy of
 * BackImage. Mouse up writes the result to QrLoCode and returns to the editing state, and redraws
 * of BackImage can be deferred with a nested hold count.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Melmeto.QRCode.Windows.Arty.QrLoCoding
{
    public sealed class QrLoCodeMouseEditor
    {
        /// <summary>
        /// Largest taxicab distance, in pixels, from a corner of the target rectangle at which a
        /// hover or press counts as grabbing that corner for resizing.
        /// </summary>
        const int ResizeRegionRadius = 6;

        /// <summary>
        /// Set when UpdateBackImage is called while held, so the outermost ReleaseBackUpdating
        /// knows to redraw once.
        /// </summary>
        bool _backUpdateHeld;
        QrLoCodeEditMode _editMode;
        /// <summary>
        /// Nesting depth of HoldBackUpdating calls; UpdateBackImage renders only while this is
        /// zero.
        /// </summary>
        int _holdBackUpdating;

        #region Private Methods

        #region Mouse Up SubRoutines

        /// <summary>
        /// Computes the resized rectangle for the current drag, keeping the aspect ratio and
        /// SizingFixedCorner in place. Each axis delta is signed so that dragging away from the
        /// fixed corner grows the box. Each size is capped by the room between the fixed edge and
        /// the canvas edge, and the smaller of the two scale ratios is applied to both sides.
        /// Returns false when sizing is off or the mouse has crossed the fixed corner.
        /// </summary>
        bool CalculateSizingRect(Point mouseLocation, ref Rectangle newBackBoundRect)
        {
            if (!AllowSizing)
            {
                return false;
            }
            var initialSize = EditMode == QrLoCodeEditMode.EditCode ? InitialCodeSize : InitialLogoSize;

            var initialLocation = EditMode == QrLoCodeEditMode.EditCode ? InitialCodeLocation : InitialLogoLocation;

            if (!CanSizeToHere(mouseLocation, initialLocation, initialSize))
            {
                return false;
            }
            // As the tests below show, anchorTopLeft means the left edge stays put and
            // anchorBottomLeft means the top edge stays put.
            var anchorTopLeft = false;
            var anchorBottomLeft = false;

            var left = initialLocation.X;
            var right = left + initialSize.Width;
            var top = initialLocation.Y;
            var bottom = top + initialSize.Height;
            if ((SizingFixedCorner == RectCornerID.BottomLeft) || (SizingFixedCorner == RectCornerID.TopLeft))
            {
                anchorTopLeft = true;
            }

            if ((SizingFixedCorner == RectCornerID.TopLeft) || (SizingFixedCorner == RectCornerID.TopRight))
            {
                anchorBottomLeft = true;
            }

            // The canvas extent is the larger of the back image and the surface's visible area, so
            // the box may grow into visible space not yet covered by the back image.
            var canvasWidth = System.Math.Max(BackImageWidth, QrLoCodeMouseEditable.MaxVisibleCanvasSize.Width);
            var canvasHeight = System.Math.Max(BackImageHeight, QrLoCodeMouseEditable.MaxVisibleCanvasSize.Height);
            // With the left edge fixed, the width can reach the canvas's right side; with the
            // right edge fixed, it can grow leftward only to x = 0, so at most 'right'. Height
            // follows the same rule.
            var fixedWidth = anchorTopLeft ? canvasWidth - left : right;
            var fixedHeight = anchorBottomLeft ? canvasHeight - top : bottom;

            // Deltas are measured from MouseDownPosition, which holds the grabbed corner. When the
            // fixed corner is on the right (or bottom), moving left (or up) enlarges the box,
            // hence the negation.
            int xDeltaFromMouseDown = MousePositionDelta(mouseLocation, CartesianCoordinate.X);
            if ((SizingFixedCorner == RectCornerID.BottomRight) || (SizingFixedCorner == RectCornerID.TopRight))
            {
                xDeltaFromMouseDown = 0 - xDeltaFromMouseDown;
            }
            int yDeltaFromMouseDown = MousePositionDelta(mouseLocation, CartesianCoordinate.Y);
            if ((SizingFixedCorner == RectCornerID.BottomRight) || (SizingFixedCorner == RectCornerID.BottomLeft))
            {
                yDeltaFromMouseDown = 0 - yDeltaFromMouseDown;
            }

            var adjustedWidth = System.Math.Min(fixedWidth, initialSize.Width + xDeltaFromMouseDown);
            var adjustedHeight = System.Math.Min(fixedHeight, initialSize.Height + yDeltaFromMouseDown);
            var adjustedWidthRatio = adjustedWidth / (double) initialSize.Width;
            var adjustedHeightRatio = adjustedHeight/(double) initialSize.Height;

            // Example: 100x50 at (10,10), TopLeft fixed, corner grabbed at (110,60), mouse at
            // (130,90): deltas 20 and 30 give 120 and 80, ratios 1.2 and 1.6, so 1.2 is used and
            // the result is 120x60.
            var adjustedRatio = System.Math.Min(adjustedWidthRatio, adjustedHeightRatio);

            if (CanSizeToHere(mouseLocation, initialLocation, initialSize))
            {
                var x = initialLocation.X;
                var y = initialLocation.Y;
                var w = (int) (initialSize.Width*adjustedRatio);
                var h = (int) (initialSize.Height*adjustedRatio);
                // When the left edge is not fixed, x shifts so that the right edge stays put; e.g.
                // with BottomRight fixed, shrinking a 100-wide box at x = 10 to 80 moves x to 30.
                // The same applies to y and the bottom edge.
                if (!((SizingFixedCorner == RectCornerID.TopLeft) || (SizingFixedCorner == RectCornerID.BottomLeft)))
                {
                    x += initialSize.Width - w;
                }
                if (!((SizingFixedCorner == RectCornerID.TopLeft) || (SizingFixedCorner == RectCornerID.TopRight)))
                {
                    y += initialSize.Height - h;
                }
                QrLoCodeMouseEditable.CanvasCursor = CursorType.Sizing;
                newBackBoundRect = new Rectangle(x, y, w, h);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Grows BackImage to at least Right by Bottom, padding with white, when the preview
        /// rectangle reaches its last pixel column or row or beyond, so the outline is not clipped.
        /// The old image is copied to the origin, disposed and replaced by a clone, because b is
        /// disposed when its using block ends.
        /// </summary>
        void EnsureSufficientCanvasIsVisible(Rectangle newBackBoundRect)
        {
            if ((newBackBoundRect.Right < BackImage.Width - 1) && (newBackBoundRect.Bottom < BackImage.Height - 1))
            {
                return;
            }
            using (var b = new Bitmap(System.Math.Max(newBackBoundRect.Right, BackImage.Width), System.Math.Max(newBackBoundRect.Bottom, BackImage.Height)))
            {
                using (var g = Graphics.FromImage(b))
                {
                    g.Clear(Color.White);
                    g.DrawImage(BackImage, 0, 0);
                    BackImage.Dispose();
                    BackImage = (Bitmap) b.Clone();
                }
            }
        }

        #endregion

        #region MouseEvent SupportForDelegates

        /// <summary>
        /// Mouse-move handler: in an editing state it only updates the cursor. During a move or
        /// size drag it computes the candidate rectangle and draws it as a preview, and it skips
        /// the draw when the calculation rejects the position. Nothing is written to QrLoCode here.
        /// </summary>
        void MouseMove(Point mouseLocation)
        {
            var changedRect = default(Rectangle);
            switch (EditorMode)
            {
                case QrLoCodeEditorMode.EditingCode:
                case QrLoCodeEditorMode.EditingLogo:
                    UpdateCursor(mouseLocation);
                    return;

                case QrLoCodeEditorMode.MovingCode:
                case QrLoCodeEditorMode.MovingLogo:
                    if (!CalculateMovingRect(mouseLocation, ref changedRect))
                    {
                        return;
                    }
                    break;
                case QrLoCodeEditorMode.SizingCode:
                case QrLoCodeEditorMode.SizingLogo:
                    if (!CalculateSizingRect(mouseLocation, ref changedRect))
                    {
                        return;
                    }
                    break;
            }
            UpdateBackBoundRect(changedRect);
        }

        /// <summary>
        /// Chooses the hover cursor from the snapshot rectangle. Corners are tested top-left,
        /// bottom-left, top-right, then bottom-right, and the first within ResizeRegionRadius wins
        /// when sizing is allowed. Otherwise a point inside the rectangle shows the movable cursor
        /// when moving is allowed; Rectangle.Contains excludes the right and bottom edges.
        /// </summary>
        void UpdateCursor(Point mouseLocation)
        {
            var initialLocation = EditMode == QrLoCodeEditMode.EditCode ? InitialCodeLocation : InitialLogoLocation;
            var initialSize = EditMode == QrLoCodeEditMode.EditCode ? InitialCodeSize : InitialLogoSize;
            var left = initialLocation.X;
            var right = left + initialSize.Width;
            var top = initialLocation.Y;
            var bottom = top + initialSize.Height;

            if ((EuclideanGridDistance(new PointF(mouseLocation.X, mouseLocation.Y), new PointF(left, top)) <=
                 ResizeRegionRadius)
                && AllowSizing)
            {
                QrLoCodeMouseEditable.CanvasCursor = CursorType.SizeableTopLeft;
            }
            else if ((EuclideanGridDistance(new PointF(mouseLocation.X, mouseLocation.Y), new PointF(left, bottom)) <=
                      ResizeRegionRadius) && AllowSizing)
            {
                QrLoCodeMouseEditable.CanvasCursor = CursorType.SizeableBottomLeft;
            }

            else if ((EuclideanGridDistance(new PointF(mouseLocation.X, mouseLocation.Y), new PointF(right, top)) <=
                      ResizeRegionRadius) && AllowSizing)
            {
                QrLoCodeMouseEditable.CanvasCursor = CursorType.SizeableTopRight;
            }

            else if ((EuclideanGridDistance(new PointF(mouseLocation.X, mouseLocation.Y), new PointF(right, bottom)) <=
                      ResizeRegionRadius) && AllowSizing)
            {
                QrLoCodeMouseEditable.CanvasCursor = CursorType.SizeableBottomRight;
            }
            else if (new Rectangle(initialLocation, initialSize).Contains(mouseLocation.X, mouseLocation.Y)
                     && AllowMoving)
            {
                QrLoCodeMouseEditable.CanvasCursor = CursorType.Movable;
            }
            else
            {
                QrLoCodeMouseEditable.CanvasCursor = CursorType.Default;
            }
        }

        /// <summary>
        /// Commits a move by writing the computed location to the code or the logo, then
        /// RefreshState returns to the editing state and redraws. The work is bracketed by the
        /// surface's HoldUpdating and ReleaseUpdating, and the return value says whether a location
        /// was written.
        /// </summary>
        bool ExecuteMove(Point mouseLocation)
        {
            var applied = false;
            QrLoCodeMouseEditable.HoldUpdating();
            var backRect = default(Rectangle);

            if (CalculateMovingRect(mouseLocation, ref backRect))
            {
                var x = backRect.Left;
                var y = backRect.Top;
                if (EditMode == QrLoCodeEditMode.EditCode)
                {
                    QrLoCode.CodeLocation = new Point(x, y);
                }
                else
                {
                    QrLoCode.LogoLocation = new Point(x, y);
                }
                applied = true;
            }
            RefreshState(mouseLocation);
            QrLoCodeMouseEditable.ReleaseUpdating();

            return applied;
        }

        /// <summary>
        /// Commits a resize by writing the new location and only the new width, through
        /// SizeCodeWidthTo or SizeLogoWidthTo; no height is written here. It then refreshes state
        /// like ExecuteMove.
        /// </summary>
        bool ExecuteSize(Point mouseLocation)
        {
            var applied = false;
            QrLoCodeMouseEditable.HoldUpdating();
            var backRect = default(Rectangle);

            if (CalculateSizingRect(mouseLocation, ref backRect))
            {
                if (EditMode == QrLoCodeEditMode.EditCode)
                {
                    QrLoCode.CodeLocation = new Point(backRect.X, backRect.Y);
                    QrLoCode.SizeCodeWidthTo = backRect.Width;
                }

                else if (EditMode == QrLoCodeEditMode.EditLogo)
                {
                    QrLoCode.LogoLocation = new Point(backRect.X, backRect.Y);
                    QrLoCode.SizeLogoWidthTo = backRect.Width;
                }
                applied = true;
            }
            using (QrLoCode.CreateCodeImage())
            {
            }
            RefreshState(mouseLocation);
            QrLoCodeMouseEditable.ReleaseUpdating();

            return applied;
        }

        /// <summary>
        /// Mouse-up handler: it commits a move or size only if that edit type is still allowed, and
        /// a release in any other state changes nothing.
        /// </summary>
        void MouseUp(Point mouseLocation)
        {
            switch (EditorMode)
            {
                case QrLoCodeEditorMode.MovingCode:
                case QrLoCodeEditorMode.MovingLogo:
                    if (AllowMoving)
                        ExecuteMove(mouseLocation);
                    break;
                case QrLoCodeEditorMode.SizingCode:
                case QrLoCodeEditorMode.SizingLogo:
                    if (AllowSizing)
                        ExecuteSize(mouseLocation);
                    break;
            }
        }

        /// <summary>
        /// Ends a drag. EditorMode is reset first so that the closing MouseMove takes the cursor
        /// branch instead of drawing a preview. The rectangles are recaptured before
        /// UpdateBackImage so that the highlight and the next drag start from the committed
        /// position.
        /// </summary>
        void RefreshState(Point mouseLocation)
        {
            EditorMode = EditMode == QrLoCodeEditMode.EditCode
                             ? QrLoCodeEditorMode.EditingCode
                             : QrLoCodeEditorMode.EditingLogo;
            CaptureRects();
            UpdateBackImage();
            MouseMove(mouseLocation);
        }

        /// <summary>
        /// Mouse-down handler: in an editing state, a press that starts no move or size returns
        /// early. Otherwise, and in every other state, the current rectangles are snapshotted so
        /// the drag is measured from them.
        /// </summary>
        void MouseDown(Point mouseLocation)
        {
            switch (EditorMode)
            {
                case QrLoCodeEditorMode.EditingCode:
                    if (!UpdateCursorAndEditMode(mouseLocation))
                    {
                        return;
                    }
                    break;
                case QrLoCodeEditorMode.EditingLogo:
                    if (!UpdateCursorAndEditMode(mouseLocation))
                    {
                        return;
                    }
                    break;
            }
            CaptureRects();
        }

        /// <summary>
        /// Decides what a press starts, using the live QrLoCode rectangle. A press near a corner
        /// starts sizing with the opposite corner fixed, and records the exact corner point as
        /// MouseDownPosition so the dragged corner then tracks the mouse. A press inside the
        /// rectangle starts moving and records the press point. Returns true only when a drag
        /// begins.
        /// </summary>
        bool UpdateCursorAndEditMode(Point mouseLocation)
        {
            var updatedState = false;
            var activeSize = EditMode == QrLoCodeEditMode.EditCode ? QrLoCode.CodeSize : QrLoCode.LogoSize;
            var activeLocation = EditMode == QrLoCodeEditMode.EditCode ? QrLoCode.CodeLocation : QrLoCode.LogoLocation;
            var left = activeLocation.X;
            var right = left + activeSize.Width;
            var top = activeLocation.Y;
            var bottom = top + activeSize.Height;
            var resizing = false;

            // Corners are tested in the same order as in UpdateCursor, so on a tiny rectangle the
            // earlier corner wins.
            if (AllowSizing &&
                EuclideanGridDistance(new PointF(mouseLocation.X, mouseLocation.Y), new PointF(left, top)) <=
                ResizeRegionRadius)
            {
                MouseDownPosition = new Point(left, top);
                resizing = true;
                SizingFixedCorner = RectCornerID.BottomRight;
            }
            else if (AllowSizing &&
                     EuclideanGridDistance(new PointF(mouseLocation.X, mouseLocation.Y), new PointF(left, bottom)) <=
                     ResizeRegionRadius)
            {
                MouseDownPosition = new Point(left, bottom);
                resizing = true;
                SizingFixedCorner = RectCornerID.TopRight;
            }

            else if (AllowSizing &&
                     EuclideanGridDistance(new PointF(mouseLocation.X, mouseLocation.Y), new PointF(right, top)) <=
                     ResizeRegionRadius)
            {
                MouseDownPosition = new Point(right, top);
                resizing = true;
                SizingFixedCorner = RectCornerID.BottomLeft;
            }

            else if (AllowSizing &&
                     EuclideanGridDistance(new PointF(mouseLocation.X, mouseLocation.Y), new PointF(right, bottom)) <=
                     ResizeRegionRadius)
            {
                MouseDownPosition = new Point(right, bottom);
                resizing = true;
                SizingFixedCorner = RectCornerID.TopLeft;
            }

            else if (AllowMoving)
            {
                // Reached only when no corner was hit, so while sizing is allowed a press near a
                // corner never starts a move.
                if (new Rectangle(activeLocation, activeSize).Contains(mouseLocation.X, mouseLocation.Y))
                {
                    EditorMode = EditMode == QrLoCodeEditMode.EditCode
                                     ? QrLoCodeEditorMode.MovingCode
                                     : QrLoCodeEditorMode.MovingLogo;
                    QrLoCodeMouseEditable.CanvasCursor = CursorType.Moving;
                    updatedState = true;
                    MouseDownPosition = mouseLocation;
                }
            }

            if (resizing)
            {
                EditorMode = EditMode == QrLoCodeEditMode.EditCode
                                 ? QrLoCodeEditorMode.SizingCode
                                 : QrLoCodeEditorMode.SizingLogo;
                QrLoCodeMouseEditable.CanvasCursor = CursorType.Sizing;
                updatedState = true;
            }

            return updatedState;
        }

        #endregion

        #endregion

        /// <summary>
        /// Subscribes to QrLoCode.ImageNeedsUpdate so that changes made elsewhere redraw the back
        /// image. It starts with 1x1 bitmaps so the size properties and later Dispose calls have an
        /// image to work on. Mouse handlers are attached only once EditMode is set to EditLogo or
        /// EditCode.
        /// </summary>
        public QrLoCodeMouseEditor(QrLoCode qrLoCode, IQrLoCodeMouseEditable mouseEditable)
        {
            QrLoCode = qrLoCode;
            QrLoCodeMouseEditable = mouseEditable;
            QrLoCode.ImageNeedsUpdate += UpdateBackImage;
            BackImage = new Bitmap(1, 1);

            if (mouseEditable.Image == null)
            {
                mouseEditable.Image = new Bitmap(1, 1);
            }
        }

        public int BackImageHeight
        {
            get { return BackImage.Height; }
        }

        public int BackImageWidth
        {
            get { return BackImage.Width; }
        }

        /// <summary>
        /// The setter snapshots the rectangles, hooks the mouse handlers for EditLogo or EditCode
        /// or unhooks them for Preview, puts EditorMode in the matching idle state, and redraws.
        /// Any other value changes only the stored mode, the snapshot and the image.
        /// </summary>
        public QrLoCodeEditMode EditMode
        {
            get { return _editMode; }
            set
            {
                _editMode = value;
                CaptureRects();
                switch (_editMode)
                {
                    case QrLoCodeEditMode.Preview:
                        QrLoCodeMouseEditable.MouseUnhook();
                        EditorMode = QrLoCodeEditorMode.Preview;
                        break;

                    case QrLoCodeEditMode.EditLogo:
                        QrLoCodeMouseEditable.MouseHookup(MouseMove, MouseDown, MouseUp);
                        EditorMode = QrLoCodeEditorMode.EditingLogo;
                        break;

                    case QrLoCodeEditMode.EditCode:
                        QrLoCodeMouseEditable.MouseHookup(MouseMove, MouseDown, MouseUp);
                        EditorMode = QrLoCodeEditorMode.EditingCode;
                        break;

                    default:
                        break;
                }
                UpdateBackImage();
            }
        }

        /// <summary>
        /// Flag set read by AllowMoving and AllowSizing; each bit is tested on its own, so both
        /// edit types can be enabled together.
        /// </summary>
        public QrLoCodeEditTypes EditTypesAllowed { private get; set; }

        public QrLoCode QrLoCode { get; private set; }

        bool AllowMoving
        {
            get { return (EditTypesAllowed & QrLoCodeEditTypes.Moving) == QrLoCodeEditTypes.Moving; }
        }

        bool AllowSizing
        {
            get { return (EditTypesAllowed & QrLoCodeEditTypes.Sizing) == QrLoCodeEditTypes.Sizing; }
        }

        /// <summary>
        /// Last rendered code image with its highlight. Previews are drawn on clones, so this stays
        /// free of preview outlines between mouse moves.
        /// </summary>
        Image BackImage { get; set; }
        QrLoCodeEditorMode EditorMode { get; set; }
        /// <summary>
        /// The code and logo rectangles as CaptureRects last copied them; drag math, hover cursors
        /// and the highlight use these rather than the live QrLoCode values.
        /// </summary>
        Point InitialCodeLocation { get; set; }
        Size InitialCodeSize { get; set; }
        Point InitialLogoLocation { get; set; }
        Size InitialLogoSize { get; set; }
        /// <summary>
        /// Reference point for drag deltas: the press point for a move, the grabbed corner for a
        /// resize.
        /// </summary>
        Point MouseDownPosition { get; set; }
        IQrLoCodeMouseEditable QrLoCodeMouseEditable { get; set; }
        /// <summary>
        /// The corner of the target that stays in place during a resize, opposite the grabbed one.
        /// </summary>
        RectCornerID SizingFixedCorner { get; set; }

        /// <summary>
        /// Starts or nests a hold on back-image redraws, and the outermost hold clears any pending
        /// request. Example: Hold, Hold, UpdateBackImage (deferred), Release (depth 1, no redraw),
        /// Release (depth 0, one redraw).
        /// </summary>
        public void HoldBackUpdating()
        {
            _holdBackUpdating++;
            if (_holdBackUpdating == 1)
            {
                _backUpdateHeld = false;
            }
            return;
        }

        public void ReleaseBackUpdating()
        {
            // Clamped at zero, so an extra release cannot drive the count negative.
            _holdBackUpdating = (_holdBackUpdating == 0) ? 0 : _holdBackUpdating - 1;
            if ((_holdBackUpdating == 0) && (_backUpdateHeld))
            {
                UpdateBackImage();
                _backUpdateHeld = false;
            }
            return;
        }

        /// <summary>
        /// Recaptures after restoring, so the next drag and the hover cursor start from the
        /// restored location; no redraw happens here.
        /// </summary>
        public void RestoreCodeLocation()
        {
            QrLoCode.RestoreCodeLocation();
            CaptureRects();
        }

        public void SaveCodeLocation()
        {
            QrLoCode.SaveCodeLocation();
            return;
        }

        /// <summary>
        /// Renders the code, overlays the highlight for the current edit mode, and publishes the
        /// result as both BackImage and the surface image; while held, it only records the request.
        /// A null render clears the surface image. Each destination gets its own clone because
        /// qrBitmap is disposed when its using block ends.
        /// </summary>
        public void UpdateBackImage()
        {
            if (_holdBackUpdating > 0)
            {
                _backUpdateHeld = true;
                return;
            }
            using (var qrBitmap = QrLoCode.CreateCodeImage())
            {
                if (qrBitmap == null)
                {
                    if (QrLoCodeMouseEditable.Image != null)
                    {
                        QrLoCodeMouseEditable.Image.Dispose();
                        QrLoCodeMouseEditable.Image = null;
                    }
                    return;
                }
                using (var g = Graphics.FromImage(qrBitmap))
                {
                    // Uses the snapshot rectangle; any mode other than EditLogo highlights the
                    // code.
                    var activeSize = EditMode == QrLoCodeEditMode.EditLogo ? InitialLogoSize : InitialCodeSize;
                    var activePoint = EditMode == QrLoCodeEditMode.EditLogo ? InitialLogoLocation : InitialCodeLocation;
                    if (EditMode != QrLoCodeEditMode.Preview)
                    {
                        using (var highlightBrush = new HatchBrush(HatchStyle.SmallCheckerBoard, Color.Black,
                                                                   Color.White))
                        using (var highlightPen = new Pen(highlightBrush))
                        {
                            using (var grabHandleOutline = new Pen(Color.FromArgb(128, 128, 128, 128)))
                            {
                                // Width and height are reduced by one so the outline lands on the
                                // rectangle's last pixel column and row rather than one past them.
                                var drawRect = new Rectangle(activePoint.X, activePoint.Y, activeSize.Width - 1,
                                                             activeSize.Height - 1);
                                g.DrawRectangle(highlightPen, drawRect);
                                // Handles are skipped when the outline collapses, that is, for a
                                // target one pixel wide or tall.
                                if ((drawRect.Width != 0) && (drawRect.Height != 0))
                                {
                                    DrawGrabHandle(drawRect.Left, drawRect.Top, g, grabHandleOutline);
                                    DrawGrabHandle(drawRect.Right, drawRect.Top, g, grabHandleOutline);
                                    DrawGrabHandle(drawRect.Right, drawRect.Bottom, g, grabHandleOutline);
                                    DrawGrabHandle(drawRect.Left, drawRect.Bottom, g, grabHandleOutline);
                                }
                            }
                        }
                    }
                    if (BackImage != null)
                    {
                        BackImage.Dispose();
                    }
                    BackImage = (Bitmap) qrBitmap.Clone();
                    if (QrLoCodeMouseEditable.Image != null)
                    {
                        QrLoCodeMouseEditable.Image.Dispose();
                    }
                    QrLoCodeMouseEditable.Image = (Bitmap) BackImage.Clone();
                }
            }
        }

        /// <summary>
        /// Draws a 12x12 square centred on (x,y). Its half-width of 6 equals ResizeRegionRadius,
        /// but the taxicab hit test makes the grab area a diamond inside this square.
        /// </summary>
        private static void DrawGrabHandle(int x, int y, Graphics graphics, Pen greyPen)
        {
            var rectHandle = new Rectangle(x - 6, y - 6, 12, 12);
            graphics.DrawRectangle(greyPen, rectHandle);
        }

        /// <summary>
        /// Computes the moved rectangle as the snapshot location plus the mouse delta, clamped to
        /// the canvas extent. Example: 100x100 at (50,40), press at (60,60), mouse at (20,300),
        /// canvas 400x300: y = 280 is capped to 200, x = 10, giving (10,200,100,100).
        /// </summary>
        bool CalculateMovingRect(Point mouseLocation, ref Rectangle newMoveToRect)
        {
            if (!AllowMoving)
            {
                return false;
            }
            var initialSize = EditMode == QrLoCodeEditMode.EditCode ? InitialCodeSize : InitialLogoSize;

            var initialLocation = EditMode == QrLoCodeEditMode.EditCode ? InitialCodeLocation : InitialLogoLocation;
            var y = System.Math.Max(0, initialLocation.Y + MousePositionDelta(mouseLocation, CartesianCoordinate.Y));
            var x = System.Math.Max(0, initialLocation.X + MousePositionDelta(mouseLocation, CartesianCoordinate.X));

            x = System.Math.Min(x,
                                System.Math.Max(QrLoCodeMouseEditable.MaxVisibleCanvasSize.Width, BackImageWidth) -
                                initialSize.Width);
            y = System.Math.Min(y,
                                System.Math.Max(QrLoCodeMouseEditable.MaxVisibleCanvasSize.Height, BackImageHeight) -
                                initialSize.Height);

            newMoveToRect = new Rectangle(x, y, initialSize.Width, initialSize.Height);

            return true;
        }

        /// <summary>
        /// Rejects mouse positions past the fixed corner so the rectangle cannot flip. For example,
        /// with TopLeft fixed the mouse must stay at or right of, and at or below, the snapshot's
        /// top-left point.
        /// </summary>
        bool CanSizeToHere(Point mouseLocation, Point initialLocation, Size initialSize)
        {
            if (SizingFixedCorner == RectCornerID.TopLeft)
            {
                if (mouseLocation.X < initialLocation.X || mouseLocation.Y < initialLocation.Y)
                {
                    return false;
                }
            }

            if (SizingFixedCorner == RectCornerID.BottomLeft)
            {
                if (mouseLocation.X < initialLocation.X || mouseLocation.Y > initialLocation.Y + initialSize.Height)
                {
                    return false;
                }
            }

            if (SizingFixedCorner == RectCornerID.TopRight)
            {
                if (mouseLocation.X > initialLocation.X + initialSize.Width || mouseLocation.Y < initialLocation.Y)
                {
                    return false;
                }
            }

            if (SizingFixedCorner == RectCornerID.BottomRight)
            {
                if (mouseLocation.X > initialLocation.X + initialSize.Width ||
                    mouseLocation.Y > initialLocation.Y + initialSize.Height)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Copies the live sizes and locations from QrLoCode; it must run before a drag so that
        /// deltas are measured from the current rectangle.
        /// </summary>
        void CaptureRects()
        {
            InitialLogoSize = QrLoCode.LogoSize;
            InitialCodeSize = QrLoCode.CodeSize;
            InitialLogoLocation = QrLoCode.LogoLocation;
            InitialCodeLocation = QrLoCode.CodeLocation;
        }

        /// <summary>
        /// Returns the taxicab distance, the sum of the absolute axis differences, not the
        /// straight-line one; e.g. (3,4) from the origin gives 7.
        /// </summary>
        double EuclideanGridDistance(PointF pointOne, PointF pointTwo)
        {
            return System.Math.Abs(pointOne.X - pointTwo.X) + System.Math.Abs(pointOne.Y - pointTwo.Y);
        }

        /// <summary>
        /// Signed offset from MouseDownPosition on one axis, positive to the right or downward.
        /// </summary>
        int MousePositionDelta(Point currentMousePosition, CartesianCoordinate coord)
        {
            int p1 = coord == CartesianCoordinate.X ? currentMousePosition.X : currentMousePosition.Y;
            int p2 = coord == CartesianCoordinate.X ? MouseDownPosition.X : MouseDownPosition.Y;
            return p1 - p2;
        }

        /// <summary>
        /// Shows a drag preview by growing the back image if needed and drawing a large-checker
        /// outline on a clone of BackImage. That clone replaces the surface image, leaving
        /// BackImage unchanged so earlier previews don't pile up.
        /// </summary>
        void UpdateBackBoundRect(Rectangle newBackBoundRect)
        {
            EnsureSufficientCanvasIsVisible(newBackBoundRect);
            using (var backGraphicsBitmap = (Bitmap) BackImage.Clone())
            {
                using (var g = Graphics.FromImage(backGraphicsBitmap))
                {
                    using (var highlightBrush = new HatchBrush(HatchStyle.LargeCheckerBoard, Color.Black,
                                                               Color.White))
                    using (var highlightPen = new Pen(highlightBrush))
                    {
                        g.DrawRectangle(highlightPen, newBackBoundRect.Left, newBackBoundRect.Top,
                                        newBackBoundRect.Width - 1, newBackBoundRect.Height - 1);
                        QrLoCodeMouseEditable.Image.Dispose();
                        QrLoCodeMouseEditable.Image = (Bitmap) backGraphicsBitmap.Clone();
                    }
                }
            }
        }

        /// <summary>
        /// Event-handler form used by the ImageNeedsUpdate subscription.
        /// </summary>
        void UpdateBackImage(object sender, EventArgs eventArgs)
        {
            UpdateBackImage();
        }
    }
}
