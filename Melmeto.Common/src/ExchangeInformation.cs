/*
 * Queries a local Exchange installation through registry keys under Software\Microsoft, PowerShell
 * snap-in commands and LDAP lookups against Active Directory. The installed version is detected
 * from which registry key exists, cached lazily per instance, and then selects the snap-in that
 * GetRunspace adds to every new runspace. RunCommand and RunScript each open their own runspace
 * per call, so no PowerShell session state carries over between calls. Server details are re-read
 * by a fresh get-ExchangeServer call on every ServerInfo access, and several query methods swallow
 * PowerShell errors and fall back to defaults or partial results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.DirectoryServices;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Web;
using Melmeto.Common.Extensions;
using Melmeto.Diagnostics;
using Microsoft.Win32;

namespace Melmeto.Common
{
	public sealed class ExchangeInformation : MarshalByRefObject
	{
		/// <summary>
		/// Key names are joined as name\version under HKLM\Software\Microsoft by GetExchangeKey;
		/// the 2010 and 2013 entries share a parent key and differ only in the version subkey.
		/// </summary>
		private const string registryExchangeV2007 = "Exchange";
		private const string registryExchangeV2010 = "ExchangeServer";
		private const string registryExchangeV2013 = "ExchangeServer";
		private const string registryExchangeVersionV2007 = @"v8.0";
		private const string registryExchangeVersionV2010 = "v14";
		private const string registryExchangeVersionV2013 = "v15";

		public ExchangeServerInfo ServerInfo
		{
			// Each read runs get-ExchangeServer again, so a caller needing several fields should
			// keep the returned object rather than read this property repeatedly.
			get { return GetExchangeServerInformation(); }
		}

		/// <summary>
		/// Runs get-transportagent and copies Identity, Enabled and Priority of each result into an
		/// ExchangeAgentInfo; the casts expect Enabled to be a boxed bool and Priority a boxed int.
		/// When one of the caught PowerShell exceptions occurs, the agents read so far are
		/// returned, which may be none.
		/// </summary>
		private IEnumerable<ExchangeAgentInfo> GetExchangeTransportAgents()
		{
			var transportAgents = new List<ExchangeAgentInfo>();

			try
			{
				var command = new Command("get-transportagent");
				var results = RunCommand(command);

				foreach (var result in results)
				{
					var props = result.Members;
					var identity = props["Identity"].Value.ToString();
					var enabled = (bool)props["Enabled"].Value;
					var priority = (int)props["Priority"].Value;
					transportAgents.Add(new ExchangeAgentInfo(identity, enabled, priority));
				}
			}
			catch (PSArgumentException) { }
			catch (PSSnapInException) { }
			catch (RuntimeException) { }

			return new ReadOnlyCollection<ExchangeAgentInfo>(transportAgents);
		}

		/// <summary>
		/// Starts from ExchangeServerInfo.Default and replaces it only when get-ExchangeServer for
		/// this machine name returns at least one result, so no result or a caught PowerShell error
		/// yields the default; only the first result is read.
		/// </summary>
		private ExchangeServerInfo GetExchangeServerInformation()
		{
			ExchangeServerInfo ret = ExchangeServerInfo.Default;

			try
			{
				var command = new Command("get-ExchangeServer");
				command.Parameters.Add(new CommandParameter("Identity", Environment.MachineName));
				var results = RunCommand(command);

				if (results.Count > 0)
				{
					var props = results[0].Members;
					string serverRole = props["ServerRole"].Value.ToString();
					// ServerRole is comma-separated, e.g. "Mailbox, ClientAccess" splits into
					// "Mailbox" and " ClientAccess", and the Trim lambda removes the leading
					// space.
					string[] roles = serverRole.Split(new char[] { ',' });

					IList<string> exchangeRoles = new ReadOnlyCollection<string>(roles.Convert(value => value.Trim()).ToArray());
					string edition = props["Edition"].Value.ToString();
					string version = props["AdminDisplayVersion"].Value.ToString();
					string domain = props["Domain"].Value.ToString();

					bool isEdgeServer = (bool)props["IsEdgeServer"].Value;
					bool isHubTransportServer = (bool)props["IsHubTransportServer"].Value;
					bool isClientAccessServer = (bool)props["IsClientAccessServer"].Value;
					bool isMailboxServer = (bool)props["IsMailboxServer"].Value;

					ret = new ExchangeServerInfo(exchangeRoles, edition, version, domain)
					      	{
					      		IsEdgeServer = isEdgeServer,
					      		IsHubTransportServer = isHubTransportServer,
					      		IsClientAccessServer = isClientAccessServer,
					      		IsMailboxServer = isMailboxServer
					      	};
				}
			}
			catch (PSArgumentException) { }
			catch (PSSnapInException) { }
			catch (RuntimeException) { }

			return ret;
		}

		public IEnumerable<string> GetMailboxDatabases()
		{
			// The second constructor argument marks the text as a script, so the pipe and where
			// filter run as PowerShell and only mounted databases come back.
			var command = new Command("get-mailboxdatabase -status | where {$_.Mounted -eq $true}", true);
			var results = RunCommand(command);

			// Databases whose IsValid is false are dropped; the Identity text of each remaining
			// one is returned as a list built immediately.
			return results
				.Select(database => database.Members)
				.Where(serverProperties => IsExchangeServerValid(serverProperties))
				.Select(
					serverProperties => serverProperties["Identity"].Value.ToString()
				)
				.ToList();
		}

		private static bool IsExchangeServerValid(PSMemberInfoCollection<PSMemberInfo> serverProperties)
		{
			// IsValid is converted through its text, so a value whose text is not True or False
			// makes bool.Parse throw FormatException.
			return bool.Parse(serverProperties["IsValid"].Value.ToString());
		}

		/// <summary>
		/// Chooses the suffix source by version: for Exchange2007 only the server's domain, for
		/// Exchange2010 and Exchange2013 the output of the Get-UserPrincipalNamesSuffix script.
		/// When PowerShell is unavailable or neither branch runs, ret stays null and the list is
		/// built from Active Directory instead.
		/// </summary>
		public IList<string> GetUserPrincipalNamesSuffixes()
		{
			IList<string> ret = null;

			if (IsExchangePowershellAvailable)
			{
				switch (ExchangeProductVersion)
				{
					case ExchangeVersion.Exchange2007:
						{
							var server = GetExchangeServerInformation();
							ret = new List<string> { server.Domain };
						}
						break;

					case ExchangeVersion.Exchange2010:
					case ExchangeVersion.Exchange2013:
						{
							var result = RunScript("Get-UserPrincipalNamesSuffix", null);
							ret = result.Results;
						}
						break;
				}
			}

			return ret ?? InternalGetUserPrincipalNameSuffixes().ToList();
		}

		private Collection<PSObject> RunCommand(Command cmnd)
		{
			// The runspace is disposed when the method returns; the PSObjects gathered by Invoke
			// are handed back after that.
			using (var runspace = GetRunspace())
			{
				var pipeline = runspace.CreatePipeline();
				pipeline.Commands.Add(cmnd);
				var results = pipeline.Invoke();

				return results;
			}
		}
		
		/// <summary>
		/// Iterator: the first value yielded is the domain's canonical name with any trailing slash
		/// removed, then every non-empty uPNSuffixes entry from the Partitions container of the
		/// configuration naming context. Nothing is queried until the caller enumerates, and each
		/// enumeration repeats the RootDSE and LDAP lookups.
		/// </summary>
		private static IEnumerable<string> InternalGetUserPrincipalNameSuffixes()
		{
			RootDseInfo dseInfo = RootDseInfo.GetRootInfo();

			using (var domain = new DirectoryEntry("LDAP://" + dseInfo.NamingContext))
			{
				// Requests canonicalName explicitly so it is in the property cache before it is
				// read.
				domain.RefreshCache(new[] {"canonicalName"});

				string domainCanonicalName = domain.Properties["canonicalName"].Value.ToString();
				domainCanonicalName = domainCanonicalName.TrimEnd('/');

				yield return domainCanonicalName;
			}

			using (var partition = new DirectoryEntry("LDAP://CN=Partitions," + dseInfo.ConfigurationNamingContext))
			{
				partition.RefreshCache(new[] { "uPNSuffixes" });

				object suffixes = partition.Properties["uPNSuffixes"].Value;

				// A single-valued attribute comes back as a string and a multi-valued one as an
				// object array, so a lone string is wrapped in a one-element sequence to give both
				// the same shape. When the attribute is absent Value is null, the cast gives null
				// and the check below skips the suffixes.
				var suffixCheck = suffixes as string;
				IEnumerable<object> suffixList;
				if (suffixCheck == null) suffixList = (IEnumerable<object>)suffixes;
				else suffixList = Enumerable.Repeat<object>(suffixCheck, 1);

				if (suffixList != null)
				{
					// Null entries become empty strings and are then filtered out together with
					// any empty values.
					var query = from a in
					          	(
					          		from suffixValue in suffixList
					          		select new {suffix = (suffixValue == null) ? String.Empty : suffixValue.ToString()}
					          	)
					          where !String.IsNullOrEmpty(a.suffix)
					          select a.suffix;

					foreach (string suffix in query) yield return suffix;
				}
			}
		}

		/// <summary>
		/// Each variable is set in the runspace session before the script runs, so the script can
		/// read it by name. Null results are skipped, the others and every error are turned into
		/// text with ToString, and the first ExecutionResult argument is true only when no error
		/// was reported.
		/// </summary>
		public ExecutionResult RunScript(string script, IDictionary<string, object> variables)
		{
			var runspace = GetRunspace();

			if (variables != null)
			{
				foreach (var key in variables.Keys)
				{
					runspace.SessionStateProxy.SetVariable(key, variables[key]);
				}
			}
			
			var runspaceInvoke = new RunspaceInvoke(runspace);
			IList errorList;
			var results = runspaceInvoke.Invoke(script, null, out errorList);

			// Closed only after Invoke has returned, since the results and errors are already
			// collected by then.
			runspace.Close();

			var nonEmptyResults = from result in results where result != null select result;
			var resultsString = from result in nonEmptyResults select result.ToString();
			var emptyErrors = from error in errorList.Cast<PSObject>() select error.ToString();
			var errorsString = emptyErrors.ToList();

			return new ExecutionResult(errorsString.Count == 0, resultsString.ToList(), errorsString);
		}

		/// <summary>
		/// Checks in fixed order and returns the first version whose registry key opens, so when
		/// several keys exist the earliest in this order wins; Unknown when none opens.
		/// </summary>
		public static ExchangeVersion GetExchangeVersion()
		{
			ExchangeVersion ret = ExchangeVersion.Unknown;

			if (IsExchangeVersionInstalled(ExchangeVersion.Exchange2007))
				ret = ExchangeVersion.Exchange2007;
			else if (IsExchangeVersionInstalled(ExchangeVersion.Exchange2010))
				ret = ExchangeVersion.Exchange2010;
			else if (IsExchangeVersionInstalled(ExchangeVersion.Exchange2013))
				ret = ExchangeVersion.Exchange2013;

			return ret;
		}

		private static bool IsExchangeVersionInstalled(ExchangeVersion version)
		{
			// The key is disposed straight away; only whether it exists is used.
			using (var regKey = GetExchangeKey(version))
			{
				return regKey != null;
			}
		}

		/// <summary>
		/// Exchange2010 and Exchange2013 load the same snap-in; Unknown throws
		/// InvalidOperationException, which makes GetRunspace, and every PowerShell call through
		/// it, fail without a detected version.
		/// </summary>
		private string GetExchangePowerShellName()
		{
			switch (ExchangeProductVersion)
			{
				case ExchangeVersion.Exchange2007:
					return "Microsoft.Exchange.Management.PowerShell.Admin";
				case ExchangeVersion.Exchange2010:
				case ExchangeVersion.Exchange2013:
					return "Microsoft.Exchange.Management.PowerShell.E2010";
				default:
					throw new InvalidOperationException("Unable to determine Exchange Power Shell Admin name");
			}
		}

		private Runspace GetRunspace()
		{
			// The caller owns the returned open runspace and must dispose or close it.
			var configuration = RunspaceConfiguration.Create();
			PSSnapInException pssnapInException;
			// Problems adding the snap-in are reported through the out parameter rather than
			// thrown.
			configuration.AddPSSnapIn(GetExchangePowerShellName(), out pssnapInException);
			var runspace = RunspaceFactory.CreateRunspace(configuration);
			runspace.Open();

			return runspace;
		}

		/// <summary>
		/// This method creates and immediately disposes of a runspace object
		/// This is a temporary fix as 7cwa invoke-command around 'Add-PSSnapin Microsoft.Exchange.Management.PowerShell.Admin' causes issues
		/// </summary>
		public void FixPowershellLoadingIssueGetRunspace()
		{
			// Reading IsExchangePowershellAvailable detects the version and, when it is known,
			// runs get-ExchangeServer, so a runspace is opened and disposed as a side effect; an
			// InvalidOperationException from that path is logged instead of propagated.
			try
			{
				bool isPowershellAvailable = IsExchangePowershellAvailable;
				ExDebug.Print("exchangeInfo", () => String.Format("Exchange powershell snapin available: {0}", isPowershellAvailable));
			}
			catch (InvalidOperationException exception)
			{
				ExDebug.Print("exchangeInfo", () => String.Format("Exception when getting runspace: {0}", exception));
			}
		}

		/// <summary>
		/// This method creates an ExchangeInformation object
		/// This is a temporary fix as 7cwa invoke-command around 'Add-PSSnapin Microsoft.Exchange.Management.PowerShell.Admin' causes issues
		/// </summary>
		public static void FixPowershellLoadingIssueGetVersion()
		{
			// Builds a fresh instance, so its lazy version detection runs anew, and unlike the
			// instance method nothing here is caught.
			var exchangeInformation = new ExchangeInformation();

			bool isPowershellAvailable = exchangeInformation.IsExchangePowershellAvailable;

			ExDebug.Print("exchangeInfo", () => String.Format("Exchange powershell snapin available: {0}", isPowershellAvailable));
		}

		/// <summary>
		/// Returns an open key the caller must dispose, or null when the subkey is absent.
		/// Disposing the Software\Microsoft root here does not close the child key already opened
		/// from it; Unknown throws.
		/// </summary>
		private static RegistryKey GetExchangeKey(ExchangeVersion version)
		{
			RegistryKey ret;

			using (RegistryKey regRoot = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft"))
			{
				switch (version)
				{
					case ExchangeVersion.Exchange2007:
						ret = regRoot.OpenSubKey(registryExchangeV2007 + @"\" + registryExchangeVersionV2007);
						break;
					case ExchangeVersion.Exchange2010:
						ret = regRoot.OpenSubKey(registryExchangeV2010 + @"\" + registryExchangeVersionV2010);
						break;
					case ExchangeVersion.Exchange2013:
						ret = regRoot.OpenSubKey(registryExchangeV2013 + @"\" + registryExchangeVersionV2013);
						break;
					default:
						throw new InvalidOperationException("ExchangeVersion not recognized");
				}
			}
			return ret;
		}

		/// <summary>
		/// Reads Setup\MsiInstallPath under the version key; an absent Setup key or value yields an
		/// empty string.
		/// </summary>
		private static string GetExchangeInstallationPath(ExchangeVersion version)
		{
			string ret = string.Empty;

			using (RegistryKey regRoot = GetExchangeKey(version))
			{
				using (RegistryKey regSetup = regRoot.OpenSubKey("Setup"))
				{
					if (regSetup != null)
						ret = (string)regSetup.GetValue("MsiInstallPath", string.Empty);
				}
			}
			return ret;
		}

		/// <summary>
		/// Version detection runs once per instance, on the first read of ExchangeProductVersion;
		/// Lazy's default mode lets only one thread run the factory.
		/// </summary>
		private readonly Lazy<ExchangeVersion> m_ExchangeProductVersion = new Lazy<ExchangeVersion>(GetExchangeVersion);

		/// <summary>
		/// This is used to hold the singleton instance of <see cref="ExchangeInformation"/> object stored throughout the 
		/// Exchange server role classes. e.g. PickupFolder
		/// </summary>
		private static readonly ExchangeInformation _default = new ExchangeInformation();

		/// <summary>
		/// Holds defaultNamingContext and configurationNamingContext read once from RootDSE; the
		/// values are plain strings, so the struct stays usable after the entry is disposed.
		/// </summary>
		private struct RootDseInfo
		{
			private readonly string m_ConfigurationNamingContext;
			private readonly string m_NamingContext;

			private RootDseInfo(System.DirectoryServices.DirectoryEntry rootDse)
			{
				m_NamingContext = rootDse.Properties["defaultNamingContext"].Value.ToString();
				m_ConfigurationNamingContext = rootDse.Properties["configurationNamingContext"].Value.ToString();
			}

			public string ConfigurationNamingContext
			{
				get { return m_ConfigurationNamingContext; }
			}

			public string NamingContext
			{
				get { return m_NamingContext; }
			}

			public static RootDseInfo GetRootInfo()
			{
				RootDseInfo ret;

				using (var rootDse = new System.DirectoryServices.DirectoryEntry("LDAP://RootDSE"))
				{
					// Both attributes are loaded in one RefreshCache call before the constructor
					// reads them.
					rootDse.RefreshCache(new[] {"defaultNamingContext", "configurationNamingContext"});

					ret = new RootDseInfo(rootDse);
				}

				return ret;
			}
		}

		/// <summary>
		/// Returning null gives a remoted instance an unlimited lease, so it is not collected while
		/// clients hold a proxy.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// Edge servers are queried without Identity, others by machine name; the first result's
		/// ReplayDirectoryPath is returned, or an empty string when there is none. Reading
		/// ServerInfo first issues its own get-ExchangeServer call, and PowerShell security and
		/// runtime errors are rethrown as InvalidOperationException.
		/// </summary>
		public string GetReplayDirectoryPath()
		{
			var replayPath = string.Empty;

			try
			{
				var command = new Command("get-transportserver");
				if (!ServerInfo.IsEdgeServer)
				{
					command.Parameters.Add("Identity", Environment.MachineName);
				}
				var transportServers = RunCommand(command);

				if (transportServers.Count > 0)
				{
					var props = transportServers[0].Members;

					replayPath = props["ReplayDirectoryPath"].Value.ToString();
				}
			}
			catch (PSSecurityException psException)
			{
				throw new InvalidOperationException("The current user is unable to retrieve the specified information",
				                                    psException);
			}
			catch (RuntimeException runtimeException)
			{
				throw new InvalidOperationException("Unable to retrieve required information", runtimeException);
			}

			return replayPath;
		}

		/// <summary>
		/// Waypoint in code to specifically load Exchange assemblies for expected types
		/// </summary>
		public static void LoadAssemblies()
		{
			// Only Exchange2007 and Exchange2010 open and dispose a runspace through the shared
			// instance, which loads the snap-in into the process; other versions do nothing.
			switch (GetExchangeVersion())
			{
				case ExchangeVersion.Exchange2007:
				case ExchangeVersion.Exchange2010:
					try
					{
						using (var runspace = ExchangeInformation.Default.GetRunspace())
						{}
					}
					catch (PSArgumentException) {}
					catch (PSSnapInException) {}
					break;
			}
		}

		public static ExchangeInformation Default
		{
			// Shared instance created when the type is initialised.
			get { return _default; }
		}

		public string InstallationPath
		{
			// Throws InvalidOperationException through GetExchangeKey when no version was
			// detected.
			get { return GetExchangeInstallationPath(ExchangeProductVersion); }
		}

		[Obsolete("This property is now obsolete - use ServerInfo instead")]
		public IList<string> ExchangeRoles
		{
			get { return ServerInfo.ExchangeRoles; }
		}

		[Obsolete("This property is now obsolete - use ServerInfo instead")]
		public string Edition
		{
			get { return ServerInfo.Edition; }
		}

		[Obsolete("This property is now obsolete - use ServerInfo instead")]
		public string Version
		{
			get { return ServerInfo.Version; }
		}

		public IEnumerable<ExchangeAgentInfo> Agents
		{
			// Each read runs get-transportagent again.
			get { return GetExchangeTransportAgents(); }
		}

		public ExchangeVersion ExchangeProductVersion
		{
			get { return m_ExchangeProductVersion.Value; }
		}

		[Obsolete("This property is now obsolete - use ServerInfo instead")]
		public bool IsEdgeServer
		{
			get { return ServerInfo.IsEdgeServer; }
		}

		//Must have a known Exchange version and a non-empty version string. 
		public bool IsExchangePowershellAvailable
		{
			// The && short-circuits, so with an Unknown version ServerInfo is never read and no
			// runspace is opened.
			get { return ExchangeProductVersion != ExchangeVersion.Unknown && String.IsNullOrEmpty(ServerInfo.Version) == false; }
		}

		public bool IsAdam
		{
			get { return false; }
		}

		[Obsolete("This property is now obsolete - use ServerInfo instead")]
		public bool IsHubTransportServer
		{
			get { return ServerInfo.IsHubTransportServer; }
		}

		[Obsolete("This property is now obsolete - use ServerInfo instead")]
		public bool IsClientAccessServer
		{
			get { return ServerInfo.IsClientAccessServer; }
		}

		[Obsolete("This property is now obsolete - use ServerInfo instead")]
		public bool IsMailboxServer
		{
			get { return ServerInfo.IsMailboxServer; }
		}

		public string PickupFolder
		{
			// Detects the version from the registry on every read instead of using the cached
			// ExchangeProductVersion, then reads Pickup\Path; empty when the version is unknown or
			// the key or value is absent.
			get
			{
				string ret = string.Empty;

				var exchangeVersion = GetExchangeVersion();

				if(exchangeVersion != ExchangeVersion.Unknown)
				{
					using (RegistryKey regKey = GetExchangeKey(exchangeVersion))
					{
						using (RegistryKey regPickup = regKey.OpenSubKey("Pickup"))
						{
							if (regPickup != null)
							{
								ret = (string)regPickup.GetValue("Path", string.Empty);
							}
						}
					}
				}

				return ret;
			}
		}
	}
}
