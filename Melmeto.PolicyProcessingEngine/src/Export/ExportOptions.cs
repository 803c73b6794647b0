/*
 * Holds two export flags: remote deployment and in-use items only.
 */
namespace Melmeto.PolicyProcessingEngine.Export
{
	public sealed class ExportOptions
	{
		public bool RemoteDeployment { get; set; }
		public bool IncludeInUseOnly { get; set; }
	}
}
