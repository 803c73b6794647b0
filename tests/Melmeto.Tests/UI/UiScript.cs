using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Melmeto.Tests.UI
{
	/// <summary>
	/// Runs user steps on a form once it is shown, on its own UI thread; a failing step closes the
	/// form and is rethrown after the modal call returns (so no exception dialog blocks the run).
	/// </summary>
	internal static class UiScript
	{
		public static T ShowAndRun<T>(Form form, Func<T> show, Action steps)
		{
			Exception failure = null;
			form.Shown += (s, e) => form.BeginInvoke((MethodInvoker)delegate
			{
				try { steps(); }
				catch (Exception ex) { failure = ex; form.Close(); }
			});
			T result = show();
			if (failure != null)
				throw new Exception("UI step failed: " + failure.Message, failure);
			return result;
		}

		public static TControl Find<TControl>(Control parent, string name) where TControl : Control
		{
			return (TControl)parent.Controls.Find(name, true).Single();
		}

		/// <summary>
		/// Runs <paramref name="open"/>, which shows a modal form whose caption starts with the given one, and the steps on that form once it
		/// shows; a failing step closes the form and is rethrown when <paramref name="open"/> returns.
		/// </summary>
		public static void OnModal(string caption, Action open, Action<Form> steps)
		{
			Exception failure = null;
			using (var timer = new Timer { Interval = 100 })
			{
				timer.Tick += delegate
				{
					Form shown = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Modal && f.Text.StartsWith(caption));
					if (shown == null) return;
					timer.Stop();
					try { steps(shown); }
					catch (Exception ex) { failure = ex; shown.Close(); }
				};
				timer.Start();
				open();
			}
			if (failure != null)
				throw new Exception("UI step failed on " + caption + ": " + failure.Message, failure);
		}

		/// <summary>Runs <paramref name="open"/>, giving each question it asks (a "Warning" message box) the answer; how many it asked.</summary>
		public static int Answering(DialogResult answer, Action open)
		{
			int asked = 0;
			using (var timer = new Timer { Interval = 100 })
			{
				timer.Tick += delegate
				{
					foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal && f.Text == "Warning" && f.DialogResult == DialogResult.None).ToList())
					{
						asked++;
						box.DialogResult = answer;
					}
				};
				timer.Start();
				open();
			}
			return asked;
		}

		/// <summary>
		/// Clicks the first link the control shows, as the user sees it: the first point drawn in the link colour
		/// (blue) on the screen.
		/// </summary>
		public static void ClickLink(Control control)
		{
			Melmeto.Tests.Shared.Screenshots.Pump();
			Rectangle area = control.RectangleToScreen(control.ClientRectangle);
			using (var bitmap = new Bitmap(area.Width, area.Height))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
					graphics.CopyFromScreen(area.Location, Point.Empty, area.Size);
				for (int y = 0; y < bitmap.Height; y++)
					for (int x = 0; x < bitmap.Width; x++)
						if (bitmap.GetPixel(x, y).ToArgb() == Color.Blue.ToArgb())
						{
							typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
								.Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
							return;
						}
			}
			throw new Exception("No link shows on " + control.Name);
		}

		public static void Click(Form form, string text)
		{
			Button button = form.Controls.OfType<Button>().Single(b => b.Text == text);
			Assert.True(button.Visible && button.Enabled, text + " is not available");
			button.PerformClick();
		}
	}
}
