/*
 * Supplies the fixed English captions, tooltips, status messages, headings and icon that the
 * policy processing console shows for the Mail Disclaimers connector. It does this by overriding
 * the ConnectorResources members and adding the three heading strings of
 * IConditionBuilderResources. Every member returns a constant or another member's value, so
 * nothing depends on call order or shared state.
 */
using System.Drawing;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.UI;
using Melmeto.Products.MailDisclaimers.Resources;

namespace Melmeto.Products.MailDisclaimers
{
	internal class MailDisclaimersConnectorResources : ConnectorResources, IConditionBuilderResources
	{
		/// <summary>
		/// Loaded once when the instance is created, so Icon and AddPolicyIcon hand back the same
		/// Icon object on every call.
		/// </summary>
		private Icon _icon = Products.MailDisclaimers.Resources.Icons.Connector;

        /// <summary>
        /// Heading over the conditions that select the messages a policy acts on;
        /// ExceptionBuilderHeading is its counterpart for conditions that exclude messages.
        /// </summary>
        public string ConditionBuilderHeading
		{
			get { return "Policy applies to messages where:"; }
		}

        public string ExceptionBuilderHeading
		{
			get { return "Policy DOES NOT apply to messages where:"; }
		}

        /// <summary>
        /// Fixed wording that states the policy covers every message, with no selecting condition.
        /// </summary>
        public string UniversalConditionBuilderHeading
        {
            get { return "Policy applies to all messages."; }
        }


		public override Icon Icon
		{
			get { return _icon; }
		}

		public override Icon AddPolicyIcon
		{
			// Goes through the virtual Icon property rather than the field, so a subclass that
			// overrides Icon changes both icons at once.
			get { return Icon; }
		}

		public override string DisplayName
		{
			get { return "Mail Disclaimers"; }
		}

		public override string NodeName
		{
			// Reuses DisplayName, so the tree node label and the display name cannot drift apart.
			get { return DisplayName; }
		}

		public override string EnabledLabel
		{
			get { return "Enable Mail Disclaimer Policies"; }
		}

		public override string AddPolicyToolbarCaption
		{
			get { return "New"; }
		}

		public override string AddPolicyToolbarToolTip
		{
			get { return "Add a new Mail Disclaimers Policy"; }
		}

		public override string AddPolicyMenuCaption
		{
			get { return "New Mail Disclaimers Policy"; }
		}

		public override string AddPolicyMenuToolTip
		{
			get { return "Create a new Mail Disclaimers Policy"; }
		}

        public override string AddPolicySubMenuCaption
        {
            get { return "Mail Disclaimers Policy"; }
        }

		public override string OperationMasterName
		{
			get { return "Mail Disclaimers"; }
		}

		public override string DisabledOperationWarning
		{
			get { return "Melmeto Mail Disclaimers is disabled; no policies will be applied."; }
		}

		public override string BuildPipelineOperationTitle
		{
			get { return "Building the Melmeto Mail Disclaimers policy processing pipeline"; }
		}

		public override string ConnectSuccessLabel
		{
			get { return "Successfully connected to the Melmeto Mail Disclaimers transport agent."; }
		}

		public override string ConnectFailLabel
		{
			// Shown when the connection attempt fails, and points the user to the Exchange
			// Transport Service.
			get { return "Unable to connect to the Melmeto Mail Disclaimers transport agent. Please ensure that the Microsoft Exchange Transport Service is started."; }
		}

		public override string ConnectingLabel
		{
			get { return "Attempting to connect to the Melmeto Mail Disclaimers transport agent."; }
		}

		public override string DontProcessAnyMorePolicies
		{
			get { return "Don't process any more Mail Disclaimers policies of any type"; }
		}

		public override string EmptyPolicyListPrompt
		{
			get { return string.Format("Create a new Mail Disclaimers policy by clicking New and selecting the appropriate policy type.", System.Environment.NewLine); }
		}
	}
}
