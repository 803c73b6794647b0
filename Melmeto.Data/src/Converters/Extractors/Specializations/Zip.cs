/*
 * Copies every file of the zip archive found in the state into its own memory-backed stream.
 * CheckArchive and IncludeFile are the points where subclasses narrow which archives and files are
 * taken. A malformed archive ends the scan quietly and returns whatever was collected so far. A
 * wrong password adds an exception descriptor.
 */
using System;
using System.Collections.Generic;
using Melmeto.Compression.FileSystem;
using Melmeto.Compression.Zip;
using Melmeto.Data.Converters.Extractors;
using Melmeto.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.Specializations
{
    public class Zip : IStreamParser
    {
        protected virtual StreamDescriptor IncludeFile(ZippedFile file, string parentLocation)
        {
            // The copy holds its own data, so the descriptor does not depend on the entry's read
            // stream, which is closed after copying; on a copy failure the copy is disposed before
            // the rethrow.
            FileBackedMemoryStream imageStream = new FileBackedMemoryStream();

            try
            {
                using (var s = file.OpenRead())
                {
                    s.CopyTo(imageStream);
                }
            }
            catch
            {
                imageStream.Dispose();
                throw;
            }
            return new StreamDescriptor(imageStream,
                                        String.Format("{0} in {1}", file.Name, parentLocation));
        }
        protected virtual bool CheckArchive(ZipArchive zipArchive)
        {
            return true;
        }
        public List<StreamDescriptor> TryParse(StreamExtractorState state)
        {
            List<StreamDescriptor> results = null;

            try
            {
                var za = state.ZipArchive;
                if (za != null && CheckArchive(za))
                {
                    results = new List<StreamDescriptor>();
                    foreach (AbstractFile item in za.GetFiles(true))
                    {
                        ZippedFile zippedFile = (ZippedFile)item;

                        var sd = IncludeFile(zippedFile, state.ParentLocation);
                        if (sd != null)
                        {
                            results.Add(sd);
                        }
                    }
                }
            }
            catch (InvalidZipStructureException)
            {
                //Do nothing
            }
            catch (InvalidDecryptionPasswordException ex)
            {
                // The password failure can come after some files were added, so the existing list
                // is kept and the exception descriptor is appended to it.
                if (results == null)
                {
                    results = new List<StreamDescriptor>();
                }

                results.Add(new StreamDescriptor(ex, state.ParentLocation));
            }
            return results;
        }
    }
}
