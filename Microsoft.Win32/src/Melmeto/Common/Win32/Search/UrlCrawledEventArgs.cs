namespace Melmeto.Common.Win32.Search
{
    /// <summary>
    /// Event args contains the URL and the last modified date the URL was crawled.
    /// </summary>
    public class UrlCrawledEventArgs : MelmetoEventArgs
    {
        /// <summary>
        /// The crawled URL together with its last-modified time.
        /// </summary>
        public UrlWithModification UrlWithModification { get; set; }
    }
}
