using System;
using System.IO;
using System.Threading;

namespace Melmeto.TemplateEditor.Templates
{
    public partial class TemplateReader
    {
        /// <summary>
        /// Runs open again while it throws TException, as the archive may be busy in another
        /// process: once plus up to 5 retries 500 ms apart, then the last exception is rethrown.
        /// </summary>
        private static Stream RetryOnException<TException>(Func<Stream> open) where TException : Exception
        {
            var retries = 5;
            while (true)
            {
                try
                {
                    return open();
                }
                catch (TException)
                {
                    if (retries == 0)
                    {
                        throw;
                    }
                    retries--;
                    Thread.Sleep(500);
                }
            }
        }
    }
}
