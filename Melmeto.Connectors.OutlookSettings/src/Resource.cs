/*
 * Supplies the fixed display strings and icons for the Signature Manager connector: its node name,
 * labels and tooltips for adding policies, connection status messages and prompts. Every member
 * returns a constant or the shared connector icon.
 */
namespace Melmeto.Connectors.OutlookSettings
{
	using System;
	using System.Drawing;

	using Melmeto.Connectors.OutlookSettings.Resources;
	using Melmeto.PolicyProcessingEngine;
	using System.Windows.Forms;

	public class Resource : ConnectorResources
	{
		/// <summary>
		/// Matches NodeName, OperationMasterName and ProductAdaptor.ProductName; all four return
		/// the same text.
		/// </summary>
		public override string DisplayName
		{
			get
			{
				return "Signature Manager";
			}
		}
		/// <summary>
		/// AddPolicyIcon returns this property, so changing the icon here also changes the icon on
		/// the add-policy action.
		/// </summary>
		public override Icon Icon
		{
			get
			{
				return Icons.Connector;
			}
		}

		#region Bindings
		public override string NodeName
		{
			get
			{
				return "Signature Manager";
			}
		}
		public override string EnabledLabel
		{
			get
			{
				return "Enable Signature Manager Policies";
			}
		}
		public override string AddPolicyToolbarCaption
		{
			get
			{
				return "New";
			}
		}
		public override string AddPolicyToolbarToolTip
		{
			get
			{
				return "Add a new Signature Manager Policy";
			}
		}
		public override Icon AddPolicyIcon
		{
			get
			{
				return this.Icon;
			}
		}
		public override string AddPolicyMenuCaption
		{
			get
			{
				return "New Signature Manager Policy";
			}
		}
		public override string AddPolicyMenuToolTip
		{
			get
			{
				return "Create a new Signature Manager Policy";
			}
		}
		public override string AddPolicySubMenuCaption
		{
			get
			{
				return "Signature Manager Policy";
			}
		}
		public override string OperationMasterName
		{
			get
			{
				return "Signature Manager";
			}
		}
		public override string DisabledOperationWarning
		{
			get
			{
				return "Signature Manager is disabled. No policies will be applied";
			}
		}
		public override string BuildPipelineOperationTitle
		{
			get
			{
				return "Building the Signature Manager policy processing pipeline";
			}
		}
		/// <summary>
		/// ConnectFailLabel, ConnectSuccessLabel and ConnectingLabel all name the same service, so
		/// a rename must be made in all three.
		/// </summary>
		public override string ConnectFailLabel
		{
			get
			{
				return "Unable to connect to the Melmeto Outlook Settings Connector Service. Please ensure the service is started.";
			}
		}
		public override string ConnectSuccessLabel
		{
			get
			{
				return "Successfully connected to the Melmeto Outlook Settings Connector Service.";
			}
		}
		public override string ConnectingLabel
		{
			get
			{
				return "Connecting to the Melmeto Outlook Settings Connector Service.";
			}
		}
		#endregion Bindings
		public override string DontProcessAnyMorePolicies
		{
			get
			{
				return "Don't process any more Signature Manager policies of any type.";
			}
		}
		public override string EmptyPolicyListPrompt
		{
			get
			{
				// The two NewLine values leave one blank line between the two sentences of the
				// prompt.
				return "Manage policies to automatically deploy Signatures, Campaigns, Disclaimers and Mail Format Options to Outlook users in your organization."
						+ Environment.NewLine + Environment.NewLine +
						"Create a policy by clicking New and selecting the appropriate policy type.";
			}
		}
	}
}
