using Melmeto.Diagnostics;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Gives access to the configuration of the Policy Processing Engine.
    /// </summary>
    public interface IPPEConfigurationManager
    {
        OperationMaster OperationMaster { get; }
        MelmetoConfiguration MelmetoConfiguration { get; }
        /// <summary>
        /// When async is true, the save may return before the configuration is written.
        /// </summary>
        void SaveConfiguration(bool async);
    }
}
