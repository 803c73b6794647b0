using System;

namespace Melmeto.Diagnostics
{
	/// <summary>
	///     Class for wrapping calls to and from COM.
	/// </summary>
	[Obsolete("Use MelmetoComExceptionWrapper from Melmeto.Native.Diagnostics")]
	public class MelmetoComExceptionWrapper : IDisposable
	{
		/// <summary>
		///     Configures a record storage in a TLS.
		/// </summary>
		[Obsolete("Use MelmetoComExceptionWrapper from Melmeto.Native.Diagnostics")]
		public static void InitialiseRegistrar()
		{
		}

		/// <summary>
		///     Process action by delegate.
		/// </summary>
		/// <param name="doTheJob">The do the job.</param>
		[Obsolete("Use MelmetoComExceptionWrapper from Melmeto.Native.Diagnostics")]
		public static void Process(Action doTheJob)
		{
		}

		/// <summary>
		///     Process function by delegate.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="doTheJob">The do the job.</param>
		/// <returns>Returns the default value of T</returns>
		[Obsolete("Use MelmetoComExceptionWrapper from Melmeto.Native.Diagnostics")]
		public static T Process<T>(Func<T> doTheJob)
		{
			// Every member of this class has an empty body. doTheJob is never invoked, so callers
			// get default(T): null for reference types and zero for numbers. None of the
			// delegate's side effects happen.
			return default(T);
		}

		/// <summary>
		///     Realize the stack trace and storing within TLS so it can be copied into IErrorInfo object.
		/// </summary>
		/// <param name="ex">The ex.</param>
		[Obsolete("Use MelmetoComExceptionWrapper from Melmeto.Native.Diagnostics")]
		public static void RealizeStackTrace(Exception ex)
		{
		}

		/// <summary>
		/// Disposes this instance.
		/// </summary>
		[Obsolete("Use MelmetoComExceptionWrapper from Melmeto.Native.Diagnostics")]
		public void Dispose()
		{
		}

		/// <summary>
		///     Aggregate logic used to get exceptions from outside but doesn't rethrow
		///     This allows the user to catch specific exception and realize the throw with traceback.
		/// </summary>
		/// <param name="ex">Exception of exception</param>
		/// <returns>returns an empty string</returns>
		[Obsolete("Use MelmetoComExceptionWrapper from Melmeto.Native.Diagnostics")]
		public string Aggregate(Exception ex)
		{
			// Returns String.Empty for any ex, null included. Nothing is recorded, converted or
			// rethrown, so a caller relying on Catch or Aggregate sees no effect.
			return String.Empty;
		}

		/// <summary>
		///     Catch any call back and convert it to C# type.
		/// </summary>
		/// <param name="ex">Exception of exception</param>
		[Obsolete("Use MelmetoComExceptionWrapper from Melmeto.Native.Diagnostics")]
		public void Catch(Exception ex)
		{
		}
	}
}
