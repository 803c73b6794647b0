/*
 * Abstract set of icons and text that a connector supplies for display: add-policy captions and
 * tooltips, connection labels and prompts. Each member is a read-only abstract property, so a
 * subclass must provide every one. ConnectorSettings.Resources obtains an instance through the
 * product adaptor, using the connector declaration's Id, and caches it.
 */
using System.Drawing;

namespace Melmeto.PolicyProcessingEngine
{
	public abstract class ConnectorResources
	{

		#region Icon (properties)
		public abstract Icon Icon
		{
			get;
		}
		#endregion
		#region AddPolicyIcon (properties)
		public abstract Icon AddPolicyIcon
		{
			get;
		}
		#endregion

		#region DisplayName (property)
		public abstract string DisplayName
		{
			get;
		}
		#endregion

		#region NodeName (property)
		public abstract string NodeName { get; }
		#endregion

		#region EnabledLabel (property)
		public abstract string EnabledLabel
		{
			get;
		}
		#endregion

		#region AddPolicyToolbarCaption
		/// <summary>
		/// The toolbar and the menu each take a caption and a tooltip for the same add-policy
		/// action; the sub-menu takes only a caption.
		/// </summary>
		public abstract string AddPolicyToolbarCaption
		{
			get;
		}
		#endregion

		#region AddPolicyToolbarToolTip (property)
		public abstract string AddPolicyToolbarToolTip
		{
			get;
		}
		#endregion

		#region AddPolicyMenuCaption (property)
		public abstract string AddPolicyMenuCaption
		{
			get;
		}
		#endregion

		#region AddPolicyMenuToolTip (property)
		public abstract string AddPolicyMenuToolTip
		{
			get;
		}
		#endregion

		#region AddPolicySubMenuCaption (property)
		public abstract string AddPolicySubMenuCaption
		{
			get;
		}
		#endregion

		#region OperationMasterName (property)
		public abstract string OperationMasterName
		{
			get;
		}
		#endregion
		#region DisabledOperationWarning (property)
		public abstract string DisabledOperationWarning
		{
			get;
		}
		#endregion
		#region BuildPipelineOperationTitle (property)
		public abstract string BuildPipelineOperationTitle
		{
			get;
		}
		#endregion

		#region ConnectSuccessLabel (property)
		/// <summary>
		/// Three labels for a connection attempt: succeeded, failed and in progress.
		/// </summary>
		public abstract string ConnectSuccessLabel
		{
			get;
		}
		#endregion
		#region ConnectFailLabel (property)
		public abstract string ConnectFailLabel
		{
			get;
		}
		#endregion
		#region ConnectingLabel (property)
		public abstract string ConnectingLabel
		{
			get;
		}
		#endregion

		#region DontProcessAnyMorePolicies
		public abstract string DontProcessAnyMorePolicies
		{
			get;
		}
		#endregion

		#region EmptyPolicyListPrompt (property)
		public abstract string EmptyPolicyListPrompt { get; }
		#endregion
	}
}
