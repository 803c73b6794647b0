namespace Melmeto.Connectors.OutlookSettings
{
    using System;

    /// <summary>
    /// Representation of all properties which make up the settings for the OSUC.
    /// </summary>
    [Serializable]
    public class OSUCSettings
    {
        /// <summary>
        /// Plain fields behind the properties keep the type [Serializable] with stable field names
        /// for stored settings.
        /// </summary>
        private OSUCUpdateMode _updateMode;
        private bool _serverOWAUpdates;
        private uint _pollingInterval;

        /// <summary>
        /// Creates a new instance of a <see cref="OSUCSettings"/>
        /// </summary>
        public OSUCSettings()
        {
        }
        /// <summary>
        /// Creates a new instance of a <see cref="OSUCSettings"/>
        /// </summary>
        /// <param name="updateMode">Determines when OSUC updates are applied</param>
        /// <param name="pollingInterval">Frequency of checking for updates</param>
        /// <param name="serverOWAUpdates">Determines whether updates are also applied for OWA users</param>
        public OSUCSettings(OSUCUpdateMode updateMode, uint pollingInterval, bool serverOWAUpdates)
        {
            // No range check is applied, so a polling interval of zero is stored as given.
            _updateMode = updateMode;
            _pollingInterval = pollingInterval;
            _serverOWAUpdates = serverOWAUpdates;
        }

        /// <summary>
        /// Gets or sets the frequency for OSUC policy processing
        /// </summary>
        public uint PollingInterval
        {
            get { return _pollingInterval; }
            // Any uint is accepted here, including zero; interpreting the unit and a zero value is
            // left to the consumer.
            set { _pollingInterval = value; }
        }

        /// <summary>
        /// Gets or sets the settings for when the OSUC runs
        /// </summary>
        public OSUCUpdateMode UpdateMode
        {
            get { return _updateMode; }
            set { _updateMode = value; }
        }

        /// <summary>
        /// Gets or sets the OSUC setting for OWA
        /// </summary>
        public bool ServerOWAUpdates
        {
            get { return _serverOWAUpdates; }
            set { _serverOWAUpdates = value; }
        }
    }
}
