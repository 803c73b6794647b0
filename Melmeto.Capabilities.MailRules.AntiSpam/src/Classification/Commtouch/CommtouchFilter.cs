/*
 * Classifies incoming mail with the CommtouchLib spam-detection library from inside an Exchange
 * SMTP receive agent. The SMTP Initialize event builds one shared Factory from the proxy settings,
 * license values and version. Every later end-of-data event uses that factory, so Initialize must
 * arrive first. At end of data the message is checked against the recipient, sender and
 * sender-domain bypass lists, and a match stamps a bypass verdict and stops. Otherwise the MIME
 * body is streamed to the library, the returned class is mapped to a CommtouchResult on the mail
 * item, and the library's id goes into an X-ExSpamID header; TestConnection reuses the same setup
 * for the admin console.
 */
using System;
using System.Drawing;
using CommtouchLib;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.UI;
using Melmeto.Capabilities.MailRules.AntiSpam.Protocol;
using Melmeto.Common.UI;
using Melmeto.Console.Elements;
using Melmeto.Connectors.MailRules.Exchange;
using Melmeto.Diagnostics;
using Melmeto.Common;
using Melmeto.IO;
using Melmeto.Licensing;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Smtp;
using System.Collections.Generic;
using System.Text;
using Microsoft.Exchange.Data.Mime;
using System.Globalization;
using Melmeto.Common.Win32.Stream;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch
{
	public class CommtouchFilter : ClassificationProvider
	{
		/// <summary>
		/// These keys must match between DefineProperties and the two property accessors below,
		/// since both read and write the same inherited property bag.
		/// </summary>
		public static class PropertyNames
		{
			public const string CommtouchSettings = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.CommtouchFilter.CommtouchSettings";
			public const string CommtouchExclusionSettings = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.CommtouchFilter.CommtouchExclusionSettings";
		}

		public CommtouchFilter()
		{

		}

		public CommtouchFilter(Configuration configuration) : base(configuration)
		{

		}

		/// <summary>
		/// The value is whatever DefineProperties registered or deserialization restored, and the
		/// cast throws if the bag holds another type under this key.
		/// </summary>
		public CommtouchSettings CommtouchSettings
		{
			get
			{
				return (CommtouchSettings)Properties[PropertyNames.CommtouchSettings].Value;
			}
			set
			{
				Properties[PropertyNames.CommtouchSettings].Value = value;
			}
		}

		public CommtouchExclusionSettings CommtouchExclusionSettings
		{
			get
			{
				return (CommtouchExclusionSettings)Properties[PropertyNames.CommtouchExclusionSettings].Value;
			}
			set
			{
				Properties[PropertyNames.CommtouchExclusionSettings].Value = value;
			}
		}

		protected override void DefineProperties()
		{
			base.DefineProperties();
			// The default settings object already points back at this filter, because its strong
			// address validation runs a connection test through Owner.
			DefineProperty(PropertyNames.CommtouchSettings, typeof(CommtouchSettings), new CommtouchSettings { Owner = this });
			DefineProperty(PropertyNames.CommtouchExclusionSettings, typeof(CommtouchExclusionSettings), new CommtouchExclusionSettings());
		}

		public override void OnDeserialize()
		{
			// Owner is excluded from XML, so a deserialized settings object comes back without it.
			// It is reattached here before the base class runs its own deserialization steps.
			CommtouchSettings.Owner = this;
			base.OnDeserialize();
		}

		public override string Title
		{
			get { return "Commtouch®"; }
		}

		public override Icon Icon
		{
			get { return Melmeto.Capabilities.MailRules.AntiSpam.Resources.Icons.CommTouch; }
		}

		protected override bool SupportMailDirection
		{
			get { return false; }
		}

		/// <summary>
		/// Returning true opts this provider into the SMTP agent events that OnSmtpAgentEvent
		/// dispatches.
		/// </summary>
		public override bool ReceiveSmtpAgentEvents
		{
			get
			{
				return true;
			}
		}

		public override IList<PagePanel<ClassificationProvider>> ConfigurationPanels
		{
			get
			{
				// A new list is built on every read, with the base panels first and then the proxy
				// settings editor, so callers can change it without touching the provider.
				return new List<PagePanel<ClassificationProvider>>(base.ConfigurationPanels)
                {
                    new CommtouchSettingsEditorPanel()
                };
			}
		}


		#region IAntiSpamFilter Members

		/// <summary>
		/// All set-up happens in InitializeCommtouch when the SMTP Initialize event arrives, not
		/// here.
		/// </summary>
		public override void Initialize()
		{
			//No initialization is required
		}

		public override void OnSmtpAgentEvent(SmtpEvent smtpEvent, Protocol.Agent agent, object source, ReceiveEventArgs e, OperationDetail operation)
		{
			// Only Initialize and OnEndOfData are handled and any other event is ignored. The as
			// casts yield null when the source or arguments are of another type.
			switch (smtpEvent)
			{
				case SmtpEvent.Initialize:
					if (operation != null) 
						operation.Info("Initializing Commtouch");

					// The library's licence key stays encrypted and no trial key is made here, so the set-up
					// can fail: Commtouch® then stays unlicensed and unused, and the other providers go on.
					try
					{
						InitializeCommtouch();
					}
					catch (Exception ex)
					{
						if (operation != null)
							operation.Error(ex.Message, ex.ToString());
					}
					break;
				case SmtpEvent.OnEndOfData:
					OnEndOfDataEvent(agent, source as ReceiveMessageEventSource, e as EndOfDataEventArgs, operation);
					break;
			}
		}

		internal override void SelectScenario(ScenarioType scenario)
		{
			// Every listed scenario, including the combined Evaluation and PrependSubject flags,
			// turns the provider on for external mail only. Scenarios not listed leave the general
			// settings unchanged.
			switch (scenario)
			{
				case ScenarioType.Evaluation:
				case ScenarioType.Evaluation | ScenarioType.PrependSubject:
				case ScenarioType.Quarantine:
				case ScenarioType.ToJunkFolder:
				case ScenarioType.Deployed:
					GeneralSettings.Enabled = true;
					GeneralSettings.ExternalMailEnabled = true;
					GeneralSettings.InternalMailEnabled = false;
					break;
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Each call replaces the shared factory with a new one, so settings edited since the last
		/// call take effect. Proxy fields are filled only when the proxy is enabled.
		/// </summary>
		private void InitializeCommtouch()
		{
			commtouchFactory = new FactoryClass();
			commtouchFactory.UseProxy = CommtouchSettings.UseProxyServer;

			if (commtouchFactory.UseProxy)
			{
				string userName = CommtouchSettings.UserName;

                int i = userName.IndexOf("\\");
                if (i >= 0)
                {
                    commtouchFactory.ProxyLoginDomain = userName.Substring(0, i);
                    commtouchFactory.ProxyLoginName = userName.Substring(i + 1);
                }
                else
                {
                    commtouchFactory.ProxyLoginName = CommtouchSettings.UserName;
                }

				commtouchFactory.ProxyAddress = CommtouchSettings.Address;
				// Port is stored as an int and narrowed to ushort here, and ValidatePort keeps it
				// within 0 to 65535 when the proxy is on.
				commtouchFactory.ProxyPort = (ushort)CommtouchSettings.Port;
				// The library receives the enum member's name as text, for example NoAuth for
				// ProxyServerAuthentication.NoAuth.
				commtouchFactory.ProxyAuthType = Enum.GetName(typeof(ProxyServerAuthentication), CommtouchSettings.Authentication);
				// Password returns the decrypted text, not the stored ciphertext.
				commtouchFactory.ProxyPassword = CommtouchSettings.Password;
			}

			// The instance id GUID supplies exactly the 16 bytes that DecryptPassword splits into
			// an 8-byte key and an 8-byte IV.
			commtouchFactory.LicenseKey = CommtouchSettings.DecryptPassword("<encrypted-license-key>", Configuration.Feature.Parent.Instance.Id.ToByteArray());

            License license = ((MelmetoConfiguration)Configuration.Feature.Parent.Parent).LicenseConfiguration.License;

            // The user key is the generated trial key prefixed with TRIAL- for a trial-only
            // license and with LICENSED- otherwise.
            commtouchFactory.UserLicenseKey = string.Format(license.IsTrialOnly ? "TRIAL-{0}" : "LICENSED-{0}", License.GenerateTrialKey());

            commtouchFactory.Version = string.Format("{0}-{1}", Configuration.Feature.MelmetoDeclaration.ReleaseInformation.ReleaseFamily, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
            // Initialize runs only after every property above is set.
            commtouchFactory.Initialize();
		}



		/// <summary>
		/// Runs the bypass checks and then the classification for one received message. Every
		/// bypass and every completed test writes the MelmetoCommtouch property. When the provider
		/// is disabled, or the test throws before the verdict is written, the property is left
		/// unset.
		/// </summary>
		private void OnEndOfDataEvent(Protocol.Agent agent, ReceiveMessageEventSource source, EndOfDataEventArgs e, OperationDetail operation)
		{
            if (GeneralSettings.Enabled)
            {
                if(operation != null)
                    operation.Info("Commtouch® is enabled");

                //Commtouch exclusions
                if (CommtouchExclusionSettings.RecipientList.Count > 0)
                {
                    if (operation != null)
                        operation.Info("Checking recipient bypass lists");

                    bool bypass = false;

                    // One listed recipient bypasses the whole message, even if the other
                    // recipients are not listed. Each comparison is case-insensitive on the full
                    // address.
                    foreach (EnvelopeRecipient r in e.MailItem.Recipients)
                    {
                        foreach (CommtouchBypassedRecipient br in CommtouchExclusionSettings.RecipientList)
                        {
                            if (r.Address.ToString().Equals(br.Record, StringComparison.InvariantCultureIgnoreCase))
                            {
                                bypass = true;
                                if (operation != null)
                                    operation.Info(string.Format("Recipient <{0}> is on the bypassed recipients list.", br.Record));

                                break;
                            }
                        }

                        // The inner break only leaves the list loop, and this break stops the scan
                        // of further recipients.
                        if (bypass) break;
                    }
                    
                    if (bypass)
                    {
                        e.MailItem.Properties[AntiSpamProperties.MelmetoCommtouch] = CommtouchResult.BypassedRecipient.ToString();

                        if (operation != null)
                            operation.Info("Message will not be tested by Commtouch®.");

                        return;
                    }
                }


                // This block runs only when at least one sender list has entries, so the Exchange
                // allow-list property is ignored when both lists are empty.
                if (CommtouchExclusionSettings.SenderList.Count > 0 || CommtouchExclusionSettings.SenderDomains.Count > 0)
                {
                    if (operation != null)
                        operation.Info("Checking sender bypass lists");
                    
                    //check if the sender was on the bypassed list by the EOP
                    bool bypass = false;
                    // A true allow-list flag bypasses the message without consulting the local
                    // lists. A missing property or a non-bool value leaves bypass false.
                    if (e.MailItem.Properties.ContainsKey(AntiSpamProperties.ExchangeIsOnAllowList)
                        && e.MailItem.Properties[AntiSpamProperties.ExchangeIsOnAllowList] is bool)
                    {
                        bypass = (bool)e.MailItem.Properties[AntiSpamProperties.ExchangeIsOnAllowList];
                        if (operation != null)
                            operation.Info(string.Format("Property {0}. Value: {1}", AntiSpamProperties.ExchangeIsOnAllowList, bypass));
                    }

                    string sender = string.Empty;
                    // With no FromAddress, or an empty one, only the allow-list flag can cause a
                    // bypass.
                    if (e.MailItem.FromAddress != null)
                    {
                        sender = e.MailItem.FromAddress.ToString();

                        //do not check sender list if the sender was on the EOP sender list
                        if (!bypass && !string.IsNullOrEmpty(sender))
                        {
                            foreach (CommtouchBypassedSender s in CommtouchExclusionSettings.SenderList)
                            {
                                if (sender.Equals(s.Record, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    bypass = true;
                                    if (operation != null)
                                        operation.Info(string.Format("Sender <{0}> is on the bypassed sender addresses list.", sender));
                                    break;
                                }
                            }

                            if (!bypass)
                            {
                                foreach (CommtouchBypassedSenderDomain s in CommtouchExclusionSettings.SenderDomains)
                                {
                                    if (sender.EndsWith(s.Record, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        bypass = true;
                                        if (operation != null)
                                            operation.Info(string.Format("Sender <{0}> is on the bypassed sender domains list.", sender));
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if (bypass)
                    {
                        e.MailItem.Properties[AntiSpamProperties.MelmetoCommtouch] = CommtouchResult.BypassedSender.ToString();

                        if (operation != null)
                            operation.Info("Message will not be tested by Commtouch®.");

                        return;
                    }
                        
                    
                }

                // This counter is bumped before the test, so a message whose test throws counts as
                // submitted but neither passed nor failed.
                CounterCollectionClient.IncrementCounter(PerfCounters.CommtouchMessageSubmitted);

                try
                {
                    if (operation != null)
                        operation.Info("Testing message with the Commtouch® wrapper.");



                    string commtouchId = string.Empty;
                    MessageClass commTouchResult = TestMessage(source, e, out commtouchId);


                    CommtouchResult emecResult = CommtouchResult.None;

                    if (operation != null)
                        operation.Info(string.Format("Testing result: {0}.", commTouchResult.ToString()));

                    // Ok, Suspect, Invalid and any unlisted class count as passed and keep the
                    // result None.
                    switch (commTouchResult)
                    {
                        case MessageClass.Ok:
                        case MessageClass.Suspect:
                        case MessageClass.Invalid:
                        default:
                            CounterCollectionClient.IncrementCounter(PerfCounters.CommtouchMessagePass);
                            break;
                        // Spam is recorded as Bulk, or as BulkSPFPass when the Sender ID result
                        // header reads pass after trimming and lower-casing, so " Pass " also
                        // qualifies.
                        case MessageClass.Spam:
                            {
                                CounterCollectionClient.IncrementCounter(PerfCounters.CommtouchMessageFail);

                                //check SPF results
                                bool passedSPF = false;
                                Microsoft.Exchange.Data.Mime.Header header = MailHelper.FindHeader(e.MailItem.Message, AntiSpamHeaders.SenderIdResult);
                                if (header != null
                                    && !string.IsNullOrEmpty(header.Value))
                                {
                                    switch (header.Value.ToLowerInvariant().Trim())
                                    {
                                        case "pass":
                                            emecResult = CommtouchResult.BulkSPFPass;
                                            passedSPF = true;
                                            break;
                                        default:
                                            break;
                                    }
                                }

                                if (!passedSPF)
                                {
                                    emecResult = CommtouchResult.Bulk;
                                }
                                break;
                            }
                        // ConfirmedSpam is the only class recorded as Spam.
                        case MessageClass.ConfirmedSpam:
                            CounterCollectionClient.IncrementCounter(PerfCounters.CommtouchMessageFail);
                            emecResult = CommtouchResult.Spam;
                            break;
                        // ValidBulk counts as a pass but still records its own result.
                        case MessageClass.ValidBulk:
                            CounterCollectionClient.IncrementCounter(PerfCounters.CommtouchMessagePass);
                            emecResult = CommtouchResult.ValidBulk;
                            break;
                    }

                    // The verdict is stored as the enum member's name, including None for passing
                    // classes. The header carries whatever id the library returned, which may be
                    // empty.
                    e.MailItem.Properties[AntiSpamProperties.MelmetoCommtouch] = emecResult.ToString();
                    MailHelper.AddHeader(e.MailItem.Message, "X-ExSpamID", commtouchId);

                    if (operation != null)
                        operation.Info(string.Format("Setting Commtouch® result: {0}.", emecResult.ToString()));
                }
                catch (Exception ex)
                {
                    // Failures are only logged to the operation, and nothing is logged when no
                    // operation is given. The message then usually goes on without a verdict
                    // property.
                    if(operation != null)
                        operation.Error(ex.Message, ex.ToString());
                }
            }
		    else
            {
                if (operation != null)
                    operation.Info("Commtouch® is disabled");
            }
		}

		/// <summary>
		/// Builds a library connection with the sender IP, the envelope sender and every envelope
		/// recipient, then feeds it the MIME message. Returns the class from Check and hands back
		/// the library's id through commtouchId.
		/// </summary>
		private MessageClass TestMessage(ReceiveMessageEventSource source, EndOfDataEventArgs e, out string commtouchId)
		{
			MessageClass messageClass = MessageClass.Ok;

			Connection connection = commtouchFactory.CreateConnection();
			connection.SenderIP = e.SmtpSession.LastExternalIPAddress.ToString();
			connection.SenderAddress = e.MailItem.FromAddress.ToString();

            foreach (EnvelopeRecipient r in e.MailItem.Recipients)
            {
                connection.AddRecipient(r.Address.ToString());
            }

			commtouchId = string.Empty;

            using (FileBackedMemoryStream messageStream = new FileBackedMemoryStream())
            {
                // The whole MIME document is serialized as UTF-8 and rewound, so the native
                // adaptor reads it from the first byte rather than from the end of what was
                // written.
                e.MailItem.Message.MimeDocument.WriteTo(messageStream, new EncodingOptions(Encoding.UTF8.WebName, CultureInfo.CurrentCulture.Name, EncodingFlags.None), null);
                messageStream.Position = 0;

                ManagedToNativeStreamAdaptor nativeStream = new ManagedToNativeStreamAdaptor(messageStream);

                try
                {
                    connection.MessageStream = nativeStream;
                    messageClass = connection.Check();
                    commtouchId = connection.CommtouchId;
                }
                finally
                {
                    //disposing the nativeStream will flush it, so we need to dispose it here to make sure that the Seek and Read
                    //calls made after this are not including what the flush wrote out
                    nativeStream.Dispose();
                }
            }
			
			
			return messageClass;
		}

		/// <summary>
		/// Rebuilds the factory from the current settings and returns the library's authentication
		/// status, which ValidateCommtouchAddress reads as success when it is 0. Any exception is
		/// written to the application event log under the product name and reported as -1.
		/// </summary>
		internal int TestConnection()
		{
			int result = 0;
			try
			{
				InitializeCommtouch();
				result = commtouchFactory.Authenticate();
			}
			catch (Exception ex)
			{
				ApplicationEventLog log = new ApplicationEventLog(Configuration.Feature.Declaration.RootDeclaration.ProductAdaptorDeclaration.ProductAdaptor.FullProductName);
				log.LogError(ex, "Commtouch® connection verification. ");
				return -1;
			}
			return result;
		}

		#endregion

		#region Private Fields

		/// <summary>
		/// Shared by all events after Initialize, null until InitializeCommtouch runs, and replaced
		/// on every TestConnection call.
		/// </summary>
		private CommtouchLib.Factory commtouchFactory;

		#endregion
	}


}
