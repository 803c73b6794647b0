/*
 * Draws a Button entirely by its own code in the Office 2007 look, with hover, press, focus and an
 * optional checked (toggle) appearance. Mouse events set or clear flags in State, and focus events
 * set Selected. Both setters call Invalidate, so every change ends in OnPaint. OnPaint first calls
 * PaintBackground, which passes the pressed, selected, enabled and checked flags to
 * Office2007Renderer. It then splits the client area into an image band and a text area from
 * TextImageRelation and ImageAlign, and draws the text last. When CheckOnClick is true, OnClick or
 * OnKeyDown flips Checked, and every assignment to Checked raises CheckedChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Melmeto.Common.UI
{
	/// <summary>
	/// PushButton with illusion of pressed and unpressed state that was adopted from Office 2007 applications.
	/// </summary>
	public class PushButton : Button
	{
		/// <summary>
		/// Holds flag values from ButtonState. It starts as Normal, but OnMouseLeave resets it to
		/// Default (0), and after that the shown code only ever adds Hot and Pressed.
		/// </summary>
		protected ButtonState m_State = ButtonState.Normal;
		private Padding m_ImageMargin = Padding.Empty;
		/// <summary>
		/// Focus highlight is kept apart from State, so moving the mouse away, which wipes State,
		/// does not drop the keyboard-focus look.
		/// </summary>
		private bool m_Selected;
		private bool m_Checked;
		private bool m_CheckOnClick;
		private Image m_CheckedImage;
		private bool m_DrawFocusRectangle = true;
		/// <summary>
		/// Only stored here; nothing in this class draws or shows it.
		/// </summary>
		private string m_ToolTipText = string.Empty;
		/// <summary>
		/// When false, entering the button does not set Selected and OnPaint skips the focus
		/// rectangle.
		/// </summary>
		private bool m_Selectable = true;

		/// <summary>
		/// Current state of the button
		/// </summary>
		protected ButtonState State
		{
			get { return m_State; }
			set
			{
				m_State = value;
				// Every state change repaints, so callers only need to change flags.
				Invalidate();
			}
		}

		/// <summary>
		///	Whether the button is being pressed
		/// </summary>
		protected bool isPressed
		{
			get
			{
				// Bit test rather than equality, because Pressed can be combined with Hot: 0x4 |
				// 0x8 = 0xC still reads as pressed.
				return ((State & ButtonState.Pressed) == ButtonState.Pressed);
			}
		}

		/// <summary>
		/// Whether the mouse is over the button or the button has keyboard focus
		/// </summary>
		protected bool isSelected
		{
			get
			{
				// Hover (the Hot flag) and keyboard focus both count, so the renderer draws the
				// same highlight for either.
				return ((State & ButtonState.Hot) == ButtonState.Hot || Selected);
			}
		}

		/// <summary>
		/// Whether the button has input focus
		/// </summary>
		protected bool Selected
		{
			get { return m_Selected; }
			set
			{
				m_Selected = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets checked status of button
		/// </summary>
		[Category("Behavior")]
		[Description("Gets or sets checked status of button")]
		[DefaultValue(false)]
		public bool Checked
		{
			get { return m_Checked; }
			set
			{
				// There is no comparison with the old value, so assigning the same value still
				// raises CheckedChanged.
				m_Checked = value;
				OnCheckedChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Event is fired every time the button is checked or unchecked.
		/// </summary>
		[Category("Action")]
		public event EventHandler CheckedChanged;

		/// <summary>
		/// Fires <see cref="CheckedChanged"/> event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnCheckedChanged(EventArgs e)
		{
			if (CheckedChanged != null)
				CheckedChanged(this, e);
		}

		/// <summary>
		/// If set to true - Checked status will be changed on click
		/// </summary>
		[Category("Behavior")]
		[Description("If set to true - Checked status will be changed on click")]
		[DefaultValue(false)]
		public bool CheckOnClick
		{
			get { return m_CheckOnClick; }
			set { m_CheckOnClick = value; }
		}

		/// <summary>
		/// Image to be displayed when button is checked
		/// </summary>
		[Category("Appearance")]
		[Description("Image to be displayed when button is checked")]
		[DefaultValue(null)]
		public Image CheckedImage
		{
			get { return m_CheckedImage; }
			set
			{
				m_CheckedImage = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Image margins
		/// </summary>
		[Category("Appearance")]
		[Description("Image margins")]
		public Padding ImageMargin
		{
			get { return m_ImageMargin; }
			set
			{
				m_ImageMargin = value;
				Invalidate();
			}
		}

		/// <summary>
		/// If set to true focus rectangle will be display for control when focused
		/// </summary>
		[Category("Appearance")]
		[Description("If set to true focus rectangle will be display for control when focused")]
		[DefaultValue(true)]
		public bool DrawFocusRectangle
		{
			get { return m_DrawFocusRectangle; }
			set
			{
				m_DrawFocusRectangle = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Tooltip text
		/// </summary>
		[Category("Appearance")]
		[Description("Tooltip text")]
		[DefaultValue("")]
		public string ToolTipText
		{
			get { return m_ToolTipText; }
			set { m_ToolTipText = value; }
		}

		/// <summary>
		/// Enabled or disables selection functionality
		/// </summary>
		[Category("Appearance")]
		[Description("Enabled or disables selection functionality")]
		[DefaultValue(true)]
		public bool Selectable
		{
			get { return m_Selectable; }
			set { m_Selectable = value; }
		}

		/// <summary>
		///	Button constructor
		/// </summary>
		public PushButton()
		{
			// prevents flicking
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			// Allows a BackColor with alpha; PaintBackground fills with it before the renderer
			// draws on top.
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
		}

		/// <summary>
		/// Paints the background using already known pressed/selected states
		/// </summary>
		/// <param name="e">Paint Event Arguments</param>
		protected virtual void PaintBackground(PaintEventArgs e)
		{
			using (SolidBrush backBrush = new SolidBrush(BackColor))
				e.Graphics.FillRectangle(backBrush, ClientRectangle);

			// draw focus rectangle in designer mode
			if (DesignMode)
				ControlPaint.DrawFocusRectangle(e.Graphics, ClientRectangle);

			// All state-dependent looks come from this call, and isPressed and isSelected are read
			// at paint time.
			Office2007Renderer.DrawBackgroundOffice2007(e.Graphics, ClientRectangle, isPressed, isSelected, this.Enabled, Checked);
		}

		/// <summary>
		///	Paints the background, image, text and focus rectangle of the button
		/// </summary>
		/// <param name="e">Passed variables</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			PaintBackground(e);
			// Text stays on one line and is cut with an ellipsis. The switch below only adds
			// alignment bits, because left and top alignment need none.
			TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine;

			// set text flags according to alignment
			switch (TextAlign)
			{
				case ContentAlignment.BottomCenter:
					flags |= TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
					break;
				case ContentAlignment.BottomLeft:
					flags |= TextFormatFlags.Bottom;
					break;
				case ContentAlignment.BottomRight:
					flags |= TextFormatFlags.Bottom | TextFormatFlags.Right;
					break;
				case ContentAlignment.MiddleCenter:
					flags |= TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
					break;
				case ContentAlignment.MiddleLeft:
					flags |= TextFormatFlags.VerticalCenter;
					break;
				case ContentAlignment.MiddleRight:
					flags |= TextFormatFlags.Right | TextFormatFlags.VerticalCenter;
					break;
				case ContentAlignment.TopCenter:
					flags |= TextFormatFlags.HorizontalCenter;
					break;
				case ContentAlignment.TopLeft:
					flags |= TextFormatFlags.Default;
					break;
				case ContentAlignment.TopRight:
					flags |= TextFormatFlags.Right;
					break;
			}
			
			// adjust layout rect to respect image alignment
			Rectangle layoutRect = ClientRectangle;
			// Space for an image is reserved only when Image is set; otherwise the text gets the
			// whole client area.
			if (Image != null)
			{
				Image img = Image;
				// CheckedImage replaces Image while Checked, but it is never drawn when Image is
				// null.
				if (Checked && CheckedImage != null)
					img = CheckedImage;
				Rectangle imageRectangle = Rectangle.Empty;
				switch (TextImageRelation)
				{
					case TextImageRelation.ImageAboveText:
						// Example: a 100x60 client, a 16-pixel-high image and margins Top 2,
						// Bottom 2 give an image band (0,2,100,20) and a text area (0,20,100,40),
						// since the band height already includes both margins.
						imageRectangle = new Rectangle(0, ImageMargin.Top, layoutRect.Width, img.Height + ImageMargin.Top + ImageMargin.Bottom);
						layoutRect = new Rectangle(0, imageRectangle.Height, layoutRect.Width, layoutRect.Height - imageRectangle.Height);
						break;
					case TextImageRelation.ImageBeforeText:
						imageRectangle = new Rectangle(0, 0, img.Width + ImageMargin.Left + ImageMargin.Right, layoutRect.Height);
						layoutRect = new Rectangle(imageRectangle.Width, 0, layoutRect.Width - imageRectangle.Width, layoutRect.Height);
						break;
					// Image and text share the full client area; layoutRect is left unchanged.
					case TextImageRelation.Overlay:
						imageRectangle = layoutRect;
						break;
					case TextImageRelation.TextAboveImage:
						// The band sits at the bottom. With the same numbers it starts at 60 - 16
						// - 2 - 2 = 40, and the text keeps the upper 40 pixels.
						imageRectangle = new Rectangle(0, layoutRect.Height - img.Height - ImageMargin.Bottom - ImageMargin.Top, layoutRect.Width, img.Height + ImageMargin.Top + ImageMargin.Bottom);
						layoutRect = new Rectangle(0, 0, layoutRect.Width, layoutRect.Height - imageRectangle.Height);
						break;
					case TextImageRelation.TextBeforeImage:
						// Mirror of ImageBeforeText: a band of image width plus the left and right
						// margins sits at the right edge, and the text gets what is left.
						imageRectangle = new Rectangle(layoutRect.Width - img.Width - ImageMargin.Left - ImageMargin.Right, 0, img.Width + ImageMargin.Left + ImageMargin.Right, layoutRect.Height);
						layoutRect = new Rectangle(0, 0, layoutRect.Width - imageRectangle.Width, layoutRect.Height);
						break;
				}
				// Places the image inside its band, and integer halving rounds toward zero.
				// Example for MiddleCenter: band (0,2,100,20) and a 16x16 image give x = 50 - 8 =
				// 42 and y = 2 + 10 - 8 = 4.
				Point imageLocation = Point.Empty;
				switch (ImageAlign)
				{
					case ContentAlignment.BottomCenter:
						imageLocation = new Point(imageRectangle.Left + imageRectangle.Width / 2 - img.Width / 2, imageRectangle.Bottom - img.Height);
						break;
					case ContentAlignment.BottomLeft:
						imageLocation = new Point(imageRectangle.Left, imageRectangle.Bottom - img.Height);
						break;
					case ContentAlignment.BottomRight:
						imageLocation = new Point(imageRectangle.Right - img.Width, imageRectangle.Bottom - img.Height);
						break;
					case ContentAlignment.MiddleCenter:
						imageLocation = new Point(imageRectangle.Left + imageRectangle.Width / 2 - img.Width / 2, imageRectangle.Top + imageRectangle.Height / 2 - img.Height / 2);
						break;
					case ContentAlignment.MiddleLeft:
						imageLocation = new Point(imageRectangle.Left, imageRectangle.Top + imageRectangle.Height / 2 - img.Height / 2);
						break;
					case ContentAlignment.MiddleRight:
						imageLocation = new Point(imageRectangle.Right - img.Width, imageRectangle.Top + imageRectangle.Height / 2 - img.Height / 2);
						break;
					case ContentAlignment.TopCenter:
						imageLocation = new Point(imageRectangle.Left + imageRectangle.Width / 2 - img.Width / 2, imageRectangle.Top);
						break;
					case ContentAlignment.TopLeft:
						imageLocation = new Point(imageRectangle.Left, imageRectangle.Top);
						break;
					case ContentAlignment.TopRight:
						imageLocation = new Point(imageRectangle.Right - img.Width, imageRectangle.Top);
						break;
				}
				// A disabled button gets a greyed copy of the image drawn against BackColor; an
				// enabled one draws the image at its natural size without scaling.
				if (!Enabled)
					ControlPaint.DrawImageDisabled(e.Graphics, img, imageLocation.X, imageLocation.Y, BackColor);
				else
					e.Graphics.DrawImageUnscaled(img, imageLocation);
			}
			
			e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
			e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
			// Disabled text is always silver, whatever ForeColor is.
			Color textColor = Enabled ? ForeColor : Color.Silver;
			TextRenderer.DrawText(e.Graphics, Text, Font, layoutRect, textColor, flags);
			
			// draw focus rectangle only for focused control
			if (Focused && Selectable && DrawFocusRectangle)
				ControlPaint.DrawFocusRectangle(e.Graphics, Rectangle.Inflate(ClientRectangle, -2, -2));
		}

		/// <summary>
		///	Marks the button as hot and redraws it on mouseenter
		/// </summary>
		/// <param name="e">Passed Variables</param>
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			// OR keeps any Pressed flag already set while adding Hot.
			State |= ButtonState.Hot;
		}


		/// <summary>
		///	Resets the button state and redraws it on mouseleave
		/// </summary>
		/// <param name="e">Passed Variables</param>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			// Clears every flag, Pressed included, so moving the mouse off while it is held drops
			// the pressed look.
			State = ButtonState.Default;
		}


		/// <summary>
		///	Marks the button as pressed and redraws it on mousedown
		/// </summary>
		/// <param name="mevent">Passed Variables</param>
		protected override void OnMouseDown(MouseEventArgs mevent)
		{
			base.OnMouseDown(mevent);
			State |= ButtonState.Pressed;
		}

		/// <summary>
		///	Toggles the pressed state and redraws the button on mouseup
		/// </summary>
		/// <param name="mevent">Passed Variables</param>
		protected override void OnMouseUp(MouseEventArgs mevent)
		{
			base.OnMouseUp(mevent);
			// Clears the Pressed flag set by OnMouseDown and leaves Hot as it was.
			State &= ~ButtonState.Pressed;
		}

		/// <summary>
		/// Change checked status of the button
		/// </summary>
		/// <param name="e"></param>
		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			// base.OnClick runs first, so Click handlers see the old Checked value, and
			// CheckedChanged follows.
			if (CheckOnClick)
				Checked = !Checked;
		}

		/// <summary>
		/// Selects button on focus for making tab selection possible
		/// </summary>
		/// <param name="e"></param>
		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			if (Selectable)
				Selected = true;
		}

		/// <summary>
		/// Deselects button on focus lost
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			// Cleared regardless of Selectable, so the highlight never outlives focus.
			Selected = false;
		}


		/// <summary>
		/// Change checked status when space key or enter is pressed
		/// </summary>
		/// <param name="kevent"></param>
		protected override void OnKeyDown(KeyEventArgs kevent)
		{
			base.OnKeyDown(kevent);
			// Return, Space and Execute take the same path as a mouse click through PerformClick,
			// which raises Click.
			switch (kevent.KeyCode)
			{
				case Keys.Return:
				case Keys.Space:
				case Keys.Execute:
					PerformClick();
					break;
			}
		}

		/// <summary>
		/// Possible button states
		/// </summary>
		[Flags]
		protected enum ButtonState
		{
			/// <summary>
			/// These are used only as bits of State. Default is the empty set, and Normal is a
			/// separate bit rather than zero.
			/// </summary>
			Normal = 0x2,
			Hot = 0x4,
			Pressed = 0x8,
			Disabled = 0x10,
			Default = 0
		}
	}
}
