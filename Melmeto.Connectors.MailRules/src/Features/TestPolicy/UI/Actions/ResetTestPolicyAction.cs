using System;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine.Feature;
using D = System.Drawing;

using LSR = Melmeto.Connectors.MailRules.Resources.Strings;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.Actions
{
	/// <summary>Extends and implements a <see cref="FeatureAction"/> that provides the action allowing the user to reset a test policy configuration.</summary>
	/// <seealso cref="FeatureAction" />
	public class ResetTestPolicyAction : FeatureAction
	{
		/// <summary>
		/// The Reset Test Policy <see cref="FeatureAction"/> instance's icon.
		/// </summary>
		private static readonly D.Icon s_FeatureIcon = Resources.Icons.Clear;

		/// <summary>Initializes a new instance of the <see cref="ResetTestPolicyAction"/> class.</summary>
		/// <param name="owner">The <see cref="Feature" /> that owns this action.</param>
		public ResetTestPolicyAction(Feature owner)
			: base(owner, LSR.captionActionResetTestPolicy, LSR.descriptionActionResetTestPolicy, s_FeatureIcon, Melmeto.Console.Elements.ConsoleActionType.RightPane)
		{
		}

		/// <summary>Called when the action has has occurred.</summary>
		/// <param name="e">The <see cref="T:System.EventArgs" /> instance containing the event data.</param>
		protected override void OnActionFired(EventArgs e)
		{
			// Unlike loading, this needs no ITestPolicyConfiguration cast. Input and Output come
			// from the base configuration, so it runs for any owner.
			base.OnActionFired(e);

			// Clear the input node and output node
			base.Owner.Configuration.Input.Reset();
			// Nothing is checked beforehand, so a reset on already empty nodes still calls Reset
			// on both.
			base.Owner.Configuration.Output.Reset();
		}
	}
}
