using System;
using System.IO;
using System.Net;

namespace Melmeto.Data
{
    /// <summary>
    /// Opens the content a URI names: a file for file URIs, otherwise a web request.
    /// </summary>
    public static class StreamLoader
    {
        public static Stream FromUri(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            if (uri.IsFile)
            {
                return File.OpenRead(uri.LocalPath);
            }

            using (WebClient client = new WebClient())
            {
                return new MemoryStream(client.DownloadData(uri));
            }
        }
    }
}
