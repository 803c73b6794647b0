/*
 * Implements the classification feature, whose only active behavior is a console action.
 * AddActions offers "Refresh Data" only when the view's owner is this same Feature object,
 * compared by reference rather than by Equals. That action reloads the feature's configuration
 * through PowershellHelper. Initialize stores the declaration that the Declaration property later
 * returns, and Execute does nothing.
 */
using System;
using Melmeto.ManagementConsole;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.UI;
using Melmeto.Console.Elements;
using Melmeto.Diagnostics;
using Melmeto.Console;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification
{
	public class Implementation : IPPEFeatureImplementation, IPPEInitialize<FeatureDeclaration>, IConsoleActionClient
	{
		private FeatureDeclaration declaration;

		public Feature Feature { get; set; }

		public void Execute()
		{
		}

		public void Initialize(FeatureDeclaration declaration)
		{
			this.declaration = declaration;
		}

		public FeatureDeclaration Declaration
		{
			get { return declaration; }
		}

		public void AddActions(ConsoleActionList actionList, PPEObject viewOwner)
		{
			if (ReferenceEquals(viewOwner, Feature))
			{
				actionList.Add(new Console.Elements.Action("Refresh Data", "Reloads all configuration data from Exchange", new Common.Imaging.Icons.IconHolder(typeof(Icons), "Refresh"), ConsoleActionType.Refresh, RefreshData));
			}
		}

		public void AddContextInsensitiveActions(ConsoleActionList actionList)
		{
		}

		private void RefreshData(object sender, EventArgs e)
		{
			Operation operation = new Operation();
			try
			{
				// Load runs between Unmonitor and Monitor, so the feature is not monitored while
				// its data is reloaded. Afterwards the operation is marked complete if Load left
				// it open. An Error state is then shown with the operation's text, and any
				// exception is shown through ExceptionMessageBox instead.
				PowershellHelper.Unmonitor(Feature);
				try
				{
					PowershellHelper.Load(Feature, operation);
				}
				finally
				{
					PowershellHelper.Monitor(Feature);
				}
				if (!operation.IsComplete)
				{
					operation.SetComplete();
				}

				if (operation.CurrentState == Operation.State.Error)
				{
					System.Windows.Forms.MessageBox.Show(string.Format("There was an error processing this operation. Full error details shown below:{0}{1}", System.Environment.NewLine, operation.ToString()));
				}
			}
			catch (Exception ex)
			{
				ExceptionMessageBox.Show(ex);
			}
		}
	}
}
