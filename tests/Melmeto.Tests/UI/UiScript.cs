using System;
using System.Linq;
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

		public static void Click(Form form, string text)
		{
			Button button = form.Controls.OfType<Button>().Single(b => b.Text == text);
			Assert.True(button.Visible && button.Enabled, text + " is not available");
			button.PerformClick();
		}
	}
}
