using System;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Data;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.Quarantine.UI;
using Melmeto.Console.Elements;
using Melmeto.Common.Imaging;
using Melmeto.Messaging.Transport.E2007;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;
using Microsoft.Win32;
using Xunit;
using Melmeto.Tests.Shared;
using Feature = Melmeto.PolicyProcessingEngine.Feature.Feature;

namespace Melmeto.Tests.ImageAnalyzer
{
	/// <summary>
	/// Release as the console runs it: P1 serves the configuration; the console shows the quarantine feature's node, the
	/// held row is selected and Release run from the action pane; the replay folder comes from the Exchange transport
	/// server (the Exchange stand-in's replay folder setting points at a temp folder).
	/// </summary>
	public class QuarantineReleaseTests
	{
		internal static readonly Guid MailRulesConnectorId = new Guid("67f3e891-bc84-4b7b-819f-4ef468b8f1a7");
		internal static readonly Guid QuarantineProviderId = new Guid("c08653fd-6a5f-4a61-b440-2bf5b8135f33");
		internal static readonly Guid EvidenceProviderId = new Guid("cf886567-4681-4306-8f2c-5e828ce0f3ee");
		private const string ExchangeKey = @"Software\Microsoft\ExchangeServer";

		[Fact]
		public void ReleasedMessageIsWrittenToTheReplayFolderAndLeavesTheQuarantineGrid()
		{
			Run((runner, replay, data) =>
			{
				// The pane lists the shown tab's Release once, enabled with the row selected; the grid then drops the row.
				Assert.Equal(new[] { "before: Holiday", "Release: True", "after: 0" }, runner.Release(replay));
				string released = Directory.GetFiles(replay, "*.eml").Single();
				var message = MimeKit.MimeMessage.Load(released);
				Assert.Equal("Holiday", message.Subject);
				// Marked as seen, so the image analyzer lets the replayed message pass.
				Assert.NotNull(message.Headers["X-MELMETO-IA-SEEN"]);
				using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(data, "ImageAnalyzer.evdnc")))
				using (var command = new SQLiteCommand("SELECT COUNT(*) FROM SuspiciousMail WHERE IsQuarantined = 1", connection))
				{
					connection.Open();
					Assert.Equal(0L, command.ExecuteScalar());
				}
			});
		}

		[Fact]
		public void EvidenceGridAndTopOffendersReportShowTheRecordedRows()
		{
			Run((runner, replay, data) =>
			{
				File.Delete(Path.Combine(Screenshots.Folder, "ImageAnalyzerEvidenceGrid.png"));
				File.Delete(Path.Combine(Screenshots.Folder, "ImageAnalyzerTopOffenders.png"));
				string[] shown = runner.Screens(Screenshots.Folder);
				Assert.Equal("evidence: Holiday", shown[0]);
				// The sender by its directory name, in the internal report: 1 suspect and 2 clean images this month.
				Assert.Contains("Suspect Image Report - Internal (This Month)\nSender\tSuspect Images\tClean Images\tTotal Images\nAlice Green\t1\t2\t3", shown[1]);
				Assert.True(File.Exists(Path.Combine(Screenshots.Folder, "ImageAnalyzerEvidenceGrid.png")));
				Assert.True(File.Exists(Path.Combine(Screenshots.Folder, "ImageAnalyzerTopOffenders.png")));
			});
		}

		private static void Run(Action<QuarantineConsoleRunner, string, string> check)
		{
			using (var domain = new Shared.ProgramDomain("melmeto-iaq-"))
			{
				// The image analyzer product installed (its declaration beside the engine), with the quarantine and evidence
				// features only and no jobs.
				domain.WriteDeclaration(declaration =>
				{
					foreach (XmlElement provider in declaration.SelectNodes("//FeatureProviderDeclaration").Cast<XmlElement>().ToList())
					{
						if (new Guid(provider["Id"].InnerText) != QuarantineProviderId && new Guid(provider["Id"].InnerText) != EvidenceProviderId)
							provider.ParentNode.RemoveChild(provider);
					}
					declaration.DocumentElement["JobDefinitionDeclarations"].RemoveAll();
				}, "ImageAnalyzer");
				string data = ImageAnalyzerAgentTests.CreateEvidenceDatabase(domain);
				string replay = Directory.CreateDirectory(Path.Combine(domain.Root, "replay")).FullName;

				// The Exchange 2010 server the transport server belongs to.
				bool exchangeKeyMade = Registry.LocalMachine.OpenSubKey(ExchangeKey) == null;
				if (exchangeKeyMade)
					Registry.LocalMachine.CreateSubKey(ExchangeKey + @"\v14").Close();
				try
				{
					check(domain.Open<QuarantineConsoleRunner>("ImageAnalyzerQuarantine"), replay, data);
				}
				finally
				{
					if (exchangeKeyMade)
						Registry.LocalMachine.DeleteSubKeyTree(ExchangeKey, false);
				}
			}
		}
	}

	public class QuarantineConsoleRunner : MarshalByRefObject
	{
		/// <summary>
		/// With P1 running: a suspect message is held, then released from the quarantine grid. Returns the grid's rows
		/// before and after.
		/// </summary>
		public string[] Release(string replayFolder)
		{
			Environment.SetEnvironmentVariable("EXCHANGE_REPLAY_DIRECTORY", replayFolder);
			string[] rows = null;
			WithService(() => ConsoleTest.RunConsole(new Melmeto.Console.Host.Engine.ConsoleHost(new MelmetoInstallation()), window =>
			{
				Feature feature = window.SnapIn.Root.Owner.Connectors[QuarantineReleaseTests.MailRulesConnectorId].Features.Single(f => f.Declaration.FeatureProviderId == QuarantineReleaseTests.QuarantineProviderId);
				window.ActiveConsole.Select(window.SnapIn.FindNode(feature));
				rows = Release(window, (ViewControl)((Melmeto.ManagementConsole.FormView)window.ActiveConsole.CurrentView).Control, replayFolder);
			}));
			return rows;
		}

		/// <summary>
		/// With P1 running and a suspect message recorded: the evidence feature's message grid and top-offenders report
		/// are shown and saved as PNG files. Returns the grid's rows and the report's text.
		/// </summary>
		public string[] Screens(string pngFolder)
		{
			return WithConsole(QuarantineReleaseTests.EvidenceProviderId, (form, view) =>
			{
				var messages = view.Panels.OfType<Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.EvidenceDatabase.UI.EvidenceMessagesPanel>().Single();
				GridView rows = MessageGrid(messages);
				string grid = "evidence: " + string.Join(",", Enumerable.Range(0, rows.RowCount).Select(i => ((Melmeto.Capabilities.MailRules.ImageAnalyzer.Persistance.SuspiciousMail)rows.GetRow(i)).Subject));
				Snap(form, view, messages, pngFolder, "ImageAnalyzerEvidenceGrid");

				var offenders = view.Panels.OfType<Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.EvidenceDatabase.UI.TopOffendersPanel>().Single();
				var report = Find<DevExpress.XtraPrinting.Control.PrintControl>(offenders).Single();
				for (int i = 0; i < 200 && report.PrintingSystem == null; i++)
				{
					Application.DoEvents();
					Thread.Sleep(50);
				}
				Snap(form, view, offenders, pngFolder, "ImageAnalyzerTopOffenders");
				return new[] { grid, report.PrintingSystem == null ? string.Empty : string.Join("\n", report.PrintingSystem.ToLines()) };
			});
		}

		/// <summary>
		/// The messages panel's grid of messages (the banded one; the other shows the focused message's images).
		/// </summary>
		private static GridView MessageGrid(Control panel)
		{
			return Find<GridControl>(panel).Select(g => g.MainView).OfType<DevExpress.XtraGrid.Views.BandedGrid.AdvBandedGridView>().Single();
		}

		private static void Snap(Form form, ViewControl view, Control panel, string folder, string name)
		{
			view.Tabs.SelectedTab = view.Tabs.Tabs.Cast<DevComponents.DotNetBar.TabItem>().Single(t => t.AttachedControl == panel);
			Screenshots.Save(form, folder, name);
		}

		private string[] WithConsole(Guid providerId, Func<Form, ViewControl, string[]> steps)
		{
			string[] shown = null;
			WithService(() =>
			{
				using (var client = new MelmetoInstallation())
				using (var form = new Form { ClientSize = new Size(900, 500) })
				{
					Connector connector = client.Configuration.Connectors[QuarantineReleaseTests.MailRulesConnectorId];
					Feature feature = connector.Features.Single(f => f.Declaration.FeatureProviderId == providerId);
					// The feature's input panels as tabs of the console's view control.
					var view = new ViewControl { Dock = DockStyle.Fill };
					form.Controls.Add(view);
					form.Show();
					foreach (Control input in feature.Configuration.InputPanels)
					{
						PanelAdapter.SetOwner(input, feature);
						view.AddPanel(input);
					}
					Application.DoEvents();
					shown = steps(form, view);
				}
			});
			return shown;
		}

		/// <summary>
		/// Runs the steps with P1 running and a message held.
		/// </summary>
		private static void WithService(System.Action steps)
		{
			Melmeto.DirectoryServices.DirectoryServerSettings.Server = "127.0.0.1:3890";
			var service = (ServiceBase)Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Melmeto.PolicyProcessingEngine.ConfigurationService.exe"))
				.CreateInstance("Melmeto.PolicyProcessingEngine.ConfigurationService.MelmetoConfigurationService");
			service.GetType().GetMethod("OnStart", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, new object[] { new string[0] });
			try
			{
				HoldMessage();
				steps();
			}
			finally
			{
				service.GetType().GetMethod("OnStop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, null);
			}
		}

		private static string[] Release(Melmeto.Console.Host.Engine.MelmetoConsoleMDI window, ViewControl view, string replayFolder)
		{
			var panel = view.Panels.OfType<QuarantinedMessagesPanel>().Single();

			GridView rows = MessageGrid(panel);
			string before = "before: " + string.Join(",", Enumerable.Range(0, rows.RowCount).Select(i => ((Melmeto.Capabilities.MailRules.ImageAnalyzer.Persistance.SuspiciousMail)rows.GetRow(i)).Subject));
			rows.FocusedRowHandle = 0;
			rows.SelectRow(0);
			Application.DoEvents();

			var releases = window.ActiveConsole.ActionPane.Groups.SelectMany(g => g.ItemLinks).Select(l => l.Item).Where(i => i.Caption == "Release").ToList();
			var release = (Melmeto.Console.Elements.Action)releases.First().Tag;
			string shown = null;
			// The user answers the confirmation with Yes.
			var answer = new System.Windows.Forms.Timer { Interval = 200 };
			answer.Tick += delegate
			{
				foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
				{
					if (open.GetType().Name == "MessageBoxForm")
					{
						shown = open.Text;
						open.DialogResult = DialogResult.Yes;
					}
				}
			};
			answer.Start();
			window.SnapIn.RunAction(release);
			for (int i = 0; i < 300 && (rows.RowCount > 0 || Directory.GetFiles(replayFolder).Length == 0); i++)
			{
				Application.DoEvents();
				Thread.Sleep(50);
			}
			answer.Stop();
			if (shown != "Release messages")
				throw new InvalidOperationException("The release asked no confirmation; it showed: " + shown);
			return new[] { before, "Release: " + string.Join(",", releases.Select(i => i.Enabled)), "after: " + rows.RowCount };
		}

		/// <summary>
		/// As the image analyzer quarantines a message: the evidence with the message kept (written in the background).
		/// </summary>
		private static void HoldMessage()
		{
			using (var context = SuspiciousMailFactory.CreateDataContext())
			{
				var message = context.CreateMessage(new DateTime(2026, 1, 2, 10, 0, 0), "Holiday");
				message.Sender = "alice.green@melmeto.test";
				message.Recipients = "bob.brown@melmeto.test";
				message.Direction = MailDirection.InternalInternal;
				message.Size = 1234;
				message.Envelope = Envelope.Create(new MemoryStream(Encoding.ASCII.GetBytes(
					"X-Sender: alice.green@melmeto.test\r\nX-Receiver: bob.brown@melmeto.test\r\nFrom: alice.green@melmeto.test\r\nTo: bob.brown@melmeto.test\r\nSubject: Holiday\r\n\r\nSee the picture.\r\n")));
				var picture = new Bitmap(64, 64);
				using (var graphics = Graphics.FromImage(picture))
					graphics.Clear(Color.FromArgb(224, 172, 140));
				context.CreateAttachment("image/png", IllicitLevel.Porn, "picture.png", message, picture, 97);
				var statistics = context.CreateMessageStatistics("alice.green@melmeto.test");
				statistics[MessageStatisticPeriod.ThisMonth, MessageStatisticType.SuspectImagesSentInternal] = 1;
				statistics[MessageStatisticPeriod.ThisMonth, MessageStatisticType.CleanImagesSentInternal] = 2;
				context.Commit();
			}
			string messages = Path.Combine(MelmetoDeclaration.Create().GetFunctionFolder("Data"), "Messages");
			for (int i = 0; i < 100 && !(Directory.Exists(messages) && Directory.GetFiles(messages, "*", SearchOption.AllDirectories).Length > 0); i++)
				Thread.Sleep(100);
		}

		internal static System.Collections.Generic.IEnumerable<T> Find<T>(Control parent) where T : Control
		{
			foreach (Control child in parent.Controls)
			{
				if (child is T)
					yield return (T)child;
				foreach (T found in Find<T>(child))
					yield return found;
			}
		}
	}
}
