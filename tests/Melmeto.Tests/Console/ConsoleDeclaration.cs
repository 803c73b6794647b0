using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Tests.Console
{
	/// <summary>
	/// A declaration of one connector with one capability whose policies show one panel, put where
	/// MelmetoDeclaration.Create() reads it for the tests of one class; the shipped one is put back.
	/// </summary>
	public sealed class ConsoleDeclaration : Melmeto.Tests.PolicyEngine.TestDeclaration
	{
		public ConsoleDeclaration() : base( Xml )
		{
		}

		public static new readonly Guid ConnectorId = new Guid( "6b0c54a9-7f0b-4b25-9d3f-4f4e2b6f3a61" );
		public static new readonly Guid CapabilityId = new Guid( "7c1d65ba-8a1c-4c36-ae4a-5a5f3c7a4b72" );

		private static readonly string Xml = Declaration( "Console Test", "Melmeto Console Tests", new[] { "8e2e76cb-9b2d-4d47-bf5b-6b6a4d8b5c83", ConnectorId.ToString(),
			CapabilityId.ToString(), null, "9a4a98ed-bd4f-4f69-91d7-8d8c6fad7e95" }, typeof( ActionConnectorSettings ), typeof( Melmeto.Tests.PolicyEngine.TestCapabilitySettings ),
			typeof( PanelConfiguration ), typeof( Melmeto.Tests.PolicyEngine.TestProductAdaptor ) );
	}

	/// <summary>The connector's settings offer one action, in a titled group, whatever the console shows.</summary>
	public class ActionConnectorSettings : ConnectorSettings, Melmeto.Console.IConsoleActionClient
	{
		public static readonly Guid GroupId = new Guid( "0d3e1f2a-3b4c-4d5e-8f60-718293a4b5c6" );
		public static int Fired;

		public override Control EditPanel { get { return null; } }

		public void AddActions( Melmeto.Console.ConsoleActionList actionList, PPEObject viewOwner )
		{
		}

		public void AddContextInsensitiveActions( Melmeto.Console.ConsoleActionList actionList )
		{
			actionList.Add( new ActionGroup( "Tools", GroupId, null ) );
			actionList.Add( new Melmeto.Console.Elements.Action( "Check", "Checks", (System.Drawing.Icon)null, ConsoleActionType.Tools, delegate { Fired++; } ) { GroupId = GroupId } );
		}
	}

	/// <summary>The policy configuration of the test capability: its policies show one <see cref="NamePanel"/>.</summary>
	public class PanelConfiguration : CapabilityConfiguration
	{
		public override Control[] ConfigurationPanels { get { return new Control[] { new NamePanel() }; } }
		public override Control[] WizardPanels { get { return new Control[0]; } }
		public override System.Drawing.Icon Icon { get { return null; } }
		protected override void DefineProperties() { }
	}

	/// <summary>A tiny panel: a text box for the policy's name.</summary>
	public class NamePanel : PagePanel<Policy>
	{
		public readonly TextBox NameBox = new TextBox();
		public Melmeto.Console.UpdateHint? LastHint;

		public override string TabCaption { get { return "Name"; } }

		public override void Initialize()
		{
			Controls.Add( NameBox );
		}

		public override void UIFromConfiguration( Melmeto.Console.UpdateHint hint )
		{
			LastHint = hint;
			NameBox.Text = Owner.GeneralInfo.Name;
		}

		public override void ConfigurationFromUI()
		{
			Owner.GeneralInfo.Name = NameBox.Text;
		}
	}
}
