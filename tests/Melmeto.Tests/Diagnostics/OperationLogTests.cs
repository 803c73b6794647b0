/*
 * Tests an operation log kept in files through a FilePersistance attached to an OperationMaster.
 * Operations written by one master are read back, with caption, state and detail messages, by a
 * second master over the same folder. Retention deletes log files whose index file is older than
 * the kept span. The state of an operation keeps its worst level. Each test builds the store with
 * CreateItems before it creates operations, so that the master's Items is the file store.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Melmeto.Diagnostics;
using Melmeto.Diagnostics.Persistance;
using Xunit;

namespace Melmeto.Tests.Diagnostics
{
	public class OperationLogTests : IDisposable
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so each test gets its own empty folder under
		/// the temp path.
		/// </summary>
		private readonly string _folder = Path.Combine(Path.GetTempPath(), "melmeto-oplog-" + Guid.NewGuid().ToString("N"));

		public void Dispose()
		{
			// The check lets Dispose pass for a test that never wrote a file, such as the one that
			// logs without a store.
			if (Directory.Exists(_folder))
				Directory.Delete(_folder, true);
		}

		/// <summary>
		/// Set up as the configuration service does (MelmetoInstallation.CreateOperationMaster).
		/// </summary>
		private FilePersistance CreateItems(OperationMaster master)
		{
			// Retention and rollover are set before the store becomes the master's Items, so the
			// store works under these settings from its first operation.
			var items = new FilePersistance(_folder, master);
			items.Retention.Enabled = true;
			items.Retention.TimeSpan = TimeSpan.FromDays(7);
			items.Rollover.QuantizeTime = true;
			items.Rollover.TimeSpan = TimeSpan.FromHours(24);
			master.Items = items;
			return items;
		}

		[Fact]
		public void OperationIsKeptInTheFolderReadBackAndDroppedAfterRetention()
		{
			var master = new OperationMaster("Configuration Service");
			CreateItems(master);
			var operation = master.CreateNew("Importing deployment file");
			operation.Info("3 policies read");
			operation.Warning("1 policy skipped");
			operation.SetComplete();
			// The first master is disposed before a second one is made over the same folder, so
			// the read-back comes from the files alone.
			master.Dispose();

			var reopened = new OperationMaster("Configuration Service");
			var items = CreateItems(reopened);
			try
			{
				Assert.Equal(1, items.Count);
				var back = items[0];
				Assert.Equal("Importing deployment file", back.Caption);
				// A warning and no error was logged, so the state read back is Warning.
				Assert.Equal(Operation.State.Warning, back.CurrentState);
				Assert.Equal(new[] { "3 policies read", "1 policy skipped" }, back.Detail.Details.Select(d => d.Message));

				// A new operation goes after the one read back.
				reopened.CreateNew("Saving configuration").SetComplete();
				// The operation read back stays at index 0, and the new one is appended at index
				// 1.
				Assert.Equal("Saving configuration", items[1].Caption);

				// The log file last written eight days ago is past the seven days kept.
				var index = Directory.GetFiles(_folder, "*.idx").Single();
				// The index file is backdated eight days, one day past the seven days kept.
				File.SetLastWriteTime(index, DateTime.Now.AddDays(-8));
				// A 50 ms check frequency lets the retention sweep run while the loop below waits.
				items.Retention.CheckFrequency = TimeSpan.FromMilliseconds(50);
				items.Retention.TimeSpan = TimeSpan.FromDays(7);
				// The loop polls up to 100 times at 50 ms, about five seconds. It stops once both
				// the in-memory list and the folder are empty.
				for (var i = 0; i < 100 && (items.Count > 0 || Directory.GetFiles(_folder).Length > 0); i++)
					Thread.Sleep(50);

				Assert.Equal(0, items.Count);
				Assert.Empty(Directory.GetFiles(_folder));
			}
			finally
			{
				reopened.Dispose();
			}
		}

		[Fact]
		public void WarningAfterAnErrorLeavesTheOperationInError()
		{
			var master = new OperationMaster("Configuration Service");
			try
			{
				var operation = master.CreateNew("Saving configuration");
				// Info returns the operation, so Error chains onto the same one.
				operation.Info("Writing backup").Error("Disk full", "System.IO.IOException: Disk full");
				operation.Warning("Backup skipped");
				operation.SetComplete();
				// The later Warning does not lower the state: Error outranks it.
				Assert.Equal(Operation.State.Error, operation.CurrentState);
			}
			finally
			{
				master.Dispose();
			}
		}

		[Fact]
		public void RunningOperationIsServedUntilItCompletesThenKeptInTheFile()
		{
			var master = new OperationMaster("Remote Deployment");
			var items = CreateItems(master);
			var running = master.CreateNew("Importing remote deployment file");
			try
			{
				// While it runs, the store serves the live operation object itself.
				Assert.Same(running, items[0]);
				Assert.Equal(Operation.State.Started, items[0].CurrentState);
				running.Error("Import failed", "System.IO.IOException: locked");
			}
			finally
			{
				master.Dispose();
			}

			var reopened = new OperationMaster("Remote Deployment");
			try
			{
				var back = CreateItems(reopened)[0];
				// After reopening, the item is a new object read from the file, not the one that
				// ran.
				Assert.NotSame(running, back);
				Assert.Equal(Operation.State.Error, back.CurrentState);
				Assert.Equal("Import failed", back.Detail.Details[0].Message);
			}
			finally
			{
				reopened.Dispose();
			}
		}
	}
}
