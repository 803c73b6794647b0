/*
 * Base for splash windows: a borderless, centred, topmost form with no taskbar entry that sizes
 * itself to its background image. TopMost is set again when the form is shown or activated and
 * cleared when it is deactivated, so it stays on top only while it is the active window. Its
 * ISplashForm members report that progress is unsupported: SupportProgress returns false, and
 * every progress member throws NotSupportedException unless a derived class overrides it. Callers
 * should test SupportProgress before any progress call.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Console.Host.Interfaces;

namespace Melmeto.Common.UI
{
	/// <summary>
	/// Provides form suited for splash screen behavior
	/// </summary>
	public abstract class SplashFormBase : TransparentBitmapForm, ISplashForm
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SplashFormBase"/> class.
		/// </summary>
		protected SplashFormBase()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			//
			// SplashFormBase
			//
			this.ClientSize = new System.Drawing.Size(677, 313);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SplashFormBase";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.TopMost = true;
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Form.Activated"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			// Set again on every activation, undoing the change made in OnDeactivate.
			TopMost = true;
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Form.Deactivate"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			// Lets other windows cover the splash while another window is active.
			TopMost = false;
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Form.Shown"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			TopMost = true;
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.BackgroundImageChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnBackgroundImageChanged(EventArgs e)
		{
			base.OnBackgroundImageChanged(e);
			Image image = this.BackgroundImage;
			// Sets Size rather than ClientSize; with no border, both match the bitmap. A null
			// image keeps the current size.
			if (image != null)
				this.Size = image.Size;
		}

		#region SplashScreen implementation
		/// <summary>
		/// Gets a value indicatingt whether progress indicator is supported
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool SupportProgress
		{
			// A derived class that returns true here must also override the progress members
			// below, because they all throw in this class.
			get { return false; }
		}

		/// <summary>
		/// Gets or sets minimum progress value
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int ProgressMinimum
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Gets or sets maximum progress value
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int ProgressMaximum
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Gets or sets increment for progress value changing when <see cref="UpdateProgress()"/> method is invoked.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int ProgressInterval
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Sets current progress value to first value in range.
		/// </summary>
		public virtual void ResetProgress()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Invokes <see cref="UpdateProgress(int)"/> method with progress bar interval argument.
		/// </summary>
		public void UpdateProgress()
		{
			// Reads ProgressInterval first, so this throws from that getter unless a derived class
			// overrides it.
			UpdateProgress(ProgressInterval);
		}

		/// <summary>
		/// Advances progress bar for specified value.
		/// </summary>
		/// <param name="progressValue">progress value to add</param>
		public virtual void UpdateProgress(Int32 progressValue)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Advances progress bar for specified value and describe operation.
		/// </summary>
		/// <param name="progressValue">progress value to add</param>
		/// <param name="message">message to display</param>
		public virtual void UpdateProgress(Int32 progressValue, string message)
		{
			throw new NotSupportedException();
		}

		Form ISplashForm.Form
		{
			// Gives ISplashForm callers this instance as a Form.
			get { return this; }
		}
		#endregion
	}
}
