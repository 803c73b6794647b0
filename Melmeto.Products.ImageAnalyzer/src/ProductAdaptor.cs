/*
 * Tells the policy processing engine and console how this product behaves: its names, its single
 * mail-rules connector, which forms to create, how status mails are submitted and which skin the
 * console uses. GetConnectorResources ties the product to ImageAnalyzerConnectorResources and
 * accepts only the connector id that PrimaryConnector also returns. As IFaultToleranceInfo it
 * builds the plain-text notification bodies sent when active policies could not be applied to a
 * message. The admin and sender bodies share one layout and one address formatter. InitializeUI
 * registers the Office skins and only then sets the default skin.
 */
using System;
using System.ComponentModel;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.FirstUseWizard;
using Melmeto.Common;
using Melmeto.Common.Extensions;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Connectors.MailRules;
using Melmeto.Connectors.MailRules.Transport;
using static Melmeto.Connectors.MailRules.Transport.FaultTolerance;
using Melmeto.Console.Host.Interfaces;
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine;
using DevExpress.UserSkins;
using DevExpress.LookAndFeel;
using Melmeto.Messaging;

namespace Melmeto.Products.ImageAnalyzer
{
    /// <summary>
    /// This class provides the specifics for the product in which this connector lives.
    /// </summary>
    public class ProductAdaptor : PolicyProcessingEngine.ProductAdaptor, IFaultToleranceInfo
    {
        /// <summary>
        /// The name of the product that hosts the connector
        /// </summary>
        public override string ProductName
        {
            // Short name; FullProductName below is the longer form used inside user controls.
            get { return "Image Analyzer"; }
        }

		/// <summary>
		/// The fully spelt out name of the product that hosts the connector. 
		/// This is used in UserControls in order to be appended.
		/// </summary>
		public override string FullProductName
		{
			get
			{
				return "Melmeto Image Analyzer";
			}
		}

		/// <summary>
		/// Warning to be displayed when modifying configuration
		/// </summary>
		public override string SaveConfigurationMessage
		{
			get
			{
				return "The new settings will replace your previous configuration and become effective immediately. Do you want to continue?";
			}
		}

		/// <summary>
		/// The id of the primary connector that caters for all standard calls into the PPE.
		/// </summary>
		public override Guid PrimaryConnector
		{
			// Returns the same guid that GetConnectorResources accepts, so resources can always be
			// fetched for the primary connector.
			get { return Connectors.MailRules.Implementation.MRDefaultGuid; }
		}

		/// <summary>
		/// If true, this instructs the PPE to use the mail server pickup folder when submitting status mails, 
		/// otherwise the local file system is used.
		/// </summary>
		public override bool UsePickupFolderForStatusMails
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// If true, displays a dialog at exit asking whether to launch the configuration tool.
		/// </summary>
		public override bool HasConfigurationWizard
		{
			get { return true; }
		}

		/// <summary>
		/// The sender to use for fault tolerance notifications
		/// </summary>
		public override string SystemSender { get { return "MelmetoImageAnalyzer"; } }

		/// <summary>
		/// Creates the Splash form for use within the Melmeto Console to display while this Product connector is loading
		/// </summary>
		public override IMelmetoSplashForm CreateSplashForm()
		{
			// Returns a new form on every call, never a shared instance.
			return new SplashForm();
		}

        /// <summary>
        /// Creates the Configuration wizard for use from within the Melmeto Console.
        /// </summary>
        public override IPPEConfigurationWizard CreateConfigurationWizard()
        {
			return new Wizard();
        }

        /// <summary>
        /// Retrieves a type specific to the product containing text and for the connector with the specified Guid.
        /// </summary>
        /// <param name="connectorId">the Guid of the connector</param>
        /// <returns>A type specific to the product containing text and for the connector with the specified Guid.</returns>
        public override ConnectorResources GetConnectorResources(Guid connectorId)
        {
			// Only the mail-rules connector guid is recognised. A new resources object is built on
			// every call, which also reloads the connector icon each time.
			if (connectorId == Connectors.MailRules.Implementation.MRDefaultGuid)
			{
				return new ImageAnalyzerConnectorResources();
			}
            // Any other id ends in this exception rather than a null result, so callers get either
            // a resources object or an exception.
            throw new InvalidOperationException("");
        }

		/// <summary>
		/// Returns true for connectors that make use of remote deployment, otherwise false
		/// </summary>
		public override bool UsesRemoteDeployment
		{
			get
			{
				return true;
			}
		}

        /// <summary>
        /// Define the properties for this object's type for the Product Properties Experience. This may be irrelavent for some products.
        /// </summary>
        protected override void DefineProperties()
        {
            // there's nothing generally useful in MailRules to configure so ignore.
        }

		/// <summary>
		/// Renders a user as its address text only; a null user throws NullReferenceException here.
		/// </summary>
		private static string FormatMailAddress(MailUser user)
		{
			return user.MailAddress.ToString();
		}

		/// <summary>
		/// Returns the message body to be used when sending fault tolerance notifications to hosts/administrators
		/// </summary>
		/// <param name="envelope">the message</param>
		/// <param name="operation">the operation that had failed</param>
		/// <param name="action">the fault tolerance action that was taken</param>
		/// <returns>the message body</returns>
		public string GetAdminBody(IEnvelope envelope, Operation operation, FaultToleranceAction action)
		{
			string sender = FormatMailAddress(envelope.Sender);
			// Each recipient goes through the same formatter as the sender, and the results are
			// passed to Join with a semicolon and space, so recipients A and B read "A; B".
			string recipients = envelope.Recipients.Convert(user => FormatMailAddress(user)).Join("; ");
			// The action taken is shown through its EnumDescription text. The failed operation
			// appears through Operation.ToString, labelled Last Error.
			var errorAction = EnumDescription.GetDescription(action);

			// Placeholders are numbered by argument position, not by order of appearance. {5} is
			// the newline and ends each line, appearing twice for a blank line; {4} is the action
			// and {6} the operation. The body therefore reads: header with machine name, blank
			// line, then the Subject, Sender, Recipients and Last Error lines, then a blank line,
			// the action heading and the action. Adding an argument means keeping every index
			// matched to its position in the list.
			return string.Format("Melmeto Image Analyzer has been unable to apply the currently active image analysis policies to a message on the system {0}{5}" +
								 "{5}Subject: {1}{5}Sender: {2}{5}Recipients: {3}{5}Last Error: {6}{5}{5}The following action has been taken: -{5}{4}",
								 Environment.MachineName, envelope.Message.Subject, sender, recipients, errorAction, Environment.NewLine, operation.ToString());
		}

		/// <summary>
		/// Returns the message body to be used when sending fault tolerance notifications to senders
		/// </summary>
		/// <param name="envelope">the message</param>
		/// <param name="operation">the operation that had failed</param>
		/// <param name="action">the fault tolerance action that was taken</param>
		/// <returns>the message body</returns>
		public string GetSenderBody(IEnvelope envelope, Operation operation, FaultToleranceAction action)
		{
			string sender = FormatMailAddress(envelope.Sender);
			string recipients = envelope.Recipients.Convert(user => FormatMailAddress(user)).Join("; ");
			var errorAction = EnumDescription.GetDescription(action);

			// Same layout as the admin body but without the Last Error line, so no operation
			// detail reaches the sender; here {5} is the last argument and there is no {6}.
			return string.Format("Melmeto Image Analyzer has been unable to apply the currently active image analysis policies to a message on the system {0}{5}" +
								 "{5}Subject: {1}{5}Sender: {2}{5}Recipients: {3}{5}{5}The following action has been taken: -{5}{4}",
								 Environment.MachineName, envelope.Message.Subject, sender, recipients, errorAction, Environment.NewLine);
		}

		public override void InitializeUI(IContainer container)
		{
			// Registration must come first so that the skin name set below refers to a registered
			// skin.
			OfficeSkins.Register();

			// Added to the supplied container, so its lifetime follows that container. Setting
			// SkinName on it sets the default skin for DevExpress controls in the application.
			DefaultLookAndFeel defaultLookAndFeel = new DefaultLookAndFeel(container);
			defaultLookAndFeel.LookAndFeel.SkinName = "Office 2007 Blue";
		}
    }
}
