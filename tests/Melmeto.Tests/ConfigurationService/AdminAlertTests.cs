using System;

using Melmeto.Tests.Diagnostics;
using Xunit;

namespace Melmeto.Tests.ConfigurationService
{
	public class AdminAlertTests : IClassFixture<ServiceDomain>
	{
		private readonly ServiceDomain m_Domain;

		public AdminAlertTests(ServiceDomain domain)
		{
			m_Domain = domain;
		}

		// In its own AppDomain: 054's MelmetoConfiguration.GetSerializer keeps the types of the first declaration
		// another test loaded (one cache per process).
		[Fact]
		public void ErrorInTheServiceGoesAsMailToTheAdminContactThroughTheLocalSmtpServer()
		{
			using( var sink = new SmtpSink() )
			{
				m_Domain.Runner.ReportErrorToAdminContact( sink.Port );

				string mail = sink.WaitForMessage( TimeSpan.FromSeconds( 30 ) );
				Assert.NotNull( mail );
				Assert.Contains( "alice.green@melmeto.test", mail );
				Assert.Contains( "The test failed on purpose", mail );
			}
		}
	}
}
