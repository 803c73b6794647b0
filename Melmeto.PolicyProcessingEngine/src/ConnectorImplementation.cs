using System;
using System.Collections.Generic;
using System.Threading;

namespace Melmeto.PolicyProcessingEngine
{
	#region ConnectorImplementation (class)
	/// <summary>
	/// Base class for implementations of 'listener' connectors - things that have to listen
	/// in to an event source
	/// </summary>
	public abstract class ConnectorImplementation : PPEObject
	{
		private Connector _connector;

		#region ApplyPolicy ()
		/// <summary>
		/// It's the connector's responsibility to "do nothing" if it doesn't have a non-null
		/// ItemToPolicy property...
		/// </summary>
		public abstract void ApplyPolicy(CapabilityImplementation capabilityImplementation, PipelineOperand operand,
			PipelineSubmissionArgs args);
		#endregion


		#region UnInitialize ()
		/// <summary>
		///  Undo the initialization.
		/// </summary>
		public abstract void UnInitialize(IPolicyProcessor policyProcessor,
			List<PolicyImplementation> policyImplementations);
		#endregion

		#region Initialize ()
		/// <summary>
		///  Do some initialization stuff
		/// </summary>
		public abstract void Initialize(IPolicyProcessor policyProcessor, 
			List<PolicyImplementation> policyImplementations);
		#endregion

		#region Connector (property)
		public Connector Connector
		{
			get
			{
				return _connector;
			}
			set
			{
				_connector = value;
			}
		}
		#endregion

		#region PreProcessSubmittedObject ()
		public virtual void PreProcessSubmittedObject(PipelineOperand operand, PipelineSubmissionArgs args)
		{
			
		}
		#endregion

		#region PostProcessSubmittedObject ()
		public virtual void PostProcessSubmittedObject(PipelineOperand operand, PipelineSubmissionArgs args, 
			Exception e)
		{
			
		}
		#endregion

		#region UsesRemotedTestPipeline (property)
		public virtual bool UsesRemotedTestPipeline
		{
			get
			{
				return true;
			}
		}
		#endregion
		#region TestPipeline ()
		/// <summary>
		/// Does the standard process of sending a special kind of test-time pipeline operand through
		/// the processor.
		/// </summary>
		public virtual void TestPipeline(IPolicyProcessor policyProcessor, PipelineOperand operand)
		{
			policyProcessor.Process(operand, new PipelineSubmissionArgs());
		}
		#endregion

		#region BuildOperandList ()
		/// <summary>
		/// Exists as a method to allow background processors to build up a list of items
		/// to process
		/// </summary>
		public virtual void BuildOperandList(List<PolicyImplementation> policyImplementations, 
			ManualResetEvent stopProcessingSignal,
			List<PipelineOperand> pipelineOperands)
		{ }
		#endregion

		#region BackgroundProcess ()
		/// <summary>
		/// Repeats build-then-process cycles until the signal is set. The signal is checked before
		/// each operand and again during the wait between cycles.
		/// </summary>
		public virtual void BackgroundProcess(IPolicyProcessor processor, List<PolicyImplementation> policyImplementations,
			ManualResetEvent stopProcessingSignal)
		{
			do
			{
				List<PipelineOperand> operands = new List<PipelineOperand>();
				BuildOperandList(policyImplementations, stopProcessingSignal, operands);
				int next = 0;
				try
				{
					foreach (PipelineOperand item in operands)
					{
						// A zero timeout polls the signal without blocking, so a stop request ends the
						// current batch early.
						if (stopProcessingSignal.WaitOne(0, false))
						{
							break;
						}
						next++;
						// Each operand is disposed right after processing, even if Process throws;
						// operands not reached are disposed when the batch ends.
						try
						{
							processor.Process(item, new PipelineSubmissionArgs());
						}
						finally
						{
							item.Dispose();
						}
					}
				}
				finally
				{
					for (int i = next; i < operands.Count; i++)
					{
						operands[i].Dispose();
					}
				}
			}
			while (!stopProcessingSignal.WaitOne(BackgroundProcessInterval, false));
		}
		#endregion

		#region BackgroundProcessInterval (property)
		/// <summary>
		/// The interval between background cycles defaults to 30 seconds.
		/// </summary>
		protected virtual TimeSpan BackgroundProcessInterval
		{
			get
			{
				return new TimeSpan(0, 0, 30);
			}
		}
		#endregion

		#region TimerBased (property)
		public virtual bool TimerBased
		{
			get
			{
				return false;
			}
		}
		#endregion

		#region TestWizardResultPages (property)
		public virtual Common.UI.Wizard.WizardPage[] TestWizardResultPages
		{
			get
			{
				return null;
			}
		}
		#endregion
	} 
	#endregion
}
