/*
 * Declares loading a MelmetoConfiguration through overloads that add a configuration id, a
 * declaration and load options in turn, plus saving one.
 */
using System;

namespace Melmeto.PolicyProcessingEngine
{
    public interface IPersistMelmetoConfiguration
    {
        MelmetoConfiguration Load();
        MelmetoConfiguration Load(Guid configurationId);
        MelmetoConfiguration Load(Guid configurationId, MelmetoDeclaration declaration);
        MelmetoConfiguration Load(Guid configurationId, MelmetoDeclaration declaration, ConfigurationProviderLoadOptions options);
        MelmetoConfiguration Load(MelmetoDeclaration declaration, ConfigurationProviderLoadOptions options);
        /// <summary>
        /// Takes the same parameters as the Load overload above, under a separate name.
        /// </summary>
        MelmetoConfiguration LoadExisting(MelmetoDeclaration declaration, ConfigurationProviderLoadOptions options);
        void Save(MelmetoConfiguration configuration);
    }
}
