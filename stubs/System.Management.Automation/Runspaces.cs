// Stands in for System.Management.Automation.Runspaces of Windows PowerShell: a plain runspace that keeps
// session variables and runs no cmdlets (no PowerShell engine is installed here), but those of the Exchange
// snap-in stand-in (ExchangeSnapIn.cs) when that is installed and loaded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace System.Management.Automation.Runspaces
{
	public enum RunspaceState
	{
		BeforeOpen,
		Opening,
		Opened,
		Closed,
		Closing,
		Broken,
	}

	public sealed class RunspaceStateInfo
	{
		internal RunspaceStateInfo(RunspaceState state)
		{
			State = state;
		}

		public RunspaceState State { get; private set; }
	}

	public class InvalidRunspaceStateException : SystemException
	{
		public InvalidRunspaceStateException(string message) : base(message) { }
	}

	public enum AuthenticationMechanism
	{
		Default,
		Basic,
		Negotiate,
		NegotiateWithImplicitCredential,
		Credssp,
		Digest,
		Kerberos,
	}

	public abstract class RunspaceConnectionInfo
	{
		public AuthenticationMechanism AuthenticationMechanism { get; set; }
	}

	public sealed class WSManConnectionInfo : RunspaceConnectionInfo
	{
		public WSManConnectionInfo(Uri uri, string shellUri, PSCredential credential)
		{
			ConnectionUri = uri;
			ShellUri = shellUri;
			Credential = credential;
		}

		public Uri ConnectionUri { get; private set; }
		public string ShellUri { get; private set; }
		public PSCredential Credential { get; private set; }
		public int MaximumConnectionRedirectionCount { get; set; }
	}

	/// <summary>
	/// The snap-ins a runspace is to load. None is installed on this machine, so adding one fails as
	/// PowerShell does for a snap-in that is not registered.
	/// </summary>
	public sealed class RunspaceConfiguration
	{
		private RunspaceConfiguration()
		{
		}

		public static RunspaceConfiguration Create()
		{
			return new RunspaceConfiguration();
		}

		internal readonly List<string> SnapIns = new List<string>();

		public PSSnapInInfo AddPSSnapIn(string name, out PSSnapInException warning)
		{
			warning = null;
			if (ExchangeSnapIn.IsInstalled(name))
			{
				SnapIns.Add(name);
				return new PSSnapInInfo(name);
			}
			throw new PSArgumentException(string.Format("The Windows PowerShell snap-in '{0}' is not installed on this machine.", name), "name");
		}
	}

	public sealed class SessionStateProxy
	{
		private readonly Dictionary<string, object> _variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		public void SetVariable(string name, object value)
		{
			_variables[name] = value;
		}

		public object GetVariable(string name)
		{
			object value;
			return _variables.TryGetValue(name, out value) ? value : null;
		}
	}

	public abstract class Runspace : IDisposable
	{
		public abstract RunspaceStateInfo RunspaceStateInfo { get; }
		public abstract SessionStateProxy SessionStateProxy { get; }
		public abstract void Open();
		public abstract void Close();
		public abstract Pipeline CreatePipeline();

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			Close();
		}
	}

	/// <summary>
	/// A local runspace, or a remote one when connection info is given (no remote endpoint can be
	/// reached from here, so opening it fails).
	/// </summary>
	internal sealed class LocalRunspace : Runspace
	{
		private readonly RunspaceConnectionInfo _connectionInfo;
		private readonly RunspaceConfiguration _configuration;
		private readonly SessionStateProxy _sessionState = new SessionStateProxy();
		private RunspaceState _state = RunspaceState.BeforeOpen;

		internal LocalRunspace(RunspaceConnectionInfo connectionInfo, RunspaceConfiguration configuration = null)
		{
			_connectionInfo = connectionInfo;
			_configuration = configuration;
		}

		public override RunspaceStateInfo RunspaceStateInfo
		{
			get { return new RunspaceStateInfo(_state); }
		}

		public override SessionStateProxy SessionStateProxy
		{
			get { return _sessionState; }
		}

		public override void Open()
		{
			if (_state != RunspaceState.BeforeOpen)
				throw new InvalidRunspaceStateException("The runspace can be opened only once.");
			var wsman = _connectionInfo as WSManConnectionInfo;
			if (wsman != null)
			{
				_state = RunspaceState.Broken;
				// Opening fails at once with a plain RuntimeException and leaves the state Broken.
				// PowerShell tries the connection and reports a failure as a
				// PSRemotingTransportException, a subclass of RuntimeException.
				throw new RuntimeException(string.Format("Connecting to remote server {0} failed: no remote PowerShell endpoint is available.", wsman.ConnectionUri));
			}
			_state = RunspaceState.Opened;
		}

		public override void Close()
		{
			if (_state == RunspaceState.Opened)
				_state = RunspaceState.Closed;
		}

		public override Pipeline CreatePipeline()
		{
			return new Pipeline(this);
		}

		/// <summary>
		/// Nothing is ever added to errors, so a pipeline's Error reader stays empty and every
		/// failure comes as an exception. PowerShell writes non-terminating errors to that stream
		/// instead.
		/// </summary>
		internal Collection<PSObject> Invoke(IEnumerable<Command> commands, ICollection<object> errors)
		{
			if (_state != RunspaceState.Opened)
				throw new InvalidRunspaceStateException("The runspace is not open.");
			var results = new Collection<PSObject>();
			foreach (var command in commands)
			{
				// The Exchange snap-in's cmdlets, when the runspace loaded it.
				if (!command.IsScript && _configuration != null && _configuration.SnapIns.Any(ExchangeSnapIn.IsExchangeSnapIn))
				{
					IList<PSObject> output = ExchangeSnapIn.Invoke(command);
					if (output != null)
					{
						foreach (PSObject result in output)
							results.Add(result);
						continue;
					}
				}
				// No cmdlet, function or script engine exists here, so every command is unknown.
				var name = command.IsScript ? command.CommandText.Trim().Split(' ', '\t', '\r', '\n', '|', ';')[0] : command.CommandText;
				throw new CommandNotFoundException(string.Format("The term '{0}' is not recognized as the name of a cmdlet, function, script file, or operable program.", name)) { CommandName = name };
			}
			return results;
		}
	}

	public static class RunspaceFactory
	{
		public static Runspace CreateRunspace()
		{
			return new LocalRunspace(null);
		}

		public static Runspace CreateRunspace(RunspaceConfiguration runspaceConfiguration)
		{
			return new LocalRunspace(null, runspaceConfiguration);
		}

		public static Runspace CreateRunspace(RunspaceConnectionInfo connectionInfo)
		{
			// Gives the same local class as the other overloads. PowerShell returns a runspace
			// that connects remotely for such connection info.
			return new LocalRunspace(connectionInfo);
		}
	}

	public sealed class CommandParameter
	{
		public CommandParameter(string name) : this(name, null)
		{
		}

		public CommandParameter(string name, object value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; private set; }
		public object Value { get; private set; }
	}

	public sealed class CommandParameterCollection : Collection<CommandParameter>
	{
		public void Add(string name)
		{
			Add(new CommandParameter(name));
		}

		public void Add(string name, object value)
		{
			Add(new CommandParameter(name, value));
		}
	}

	public sealed class Command
	{
		private readonly CommandParameterCollection _parameters = new CommandParameterCollection();

		public Command(string command) : this(command, false)
		{
		}

		public Command(string command, bool isScript)
		{
			CommandText = command;
			IsScript = isScript;
		}

		public string CommandText { get; private set; }
		public bool IsScript { get; private set; }

		public CommandParameterCollection Parameters
		{
			get { return _parameters; }
		}

		public override string ToString()
		{
			return CommandText;
		}
	}

	public sealed class CommandCollection : Collection<Command>
	{
		public void Add(string command)
		{
			Add(new Command(command));
		}

		public void AddScript(string scriptContents)
		{
			Add(new Command(scriptContents, true));
		}
	}

	/// <summary>
	/// Reads what a pipeline wrote to one of its output streams.
	/// </summary>
	public sealed class PipelineReader<T>
	{
		private readonly List<T> _items = new List<T>();

		internal void Write(T item)
		{
			lock (_items)
				_items.Add(item);
		}

		public int Count
		{
			get { lock (_items) return _items.Count; }
		}

		public Collection<T> NonBlockingRead()
		{
			lock (_items)
			{
				var read = new Collection<T>(_items.ToList());
				_items.Clear();
				return read;
			}
		}
	}

	public class Pipeline : IDisposable
	{
		private readonly LocalRunspace _runspace;
		private readonly CommandCollection _commands = new CommandCollection();
		private readonly PipelineReader<object> _error = new PipelineReader<object>();

		internal Pipeline(LocalRunspace runspace)
		{
			_runspace = runspace;
		}

		public Runspace Runspace
		{
			get { return _runspace; }
		}

		public CommandCollection Commands
		{
			get { return _commands; }
		}

		public PipelineReader<object> Error
		{
			get { return _error; }
		}

		/// <summary>
		/// A pipeline can be invoked again and again here. PowerShell lets each Pipeline be invoked
		/// only once and throws InvalidPipelineStateException after that.
		/// </summary>
		public Collection<PSObject> Invoke()
		{
			var errors = new List<object>();
			var results = _runspace.Invoke(_commands, errors);
			foreach (var error in errors)
				_error.Write(error);
			return results;
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// Runs a script in a runspace; a failing command is reported in the error list.
	/// </summary>
	public class RunspaceInvoke : IDisposable
	{
		private readonly Runspace _runspace;

		public RunspaceInvoke() : this(RunspaceFactory.CreateRunspace())
		{
			_runspace.Open();
		}

		public RunspaceInvoke(Runspace runspace)
		{
			_runspace = runspace;
		}

		public Collection<PSObject> Invoke(string script)
		{
			IList errors;
			var results = Invoke(script, null, out errors);
			if (errors.Count > 0)
				throw new RuntimeException(errors[0].ToString());
			return results;
		}

		/// <summary>
		/// input is ignored here. PowerShell's RunspaceInvoke passes it to the script as pipeline
		/// input.
		/// </summary>
		public Collection<PSObject> Invoke(string script, IEnumerable input, out IList errors)
		{
			var errorList = new List<object>();
			errors = errorList;
			using (var pipeline = _runspace.CreatePipeline())
			{
				pipeline.Commands.AddScript(script);
				try
				{
					return pipeline.Invoke();
				}
				catch (RuntimeException exception)
				{
					errorList.Add(new PSObject(exception.ErrorRecord));
					return new Collection<PSObject>();
				}
			}
		}

		public void Dispose()
		{
			_runspace.Dispose();
		}
	}
}
