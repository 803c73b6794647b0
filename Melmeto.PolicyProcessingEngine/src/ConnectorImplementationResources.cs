/*
 * Abstract class whose subclasses supply three read-only strings: an operation master name,
 * disabled-operation text and a pipeline-build title.
 */
namespace Melmeto.PolicyProcessingEngine
{
	public abstract class ConnectorImplementationResources
	{
		#region OperationMasterName (property)
		public abstract string OperationMasterName
		{
			get;
		}
		#endregion
		#region DisabledOperationInfo (property)
		public abstract string DisabledOperationInfo
		{
			get;
		}
		#endregion
		#region BuildPipelineOperationTitle (property)
		public abstract string BuildPipelineOperationTitle
		{
			get;
		}
		#endregion
	}
}
