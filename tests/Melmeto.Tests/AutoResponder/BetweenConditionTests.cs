/*
 * Builds an auto responder policy whose one Between condition has two sides, each holding a
 * correspondent container condition that names an organizational unit, then hands sender and
 * recipient addresses to the shared Matched helper to run a message through the connector. It
 * expects a message between the two units to match and one between two people of the same unit not
 * to. Lookups go to a directory server on the local machine, which must know both units and the
 * users of the addresses.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Melmeto.Connectors.MailRules.Conditions.Between;
using Melmeto.Connectors.MailRules.Conditions.Correspondent.Container;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;
using Xunit;

namespace Melmeto.Tests.AutoResponder
{
	/// <summary>
	/// The Between condition (as the Ethical walls scenario puts it in an auto responder policy), its sides two
	/// organizational units, through the connector's pipeline as the console's Test Policy runs a message: it matches a
	/// message from one side to the other, and not one within a side.
	/// </summary>
	public class BetweenConditionTests : IClassFixture<Melmeto.Tests.MailRules.MailRulesDeclaration>
	{
		/// <summary>
		/// Declaration ids: the first is looked up in the connector's declaration, the second in
		/// the declaration of each Between side.
		/// </summary>
		private static readonly Guid BetweenConditionId = new Guid( "f7f7b393-dafd-4649-8a6b-b4ef2a9f68c9" );
		private static readonly Guid CorrespondentContainerConditionId = new Guid( "715f0d34-47d8-58a9-bb22-3441f31613d4" );

		[Fact]
		public void BetweenMatchesAMessageFromOneSideToTheOtherOnly()
		{
			DirectoryServerSettings.Server = "127.0.0.1:3890";
			MelmetoConfiguration configuration = MelmetoConfiguration.Create( MelmetoDeclaration.Create() );
			Connector connector = configuration.Connectors[AutoResponderAgentTests.MailRulesConnectorId];
			( (Melmeto.Connectors.MailRules.Settings)connector.Settings ).HandledMessageClasses.Add( "IPM.Note" );
			Capability capability = connector[AutoResponderAgentTests.AutoResponderCapabilityId];
			Policy policy = capability.Settings.CreatePolicy( "Wall" );
			Condition between = new Condition( connector.Declaration.ConditionDeclarations[BetweenConditionId], policy );
			policy.Conditions.Add( between );
			BetweenConditionConfiguration sides = (BetweenConditionConfiguration)between.Configuration;
			AddContainer( sides.CorrespondentA, "OU=Sales,DC=melmeto,DC=test", policy );
			AddContainer( sides.CorrespondentB, "OU=Support,DC=melmeto,DC=test", policy );
			// The policy joins the capability only after both sides are filled, so the matches
			// below run with a complete condition.
			capability.Policies.Add( policy );

			Assert.True( Melmeto.Tests.MailRules.SenderConditionTests.Matched( connector, "carol.white@melmeto.test", "alice.green@melmeto.test" ) );
			Assert.False( Melmeto.Tests.MailRules.SenderConditionTests.Matched( connector, "alice.green@melmeto.test", "bob.brown@melmeto.test" ) );
		}

		/// <summary>
		/// The container condition is built from the side's own condition declarations, not the
		/// connector's, and holds a directory entry created with the properties its presentation
		/// requires.
		/// </summary>
		private static void AddContainer( Condition side, string container, Policy policy )
		{
			Condition condition = new Condition( side.Declaration.ConditionDeclarations[CorrespondentContainerConditionId], policy );
			( (CorrespondentContainerConditionConfiguration)condition.Configuration ).Containers.Add( LocalDirectoryEntry.Create( container, LocalDirectoryEntryPresentation.RequiredProperties ) );
			side.Conditions.Add( condition );
		}
	}
}
