using System.Collections.Generic;
using System.Linq;
using Melmeto.Console.Elements;
using Melmeto.ManagementConsole;
using Melmeto.PolicyProcessingEngine;
using Xunit;

namespace Melmeto.Tests.OutlookSettings
{
	/// <summary>
	/// The console over the Outlook settings product offers the connector's "Users" action (the users a policy reaches)
	/// on its policies' nodes and on no other node, whose view owner is no policy.
	/// </summary>
	public class OutlookUsersActionTests : Shared.ConsoleTest
	{
		[Fact]
		public void UsersIsOfferedOnPolicyNodesOnly()
		{
			MelmetoConfiguration configuration = OutlookProduct.Configuration("melmeto-osusers");
			Connector connector = OutlookProduct.Connector(configuration);
			var policies = new List<string>();
			foreach (Capability capability in connector.Capabilities)
			{
				capability.Policies.Add(capability.Settings.CreatePolicy(capability.Declaration.Name + " policy"));
				policies.Add(capability.Declaration.Name + " policy");
			}
			var offered = new List<string>();
			RunConsole(configuration, snapIn =>
			{
				foreach (ConsoleScopeNode node in Nodes(snapIn.Root.ScopeNode))
					if (snapIn.GetActions(node).Any(a => a.Name == "Users"))
						offered.Add(node.DisplayName);
			});
			Assert.Equal(policies, offered);
		}

		private static IEnumerable<ConsoleScopeNode> Nodes(ScopeNode node)
		{
			return new[] { (ConsoleScopeNode)node }.Concat(node.Children.Cast<ScopeNode>().SelectMany(Nodes));
		}
	}
}
