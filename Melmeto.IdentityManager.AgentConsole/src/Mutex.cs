using System;
using System.IO;

namespace Melmeto.IdentityManager.AgentConsole
{
    /// <summary>
    /// The named mutex Program.Main holds while the console runs, so that a second start is refused. On Windows it is
    /// the system's named mutex. Mono's named mutexes are seen only inside their own process, so elsewhere a locked
    /// file of that name in the temporary folder stands for it (the lock goes with the process).
    /// </summary>
    internal sealed class Mutex : IDisposable
    {
        private readonly System.Threading.Mutex _mutex;
        private readonly FileStream _lockFile;

        public Mutex(bool initiallyOwned, string name, out bool createdNew)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                _mutex = new System.Threading.Mutex(initiallyOwned, name, out createdNew);
                return;
            }

            _lockFile = new FileStream(Path.Combine(Path.GetTempPath(), name + ".lock"), FileMode.OpenOrCreate,
                                       FileAccess.ReadWrite, FileShare.ReadWrite);
            try
            {
                _lockFile.Lock(0, 1);
                createdNew = true;
            }
            catch (IOException)
            {
                createdNew = false;
            }
        }

        public void Dispose()
        {
            if (_mutex != null)
            {
                _mutex.Dispose();
            }

            if (_lockFile != null)
            {
                _lockFile.Dispose();
            }
        }
    }
}
