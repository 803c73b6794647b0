namespace Melmeto.PolicyProcessingEngine.Pipeline
{
	/// <summary>
	/// The pipeline the Test Policy features run a test operand through: built from the connector as it stands
	/// in the console's configuration (saved or not), recording the audit trail, with every policy detail kept
	/// and the operations held in memory (OperationMaster.Items).
	/// </summary>
	public class TestingPipeline : ProcessingPipeline
	{
		public TestingPipeline(Connector connector)
		{
			BuildConnectorImplementation(connector.MelmetoConfiguration, connector.Declaration.Id);
			BuildPipeline();
		}

		protected override bool Record
		{
			get { return true; }
		}

		protected override bool Verbose
		{
			get { return true; }
		}

		protected override bool UseFilePersistance
		{
			get { return false; }
		}

		/// <summary>A test runs only the test operand: no background processing of a timer-based connector.</summary>
		protected override bool TimerBased
		{
			get { return false; }
		}

		/// <summary>True once the pipeline is disposed (a test result replaces its pipeline only once).</summary>
		public bool IsDisposed { get; private set; }

		public override void Dispose()
		{
			base.Dispose();
			IsDisposed = true;
		}
	}
}
