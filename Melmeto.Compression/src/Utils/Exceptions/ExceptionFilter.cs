using System;
using System.Security;
using System.ComponentModel;
using System.Reflection;

namespace Melmeto.Compression.Utils.Exceptions
{
	/// <summary>
	/// Determines which exceptions are exposed to callers.
	/// </summary>
	internal class ExceptionFilter
	{
		/// <summary>
		/// This is not a method that the user should call, it is used to determine if the 
		/// exception is a valid public exception that the user should handle.
		/// </summary>
		/// <param name="exception">
		/// Incomming Exception.
		/// </param>
		/// <returns>
		/// Boolean
		/// </returns>
		public static bool IsPublicException(Exception exception)
		{
			// ArgumentException here also covers its subclasses, such as ArgumentNullException and
			// ArgumentOutOfRangeException. Any type not listed is treated as not public.
			if(exception is ExecutionEngineException
				|| exception is LicenseException
				|| exception is OutOfMemoryException
				|| exception is SecurityException
				|| exception is UnauthorizedAccessException
				|| exception is ArgumentException
				|| exception is TargetInvocationException)
			{
				return true;
			}

			return false;
		}
	}
}
