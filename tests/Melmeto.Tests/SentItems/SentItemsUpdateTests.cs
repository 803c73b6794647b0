/*
 * Tests for the Sent Items update service's worker, driven directly through reflection. The
 * service executable is loaded from the test folder, and an instance is created without running
 * its constructor. Its private fields are filled in as configuration loading would leave them. A
 * cached .eml is then wrapped in the nested UpdateInfo type, and ThreadWorker is invoked on it.
 * The worker finds mailboxes through the EWS_MAILBOX_ROOT environment variable, which is set only
 * around the call. Results are read back from UpdateInfo's public properties and from the files
 * left on disk.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Melmeto.Diagnostics;
using Xunit;

namespace Melmeto.Tests.SentItems
{
	public class SentItemsUpdateTests
	{
		/// <summary>
		/// "+UpdateInfo" is appended to this name because the CLR uses + to separate a nested type
		/// from its declaring type.
		/// </summary>
		private const string ServiceType = "Melmeto.Connectors.MailRules.ExchangeUpdateService.SentItemsUpdateService";

		/// <summary>
		/// Each line ends in CRLF. extraHeaders goes just before Content-Type, so every header in
		/// it must end in CRLF too. The empty line after Content-Type separates the headers from
		/// the body.
		/// </summary>
		internal static string Mime(string subject, string extraHeaders, string body)
		{
			return "From: alice@example.test\r\nTo: bob@example.test\r\nSubject: " + subject + "\r\n" +
				"Date: Fri, 18 Dec 2026 10:15:00 +0000\r\nMessage-ID: <1@example.test>\r\nMIME-Version: 1.0\r\n" + extraHeaders +
				"Content-Type: text/plain; charset=utf-8\r\n\r\n" + body + "\r\n";
		}

		// The service as LoadConfigurationData leaves it for an auto-detected mailbox, a category and "replace the original".
		private static object CreateService(Assembly assembly, string cacheFolder)
		{
			Type type = assembly.GetType(ServiceType, true);
			// No constructor or field initialiser runs here, so every field starts out null, zero
			// or false until the loop and the Set calls below fill it.
			object service = FormatterServices.GetUninitializedObject(type);
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
			{
				// Generic-typed fields and synclock each get a new instance from their
				// parameterless constructor, so the worker does not find them null.
				if (field.FieldType.IsGenericType || field.Name == "synclock")
					field.SetValue(service, Activator.CreateInstance(field.FieldType));
			}
			Set(service, "folder", cacheFolder);
			Set(service, "autoDetectExchangeSettings", true);
			Set(service, "ewsUrl", string.Empty);
			Set(service, "searchPeriod", 300);
			Set(service, "addCategory", true);
			Set(service, "categoryName", "Non-original Mail");
			// The enum type is only known at run time, so it is read from the field's own type
			// before "Replace" is parsed.
			Set(service, "originalMessageMode", Enum.Parse(type.GetField("originalMessageMode", BindingFlags.Instance | BindingFlags.NonPublic).FieldType, "Replace"));
			return service;
		}

		private static void Set(object target, string name, object value)
		{
			// A misspelt or renamed field makes GetField return null, so this line throws
			// NullReferenceException.
			target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		// Runs the service's worker on one cached file, with the EWS stand-in's mailboxes under root/mailboxes.
		private static object RunWorker(string root, string cached)
		{
			string previousRoot = Environment.GetEnvironmentVariable("EWS_MAILBOX_ROOT");
			// The variable applies to the whole process. The finally block restores it even if the
			// worker throws, and a previous value of null removes it.
			Environment.SetEnvironmentVariable("EWS_MAILBOX_ROOT", Path.Combine(root, "mailboxes"));
			try
			{
				Assembly assembly = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(typeof(SentItemsUpdateTests).Assembly.Location),
					"Melmeto.Connectors.MailRules.ExchangeUpdateService.exe"));
				// The service's cache folder is the folder that holds the cached file.
				object service = CreateService(assembly, Path.GetDirectoryName(cached));
				Type updateInfoType = assembly.GetType(ServiceType + "+UpdateInfo", true);
				Operation operation = new OperationMaster("Sent Items Update Test").CreateNew("Processing file");
				object updateInfo = Activator.CreateInstance(updateInfoType, operation, cached);
				// Exceptions thrown by the worker arrive wrapped in TargetInvocationException.
				// Normal outcomes are reported through updateInfo's properties.
				service.GetType().GetMethod("ThreadWorker", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, new[] { updateInfo });
				return updateInfo;
			}
			finally
			{
				Environment.SetEnvironmentVariable("EWS_MAILBOX_ROOT", previousRoot);
			}
		}

		private static object Get(object target, string name)
		{
			return target.GetType().GetProperty(name).GetValue(target);
		}

		[Fact]
		public void WorkerReplacesTheSendersSentItemsCopy_AndRemovesTheCachedFile()
		{
			// Each test gets its own temporary root, which is deleted in the finally block
			// whatever the outcome.
			string root = Path.Combine(Path.GetTempPath(), "sentitems-" + Guid.NewGuid().ToString("N"));
			string sentItems = Path.Combine(root, "mailboxes", "alice@example.test", "Sent Items");
			Directory.CreateDirectory(sentItems);
			Directory.CreateDirectory(Path.Combine(root, "cache"));
			File.WriteAllText(Path.Combine(sentItems, "1.eml"), Mime("Quarterly figures", "", "See attached."));
			// As the mail agent leaves it: the disclaimed message with the X-MELMETO-MD-* headers.
			string cached = Path.Combine(root, "cache", Guid.NewGuid() + ".eml");
			File.WriteAllText(cached, Mime("Quarterly figures",
				"X-MELMETO-MD-BIFURCATION-INSTANCE: 0\r\nX-MELMETO-MD-ORIGINAL-SUBJECT: Quarterly figures\r\n",
				"See attached.\r\n\r\nThis message is confidential."));
			try
			{
				object updateInfo = RunWorker(root, cached);

				Assert.Null(Get(updateInfo, "Error"));
				Assert.False(File.Exists(cached));
				// The first .eml in Sent Items is taken as the replaced copy; the folder held only
				// 1.eml beforehand.
				string sentCopy = File.ReadAllText(Directory.GetFiles(sentItems, "*.eml")[0]);
				Assert.Contains("This message is confidential.", sentCopy);
				Assert.DoesNotContain("X-MELMETO-MD", sentCopy);
				Assert.Contains("Non-original Mail", sentCopy);
				// "Replace" mode: the replaced copy shows as unread.
				Assert.Contains("X-Ews-IsRead: false", sentCopy);
			}
			finally
			{
				Directory.Delete(root, true);
			}
		}

		[Fact]
		public void FileOfASenderWithoutMailbox_IsLeftForTheNextPass()
		{
			string root = Path.Combine(Path.GetTempPath(), "sentitems-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(root, "mailboxes"));
			Directory.CreateDirectory(Path.Combine(root, "cache"));
			string cached = Path.Combine(root, "cache", Guid.NewGuid() + ".eml");
			File.WriteAllText(cached, Mime("Quarterly figures", "X-MELMETO-MD-BIFURCATION-INSTANCE: 0\r\n", "See attached."));
			try
			{
				object updateInfo = RunWorker(root, cached);

				// Not found within the search period: the file stays in the cache folder and is tried again.
				Assert.True((bool)Get(updateInfo, "NotFound"));
				// Error is set together with NotFound, yet the cached file must still exist.
				Assert.NotNull(Get(updateInfo, "Error"));
				Assert.True(File.Exists(cached));
			}
			finally
			{
				Directory.Delete(root, true);
			}
		}
	}
}
