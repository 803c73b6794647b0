/*
 * Extends a TextBox with a child Button that it keeps at the left or right edge, as tall as the
 * client area, and reserves room for it inside the text area by sending a message to the box's own
 * handle. Property setters write to fields or straight to the inner button, then call Refresh;
 * Refresh, OnResize and OnLayout all run SetMargins, which recomputes that room and the button's
 * position. Mouse handlers on the button track a push-button State that the drop-down drawing
 * reads on each paint. Button clicks, and Enter when EnterAction is Button, both go through
 * OnButtonClick into the ButtonClick event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Melmeto.Common.Win32;

namespace Melmeto.Common.UI
{
    /// <summary>
    /// ButtonClick is the default event, so a double-click in the designer wires a handler to it
    /// rather than to TextChanged.
    /// </summary>
    [ToolboxItem(true)]
    [DefaultEvent("ButtonClick")]
    public class TextEditButton : TextBox
    {
        /// <summary>
        /// The child control hosted inside the text box; its own painting runs first, and
        /// button_Paint draws over it for the DropDown and OwnerDraw types.
        /// </summary>
        private Button button;

        /// <summary>
        /// Kept apart from button.Visible because a child's Visible reads false whenever the parent
        /// is hidden; SetMargins needs the requested value.
        /// </summary>
        private bool m_ButtonVisible = true;
        /// <summary>
        /// The setter only ever stores MiddleLeft or MiddleRight here.
        /// </summary>
        private ContentAlignment m_ButtonLocation = ContentAlignment.MiddleRight;
        private EnterActions m_EnterAction;
        private bool m_ButtonAutoSize;
        /// <summary>
        /// Updated by the mouse handlers and by ButtonEnabled; only DrawDropDownButton reads it, on
        /// the button's next paint.
        /// </summary>
        private System.Windows.Forms.VisualStyles.PushButtonState m_State = System.Windows.Forms.VisualStyles.PushButtonState.Normal;
        private ButtonTypes m_ButtonType;

        #region Public events
        [Description("Button click event"), Category("Button Editor")]
        public event EventHandler ButtonClick;

        /// <summary>
        /// Raised only when ButtonType is OwnerDraw, with the inner button as sender, so e.Graphics
        /// and e.ClipRectangle refer to the button's surface.
        /// </summary>
        [Description("Occurs when button is set to type Custom and painting is required for a button")
            , Category("Button Editor")]
        public event PaintEventHandler ButtonPaint;

        #endregion

        #region enums

        /// <summary>
        /// Types of button
        /// </summary>
        public enum ButtonTypes
        {
            /// <summary>
            /// Standard button
            /// </summary>
            Standard, 
            /// <summary>
            /// Dropdownbutton
            /// </summary>
            DropDown, 
            /// <summary>
            /// Custom button
            /// </summary>
            OwnerDraw
        }

        /// <summary>
        /// Define what happenes when you press Enter 
        /// </summary>
        public enum EnterActions
        {
            /// <summary>
            /// Set Focus to editor on Enter
            /// </summary>            
            Editor,

            /// <summary>
            /// Raise ButtonClick event on Enter
            /// </summary>
            Button
        }

        #endregion

        #region Constructor
        public TextEditButton()
        {
            // Layout stays suspended while the child is built and added; ResumeLayout(false) skips
            // a layout pass, so SetMargins is called explicitly at the end.
            SuspendLayout();

            this.button = new Button();
            // Must be true before ButtonText is set, so the button sizes itself to the "..." text
            // and overrides the 22x18 set just below.
            m_ButtonAutoSize = true;
            button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.button.Size = new Size(22, 18);
            this.button.TabIndex = 1;
            this.button.UseCompatibleTextRendering = true;
            this.ButtonText = "...";
            button.Visible = true;
            // The lambda passes this, not the button, as sender.
            this.button.Click += (sender, e) =>
            {
                OnButtonClick(this, e);
            };
            this.button.Paint += new PaintEventHandler(button_Paint);
            this.button.MouseEnter += new EventHandler(button_MouseEnter);
            this.button.MouseLeave += new EventHandler(button_MouseLeave);
            this.button.MouseUp += new MouseEventHandler(button_MouseUp);
            this.button.MouseDown += new MouseEventHandler(button_MouseDown);
            this.button.Cursor = Cursors.Default;
            button.Margin = new System.Windows.Forms.Padding(0);
            button.Padding = new System.Windows.Forms.Padding(0);
            Controls.Add(button);

            Name = "MelmetoTextEditButton";
            Size = new Size(316, 20);
            ResumeLayout(false);
            SetMargins();
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gives code in the same assembly direct access to the inner button.
        /// </summary>
        internal Button PushButton
        {
            get { return this.button; }
        }

        [Category("Button Editor"), DefaultValue(EnterActions.Editor), Description("Set to true if you want raise ButtonClick event on Enter in the TextBox")]
        public EnterActions EnterAction
        {
            get { return m_EnterAction; }
            set
            {
                m_EnterAction = value;
                Refresh();
            }
        }

        [Category("Button Editor"), DefaultValue(true), Description("Gets of sets button AutoSize property ")]
        [RefreshProperties(RefreshProperties.All)]
        public bool ButtonAutoSize
        {
            get
            {
                return m_ButtonAutoSize;
            }
            set
            {
                m_ButtonAutoSize = value;
                Refresh();
            }
        }


        [Category("Button Editor"), DefaultValue(true), Description("Gets of sets button Enabled property ")]
        [RefreshProperties(RefreshProperties.All)]
        public bool ButtonEnabled
        {
            get
            {
                return this.button.Enabled;
            }
            set
            {
                this.button.Enabled = value;
                // Keeps the drop-down drawing in step with Enabled, so a disabled DropDown button
                // is drawn in its disabled style.
                State = value ? System.Windows.Forms.VisualStyles.PushButtonState.Normal : System.Windows.Forms.VisualStyles.PushButtonState.Disabled;
                Refresh();
            }
        }



        [Category("Button Editor"), DefaultValue(true), Description("Gets of sets button Visible property ")]
        [RefreshProperties(RefreshProperties.All)]
        public bool ButtonVisible
        {
            get
            {
                return m_ButtonVisible;
            }
            set
            {
                m_ButtonVisible = value;
                // The field and the child are set together; SetMargins, run by Refresh, shrinks
                // the reserved room when the button is hidden.
                this.button.Visible = value;
                Refresh();
            }
        }

        [Category("Button Editor"), DefaultValue(null), Description("Gets of sets button Image property ")]
        [RefreshProperties(RefreshProperties.All)]
        public Image ButtonImage
        {
            get
            {
                return this.button.Image;
            }
            set
            {
                this.button.Image = value;
                Refresh();
            }
        }


        /// <summary>
        /// Gets or sets a value that determines whether to use the compatible text rendering engine (GDI+) or not (GDI).
        /// </summary>
        [Category("Button Editor")]
        [Description("Gets or sets a value that determines whether to use the compatible text rendering engine (GDI+) or not (GDI).")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(true)]
        public bool UseCompatibleTextRendering
        {
            get { return this.button.UseCompatibleTextRendering; }
            set
            {
                this.button.UseCompatibleTextRendering = value;
                Refresh();
            }
        }

        [Category("Button Editor"), Description("Gets of sets button Width ")]
        [RefreshProperties(RefreshProperties.All)]
        public int ButtonWidth
        {
            get { return button.Width; }
            set
            {
                // Refresh then runs SetMargins, so the reserved room and the x position follow the
                // new width at once.
                button.Width = value;
                Refresh();
            }
        }

        [Category("Button Editor"), Description("Gets of sets text on the button")]
        [SettingsBindable(true)]
        [RefreshProperties(RefreshProperties.All)]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        public string ButtonText
        {
            get { return button.Text; }
            set
            {
                SetButtonText(value);
                Refresh();
            }
        }

        /// <summary>
        /// Gets of sets button location. Allowable values are MiddleLeft and MiddleRight
        /// </summary>
        [Category("Button Editor"), DefaultValue(ContentAlignment.MiddleRight), Description("Gets of sets button location. Allowable values are MiddleLeft and MiddleRight")]
        [RefreshProperties(RefreshProperties.All)]
        public ContentAlignment ButtonLocation
        {
            get { return m_ButtonLocation; }
            set
            {
                // Top and Bottom values collapse onto the Middle value on the same side: TopLeft
                // and BottomLeft become MiddleLeft, TopRight and BottomRight become MiddleRight.
                switch (value)
                {
                    case ContentAlignment.TopLeft:
                        m_ButtonLocation = ContentAlignment.MiddleLeft;
                        break;
                    case ContentAlignment.TopRight:
                        m_ButtonLocation = ContentAlignment.MiddleRight;
                        break;
                    case ContentAlignment.BottomLeft:
                        m_ButtonLocation = ContentAlignment.MiddleLeft;
                        break;
                    case ContentAlignment.BottomRight:
                        m_ButtonLocation = ContentAlignment.MiddleRight;
                        break;
                    case ContentAlignment.MiddleLeft:
                        m_ButtonLocation = ContentAlignment.MiddleLeft;
                        break;
                    case ContentAlignment.MiddleRight:
                        m_ButtonLocation = ContentAlignment.MiddleRight;
                        break;
                    // TopCenter, MiddleCenter and BottomCenter leave the stored location
                    // unchanged.
                    default:
                        break;
                }
                Refresh();
            }
        }

        /// <summary>
        /// Gets of sets button state
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Description("Gets of sets button state")]
        internal virtual System.Windows.Forms.VisualStyles.PushButtonState State
        {
            get { return m_State; }
            set { m_State = value; }
        }

        /// <summary>
        /// Gets of sets type of the button
        /// </summary>
        [Category("Button Editor"), Description("Gets of sets type of the button"), 
        DefaultValue(ButtonTypes.Standard), RefreshProperties(RefreshProperties.All)]
        public ButtonTypes ButtonType
        {
            get { return m_ButtonType; }
            set
            {
                SetButtonType(value);
                Refresh();
            }
        }

        [Category("Button Editor"), Description("Gets of sets text align on the button"), 
        RefreshProperties(RefreshProperties.All)]
        public ContentAlignment ButtonTextAlign
        {
            get { return button.TextAlign; }
            set
            {
                button.TextAlign = value;
                Refresh();
            }
        }

        [Category("Button Editor"), Description("Gets of sets text image relation  the button"), 
        RefreshProperties(RefreshProperties.All)]
        public TextImageRelation ButtonTextImageRelation
        {
            get { return button.TextImageRelation; }
            set { button.TextImageRelation = value;
            Refresh();
            }
        }

        #endregion
        #region Private
        /// <summary>
        /// Only stores the type; the button's look changes on its next paint, which Refresh
        /// triggers in the ButtonType setter.
        /// </summary>
        private void SetButtonType(ButtonTypes value)
        {
            m_ButtonType = value;
        }


        /// <summary>
        /// With ButtonAutoSize on, the button briefly grows or shrinks to fit the new text, and
        /// that size is then frozen with AutoSize off, so later changes to width or height stick.
        /// For example, "..." might give a 22-pixel width that stays until the text changes again.
        /// Turning ButtonAutoSize on or off takes effect only at the next text change.
        /// </summary>
        private void SetButtonText(string text)
        {
            if (ButtonAutoSize)
            {
                button.AutoSize = true;
                button.Text = text;
                Size size = button.Size;
                button.AutoSize = false;
                button.Size = size;
            }
            button.Text = text;
        }

        private void button_Paint(object sender, PaintEventArgs e)
        {
            PaintButton(sender, e);
        }
        #endregion

        #region Protected
        /// <summary>
        /// Raises ButtonClick event
        /// </summary>
        protected virtual void OnButtonClick(Object sender, EventArgs e)
        {
            // The sender argument is ignored; subscribers always receive this control as sender.
            if (ButtonClick != null)
                ButtonClick(this, e);
        }

        /// <summary>
        /// Raises ButtonClick event on Enter when EnterAction is Button
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Only Return is intercepted, and only when EnterAction is Button; with Editor the key
            // goes on to the TextBox unchanged.
            if (e.KeyCode == Keys.Return)
            {
                if (EnterAction == EnterActions.Button)
                {
                    OnButtonClick(this, new EventArgs());
                    // Suppressing the key press keeps the Enter from reaching the text box as a
                    // character.
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                }
            }
            // A KeyDown subscriber never sees an Enter that was turned into a button click,
            // because base.OnKeyDown, which raises that event, is skipped.
            if (!e.Handled)
                base.OnKeyDown(e);
        }

        private void button_MouseDown(object sender, MouseEventArgs e)
        {
            State = System.Windows.Forms.VisualStyles.PushButtonState.Pressed;
        }

        private void button_MouseUp(object sender, MouseEventArgs e)
        {
            State = System.Windows.Forms.VisualStyles.PushButtonState.Hot;
        }

        private void button_MouseLeave(object sender, EventArgs e)
        {
            State = System.Windows.Forms.VisualStyles.PushButtonState.Normal;
        }

        private void button_MouseEnter(object sender, EventArgs e)
        {
            State = System.Windows.Forms.VisualStyles.PushButtonState.Hot;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            SetMargins();
        }


        /// <summary>
        /// Every property setter ends here, so each change to the button also re-runs SetMargins
        /// after the repaint request.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            SetMargins();
        }

        protected virtual void OnButtonPaint(object sender, PaintEventArgs e)
        {
            if (ButtonPaint != null)
                ButtonPaint(sender, e);
        }


        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            SetMargins();
        }

        /// <summary>
        /// Runs on every resize, layout and Refresh, and from the constructor, so any change to
        /// width, location, visibility or alignment is recomputed here.
        /// </summary>
        protected virtual void SetMargins()
        {
            // Handle throws ObjectDisposedException on a disposed control; a layout or resize
            // arriving during teardown is swallowed here.
            try
            {
                // Right-aligned text or right-to-left reading moves the button to the left edge
                // even when ButtonLocation is MiddleRight.
                if (TextAlign == HorizontalAlignment.Right || RightToLeft == RightToLeft.Yes || ButtonLocation == ContentAlignment.MiddleLeft)
                {
                    // The y value centres the button using its current height: with client height
                    // 16 and button height 18, 16/2 - 18/2 gives -1. The button then overlaps the
                    // client area by a pixel above and below once its height becomes 18.
                    NativeMethods.SendMessage(Handle, 211, 3, (SystemInformation.BorderSize.Width << 16) | button.Width);
                    button.Location = new Point(this.ClientRectangle.Left - 1, this.ClientRectangle.Height / 2 - button.Height / 2);
                }
                else
                {
                    // The width is shifted into the high word here, for example 22 << 16 =
                    // 1441792, whereas the left-side branch passes it unshifted. With a client
                    // width of 312 and a width of 22, x becomes 312 - 22 + 1 = 291.
                    NativeMethods.SendMessage(Handle, 211, 3, (button.Width << 16) | SystemInformation.BorderSize.Width);
                    button.Location = new Point(this.ClientRectangle.Right - ButtonWidth + 1, this.ClientRectangle.Height / 2 - button.Height / 2);
                }
                // When the button is hidden but the control is shown, both of these messages are
                // sent with the system border width, replacing the width-based value sent above.
                if (!ButtonVisible && Visible)
                {
                    NativeMethods.SendMessage(Handle, 211, 1, SystemInformation.BorderSize.Width);
                    NativeMethods.SendMessage(Handle, 211, 2, SystemInformation.BorderSize.Width << 16);
                }

                // The height is set after the location, so the location above was computed from
                // the previous height. A height change therefore centres correctly only on the
                // next SetMargins pass.
                this.button.Height = this.ClientRectangle.Height + 2;
            }
            catch (ObjectDisposedException)
            {

            }
        }

        protected virtual void PaintButton(Object sender, PaintEventArgs e)
        {
            Rectangle bounds = button.ClientRectangle;
            // Standard falls through without drawing, leaving the button's own text and image
            // painting visible.
            switch (ButtonType)
            {
                case ButtonTypes.OwnerDraw:
                    OnButtonPaint(sender, e);

                    break;
                case ButtonTypes.DropDown:
                    // Draws over the full client rectangle, covering any text or image the button
                    // painted.
                    DrawDropDownButton(e.Graphics, bounds, State);
                    break;
            }
        }

        internal static void DrawDropDownButton(Graphics g, Rectangle bounds,
            System.Windows.Forms.VisualStyles.PushButtonState state)
        {
            // Without visual styles, Pressed maps to Pushed and Disabled to Inactive; Normal,
            // Default and Hot all draw as a plain normal button.
            if (!Application.RenderWithVisualStyles)
            {
                ButtonState s = ButtonState.Normal;
                if (state == System.Windows.Forms.VisualStyles.PushButtonState.Pressed)
                    s = ButtonState.Pushed;
                if (state == System.Windows.Forms.VisualStyles.PushButtonState.Disabled)
                    s = ButtonState.Inactive;
                ControlPaint.DrawButton(g, bounds, s);
            }
            else
            {
                System.Windows.Forms.VisualStyles.VisualStyleRenderer renderer = null;
                // Each push-button state picks the matching combo-box drop-down element; Default
                // is drawn like Normal.
                switch (state)
                {
                    case System.Windows.Forms.VisualStyles.PushButtonState.Normal:
                    case System.Windows.Forms.VisualStyles.PushButtonState.Default:
                        renderer = new System.Windows.Forms.VisualStyles.VisualStyleRenderer(System.Windows.Forms.VisualStyles.VisualStyleElement.ComboBox.DropDownButton.Normal);
                        break;
                    case System.Windows.Forms.VisualStyles.PushButtonState.Disabled:
                        renderer = new System.Windows.Forms.VisualStyles.VisualStyleRenderer(System.Windows.Forms.VisualStyles.VisualStyleElement.ComboBox.DropDownButton.Disabled);
                        break;
                    case System.Windows.Forms.VisualStyles.PushButtonState.Hot:
                        renderer = new System.Windows.Forms.VisualStyles.VisualStyleRenderer(System.Windows.Forms.VisualStyles.VisualStyleElement.ComboBox.DropDownButton.Hot);
                        break;
                    case System.Windows.Forms.VisualStyles.PushButtonState.Pressed:
                        renderer = new System.Windows.Forms.VisualStyles.VisualStyleRenderer(System.Windows.Forms.VisualStyles.VisualStyleElement.ComboBox.DropDownButton.Pressed);
                        break;
                }
                // An out-of-range state selects no renderer, and nothing is drawn.
                if (renderer != null)
                    renderer.DrawBackground(g, bounds);
            }
        } 
        
        #endregion
    }
}
