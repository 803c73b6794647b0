namespace Melmeto.Connectors.OutlookSettings.Signatures
{
    /// <summary>
    /// What to do with the signature's images.
    /// </summary>
    public enum ImageActionMode
    {
        /// <summary>
        /// Leave the signature HTML unchanged - the user will see the images as links with a red cross.
        /// </summary>
        DoNotChange,

        /// <summary>
        /// Attach the signature's images so the user doesn't see the links.
        /// </summary>
        Attach
    }
}
