using System;
using System.Collections.Generic;
using Melmeto.Connectors.MailRules.Features.TestPolicy.Mail;
using Melmeto.Connectors.MailRules.Features.TestPolicy.UI;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;
using System.IO;
using System.Security;
using System.Windows.Forms;
using System.Xml.Serialization;
using Melmeto.Common.Serialization;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy
{
	public class TestPolicyConfiguration : FeatureConfigurationBase, ITestPolicyConfiguration
	{
		private string m_LastMessageInfo;

		public static class PropertyNames
		{
			/// <summary>
			/// The <see cref="IBody"/> for the message.
			/// </summary>
			public const string inputPropertyBodyText = "BodyText";

			/// <summary>
			/// The <see cref="MailUser"/>'s for the <i>To:</i> recipients.
			/// </summary>
			/// <value>
			/// A <see cref="MailUserList"/> of the recipients of a message.
			/// </value>
			public const string inputPropertyTo = "To";

			/// <summary>
			/// The <see cref="MailUser"/> for the <i>From:</i> recipient.
			/// </summary>
			/// <value>
			/// The <see cref="MailUser"/> representing the sender of the message.
			/// </value>
			public const string inputPropertyFrom = "From";

			/// <summary>
			/// The <see cref="MailUser"/>'s for the <i>Cc:</i> recipients.
			/// </summary>
			/// <value>
			/// A <see cref="MailUserList"/> of the recipients of type <b>Cc:</b>.
			/// </value>
			public const string inputPropertyCC = "CC";

			/// <summary>
			/// The <see cref="MailUser"/>'s for the <i>Bcc:</i> recipients.
			/// </summary>
			/// <value>
			/// A <see cref="MailUserList"/> of the recipients of type <b>Bcc:</b>.
			/// </value>
			public const string inputPropertyBCC = "BCC";

			/// <summary>
			/// The <see cref="Messaging.BodyFormat"/> for the message.
			/// </summary>
			public const string inputPropertyBodyFormat = "BodyFormat";

			/// <summary>
			/// The security settings of the message.
			/// </summary>
			public const string inputPropertySecuritySettings = "SecuritySettings";

			/// <summary>
			/// Should the message be digitally signed.
			/// </summary>
			public const string inputPropertyDigitalSignature = "DigitalSignature";

			/// <summary>
			/// Should the message be encrypted.
			/// </summary>
			public const string inputPropertyEncryptMessageContents = "EncryptMessageContents";

			/// <summary>
			/// The <b>Subject:</b> of the message.
			/// </summary>
			public const string inputPropertySubject = "Subject";

			/// <summary>
			/// Sets the <see cref="Messaging.Importance"/> for a message.
			/// </summary>
			public const string inputPropertyImportance = "Importance";

			/// <summary>
			/// Sets the <see cref="Messaging.Sensitivity"/> for a message.
			/// </summary>
			public const string inputPropertySensitivity = "Sensitivity";

			/// <summary>
			/// A collection of RFC 822 header name/value pairs to set on the message.
			/// </summary>
			public const string inputPropertyHeaders = "Headers";

			/// <summary>
			/// The date the message was sent.
			/// </summary>
			public const string inputPropertySendDate = "SendDate";

			/// <summary>
			/// The e-mail address the responses to this email will be directed to.
			/// </summary>
			public const string inputPropertyRepliesSentTo = "RepliesSentTo";

			/// <summary>
			/// The attachments associated with this message.
			/// </summary>
			public const string inputPropertyAttachments = "Attachments";

			/// <summary>
			/// The message as originally received.
			/// </summary>
			public const string outputPropertyOriginalMessage = "OriginalMessage";

			/// <summary>
			/// The messages created as the result of the processing.
			/// </summary>
			/// <remarks>A single input message may result in one or more output messages.</remarks>
			public const string outputPropertyMessages = "Messages";

			/// <summary>
			/// A list of the names of Features that applied to the processing.
			/// </summary>
			public const string outputPropertyAuditTrails = "AuditTrails";

			/// <summary>
			/// Information about the individual stages of the pipeline.
			/// </summary>
			/// <remarks>A single input result in a single pipeline output object.</remarks>
			public const string outputPropertyPipelineOutput = "PipelineOutput";

			/// <summary>
			/// Property keys for the input message and the test result.
			/// </summary>
			public const string Input = "TestPolicyConfiguration.Input";
			public const string Output = "TestPolicyConfiguration.Output";
		}

		private MessageProperties LoadMessageProperties()
		{
			// The file named by LastMessageInfo is read. A null or empty path gives the default
			// message.
			return LoadMessageProperties(LastMessageInfo);
		}

		private static MessageProperties LoadMessageProperties(string messageInfoPath)
		{
			MessageProperties message = null;

			if (!String.IsNullOrEmpty(messageInfoPath))
			{
				try
				{
					// Only file-not-found and permission errors are swallowed here. Any other
					// exception from Load reaches the caller.
					message = MessageProperties.Load(messageInfoPath);
				}
				catch (FileNotFoundException)
				{
				}
				catch (SecurityException)
				{
				}
				catch (UnauthorizedAccessException)
				{
				}
			}

			// if a message couldn't be found, return an empty one instead
			if (message == null)
			{
				message = new MessageProperties();
				// The default message has an HTML body.
				message.BodyFormat = BodyFormat.Html;

				// don't save an empty message
				((PPEObject)message).Modified = false;
			}

			return message;
		}

		#region IPPEFeatureConfiguration Members

		protected override IPPEFeatureResource CreateResources()
		{
			return new TestPolicyResources();
		}

		protected override void DefineProperties()
		{
			base.DefineProperties();

			// This is evaluated when the properties are defined, so it reads whatever
			// LastMessageInfo holds at that moment.
			base.DefineProperty(PropertyNames.Input, typeof(MessageProperties), LoadMessageProperties());
			base.DefineProperty(PropertyNames.Output, typeof(TestPolicyResult), new TestPolicyResult());
		}

		public override IList<Control> ConfigurationPanels
		{
			// This feature has no configuration panels.
			get { return null; }
		}

		public override IList<Control> InputPanels
		{
			// Each read builds new controls, so repeated reads never share instances.
			get { return new Control[] { new MailFormatEditPanel() }; }
		}

		public override IList<Control> OutputPanels
		{
			get { return new Control[] { new TestRulesPipelinePanel(), new TestRulesResultsPanel() }; }
		}

		public override IPPEFeatureInput Input
		{
			get { return (MessageProperties)Properties[PropertyNames.Input].Value; }
		}

		public override IPPEFeatureOutput Output
		{
			get { return (IPPEFeatureOutput)Properties[PropertyNames.Output].Value; }
		}

		#endregion

		#region ITestPolicyConfiguration Members
		/// <summary>
		/// XmlSerializer skips this path, so it is not kept in the XML form of the configuration.
		/// </summary>
		[XmlIgnore]
		public string LastMessageInfo 
		{
			get
			{
				return m_LastMessageInfo;
			}
			set
			{
				m_LastMessageInfo = value;
			}
		}

		public override void Cancel()
		{
			base.Cancel();

			// default input values
			Input.Reset();

			// Order matters: reset, reload the last message, then let SetInput mark everything
			// unmodified so the reload does not count as a change.
			Output.Reset();
			SetInput(LoadMessageProperties());

		}

		/// <summary>
		/// Set the input from a prototype object.
		/// </summary>
		public void SetInput(IMessageProperties message)
		{
			// The values are copied into the existing input object instead of replacing it, so
			// anyone holding Input sees the new values. message must be non-null.
			message.CopyTo((IMessageProperties)Properties[PropertyNames.Input].Value);
			// The copied values are marked unmodified so the loaded input is not taken for a user
			// edit.
			MarkPropertiesUnmodified();
		}

		IMessageProperties ITestPolicyConfiguration.Input
		{
			get { return (IMessageProperties)Input; }
		}

		ITestPolicyResult ITestPolicyConfiguration.Output
		{
			get { return (ITestPolicyResult)Output; }
		}
		#endregion

		#region Constructor

		public TestPolicyConfiguration()
		{
		}

		#endregion
	}
}
