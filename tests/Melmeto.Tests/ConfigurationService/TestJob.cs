using System;
using System.IO;
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Tests.ConfigurationService
{
	/// <summary>
	/// A job of the services' test declaration (the declared 027 jobs need its evidence database features): running,
	/// it leaves the file "job.ran" beside the copy of the test binaries the services run from.
	/// </summary>
	public class TestJob : IJobDefinitionImplementation
	{
		public JobDefinitionDeclaration Declaration { get; private set; }

		public JobDefinition Definition { get; set; }

		public void Initialize(JobDefinitionDeclaration declaration)
		{
			Declaration = declaration;
		}

		public void Execute(Operation operation)
		{
			File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "job.ran"), Definition.Id.ToString());
		}
	}
}
