/*
 * Pairs an index file stream with a data file stream whose path differs only in its .dat
 * extension. The creation time is read once from the index file when the pair is built, and
 * Modified reads the index file's last-write time on each call. Delete removes both files from
 * disk before base.Delete runs.
 */
using System;
using System.IO;

namespace Melmeto.IO.Obsolete
{
    [Serializable]
    [Obsolete]
    internal class FileStreamPair: StreamPair
    {
        private readonly DateTime m_created;

        public FileStreamPair(Stream stmIndex, Stream stmData): base(stmIndex, stmData)
        {
            // The index stream must be a FileStream, since its Name supplies the path for both
            // timestamps.
            var fn = stmIndex as FileStream;
            m_created = File.GetCreationTime(fn.Name);
        }

        public override DateTime Created
        {
            get { return m_created; }
        }

        public override DateTime Modified
        {
            get
            {
                var fn = Index.Stream as FileStream;
                return File.GetLastWriteTime(fn.Name);
            }
        }

        public static FileStreamPair Open(string strIndexPath, FileMode mode, FileAccess access, FileShare share)
        {
            var stmIndex = File.Open(strIndexPath, mode, access, share);
            try
            {
                return new FileStreamPair(stmIndex,
                                          File.Open(Path.ChangeExtension(strIndexPath, @"dat"), mode, access, share));
            }
            catch
            {
                // If opening the .dat file fails, the index stream that was already opened is
                // disposed before the error is rethrown, so its handle does not stay open.
                stmIndex.Dispose();
                throw;
            }
        }

        public override void Delete()
        {
            var fnIdx = Index.Stream as FileStream;
            var fnDat = Data.Stream as FileStream;

            File.Delete(fnIdx.Name);
            File.Delete(fnDat.Name);

            base.Delete();
        }
    }
}
