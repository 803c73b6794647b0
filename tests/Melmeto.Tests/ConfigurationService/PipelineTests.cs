/*
 * Runs a test pipeline over a capability whose two policies share one condition, and checks which
 * policy the message receives and how each policy is audited. It then checks that a used-up trial
 * makes the pipeline refuse the message. xUnit builds the class anew for each test, so every test
 * gets its own configuration with both policies. RunMessage sends an empty message through that
 * configuration, and AuditOf reads a policy's audit entry back from the message.
 */
using System;
using System.Linq;

using Melmeto.Diagnostics;
using Melmeto.Licensing;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Xunit;

namespace Melmeto.Tests.ConfigurationService
{
	public class PipelineTests : IClassFixture<PipelineDeclaration>
	{
		private readonly MelmetoConfiguration m_configuration;
		private readonly Capability m_capability;

		public PipelineTests()
		{
			m_configuration = MelmetoConfiguration.Create( MelmetoDeclaration.Create() );
			m_capability = m_configuration.FindCapability( PipelineDeclaration.CapabilityId );
			// Both policies hold the engine's "No policy" condition: the first matches, the second then no longer does.
			ConditionDeclaration noPolicy = m_capability.Connector.Declaration.ConditionDeclarations.Cast<ConditionDeclaration>().Single();
			foreach( string name in new[] { "First", "Second" } )
			{
				Policy policy = m_capability.Settings.CreatePolicy( name );
				policy.Conditions.Add( new Condition( noPolicy, policy ) );
				m_capability.Policies.Add( policy );
			}
		}

		/// <summary>
		/// IsValid is read inside the using block, before the pipeline is disposed; the message
		/// comes back with its applied policies and audit details.
		/// </summary>
		private PipelineMessage RunMessage( out bool valid )
		{
			using( var pipeline = new TestingPipeline( m_capability.Connector ) )
			{
				var message = new PipelineMessage();
				pipeline.Process( message, new PipelineSubmissionArgs() );
				valid = pipeline.IsValid;
				return message;
			}
		}

		private static string AuditOf( PipelineMessage message, string policyName )
		{
			// Takes the first detail whose text mentions the policy name and returns its
			// CustomType, which the tests compare with the matched and not-matched icon constants.
			return message.Operation.Detail.Details.First( detail => detail.Message.Contains( policyName ) ).CustomType;
		}

		[Fact]
		public void MessageGetsThePolicyWhoseConditionMatchesAndNotTheOther()
		{
			bool valid;
			PipelineMessage message = RunMessage( out valid );

			Assert.True( valid );
			Assert.Equal( new[] { "First" }, message.PoliciesApplied.Select( policy => policy.GeneralInfo.Name ) );
			Assert.Equal( PipelineOperand.CustomIcons.PolicyMatched, AuditOf( message, "First" ) );
			Assert.Equal( PipelineOperand.CustomIcons.PolicyNotMatched, AuditOf( message, "Second" ) );
		}

		[Fact]
		public void CapabilityWhoseTrialIsUsedUpIsRefused()
		{
			License license = License.Load( m_configuration.LicenseConfiguration.LicenseFileData );
			// Moving the first SKU's start five days back uses up the trial. The changed licence
			// is written back into LicenseFileData as text, where the configuration keeps it.
			license.SKULicenses[0].LicenseStart = DateTime.Today.AddDays( -5 );
			m_configuration.LicenseConfiguration.LicenseFileData = license.ToString();

			bool valid;
			PipelineMessage message = RunMessage( out valid );

			Assert.False( valid );
			Assert.Empty( message.PoliciesApplied );
		}
	}
}
