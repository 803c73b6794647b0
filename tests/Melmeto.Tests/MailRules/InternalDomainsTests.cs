using System;
using System.IO;
using System.Reflection;
using System.Xml;

using Melmeto.Connectors.MailRules.Transport;
using Melmeto.DirectoryServices;
using Xunit;

namespace Melmeto.Tests.MailRules
{
	/// <summary>
	/// The agent's categorizer learns the organisation's mail domains from the directory's proxy addresses in the
	/// background (the directory stand-in on 127.0.0.1:3890); a domain no proxy address names stays outside.
	/// </summary>
	public class InternalDomainsTests
	{
		[Fact]
		public void CategorizerCachesTheDomainsOfTheDirectorysProxyAddresses()
		{
			DirectoryServerSettings.Server = "127.0.0.1:3890";
			Categorizer categorizer = new Categorizer( 100, 60000, null );
			try
			{
				// The scan runs in the background from the constructor on: wait for it as the categorizer's Dispose does.
				typeof( Categorizer ).GetMethod( "WaitForInternalDomainCacheCompletion", BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( categorizer, null );
				string domains = InternalDomains( categorizer );
				Assert.Contains( "melmeto.test", domains );
				Assert.DoesNotContain( "example.com", domains );
			}
			finally
			{
				categorizer.Dispose();
			}
		}

		private static string InternalDomains( Categorizer categorizer )
		{
			StringWriter text = new StringWriter();
			using( XmlWriter writer = XmlWriter.Create( text ) )
				categorizer.Write( writer );
			XmlDocument document = new XmlDocument();
			document.LoadXml( text.ToString() );
			return document.DocumentElement["InternalDomains"].OuterXml;
		}
	}
}
