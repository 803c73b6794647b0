using Melmeto.PolicyProcessingEngine;
using Xunit;

namespace Melmeto.Tests.PolicyEngine
{
	/// <summary>
	/// The declaration shipped beside the engine (054 MelmetoDeclaration.Config). It loads only once the product adaptor's
	/// part (038) is in the build; then every connector, capability and condition class it names must be created.
	/// </summary>
	public class ShippedDeclarationTests
	{
		[Fact(Skip = "Until 038's ProductAdaptor and the declared connector parts build (issue 11).")]
		public void ShippedDeclarationLoadsAndCreatesTheClassesItNames()
		{
			MelmetoDeclaration declaration = MelmetoDeclaration.Create();

			Assert.NotNull( declaration.ProductAdaptorDeclaration.ProductAdaptor );
			foreach( ConnectorDeclaration connector in declaration.ConnectorDeclarations )
			{
				Assert.NotNull( connector.CreateSettings() );
				foreach( CapabilityDeclaration capability in connector.CapabilityDeclarations )
				{
					Assert.NotNull( capability.CreateSettings( (Capability)null ) );
					Assert.NotNull( capability.CreateConfiguration( null ) );
				}
				foreach( ConditionDeclaration condition in connector.ConditionDeclarations )
					Assert.NotNull( condition.CreateConfiguration() );
			}
		}
	}
}
