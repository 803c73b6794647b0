using System;

namespace Melmeto.PolicyProcessingEngine
{
	/// <summary>
	/// Thrown by a capability or connector to end an operand's run through the pipeline once the policy has been
	/// applied (e.g. a message quarantined or its delivery aborted); the pipeline records the policy as applied.
	/// </summary>
	public class PipelineTerminationException : Exception
	{
		public PipelineTerminationException(string message, Policy policy)
			: base(message)
		{
			Policy = policy;
		}

		/// <summary>
		/// The policy that ended the run.
		/// </summary>
		public Policy Policy { get; private set; }
	}
}
