namespace Melmeto.Connectors.OutlookSettings
{
    /// <summary>
    /// What Signature Selection<see cref="Panel"/>to display
    /// </summary>
    public enum GalleryBrowserMode
    {
        /// <summary>
        /// Don't show a Signature Selection panel
        /// </summary>
        None,

        /// <summary>
        /// Show the Wizard based Signature browser
        /// </summary>
        Wizard,

        /// <summary>
        /// Show the full Signature Gallery browser
        /// </summary>
        Form
    }
}
