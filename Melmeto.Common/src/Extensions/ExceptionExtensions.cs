/*
 * Sorts exceptions into two groups. IsCriticalException matches a fixed set of runtime failure
 * types, and IsIndirectException matches type-load, type-initialization and reflection-invocation
 * exceptions. Both methods return false for null, and their is checks also match subclasses of the
 * listed types.
 */
using System;
using System.Reflection;
using System.Threading;

namespace Melmeto.Common.Extensions
{
	public static class ExceptionExtensions
	{
		public static bool IsCriticalException(this Exception exception)
		{
			if (exception == null)
			{
				return false;
			}

			return ((exception is AccessViolationException) || (exception is StackOverflowException) ||
					(exception is ThreadAbortException) || (exception is NullReferenceException) ||
					(exception is OutOfMemoryException) || (exception is ExecutionEngineException));
		}

		public static bool IsIndirectException(this Exception exception)
		{
			if (exception == null)
			{
				return false;
			}

			return ((exception is TypeLoadException) || (exception is TypeInitializationException) ||
					(exception is TargetInvocationException));
		}

	}
}
