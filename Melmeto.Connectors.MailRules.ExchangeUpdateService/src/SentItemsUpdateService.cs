/*
 * Runs a polling service that picks up saved .eml files from a configured cache folder and writes
 * each message into its sender's Sent Items through an Exchange Web Services store. RunService
 * scans the folder about once a second and tracks each file in fileCache as an UpdateInfo. It
 * hands files that are not yet queued to thread-pool workers, up to maximumThreadsCount at once.
 * Each ThreadWorker parses its file, gets the sender's store through a two-hour connection cache,
 * rewrites the message from its internal headers and calls UpdateSentItem, then deletes the file
 * once it is updated, fails to write or runs past its search period. Configuration is read at
 * construction and reloaded on change, which disables the loop, clears every cache and starts a
 * new loop generation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Security;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using Melmeto.Common;
using Melmeto.Common.Extensions;
using Melmeto.Common.Win32;
using Melmeto.Connectors.MailRules.Features.StoreUpdate;
using Melmeto.Diagnostics;
using Melmeto.DirectoryServices;
using Melmeto.IO;
using Melmeto.Messaging;
using Melmeto.Messaging.Store;
using Melmeto.Messaging.Store.E2007;
using Melmeto.Messaging.Transport.E2007;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.PolicyProcessingEngine.Pipeline;
using ExchangeVersion = Melmeto.Common.ExchangeVersion;

namespace Melmeto.Connectors.MailRules.ExchangeUpdateService
{
	/// <summary>
	/// State is shared between the scanning loop, the thread-pool workers and the
	/// configuration-change handler. fileCache, ignoreList and connectionCache are each locked on
	/// themselves, and threadsCount is updated under synclock.
	/// </summary>
	internal class SentItemsUpdateService : RemotableService
	{
		/// <summary>
		/// TraceEvent and TraceInformation write through this source, and the TraceEvents values
		/// become the event ids.
		/// </summary>
		private static readonly TraceSource monitorTraceSource = new TraceSource("Sent Items Update Monitor");
		private enum TraceEvents
		{
			AttemptingConnection = 1,
			AutodiscoveryError = 2,
			ExchangeConnectionError = 3,
			MessageNotFoundError = 4,
			UnableToUpdateMessageError = 5,
			IOError = 6,
			VerboseInfo = 7,
			UnexpectedFailure = 9999
		};

		/// <summary>
		/// Identifies the sent-items feature: it is passed to the base service and matched against
		/// feature declarations in FeatureConfiguration.
		/// </summary>
		private static Guid sentItemFeatureId = new Guid("A8714075-A24C-40a8-8BB1-C8549BDE16D7");
		
		/// <summary>
		/// Selects the connector whose features FeatureConfiguration searches.
		/// </summary>
		private static Guid mailRulesConnectorId = new Guid("67F3E891-BC84-4b7B-819F-4EF468B8F1A7");
		/// <summary>
		/// Upper bound, 32766 characters, to which trace text is cut when the trace source rejects
		/// the full message.
		/// </summary>
		private const int maxEventLogEntryLength = 0x7ffe;
		private bool enabled;
		private Features.StoreUpdate.Configuration featureConfiguration;
		private MelmetoInstallation melmetoInstallation;
		private Feature sentItemsFeature;
		private string folder;
		private bool warnSSLErrors;
		private bool featureEnabled;
		private OriginalMessageMode originalMessageMode;
		private ExchangeVersion exchangeVersion;
		private bool addCategory;
		private bool limitBifurcations;
		private int maximumNumberOfBifurcations;
		private BifurcationHandlingMode bifurcationHandlingMode;
		/// <summary>
		/// A new event is created unset at the start of each scan pass and set in that pass's
		/// finally block. The Enabled setter waits on it, so the flag changes only after the
		/// current pass finishes.
		/// </summary>
		private ManualResetEvent running;
		private bool prependText;
		private bool appendText;
		/// <summary>
		/// Counts queued or running workers. It is incremented before each work item is queued and
		/// decremented at the end of ThreadWorker, both under synclock.
		/// </summary>
		private int threadsCount = 0;
		/// <summary>
		/// Bumped by each RunService call. An older loop then sees a different value and exits, so
		/// only the latest loop keeps scanning.
		/// </summary>
		private volatile int loopGeneration = 0;
		/// <summary>
		/// Used only when the registry key is absent. Otherwise the constructor reads
		/// SentItemsUpdateVerbose, where a missing or zero value turns verbose off.
		/// </summary>
		private bool verbose = true;
		private int writeRetries = 3;
		/// <summary>
		/// Seconds a not-found message keeps being retried, counted from UpdateInfo.LookingSince.
		/// It is overwritten from the LocationPeriod setting.
		/// </summary>
		private int searchPeriod = 300;
		private bool autoDetectExchangeSettings = true;
		private string ewsUrl = string.Empty;
		private string categoryName = string.Empty;
		private int categoryColor = -1;
		private string textToPrepend = string.Empty;
		private string textToAppend = string.Empty;

		/// <summary>
		/// Keyed by sender address. ConnectionOptions.IsValid lets an entry be used for two hours
		/// after it is created.
		/// </summary>
		private Dictionary<string, ConnectionOptions> connectionCache = new Dictionary<string, ConnectionOptions>();
		/// <summary>
		/// Keyed by full file path. It keeps each file's state across scan passes until a worker
		/// finishes with the file and removes it.
		/// </summary>
		private Dictionary<string, UpdateInfo> fileCache = new Dictionary<string, UpdateInfo>();

		private object synclock = new object();
		/// <summary>
		/// Cap on concurrent workers, replaced in the constructor by the SentItemsUpdateThreads
		/// registry value when the key exists.
		/// </summary>
		private readonly int maximumThreadsCount = 35;
		/// <summary>
		/// Paths whose deletion failed. The scan skips them until a configuration change clears the
		/// list.
		/// </summary>
		private List<string> ignoreList = new List<string>();


		public bool Enabled
		{
			get { return enabled; }
			set
			{
				// Blocks with no timeout until any scan pass in progress sets running.
				if (running != null)
					running.WaitOne(-1, false);
				enabled = value;
				// On disable, each cached file whose operation is still open gets a note and is
				// completed. The files themselves stay in the folder.
				if (!enabled)
					lock (fileCache)
						foreach (string filename in fileCache.Keys)
						{
							if (fileCache[filename] != null && fileCache[filename].Operation != null && !fileCache[filename].Operation.IsComplete)
							{
								fileCache[filename].Operation.Info(string.Format("The message was not processed at this time because the {0} was stopped. The message will be processed when the {0} is restarted.", "Melmeto Mail Disclaimers Sent Items Update Service"));
								fileCache[filename].Operation.SetComplete();
							}
						}
			}
		}

		/// <summary>
		/// Resolved on first use by scanning the connector's features for sentItemFeatureId, then
		/// cached. The change handler sets featureConfiguration to null, so the next access reads
		/// the new configuration.
		/// </summary>
		private Features.StoreUpdate.Configuration FeatureConfiguration
		{
			get
			{
				if (featureConfiguration == null)
				{
					Connector connector = this.Configuration.Connectors[mailRulesConnectorId];
					foreach (Feature feature in connector.Features)
						if (feature.Declaration.Id.Equals(sentItemFeatureId))
						{
							sentItemsFeature = feature;
							break;
						}
					featureConfiguration = sentItemsFeature.Configuration as Features.StoreUpdate.Configuration;
				}
				return featureConfiguration;
			}
		}

		public SentItemsUpdateService()
			: base(sentItemFeatureId)
		{
			try
			{
				melmetoInstallation = new MelmetoInstallation();
				HookInstallationEvents(melmetoInstallation, true);
            
				// Registry values replace the defaults only when the key exists. Both are read as
				// ints, so a SentItemsUpdateThreads value of 10 limits the loop to 10 concurrent
				// workers.
				using (RegistryKey cadfRegistryKey = Information.ReadOnlyLocalMachineRegistryCommon)
				{
					if (cadfRegistryKey != null)
					{
						verbose = ((int)cadfRegistryKey.GetValue("SentItemsUpdateVerbose", 0)) > 0;
						maximumThreadsCount = (int)cadfRegistryKey.GetValue("SentItemsUpdateThreads", 35);
					}
				}
				// Runs after the registry read, so verbose already controls how much of the
				// configuration is logged.
				LoadConfigurationData();
			}
			catch (RemotingException)
			{
				// Releases the installation and its event hook before the exception reaches the
				// caller.
				Dispose();
				throw;
			}
		}

		/// <summary>
		/// Traces with the arguments first. If the trace source throws ArgumentException, the text
		/// is formatted here and cut to maxEventLogEntryLength before a second attempt.
		/// </summary>
		private static void TraceEvent(TraceEventType eventType, TraceEvents traceEvent, string format, params object[] args)
		{
			try
			{
				monitorTraceSource.TraceEvent(eventType, (int)traceEvent, format, args);
			}
			catch (ArgumentException)
			{
				monitorTraceSource.TraceEvent(eventType, (int)traceEvent, string.Format(format, args).Truncate(maxEventLogEntryLength));
			}
		}

		/// <summary>
		/// Uses the same fallback as TraceEvent, for informational entries.
		/// </summary>
		private static void TraceInformation(string format, params object[] args)
		{
			try
			{
				monitorTraceSource.TraceInformation(format, args);
			}
			catch (ArgumentException)
			{
				monitorTraceSource.TraceInformation(string.Format(format, args).Truncate(maxEventLogEntryLength));
			}
		}

		/// <summary>
		/// Adds or removes the configuration-change handler; Dispose calls it with false.
		/// </summary>
		private void HookInstallationEvents(MelmetoInstallation installation, bool hookEvents)
		{
			if (hookEvents)
				installation.ClientConfigurationChanged += new MelmetoInstallation.ClientConfigurationChangedHandler(installation_ClientConfigurationChanged);
			else
				installation.ClientConfigurationChanged -= new MelmetoInstallation.ClientConfigurationChangedHandler(installation_ClientConfigurationChanged);
		}

		/// <summary>
		/// Returns only when the service is disabled, when a newer call supersedes it, or at once
		/// when the feature is off, so it needs a thread of its own.
		/// </summary>
		internal void RunService()
		{
			int generation;
			// Taking a new generation lets a later call, such as the one queued after a
			// configuration change, end this loop at its next check.
			lock (synclock)
				generation = ++loopGeneration;
			if (featureEnabled)
				while (Enabled && generation == loopGeneration)
				{
					try
					{
						running = new ManualResetEvent(false);
						List<FileInfo> fileList = new List<FileInfo>();
						DateTime timeStamp = DateTime.Now;
						foreach (string filename in Directory.GetFiles(folder, "*.eml"))
						{
							FileInfo fi = new FileInfo(filename);
							lock (ignoreList)
								if (!ignoreList.Contains(filename) && File.Exists(filename))
								{
									DateTime lookingSince = DateTime.Now;
									TimeSpan period = lookingSince.Subtract(fi.CreationTime);
									// Files younger than 10 seconds are left for a later pass. For
									// example, a file created at 12:00:05 is first picked up by a
									// pass after 12:00:15.
									if (period.TotalSeconds > 10)
										fileList.Add(fi);
								}
						}
						
						if (!Enabled)
							break;
						// Oldest files come first, so when the thread cap is reached the earliest
						// messages are the ones already queued.
						fileList.Sort(new Comparison<FileInfo>(delegate(FileInfo f1, FileInfo f2) { return f1.CreationTime.CompareTo(f2.CreationTime); }));
						if (!Enabled)
							break;
						{
							// Discovery counts are logged only in verbose mode, and only when at
							// least one listed file is not yet tracked.
							if (fileList.Count > 0 && verbose)
							{
								List<string> discoveredFiles = new List<string>();
								foreach (FileInfo fi in fileList)
								{
									lock (fileCache)
										if (!fileCache.ContainsKey(fi.FullName) && File.Exists(fi.FullName))
											discoveredFiles.Add(fi.FullName);
								}
								if (discoveredFiles.Count > 0)
								{
									Operation discoveryOperation = OperationMaster.CreateNew("Discovering messages to process");
									discoveryOperation.Info(string.Format("Operation took {0:N2} ms", DateTime.Now.Subtract(timeStamp).TotalMilliseconds));
									discoveryOperation.Info(string.Format("Discovered new {0} message(s) to process", discoveredFiles.Count));
									discoveryOperation.Info(string.Format("There are in total {0} message(s) to process", fileList.Count));
									discoveryOperation.Info(string.Format("Black list contains {0} message(s)", ignoreList.Count));
									discoveryOperation.SetComplete();
								}
							}
							if (!Enabled)
								break;
							int fileCounter = 1;
							foreach (FileInfo fi in fileList)
							{
								int currentThreadsCount = 0;
								lock (synclock)
								{
									currentThreadsCount = threadsCount;
								}
								// Once the worker count reaches the cap, the remaining files wait
								// for the next pass.
								if (currentThreadsCount >= maximumThreadsCount)
									break;
								if (File.Exists(fi.FullName))
								{
									UpdateInfo state;
									lock (fileCache)
									{
										// A file seen in an earlier pass reuses its UpdateInfo,
										// keeping its operation and the LookingSince used for the
										// search-period expiry.
										if (!fileCache.ContainsKey(fi.FullName))
										{
											Operation operation = OperationMaster.CreateNew(string.Format("Processing file: '{0}' [{1}/{2}]", fi.FullName, fileCounter, fileList.Count));
											fileCache[fi.FullName] = new UpdateInfo(operation, fi.FullName);
										}
										state = fileCache[fi.FullName];
									}
									bool queued = true;
									lock(state)
									{
										queued = state.Queued;
									}
									
									// A file that is already being worked on is skipped. The
									// worker clears Queued when it is done with the file.
									if (!queued)
									{
										state.Queued = true;
										lock (synclock)
										{
											threadsCount++;
										}
										ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadWorker), state);
									}
								}
								fileCounter++;
							}
						}
					}
					finally
					{
						running.Set();
					}
					// One-second pause between passes.
					Thread.Sleep(1000);
				}
			else
				OperationMaster.CreateNew("Sent Items Update feature is not enabled").SetComplete();
		}

		/// <summary>
		/// Processes one cached file on a thread-pool thread, with retryWithOriginalEmail allowing
		/// at most two attempts. The first attempt starts with the flag null. A
		/// MessageNotFoundException on that attempt sets it to false, which skips the completion
		/// block and loops. The second attempt sets it to true and then finishes either way.
		/// Example: with Sender a@x and From b@x, a store lookup for a@x that finds nothing is
		/// retried for b@x.
		/// </summary>
		private void ThreadWorker(object state)
		{
			UpdateInfo updateInfo = state as UpdateInfo;
			if (updateInfo == null)
				return;

			bool updated = false;
			bool? retryWithOriginalEmail = null;
			do
			{
				if (retryWithOriginalEmail.HasValue)
					retryWithOriginalEmail = true;
				try
				{
					Message message;
					using (FileStream stream = new FileStream(updateInfo.Filename, FileMode.Open, FileAccess.Read, FileShare.Read))
					{
						try
						{
							message = Message.Create(stream);
						}
						catch (Exception ex)
						{
							// A parse failure becomes InvalidDataException. The last catch handles
							// it as a write failure, so the file is completed and deleted on this
							// attempt.
							throw new InvalidDataException(string.Format("Invalid file format: {0}", updateInfo.Filename), ex);
						}
						finally
						{
							stream.Close();
						}
					}
					if (message == null)
						throw new InvalidDataException(string.Format("Unable to read message from the file {0}", updateInfo.Filename));
					{
						// The second attempt passes true, which switches to the From address when
						// it differs from Sender.
						updateInfo.Sender = GetMessageSender(message, retryWithOriginalEmail ?? false);
						updateInfo.SentDate = message.SentDate;
						updateInfo.Operation.Caption = string.Format("Processing message <{0}> from {1} sent on <{2}>", message.Subject, updateInfo.Sender, updateInfo.SentDate.ToString("U"));
						// Reuses this sender's cached store or connects and discovers a new one.
						ExchangeStore store = GetUserStore(updateInfo.Sender, updateInfo);

						// readFlag is true only in Replace mode, and later copies of a split
						// message under UpdateFirstBifurcation get false.
						bool readFlag = originalMessageMode == OriginalMessageMode.Replace;
						string category = string.Empty;
						if (addCategory)
							category = categoryName;
						// Must run before the split checks and GetMessageRecipients: it sets
						// BifurcationInstance and Subject on updateInfo and adds the BCC addresses
						// listed in the header to the message.
						byte[] encodedMessage = PrepareMessage(message, updateInfo);

						if (bifurcationHandlingMode == BifurcationHandlingMode.UpdateFirstBifurcation && updateInfo.BifurcationInstance > 0)
							readFlag = false;

						bool shouldUpdateSentItem = true;
						// KeepOneCopyOnly updates only instance 0. UpdateFirstBifurcation with a
						// limit of 3 updates instances 0 to 3 and skips 4 and above. A skipped
						// copy still counts as updated, so its file is deleted.
						switch (bifurcationHandlingMode)
						{
							case BifurcationHandlingMode.KeepOneCopyOnly:
								if (updateInfo.BifurcationInstance > 0)
									shouldUpdateSentItem = false;
								break;
							case BifurcationHandlingMode.UpdateFirstBifurcation:
								if (limitBifurcations && updateInfo.BifurcationInstance > maximumNumberOfBifurcations)
									shouldUpdateSentItem = false;
								break;
						}
						if (shouldUpdateSentItem)
						{
							ICollection<string> recipients = GetMessageRecipients(message);
							// The item is looked up by the subject and sent date saved on
							// updateInfo. The operation is passed for detailed logging only in
							// verbose mode.
							store.UpdateSentItem(updateInfo.Subject, updateInfo.SentDate, Encoding.UTF8.WebName, encodedMessage, readFlag, category, recipients, verbose ? updateInfo.Operation : null);
							updated = true;
						}
						else
						{
							updated = true;
						}
						updateInfo.Error = null;
					}
				}
				catch (IOException ex)
				{
					// A not-found outcome keeps the file for later passes until searchPeriod runs
					// out.
					updateInfo.NotFound = true;
					updateInfo.Error = ex;
				}
				catch (ExchangeAutodiscoverException ex)
				{
					updateInfo.NotFound = true;
					updateInfo.Error = ex;
				}
				catch (MessageNotFoundException ex)
				{
					updateInfo.NotFound = true;
					updateInfo.Error = ex;
					// Only a not-found on the first attempt sets up the retry. A not-found on the
					// second attempt leaves the flag true, and the file waits for a later pass.
					if (!retryWithOriginalEmail.HasValue)
						retryWithOriginalEmail = false;
				}
				catch (ExchangeConnectionError ex)
				{
					updateInfo.NotFound = true;
					updateInfo.Error = ex;
				}
				catch (UnableToUpdateMessageException ex)
				{
					// A write failure ends processing of the file on this attempt.
					updateInfo.WriteFailure = true;
					updateInfo.Error = ex;
				}
				catch (Exception ex)
				{
					updateInfo.WriteFailure = true;
					updateInfo.Error = ex;
				}
				// Skipped only right after a first-attempt not-found, when the loop goes straight
				// to the retry.
				if (retryWithOriginalEmail ?? true)
				{
					bool expired = false;
					if (!updated && updateInfo.NotFound)
					{
						DateTime now = DateTime.Now;
						// Example: with searchPeriod 300 and LookingSince 10:00:00, a not-found at
						// 10:05:01 expires the file.
						expired = now.Subtract(updateInfo.LookingSince) > TimeSpan.FromSeconds(searchPeriod);
					}
					
					// A file not finished here stays in fileCache and is queued again by a later
					// pass.
					if (updated || expired || updateInfo.WriteFailure)
					{
						try
						{
							// A SentDate still at MinValue means the message was never read, so
							// the caption falls back to the file name.
							if (updateInfo.SentDate.Equals(DateTime.MinValue))
								updateInfo.Operation.Caption = string.Format("Processing message from '{0}'", updateInfo.Filename);
							string sender = string.IsNullOrEmpty(updateInfo.Sender) ? "Unknown user" : updateInfo.Sender;
							if (updateInfo.Error == null)
								updateInfo.Operation.Info(string.Format("Successfully updated Sent Item for the sender <{0}>", sender));
							else
								updateInfo.Operation.Warning(string.Format("There was an error updating Sent Item for the sender <{0}>{2}{1}", sender, updateInfo.Error.Message, Environment.NewLine));
							updateInfo.Operation.SetComplete();
							// Read-only is cleared first because deleting a read-only file throws.
							FileInfo message = new FileInfo(updateInfo.Filename);
							if (message.IsReadOnly)
								message.IsReadOnly = false;
							message.Delete();
						}
						catch (UnauthorizedAccessException)
						{
							// A file that cannot be deleted goes on the ignore list, so the scan
							// does not pick it up again.
							lock (ignoreList)
								ignoreList.Add(updateInfo.Filename);
						}
						catch (IOException)
						{
							lock (ignoreList)
								ignoreList.Add(updateInfo.Filename);
						}
						catch (SecurityException)
						{
							lock (ignoreList)
								ignoreList.Add(updateInfo.Filename);
						}
						finally
						{
							// Removed from the cache whether or not the deletion succeeded.
							lock (fileCache)
								fileCache.Remove(updateInfo.Filename);
						}
					}
				}
			} while (retryWithOriginalEmail.HasValue && !retryWithOriginalEmail.Value);
			// Cleared only after every attempt has ended, so the scan does not queue this state
			// again while it is in use.
			lock(updateInfo)
			{
				updateInfo.Queued = false;
			}
			lock (synclock)
			{
				threadsCount--;
			}
		}

		/// <summary>
		/// Merges To, Cc and Bcc and drops duplicates by their string form, ignoring case. For
		/// example, a@x in To and A@X in Bcc appear once, with the first spelling kept.
		/// </summary>
		private static ICollection<string> GetMessageRecipients(Message message)
		{
			Dictionary<string, bool> recipients = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
			foreach (MailUser recipient in message.To.Concat(message.Cc).Concat(message.Bcc))
			{
				string email = recipient.ToString();
				if (!recipients.ContainsKey(email))
					recipients.Add(email, true);
			}
			return recipients.Keys;
		}

		/// <summary>
		/// Picks the address whose store is updated: Sender, or From when there is no Sender. With
		/// failedOnce set and a Sender different from From, From is used instead.
		/// </summary>
		private static string GetMessageSender(IMessage message, bool failedOnce)
		{
			string sender = string.Empty;
			if (failedOnce && message.Sender != null && !message.Sender.Equals(message.From))
				sender = message.From.ToString();
			if (string.IsNullOrEmpty(sender))
				sender = message.Sender != null ? message.Sender.ToString() : message.From.ToString();
			return sender;
		}

		/// <summary>
		/// Reads the internal marker headers into updateInfo and the message, strips them,
		/// optionally decorates the subject, and returns the serialized message bytes.
		/// </summary>
		private byte[] PrepareMessage(Message message, UpdateInfo updateInfo)
		{
			if (verbose)
				updateInfo.Operation.Info(string.Format("Preparing message for the Sent Items update"));
			byte[] encodedMessage = null;
			// Reset on each attempt, so a header that is absent leaves 0 and the message's own
			// subject.
			updateInfo.BifurcationInstance = 0;
			updateInfo.Subject = message.Subject;
			List<string> headers = new List<string>();
			foreach (string header in message.Headers.AllKeys)
			{
				switch (header.ToUpperInvariant())
				{
					// long.TryParse sets instance to 0 for unparsable text, so a bad value counts
					// as the first copy.
					case "X-MELMETO-MD-BIFURCATION-INSTANCE":
						long instance = updateInfo.BifurcationInstance;
						long.TryParse(message.Headers[header], out instance);
						updateInfo.BifurcationInstance = instance;
						break;
					// Holds the subject from before rewriting; UpdateSentItem searches by this
					// value.
					case "X-MELMETO-MD-ORIGINAL-SUBJECT":
						updateInfo.Subject = message.Headers[header];
						break;
					case "X-MELMETO-MD-BCC":
						// Comma-separated addresses are added to Bcc, so GetMessageRecipients
						// includes them.
						string[] bccEmails = message.Headers[header].Split(',');
						foreach (string bccEmail in bccEmails)
							message.Bcc.Add(SmtpMailAddress.Create(bccEmail));
						break;
				}
				// Names starting with this prefix, compared case-sensitively, are collected here
				// and removed after the scan.
				if (header.StartsWith("X-MELMETO-MD"))
					headers.Add(header);
			}
			foreach (string header in headers)
				message.Headers.Remove(header);
			message.Complete();
			// Subject text is added only in DoNotReplace mode and only to the stored copy;
			// updateInfo.Subject keeps the value used for the search. Example: prepending [Copy]
			// to Hello gives [Copy] Hello.
			if (prependText && originalMessageMode == OriginalMessageMode.DoNotReplace)
				message.Subject = string.Format("{1} {0}", message.Subject, textToPrepend);
			if (appendText && originalMessageMode == OriginalMessageMode.DoNotReplace)
				message.Subject = string.Format("{0} {1}", message.Subject, textToAppend);

			using (FileBackedMemoryStream stream = new FileBackedMemoryStream())
			{
				message.WriteTo(stream);
				stream.Position = 0;
				using (BinaryReader reader = new BinaryReader(stream))
				{
					// The stream is rewound and read in full, with its length cast to int.
					encodedMessage = reader.ReadBytes((int)stream.Length);
				}
				if (verbose)
					updateInfo.Operation.Info(string.Format("Preparation completed"));
				return encodedMessage;
			}
		}

		/// <summary>
		/// Returns the sender's store from connectionCache when its entry is under two hours old;
		/// otherwise creates one and replaces the entry. The lock is not held while connecting, so
		/// other workers can use the cache meanwhile.
		/// </summary>
		private ExchangeStore GetUserStore(string email, UpdateInfo updateInfo)
		{
			ExchangeStore store = null;
			
			bool cacheStoreOptions = false;
			lock (connectionCache)
			{
				if (connectionCache.ContainsKey(email) && connectionCache[email].IsValid)
				{
					store = connectionCache[email].Store;
					cacheStoreOptions = true;
					if (verbose)
						updateInfo.Operation.Info(string.Format("Using cached connection url for <{0}>{1}The URL is: {2}.", email, Environment.NewLine, store.Url));
				}
			}
			if (!cacheStoreOptions)
			{
				if (verbose)
					updateInfo.Operation.Info(string.Format("Discovering connection url for <{0}>", email));
				ConnectionOptions options = new ConnectionOptions();
				options.Store = store = CreateExchangeStore(email, true, updateInfo);
				lock (connectionCache)
					connectionCache[email] = options;
				if (verbose)
					updateInfo.Operation.Info(string.Format("Discovered connection url for <{0}>{1}The URL is: {2}.", email, Environment.NewLine, store.Url));
			}
			return store;
		}

		/// <summary>
		/// Detection runs when auto-detect is on, the configured version is Unknown, or no URL is
		/// set; otherwise the manual settings are used. Either way the impersonated address is set
		/// afterwards, and 2010 stores also get the category.
		/// </summary>
		private ExchangeStore CreateExchangeStore(string email, bool allowRedirects, UpdateInfo updateInfo)
		{
			ExchangeStore store = null;
			bool issueWarning = false;
			if (autoDetectExchangeSettings || exchangeVersion == ExchangeVersion.Unknown || string.IsNullOrEmpty(ewsUrl))
			{
				bool connected = false;
				Messaging.Store.ExchangeVersion trialVersion = Messaging.Store.ExchangeVersion.Exchange2007;
				while (!connected)
				{
					// Each pass builds a fresh store for trialVersion, which starts at
					// Exchange2007.
					store = new ExchangeStore(trialVersion);
					store.IgnoreSSLErrors = false;
					if (!string.IsNullOrEmpty(ewsUrl))
						store.Url = new Uri(ewsUrl);
					connected = true;
					try
					{
						store.ConnectToMailbox(email, allowRedirects);
					}
					catch (ExchangeAutodiscoverException)
					{
						// An autodiscover failure is retried once with SSL errors ignored. If that
						// retry also fails, the flag is reset and the exception propagates to
						// ThreadWorker.
						if (!store.IgnoreSSLErrors)
						{
							try
							{
								store.IgnoreSSLErrors = true;
								store.ConnectToMailbox(email, allowRedirects);
								// issueWarning is local, so the warning is issued at most once per
								// store creation. The two-hour wording matches the connection
								// cache lifetime.
								if (!issueWarning && warnSSLErrors)
								{
									updateInfo.Operation.Warning(string.Format("An invalid Exchange Web Services and/or Autodiscover SSL certificate was identified while updating the Sent Items for user <{0}>. Further errors were suppressed for the specified user for 2 hours", email));
									issueWarning = true;
								}
							}
							catch
							{
								store.IgnoreSSLErrors = false;
								throw;
							}
						}
					}
					// Major 8 keeps or reselects the 2007 store, and 14 reconnects with a 2010
					// store unless it already is one. Other majors, or no version, keep the
					// current store. Example: a server reporting 14 is first reached with 2007,
					// then reconnected with 2010, and the loop ends.
					if (store.ServerVersion != null)
						switch (store.ServerVersion.Major)
						{
							case 8:
								if (trialVersion == Messaging.Store.ExchangeVersion.Exchange2007)
									continue;
								connected = false;
								trialVersion = Messaging.Store.ExchangeVersion.Exchange2007;
								continue;
							case 14:
								if (trialVersion != Messaging.Store.ExchangeVersion.Exchange2010)
								{
									connected = false;
									trialVersion = Messaging.Store.ExchangeVersion.Exchange2010;
								}
								break;
						}
				}
			}
			else
			{
				// Manual settings: any version other than Exchange2007 uses the 2010 store. SSL
				// errors are ignored, the configured URL is used, and no connection is attempted
				// here.
				if (exchangeVersion == ExchangeVersion.Exchange2007)
					store = new ExchangeStore(Messaging.Store.ExchangeVersion.Exchange2007);
				else
					store = new ExchangeStore(Messaging.Store.ExchangeVersion.Exchange2010);
				store.IgnoreSSLErrors = true;
				store.Url = new Uri(ewsUrl);
			}
			// The mailbox is addressed by its primary SMTP address from the directory, or by the
			// given address if none is found.
			store.ImpersonatedUserEmail = DeterminePrimarySmtpAddress(email, updateInfo);
			if (verbose)
				updateInfo.Operation.Info(string.Format("Email address <{0}> will be used to update messages for the user <{1}>.", store.ImpersonatedUserEmail, email));
			if (addCategory && store.ExchangeVersion == Messaging.Store.ExchangeVersion.Exchange2010)
				try
				{
					// A category failure is logged in verbose mode only and does not stop the
					// update.
					store.AddCategory(categoryName, categoryColor);
				}
				catch (Exception ex)
				{
					if (verbose)
						updateInfo.Operation.Error(string.Format("There was an error updating category list for user {0}", email), ex.Message);
				}
			return store;
		}

		/// <summary>
		/// Searches the directory for an entry whose proxy addresses include the SMTP form of
		/// email, escaped for LDAP, and returns the first match's mail value. With no match, or on
		/// any error, the input address is returned.
		/// </summary>
		private string DeterminePrimarySmtpAddress(string email, UpdateInfo updateInfo)
		{
			string filter = string.Format("({0}={1}:{2})", DirectoryAttributes.ProxyAddresses, MailSystemType.Smtp.ToString(), LocalDirectoryEntrySet.EscapeForLDAPQuery(email, true));

			try
			{
				LocalDirectoryEntrySet result = LocalDirectoryEntrySet.Create(filter, null, null);
				if (result != null && result.Count > 0)
					return result[0].Mail;
				return email;
			}
			catch (Exception exception)
			{
				if (verbose)
					updateInfo.Operation.Warning(string.Format("There was an error resolving primary SMTP address for the user <{0}>. Reported error was: {1}", email, exception.ToString()));
				return email;
			}
		}

		/// <summary>
		/// Reads each setting into a field and logs it in verbose mode. Any exception is logged on
		/// the operation and swallowed, so settings after the failing one keep their earlier
		/// values. The operation is completed at the end in every case.
		/// </summary>
		private void LoadConfigurationData()
		{
			Operation configurationData = OperationMaster.CreateNew("Loading configuration data");
			try
			{
				// Remoting is configured before any feature settings are read.
				ConfigureRemoting();
				if (verbose)
					configurationData.Info(string.Format("Remoting configured on: {0}", GetRemoteURI(Environment.MachineName)));

				featureEnabled = FeatureConfiguration.FeatureSettings.Enabled;
				if (verbose)
					configurationData.Info(featureEnabled ? "Sent Items feature is enabled" : "Sent Items feature is NOT enabled");

				autoDetectExchangeSettings = FeatureConfiguration.FeatureSettings.AutoDetectSettings;
				if (verbose)
					configurationData.Info(autoDetectExchangeSettings ? "Exchange connectivity setting will be automatically detected" : "Exchange connectivity settings manually specified");

				// The manual version and URL are read only when auto-detect is off.
				// CreateExchangeStore still falls back to detection when they are Unknown or
				// empty.
				if (!autoDetectExchangeSettings)
				{
					exchangeVersion = FeatureConfiguration.FeatureSettings.ExchangeVersion;
					if (verbose)
						configurationData.Info(string.Format("Exchange Web Services version: {0}", EnumDescriptionAttribute.GetDescription(exchangeVersion)));
					ewsUrl = FeatureConfiguration.FeatureSettings.ExchangeWSUrl;
					if (verbose)
						configurationData.Info(string.Format("Exchange Web Services URL: {0}", ewsUrl));
				}
				// The IgnoreSSLErrors setting feeds warnSSLErrors, which CreateExchangeStore
				// checks before issuing its SSL warning.
				warnSSLErrors = FeatureConfiguration.FeatureSettings.IgnoreSSLErrors;
				if (verbose)
					configurationData.Info(warnSSLErrors ? "SSL Errors will be reported" : "SSL Errors will not be reported");
				originalMessageMode = FeatureConfiguration.FeatureSettings.OriginalMessageMode;
				if (verbose)
					configurationData.Info(string.Format("Original message mode: {0}", EnumDescriptionAttribute.GetDescription(originalMessageMode)));
				addCategory = FeatureConfiguration.FeatureSettings.AddCategory;
				if (verbose)
					configurationData.Info(addCategory ? "Custom category will be added to the message" : "Custom category will NOT be added to the message");
				if (addCategory)
				{
					categoryName = FeatureConfiguration.FeatureSettings.CategoryName;
					if (verbose)
						configurationData.Info(string.Format("Category name: {0}", categoryName));
					categoryColor = (int)FeatureConfiguration.FeatureSettings.CategoryColor;
					if (verbose)
						configurationData.Info(string.Format("Category color: {0}", EnumDescriptionAttribute.GetDescription(FeatureConfiguration.FeatureSettings.CategoryColor)));
				}
				prependText = FeatureConfiguration.FeatureSettings.PrependText;
				if (prependText)
				{
					textToPrepend = FeatureConfiguration.FeatureSettings.TextToPrepend;
					if (verbose)
						configurationData.Info(string.Format("Following text will be prepended to the message subject: {0}", textToPrepend));
				}
				appendText = FeatureConfiguration.FeatureSettings.AppendText;
				if (appendText)
				{
					textToAppend = FeatureConfiguration.FeatureSettings.TextToAppend;
					if (verbose)
						configurationData.Info(string.Format("Following text will be appended to the message subject: {0}", textToAppend));
				}

				folder = FeatureConfiguration.FeatureSettings.CacheFolder;
				// A missing cache folder is created. IO and security failures become a user-facing
				// exception, which the outer catch logs.
				if (!Directory.Exists(folder))
				{
					try
					{
						Directory.CreateDirectory(folder);
					}
					catch (IOException exception)
					{
						throw new MelmetoUserException("Unable to create temporary folder", string.Format("There was a problem creating temporary cache folder '{0}'. Reported error was: {1}.", folder, exception.Message));
					}
					catch (SecurityException exception)
					{
						throw new MelmetoUserException("Unable to create temporary folder", string.Format("There was a problem creating temporary cache folder '{0}'. Reported error was: {1}.", folder, exception.Message));
					}
				}
				if (verbose)
					configurationData.Info(string.Format("Cache folder: {0}", folder));

				bifurcationHandlingMode = FeatureConfiguration.FeatureSettings.BifurcationHandlingMode;
				if (verbose)
					configurationData.Info(string.Format("Split Mail Mode: {0}", EnumDescriptionAttribute.GetDescription(bifurcationHandlingMode)));

				limitBifurcations = FeatureConfiguration.FeatureSettings.LimitBifurcations;
				maximumNumberOfBifurcations = FeatureConfiguration.FeatureSettings.MaximumNumberOfBufircations;
				if (verbose)
				{
					if (limitBifurcations)
						configurationData.Info(string.Format("Split Mail processing will be limited to {0} splits",
							maximumNumberOfBifurcations));
					else
						configurationData.Info("Split Mail processing will not be limited");
				}

				writeRetries = FeatureConfiguration.FeatureSettings.WriteRetries;
				if (verbose)
					configurationData.Info(string.Format("Retry attempts: {0}", writeRetries));
				searchPeriod = FeatureConfiguration.FeatureSettings.LocationPeriod;
				if (verbose)
					configurationData.Info(string.Format("Message validity period: {0}s", searchPeriod));
			}
			catch (Exception exception)
			{
				configurationData.Error(exception.Message, exception.ToString());
			}
			finally
			{
				if (!configurationData.IsComplete)
					configurationData.SetComplete();
			}
		}

		/// <summary>
		/// Per-file state shared between the scan loop, which creates it and checks Queued, and
		/// ThreadWorker, which fills in the message details and the outcome.
		/// </summary>
		private class UpdateInfo
		{
			public DateTime LookingSince { get; set; }
			public bool NotFound { get; set; }
			public bool WriteFailure { get; set; }
			public Exception Error { get; set; }
			public string Subject { get; set; }
			public string Sender { get; set; }
			public DateTime SentDate { get; set; }
			public Operation Operation { get; private set; }
			public bool Queued { get; set; }
			public string Filename { get; private set; }
			public long BifurcationInstance { get; set; }
			public UpdateInfo(Operation operation, string filename)
			{
				// The searchPeriod countdown starts at discovery time, not at the file's creation
				// time.
				LookingSince = DateTime.Now;
				WriteFailure = false;
				NotFound = false;
				Subject = string.Empty;
				Sender = string.Empty;
				SentDate = DateTime.MinValue;
				Queued = false;
				BifurcationInstance = 0;
				Operation = operation;
				Filename = filename;
			}
		}

		/// <summary>
		/// Cached store for one sender, valid for two hours after construction; for example, an
		/// entry created at 10:00 is replaced after 12:00.
		/// </summary>
		private class ConnectionOptions
		{
			public ExchangeStore Store { get; set; }
			public DateTime ValidFrom { get; private set; }
			public bool IsValid
			{
				get { return this.ValidFrom.AddHours(2) > DateTime.Now; }
			}
			public ConnectionOptions()
			{
				this.ValidFrom = DateTime.Now;
			}
		}

		/// <summary>
		/// Repeat calls do nothing because of disposed. Remoting and socket errors during teardown
		/// are ignored, so the base Dispose still runs.
		/// </summary>
		public override void Dispose()
		{
			if (!disposed)
			{
				try
				{
					HookInstallationEvents(melmetoInstallation, false);
					OperationMaster.Dispose();
					melmetoInstallation.Dispose();
				}
				catch (RemotingException)
				{ }
				catch (SocketException) { }
				disposed = true;
				base.Dispose();
			}
		}

		/// <summary>
		/// Disables the loop, which waits for the current pass, then clears every cache and forces
		/// the configuration to be read again. It then re-enables the service and starts a new
		/// RunService on the thread pool, whose new generation ends any older loop.
		/// </summary>
		private void installation_ClientConfigurationChanged(object sender, ClientConfigurationChangedEventArgs args)
		{
			Enabled = false;
			lock (fileCache)
				fileCache.Clear();
			lock (ignoreList)
				ignoreList.Clear();
			lock (connectionCache)
				connectionCache.Clear();

			featureConfiguration = null;
			this.OperationMaster.CreateNew("Configuration changes were detected").SetComplete();
			LoadConfigurationData();
			Enabled = true;
			ThreadPool.QueueUserWorkItem(delegate { RunService(); });
		}
		public override uint Port
		{
			get
			{
				// Reading the port goes through FeatureConfiguration, so it triggers the lazy
				// configuration lookup.
				return FeatureConfiguration.StatusSettings.Port;
			}
		}
		protected override string OperationMasterName
		{
			get { return "Melmeto Sent Items Update"; }
		}

		protected override string OperationMasterBaseFolder
		{
			// Logs go under the function folder, in SentItemsUpdate and then Log joined by
			// Path.Combine.
			get { return Configuration.Declaration.GetFunctionFolder(System.IO.Path.Combine("SentItemsUpdate", "Log")); }
		}

		protected override TimeSpan RetentionPeriod
		{
			// The retention period is configured in days.
			get { return TimeSpan.FromDays(FeatureConfiguration.StatusSettings.RetentionPeriod); }
		}

		protected override MelmetoConfiguration Configuration
		{
			get { return melmetoInstallation.Configuration; }
		}

		/// <summary>
		/// Guards Dispose against repeated calls.
		/// </summary>
		private bool disposed = false;
	}
}
