/*
 * For each product name, ProductDeclaration puts that product's declaration file in place and
 * MelmetoDeclaration.Create() loads it. CreateAll then walks the product adaptor, connectors,
 * capabilities, scenarios, conditions and their children, features, service providers, feature
 * providers and jobs. Each declared class goes to Created with a delegate that builds or looks it
 * up. Created skips classes that have no name and records a failure when the delegate returns null
 * or throws, so one run lists every broken class instead of stopping at the first. xUnit makes a
 * fresh instance for each theory case, so m_failed starts empty for every product.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;
using Xunit;

namespace Melmeto.Tests.PolicyEngine
{
	/// <summary>
	/// The declaration of each product (054's shipped beside the engine, 024's and 041's under Products/): it loads, and the
	/// product adaptor and every connector, capability, condition, feature, scenario, service provider and job class it
	/// names is created from its assembly file.
	/// </summary>
	public class ShippedDeclarationTests
	{
		/// <summary>
		/// Failures are gathered across all creations and joined one per line into the assertion
		/// message.
		/// </summary>
		private readonly List<string> m_failed = new List<string>();

		private void Created( string assemblyFile, string className, Func<object> create )
		{
			// No class name means nothing is declared, so there is nothing to check.
			if( string.IsNullOrEmpty( className ) )
				return;
			try
			{
				if( create() == null )
					m_failed.Add( assemblyFile + ": " + className + " (not created)" );
			}
			catch( Exception e )
			{
				// The innermost exception's message is recorded with the assembly file and class
				// name.
				m_failed.Add( assemblyFile + ": " + className + " (" + e.GetBaseException().Message + ")" );
			}
		}

		private void ConditionCreated( ConditionDeclaration condition )
		{
			// An implementation needs the condition of a policy (the pipeline makes it): its class is looked up.
			Created( condition.AssemblyFile, condition.ConfigurationClass, () => condition.CreateConfiguration() );
			// GetType with true throws if the class is missing. On success the delegate returns
			// the declaration, which is not null, and it returns null when the class does not
			// derive from ConditionImplementation.
			Created( condition.AssemblyFile, condition.ImplementationClass,
				() => typeof( ConditionImplementation ).IsAssignableFrom( condition.Assembly.GetType( condition.ImplementationClass, true ) ) ? condition : null );
			// Child conditions are checked the same way, to any depth.
			foreach( ConditionDeclaration child in condition.ConditionDeclarations )
				ConditionCreated( child );
		}

		private void FeatureCreated( FeatureDeclaration feature )
		{
			Created( feature.AssemblyFile, feature.ImplementationClass, () => feature.CreateFeatureImplementation() );
			// The feature configuration is created with a null argument.
			Created( feature.AssemblyFile, feature.ConfigurationClass, () => feature.CreateFeatureConfiguration( null ) );
		}

		[Theory]
		[InlineData( "" )]
		[InlineData( "ImageAnalyzer" )]
		[InlineData( "OutlookSettings" )]
		public void ProductDeclarationLoadsAndCreatesTheClassesItNames( string product )
		{
			// The using block puts the shipped declaration back even if creation throws, before
			// the collected failures are asserted.
			using( new ProductDeclaration( product ) )
				CreateAll( MelmetoDeclaration.Create() );
			Assert.True( m_failed.Count == 0, string.Join( "\n", m_failed ) );
		}

		private void CreateAll( MelmetoDeclaration declaration )
		{
			ProductAdaptorDeclaration adaptor = declaration.ProductAdaptorDeclaration;
			// Reading ProductAdaptor builds the adaptor.
			Created( adaptor.AssemblyFile, adaptor.ImplementationClass, () => adaptor.ProductAdaptor );
			foreach( ConnectorDeclaration connector in declaration.ConnectorDeclarations )
			{
				Created( connector.AssemblyFile, connector.SettingsClass, () => connector.CreateSettings() );
				Created( connector.AssemblyFile, connector.SetupClass, () => connector.CreateSetup() );
				// Connector and capability implementations are created with a null argument.
				Created( connector.AssemblyFile, connector.ImplementationClass, () => connector.CreateImplementation( null ) );
				foreach( CapabilityDeclaration capability in connector.CapabilityDeclarations )
				{
					Created( capability.AssemblyFile, capability.SettingsClass, () => capability.CreateSettings( (Capability)null ) );
					Created( capability.AssemblyFile, capability.ConfigurationClass, () => capability.CreateConfiguration( null ) );
					Created( capability.AssemblyFile, capability.SetupClass, () => capability.CreateSetup() );
					Created( capability.AssemblyFile, capability.ImplementationClass, () => capability.CreateImplementation( null ) );
					foreach( ScenarioDeclaration scenario in capability.Scenarios )
						Created( scenario.AssemblyFile, scenario.Class, () => Melmeto.Common.ReflectionHelper.GetType( scenario.AssemblyFile, scenario.Class ) );
				}
				foreach( ConditionDeclaration condition in connector.ConditionDeclarations )
					ConditionCreated( condition );
				foreach( FeatureDeclaration feature in connector.FeatureDeclarations )
					FeatureCreated( feature );
			}
			foreach( ServiceProviderDeclaration provider in declaration.ServiceProviderDeclarations )
				Created( provider.AssemblyFile, provider.ImplementationClass,
					() => declaration.ServiceProviders.ContainsKey( provider.Id ) ? declaration.ServiceProviders[provider.Id] : null );
			foreach( FeatureProviderDeclaration provider in declaration.FeatureProviderDeclarations )
			{
				// A missing feature provider fails the test at once instead of being collected.
				Assert.NotNull( provider.Provider );
				if( provider.FeatureDeclaration != null )
					FeatureCreated( provider.FeatureDeclaration );
			}
			foreach( JobDefinitionDeclaration job in declaration.JobDefinitionDeclarations )
				Created( job.AssemblyFileName, job.Class, () => job.CreateImplementation() );
		}
	}
}
