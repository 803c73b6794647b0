using System;
using Melmeto.Diagnostics;
using Xunit;

namespace Melmeto.Tests.Diagnostics
{
	public class MailAlertTests
	{
		[Fact]
		public void ErrorOperationIsMailedToTheAdministrator()
		{
			using (var sink = new SmtpSink())
			{
				var master = new OperationMaster("Configuration Service");
				// As the configuration service's Monitor sets it up, with the SMTP server setting on this machine.
				var alerter = new MailListener(master, 0);
				alerter.Sender = "alerts@melmeto.test";
				alerter.Recipient = "admin@melmeto.test";
				alerter.Subject = "Melmeto alert";
				alerter.Server = "127.0.0.1";
				alerter.Port = sink.Port;
				// Mono's SmtpClient has no default (Windows) credentials: the alert account's own are used.
				alerter.UseCredentials = true;
				alerter.Password = "alert-password";
				alerter.Filter[Operation.State.Error] = true;
				alerter.Filter[Operation.State.Warning] = false;
				try
				{
					// Completed and warning operations are not mailed: the filter takes errors only.
					master.CreateNew("Saving configuration").Info("writing backup");
					var warned = master.CreateNew("Checking licence");
					warned.Warning("Licence expires in 5 days");
					warned.SetComplete();
					var failed = master.CreateNew("Saving configuration");
					failed.Error("Disk full", "System.IO.IOException: Disk full");

					var mail = sink.WaitForMessage(TimeSpan.FromSeconds(20));
					Assert.NotNull(mail);
					Assert.Contains("Subject: Melmeto alert (" + Environment.MachineName + ")", mail);
					Assert.Contains("To: admin@melmeto.test", mail);
					Assert.Contains("1 error(s) has/have been generated", mail);
					Assert.Contains("Disk full", mail);
					Assert.DoesNotContain("Licence expires", mail);
				}
				finally
				{
					alerter.Dispose();
					master.Dispose();
				}
			}
		}
	}
}
