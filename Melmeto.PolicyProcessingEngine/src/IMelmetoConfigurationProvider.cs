/*
 * Combines initialisation from a MelmetoConfigurationProviderDeclaration with the Load and Save
 * contract of IPersistMelmetoConfiguration, so an implementer must supply both. On top of that it
 * adds hosted-configuration lookup and update, a settable default configuration id, and events for
 * changed and new configurations. LoadStream overloads match the Load parameter sets but return a
 * Stream.
 */
using System;
using System.Collections.Generic;
using System.IO; 
using Melmeto.PolicyProcessingEngine.ConfigurationService;

namespace Melmeto.PolicyProcessingEngine
{
    public interface IMelmetoConfigurationProvider : IPPEInitialize<MelmetoConfigurationProviderDeclaration>, IPersistMelmetoConfiguration
    {
        Guid DefaultConfigurationId { get; set; }
        HostedConfiguration FindHostedConfiguration(string root);
        HostedConfiguration FindHostedConfiguration(Guid id);
        /// <summary>
        /// Returns IEnumerable, whereas IHostedConfigurationProvider returns IList.
        /// </summary>
        IEnumerable<HostedConfiguration> GetHostedConfigurations();
        event EventHandler<MelmetoConfigurationChangedEventArgs> ChangedConfiguration;
        void UpdateHostedConfiguration(HostedConfiguration configuration);
        event EventHandler<MelmetoConfigurationEventArgs> NewConfiguration;
        /// <summary>
        /// These overloads mirror the Load overloads of IPersistMelmetoConfiguration, but they
        /// return a stream instead of a configuration.
        /// </summary>
        Stream LoadStream();
        Stream LoadStream(Guid configurationId);
        Stream LoadStream(Guid configurationId, MelmetoDeclaration declaration);
        Stream LoadStream(Guid configurationId, MelmetoDeclaration declaration, ConfigurationProviderLoadOptions options);
        /// <summary>
        /// This overload takes a declaration and options but no configuration id.
        /// </summary>
        Stream LoadStream(MelmetoDeclaration declaration, ConfigurationProviderLoadOptions options);
    }
}
