namespace Melmeto.Compression.Zip
{
    using System;
    using System.Collections.Generic;
    using Melmeto.Compression.FileSystem;
    using Melmeto.Compression.FileSystem.Quick;
    using Melmeto.Compression.Zip.Sfx;

    /// <summary>
    /// Provides the easiest methods to perform advanced operations with a zip file on a hard drive.
    /// </summary>
    public static class QuickZip
    {
        /// <summary>
        /// Indicates the item list folder.
        /// </summary>
        private static MultipleItemListFolder mg_multipleItemListFolder;

        /// <summary>
        /// Indicates the QuickZip compression action.
        /// </summary>
        private static QuickZipCompression mg_quickZipCompression = new QuickZipCompression();

        /// <summary>
        /// Gets the contents of a zip file.
        /// </summary>
        /// <param name="zipFileName">The full name of the zip file.</param>
        /// <param name="fileMasks">The files that compose the item list.
        /// You can use file wildcards (* and ?)</param>
        /// <returns>An array of QuickZipItem objects that represents the contents of the zip file.</returns>
        public static QuickZipItem[] GetZipContents(string zipFileName, params string[] fileMasks)
        {
            // Forwards with an empty decryption password and recursive search enabled.
            return GetZipContents(zipFileName, string.Empty, true, fileMasks);
        }

        /// <summary>
        /// Gets the contents of a zip file.
        /// </summary>
        /// <param name="zipFileName">The full name of the zip file.</param>
        /// <param name="recursive">Enables or disables recursive search.</param>
        /// <param name="fileMasks">The files that compose the item list.
        /// You can use file wildcards (* and ?)</param>
        /// <returns>An array of QuickZipItem objects that represents the contents of the zip file.</returns>
        public static QuickZipItem[] GetZipContents(string zipFileName, bool recursive, params string[] fileMasks)
        {
            return GetZipContents(zipFileName, string.Empty, recursive, fileMasks);
        }
        
        /// <summary>
        /// Gets the contents of a zip file.
        /// </summary>
        /// <param name="zipFileName">The full name of the zip file.</param>
        /// <param name="decryptionPassword">The default decryption password if the zip file is encrypted.</param>
        /// <param name="recursive">Enables or disables recursive search.</param>
        /// <param name="fileMasks">The files that compose the item list.
        /// You can use file wildcards (* and ?)</param>
        /// <returns>An array of QuickZipItem objects that represents the contents of the zip file.</returns>
        public static QuickZipItem[] GetZipContents
            (string zipFileName, string decryptionPassword, bool recursive, params string[] fileMasks)
        {
            QuickZipItem[] zipItemArray = null;

            // Listing registers no callbacks, but the shared user data is still cleared so nothing
            // from an earlier Zip or Unzip call is kept.
            mg_quickZipCompression.ResetUserData();

            try
            {
                if (zipFileName == null)
                {
                    throw new ArgumentNullException("zipFileName");
                }

                if (decryptionPassword == null)
                {
                    throw new ArgumentNullException("decryptionPassword");
                }

                // Zip does not check for an existing file; listing, extracting and removing all
                // require one.
                DiskFile zipFile = new DiskFile(zipFileName);
                if (!zipFile.Exists)
                {
                    throw new ArgumentException("The zip file must exist.", "zipFileName");
                }

                ZipEvents zipEvents = new ZipEvents();

                ZipArchive zipFolder = new ZipArchive(zipEvents, null, zipFile);
                zipFolder.DefaultDecryptionPassword = decryptionPassword;

                // Only zipped files become items here; OnGetFolderContentItemFound returns null
                // for anything else.
                AbstractQuickActionItem[] quickItems = 
                    mg_quickZipCompression.GetFolderContents(zipFolder, recursive, fileMasks);

                // Each item is cast, so every non-null item must already be a QuickZipItem; a null
                // item converts to null.
                zipItemArray = Array.ConvertAll(quickItems, new Converter<AbstractQuickActionItem,
                    QuickZipItem>(ConvertToQuickZipItem));
            }
            catch (FileSystemException e)
            {
                // Only FileSystemException is wrapped; the argument checks above throw through
                // unchanged.
                throw new QuickZipException("An error occurred while removing files from the zip file.", e);
            }

            // Callers always receive an array, empty rather than null.
            if (zipItemArray == null)
            {
                zipItemArray = new QuickZipItem[0];
            }

            return zipItemArray;
        }

        /// <summary>
        /// Compresses files into a new zip file without encryption.
        /// </summary>
        /// <param name="zipFileName">The full name of the zip file.</param>
        /// <param name="filesToZip">The list of files to compress. 
        /// You can use file wildcards (* and ?).</param>
        public static void Zip(string zipFileName, params string[] filesToZip)
        {
            // Defaults: Compatible encryption method, replace existing files, recurse into
            // subfolders and preserve paths.
            Zip(zipFileName, string.Empty, EncryptionMethod.Compatible, true, true, true, filesToZip);
        }

        /// <summary>
        /// Compresses files into a zip file.
        /// </summary>
        /// <param name="zipFileName">The full name of the zip file.</param>
        /// <param name="replaceExistingFiles">Enable or disable replacing existing files in the zip file.</param>
        /// <param name="recursive">Enables or disables recursive compression in subfolders.</param>
        /// <param name="preservePaths">Indicates if the method stores full path folder names.
        /// Set this to true when you add files to an existing zip file.</param>
        /// <param name="filesToZip">The list of files to compress. 
        /// You can use file wildcards (* and ?).</param>
        public static void Zip(string zipFileName, bool replaceExistingFiles,
            bool recursive, bool preservePaths, params string[] filesToZip)
        {
            Zip(zipFileName, string.Empty, EncryptionMethod.Compatible, replaceExistingFiles, recursive,
                preservePaths, filesToZip);
        }

        /// <summary>
        /// Compresses files into a zip file.
        /// </summary>
        /// <param name="zipFileName">The full name of the zip file.</param>
        /// <param name="encryptionPassword">The encryption password.</param>
        /// <param name="replaceExistingFiles">Enable or disable replacing existing files in the zip file.</param>
        /// <param name="recursive">Enables or disables recursive compression in subfolders.</param>
        /// <param name="preservePaths">Indicates if the method stores full path folder names.
        /// Set this to true when you add files to an existing zip file.</param>
        /// <param name="filesToZip">The list of files to compress. 
        /// You can use file wildcards (* and ?).</param>
        public static void Zip(string zipFileName, string encryptionPassword, 
            bool replaceExistingFiles, bool recursive, bool preservePaths, params string[] filesToZip)
        {
            // Deflated is the compression method for every overload that does not take one.
            Zip(zipFileName, encryptionPassword, EncryptionMethod.Compatible,
                Melmeto.Compression.Compression.CompressionMethod.Deflated,
                replaceExistingFiles, recursive, preservePaths, filesToZip);
        }

        /// <summary>
        /// Compresses files into a zip file.
        /// </summary>
        /// <param name="zipFileName">The full name of the zip file.</param>
        /// <param name="encryptionPassword">The encryption password.</param>
        /// <param name="encryptionMethod">The encryption method.</param>
        /// <param name="replaceExistingFiles">Enable or disable replacing existing files in the zip file.</param>
        /// <param name="recursive">Enables or disables recursive compression in subfolders.</param>
        /// <param name="preservePaths">Indicates if the method stores full path folder names.
        /// Set this to true when you add files to an existing zip file.</param>
        /// <param name="filesToZip">The list of files to compress. 
        /// You can use file wildcards (* and ?).</param>
        public static void Zip(string zipFileName, string encryptionPassword, EncryptionMethod encryptionMethod,
            bool replaceExistingFiles, bool recursive, bool preservePaths, params string[] filesToZip)
        {
            // Forwards with splitSize 0 and SplitNameFormat.None, a pair the split check in the
            // full overload accepts.
            Zip(zipFileName, encryptionPassword, encryptionMethod, replaceExistingFiles, recursive, preservePaths,
                0L, SplitNameFormat.None, filesToZip);
        }

        /// <summary>
        /// Compresses files into a zip file.
        /// </summary>
        /// <param name="zipFileName">The full name of the zip file.</param>
        /// <param name="encryptionPassword">The encryption password.</param>
        /// <param name="encryptionMethod">The encryption method.</param>
        /// <param name="compressionMethod">The compression method.</param>
        /// <param name="replaceExistingFiles">Enable or disable replacing existing files in the zip file.</param>
        /// <param name="recursive">Enables or disables recursive compression in subfolders.</param>
        /// <param name="preservePaths">Indicates if the method stores full path folder names.
        /// Set this to true when you add files to an existing zip file.</param>
        /// <param name="filesToZip">The list of files to compress. 
        /// You can use file wildcards (* and ?).</param>
        public static void Zip(string zipFileName, string encryptionPassword, EncryptionMethod encryptionMethod,
            Melmeto.Compression.Compression.CompressionMethod compressionMethod,
            bool replaceExistingFiles, bool recursive, bool preservePaths, params string[] filesToZip)
        {
            Zip(zipFileName, encryptionPassword, encryptionMethod, compressionMethod,
                replaceExistingFiles, recursive, preservePaths, 0L, SplitNameFormat.None,
                null, null, null, null, null, filesToZip);
        }

        /// <summary>
        /// Compresses files into a zip file.
        /// </summary>
        /// <param name="zipFileName">The full name of the zip file.</param>
        /// <param name="encryptionPassword">The encryption password.</param>
        /// <param name="replaceExistingFiles">Enable or disable replacing existing files in the zip file.</param>
        /// <param name="recursive">Enables or disables recursive compression in subfolders.</param>
        /// <param name="preservePaths">Indicates if the method stores full path folder names.
        /// Set this to true when you add files to an existing zip file.</param>
        /// <param name="splitSize">The split disk size. Use 0 to generate a split zip file without splitting it onto several disks.</param>
        /// <param name="splitNameFormat">The format for the name of the split disks.</param>
        /// <param name="filesToZip">The list of files to compress. 
        /// You can use file wildcards (* and ?).</param>
        public static void Zip(string zipFileName, string encryptionPassword,
            bool replaceExistingFiles, bool recursive,
            bool preservePaths, long splitSize, SplitNameFormat splitNameFormat, params string[] filesToZip)
        {
            Zip(zipFileName, encryptionPassword, EncryptionMethod.Compatible,
                Melmeto.Compression.Compression.CompressionMethod.Deflated,
                replaceExistingFiles, recursive, preservePaths, splitSize, splitNameFormat,
                null, null, null, null, null, filesToZip);
        }

        /// <summary>
        /// Compresses files into a zip file.
        /// </summary>
        /// <param name="zipFileName">The full name of the zip file.</param>
        /// <param name="encryptionPassword">The encryption password.</param>
        /// <param name="encryptionMethod">The encryption method.</param>
        /// <param name="replaceExistingFiles">Enable or disable replacing existing files in the zip file.</param>
        /// <param name="recursive">Enables or disables recursive compression in subfolders.</param>
        /// <param name="preservePaths">Indicates if the method stores full path folder names.
        /// Set this to true when you add files to an existing zip file.</param>
        /// <param name="splitSize">The split disk size. Use 0 to generate a split zip file without splitting it onto several disks.</param>
        /// <param name="splitNameFormat">The format for the name of the split disks.</param>
        /// <param name="filesToZip">The list of files to compress. 
        /// You can use file wildcards (* and ?).</param>
        public static void Zip(string zipFileName, string encryptionPassword,
            EncryptionMethod encryptionMethod,
            bool replaceExistingFiles, bool recursive,
            bool preservePaths, long splitSize, SplitNameFormat splitNameFormat, params string[] filesToZip)
        {
            Zip(zipFileName, encryptionPassword, encryptionMethod,
                Melmeto.Compression.Compression.CompressionMethod.Deflated,
                replaceExistingFiles, recursive, preservePaths, splitSize, splitNameFormat,
                null, null, null, null, null, filesToZip);
        }

        /// <summary>
        /// Compresses files into a zip file.
        /// </summary>
        /// <param name="zipFileName">The full name of the zip file.</param>
        /// <param name="encryptionPassword">The encryption password.</param>
        /// <param name="replaceExistingFiles">Enable or disable replacing existing files in the zip file.</param>
        /// <param name="recursive">Enables or disables recursive compression in subfolders.</param>
        /// <param name="preservePaths">Indicates if the method stores full path folder names.
        /// Set this to true when you add files to an existing zip file.</param>
        /// <param name="diskRequiredCallback">The disk required callback method.</param>
        /// <param name="userParams">User parameters.</param>
        /// <param name="filesToZip">The list of files to compress. 
        /// You can use file wildcards (* and ?).</param>
        public static void Zip(string zipFileName, string encryptionPassword,
            bool replaceExistingFiles, bool recursive, bool preservePaths,
            DiskRequiredCallback diskRequiredCallback, object userParams, params string[] filesToZip)
        {
            // No split, no SFX prefix and no progress callbacks; only the disk callback and
            // userParams are passed on.
            Zip(zipFileName, encryptionPassword, EncryptionMethod.Compatible,
                Melmeto.Compression.Compression.CompressionMethod.Deflated,
                replaceExistingFiles, recursive, preservePaths, 0L, SplitNameFormat.None,
                null, diskRequiredCallback, null, null, userParams, filesToZip);
        }

        /// <summary>
        /// Compresses files into a zip file.
        /// </summary>
        /// <param name="zipFileName">The full name of the zip file.</param>
        /// <param name="encryptionPassword">The encryption password.</param>
        /// <param name="encryptionMethod">The encryption method.</param>
        /// <param name="replaceExistingFiles">Enable or disable replacing existing files in the zip file.</param>
        /// <param name="recursive">Enables or disables recursive compression in subfolders.</param>
        /// <param name="preservePaths">Indicates if the method stores full path folder names.
        /// Set this to true when you add files to an existing zip file.</param>
        /// <param name="diskRequiredCallback">The disk required callback method.</param>
        /// <param name="userParams">User parameters.</param>
        /// <param name="filesToZip">The list of files to compress. 
        /// You can use file wildcards (* and ?).</param>
        public static void Zip(string zipFileName, string encryptionPassword, EncryptionMethod encryptionMethod,
            bool replaceExistingFiles, bool recursive, bool preservePaths,
            DiskRequiredCallback diskRequiredCallback, object userParams, params string[] filesToZip)
        {
            Zip(zipFileName, encryptionPassword, encryptionMethod,
                Melmeto.Compression.Compression.CompressionMethod.Deflated,
                replaceExistingFiles, recursive, preservePaths, 0L, SplitNameFormat.None,
                null, diskRequiredCallback, null, null, userParams, filesToZip);
        }

        /// <summary>
        /// Compresses files into a zip file.
        /// </summary>
        /// <param name="zipFileName">The full name of the zip file.</param>
        /// <param name="encryptionPassword">The encryption password.</param>
        /// <param name="encryptionMethod">The encryption method.</param>
        /// <param name="replaceExistingFiles">Enable or disable replacing existing files in the zip file.</param>
        /// <param name="recursive">Enables or disables recursive compression in subfolders.</param>
        /// <param name="preservePaths">Indicates if the method stores full path folder names.
        /// Set this to true when you add files to an existing zip file.</param>
        /// <param name="splitSize">The split disk size. Use 0 to generate a split zip file without splitting it onto several disks.</param>
        /// <param name="splitNameFormat">The format for the name of the split disks.</param>
        /// <param name="diskRequiredCallback">The disk required callback method.</param>
        /// <param name="userParams">User parameters.</param>
        /// <param name="filesToZip">The list of files to compress. 
        /// You can use file wildcards (* and ?).</param>
        internal static void Zip(string zipFileName, string encryptionPassword, EncryptionMethod encryptionMethod,
            bool replaceExistingFiles, bool recursive, bool preservePaths, long splitSize, SplitNameFormat splitNameFormat,
            DiskRequiredCallback diskRequiredCallback, object userParams, params string[] filesToZip)
        {
            Zip(zipFileName, encryptionPassword, encryptionMethod,
                Melmeto.Compression.Compression.CompressionMethod.Deflated,
                replaceExistingFiles, recursive, preservePaths, splitSize, splitNameFormat,
                null, diskRequiredCallback, null, null, userParams, filesToZip);
        }

        /// <summary>
        /// Compresses files into a self extractive zip file.
        /// </summary>
        /// <param name="zipFileName">The full name of the zip file.</param>
        /// <param name="encryptionPassword">The encryption password.</param>
        /// <param name="replaceExistingFiles">Enable or disable replacing existing files in the zip file.</param>
        /// <param name="recursive">Enables or disables recursive compression in subfolders.</param>
        /// <param name="preservePaths">Indicates if the method stores full path folder names.
        /// Set this to true when you add files to an existing zip file.</param>
        /// <param name="sfx">The SFX prefix</param>
        /// <param name="filesToZip">The list of files to compress. 
        /// You can use file wildcards (* and ?).</param>
        public static void Zip(string zipFileName, string encryptionPassword,
            bool replaceExistingFiles, bool recursive, bool preservePaths,
            XceedSfxPrefix sfx, params string[] filesToZip)
        {
            // Forwards to the SFX overload with no disk callback and no userParams.
            Zip(zipFileName, encryptionPassword, replaceExistingFiles, recursive, preservePaths,
                sfx, null, null, filesToZip);
        }

        /// <summary>
        /// Compresses files into a self extractive zip file.
        /// </summary>
        /// <param name="zipFileName">The full name of the zip file.</param>
        /// <param name="encryptionPassword">The encryption password.</param>
        /// <param name="replaceExistingFiles">Enable or disable replacing existing files in the zip file.</param>
        /// <param name="recursive">Enables or disables recursive compression in subfolders.</param>
        /// <param name="preservePaths">Indicates if the method stores full path folder names.
        /// Set this to true when you add files to an existing zip file.</param>
        /// <param name="sfx">The SFX prefix</param>
        /// <param name="diskRequiredCallback">The disk required callback method.</param>
        /// <param name="userParams">User parameters.</param>
        /// <param name="filesToZip">The list of files to compress. 
        /// You can use file wildcards (* and ?).</param>
        public static void Zip(string zipFileName, string encryptionPassword,
            bool replaceExistingFiles, bool recursive, bool preservePaths,
            XceedSfxPrefix sfx, DiskRequiredCallback diskRequiredCallback, object userParams, params string[] filesToZip)
        {
            // Splitting stays off here, and the SFX check on BZip2 and PPMd cannot trigger because
            // Deflated is fixed.
            Zip(zipFileName, encryptionPassword, EncryptionMethod.Compatible,
                Melmeto.Compression.Compression.CompressionMethod.Deflated,
                replaceExistingFiles, recursive, preservePaths, 0L, SplitNameFormat.None,
                sfx, diskRequiredCallback, null, null, userParams, filesToZip);
        }

        /// <summary>
        /// Compresses files into a zip file.
        /// </summary>
        /// <param name="zipFileName">The full name of the zip file.</param>
        /// <param name="encryptionPassword">The encryption password.</param>
        /// <param name="encryptionMethod">The encryption method.</param>
        /// <param name="replaceExistingFiles">Enable or disable replacing existing files in the zip file.</param>
        /// <param name="recursive">Enables or disables recursive compression in subfolders.</param>
        /// <param name="preservePaths">Indicates if the method stores full path folder names.
        /// Set this to true when you add files to an existing zip file.</param>
        /// <param name="splitSize">The split disk size. Use 0 to generate a split zip file without splitting it onto several disks.</param>
        /// <param name="splitNameFormat">The format for the name of the split disks.</param>
        /// <param name="sfx">The SFX prefix</param>
        /// <param name="diskRequiredCallback">The disk required callback method.</param>
        /// <param name="byteProgressionCallback">The byte progression callback.</param>
        /// <param name="itemProgressionCallback">The item progression callback.</param>
        /// <param name="userParams">User parameters.</param>
        /// <param name="filesToZip">The list of files to compress. 
        /// You can use file wildcards (* and ?).</param>
        public static void Zip(string zipFileName, string encryptionPassword, EncryptionMethod encryptionMethod,
            bool replaceExistingFiles, bool recursive, bool preservePaths, 
            long splitSize, SplitNameFormat splitNameFormat, XceedSfxPrefix sfx,
            DiskRequiredCallback diskRequiredCallback, ByteProgressionCallback byteProgressionCallback,
            ItemProgressionCallback itemProgressionCallback, object userParams, params string[] filesToZip)
        {
            Zip(zipFileName, encryptionPassword, encryptionMethod,
                Melmeto.Compression.Compression.CompressionMethod.Deflated,
                replaceExistingFiles, recursive, preservePaths, splitSize, splitNameFormat,
                sfx, diskRequiredCallback, byteProgressionCallback, itemProgressionCallback, userParams, filesToZip);
        }

        /// <summary>
        /// Compresses files into a zip file.
        /// </summary>
        /// <param name="zipFileName">The full name of the zip file.</param>
        /// <param name="encryptionPassword">The encryption password.</param>
        /// <param name="encryptionMethod">The encryption method.</param>
        /// <param name="compressionMethod">Compression method.</param>
        /// <param name="replaceExistingFiles">Enable or disable replacing existing files in the zip file.</param>
        /// <param name="recursive">Enables or disables recursive compression in subfolders.</param>
        /// <param name="preservePaths">Indicates if the method stores full path folder names.
        /// Set this to true when you add files to an existing zip file.</param>
        /// <param name="splitSize">The split disk size. Use 0 to generate a split zip file without splitting it onto several disks.</param>
        /// <param name="splitNameFormat">The format for the name of the split disks.</param>
        /// <param name="sfx">The SFX prefix</param>
        /// <param name="diskRequiredCallback">The disk required callback method.</param>
        /// <param name="byteProgressionCallback">The byte progression callback.</param>
        /// <param name="itemProgressionCallback">The item progression callback.</param>
        /// <param name="userParams">User parameters.</param>
        /// <param name="filesToZip">The list of files to compress. 
        /// You can use file wildcards (* and ?).</param>
        public static void Zip(string zipFileName, string encryptionPassword,
            EncryptionMethod encryptionMethod, Melmeto.Compression.Compression.CompressionMethod compressionMethod,
            bool replaceExistingFiles, bool recursive, bool preservePaths,
            long splitSize, SplitNameFormat splitNameFormat, XceedSfxPrefix sfx,
            DiskRequiredCallback diskRequiredCallback, ByteProgressionCallback byteProgressionCallback,
            ItemProgressionCallback itemProgressionCallback, object userParams, params string[] filesToZip)
        {
            // The callback table lives in one static instance shared by every call, so it is
            // cleared before any validation. A call that throws on its arguments still leaves no
            // callbacks from an earlier call behind for the event handlers to find.
            mg_quickZipCompression.ResetUserData();

            try
            {
                if (zipFileName == null)
                {
                    throw new ArgumentNullException("zipFileName");
                }

                if (encryptionPassword == null)
                {
                    throw new ArgumentNullException("encryptionPassword");
                }

                // Rejects integers cast to EncryptionMethod that name no member, so an
                // out-of-range value never reaches DefaultEncryptionMethod.
                if (!Enum.IsDefined(typeof(EncryptionMethod), encryptionMethod))
                {
                    throw new ArgumentException("Unknown encryption method.");
                }

                // A positive splitSize needs a naming scheme for the extra parts, e.g. splitSize
                // 1000000 with SplitNameFormat.None is rejected. With splitSize 0 any format is
                // accepted.
                if (splitSize > 0 && splitNameFormat == SplitNameFormat.None)
                {
                    throw new ArgumentException(
                        "The splitNameFormat cannot be None if splitSize is greater than 0.", "splitNameFormat");
                }

                // Only null is rejected here; an empty array is passed on to the item list
                // creation.
                if (filesToZip == null)
                {
                    throw new ArgumentNullException("filesToZip");
                }

                ZipEvents zipEvents = new ZipEvents();

                if (diskRequiredCallback != null)
                {
                    // Each handler is attached only together with its user-data entry. The
                    // handlers read the entry by key and cast slot 0 to the callback and slot 1 to
                    // userParams, so the key strings and the slot order must match between these
                    // AddUserData calls and the handlers.
                    zipEvents.DiskRequired += new DiskRequiredEventHandler(OnDiskRequired);
                    mg_quickZipCompression.AddUserData("DiskRequired", new object[] { diskRequiredCallback, userParams });
                }

                if (byteProgressionCallback != null)
                {
                    zipEvents.ByteProgression += new ByteProgressionEventHandler(OnByteProgression);
                    mg_quickZipCompression.AddUserData("ByteProgression", new object[] { byteProgressionCallback, userParams });
                }

                if (itemProgressionCallback != null)
                {
                    zipEvents.ItemProgression += new ItemProgressionEventHandler(OnItemProgression);
                    mg_quickZipCompression.AddUserData("ItemProgression", new object[] { itemProgressionCallback, userParams });
                }

                DiskFile zipFile = new DiskFile(zipFileName);
                ZipArchive zipArchive = new ZipArchive(zipEvents, null, zipFile);

                // An archive spread over more than one disk is refused here, before any archive
                // setting is changed and before any file is written.
                if (zipArchive.DiskNumber > 1)
                {
                    throw new NotSupportedException("QuickZip does not support updating spanned or split zip files.");
                }

                // Spanning is enabled only when the caller can answer disk requests; without a
                // callback there is nobody to ask for the next disk.
                zipArchive.AllowSpanning = diskRequiredCallback != null;
                zipArchive.DefaultEncryptionPassword = encryptionPassword;
                zipArchive.DefaultEncryptionMethod = encryptionMethod;
                // The strength is fixed at 256 on every call, whichever encryptionMethod is
                // passed; no overload lets the caller choose it.
                zipArchive.DefaultEncryptionStrength = 256;
                zipArchive.SplitNameFormat = splitNameFormat;
                zipArchive.SplitSize = splitSize;

                if (sfx != null)
                {
                    // Checked before DefaultCompressionMethod is assigned and before the batch
                    // starts, so a rejected combination writes no file and never sets the
                    // compression method.
                    if (compressionMethod == Melmeto.Compression.Compression.CompressionMethod.BZip2
                        || compressionMethod == Melmeto.Compression.Compression.CompressionMethod.PPMd)
                    {
                        throw new NotSupportedException("SFX module does not support BZip2 and PPMd compression methods");
                    }
                }

                zipArchive.DefaultCompressionMethod = compressionMethod;

                using (AutoBatchUpdate batchUpdate = new AutoBatchUpdate(zipArchive))
                {
                    if (sfx != null)
                    {
                        zipArchive.SfxPrefix = sfx;
                    }

                    // The zip file itself must never be added to its own contents.
                    FullNameFilter zipFileFilter = new FullNameFilter(zipFile.FullName);
                    // The same exclusion filter is used twice: when the paths are expanded into
                    // items and again as the filter for the copy, so the archive is kept out at
                    // both stages, even when a mask matches the folder that holds it.
                    NotFilter excludeZipFileFilter = new NotFilter(zipFileFilter);

                    List<FileSystemItem> items = mg_quickZipCompression.CreateItemListFromPaths(
                        zipArchive, true, filesToZip, recursive, excludeZipFileFilter);

                    // Kept in a static field rather than a local so OnItemProgression can reach it
                    // and set AbortCurrentOperation when the caller's item callback asks to abort.
                    // Each Zip or Unzip call replaces it, so an abort request applies to the list
                    // folder of the most recent call.
                    mg_multipleItemListFolder = new MultipleItemListFolder(items, preservePaths);
                    // Recursion and replacement are passed again at copy time, so both flags act
                    // on the copy as well as on the expansion above.
                    mg_multipleItemListFolder.CopyFilesTo(zipEvents, null, zipArchive, recursive,
                        replaceExistingFiles, new object[] { excludeZipFileFilter });
                }
            }
            catch (FileSystemException e)
            {
                // Only FileSystemException is wrapped; the argument and NotSupportedException
                // errors raised above reach the caller unchanged.
                throw new QuickZipException("An error occurred while adding files to the zip file.", e);
            }
        }

        /// <summary>
        /// Extracts files from a zip file.
        /// </summary>
        /// <param name="zipFileName">The full name of the zip file.</param>
        /// <param name="destinationFolder">The name of the destination folder. 
        /// If the destination folder does not exist, it will be created.</param>
        /// <param name="filesToUnzip">The files to unzip.</param>
        public static void Unzip(string zipFileName, string destinationFolder, params string[] filesToUnzip)
        {
            // Defaults: empty decryption password, replace existing files, recurse, preserve paths
            // and no callbacks.
            Unzip(zipFileName, destinationFolder, string.Empty, true, true, true, null, null, filesToUnzip);
        }

        /// <summary>
        /// Extracts files from a zip file.
        /// </summary>
        /// <param name="zipFileName">The full name of the zip file.</param>
        /// <param name="destinationFolder">The name of the destination folder. 
        /// If the destination folder does not exist, it will be created.</param>
        /// <param name="replaceExistingFiles">Specifies if the existing files must be replaced.</param>
        /// <param name="recursive">Enables or disables recursive extraction in subfolders.</param>
        /// <param name="preservePaths">Indicates if the method stores full path folder names.
        /// Set this to true when you add files to an existing zip file.</param>
        /// <param name="filesToUnzip">The files to unzip.</param>
        public static void Unzip
            (string zipFileName, string destinationFolder, bool replaceExistingFiles,
            bool recursive, bool preservePaths, params string[] filesToUnzip)
        {
            Unzip(zipFileName, destinationFolder, string.Empty, replaceExistingFiles, recursive, preservePaths,
                null, null, filesToUnzip);
        }

        /// <summary>
        /// Extracts files from a zip file.
        /// </summary>
        /// <param name="zipFileName">The full name of the zip file.</param>
        /// <param name="destinationFolder">The name of the destination folder. 
        /// If the destination folder does not exist, it will be created.</param>
        /// <param name="decryptionPassword">The default decryption password if the zip file is encrypted.</param>
        /// <param name="replaceExistingFiles">Specifies if the existing files must be replaced.</param>
        /// <param name="recursive">Enables or disables recursive extraction in subfolders.</param>
        /// <param name="preservePaths">Indicates if the method stores full path folder names.
        /// Set this to true when you add files to an existing zip file.</param>
        /// <param name="filesToUnzip">The files to unzip.</param>
        public static void Unzip(string zipFileName, string destinationFolder,
            string decryptionPassword, bool replaceExistingFiles,
            bool recursive, bool preservePaths, params string[] filesToUnzip)
        {
            Unzip(zipFileName, destinationFolder, decryptionPassword, replaceExistingFiles, recursive, preservePaths,
                null, null, filesToUnzip);
        }

        /// <summary>
        /// Extracts files from a zip file.
        /// </summary>
        /// <param name="zipFileName">The full name of the zip file.</param>
        /// <param name="destinationFolder">The name of the destination folder. 
        /// If the destination folder does not exist, it will be created.</param>
        /// <param name="decryptionPassword">The default decryption password if the zip file is encrypted.</param>
        /// <param name="replaceExistingFiles">Specifies if the existing files must be replaced.</param>
        /// <param name="recursive">Enables or disables recursive extraction in subfolders.</param>
        /// <param name="preservePaths">Indicates if the method stores full path folder names.
        /// Set this to true when you add files to an existing zip file.</param>
        /// <param name="diskRequiredCallback">The disk required callback method.</param>
        /// <param name="userParams">User parameters.</param>
        /// <param name="filesToUnzip">The files to unzip.</param>
        public static void Unzip(string zipFileName, string destinationFolder,
            string decryptionPassword, bool replaceExistingFiles,
            bool recursive, bool preservePaths,
            DiskRequiredCallback diskRequiredCallback, object userParams,
            params string[] filesToUnzip)
        {
            Unzip(zipFileName, destinationFolder, decryptionPassword, replaceExistingFiles, recursive, preservePaths,
                diskRequiredCallback, null, null, userParams, filesToUnzip);
        }

        /// <summary>
        /// Extracts files from a zip file.
        /// </summary>
        /// <param name="zipFileName">The full name of the zip file.</param>
        /// <param name="destinationFolder">The name of the destination folder. 
        /// If the destination folder does not exist, it will be created.</param>
        /// <param name="decryptionPassword">The default decryption password if the zip file is encrypted.</param>
        /// <param name="replaceExistingFiles">Specifies if the existing files must be replaced.</param>
        /// <param name="recursive">Enables or disables recursive extraction in subfolders.</param>
        /// <param name="preservePaths">Indicates if the method stores full path folder names.
        /// Set this to true when you add files to an existing zip file.</param>
        /// <param name="diskRequiredCallback">The disk required callback method.</param>
        /// <param name="byteProgressionCallback">The byte progression callback.</param>
        /// <param name="itemProgressionCallback">The item progression callback.</param>
        /// <param name="userParams">User parameters.</param>
        /// <param name="filesToUnzip">The files to unzip.</param>
        public static void Unzip(string zipFileName, string destinationFolder,
            string decryptionPassword, bool replaceExistingFiles,
            bool recursive, bool preservePaths,
            DiskRequiredCallback diskRequiredCallback,
            ByteProgressionCallback byteProgressionCallback,
            ItemProgressionCallback itemProgressionCallback,
            object userParams, params string[] filesToUnzip)
        {
            mg_quickZipCompression.ResetUserData();

            try
            {
                if (zipFileName == null)
                {
                    throw new ArgumentNullException("zipFileName");
                }

                if (decryptionPassword == null)
                {
                    throw new ArgumentNullException("decryptionPassword");
                }

                // An empty array is rejected like a null one, with the same ArgumentNullException,
                // so Unzip needs at least one mask.
                if (filesToUnzip == null || filesToUnzip.Length == 0)
                {
                    throw new ArgumentNullException("filesToUnzip");
                }

                DiskFile zipFile = new DiskFile(zipFileName);
                if (!zipFile.Exists)
                {
                    throw new ArgumentException("The zip file must exist.", "zipFileName");
                }

                ZipEvents zipEvents = new ZipEvents();

                if (diskRequiredCallback != null)
                {
                    zipEvents.DiskRequired += new DiskRequiredEventHandler(OnDiskRequired);
                    mg_quickZipCompression.AddUserData("DiskRequired", new object[] { diskRequiredCallback, userParams });
                }

                if (byteProgressionCallback != null)
                {
                    zipEvents.ByteProgression += new ByteProgressionEventHandler(OnByteProgression);
                    mg_quickZipCompression.AddUserData("ByteProgression", new object[] { byteProgressionCallback, userParams });
                }

                if (itemProgressionCallback != null)
                {
                    zipEvents.ItemProgression += new ItemProgressionEventHandler(OnItemProgression);
                    mg_quickZipCompression.AddUserData("ItemProgression", new object[] { itemProgressionCallback, userParams });
                }

                ZipArchive zipArchive = new ZipArchive(zipEvents, null, zipFile);
                zipArchive.DefaultDecryptionPassword = decryptionPassword;

                DiskFolder destination = new DiskFolder(destinationFolder);

                // The archive's own name is excluded while expanding the paths, as in Zip; the
                // copy below then uses the plain "*.*" filter instead of this one.
                FullNameFilter zipFileFilter = new FullNameFilter(zipFile.FullName);
                NotFilter excludeZipFileFilter = new NotFilter(zipFileFilter);

                List<FileSystemItem> items = mg_quickZipCompression.CreateItemListFromPaths(
                    zipArchive, false, filesToUnzip, recursive, excludeZipFileFilter);

                mg_multipleItemListFolder = new MultipleItemListFolder(items, preservePaths);
                mg_multipleItemListFolder.CopyFilesTo(zipEvents, null, destination, recursive,
                    replaceExistingFiles, new object[] { "*.*" });
            }
            catch (FileSystemException e)
            {
                // Only FileSystemException is wrapped; the argument checks above throw through
                // unchanged.
                throw new QuickZipException("An error occurred while extracting files from the zip file.", e);
            }
        }

        /// <summary>
        /// Removes files from a zip file.
        /// </summary>
        /// <param name="zipFileName">The full name of the zip file.</param>
        /// <param name="filesToRemove">The files to remove.</param>
        public static void Remove(string zipFileName, params string[] filesToRemove)
        {
            Remove(zipFileName, true, filesToRemove);
        }

        /// <summary>
        /// Removes files from a zip file.
        /// </summary>
        /// <param name="zipFileName">The full name of the zip file.</param>
        /// <param name="recursive">Enables or disables recursive file removal from a folder to its subfolders.</param>
        /// <param name="filesToRemove">The files to remove.</param>
        public static void Remove(string zipFileName, bool recursive, params string[] filesToRemove)
        {
            // These checks sit outside the try below, so their exceptions reach the caller
            // unwrapped. Remove registers no callbacks and never touches the shared user data.
            if (zipFileName == null)
            {
                throw new ArgumentNullException("zipFileName");
            }

            if (filesToRemove == null || filesToRemove.Length == 0)
            {
                throw new ArgumentNullException("filesToRemove");
            }

            DiskFile zipFile = new DiskFile(zipFileName);
            if (!zipFile.Exists)
            {
                throw new ArgumentException("The zip file must exist.", "zipFileName");
            }

            // Opened without an events object, so removal raises no disk, byte or item callbacks.
            ZipArchive zipArchive = new ZipArchive(zipFile);

            if (zipArchive.DiskNumber > 1)
            {
                throw new NotSupportedException("QuickZip does not support removing files from a spanned or split zip file.");
            }

            // All deletions for all entries share one batch, which is disposed on every path out
            // of the block.
            using (AutoBatchUpdate batchUpdate = new AutoBatchUpdate(zipArchive))
            {
                try
                {
                    foreach (string fileToRemove in filesToRemove)
                    {
                        string folderName = string.Empty;

                        try
                        {
                            folderName = System.IO.Path.GetDirectoryName(fileToRemove);
                        }
                        catch (System.IO.PathTooLongException e)
                        {
                            // Only PathTooLongException is converted here; other exceptions from
                            // GetDirectoryName pass through as they are.
                            throw new FileSystemIOException(
                                "The parent's full name is too long for item : " + fileToRemove, null, e);
                        }

                        string fileName = System.IO.Path.GetFileName(fileToRemove);

                        // A bare name has no folder part, and a root path yields null from
                        // GetDirectoryName; both map to the archive root.
                        if (string.IsNullOrEmpty(folderName))
                        {
                            folderName = System.IO.Path.DirectorySeparatorChar.ToString();
                        }

                        // GetFolder always receives a name ending in a separator, e.g. docs
                        // becomes docs\ on Windows; a trailing / is accepted as it stands.
                        if (!folderName.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())
                            && !folderName.EndsWith(System.IO.Path.AltDirectorySeparatorChar.ToString()))
                        {
                            folderName = folderName + System.IO.Path.DirectorySeparatorChar.ToString();
                        }

                        // An entry that ends in a separator names a folder, e.g. docs\ gives an
                        // empty name, so every file in that folder is removed, and with recursive
                        // every file below it too.
                        if (string.IsNullOrEmpty(fileName))
                        {
                            fileName = "*";
                        }

                        AbstractFolder folder = zipArchive.GetFolder(folderName);
                        // A missing folder ends the whole call with ArgumentException, which the
                        // FileSystemException handler below does not wrap; files matched by
                        // earlier entries have already been deleted within the batch.
                        if (!folder.Exists)
                        {
                            throw new ArgumentException(
                                "The folder does not exist in the zip file: " + folderName, "filesToRemove");
                        }

                        foreach (AbstractFile file in folder.GetFiles(recursive, new object[] { fileName }))
                        {
                            try
                            {
                                file.Delete();
                            }
                            catch (ItemDoesNotExistException)
                            {
                                // Items that no longer exist are ignored.
                            }
                        }
                    }
                }
                catch (FileSystemException e)
                {
                    throw new QuickZipException("An error occurred while removing files from the zip file.", e);
                }
            }
        }

        /// <summary>
        /// Occurs when the compression stream tries to access the next disk
        /// of a split or spanned zip file.
        /// </summary>
        /// <param name="sender">The object that raises the event.</param>
        /// <param name="e">DiskRequiredEventArgs</param>
        private static void OnDiskRequired(object sender, DiskRequiredEventArgs e)
        {
            // Requests raised while deleting are left as the archive set them. Otherwise the
            // caller is asked only when the proposed action is Abort or the reason is Updating;
            // any other proposed action stands. The callback's true becomes Continue and false
            // becomes Abort.
            if (e.Reason != DiskRequiredReason.Deleting)
            {
                if (e.Action == DiskRequiredAction.Abort ||  e.Reason == DiskRequiredReason.Updating)
                {
                    // This entry is present because the handler is attached only in the same
                    // branch that stores it, after ResetUserData at the start of the call.
                    object[] userData = mg_quickZipCompression.GetUserData("DiskRequired");
                    DiskRequiredCallback diskRequiredCallback = (DiskRequiredCallback)userData[0];
                    object userParams = userData[1];

                    e.Action = diskRequiredCallback(e.ZipFile.FullName, e.DiskNumber, userParams)
                        ? DiskRequiredAction.Continue : DiskRequiredAction.Abort;
                }
            }
        }

        /// <summary>
        /// Occurs when the number of bytes processed has changed so that a progress bar 
        /// can be updated.
        /// If the total number of bytes processed cannot be calculated, only the BytesProcessed field 
        /// is incremented. The TotalBytes field is set to -1, and allBytesPercent field is set to 255.
        /// </summary>
        /// <param name="sender">The object that raises the event.</param>
        /// <param name="e">ByteProgressionEventArgs</param> 
        private static void OnByteProgression(object sender, ByteProgressionEventArgs e)
        {
            // Present because the handler is attached only when a byte callback was given. Counts
            // and percents pass through as the event reports them, including the -1 and 255 values
            // described above.
            object[] userData = mg_quickZipCompression.GetUserData("ByteProgression");
            ByteProgressionCallback byteProgressionCallback = (ByteProgressionCallback)userData[0];
            object userParams = userData[1];

            byteProgressionCallback(e.CurrentItem.FullName,
                e.CurrentFileBytes.Processed, e.CurrentFileBytes.Total, e.CurrentFileBytes.Percent,
                e.AllFilesBytes.Processed, e.AllFilesBytes.Total, e.AllFilesBytes.Percent, userParams);
        }

        /// <summary>
        /// Occurs when the number of files processed has changed so that a progress bar can be updated.
        /// If the total number of files processed cannot be calculated, only the ItemsProcessed field 
        /// is incremented. The TotalItems field is set to -1, and totalItemsPercent field is set to
        /// 255.
        /// </summary>
        /// <param name="sender">The object that raises the event.</param>
        /// <param name="e">ItemProgressionEventArgs</param> 
        private static void OnItemProgression(object sender, ItemProgressionEventArgs e)
        {
            // Present because the handler is attached only when an item callback was given.
            object[] userData = mg_quickZipCompression.GetUserData("ItemProgression");
            ItemProgressionCallback itemProgressionCallback = (ItemProgressionCallback)userData[0];
            object userParams = userData[1];

            // Starts false on every event, so abort is requested only when the callback sets it.
            bool abort = false;
            itemProgressionCallback(e.CurrentItem.FullName,
                e.AllItems.Processed, e.AllItems.Total, e.AllItems.Percent, ref abort, userParams);

            // The flag is written back on every event, including false, so a callback that returns
            // without touching it lets the operation go on. The target is the list folder stored
            // by the latest Zip or Unzip call.
            mg_multipleItemListFolder.AbortCurrentOperation = abort;
        }

        /// <summary>
        /// Converts an AbstractQuickActionItem object to QuickZipItem.
        /// </summary>
        /// <param name="item">AbstractQuickActionItem</param>
        /// <returns>QuickZipItem</returns>
        private static QuickZipItem ConvertToQuickZipItem(AbstractQuickActionItem item)
        {
            // The cast holds because OnGetFolderContentItemFound creates only QuickZipItem
            // instances; a null input returns null.
            return (QuickZipItem)item;
        }

        #region Callbacks
   
        /// <summary>
        /// Represents the method that handles the progression of a byte-related compression 
        /// or extraction action.
        /// </summary>
        /// <param name="currentItemName">The relative path of the current file.</param>
        /// <param name="currentItemBytesProcessed">The number of bytes proceeded for the 
        /// current item.</param>
        /// <param name="currentItemTotalBytes">The total number of bytes of 
        /// the current file.</param>
        /// <param name="currentItemPercent">The total progress of the current file as a percent.</param>
        /// <param name="allFilesBytesProcessed">The total number of bytes proceeded for all the files.</param>
        /// <param name="allFilesTotalBytes">The total number of bytes of all the files.</param>
        /// <param name="allFilesPercent">The total progress of all the files as a percent.</param>
        /// <param name="userParams">User param data.</param>
        public delegate void ByteProgressionCallback(string currentItemName, long currentItemBytesProcessed,
            long currentItemTotalBytes, byte currentItemPercent, long allFilesBytesProcessed, long allFilesTotalBytes,
            byte allFilesPercent, object userParams);

        /// <summary>
        /// Represents the method that handles the progression of a file-related compression 
        /// or extraction action.
        /// </summary>
        /// <param name="currentItemName">The relative path of the current file.</param>
        /// <param name="itemsProcessed">The total number of files processed.</param>
        /// <param name="totalItemsCount">The total number of files.</param>
        /// <param name="totalItemsPercent">The total progress of all the files as a percent (0-100).</param>
        /// <param name="abort">Set to true to abort the current operation.</param>
        /// <param name="userParams">User param data.</param>
        public delegate void ItemProgressionCallback(string currentItemName, long itemsProcessed,
            long totalItemsCount, byte totalItemsPercent, ref bool abort, object userParams);

        /// <summary>
        /// Represents the method that handles an action when a disk is required.
        /// </summary>
        /// <param name="zipFileName">Indicates the full name of the zip file for the disk required request.</param>
        /// <param name="diskNumber">The number of the required disk.</param>
        /// <param name="userParams">User param data.</param>
        /// <returns>True to select a new disk. False to abort the action.</returns>
        public delegate bool DiskRequiredCallback(string zipFileName, int diskNumber, object userParams);
        #endregion //Callbacks
    }
}
