/*
 * Plugs the Mail Disclaimers product into the policy processing engine by overriding the engine's
 * ProductAdaptor. It supplies product names and feature flags, and names one primary connector. It
 * also has factories for the configuration wizard, the splash form and the connector resources. As
 * IFaultToleranceInfo it builds the admin and sender notification bodies for a failed disclaimer
 * operation. Each body is filled from the envelope's sender, its recipients and the chosen action.
 */
using System;
using System.ComponentModel;
using DevExpress.LookAndFeel;
using Melmeto.Capabilities.MailRules.MailDisclaimers.ConfigurationWizard;
using Melmeto.Common;
using Melmeto.Common.Extensions;
using Melmeto.Common.UI;
using Melmeto.Connectors.MailRules;
using Melmeto.Connectors.MailRules.Transport;
using static Melmeto.Connectors.MailRules.Transport.FaultTolerance;
using Melmeto.Console.Host.Interfaces;
using Melmeto.Diagnostics;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Products.MailDisclaimers.Resources;
using Icons = Melmeto.Console.Resources.Icons;
using DisclaimerStrings = Melmeto.Products.MailDisclaimers.Resources.Strings;

namespace Melmeto.Products.MailDisclaimers
{
	public class ProductAdaptor : PolicyProcessingEngine.ProductAdaptor, IFaultToleranceInfo
	{
		/// <summary>
		/// No product-specific properties are defined.
		/// </summary>
		protected override void DefineProperties() { }

        public override string ProductName
        {
            get { return Strings.nameProduct; }
        }

        public override string FullProductName
        {
            // Prefixes the localized name, e.g. "Melmeto " + "Mail Disclaimers" gives "Melmeto
            // Mail Disclaimers".
            get { return "Melmeto " + Strings.nameProduct; }
        }

		public override string SaveConfigurationMessage
		{
            get { return Strings.messageSaveConfiguration; }
		}

		public override Guid PrimaryConnector
		{
			get { return Implementation.MRDefaultGuid; }
		}

		public override bool UsePickupFolderForStatusMails
		{
			get { return true; }
		}

		public override bool HasConfigurationWizard
		{
			get { return true; }
		}

		public override string SystemSender
		{
			get { return "MelmetoMailDisclaimer"; }
		}

        public override bool UsesRemoteDeployment
        {
            get { return true; }
        }

		public override IPPEConfigurationWizard CreateConfigurationWizard()
		{
			return new ConfigurationWizard();
		}

		public override IMelmetoSplashForm CreateSplashForm()
		{
			return new SplashForm();
		}

		public override ConnectorResources GetConnectorResources(Guid connectorId)
		{
			// Only the id that PrimaryConnector also returns gets resources, as a new instance per
			// call. Any other id throws InvalidOperationException.
			if (connectorId == Implementation.MRDefaultGuid)
				return new MailDisclaimersConnectorResources();

			throw new InvalidOperationException("");
		}

		public override void InitializeUI(IContainer container)
		{
            // Registers the Office skins first, so the skin named below is available when it is
            // assigned.
            DevExpress.UserSkins.OfficeSkins.Register();

            // Passing the container adds the look-and-feel component to it, so it lives and is
            // disposed along with that container.
            DefaultLookAndFeel defaultLookAndFeel = new DefaultLookAndFeel(container);
			defaultLookAndFeel.LookAndFeel.SkinName = "Office 2007 Blue";
		}

	    private static string FormatMailAddress(MailUser user)
	    {
	        return user.MailAddress.ToString();
	    }

		public override System.Drawing.Icon RootNodeIcon
		{
            get { return Icons.Melmeto; }
		}

		public string GetAdminBody(IEnvelope envelope, Operation operation, FaultToleranceAction action)
		{
			string senderMailAddress = FormatMailAddress(envelope.Sender);
			// Each recipient is formatted the same way as the sender, and the results are joined
			// with "; ". Two recipients give "first; second", and one gives just that address.
			string recipientMailAddresses = envelope.Recipients.Convert(user => FormatMailAddress(user)).Join("; ");
			string actionDescription = EnumDescription.GetDescription(action);

            // Format arguments by index: {0} machine name, {1} subject, {2} sender, {3}
            // recipients, {4} operation, {5} action description. operation + "" turns the enum
            // value into its name.
            return string.Format(DisclaimerStrings.bodyAdminMailDisclaimingFailure,
                System.Environment.MachineName,
                envelope.Message.Subject,
                senderMailAddress,
                recipientMailAddresses,
                operation + "",
                actionDescription);
		}

		public string GetSenderBody(IEnvelope envelope, Operation operation, FaultToleranceAction action)
		{
			string senderMailAddress = FormatMailAddress(envelope.Sender);
			string recipientMailAddresses = envelope.Recipients.Convert(user => FormatMailAddress(user)).Join("; ");
			string actionDescription = EnumDescription.GetDescription(action);

            // The sender body has no operation argument, so here the action description is {4},
            // not {5}.
            return string.Format(DisclaimerStrings.bodySenderMailDisclaimingFailure, 
                System.Environment.MachineName, 
                envelope.Message.Subject, 
                senderMailAddress, 
                recipientMailAddresses, 
                actionDescription);
		}
	}
}
