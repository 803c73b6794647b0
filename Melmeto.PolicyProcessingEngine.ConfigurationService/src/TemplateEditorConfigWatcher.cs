/*
 * Raises ConfigUpdated when the remote template config file in one folder is written. A
 * FileSystemWatcher filtered to that file name reports last-write changes. Each notification
 * pauses the watcher, waits until the file can be opened exclusively, notifies subscribers on the
 * watcher's thread and then resumes watching.
 */
using System;
using System.IO;
using System.Threading;

namespace Melmeto.PolicyProcessingEngine.ConfigurationService
{
	[Serializable]
	internal class TemplateEditorConfigWatcher : IDisposable
	{
		private FileSystemWatcher _watcher;

		string Path { get; set; }

		string ConfigFilePath
		{
			get
			{
				return System.IO.Path.Combine(
					Path, MelmetoDeclaration.RemoteTemplateConfigFileName);
			}
		}

		public bool WatchedFileExists
		{
			get
			{
				return File.Exists(ConfigFilePath);
			}
		}

		public event EventHandler ConfigUpdated;

		public TemplateEditorConfigWatcher(string folderPath)
		{
			Path = folderPath;
			_watcher = MonitorTemplateEditorConfig();
		}

		private FileSystemWatcher MonitorTemplateEditorConfig()
		{
			// _watcher is still null when the constructor calls this, so a new watcher is built
			// there.
			if (_watcher != null) return _watcher;

			var newWatcher = new FileSystemWatcher
						  {
								Path = Path,
								NotifyFilter = NotifyFilters.LastWrite,
								Filter = MelmetoDeclaration.RemoteTemplateConfigFileName
						  };

			newWatcher.Changed += WatcherOnChanged;
			newWatcher.EnableRaisingEvents = true;
			return newWatcher;
		}

		private void UnmonitorTemplateEditorConfig()
		{
			if (_watcher == null) return;

			_watcher.EnableRaisingEvents	= false;
			_watcher.Changed				-= WatcherOnChanged;
			_watcher.Dispose();
			_watcher = null;
		}

		private void WatcherOnChanged(object sender, FileSystemEventArgs fileSystemEventArgs)
		{
			try
			{
				// Turning events off keeps further notifications for the same save from queuing
				// more handler calls while this one waits and notifies.
				_watcher.EnableRaisingEvents = false;
				WaitReady(ConfigFilePath);

				var handler = ConfigUpdated;
				
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}
			finally
			{
				// Copied to a local because Dispose may null the field meanwhile. A watcher that
				// has already been disposed throws ObjectDisposedException, which is ignored.
				var watcher = _watcher;
				if (watcher != null)
				{
					try
					{
						watcher.EnableRaisingEvents = true;
					}
					catch (ObjectDisposedException)
					{
					}
				}
			}
		}

		public void Dispose()
		{
			UnmonitorTemplateEditorConfig();
		}

		/// <summary>
		/// Loops until the file can be opened exclusively, meaning the writer has finished; it
		/// stops waiting when the file is removed or the watcher is disposed.
		/// </summary>
		private void WaitReady(string fileName)
		{
			while (_watcher != null && File.Exists(fileName))
			{
				try
				{
					// FileShare.None fails while any other handle is open on the file; break
					// leaves the loop, and the using block closes the stream at once.
					using (File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.None))
					{
						break;
					}
				}
				catch (FileNotFoundException)
				{
				}
				catch (IOException)
				{
				}
				catch (UnauthorizedAccessException)
				{
				}

				// Every failed open, including the file vanishing between the check and the open,
				// is retried after half a second.
				Thread.Sleep(500);
			}
		}
	}
}
