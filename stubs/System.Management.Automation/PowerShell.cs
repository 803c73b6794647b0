// Stands in for the PowerShell and PSCommand classes of Windows PowerShell's System.Management.Automation:
// commands run in the plain stand-in runspace.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation.Runspaces;

namespace System.Management.Automation
{
	public sealed class PSCommand
	{
		private readonly CommandCollection _commands = new CommandCollection();

		public CommandCollection Commands
		{
			get { return _commands; }
		}

		public PSCommand AddCommand(string command)
		{
			_commands.Add(new Command(command));
			return this;
		}

		public PSCommand AddScript(string script)
		{
			_commands.Add(new Command(script, true));
			return this;
		}

		public PSCommand AddParameter(string parameterName)
		{
			return AddParameter(parameterName, null);
		}

		public PSCommand AddParameter(string parameterName, object value)
		{
			if (_commands.Count == 0)
				throw new InvalidOperationException("A command is required to add a parameter.");
			_commands[_commands.Count - 1].Parameters.Add(parameterName, value);
			return this;
		}
	}

	public class PSDataCollection<T> : Collection<T>
	{
	}

	public sealed class PSDataStreams
	{
		private readonly PSDataCollection<ErrorRecord> _error = new PSDataCollection<ErrorRecord>();

		public PSDataCollection<ErrorRecord> Error
		{
			get { return _error; }
		}
	}

	public sealed class PowerShell : IDisposable
	{
		private readonly PSDataStreams _streams = new PSDataStreams();

		private PowerShell()
		{
			Commands = new PSCommand();
		}

		public static PowerShell Create()
		{
			return new PowerShell();
		}

		public PSCommand Commands { get; set; }
		public Runspace Runspace { get; set; }

		public PSDataStreams Streams
		{
			get { return _streams; }
		}

		public Collection<PSObject> Invoke()
		{
			var ownRunspace = Runspace == null;
			var runspace = Runspace ?? RunspaceFactory.CreateRunspace();
			try
			{
				if (ownRunspace)
					runspace.Open();
				using (var pipeline = runspace.CreatePipeline())
				{
					foreach (var command in Commands.Commands)
						pipeline.Commands.Add(command);
					var results = pipeline.Invoke();
					foreach (var error in pipeline.Error.NonBlockingRead().OfType<ErrorRecord>())
						_streams.Error.Add(error);
					return results;
				}
			}
			finally
			{
				if (ownRunspace)
					runspace.Dispose();
			}
		}

		public Collection<T> Invoke<T>()
		{
			// Results are only cast, either the base object or the PSObject itself, so any other
			// type throws InvalidCastException. The public Invoke<T> converts results by
			// PowerShell's type conversion rules.
			return new Collection<T>(Invoke().Select(result => result.BaseObject is T ? (T)result.BaseObject : (T)(object)result).ToList());
		}

		/// <summary>
		/// Does nothing here. The public PowerShell.Dispose releases the instance and its
		/// resources.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
