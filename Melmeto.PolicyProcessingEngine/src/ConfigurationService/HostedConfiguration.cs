/*
 * Serializable record that names a hosted configuration by Guid, display name and root; its string
 * form is just Name.
 */
using System;

namespace Melmeto.PolicyProcessingEngine.ConfigurationService
{
    [Serializable]
    public class HostedConfiguration
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Root { get; set; }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
