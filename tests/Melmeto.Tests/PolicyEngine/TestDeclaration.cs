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

		private static readonly string Xml = Declaration( "Test", "Melmeto Tests", new[] { "3e2e76cb-9b2d-4d47-bf5b-6b6a4d8b5c33", ConnectorId.ToString(), CapabilityId.ToString(),
			"4f3f87dc-ac3e-4e58-80c6-7c7b5e9c6d44", "5a4a98ed-bd4f-4f69-91d7-8d8c6fad7e55" }, typeof( TestConnectorSettings ), typeof( TestCapabilitySettings ), typeof( TestCapabilityConfiguration ), typeof( TestProductAdaptor ) );

		/// <summary>
		/// A declaration of one connector ("{name} Connector") with one capability ("{name} Capability") and, where its id is
		/// given, the engine's NoPolicy condition; the other classes are the tests'. ids: the declaration's, the connector's,
		/// the capability's, the condition's (or null) and the release's. Its data folder: Melmeto{name less "Test"}Tests.
		/// </summary>
		protected static string Declaration( string name, string releaseFamily, string[] ids, Type connectorSettings, Type capabilitySettings, Type configuration,
			Type productAdaptor, Type connector = null, Type capability = null )
		{
			return @"<?xml version=""1.0"" encoding=""utf-8""?>
<MelmetoDeclaration>
  <Version>1</Version>
  <Id>" + ids[0] + @"</Id>
  <BaseFolder>Melmeto" + name.Replace( "Test", "" ).Trim() + @"Tests</BaseFolder>
  <ConnectorDeclarations>
    <ConnectorDeclaration>
      <Id>" + ids[1] + @"</Id>
      <Name>" + name + @" Connector</Name>
      <AssemblyFile>Melmeto.Tests.dll</AssemblyFile>
      <SettingsClass>" + connectorSettings.FullName + "</SettingsClass>" + ( connector == null ? "" : @"
      <ImplementationClass>" + connector.FullName + "</ImplementationClass>" ) + @"
      <CapabilityDeclarations>
        <CapabilityDeclaration>
          <Id>" + ids[2] + @"</Id>
          <Name>" + name + @" Capability</Name>
          <AssemblyFile>Melmeto.Tests.dll</AssemblyFile>
          <SettingsClass>" + capabilitySettings.FullName + "</SettingsClass>" + ( capability == null ? "" : @"
          <ImplementationClass>" + capability.FullName + "</ImplementationClass>" ) + @"
          <ConfigurationClass>" + configuration.FullName + @"</ConfigurationClass>
        </CapabilityDeclaration>
      </CapabilityDeclarations>" + ( ids[3] == null ? "" : @"
      <ConditionDeclarations>
        <ConditionDeclaration>
          <Id>" + ids[3] + @"</Id>
          <Name>No policy</Name>
          <AssemblyFile>Melmeto.PolicyProcessingEngine.dll</AssemblyFile>
          <ImplementationClass>Melmeto.PolicyProcessingEngine.UniversalConditions.NoPolicy.Implementation</ImplementationClass>
          <ConfigurationClass>Melmeto.PolicyProcessingEngine.UniversalConditions.NoPolicy.Configuration</ConfigurationClass>
        </ConditionDeclaration>
      </ConditionDeclarations>" ) + @"
    </ConnectorDeclaration>
  </ConnectorDeclarations>
  <ReleaseInformation>
    <ReleaseId>" + ids[4] + @"</ReleaseId>
    <ReleaseFamily>" + releaseFamily + @"</ReleaseFamily>
  </ReleaseInformation>
  <ProductAdaptorDeclaration>
    <AssemblyFile>Melmeto.Tests.dll</AssemblyFile>
    <ImplementationClass>" + productAdaptor.FullName + @"</ImplementationClass>
  </ProductAdaptorDeclaration>
</MelmetoDeclaration>";
		}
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
