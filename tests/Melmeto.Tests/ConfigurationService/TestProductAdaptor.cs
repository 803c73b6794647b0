/*
 * Gives the services' test declaration a product adaptor with fixed names, no properties and no
 * UI: every factory method returns null, so there is no wizard, splash form or connector
 * resources.
 */
using System;
using System.ComponentModel;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Tests.ConfigurationService
{
	/// <summary>
	/// Stands in for a product's adaptor (038's, which needs the connectors) in the services' test declaration:
	/// names only.
	/// </summary>
	[Serializable]
	public class TestProductAdaptor : ProductAdaptor
	{
		protected override void DefineProperties()
		{
		}

		public override string ProductName { get { return "Test Product"; } }

		public override string FullProductName { get { return "Melmeto Test Product"; } }

		public override string SaveConfigurationMessage { get { return string.Empty; } }

		/// <summary>
		/// There is no primary connector, because UseTestProduct removes every shipped connector
		/// from the declaration.
		/// </summary>
		public override Guid PrimaryConnector { get { return Guid.Empty; } }

		/// <summary>
		/// Remote deployment is reported as used, while pickup-folder status mails and the
		/// configuration wizard are not.
		/// </summary>
		public override bool UsesRemoteDeployment { get { return true; } }

		public override bool UsePickupFolderForStatusMails { get { return false; } }

		public override bool HasConfigurationWizard { get { return false; } }

		public override string SystemSender { get { return "MelmetoTest"; } }

		public override void InitializeUI(IContainer container)
		{
		}

		public override Melmeto.Console.Host.Interfaces.IMelmetoSplashForm CreateSplashForm()
		{
			return null;
		}

		public override IPPEConfigurationWizard CreateConfigurationWizard()
		{
			return null;
		}

		public override ConnectorResources GetConnectorResources(Guid connectorId)
		{
			return null;
		}
	}
}
