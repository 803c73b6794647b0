/*
 * Carries extra disk files and folders inside an exported zip and restores them on import. Before
 * export, each added path maps to a fresh GUID string that becomes its entry name under the zip's
 * Payload folder. Aggregate writes that mapping as XML manifests beside it. Disaggregate reads the
 * manifests back and replaces both maps. It copies each entry to an import location under its
 * original leaf name and rewrites each map value to the new disk path. ExtractFile and
 * ExtractFolder therefore return a zip entry name before import and a local path after it, keyed
 * by the original source path.
 */
using System;
using System.Collections.Generic;
using Melmeto.Compression.FileSystem;
using Melmeto.Compression.Zip;
using Melmeto.Common;
using System.Windows.Forms;
using System.IO;

namespace Melmeto.PolicyProcessingEngine.Export
{
	public class PayloadHandler : IPayloadHandler
	{
		#region Private Fields
		private Dictionary<string, string> _files = new Dictionary<string, string>();
		private Dictionary<string, string> _folders = new Dictionary<string, string>();
		/// <summary>
		/// Static, so the folder last chosen in the dialog is shared by every instance.
		/// </summary>
		private static string _lastPlace = string.Empty;
		#endregion

		public PayloadHandler()
		{ }

		#region Payload Handling

		public void AddFile(string file)
		{
			// Adding a path already present keeps its first GUID; paths compare case-sensitively,
			// since the dictionary uses the default string comparer.
			if (!_files.ContainsKey(file))
			{
				Guid key = Guid.NewGuid();
				_files.Add(file, key.ToString());
			}
		}

		public bool ContainsFile(string key)
		{
			return _files.ContainsKey(key);
		}

		/// <summary>
		/// Throws KeyNotFoundException rather than returning null for a path that was never added
		/// or imported.
		/// </summary>
		public string ExtractFile(string key)
		{
			if (!_files.ContainsKey(key))
			{
				throw new KeyNotFoundException("There was no matching key in the payload handler for the requested file");
			}

			return _files[key];
		}

		public void AddFolder(string folder)
		{
			if (!_folders.ContainsKey(folder))
			{
				Guid key = Guid.NewGuid();
				_folders.Add(folder, key.ToString());
			}
		}

		public bool ContainsFolder(string key)
		{
			return _folders.ContainsKey(key);
		}

		public string ExtractFolder(string key)
		{
			if (!_folders.ContainsKey(key))
			{
				throw new KeyNotFoundException("There was no matching key in the payload handler for the requested folder");
			}

			return _folders[key];
		}

		private bool HasPayload
		{
			get { return _files.Count + _folders.Count > 0; }
		}

		public string ImportLocation
		{
			get;
			set;
		}

		#endregion
		#region Public Methods

		public void Aggregate(string zipFolder)
		{
			ZipArchive zipArchive = new ZipArchive(new DiskFile(zipFolder));
			AbstractFolder folder = zipArchive.CreateFolder("Payload");

			Dictionary<string, string>.Enumerator folders = _folders.GetEnumerator();
			while (folders.MoveNext())
			{
				AbstractFolder f = folder.CreateFolder(folders.Current.Value);

				DiskFolder diskFolder = new DiskFolder(folders.Current.Key);

				diskFolder.CopyFilesTo(f, false, true);
			}
			
			Dictionary<string, string>.Enumerator files = _files.GetEnumerator();
			while (files.MoveNext())
			{
				AbstractFile f = folder.CreateFile(files.Current.Value, false);

				DiskFile diskFile = new DiskFile(files.Current.Key);

				diskFile.CopyTo(f, true);
			}

			DictionarySerializer<string, string> serializer = new DictionarySerializer<string, string>();
			
			// A manifest is written only for a non-empty map, and Disaggregate skips reading any
			// manifest that is absent.
			if (_files.Count > 0)
			{
				using (Stream fileWriter = zipArchive.CreateFile("PayloadFileManifest.xml", true).OpenWrite(true))
				{
					serializer.Serialize(_files, fileWriter);
				}
			}

			if (_folders.Count > 0)
			{
				using (Stream folderWriter = zipArchive.CreateFile("PayloadFolderManifest.xml", true).OpenWrite(true))
				{
					serializer.Serialize(_folders, folderWriter);
				}
			}
		}

		/// <summary>
		/// The default implementation shows a folder browser preselected with
		/// GetDefaultLocalFolderPath.
		/// </summary>
		protected virtual string GetLocalFolder()
		{
			string path = string.Empty;
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				dialog.Description = "The file being imported contains related files and/or folders that need to reside on your computer. Please select a folder where these items can be extracted to.";
				dialog.SelectedPath = GetDefaultLocalFolderPath();

				// Cancelling leaves path empty, which Disaggregate treats as the user declining
				// the import.
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					path = _lastPlace = dialog.SelectedPath;
				}
			}
			return path;
		}

		protected virtual bool OverwriteExisting
		{
			get { return false; }
		}

		protected virtual string GetDefaultLocalFolderPath()
		{
			return string.Empty;
		}

		public bool Disaggregate(string zipFolder)
		{

			// Extract the manifests... (which map the files stored in the zip back to their original source)
			ZipArchive zipArchive = new ZipArchive(new DiskFile(zipFolder));
			DictionarySerializer<string, string> serializer = new DictionarySerializer<string, string>();

			AbstractFile fileManifestFile = zipArchive.GetFile("PayloadFileManifest.xml");
			if ((fileManifestFile != null) && (fileManifestFile.Exists))
			{
				using (Stream fileReader = fileManifestFile.OpenRead())
				{
					_files = serializer.Deserialize(fileReader);
				}
			}

			AbstractFile folderManifestFile = zipArchive.GetFile("PayloadFolderManifest.xml");
			if ((folderManifestFile != null) && (folderManifestFile.Exists))
			{
				using (Stream folderReader = zipArchive.GetFile("PayloadFolderManifest.xml").OpenRead())
				{
					_folders = serializer.Deserialize(folderReader);
				}
			}

			if (!HasPayload)
			{
				// Nothing more to do.
				return true;
			}

			// Now a final check on our import location:
			string importLocation = ImportLocation;

			if (string.IsNullOrEmpty(importLocation))
			{
				// We have a payload to write out but don't know anything about where to write it to....
				importLocation = GetLocalFolder();
				if (string.IsNullOrEmpty(importLocation))
				{
					// The user "Cancelled"...
					return false;
				}
				// Storing the chosen folder lets later Disaggregate calls on this handler reuse it
				// without asking again.
				ImportLocation = importLocation;
			}

			AbstractFolder payloadFolder = zipArchive.GetFolder("Payload");

			// Enumerates a copy because the loop reassigns values in _folders, which would
			// invalidate an enumerator over the map itself.
			Dictionary<string, string> folders = new Dictionary<string, string>(_folders);
			foreach (KeyValuePair<string, string> folder in folders)
			{
				AbstractFolder zippedFolder = payloadFolder.GetFolder(folder.Value);

				string newFolder = Path.Combine(importLocation, Path.GetFileName(folder.Key));
				int i;
				string realNewFolder;
				// Folders are always renamed on a clash, whatever OverwriteExisting says: if
				// C:\Import\Docs exists, C:\Import\Docs (1), then (2), and so on are tried until
				// one is free.
				if (Directory.Exists(newFolder))
				{
					i = 1;
					do
					{
						realNewFolder = string.Format("{0} ({1})", newFolder, i);
						++i;
					} while (Directory.Exists(realNewFolder));
					newFolder = realNewFolder;
				}

				_folders[folder.Key] = newFolder;
				DiskFolder diskFolder = new DiskFolder(newFolder);

				zippedFolder.CopyFilesTo(diskFolder, false, true);
			}

			Dictionary<string, string> files = new Dictionary<string, string>(_files);
			foreach (KeyValuePair<string, string> file in files)
			{
				AbstractFile zippedFile = payloadFolder.GetFile(file.Value);

				string newFile = Path.Combine(importLocation, Path.GetFileName(file.Key));
				int i;
				string realNewFile;
				// Files are renamed only when OverwriteExisting is false: with report.txt present,
				// report (1).txt is tried next, then report (2).txt. Two sources with the same
				// leaf name also clash this way, since the first is already written when the
				// second is checked.
				if (!OverwriteExisting && File.Exists(newFile))
				{
					i = 1;
					do
					{
						realNewFile = Path.Combine(importLocation, string.Format("{0} ({1}){2}",
							Path.GetFileNameWithoutExtension(newFile), i, Path.GetExtension(newFile)));
						++i;
					} while (File.Exists(realNewFile));
					newFile = realNewFile;
				}

				// After import the map points each original path at the place the file was
				// actually written.
				_files[file.Key] = newFile;
				DiskFile diskFile = new DiskFile(newFile);

				zippedFile.CopyTo(diskFile, true);
			}
			// False is returned only when a location had to be chosen and none was.
			return true;
		}

		/// <summary>
		/// Keys are original source paths, both before and after Disaggregate.
		/// </summary>
		public IEnumerable<string> GetFolders()
		{ 
			return _folders.Keys;
		}

		public IEnumerable<string> GetFiles()
		{
			return _files.Keys;
		}

		/// <summary>
		/// Removes both manifests and the Payload folder from the zip, leaving the handler's maps
		/// unchanged.
		/// </summary>
		public void NukePayload(string zipFolder)
		{
			ZipArchive zipArchive = new ZipArchive(new DiskFile(zipFolder));

			AbstractFile fileManifestFile = zipArchive.GetFile("PayloadFileManifest.xml");
			if ((fileManifestFile != null) && (fileManifestFile.Exists))
			{
				fileManifestFile.Delete();
			}

			AbstractFile folderManifestFile = zipArchive.GetFile("PayloadFolderManifest.xml");
			if ((folderManifestFile != null) && (folderManifestFile.Exists))
			{
				folderManifestFile.Delete();
			}

			AbstractFolder payloadFolder = zipArchive.GetFolder("Payload");
			if ((payloadFolder != null) && (payloadFolder.Exists))
				payloadFolder.Delete();
		}
		#endregion
	}
}
