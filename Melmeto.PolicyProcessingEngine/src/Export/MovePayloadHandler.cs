using System.Collections.Generic;
using System.IO;
using Melmeto.Common.Imaging;
using Melmeto.Compression.FileSystem;
using Melmeto.Compression.Zip;
using System;

namespace Melmeto.PolicyProcessingEngine.Export
{
    /// <summary>
    /// a payload handler that moves folders and files
    /// from one location to another 
    /// </summary>
    public class MovePayloadHandler : IPayloadHandler
    {
        /// <summary>
        /// Each map goes from the source path (the key) to its destination path under NewLocation.
        /// Keys use the default case-sensitive comparer.
        /// </summary>
        private readonly Dictionary<string, string> _files = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _folders = new Dictionary<string, string>();

        /// <summary>
        /// Gets or sets the new location.
        /// </summary>
        /// <value>The new location.</value>
        public string NewLocation { get; set; }

        /// <summary>
        /// Gets a value indicating whether existing files should be overwritten
        /// when performing a disaggregate operation in the move
        /// if the disaggregation is not performed in the <see cref="PerformMove"/>
        /// then this property is not used.
        /// </summary>
        /// <value><c>true</c> if [overwrite existing]; otherwise, <c>false</c>.</value>
        protected virtual bool OverwriteExisting
        {
            get { return false; }
        }

        /// <summary>
        /// Performs the move.
        /// </summary>
        public void PerformMove()
        {
            // Folders are copied before files.
            foreach (var source in _folders)
            {

                var sourceFolder = source.Key;
                if (!Directory.Exists(sourceFolder))
                {
                    // A missing source is replaced by its fallback path. If that is also missing,
                    // the Exists check below skips the entry silently.
                    sourceFolder = FallbackFileLoader.GetFallbackImage(sourceFolder);
                }

                var diskSource = new DiskFolder(sourceFolder);
                var diskDestination = new DiskFolder(source.Value);
                if (diskSource.Exists)
                {
                    diskSource.CopyFilesTo(diskDestination, true, true, null);
                }
            }
            foreach (var source in _files)
            {
                var sourceFile = source.Key;
                if (!File.Exists(sourceFile))
                {
                    sourceFile = FallbackFileLoader.GetFallbackImage(sourceFile);
                }
                // Stops a file from being copied onto itself. The comparison ignores case to suit
                // Windows paths, and it uses the fallback path when one was substituted.
                if (!sourceFile.Equals(source.Value, StringComparison.InvariantCultureIgnoreCase))
                {
                    var diskSource = new DiskFile(sourceFile);
                    var diskDestination = new DiskFile(source.Value);
                    if (diskSource.Exists)
                    {
                        diskSource.CopyTo(diskDestination, true); 
                    }
                }
            }
        }

        /// <summary>
        /// Gets the default local folder path.
        /// </summary>
        /// <returns></returns>
        protected virtual string GetDefaultLocalFolderPath()
        {
            return string.Empty;
        }

        /// <summary>
        /// Adds a file to the aggregate.
        /// </summary>
        /// <param name="file">The file.</param>
        public void AddFile(string file)
        {
            // Empty input, an unset NewLocation or an already-registered path are ignored without
            // error. NewLocation must be set before adding, and the first registration of a path
            // wins.
            if(string.IsNullOrEmpty(file))
                return;
            if(string.IsNullOrEmpty(NewLocation))
                return;
            if(_files.ContainsKey(file))
                return;
            // Only the file name is kept, so same-named files from different folders map to the
            // same destination. A path ending in a separator gives an empty name, and the
            // destination becomes NewLocation itself.
            var fileName = Path.GetFileName(file);
            if (fileName == null) return;
            var destination = Path.Combine(NewLocation, fileName);
            _files.Add(file, destination);
        }

        /// <summary>
        /// Determines whether the payload handler contains a file 
        /// that matches the supplied file path.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>
        /// 	<c>true</c> if the specified key contains file; otherwise, <c>false</c>.
        /// </returns>
        public bool ContainsFile(string key)
        {
            return _files.ContainsKey(key);
        }

        /// <summary>
        /// Extracts the file, and places it in the folder specified.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public string ExtractFile(string key)
        {
            // Throws instead of returning null, so callers should test ContainsFile first.
            if (!_files.ContainsKey(key))
                throw new KeyNotFoundException("There was no matching key in the payload handler for the requested file");
            return _files[key];
        }

        /// <summary>
        /// Adds the folder.
        /// </summary>
        /// <param name="folder">The folder.</param>
        public void AddFolder(string folder)
        {
            // Same guards as AddFile: empty input or an unset NewLocation is ignored.
            if (string.IsNullOrEmpty(folder))
                return;
            if (string.IsNullOrEmpty(NewLocation))
                return;
            if (_folders.ContainsKey(folder))
                return;
            var directoryName = Path.GetFileName(folder);
            if (directoryName == null) return;
            var destination = Path.Combine(NewLocation, directoryName);
            _folders.Add(folder, destination);
        }

        /// <summary>
        /// Determines whether this instance contains the folder 
        /// identified by the key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>
        /// 	<c>true</c> if the specified key contains folder; otherwise, <c>false</c>.
        /// </returns>
        public bool ContainsFolder(string key)
        {
            return _folders.ContainsKey(key);
        }

        /// <summary>
        /// Extracts the folder, and places it in the folder specified.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public string ExtractFolder(string key)
        {
            if (!_folders.ContainsKey(key))
                throw new KeyNotFoundException("There was no matching key in the payload handler for the requested folder");
            return _folders[key];
        }

        /// <summary>
        /// Gets or sets the import location, only used when in regard to modifying policy declarations on import.
        /// </summary>
        /// <value>The import location.</value>
        public string ImportLocation{ get;set; }

        /// <summary>
        /// Aggregates the payload into the zipFolder object.
        /// </summary>
        /// <param name="zipFolder">The zip folder.</param>
        public void Aggregate(string zipFolder)
        {
        }

        /// <summary>
        /// Disaggregates the specified zip folder to its original power.
        /// </summary>
        /// <param name="zipFolder">The zip folder.</param>
        /// <returns></returns>
        public bool Disaggregate(string zipFolder)
        {
            return true;
        }

        /// <summary>
        /// Gets the folders.
        /// </summary>
        /// <value>The folders.</value>
        public IEnumerable<string> GetFolders()
        {
            // This returns the live key view, so adding entries while enumerating throws
            // InvalidOperationException.
            return _folders.Keys;
        }

        /// <summary>
        /// Gets the files.
        /// </summary>
        /// <value>The files.</value>
        public IEnumerable<string> GetFiles()
        {
            return _files.Keys;
        }

        /// <summary>
        /// Nukes the payload.
        /// </summary>
        /// <param name="zipFolder">The zip folder.</param>
        public void NukePayload(string zipFolder)
        {
            // Each entry is checked for null and existence, so an archive missing any of them is
            // left as it is for that entry.
            var zipArchive = new ZipArchive(new DiskFile(zipFolder));
            var payloadFileManifest = zipArchive.GetFile("PayloadFileManifest.xml");
            if (payloadFileManifest != null && payloadFileManifest.Exists)
                payloadFileManifest.Delete();
            var payloadFolderManifest = zipArchive.GetFile("PayloadFolderManifest.xml");
            if (payloadFolderManifest != null && payloadFolderManifest.Exists)
                payloadFolderManifest.Delete();
            var payloadFolder = zipArchive.GetFolder("Payload");
            if (payloadFolder != null && payloadFolder.Exists)
                payloadFolder.Delete();
        }
    }

    /// <summary>
    /// factory for producing handlers that perform moves 
    /// </summary>
    public class MovePayloadHandlerFactory : IPayloadHandlerFactory
    {
        /// <summary>
        /// Gets the default.
        /// </summary>
        /// <value>The default.</value>
        public static readonly MovePayloadHandlerFactory Default = new MovePayloadHandlerFactory();

        /// <summary>
        /// Creates the handler.
        /// </summary>
        /// <returns></returns>
        public virtual IPayloadHandler Create()
        {
            return new MovePayloadHandler();
        }
    }
}
