/*
 * Supplies property-grid editing for Color values: a swatch painted in the grid cell and a
 * drop-down colour palette. EditValue stores the incoming colour in a field, opens a DotNetBar
 * ColorPickerPanel through the editor service, and blocks until the drop-down closes. The panel's
 * change handler writes the picked colour into that same field and closes the drop-down, so
 * EditValue then returns the new colour. When the panel asks for a custom colour, ColorPickerForm
 * is shown instead of the standard dialog.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using DevComponents.DotNetBar;
using Melmeto.Common.UI.Resources;

namespace Melmeto.Common.UI.TypeEditors
{
    public class UITypeEditorColor : UITypeEditor
    {
        /// <summary>
        /// Editor service from the latest EditValue call; the change handler needs it to close the
        /// drop-down and ignores changes while it is null.
        /// </summary>
        private IWindowsFormsEditorService service;
        /// <summary>
        /// Result shared by EditValue and the change handler. It starts as the incoming value and
        /// is overwritten only when the user picks a colour, so a drop-down closed without a pick
        /// returns the original colour.
        /// </summary>
        private Color colorVal;

        #region ColorPickerPanel Events

        /// <summary>
        /// Overrides standard default windows color dialog.
        /// </summary>
        void ColorControl_ShowExternalColorDialog(object sender, ExternalColorDialogEventArgs e)
        {
            using (Melmeto.Common.UI.Toolbar.ColorPickerForm pickerDialog = new Melmeto.Common.UI.Toolbar.ColorPickerForm())
            {
                e.SelectedColor = pickerDialog.SelectNewColor(e.CurrentColor);
                // Handled is true only when the dialog returned a non-empty colour.
                e.Handled = !e.SelectedColor.IsEmpty;
            }
        }

        /// <summary>
        /// Handles ColorChanged event for the Office 2007 color picker control.
        /// </summary>
        void ColorControl_SelectedColorChanged(object sender, EventArgs e)
        {
            if (service != null)
            {
                // The colour is stored before CloseDropDown because closing lets the blocked
                // DropDownControl call in EditValue return colorVal.
                colorVal = (sender as ColorPickerPanel).SelectedColor;
                service.CloseDropDown();
            }
        }

        #endregion ColorPickerPanel Events

        /// <summary>
        /// Gets whether or not the GetPaintValueSupported is supported.
        /// </summary>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            ISelectionService selectionService = context.GetService(typeof(ISelectionService)) as ISelectionService;

            // A swatch is painted only for a single selection; with several components selected,
            // the cell shows no swatch.
            if ((selectionService != null) && (selectionService.GetSelectedComponents().Count > 1))
                return false;

            return true;
        }

        /// <summary>
        /// Overrides default color box.
        /// </summary>
        public override void PaintValue(PaintValueEventArgs e)
        {
            Rectangle drawingBounds = e.Bounds;

            try
            {
                // A null value leaves the cell unpainted.
                if (e.Value == null)
                    return;

                // The cast throws when Value is not a Color, which sends painting to the catch
                // block and its palette icon.
                var colorValue = (Color)e.Value;

                // Color.Empty is drawn as a window-coloured box with two diagonals inset by one
                // pixel, forming a cross that marks no colour.
                if (colorValue.Equals(Color.Empty))
                {
                    e.Graphics.FillRectangle(SystemBrushes.Window, drawingBounds);
                    var pen = new Pen(Color.FromArgb(255, 195, 116));
                    e.Graphics.DrawLine(pen, drawingBounds.Left + 1, drawingBounds.Top + 1, drawingBounds.Right - 2, drawingBounds.Bottom - 2);
                    e.Graphics.DrawLine(pen, drawingBounds.Right - 2, drawingBounds.Top + 1, drawingBounds.Left + 1, drawingBounds.Bottom - 2);
                    pen.Dispose();
                }
                else
                {
                    var brush = new SolidBrush(colorValue);
                    e.Graphics.FillRectangle(brush, drawingBounds);
                    brush.Dispose();
                }
            }
            catch
            {
                // The icon is drawn at the Graphics origin, not at e.Bounds.
                e.Graphics.DrawIcon(Resources.Icons.ColorsPalette, 0, 0);
            }
        }

        /// <summary>
        /// Handles edit value.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object val)
        {
            // Without a context instance or a provider, no drop-down is shown and the colour
            // already in the field is returned.
            if ((context != null) && (context.Instance != null) && (provider != null))
            {
                // Any incoming value that is not a Color starts the editor at Color.Empty.
                colorVal = val is Color ? (Color)val : Color.Empty;

                service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                if (service != null)
                {
                    ColorPickerPanel ColorControl = new ColorPickerPanel();
                    ColorControl.BackgroundStyle.Border = eStyleBorderType.None;
                    ColorControl.SelectedColor = colorVal;
                    ColorControl.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
                    ColorControl.SelectedColorChanged += new EventHandler(ColorControl_SelectedColorChanged);
                    ColorControl.ShowExternalColorDialog += new System.EventHandler<DevComponents.DotNetBar.ExternalColorDialogEventArgs>(ColorControl_ShowExternalColorDialog);
                    ColorControl.SelectedColor = colorVal;
                    ColorControl.SetupRecentColors();

                    // DropDownControl blocks until CloseDropDown is called or the user dismisses
                    // the drop-down.
                    service.DropDownControl(ColorControl);
                }
            }

            return this.colorVal;
        }

        /// <summary>
        /// Gets the edit style to use, must be DropDownControl.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if ((context != null) && (context.Instance != null))
            {
                return UITypeEditorEditStyle.DropDown;
            }

            // Without an instance, the base style is used; for UITypeEditor that is None, so the
            // grid shows no edit button.
            return base.GetEditStyle(context);
        }
    }
}
