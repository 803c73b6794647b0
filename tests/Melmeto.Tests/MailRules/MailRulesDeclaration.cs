/*
 * Builds a test declaration by editing the shipped declaration file's XML before the base
 * TestDeclaration receives it. Data goes to a temporary folder, and every connector except the
 * mail rules one is dropped. That connector keeps only its disclaimer and auto responder
 * capabilities, and the job definition declarations are emptied.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;

using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Tests.MailRules
{
	/// <summary>
	/// The shipped declaration with the mail rules connector only, its disclaimer and auto responder capabilities and
	/// all its features, 038's product adaptor, data under a temporary folder.
	/// </summary>
	public sealed class MailRulesDeclaration : Melmeto.Tests.PolicyEngine.TestDeclaration
	{
		internal static readonly Guid AutoResponderCapabilityId = new Guid( "3e4e7cf8-8219-5c45-8c2b-7d3409c4b35b" );

		/// <summary>
		/// Reduce runs before the base constructor, so the base gets the reduced declaration's
		/// OuterXml text in place of the file name.
		/// </summary>
		public MailRulesDeclaration() : base( Reduce( MelmetoDeclaration.DeclarationFileName ) )
		{
		}

		private static string Reduce( string file )
		{
			var declaration = new XmlDocument();
			declaration.Load( file );
			declaration.DocumentElement["BaseFolder"].InnerText = Path.Combine( Path.GetTempPath(), "MelmetoMailRulesTests" );
			// ToList snapshots the matches, so removing nodes inside the loop cannot disturb the
			// enumeration.
			foreach( XmlElement connector in declaration.SelectNodes( "//ConnectorDeclarations/ConnectorDeclaration" ).Cast<XmlElement>().ToList() )
			{
				// Ids are compared as parsed Guids, so letter case in the XML text does not
				// matter.
				if( new Guid( connector["Id"].InnerText ) != DisclaimerAgentTests.MailRulesConnectorId )
				{
					connector.ParentNode.RemoveChild( connector );
					continue;
				}
				foreach( XmlElement capability in connector.SelectNodes( "CapabilityDeclarations/CapabilityDeclaration" ).Cast<XmlElement>().ToList() )
				{
					Guid id = new Guid( capability["Id"].InnerText );
					if( id != DisclaimerAgentTests.DisclaimerCapabilityId && id != AutoResponderCapabilityId )
						capability.ParentNode.RemoveChild( capability );
				}
			}
			// RemoveAll empties the element of children and attributes but leaves the element
			// itself in place.
			declaration.DocumentElement["JobDefinitionDeclarations"].RemoveAll();
			return declaration.OuterXml;
		}
	}
}
