/*
 * Declares lookup of a hosted configuration by a root string or by Guid, and retrieval of all
 * hosted configurations as a list.
 */
using System;
using System.Collections.Generic;

using Melmeto.PolicyProcessingEngine.ConfigurationService;

namespace Melmeto.PolicyProcessingEngine
{
    public interface IHostedConfigurationProvider
    {
        /// <summary>
        /// Both overloads return HostedConfiguration, keyed by string or Guid.
        /// </summary>
        HostedConfiguration FindHostedConfiguration(string root);
        HostedConfiguration FindHostedConfiguration(Guid id);
        /// <summary>
        /// Returns IList, unlike the IEnumerable on IMelmetoConfigurationProvider.
        /// </summary>
        IList<HostedConfiguration> GetHostedConfigurations();
    }
}
