/*
 * Marks a file as in use by holding open a sibling lock file that records who holds it.
 * CreateLockFile creates the lock file and writes the current Windows user and machine name.
 * Dispose closes it, and since it was opened with DeleteOnClose it is deleted then. Locked and
 * ReadLockFile let others check for that file and read its holder.
 */
using System;
using System.IO;
using System.Security.Principal;
using System.Text;
using System.Threading;

namespace Melmeto.Data.Templates
{
    public class FileLocker : IDisposable
    {
        private TextWriter _lockFileWriter;

        public FileLocker(string lockedFile)
        {
            LockedFile = lockedFile;
        }

        public bool Locked
        {
            get { return TryOpenFile(LockFilePath); }
        }

        public string LockedFile { get; set; }

        private string LockFilePath
        {
            get
            {
                if (LockedFile == null)
                {
                    return null;
                }
                string lockFileName = Path.GetFileNameWithoutExtension(LockedFile) + ".lock";
                return Path.Combine(Path.GetDirectoryName(LockedFile), lockFileName);
            }
        }

        public void CreateLockFile()
        {
            // Retries only on UnauthorizedAccessException, 100 ms apart; the fifth failure is
            // rethrown after about 400 ms of waiting, and other exceptions propagate at once.
            int triesLeft = 5;

            while (triesLeft > 0)
            {
                try
                {
                    // Sharing read and write lets others open the lock file to test or read it
                    // while it is held.
                    _lockFileWriter = new StreamWriter(new FileStream(LockFilePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite, 8192, FileOptions.DeleteOnClose));
                    WindowsIdentity currentUser = WindowsIdentity.GetCurrent();
                    var stringBuilder = new StringBuilder(currentUser == null ? "Unknown" : currentUser.Name);
                    stringBuilder.Append(" on ");
                    stringBuilder.Append(Environment.MachineName);
                    _lockFileWriter.Write(stringBuilder.ToString());
                    _lockFileWriter.Flush();
                }
                catch (UnauthorizedAccessException)
                {
                    triesLeft--;
                    if (triesLeft == 0)
                    {
                        // No tries left. Rethrow exception. 
                        throw;
                    }
                    Thread.Sleep(100);
                    continue;
                }
                break;
            }
        }

        public void Dispose()
        {
            if (_lockFileWriter != null)
            {
                _lockFileWriter.Dispose();
                _lockFileWriter = null;
            }
        }

        public string ReadLockFile()
        {
            if (!File.Exists(LockFilePath))
            {
                return string.Empty;
            }
            try
            {
                // FileShare.Delete is requested because a file held open with DeleteOnClose cannot
                // be opened without sharing delete; any failure, including the file vanishing
                // after the existence check, yields an empty string.
                using (TextReader reader = new StreamReader(new FileStream(LockFilePath, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Write | FileShare.Delete)))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// A missing file or null path means unlocked; access denied counts as locked, and any
        /// other open failure as unlocked.
        /// </summary>
        private static bool TryOpenFile(string path)
        {
            if (!File.Exists(path))
            {
                return false;
            }
            try
            {
                using (new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Write | FileShare.Delete)))
                {
                    return true;
                }
            }
            catch (UnauthorizedAccessException)
            {
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
