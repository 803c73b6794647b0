using System;
using System.Drawing;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine.Feature;
using D = System.Windows.Forms;

using LSR = Melmeto.Connectors.MailRules.Resources.Strings;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.Actions
{
	/// <summary>Extends and implements a <see cref="FeatureAction"/> that provides the action allowing the user to load a MSG file on which to test a set of policy rules.</summary>
	/// <seealso cref="FeatureAction" />
	public class LoadMessageAction : FeatureAction
	{
		/// <summary>
		/// The Load Message <see cref="FeatureAction"/> instance's icon.
		/// </summary>
		private static readonly Icon s_FeatureIcon = Resources.Icons.FolderDocument;

		/// <summary>Initializes a new instance of the <see cref="LoadMessageAction"/> class.</summary>
		/// <param name="owner">The <see cref="Feature" /> that owns this action.</param>
		public LoadMessageAction(Feature owner) :
			base(owner, LSR.captionActionLoadMessage, LSR.descriptionActionLoadMessage, s_FeatureIcon, Melmeto.Console.Elements.ConsoleActionType.RightPane)
		{
		}

		/// <summary>Gets the path of a message that is to be loaded by the action.</summary>
		/// <param name="initialPath">The initial path.</param>
		/// <returns>the path of a message that is to be loaded by the action.</returns>
		private string GetLoadMessagePath(string initialPath)
		{
			// Stays empty when the dialog is cancelled, and the caller reads an empty result as
			// "nothing chosen".
			string result = string.Empty;

			using (D.OpenFileDialog openFileDialog = new D.OpenFileDialog())
			{
				// Opens the dialog at the last loaded message, so repeated tests start from the
				// same file.
				openFileDialog.FileName = initialPath;
				openFileDialog.AddExtension = true;
				openFileDialog.CheckFileExists = true;
				openFileDialog.CheckPathExists = true;
				openFileDialog.Filter = LSR.filterActionLoadSaveMessage;
				openFileDialog.FilterIndex = 0;
				openFileDialog.Multiselect = false;
				openFileDialog.ShowHelp = false;
				openFileDialog.ShowReadOnly = false;
				openFileDialog.Title = LSR.titleActionLoadMessage;
				if (openFileDialog.ShowDialog() == D.DialogResult.OK)
				{
					result = openFileDialog.FileName;
				}
			}

			return result;
		}

		/// <summary>Called when the action has has occurred.</summary>
		/// <param name="e">The <see cref="T:System.EventArgs" /> instance containing the event data.</param>
		protected override void OnActionFired(EventArgs e)
		{
			base.OnActionFired(e);

			// If the owner's configuration is not an ITestPolicyConfiguration, the action does
			// nothing.
			ITestPolicyConfiguration configuration = Owner.Configuration as ITestPolicyConfiguration;
			if (configuration != null)
			{
				string oldPath = configuration.LastMessageInfo;
				string fileName = this.GetLoadMessagePath(oldPath);

				if (!string.IsNullOrEmpty(fileName))
				{
					var message = MessageProperties.Load(fileName);
					configuration.SetInput(message);
					// The path is stored only after Load and SetInput return, so if either throws,
					// the previously remembered path is kept.
					configuration.LastMessageInfo = fileName;
				}
			}
		}
	}
}
