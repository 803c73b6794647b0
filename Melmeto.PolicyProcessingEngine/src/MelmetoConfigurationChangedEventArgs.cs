using System;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Contains details of the configuration that was changed.
    /// </summary>
    public class MelmetoConfigurationChangedEventArgs: EventArgs
    {
        /// <summary>
        /// Identifies the changed configuration by id only, not by its contents.
        /// </summary>
        private readonly Guid _configurationId;

        public MelmetoConfigurationChangedEventArgs(Guid configurationId)
        {
            _configurationId = configurationId;
        }

        public Guid ConfigurationId
        {
            get { return _configurationId; }
        }
    }
}
