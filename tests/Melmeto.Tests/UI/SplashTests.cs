/*
 * Tests the common splash manager. One test shows a real splash on the manager's own UI thread,
 * feeds it progress, and waits for it to close after its duration. The other test checks argument
 * checks and calls on a splash that has not been shown. ProgressSplash maps the progress members
 * onto a ProgressBar and a status Label, and the test reads them through Invoke. UnshownSplash has
 * a Form getter that throws, so it makes no window. The manager refuses progress calls before the
 * splash shows and throws ObjectDisposedException after it closes.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Console.Host.Interfaces;
using Xunit;

namespace Melmeto.Tests.UI
{
	public class SplashTests
	{
		/// <summary>A product-style splash: the common splash base with a progress bar and a status line.</summary>
		private sealed class ProgressSplash : SplashFormBase
		{
			public readonly ProgressBar Bar = new ProgressBar { Dock = DockStyle.Bottom };
			public readonly Label Status = new Label { Dock = DockStyle.Top };

			public ProgressSplash()
			{
				Controls.Add(Bar);
				Controls.Add(Status);
				// Interval 1 makes each step add one, so the test expects two message-only updates
				// to leave the bar at 2.
				ProgressInterval = 1;
			}

			public override bool SupportProgress { get { return true; } }
			public override int ProgressMinimum { get { return Bar.Minimum; } set { Bar.Minimum = value; } }
			public override int ProgressMaximum { get { return Bar.Maximum; } set { Bar.Maximum = value; } }
			public override int ProgressInterval { get; set; }
			public override void ResetProgress() { Bar.Value = Bar.Minimum; }

			public override void UpdateProgress(int progressValue, string message)
			{
				// A negative value means one step, stopped at Maximum. For example, Value 2 with
				// Maximum 3 and interval 1 gives 3, and a further step still gives 3. Any other
				// value is set as given.
				Bar.Value = progressValue < 0 ? Math.Min(Bar.Maximum, Bar.Value + ProgressInterval) : progressValue;
				Status.Text = message;
			}
		}

		/// <summary>A splash that is cancelled before it shows: no window is made, so no second thread draws text while the test's own thread does.</summary>
		private sealed class UnshownSplash : ISplashForm
		{
			public bool SupportProgress { get { return true; } }
			public int ProgressMinimum { get; set; }
			public int ProgressMaximum { get; set; }
			public int ProgressInterval { get; set; }
			/// <summary>
			/// The getter throws, so anything that reaches for the window fails with this message.
			/// </summary>
			public Form Form { get { throw new InvalidOperationException("the splash was shown"); } }
			public void ResetProgress() { }
			public void UpdateProgress(int progressValue, string message) { }
			public bool InvokeRequired { get { return false; } }
			public IAsyncResult BeginInvoke(Delegate method, object[] args) { throw new NotSupportedException(); }
			public object EndInvoke(IAsyncResult result) { throw new NotSupportedException(); }
			/// <summary>
			/// Runs the delegate on the calling thread, which matches InvokeRequired being false.
			/// </summary>
			public object Invoke(Delegate method, object[] args) { return method.DynamicInvoke(args); }
			public void Dispose() { }
		}

		[Fact]
		public void SplashManager_ShowsTheSplash_ReportsProgress_AndClosesAfterItsDuration()
		{
			ProgressSplash splash = null;
			var closed = new ManualResetEvent(false);

			// Shows at once, with a 1500 ms duration. The test later waits for
			// AfterDurationComplete to set the event.
			ISplashFormManager manager = SplashManager.ShowForm<ISplashForm>(TimeSpan.Zero, () => splash = new ProgressSplash(), TimeSpan.FromMilliseconds(1500));
			manager.AfterDurationComplete += (s, e) => closed.Set();

			// Progress calls are refused until the splash has been shown.
			DateTime deadline = DateTime.Now.AddSeconds(10);
			while (true)
			{
				// Retries every 50 ms. Once the 10 second deadline passes, the exception filter
				// stops catching, and the exception fails the test.
				try { manager.InitializeProgress(3); break; }
				catch (InvalidOperationException) when (DateTime.Now < deadline) { Thread.Sleep(50); }
			}
			// Visible, the bar and the label are read through Invoke because the splash's controls
			// belong to its own UI thread.
			Assert.True((bool)splash.Invoke((Func<bool>)(() => splash.Visible)));
			manager.UpdateProgress("Loading configuration");
			manager.UpdateProgress("Loading snap-ins");
			Assert.True(manager.SupportsProgress);   // an Invoke: the queued updates have run
			Assert.Equal(2, (int)splash.Invoke((Func<int>)(() => splash.Bar.Value)));
			Assert.Equal("Loading snap-ins", (string)splash.Invoke((Func<string>)(() => splash.Status.Text)));

			manager.Wait();
			Assert.True(closed.WaitOne(10000), "the splash did not close");
			// After closing, progress calls throw ObjectDisposedException rather than the
			// InvalidOperationException seen before the splash showed.
			Assert.Throws<ObjectDisposedException>(() => manager.UpdateProgress());
			Assert.True(splash.IsDisposed);
		}

		[Fact]
		public void ShowForm_RejectsANegativeDelayOrAnEmptyDuration_AndAnEndlessSplashCannotBeAwaited()
		{
			Func<ISplashForm> creator = () => new UnshownSplash();
			// A negative delay and a zero duration are both rejected when ShowForm is called.
			Assert.Throws<ArgumentOutOfRangeException>(() => SplashManager.ShowForm<ISplashForm>(TimeSpan.FromSeconds(-1), creator));
			Assert.Throws<ArgumentOutOfRangeException>(() => SplashManager.ShowForm<ISplashForm>(TimeSpan.Zero, creator, TimeSpan.Zero));

			// A long delay: the splash is never shown, and disposing cancels it.
			using (ISplashFormManager manager = SplashManager.ShowForm<ISplashForm>(TimeSpan.FromMinutes(1), creator))
			{
				// This manager was given no duration, and Wait throws InvalidOperationException.
				// The progress call throws the same error, since the one-minute delay keeps the
				// splash from showing.
				Assert.Throws<InvalidOperationException>(() => manager.Wait());
				Assert.Throws<InvalidOperationException>(() => manager.UpdateProgress("too early"));
			}
		}
	}
}
