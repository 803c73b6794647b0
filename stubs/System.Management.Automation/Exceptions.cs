// Stands in for the exception types of Windows PowerShell's System.Management.Automation.
using System;

namespace System.Management.Automation
{
	public class RuntimeException : SystemException
	{
		public RuntimeException() { }
		public RuntimeException(string message) : base(message) { }
		public RuntimeException(string message, Exception innerException) : base(message, innerException) { }

		public virtual ErrorRecord ErrorRecord
		{
			get { return new ErrorRecord(this, GetType().Name, ErrorCategory.NotSpecified, null); }
		}
	}

	/// <summary>
	/// Carries no ErrorRecord in this stub, while PowerShell's PSArgumentException exposes one, as
	/// its other error types do.
	/// </summary>
	public class PSArgumentException : ArgumentException
	{
		public PSArgumentException() { }
		public PSArgumentException(string message) : base(message) { }
		public PSArgumentException(string message, string paramName) : base(message, paramName) { }
		public PSArgumentException(string message, Exception innerException) : base(message, innerException) { }
	}

	public class PSSnapInException : RuntimeException
	{
		public PSSnapInException() { }
		public PSSnapInException(string message) : base(message) { }
		public PSSnapInException(string message, Exception innerException) : base(message, innerException) { }
	}

	public class PSSecurityException : RuntimeException
	{
		public PSSecurityException() { }
		public PSSecurityException(string message) : base(message) { }
		public PSSecurityException(string message, Exception innerException) : base(message, innerException) { }
	}

	public class CommandNotFoundException : RuntimeException
	{
		public CommandNotFoundException() { }
		public CommandNotFoundException(string message) : base(message) { }
		public CommandNotFoundException(string message, Exception innerException) : base(message, innerException) { }

		public string CommandName { get; set; }
	}

	public enum ErrorCategory
	{
		NotSpecified = 0,
		ObjectNotFound = 13,
		InvalidOperation = 16,
		ResourceUnavailable = 21,
	}

	/// <summary>
	/// One error of a command: the exception and where it came from.
	/// </summary>
	public class ErrorRecord
	{
		public ErrorRecord(Exception exception, string errorId, ErrorCategory errorCategory, object targetObject)
		{
			Exception = exception;
			FullyQualifiedErrorId = errorId;
			Category = errorCategory;
			TargetObject = targetObject;
		}

		public Exception Exception { get; private set; }
		public string FullyQualifiedErrorId { get; private set; }
		public ErrorCategory Category { get; private set; }
		public object TargetObject { get; private set; }

		public override string ToString()
		{
			return Exception != null ? Exception.Message : FullyQualifiedErrorId;
		}
	}
}
