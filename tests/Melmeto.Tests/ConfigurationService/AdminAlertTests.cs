using System;
using System.IO;

using Melmeto.DirectoryServices;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Tests.Diagnostics;
using Xunit;
using ServiceInstallation = Melmeto.PolicyProcessingEngine.ConfigurationService.MelmetoInstallation;

namespace Melmeto.Tests.ConfigurationService
{
	public class AdminAlertTests : IClassFixture<PipelineDeclaration>
	{
		// Passes run alone (-class); in the whole run 054's MelmetoConfiguration.GetSerializer keeps the types of the
		// first declaration another test loaded (one cache per process), so it must move into its own AppDomain
		// as ConfigurationServiceTests' ServiceDomain does.
		[Fact(Skip = "Needs its own AppDomain: 054's configuration serializer is cached per process (see comment).")]
		public void ErrorInTheServiceGoesAsMailToTheAdminContactThroughTheLocalSmtpServer()
		{
			DirectoryServerSettings.Server = "127.0.0.1:3890";
			using( var sink = new SmtpSink() )
			{
				var installation = new ServiceInstallation();
				MelmetoConfiguration configuration = installation.Configuration;
				AdminContact contact = configuration.ConfigurationSettings.AdminContact;
				contact.Requirements = AdminContactRequirements.MailErrors;
				contact.Mailbox = LocalDirectoryEntry.Create( "CN=Alice Green,OU=Sales,DC=melmeto,DC=test" );
				contact.Server = LocalDirectoryEntry.ThisComputer;
				contact.MailServerPort = sink.Port;
				// Mono's SmtpClient has no default (Windows) credentials: the mail server is given the sender's.
				contact.MailServerUseCredentials = true;
				var stream = new MemoryStream();
				configuration.Save( stream );
				stream.Position = 0;
				installation.UpdateConfigurationAsync( stream, Guid.NewGuid() );

				var operation = installation.OperationMaster.CreateNew( "Test alert" );
				operation.Error( "The test failed on purpose", "The test failed on purpose" );
				operation.SetComplete();

				string mail = sink.WaitForMessage( TimeSpan.FromSeconds( 30 ) );
				Assert.NotNull( mail );
				Assert.Contains( "alice.green@melmeto.test", mail );
				Assert.Contains( "The test failed on purpose", mail );
			}
		}
	}
}
