using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Melmeto.Console.Host.Interfaces;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Tests.PolicyEngine
{
	/// <summary>
	/// A declaration of one connector with one capability, put where MelmetoDeclaration.Create() reads it (beside the
	/// engine's assembly; the engine itself reads it there too, e.g. for the admin contact defaults) for the tests of
	/// one class, then the shipped one is put back. No connector or product part is in the build yet, so its settings,
	/// capability and product adaptor classes are the small ones below; its condition is the engine's own NoPolicy.
	/// </summary>
	public class TestDeclaration : IDisposable
	{
		private readonly byte[] m_shipped;

		public TestDeclaration() : this( Xml )
		{
		}

		/// <summary>Puts the given declaration in place of the shipped one until disposed.</summary>
		protected TestDeclaration( string xml )
		{
			if( File.Exists( MelmetoDeclaration.DeclarationFileName ) )
				m_shipped = File.ReadAllBytes( MelmetoDeclaration.DeclarationFileName );
			File.WriteAllText( MelmetoDeclaration.DeclarationFileName, xml, Encoding.UTF8 );
			ForgetSerializer();
		}

		/// <summary>The engine keeps one configuration serializer per process, made for the first declaration it saw.</summary>
		private static void ForgetSerializer()
		{
			typeof( MelmetoConfiguration ).GetField( "_xmlSerializer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static ).SetValue( null, null );
		}

		public void Dispose()
		{
			if( m_shipped != null )
				File.WriteAllBytes( MelmetoDeclaration.DeclarationFileName, m_shipped );
			else
				File.Delete( MelmetoDeclaration.DeclarationFileName );
			ForgetSerializer();
		}

		public static readonly Guid ConnectorId = new Guid( "1c0c54a9-7f0b-4b25-9d3f-4f4e2b6f3a11" );
		public static readonly Guid CapabilityId = new Guid( "2d1d65ba-8a1c-4c36-ae4a-5a5f3c7a4b22" );

		private const string Xml = @"<?xml version=""1.0"" encoding=""utf-8""?>
<MelmetoDeclaration>
  <Version>1</Version>
  <Id>3e2e76cb-9b2d-4d47-bf5b-6b6a4d8b5c33</Id>
  <BaseFolder>MelmetoTests</BaseFolder>
  <ConnectorDeclarations>
    <ConnectorDeclaration>
      <Id>1c0c54a9-7f0b-4b25-9d3f-4f4e2b6f3a11</Id>
      <Name>Test Connector</Name>
      <AssemblyFile>Melmeto.Tests.dll</AssemblyFile>
      <SettingsClass>Melmeto.Tests.PolicyEngine.TestConnectorSettings</SettingsClass>
      <CapabilityDeclarations>
        <CapabilityDeclaration>
          <Id>2d1d65ba-8a1c-4c36-ae4a-5a5f3c7a4b22</Id>
          <Name>Test Capability</Name>
          <AssemblyFile>Melmeto.Tests.dll</AssemblyFile>
          <SettingsClass>Melmeto.Tests.PolicyEngine.TestCapabilitySettings</SettingsClass>
          <ConfigurationClass>Melmeto.Tests.PolicyEngine.TestCapabilityConfiguration</ConfigurationClass>
        </CapabilityDeclaration>
      </CapabilityDeclarations>
      <ConditionDeclarations>
        <ConditionDeclaration>
          <Id>4f3f87dc-ac3e-4e58-80c6-7c7b5e9c6d44</Id>
          <Name>No policy</Name>
          <AssemblyFile>Melmeto.PolicyProcessingEngine.dll</AssemblyFile>
          <ImplementationClass>Melmeto.PolicyProcessingEngine.UniversalConditions.NoPolicy.Implementation</ImplementationClass>
          <ConfigurationClass>Melmeto.PolicyProcessingEngine.UniversalConditions.NoPolicy.Configuration</ConfigurationClass>
        </ConditionDeclaration>
      </ConditionDeclarations>
    </ConnectorDeclaration>
  </ConnectorDeclarations>
  <ReleaseInformation>
    <ReleaseId>5a4a98ed-bd4f-4f69-91d7-8d8c6fad7e55</ReleaseId>
    <ReleaseFamily>Melmeto Tests</ReleaseFamily>
  </ReleaseInformation>
  <ProductAdaptorDeclaration>
    <AssemblyFile>Melmeto.Tests.dll</AssemblyFile>
    <ImplementationClass>Melmeto.Tests.PolicyEngine.TestProductAdaptor</ImplementationClass>
  </ProductAdaptorDeclaration>
</MelmetoDeclaration>";

	}

	public class TestConnectorSettings : ConnectorSettings
	{
		public override Control EditPanel { get { return null; } }
	}

	public class TestCapabilitySettings : CapabilitySettings
	{
		public override CapabilityResources Resources { get { return null; } }
		public override Control EditPanel { get { return null; } }
	}

	public class TestCapabilityConfiguration : CapabilityConfiguration
	{
		public override Control[] ConfigurationPanels { get { return new Control[0]; } }
		public override Control[] WizardPanels { get { return new Control[0]; } }
		public override System.Drawing.Icon Icon { get { return null; } }
		protected override void DefineProperties() { }
	}

	public class TestProductAdaptor : ProductAdaptor
	{
		public override string ProductName { get { return "Tests"; } }
		public override string FullProductName { get { return "Melmeto Tests"; } }
		public override string SaveConfigurationMessage { get { return string.Empty; } }
		public override Guid PrimaryConnector { get { return TestDeclaration.ConnectorId; } }
		public override bool UsesRemoteDeployment { get { return false; } }
		public override bool UsePickupFolderForStatusMails { get { return false; } }
		public override bool HasConfigurationWizard { get { return false; } }
		public override string SystemSender { get { return "system@example.test"; } }
		public override void InitializeUI( IContainer container ) { }
		public override IMelmetoSplashForm CreateSplashForm() { return null; }
		public override IPPEConfigurationWizard CreateConfigurationWizard() { return null; }
		public override ConnectorResources GetConnectorResources( Guid connectorId ) { return null; }
		protected override void DefineProperties() { }
	}
}
