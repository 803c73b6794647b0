using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Security;
using Melmeto.Common;

namespace Melmeto.Common
{
	/// <summary>
	/// A class used to establish a remote powershell connection to exchange and run scripts
	/// </summary>
	public class RemotePowerShell
	{
		private readonly bool _allowRedirection = true;
		private Runspace _exchangeRunspace;
		private List<string> _errors = new List<string>();
		private readonly string _psUrl = "https://ps.outlook.com/Powershell?serializationLevel=Full";
		private readonly bool _useLocalPowershell = true;

		/// <summary>
		/// Runs a remote powershell script
		/// </summary>
		/// <param name="script">the script to run</param>
		/// <param name="username">the username to use to connect to exchange</param>
		/// <param name="password">the password to use to connect to exchange</param>
		/// <exception cref="System.Exception">an exception if connecting or running powershell fails.</exception>
		public ExecutionResult RunRemoteScript( string script, string username, SecureString password )
		{
			// The error list is rebuilt on every call, so errors from an earlier run never appear
			// in the new result.
			_errors = new List<string>();

			Collection<object> results = new Collection<object>();

			if( ConnectExchangeRunspace( username, password ) )
			{
				results = ProcessScript( script );
			}

			// The runspace is closed even after a successful run, so each call opens a new
			// session.
			CloseRunspace();
			IEnumerable<string> cleanResults = results.Where( result => result != null ).Select( result => result.ToString() );

			// Success means only that no error was collected; an empty result list with no errors
			// still counts as success.
			return new ExecutionResult( _errors.Count == 0, cleanResults.ToList(), _errors );

		}


		private AuthenticationMechanism AuthMethod()
		{
			return AuthenticationMechanism.Basic;
		}

		private void CloseRunspace()
		{
			try
			{
				// Close and Dispose may throw on a broken connection; the exception is swallowed,
				// and the field is cleared afterwards in either case.
				if ( _exchangeRunspace != null )
				{
					_exchangeRunspace.Close();
					_exchangeRunspace.Dispose();
					_exchangeRunspace = null;
				}
			}
			catch ( Exception )
			{
				// ignored
			}
			_exchangeRunspace = null;
		}

		private bool ConnectExchangeRunspace( string username, SecureString password )
		{
			// An existing runspace that is not Opened is replaced; with _useLocalPowershell set to
			// true the local path is the one taken.
			if ( _exchangeRunspace == null || ( _exchangeRunspace.RunspaceStateInfo.State != RunspaceState.Opened ) )
			{
				if ( !_useLocalPowershell )
				{
					return ConnectWithRemotePowerShell( username, password );
				}
				return ConnectWithLocalPowerShell( username, password );
			}
			return true;
		}

		private bool ConnectWithLocalPowerShell( string username, SecureString password )
		{
			PowerShell powershell = null;
			try
			{
				PSCredential cred = ExchangeCredentials( username, password );

				_exchangeRunspace = RunspaceFactory.CreateRunspace();


				powershell = PowerShell.Create();
				PSCommand cmd = new PSCommand();

				cmd.AddCommand( "New-PSSession" );
				cmd.AddParameter( "ConfigurationName", "Microsoft.Exchange" );
				cmd.AddParameter( "ConnectionUri", new Uri( _psUrl ) );
				cmd.AddParameter( "Authentication", "Basic" );
				if ( cred != null )
				{
					cmd.AddParameter( "Credential", cred );
				}
				if ( _allowRedirection ) cmd.AddParameter( "AllowRedirection" );


				powershell.Commands = cmd;

				_exchangeRunspace.Open();

				powershell.Runspace = _exchangeRunspace;


				// the first result is the RunspaceConnection object
				Collection<object> results = InvokeAndReport( powershell );

				// New-PSSession must return exactly one session object, because results[0] is
				// passed to both Set-Variable and Import-PSSession.
				if ( results.Count != 1 )
				{
					_exchangeRunspace.Close();
					throw new Exception( "Unexpected number of Remote Runspace connections returned." );
				}

				// assign the connection to a session variable wit the name 'ra'
				powershell.Dispose();
				powershell = PowerShell.Create();
				cmd = new PSCommand();

				cmd.AddCommand( "Set-Variable" );
				cmd.AddParameter( "Name", "ra" );
				cmd.AddParameter( "Value", results[0] );

				powershell.Commands = cmd;
				powershell.Runspace = _exchangeRunspace;

				InvokeAndReport( powershell );

				// send PS commands to change the current session execution policy
				cmd = new PSCommand();

				// The process scope changes policy only for this runspace, which Import-PSSession
				// needs in order to load the generated proxy module.
				cmd.AddCommand( "Set-ExecutionPolicy" );
				cmd.AddParameter( "Scope", "Process" );
				cmd.AddParameter( "ExecutionPolicy", "Unrestricted" );

				powershell.Commands = cmd;
				powershell.Runspace = _exchangeRunspace;

				InvokeAndReport( powershell );

				// the second command uses an API call to import powershell command set for exchange using the result of the connection as a parameter

				cmd = new PSCommand();

				// This imports the remote Exchange cmdlets into the local runspace, so scripts
				// passed to ProcessScript can call them as if they were local.
				cmd.AddCommand( "Import-PSSession" );
				cmd.AddParameter( "Session", results[0] );

				powershell.Commands = cmd;
				powershell.Runspace = _exchangeRunspace;

				InvokeAndReport( powershell );
			}
			catch ( Exception ex )
			{
				LogError( ex.Message );
				return false;
			}
			finally
			{
				if ( powershell != null )
				{
					powershell.Dispose();
				}
			}
			return true;
		}

		private bool ConnectWithRemotePowerShell( string username, SecureString password )
		{
			try
			{
				PSCredential cred = ExchangeCredentials( username, password );

				// Making connection info

				WSManConnectionInfo wscInfo = new WSManConnectionInfo( new Uri( _psUrl) , "http://schemas.microsoft.com/powershell/Microsoft.Exchange", cred )
				{
					AuthenticationMechanism = AuthMethod(),
					MaximumConnectionRedirectionCount = 0
				};

				// Exchange Online may redirect to another endpoint; with a count of 0 any redirect
				// fails.
				if ( _allowRedirection ) wscInfo.MaximumConnectionRedirectionCount = 10;

				// Create and open Runspace


				_exchangeRunspace = RunspaceFactory.CreateRunspace( wscInfo );

				_exchangeRunspace.Open();

				return true;
			}
			catch ( Exception ex )
			{
				LogError( ex.Message );
				return false;
			}
		}

		private PSCredential ExchangeCredentials( string username, SecureString password )
		{
			return new PSCredential( username, password );
		}

		private Collection<object> InvokeAndReport( PowerShell powershell )
		{
			Collection<object> result = null;
			try
			{
				// A failed invoke leaves result null; callers must handle null, as ProcessScript
				// does with ??.
				result = powershell.Invoke<object>();
			}
			catch ( Exception ex )
			{
				LogError( ex.Message );
			}

			try
			{
				// clean any errors that powershell may have registered on this object
				foreach ( ErrorRecord error in powershell.Streams.Error )
				{
					_errors.Add( error.Exception.ToString() );
				}
			}
			catch
			{
			}

			return result;
		}

		private void LogError( string message )
		{
			_errors.Add( message );
		}

		private Collection<object> ProcessScript( string script )
		{
			try
			{
				using ( PowerShell powershell = PowerShell.Create() )
				{
					powershell.Runspace = _exchangeRunspace;
					PSCommand cmd = new PSCommand();

					cmd.AddScript( script );
					powershell.Commands = cmd;
					// Always returns a collection, so the Where in RunRemoteScript never sees null.
					return InvokeAndReport( powershell ) ?? new Collection<object>();
				}
			}
			catch ( Exception ex )
			{
				LogError( ex.Message );
			}

			return new Collection<object>();
		}
	}
}
