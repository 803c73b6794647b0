/*
 * Abstract setup step for a connector: Initialize receives the root and connector declarations
 * from ConnectorDeclaration.Initialize, and PerformUIStartupChecks gets a UI controller and
 * connector.
 */
namespace Melmeto.PolicyProcessingEngine
{
	#region ConnectorSetup (class)
	/// <summary>
	///  Performs the setup steps of a connector.
	/// </summary>
	public abstract class ConnectorSetup
	{
		#region Initialize ()
		public abstract void Initialize(MelmetoDeclaration declaration, ConnectorDeclaration connectorDeclaration);
		#endregion

		#region PerformUIStartupChecks ()
		public abstract void PerformUIStartupChecks(IPPEUIController uiController, Connector connector);
		#endregion
	}
	#endregion
}
