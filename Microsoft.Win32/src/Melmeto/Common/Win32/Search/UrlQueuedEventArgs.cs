/*
 * Event arguments carrying one settable UrlWithModification.
 */
namespace Melmeto.Common.Win32.Search
{
    public class UrlQueuedEventArgs : MelmetoEventArgs
    {
        public UrlWithModification UrlWithModification { get; set; }
    }
}
