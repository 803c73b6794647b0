namespace Melmeto.Connectors.OutlookSettings
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	using Melmeto.Common.UI;
	using Melmeto.Common.Gallery;
	using Melmeto.Console.Host.Interfaces;
	using Melmeto.Common.UI.DotNetBar;
	using Melmeto.PolicyProcessingEngine;
	using Melmeto.Console.Resources;
	using Melmeto.Console;
	using Melmeto.Connectors.OutlookSettings.Resources;

	/// <summary>
	/// Provides a specialisation of policy context data on which the mmc engine depends
	/// </summary>
	/// <remarks>
	/// Various aspects of information are left to be supplied by subclasses. This is required to
	/// add uniqueness to branding and presentation information within the mmc engine
	/// </remarks>
	public class ProductAdaptor : Melmeto.PolicyProcessingEngine.ProductAdaptor, IConsoleActionClient
	{
		/// <summary>
		/// Holder of connector-specific resources.
		/// </summary>
		private Resource _resource = new Resource();

		#region instantiate

		/// <summary>
		/// ctor for this instance
		/// </summary>
		public ProductAdaptor() : base() { }

		#endregion

		#region ProductAdaptor overrides

		/// <summary>
		/// Applies definitions for our connector
		/// </summary>
		protected override void DefineProperties()
		{ }

		/// <summary>
		/// The name this product uses when referred to in everyday conversation
		/// </summary>
		override public string ProductName
		{
			get
			{
				return "Signature Manager";
			}
		}

		/// <summary>
		/// The full name this product should have.
		/// </summary>
		override public string FullProductName
		{
			get
			{
				return "Melmeto Signature Manager";
			}
		}

		/// <summary>
		/// String common to all outgoing messages created by this product
		/// </summary>
		override public string SystemSender { get { return "MelmetoSignatureManager"; } }

		/// <summary>
		/// Message to be prompted on save configuration by the MMC
		/// </summary>
		override public string SaveConfigurationMessage
		{
			get
			{
				// Shown when the configuration is saved. The settings take effect now, but clients
				// only pick them up at their next update interval.
				return "The new settings will replace your previous configuration and become effective immediately. Do you want to continue?\r\n\r\n" +
					"(NOTE: Your users' Outlook Signatures will not be updated until the next 'Update Interval' expires on their computer. You can modify the 'Update interval' to speed up this process on the Signature Manager settings tab.)";
			}
		}

		/// <summary>
		/// Instance of this connectors main GUID property.
		/// </summary>
		public override Guid PrimaryConnector
		{
			get
			{
				return Melmeto.Connectors.OutlookSettings.Implementation.ConnectorGuid;
			}
		}

		/// <summary>
		/// Identifies if this connector uses pipeline deployments.
		/// </summary>
		public override bool UsesRemoteDeployment
		{
			get
			{
				// we don't use remote deployment and therefore
				// we don't want the first use wizard to store any
				// smtp server settings
				return false;
			}
		}

		/// <summary>
		/// Indicates if this config has an exchange version
		/// </summary>
		public override bool UsePickupFolderForStatusMails
		{
			get
			{
				// Queries the Exchange version on every read. If no Exchange version is found,
				// status mails are not sent through the pickup folder.
				return Melmeto.Common.ExchangeInformation.GetExchangeVersion() != Melmeto.Common.ExchangeVersion.Unknown;
			}
		}

		/// <summary>
		/// Principal externally-accessable resource manager invoked
		/// by the Platform to retrieve connector-specific resources.
		/// </summary>
		public override ConnectorResources GetConnectorResources(Guid connectorId)
		{
			// The connector id is ignored, and the same instance is returned for every connector.
			return this._resource;
		}

		/// <summary>
		/// Use this wizard for creating a first use configuration
		/// </summary>
		public override IPPEConfigurationWizard CreateConfigurationWizard()
		{
			// A new wizard is created on each call; HasConfigurationWizard must stay true for the
			// platform to use it.
			return new Melmeto.Connectors.OutlookSettings.FirstUseWizard.Wizard();
		}

		/// <summary>
		/// Creates a splash form that displays during platform load
		/// </summary>
		/// <returns></returns>
		public override IMelmetoSplashForm CreateSplashForm()
		{
			return new SignatureManagerSplash();
		}

		/// <summary>
		/// Indicates that this product includes a configuration wizard
		/// </summary>
		public override bool HasConfigurationWizard
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Icon shown on the root node of the console
		/// </summary>
		public override Icon RootNodeIcon
		{
			get
			{
				return Melmeto.Console.Resources.Icons.Melmeto;
			}
		}

		#region IConsoleActionClient Members

		/// <summary>
		/// Adds context actions for a view owner
		/// </summary>
		/// <param name="actionList"></param>
		/// <param name="viewOwner"></param>
		public void AddActions(ConsoleActionList actionList, PPEObject viewOwner)
		{
			// NOT USED
		}

		/// <summary>
		/// Adds actions that do not depend on a context
		/// </summary>
		/// <param name="actionList"></param>
		public void AddContextInsensitiveActions(ConsoleActionList actionList)
		{
			// NOT USED
		}

		#region InitializeUI members

		/// <summary>
		/// Initialises the user interface from within the platform
		/// </summary>
		/// <param name="container">Use of a container outlives the lifetime of the mmc therefore not for anything session-limited</param>
		public override void InitializeUI(IContainer container)
		{
			// ensure we get to define ourselves
			DevExpress.UserSkins.OfficeSkins.Register();

			// instantiate which will set the default atop the skin register. probably not needed but quite possibly
			// very important/useful
			DevExpress.LookAndFeel.DefaultLookAndFeel defaultLookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel(container);

			// set the skinname
			defaultLookAndFeel.LookAndFeel.SkinName = "Office 2007 Blue";
		}

		#endregion

		#endregion

		#endregion
	}
}
