using System;

namespace Melmeto.PolicyProcessingEngine.Pipeline
{
	/// <summary>
	/// A pipeline built for one of the configurations the service hosts, reporting to a master shared by the
	/// hosted pipelines.
	/// </summary>
	public class DemandPipeline : ProcessingPipeline
	{
		public DemandPipeline(Guid configurationId, Guid connectorId, RemotableOperationMaster operationMaster)
			: base(configurationId, connectorId)
		{
			OperationMaster = operationMaster;
		}
	}
}
