using System;
using System.Diagnostics;

namespace Melmeto.Diagnostics.Obsolete
{
	/// <summary>
	/// Mocks the functionality of the OperationMasterTraceListener in .NET 1.1.
	/// </summary>
	[Obsolete]
	public sealed class OperationMasterTraceListener : TraceListener
	{
		/// <summary>
		/// Both writes throw, so adding this to Trace.Listeners makes ExDebug output throw.
		/// </summary>
		public override void Write(string message)
		{
			throw new NotSupportedException();
		}

		public override void WriteLine(string message)
		{
			throw new NotSupportedException();
		}
	}
}
