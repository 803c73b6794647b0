/*
 * Draws a menu separator as a fixed-height shaded band, with a bold caption above a line along its
 * bottom edge, used as section headings in the color drop-down. The caption, its margin, its font
 * and AutoSize are stored by this item, and each setter invalidates it so the next OnPaint uses
 * the new value.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;


namespace Melmeto.Common.UI.Toolbar {
	/// <summary>
	/// A tool strip separator designed to render a shaded header with its text above a line along the bottom edge.
	/// </summary>
	[ToolboxItem(false)]
	public class ToolStripHeaderSeparator : ToolStripSeparator {

		#region Fields and Properties

		/// <summary>
		/// Text and Font are kept in these fields rather than in the base item, and OnPaint reads
		/// only these values.
		/// </summary>
		string m_Text = string.Empty;		// Backing for Text
		Padding m_TextMargin;				// Backing for TextMargin
		Font m_Font;						// Backing for Font

		// Include in the designer
		[
		Browsable(true),
		EditorBrowsable(EditorBrowsableState.Always),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Localizable(true)
		]
		public override string Text {
			get { return m_Text; }
			set {
				m_Text = value;
				Refresh();
			}
		}

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public new bool AutoSize {
			get { return base.AutoSize; }
			set {
				base.AutoSize = value;
				Refresh();
			}
		}

		public Padding TextMargin {
			get { return m_TextMargin; }
			set {
				m_TextMargin = value;
				Refresh();
			}
		}

		// Include in the designer
		[
		Browsable(true),
		EditorBrowsable(EditorBrowsableState.Always),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
		]
		public override Font Font {
			get { return m_Font; }
			set {
				m_Font = value;
				Refresh();
			}
		}
		#endregion // Fields and Properties

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="ToolStripHeaderSeparator"/> class.
		/// </summary>
		public ToolStripHeaderSeparator() {
			// Apply defaults
			TextMargin = new Padding(10, Margin.Top, Margin.Right, Margin.Bottom);
			// AutoSize is off so the Size set next stays in force.
			AutoSize = false;

			Size = new Size(Size.Width, 19);
			Font = new Font(SystemFonts.MenuFont, FontStyle.Bold);
			ForeColor = SystemColors.MenuText;
			// A disabled item does not raise Click, so the headers cannot be picked as menu
			// entries.
			Enabled = false;
		}
		#endregion // Constructor

		#region OnPaint
		/// <summary>
		/// Overriden to paint the item
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e) {
			// The band fills one pixel short of the width and height, and the line runs along the
			// last row. The caption is centered using integer half-height: for a 19-high item,
			// rect height 18 gives 9, so text measured 15 high is drawn at y 1.5. Any exception
			// during painting is swallowed, leaving the item undrawn instead of throwing.
			try {
				// Figure out thew area that will be rendered
				var rect = new Rectangle(0, 0, Width - 1, Height - 1);

				// Left->Right line at the botto
				var from = new Point(0, Height - 1);
				var to = new Point(Width - 2, Height - 1);

				// Backing brush and outline for the background rectangle
				using (Brush fill = new SolidBrush(Color.FromArgb(221, 231, 238)))
					e.Graphics.FillRectangle(fill, rect);

				// Render the outline
				using (Pen linePen = new Pen(Color.FromArgb(197, 197, 197)))
					e.Graphics.DrawLine(linePen, from, to);

				// Text
				var textSize = e.Graphics.MeasureString(Text, Font);
				var textPoint = new PointF(TextMargin.Left, rect.Height / 2 - textSize.Height / 2);

				// The helper created here is disposed right after DrawString, which limits its
				// effect to the caption.
				using (Brush textBrush = new SolidBrush(Color.FromArgb(21, 66, 139)))
				using (new Office2007Renderer.UseClearTypeGridFit(e.Graphics)) {
					e.Graphics.DrawString(Text, Font, textBrush, textPoint);
				}
			}
			catch {
				// Shhh!  We ignore errors (like passed-in Graphics's being disposed)
			}
		}
		#endregion // OnPaint

		#region Refresh
		/// <summary>
		/// Refreshes this instance.
		/// </summary>
		protected void Refresh() {
			Invalidate();
		}
		#endregion
	}
}
