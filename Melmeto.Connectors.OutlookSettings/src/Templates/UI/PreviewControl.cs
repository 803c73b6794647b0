/*
 * Renders a SignatureTemplate's HTML preview into a bitmap and paints it as a control whose height
 * follows the image's aspect ratio. Assigning Template renders the HTML in an off-screen
 * HtmlEditor and stores the captured bitmap through PreviewImage, which disposes the previous
 * bitmap, recomputes Height and repaints. OnResize reruns the height calculation, and the resizing
 * flag keeps the control's own Height change from recursing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Common.UI.HtmlEditor;
using Melmeto.Data.Converters;
using Melmeto.Data.Templates.Specialized;

namespace Melmeto.Connectors.OutlookSettings.Templates.UI
{
	public class PreviewControl : Control
	{
		#region Fields

		private SignatureTemplate _template;
		private Bitmap previewImage;
		/// <summary>
		/// True only while AutoSizeControl is setting Height, so OnResize can skip the nested call.
		/// </summary>
		private bool resizing;

		#endregion

		#region Public Properties

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SignatureTemplate Template
		{
			get { return _template; }
			set
			{
				_template = value;
				GeneratePreview();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		private Bitmap PreviewImage
		{
			get { return previewImage; }
			set
			{
				// The old bitmap is disposed only when a different instance replaces it, so
				// assigning the current image again leaves it intact.
				if (previewImage != null && previewImage != value)
					previewImage.Dispose();
				previewImage = value;
				AutoSizeControl();
				Invalidate();
			}
		}

		#endregion

		#region Public Methods

		public PreviewControl()
		{
			DoubleBuffered = true;
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
					 ControlStyles.ResizeRedraw, true);
			BackColor = SystemColors.Window;
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Application.DoEvents pumps messages until the editor reports IsReady, so other queued UI
		/// events can run before the bitmap is captured.
		/// </summary>
		private void GeneratePreview()
		{
			using (HtmlEditor htmlEditor = new HtmlEditor())
			using (WaitCursor waitCursor = new WaitCursor())
			{
				htmlEditor.DesignModeEnabled = false;
				using (HtmlTextWriter htmlTextWriter = Template.Designer.HtmlPreview)
				{
					htmlEditor.LoadHtml(htmlTextWriter.ToString());
					htmlEditor.AdjustToOptimumSize();
					htmlEditor.SetBodyForIcon();
					while (!htmlEditor.IsReady)
					{
						Application.DoEvents();
					}
					PreviewImage = htmlEditor.GetBodyBitmap2();
				}
			}
		}

		private void AutoSizeControl()
		{
			if (PreviewImage == null || PreviewImage.Width == 0 || PreviewImage.Height == 0|| Width == 0)
				return;

			// Keeps the width and scales the height by the same factor: a 600x300 image in a
			// 300-pixel-wide control gives ratio 2.0 and Height 150.
			double ratio = (double) PreviewImage.Width/Width;
			resizing = true;
			Height = (int) Math.Ceiling(PreviewImage.Height/ratio);
			resizing = false;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
			e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

			e.Graphics.FillRectangle(SystemBrushes.Window, e.ClipRectangle);

			if (PreviewImage != null)
			{
				Rectangle rec;

				// Ensure that the image is contained within control and doesn't overlap its edges.
				rec = new Rectangle(ClientRectangle.Location, PreviewImage.Size);
				// An image larger than the client area in either direction is stretched or
				// squeezed into the whole client rectangle, so 800x200 in 400x100 is drawn at
				// 400x100.
				if (rec.Width > ClientRectangle.Width || rec.Height > ClientRectangle.Height)
				{
					rec = ClientRectangle;
				}
				e.Graphics.DrawImage(PreviewImage, rec);
			}
		}

		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				// This message is marked handled and never reaches the base handler.
				case 0x0014:
					m.Msg = 0x0000;
					return;	// handled
			}
			base.WndProc(ref m);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (resizing)
				return;

			AutoSizeControl();
		}

		#endregion
	}
}
