using System;
using Melmeto.Console.Elements;
using Melmeto.ManagementConsole;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;

using System.Drawing;
using LSR = Melmeto.Connectors.MailRules.Resources.Strings;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.Actions
{
	/// <summary>
	/// Extends and implements a <see cref="FeatureAction"/> that provides the action allowing the user to run a test policy configuration.
	/// </summary>
	/// <seealso cref="ValidateFeatureAction" />
	public class TestPolicyAction : ValidateFeatureAction
	{
		/// <summary>
		/// The Test Policy <see cref="FeatureAction"/> instance's icon.
		/// </summary>
		private static readonly Icon s_FeatureIcon = Resources.Icons.Mail;

		/// <summary>
		/// The email message that is to be used when running the test policy configuration.
		/// </summary>
		private IPPEFeatureInput m_Message;

		/// <summary>Initializes a new instance of the <see cref="TestPolicyAction"/> class.</summary>
		/// <param name="owner">The <see cref="Feature" /> that owns this action.</param>
		/// <param name="message">The email message.</param>
		public TestPolicyAction(Feature owner, IPPEFeatureInput message)
			: base(owner, LSR.captionActionTestPolicyRun, LSR.descriptionActionTestPolicyRun, s_FeatureIcon, Melmeto.Console.Elements.ConsoleActionType.RightPane)
		{
			// A null message is rejected at construction rather than at run time.
			if (message == null)
			{
				throw new ArgumentNullException("message");
			}

			this.m_Message = message;
		}

		/// <summary>Runs the test policy.</summary>
		private void RunTestPolicy()
		{
			// Read once, so the validity check and the error text come from the same results
			// object.
			ValidateFeatureActionResults validationResults = this.ValidationResults;

			if (validationResults.IsValid)
			{
				// A new implementation is created for each run and bound to this feature before
				// Execute.
				IPPEFeatureImplementation implementation = Owner.Provider.CreateFeatureImplementation(Owner.Parent);
				implementation.Feature = Owner;

				// Only FeatureImplementationException is handled here. Any other exception
				// propagates out of the action.
				try
				{
					implementation.Execute();
				}
				catch (FeatureImplementationException fex)
				{
					// The administrator sees a fixed warning, and the exception details go only to
					// the log.
					ShowMessage(LSR.errorCannotRunTestRules, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxButtons.OK);
					Log.LogError(fex);
				}
			}
			else
			{
				this.ShowValidationErrors(validationResults.ToString());
			}
		}

		/// <summary>Shows a message containing information about the validation errors.</summary>
		/// <param name="validationErrors">The validation errors.</param>
		private void ShowValidationErrors(string validationErrors)
		{
			this.ShowMessage(string.Format(LSR.messageTestPolicyRulesInvalidConfiguration, validationErrors), System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxButtons.OK);
		}

		/// <summary>Called when the action has has occurred.</summary>
		/// <param name="e">The <see cref="T:System.EventArgs" /> instance containing the event data.</param>
		protected override void OnActionFired(EventArgs e)
		{
			base.OnActionFired(e);
			this.RunTestPolicy();
		}

		/// <summary>
		/// Gets a policy object that is used for the purposes of validation. This sub-class always returns the root node.
		/// </summary>
		protected override PPEObject ValidationInstance
		{
			// Validation covers the node owner of the snap-in root, not just this feature. Either
			// cast throws InvalidCastException if the snap-in or root node has another type.
			get { return ((IMelmetoConsoleNode)((Melmeto.ManagementConsole.SnapIn)this.SnapIn).RootNode).NodeOwner; }
		}
	}
}
