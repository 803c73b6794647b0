/*
 * Exercises the management console's snap-in framework with a fake host. The host answers every
 * dialog, and a test snap-in builds a two-child tree with one form view and a Refresh action. The
 * test walks the snap-in from creation through a view, the action and a save. The snap-in records
 * each callback in Log, and the host records each dialog in Dialogs. This lets the test check both
 * the order of calls and what the action showed. The finally block clears the framework's static
 * snap-in field by reflection so that later tests can create a snap-in of their own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraNavBar;
using Melmeto.Console.Host.Interfaces;
using Melmeto.ManagementConsole;
using Melmeto.ManagementConsole.Advanced;
using Melmeto.ManagementConsole.Internal;
using Xunit;

namespace Melmeto.Tests.UI
{
	public class SnapInTests
	{
		/// <summary>The console host as the engine presents it: running, with a console that answers message boxes.</summary>
		private sealed class FakeHost : IConsoleHost, IConsole, IConsoleStartupInfo
		{
			/// <summary>
			/// Each dialog's caption, or caption and text, in the order it was asked for.
			/// </summary>
			public readonly List<string> Dialogs = new List<string>();
			public event EventHandler<EventArgs> ConsoleStartup;
			public event EventHandler<EventArgs> ConsoleShutdown;
			/// <summary>
			/// Null: the fake offers no object for marshalling calls to another thread.
			/// </summary>
			public ISynchronizeInvoke SynchronizingObject { get { return null; } }
			public IConsole Console { get { return this; } }
			public bool IsRunning { get { return true; } }
			public IConsoleStartupInfo StartupInfo { get { return this; } }
			public IList<Control> Controls { get; } = new List<Control>();
			public string LicenseText { get; set; }
			public bool? TrialExpired { get; set; }
			public bool? GracePeriodExpired { get; set; }
			/// <summary>
			/// Forms are recorded by their caption and answered OK without being shown.
			/// </summary>
			public DialogResult ShowDialog(Form form) { Dialogs.Add(form.Text); return DialogResult.OK; }

			/// <summary>
			/// Message boxes are recorded as caption: text and answered Yes whatever buttons they
			/// offer. The test expects the log entry refresh Yes from this answer.
			/// </summary>
			public DialogResult ShowDialog(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
			{
				Dialogs.Add(caption + ": " + text);
				return DialogResult.Yes;
			}

			/// <summary>
			/// Only raises ConsoleShutdown. ConsoleStartup is not raised anywhere in the fake.
			/// </summary>
			public void Shutdown() { ConsoleShutdown?.Invoke(this, EventArgs.Empty); }
		}

		private sealed class PolicyNode : ScopeNode
		{
			public PolicyNode(string name) { DisplayName = name; }
		}

		private sealed class TestSnapIn : SnapIn
		{
			public readonly List<string> Log = new List<string>();
			public Melmeto.ManagementConsole.Action Refresh;

			/// <summary>
			/// Logs first, so the expected log begins with initialize. It then builds the root with
			/// two children, a Policies view that shows a ListView, and the Refresh action on the
			/// root's actions pane.
			/// </summary>
			protected override void OnInitialize(IConsoleStartupInfo startupInfo)
			{
				Log.Add("initialize");
				RootNode = new PolicyNode("Mail rules");
				RootNode.Children.Add(new PolicyNode("Disclaimers"));
				RootNode.Children.Add(new PolicyNode("Auto responders"));
				RootNode.ViewDescriptions.Add(new FormViewDescription { DisplayName = "Policies", ViewType = typeof(FormView), ControlType = typeof(ListView) });
				Refresh = new Melmeto.ManagementConsole.Action("Refresh", "Reloads the policies");
				Refresh.Triggered += (s, e) =>
				{
					// The snap-in is marked modified before the question is asked, so the later
					// save has a change to clear.
					IsModified = true;
					DialogResult answer = Console.ShowDialog(new MessageBoxParameters { Caption = "Refresh", Text = "Policies reloaded", Buttons = MessageBoxButtons.YesNo });
					Log.Add("refresh " + answer);
				};
				RootNode.ActionsPaneItems.Add(Refresh);
			}

			/// <summary>
			/// Logs and reports success. The test expects Save to return true and IsModified to be
			/// false afterwards.
			/// </summary>
			protected override bool OnSave(Melmeto.ManagementConsole.SyncStatus status)
			{
				Log.Add("save");
				return true;
			}

			public override void ShowAboutDialog() { }
			public override void FillActionList(NavBarControl itpActions) { }
			public override Icon Icon { get { return SystemIcons.Application; } }
		}

		[Fact]
		public void SnapIn_BuildsItsTree_ShowsAView_FiresAnAction_AndSaves()
		{
			var host = new FakeHost();
			var loader = new SnapInLoader(host);
			try
			{
				TestSnapIn snapIn = loader.CreateSnapIn<TestSnapIn>();

				Assert.Equal("Mail rules", snapIn.RootNode.DisplayName);
				Assert.Equal(2, snapIn.RootNode.Children.Count);
				// Adding a child to the tree gives it its Parent and its SnapIn, which these two
				// asserts check.
				Assert.Same(snapIn.RootNode, snapIn.RootNode.Children[1].Parent);
				Assert.Same(snapIn, snapIn.RootNode.Children[0].SnapIn);

				// The view is built from the description's ViewType and ControlType and is bound
				// to the given scope node.
				var view = (FormView)loader.CreateView(snapIn.RootNode.ViewDescriptions[0], snapIn, snapIn.RootNode);
				Assert.IsType<ListView>(view.Control);
				Assert.Same(snapIn.RootNode, view.ScopeNode);

				var notification = new ConsoleNotification(host);
				notification.Fire(snapIn.Refresh);
				Assert.Equal(new[] { "Refresh: Policies reloaded" }, host.Dialogs);
				Assert.True(snapIn.IsModified);

				Assert.True(notification.Save(snapIn));
				Assert.False(snapIn.IsModified);
				Assert.Equal(new[] { "initialize", "refresh Yes", "save" }, snapIn.Log);
			}
			finally
			{
				// The framework allows one snap-in per process; let later tests create theirs.
				typeof(SnapInBase).GetField("s_SnapInInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			}
		}
	}
}
