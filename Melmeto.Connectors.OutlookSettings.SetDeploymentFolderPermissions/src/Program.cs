/*
 * Reads a connector's deployment folder from the installation configuration, applies the folder's
 * permissions through the Settings object, and then resets access control lists so that files and
 * folders take their permissions by inheritance. It resets two application files and a folder
 * derived from the computer's domain, plus everything beneath that folder. The worker reports its
 * progress and errors as Report events. A console handler prints them, and with /L an
 * EventLogWriter also buffers them and writes one Application event log entry when it is disposed.
 * Main returns 0 on success, -1 if any error was reported, -2 or -3 for configuration service
 * failures, and 5 for bad arguments.
 */
using System.DirectoryServices.ActiveDirectory;
using System.IO;
using Melmeto.Common;
using Melmeto.Connectors.OutlookSettings;
using Melmeto.DirectoryServices;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Security.AccessControl;

using Settings = Melmeto.Connectors.OutlookSettings.Settings;

namespace Melmeto.Connectors.OutlookSettings.SetDeploymentFolderPermissions
{
	public static class Program
	{
		/// <summary>
		/// Exit code that DisplayUsage returns when argument parsing flagged an invalid option.
		/// </summary>
		const int ERROR_INVALID_ARG = 5;
		
		
		const string productName = "Melmeto Deployment Folder Permissions Utility";
		
		
		static ApplicationEventLog s_Log;
		
		/// <summary>
		/// Set by the console report handler and read by Main after SetPermissions to choose -1. It
		/// is never reset, so it covers the whole run.
		/// </summary>
		static bool s_HasErrors;
		
		static void ApplyPermissions_Report(System.Object sender, Program.ReportEventArgs e)
		{
			var writer = e.IsError ? global::System.Console.Error : global::System.Console.Out;
			writer.WriteLine(e.Text);
			// The OR keeps the flag true once any error has been reported; later normal messages
			// cannot clear it.
			s_HasErrors = s_HasErrors | e.IsError;
		}
	
		/// <summary>
		/// Writes usage text to stderr with a leading error line and returns 5 for bad arguments;
		/// for /? it writes to stdout and returns 0.
		/// </summary>
		static int DisplayUsage(bool showError)
		{
			var result = showError ? ERROR_INVALID_ARG : 0;
			var output = showError ? global::System.Console.Error : global::System.Console.Out;
			if (showError) output.WriteLine("Invalid argument(s)");
			output.WriteLine("Usage: SetDeploymentFolderPermissions [/L]");
			output.WriteLine();
			output.WriteLine("/L"  + '\t' +  "Log the results to the Application event log");
			
			return result;
		}
		
		static void BuildLogEntry(StringWriter logWriter, string message)
		{
			logWriter.WriteLine(message);
		}
		
		/// <summary>
		/// Created on first use, both by Main's catch blocks and by EventLogWriter.Dispose.
		/// </summary>
		static ApplicationEventLog Log
		{
			get
			{
				return s_Log ?? (s_Log = new ApplicationEventLog(productName));
			}
		}
	
		public static int Main(String[] args)
		{
			var result = 0;
			var commandArgs = new SetDeploymentFolderPermissionsCommandArgs(args);
			
			// If an argument is both a help request and an invalid option, the error wins, so the
			// usage text goes to stderr with exit code 5.
			if (commandArgs.ShowError || commandArgs.ShowHelp) return DisplayUsage(commandArgs.ShowError);
			try
			
			{
				using (var impl = new SetDeploymentFolderPermissionImpl())
				{
					
					
					impl.Report += ApplyPermissions_Report;
					EventLogWriter writer = null;
					
					if (commandArgs.WriteToEventLog)
					{
						writer = new EventLogWriter();
						// The lambda captures the local writer, so each report is appended to the
						// buffered event log entry as well as printed.
						impl.Report += (sender, e) => writer.AddToEntry(e.Text, e.IsError);
					}
					// A null resource is allowed in a using statement. When /L is given, disposing
					// the writer flushes the buffered entry to the event log even if
					// SetPermissions throws.
					using (writer)
						impl.SetPermissions();
					
					result = (s_HasErrors) ? -1 : 0;
				}
			} 
			
			
			catch (MelmetoConfigurationCommunicationException e)
			{
				global::System.Console.Error.WriteLine(e.Message);
				// Only these two exception types are caught. Anything else thrown by the worker,
				// such as an IOException from an ACL call, leaves Main unhandled.
				if (commandArgs.WriteToEventLog) Log.LogError(e,"Failed to access configuration service");
				result = -2;
			}
			catch (RemotingException e)
			{
				global::System.Console.Error.WriteLine(e.Message);
				if (commandArgs.WriteToEventLog) Log.LogError(e,"Failed to communicate with configuration service");
				result = -3;
			}
			return result;
		}

		sealed class SetDeploymentFolderPermissionsCommandArgs
		{
			readonly bool m_ShowError;
			readonly bool m_ShowHelp;
			readonly bool m_WriteToEventLog;
			/// <summary>
			/// Each non-empty argument must start with '-' or '/', and only its second character is
			/// examined. For example, "/Log" and "-l" both enable event logging, "/?" asks for
			/// help, "/x" or "foo" sets the error flag, and a lone "/" is ignored.
			/// </summary>
			public SetDeploymentFolderPermissionsCommandArgs(String[] args)
			{
				if (args != null)
				{
					for (var i = 0; i < args.Length; i++)
					{
						var arg = args[i];
						if (String.IsNullOrEmpty(arg)) continue;
						var option = arg[0];
						switch (option)
						{
							// ReSharper disable once SwitchStatementMissingSomeCases
							case '-':
							case '/' :
								if (arg.Length <= 1)
								{
									break;
								}
								if (arg[1] == '?')
								{
									this.m_ShowHelp = true;                        
								}
								else if (arg[1] == 'L' || arg[1] == 'l')
								{
									this.m_WriteToEventLog = true;
								}
								else
								{
									this.m_ShowError = true;
								}
								break;
							default:
								this.m_ShowError = true;
								break;
						}
					}
				}
			}
			public Boolean ShowError => m_ShowError;

		    public Boolean ShowHelp => m_ShowHelp;

		    public Boolean WriteToEventLog => m_WriteToEventLog;
		}
		
		sealed class SetDeploymentFolderPermissionImpl : IDisposable
		{
			/// <summary>
			/// Fixed id used to look up the connector entry whose Settings supply the deployment
			/// folder and the permission operations.
			/// </summary>
			static readonly Guid s_SignatureManagerConnectorId = new Guid("0affc841-0fac-4eb9-81fe-35f9d4e4921d");
			readonly MelmetoInstallation m_Installation;
			bool m_Disposed;
			Settings m_Settings;
			
			
			EventRaiser<Program.ReportEventArgs> m_Report = EventRaiser<Program.ReportEventArgs>.Create();
			public event EventHandler<Program.ReportEventArgs> Report
			{
				add { m_Report.AddHandler(value); }
				remove { m_Report.RemoveHandler(value); }
			}
			void OnReport(Program.ReportEventArgs e)
			{
				m_Report.Raise(this, e);
			}
			
			public SetDeploymentFolderPermissionImpl()
			{
				m_Installation = new MelmetoInstallation();
			}
			
			/// <summary>
			/// Fetched once and then reused by GetDeploymentFolder, SetPermissions and
			/// ReportDeploymentFolderPermissions.
			/// </summary>
			Settings Settings => 
				m_Settings ?? (m_Settings = GetSettings());

            Settings GetSettings()
			{
				var configuration=m_Installation.Configuration;
			
				
			
				// The cast throws InvalidCastException if the connector's settings are of another
				// type.
				return (Settings) configuration.Connectors[s_SignatureManagerConnectorId].Settings;
			}
			string GetDeploymentFolder()
			{
				return this.Settings.OSUCDeploymentFolder;
			}
			
			
			void ReportNormal (String text)
			{
				OnReport(new Program.ReportEventArgs(text));
			}
			
			void ReportError (String text)
			{
				OnReport(new Program.ReportEventArgs(text, isError: true));
			}
			
			/// <summary>
			/// Walks the tree depth-first with an explicit stack rather than recursion. Each
			/// subfolder is reset when it is listed from its parent and then pushed, so its own
			/// children are handled later. Files of the popped folder are reset after its
			/// subfolders are listed. The starting folder itself is not reset here.
			/// </summary>
			void ResetSubfolderPermissions(string deploymentFolder)
			{
				string folderToProcess = null;
				int directoriesProcessed = 0, errorDirectories = 0;
				int filesProcessed =0, errorFiles = 0;
		
				var folders = new Stack<string>(new [] {deploymentFolder});
				
				do
				{
					// The stack starts with the root, so the do-while body runs at least once.
					folderToProcess = folders.Pop();
					
					
					// GetDirectories and GetFiles are guarded, so an unreadable folder is reported
					// as an error and skipped instead of ending the whole walk.
					string[] subFolders;
					try
					{
						subFolders = Directory.GetDirectories(folderToProcess);
					}
					catch (UnauthorizedAccessException)
					{
						ReportError($"Failed to list folders in '{folderToProcess}'");
						continue;
					}
					foreach (var subFolder in subFolders)
					{
						var succeeded = ResetDirectoryPermissions(subFolder);
						if (succeeded) directoriesProcessed++;
						else errorDirectories++;
						
						folders.Push(subFolder);
					}
					
					string[] filesInSubFolder;
					try
					{
						filesInSubFolder = Directory.GetFiles(folderToProcess);
					}
					catch (UnauthorizedAccessException)
					{
						ReportError($"Failed to list files in '{folderToProcess}'");
						// In a do-while, continue jumps to the loop condition, so the walk carries
						// on with the subfolders already pushed and stops if the stack is empty.
						continue;
					}
					foreach (var @file in filesInSubFolder)
					{
						var succeeded = ResetFilePermissions(@file);
						if (succeeded) filesProcessed++;
						else errorFiles++;
					} 
				} 
				while (folders.Count > 0);
				// Totals include failures. For example, 3 successes and 1 failure give "Processed
				// 4 folders, 1 errors".
				ReportNormal($"Processed {directoriesProcessed + errorDirectories} folders, {errorDirectories} errors");
				ReportNormal($"Processed {filesProcessed + errorFiles} files, {errorFiles} errors");
			}

			/// <summary>
			/// Only UnauthorizedAccessException counts as a failure here; other exceptions from the
			/// ACL calls propagate out of SetPermissions.
			/// </summary>
			bool ResetDirectoryPermissions(string subFolder)
			{
				ReportNormal($"Resetting security on folder '{subFolder}'");
				try
				{
					// Only the Access section is read, so writing it back replaces just the DACL
					// and leaves the owner and audit rules untouched.
					var accessControl = ResetFileSystemSecurity(Directory.GetAccessControl(subFolder, AccessControlSections.Access));
					Directory.SetAccessControl(subFolder,accessControl);
					return true;
				}
				catch (UnauthorizedAccessException)
				{
					ReportError($"Failed to set permissions on folder '{subFolder}'");
					return false;
				}
			}
			
			bool ResetFilePermissions(string @file)
			{
				ReportNormal($"Resetting security on file '{file}'");
				try
				{
					var accessControl = ResetFileSystemSecurity(File.GetAccessControl(file, AccessControlSections.Access));
					File.SetAccessControl(file, accessControl);
					return true;
				}
				catch (UnauthorizedAccessException)
				{
					ReportError($"Failed to set permissions on file '{file}'");
					return false;
				}
			}
			
			/// <summary>
			/// Removes every explicit rule (identities resolved as SIDs, inherited rules excluded)
			/// and then unprotects the DACL. This way the object ends up with only what it inherits
			/// from its parent. When isProtected is false, preserveInheritance is ignored.
			/// </summary>
			T ResetFileSystemSecurity<T>(T security) where T: FileSystemSecurity
			{
				var accessRules = security.GetAccessRules(includeExplicit:true,includeInherited:false,targetType:typeof(System.Security.Principal.SecurityIdentifier));
				foreach (FileSystemAccessRule rule in accessRules)
				{
					security.RemoveAccessRule(rule);
				}
				
				security.SetAccessRuleProtection(isProtected:false,preserveInheritance:false);
				
				return security;
			}
			
			void ReportDeploymentFolderPermissions(string deploymentFolder, OSUCFolderPermissionsResult permissionResult)
			{
				// For the root, RemoteSetNotAttempted counts as success; the share must report
				// Succeeded.
				if (PermissionSetSucceeded(permissionResult.RootWriteResult) && PermissionSetSucceeded(permissionResult.ShareWriteResult))
				{
					ReportNormal($"Permissions successfully applied to {deploymentFolder}");
					return;
				}
				// On any failure, Settings builds the explanatory text from the whole result, and
				// it is reported as an error.
				OnReport(new Program.ReportEventArgs(this.Settings.GetOSUCPermissionsText(permissionResult), true));
			}
			
			static bool PermissionSetSucceeded(RootPermissionsResult result)
			{
				return result == RootPermissionsResult.Succeeded || result == RootPermissionsResult.RemoteSetNotAttempted;
			}
			
			static bool PermissionSetSucceeded(SharePermissionResult result)
			{
				return result == SharePermissionResult.Succeeded;
			}
			
			void ResetOSUCPermissions(string deploymentFolder)
			{
				// Only these two names directly in the deployment folder are reset. A missing file
				// is reported as a normal message and is not counted.
				var files = new[] { "ExSync.exe", "ExSync.cfg" };
				int filesProcessed = 0, errorFiles = 0;
				
				foreach (var fileName in files)
				{
					var @file = Path.Combine(deploymentFolder,fileName);
					if (File.Exists(@file))
					{
						var succeeded = this.ResetFilePermissions(@file);
						if (succeeded) filesProcessed++;
						else errorFiles++;
					}
					else
					{
						ReportNormal($"File {@file} does not exist");
					}
					
				}
				ReportNormal($"Processed {filesProcessed + errorFiles} files, {errorFiles} errors");
			}
			
			/// <summary>
			/// Domain.GetComputerDomain throws when the computer is not joined to a domain, and
			/// Main does not catch that. If the entry's FilePath is rooted, Path.Combine returns it
			/// unchanged and ignores the deployment folder.
			/// </summary>
			string GetRootFolder (string deploymentFolder)
			{
				using (var domain = Domain.GetComputerDomain())
				using (var root = domain.GetDirectoryEntry())
				{
					var directoryEntry = 
						LocalDirectoryEntry.Create
						(
							root,
							LocalDirectoryEntry.UniversalProperties
						);
						
					return Path.Combine(deploymentFolder,directoryEntry.FilePath);
				}
			}

			
			/// <summary>
			/// Runs the steps in order: apply folder permissions through Settings, reset the two
			/// application files, reset the domain-derived folder, then reset its contents. If the
			/// configured folder is empty or does not exist, nothing is reported and Main returns
			/// 0.
			/// </summary>
			public void SetPermissions()
			{
				var deploymentFolder = GetDeploymentFolder();
				
				if (!String.IsNullOrEmpty(deploymentFolder) && Directory.Exists(deploymentFolder))
				{
					ReportNormal($"Setting permissions for folder {deploymentFolder}");
					
					OSUCFolderPermissionsResult permissionResult = this.Settings.WriteOSUCPermissions();
					ReportDeploymentFolderPermissions(deploymentFolder, permissionResult);
				
					ReportNormal("Resetting permissions on the Outlook Settings Update Client application files");
					
					this.ResetOSUCPermissions(deploymentFolder);
					
					var shareFolder = GetRootFolder(deploymentFolder);
					
					ReportNormal($"Resetting sub folder/file permissions for folder {shareFolder}");
					
					// The root folder is reset here because ResetSubfolderPermissions resets only
					// its descendants.
					if (ResetDirectoryPermissions(shareFolder))
					{
						ReportNormal($"Successfully reset root folder {shareFolder} permissions");
					}
					else
					{
						ReportError($"Unable to reset root folder {shareFolder} permissions");
					}
					
					
					this.ResetSubfolderPermissions(shareFolder);
				}
			}
			
			#region IDisposable Members
			/// <summary>
			/// Guarded so that repeated calls dispose the installation only once.
			/// </summary>
			public void Dispose()
			{
				if (!m_Disposed)
				{
					m_Disposed = true;
				
					m_Installation.Dispose();
				}
			}
			#endregion
		}

		/// <summary>
		/// Immutable report message. IsError decides which console stream it goes to and whether
		/// the event log entry is written as an error.
		/// </summary>
		sealed class ReportEventArgs : EventArgs
		{
			public ReportEventArgs(string text) : this(text, false) { }
			
			public ReportEventArgs(string text, bool isError)
			{
				this.Text = text;
				this.IsError = isError;
			}
			
			public String Text { get; private set; }
			
			public bool IsError { get; private set; }
		}
		
		/// <summary>
		/// Collects every message into one text block and writes a single log entry on Dispose, at
		/// error level if any added message was an error. After disposal, AddToEntry throws
		/// ObjectDisposedException.
		/// </summary>
		sealed class EventLogWriter : IDisposable
		{
			readonly StringWriter m_LogEntryWriter = new StringWriter();
			bool m_Disposed;
			bool m_HasErrors;
			public void AddToEntry(String message, bool isError)
			{
				if (m_Disposed) throw new ObjectDisposedException(this.GetType().FullName);
				m_LogEntryWriter.WriteLine(message);
				m_HasErrors = m_HasErrors || isError;
			}
			
			public void Dispose()
			{
				if (!m_Disposed)
				{
					m_Disposed = true;
					
					var log = m_LogEntryWriter.ToString();
					if (m_HasErrors)
					{
						Program.Log.LogError(log);
					}
					else
					{
						Program.Log.LogMessage(log);
					}
				}
			}
		}
	}
}
