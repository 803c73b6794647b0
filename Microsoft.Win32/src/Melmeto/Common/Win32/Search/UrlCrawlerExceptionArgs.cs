/*
 * Pairs an exception, passed to the ExceptionEventArgs base, with the UrlWithModification it
 * concerns.
 */
using System;

namespace Melmeto.Common.Win32.Search
{
    public class UrlCrawlerExceptionArgs : ExceptionEventArgs
    {
        public UrlCrawlerExceptionArgs(Exception ex, UrlWithModification urlWithModification)
            : base(ex)
        {
            this.UrlWithModification = urlWithModification;
        }
        public UrlWithModification UrlWithModification { get; set; }
    }
}
