using System.Windows.Forms;

namespace Melmeto.Console
{
    /// <summary>
    /// Implemented by capability settings that give the console a panel to edit with their connector.
    /// </summary>
    public interface IProvideConnectorSettingsEditPanel
    {
        /// <summary>Gets the panel shown with the connector's settings.</summary>
        Control ConnectorEditPanel { get; }
    }
}
