/*
 * Turns the form into a borderless layered window whose look, including per-pixel transparency,
 * comes from its background image, and keeps child controls visible by painting them into a copy
 * of that image. Each time the form becomes visible, and on every timer tick,
 * RefreshFormTransparentImage copies BackgroundImage, draws each visible child into the copy at
 * its bounds, and passes the result to UpdateLayeredWindow with the form's Opacity as constant
 * alpha. The layered style is added only in CreateParams, so transparency must be chosen before
 * the window handle exists. SetEnabled runs the timer only while a handle exists, RefreshInterval
 * is positive and there are child controls.
 */
namespace Melmeto.Common.UI
{
    #region Using Directives

    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;
    using Melmeto.Common.UI.Resources;
    using Melmeto.Common.Win32;

    #endregion

    /// <summary>
    /// Summary description for TransparentBitmapForm.
    /// </summary>
    public class TransparentBitmapForm : MelmetoForm
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public TransparentBitmapForm()
        {
            // Must run first: the RefreshInterval setter below writes to tmrFormRepaint, which is
            // created here.
            InitializeComponent();

            // 1.0 maps to a constant alpha of 255 in ConvertOpacityToAlphaBlendOpacity, so by
            // default only the image's own alpha decides transparency.
            Opacity = defaultOpacity;
            
            // Allowed here because no handle exists yet; the setter throws once one does.
            SupportsAlphaBlendedTransparency = true;

            // SetEnabled runs inside the setter but leaves the timer off, because IsHandleCreated
            // is still false.
            RefreshInterval = defaultRefreshInterval;

            this.BackgroundImageLayout = ImageLayout.Center;
        }

        #endregion

        #region Private Constants

        private const double defaultOpacity = 1.0d;
        /// <summary>
        /// Milliseconds between repaints of the child controls.
        /// </summary>
        private const int defaultRefreshInterval = 100;

        #endregion

        #region Private Fields

        private System.Windows.Forms.Timer tmrFormRepaint;
        private int m_RefreshInterval;
        /// <summary>
        /// Read by CreateParams when the handle is created, so changing it afterwards would have no
        /// effect, which is why the setter forbids it.
        /// </summary>
        private bool m_SupportsTransparency;

        #endregion

        #region CreateParams
        
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams; 

                // Designer views get an ordinary window because a layered window shows nothing
                // until UpdateLayeredWindow is called.
                if (!DesignMode && SupportsAlphaBlendedTransparency)
                {
                    createParams.ExStyle |= (int)NativeMethods.WindowStyles.WS_EX_LAYERED;
                }
                
                return createParams;
            }
        }

        #endregion
        
        #region Event Handlers

        private void tmrFormRepaint_Tick(object sender, EventArgs e)
        {
            Timer timer = (Timer)sender;
            // Stops the timer during the redraw so slow repaints cannot stack up ticks; finally
            // restarts it even if the redraw throws.
            timer.Enabled = false;
            try { RefreshFormTransparentImage(); }
            finally { timer.Enabled = true; }
        }

        #endregion

        #region Private Methods        

        private void RefreshFormTransparentImage()
        {
            if (!DesignMode && this.BackgroundImage != null)
            {
                // The Bitmap(Image) constructor makes a 32bpp ARGB copy, which passes the format
                // check in SetBackgroundBitmap and leaves the original image untouched.
                using (Bitmap controlBitmap = new Bitmap(this.BackgroundImage))
                {
                    // Controls are drawn in collection order, so where bounds overlap a later
                    // control overwrites an earlier one.
                    foreach (Control control in this.Controls)
                    {
                        Rectangle bounds = control.Bounds;
                        
                        // Hidden controls and zero-sized controls are skipped.
                        if (control.Visible && bounds.Size != System.Drawing.Size.Empty)
                        {
                            // A control that rejects the drawing is left out of this frame instead
                            // of stopping the whole refresh.
                            try { control.DrawToBitmap(controlBitmap, bounds); }
                            catch (ArgumentException) { }
                        }
                    }

                    // The copy is disposed when the using block ends, so SetBackgroundBitmap works
                    // from its own HBITMAP and keeps no reference to it.
                    SetBackgroundBitmap(controlBitmap);
                }
            }
            else
            {
                //Something low impact will do the job.
                this.Refresh();
            }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// All four conditions must hold; for example, an interval of 0 or a form with no child
        /// controls keeps the timer off.
        /// </summary>
        private bool TimerRefreshRequired()
        {
            //Don't run in design-mode.
            //No point in running until you have a handle.
            //No point in running if there is no repaint rate.
            //Don't run if there are no child controls.

            return (!DesignMode && this.IsHandleCreated 
                && RefreshInterval > 0 && this.Controls.Count > 0);
        }

        #endregion

        #region Private Methods        
        
        /// <summary>
        /// Enable/disable the timer according to requirements
        /// </summary>
        private void SetEnabled()
        {
            tmrFormRepaint.Enabled = TimerRefreshRequired();
        }

        /// <summary>
        /// Applies a 32-bit per pixel bitmap with premulitplied alpha channel values for the form
        /// </summary>
        /// <param name="bitmap"></param>
        private void SetBackgroundBitmap(Bitmap bitmap)
        {
            // Opacity 0.5 gives Math.Ceiling(255 × 0.5) = Math.Ceiling(127.5) = 128.
            SetBackgroundBitmap(bitmap, ConvertOpacityToAlphaBlendOpacity(this.Opacity));
        }

        private static byte ConvertOpacityToAlphaBlendOpacity(double formOpacity)
        {
            // Form.Opacity stays within 0.0 to 1.0, so the result stays within 0 to 255 and fits
            // in a byte.
            return (byte)Math.Ceiling(byte.MaxValue * formOpacity);
        }
        
        /// <summary>
        /// Applies a 32-bit per pixel bitmap with pre-multiplied alpha channel values for the form
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="opacity">the opacity of the image [0 (completely transparent) - 255 (completely opaque)]</param>
        private void SetBackgroundBitmap(Bitmap bitmap, byte opacity)
        {
            // Any other pixel format is ignored silently, and the window keeps its last image.
            if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
            {
                return;
            }

            IntPtr screenDC = NativeMethods.GetDC(IntPtr.Zero);

            IntPtr memDc = NativeMethods.CreateCompatibleDC(screenDC);

            IntPtr bitmapHandle = IntPtr.Zero, oldBitmapHandle = IntPtr.Zero;

            try
            {
                // The HBITMAP is a new GDI object that the finally block must delete.
                bitmapHandle = bitmap.GetHbitmap(Color.FromArgb(0));

                // The DC's original bitmap is saved so it can be selected back before the new one
                // is deleted.
                oldBitmapHandle = NativeMethods.SelectObject(memDc, bitmapHandle);

                //Per the MSDN documentation SIZE structure:
                //  http://msdn.microsoft.com/en-us/library/dd145106(VS.85).aspx
                NativeMethods.SIZE size = new NativeMethods.SIZE();
                size.width = bitmap.Width;
                size.height = bitmap.Height;

                //Per the MSDN documentation POINT structure:
                //  http://msdn.microsoft.com/en-us/library/dd162805(VS.85).aspx
                NativeMethods.POINT topPos = new NativeMethods.POINT(0, 0);
                // leftPos carries the form's screen position, where the window is placed; topPos
                // is the source origin inside the memory DC.
                NativeMethods.POINT leftPos = new NativeMethods.POINT(this.Left, this.Top);


                NativeMethods.BLENDFUNCTION blend = new NativeMethods.BLENDFUNCTION();
                blend.BlendOp = NativeMethods.AC_SRC_OVER;
                blend.BlendFlags = 0;
                blend.SourceConstantAlpha = opacity;
                // AC_SRC_ALPHA applies each pixel's own alpha, and SourceConstantAlpha then scales
                // the whole image by the form's opacity.
                blend.AlphaFormat = NativeMethods.AC_SRC_ALPHA;

                // The window takes the bitmap's size and the form's position; ULW_ALPHA selects
                // blending through the blend structure.
                NativeMethods.UpdateLayeredWindow(Handle, screenDC, ref leftPos, ref size, memDc, ref topPos, 0, ref blend, NativeMethods.ULW_ALPHA);
            }
            finally
            {
                // Cleanup order matters: the old bitmap is selected back before the new HBITMAP is
                // deleted, and the memory DC is deleted last.
                NativeMethods.ReleaseDC(IntPtr.Zero, screenDC);
                if (bitmapHandle != IntPtr.Zero)
                {
                    NativeMethods.SelectObject(memDc, oldBitmapHandle);
                    NativeMethods.DeleteObject(bitmapHandle);
                }
                NativeMethods.DeleteDC(memDc);
            }
        }

        #endregion

        #region Protected Methods

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // Painting here means the window shows its image as soon as it appears, without
            // waiting for the first tick.
            if (Visible && SupportsAlphaBlendedTransparency)
            {
                RefreshFormTransparentImage();
            }
            
            // Re-checks the timer conditions, which may now hold because the handle exists.
            SetEnabled();
        }

        #endregion

        #region Public Properties

        [DefaultValue(true)]
        [Description("Gets/sets whether or not the form supports alpha blended transparency")]
        public bool SupportsAlphaBlendedTransparency
        {
            get { return m_SupportsTransparency; }
            set
            {
                // Assigning the current value is always allowed; only a real change after handle
                // creation throws.
                if (value != m_SupportsTransparency)
                {
                    //Whether or not the AlphaBlendEnabled can be changed is upto the 
                    //derived form.  
                    if (this.IsHandleCreated)
                    {
                        throw new InvalidOperationException(Strings.HandleExists);
                    }

                    m_SupportsTransparency = value;
                }

            }
        }

        [DefaultValue(defaultRefreshInterval)]
        [Description("Gets/sets the interval at which the form is refreshed.  This is only pertinent for forms that need to display controls in addition to the graphic")]
        public int RefreshInterval
        {
            get { return m_RefreshInterval; }
            set
            {
                if (RefreshInterval != value)
                {
                    // Negative values throw; 0 is accepted and turns the timer off through
                    // SetEnabled.
                    if (value < 0) 
                    { 
                        throw new ArgumentOutOfRangeException("value", (object)value, Strings.BadRefreshInterval); 
                    }
                    else if (value > 0)
                    {
                        // Only positive values are passed on, because Timer.Interval does not
                        // accept 0; with 0 the timer keeps its old interval but stays disabled.
                        tmrFormRepaint.Interval = value;
                    }

                    m_RefreshInterval = value;

                    SetEnabled();
                }
            }
        }

        #endregion

        #region Designer generated

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // components owns tmrFormRepaint, so this call also stops and releases the timer.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tmrFormRepaint = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // tmrFormRepaint
            // 
            this.tmrFormRepaint.Tick += new System.EventHandler(this.tmrFormRepaint_Tick);
            // 
            // TransparentBitmapForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(486, 448);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "TransparentBitmapForm";
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}
