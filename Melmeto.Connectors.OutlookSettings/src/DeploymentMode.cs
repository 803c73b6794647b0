namespace Melmeto.Connectors.OutlookSettings
{
    /// <summary>
    /// How signature update files should be deployed.
    /// </summary>
    public enum DeploymentMode
    {
        /// <summary>
        /// Use this option if the Admin staging path is located on a network share.
        /// </summary>
        NetworkShare,

        /// <summary>
        /// Use this option if you will be using the Client/Server Architecture
        /// and wish OSUC to PULL signature update files from the server.
        /// </summary>
        Server
    }
}
