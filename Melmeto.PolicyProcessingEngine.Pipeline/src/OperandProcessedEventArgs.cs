using System;

namespace Melmeto.PolicyProcessingEngine.Pipeline
{
	/// <summary>
	/// Raised by ProcessingPipeline.OperandProcessed once an operand has been through the pipeline.
	/// </summary>
	public class OperandProcessedEventArgs : EventArgs
	{
		public OperandProcessedEventArgs(PipelineOperand operand)
		{
			Operand = operand;
		}

		public PipelineOperand Operand { get; private set; }
	}
}
