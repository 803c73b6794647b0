/*
 * Builds declaration XML from fixed ids and the types below through the inherited Declaration
 * helper, and gives every abstract member of the connector, capability, operand, settings,
 * resources and product adaptor classes the least working body. PipelineConnector logs each
 * applied policy's name on the operand's operation; PipelineProductAdaptor names ConnectorId as
 * its primary connector and supplies PipelineConnectorResources; PipelineCapabilitySettings
 * supplies PipelineCapabilityResources. Each resource string echoes its own property name, so text
 * a test meets can be traced to the property that produced it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Tests.ConfigurationService
{
	/// <summary>
	/// A declaration of one connector with one capability whose policies the pipeline can run, put where
	/// MelmetoDeclaration.Create() reads it for the pipeline tests, then the shipped one is put back. No connector part
	/// is in the build yet, so its connector, capability, operand and product adaptor classes are the small ones below;
	/// its condition is the engine's own NoPolicy.
	/// </summary>
	public sealed class PipelineDeclaration : Melmeto.Tests.PolicyEngine.TestDeclaration
	{
		/// <summary>
		/// Static fields are set before the first instance is built, so Xml is ready when it
		/// reaches the base constructor.
		/// </summary>
		public PipelineDeclaration() : base( Xml )
		{
		}

		/// <summary>
		/// new hides the base TestDeclaration's fields of the same names; code reading them through
		/// the base type gets the base ids, not these.
		/// </summary>
		public static new readonly Guid ConnectorId = new Guid( "6b5ba9fe-1a2b-4c3d-9e4f-0a1b2c3d4e66" );
		public static new readonly Guid CapabilityId = new Guid( "7c6cbaff-2b3c-4d4e-8f50-1b2c3d4e5f77" );

		/// <summary>
		/// Xml is declared after ConnectorId and CapabilityId, and static initializers run in the
		/// order written, so both ids are set when Declaration reads them; moving Xml above them
		/// would read them before they are set. The list holds five ids, the second and third being
		/// ConnectorId and CapabilityId, and the types name the settings, configuration, product
		/// adaptor, connector and capability classes.
		/// </summary>
		private static readonly string Xml = Declaration( "Pipeline Test", "Melmeto Pipeline Tests", new[] { "8d7dcb00-3c4d-4e5f-9061-2c3d4e5f6088", ConnectorId.ToString(),
			CapabilityId.ToString(), "9e8edc11-4d5e-4f60-a172-3d4e5f607199", "af9fed22-5e6f-4071-b283-4e5f607182aa" }, typeof( Melmeto.Tests.PolicyEngine.TestConnectorSettings ),
			typeof( PipelineCapabilitySettings ), typeof( Melmeto.Tests.PolicyEngine.TestCapabilityConfiguration ), typeof( PipelineProductAdaptor ), typeof( PipelineConnector ), typeof( PipelineCapability ) );
	}

	/// <summary>
	/// Applying a policy of the test capability only records that it ran (the pipeline adds it to PoliciesApplied).
	/// </summary>
	public class PipelineConnector : ConnectorImplementation
	{
		/// <summary>
		/// Records "Applied " plus the policy's name through the operand's operation log and
		/// changes nothing else on the operand.
		/// </summary>
		public override void ApplyPolicy( CapabilityImplementation capabilityImplementation, PipelineOperand operand, PipelineSubmissionArgs args )
		{
			operand.Operation.Info( "Applied " + capabilityImplementation.Policy.GeneralInfo.Name );
		}

		/// <summary>
		/// Initialize and UnInitialize do nothing, so the connector holds no state from one policy
		/// to the next.
		/// </summary>
		public override void Initialize( IPolicyProcessor policyProcessor, System.Collections.Generic.List<PolicyImplementation> policyImplementations ) { }
		public override void UnInitialize( IPolicyProcessor policyProcessor, System.Collections.Generic.List<PolicyImplementation> policyImplementations ) { }
		/// <summary>
		/// No properties are defined, so the connector exposes none to policies.
		/// </summary>
		protected override void DefineProperties() { }
	}

	public class PipelineCapability : CapabilityImplementation
	{
		/// <summary>
		/// Defines no properties; this capability only serves as the thing whose policies are
		/// applied.
		/// </summary>
		protected override void DefineProperties() { }
	}

	public class PipelineMessage : PipelineOperand
	{
		/// <summary>
		/// The submission title and display name are both fixed.
		/// </summary>
		protected override string PipelineSubmissionOperationTitle { get { return "Test message"; } }
		public override string DisplayName { get { return "Test message"; } }
	}

	public class PipelineCapabilitySettings : CapabilitySettings
	{
		/// <summary>
		/// A new resources object is made on every read, so two reads never return the same
		/// instance.
		/// </summary>
		public override CapabilityResources Resources { get { return new PipelineCapabilityResources(); } }
		/// <summary>
		/// A null EditPanel leaves the settings with no editing control.
		/// </summary>
		public override Control EditPanel { get { return null; } }
	}

	public class PipelineConnectorResources : ConnectorResources
	{
		/// <summary>
		/// Both icons are null; only the strings carry values.
		/// </summary>
		public override Icon Icon { get { return null; } }
		public override Icon AddPolicyIcon { get { return null; } }
		/// <summary>
		/// Each string returns its own property name, so a caption seen in a test names the
		/// property it came from.
		/// </summary>
		public override string DisplayName { get { return "DisplayName"; } }
		public override string NodeName { get { return "NodeName"; } }
		public override string EnabledLabel { get { return "EnabledLabel"; } }
		public override string AddPolicyToolbarCaption { get { return "AddPolicyToolbarCaption"; } }
		public override string AddPolicyToolbarToolTip { get { return "AddPolicyToolbarToolTip"; } }
		public override string AddPolicyMenuCaption { get { return "AddPolicyMenuCaption"; } }
		public override string AddPolicyMenuToolTip { get { return "AddPolicyMenuToolTip"; } }
		public override string AddPolicySubMenuCaption { get { return "AddPolicySubMenuCaption"; } }
		public override string OperationMasterName { get { return "OperationMasterName"; } }
		public override string DisabledOperationWarning { get { return "DisabledOperationWarning"; } }
		public override string BuildPipelineOperationTitle { get { return "BuildPipelineOperationTitle"; } }
		public override string ConnectSuccessLabel { get { return "ConnectSuccessLabel"; } }
		public override string ConnectFailLabel { get { return "ConnectFailLabel"; } }
		public override string ConnectingLabel { get { return "ConnectingLabel"; } }
		public override string DontProcessAnyMorePolicies { get { return "DontProcessAnyMorePolicies"; } }
		public override string EmptyPolicyListPrompt { get { return "EmptyPolicyListPrompt"; } }
	}

	public class PipelineCapabilityResources : CapabilityResources
	{
		/// <summary>
		/// As in the connector resources, icons are null and each string returns its property's
		/// name.
		/// </summary>
		public override Icon Icon { get { return null; } }
		public override Icon PolicyIcon { get { return null; } }
		public override string DeletePoliciesMenuCaption { get { return "DeletePoliciesMenuCaption"; } }
		public override string ClonePoliciesMenuCaption { get { return "ClonePoliciesMenuCaption"; } }
		public override string DisplayName { get { return "DisplayName"; } }
		public override string NodeName { get { return "NodeName"; } }
		public override string EnabledLabel { get { return "EnabledLabel"; } }
		public override string NewPolicyTitle { get { return "NewPolicyTitle"; } }
		public override string AddPolicyToolbarCaption { get { return "AddPolicyToolbarCaption"; } }
		public override string AddPolicyToolbarTooltip { get { return "AddPolicyToolbarTooltip"; } }
		public override string ClonePolicyToolbarCaption { get { return "ClonePolicyToolbarCaption"; } }
		public override string ClonePolicyToolbarTooltip { get { return "ClonePolicyToolbarTooltip"; } }
		public override string ClonePolicyMenuCaption { get { return "ClonePolicyMenuCaption"; } }
		public override string ClonePolicyMenuTooltip { get { return "ClonePolicyMenuTooltip"; } }
		public override string DeletePolicyMenuCaption { get { return "DeletePolicyMenuCaption"; } }
		public override string DeletePolicyMenuTooltop { get { return "DeletePolicyMenuTooltop"; } }
		public override string DeletePolicyToolbarCaption { get { return "DeletePolicyToolbarCaption"; } }
		public override string DeletePolicyToolbarTooltop { get { return "DeletePolicyToolbarTooltop"; } }
		public override string AddPolicyMenuTooltip { get { return "AddPolicyMenuTooltip"; } }
		public override string AddPolicySubMenuCaption { get { return "AddPolicySubMenuCaption"; } }
		public override string WizardGeneralPageTitle { get { return "WizardGeneralPageTitle"; } }
		public override string WizardGeneralPageDescription { get { return "WizardGeneralPageDescription"; } }
		public override string WizardConditionsPageTitle { get { return "WizardConditionsPageTitle"; } }
		public override string WizardConditionsPageDescription { get { return "WizardConditionsPageDescription"; } }
		public override string WizardExclusionsPageDescription { get { return "WizardExclusionsPageDescription"; } }
		public override string WizardExclusionsPageTitle { get { return "WizardExclusionsPageTitle"; } }
		public override string WizardDateRangePageTitle { get { return "WizardDateRangePageTitle"; } }
		public override string WizardDateRangePageDescription { get { return "WizardDateRangePageDescription"; } }
		public override string FinishPolicyWizardDescription { get { return "FinishPolicyWizardDescription"; } }
		public override string FinishPolicyWizardInstructions { get { return "FinishPolicyWizardInstructions"; } }
		public override string ProcessNextPolicyOfThisType { get { return "ProcessNextPolicyOfThisType"; } }
		public override string DontProcessAnyMorePoliciesOfThisType { get { return "DontProcessAnyMorePoliciesOfThisType"; } }
		public override string WizardNextPolicyPageDescription { get { return "WizardNextPolicyPageDescription"; } }
		public override string WizardNextPolicyPageTitle { get { return "WizardNextPolicyPageTitle"; } }
		public override string FinishEditPolicyWizardDescription { get { return "FinishEditPolicyWizardDescription"; } }
		public override string FinishEditPolicyWizardInstructions { get { return "FinishEditPolicyWizardInstructions"; } }
		public override string EditPolicyTitle { get { return "EditPolicyTitle"; } }
		public override string TestWizardTitle { get { return "TestWizardTitle"; } }
		public override string DisabledOperationWarning { get { return "DisabledOperationWarning"; } }
		public override string EnabledOperationInfo { get { return "EnabledOperationInfo"; } }
		public override string SingularDisplayName { get { return "SingularDisplayName"; } }
		public override string EmptyPolicyListPrompt { get { return "EmptyPolicyListPrompt"; } }
	}

	/// <summary>
	/// Keeps TestProductAdaptor's behaviour and overrides only the product names, the primary
	/// connector and the connector resources.
	/// </summary>
	public class PipelineProductAdaptor : Melmeto.Tests.PolicyEngine.TestProductAdaptor
	{
		public override string ProductName { get { return "Pipeline Tests"; } }
		public override string FullProductName { get { return "Melmeto Pipeline Tests"; } }
		/// <summary>
		/// Ties the primary connector to the id written into the declaration XML.
		/// </summary>
		public override Guid PrimaryConnector { get { return PipelineDeclaration.ConnectorId; } }
		/// <summary>
		/// connectorId is not checked: any id gets a new PipelineConnectorResources.
		/// </summary>
		public override ConnectorResources GetConnectorResources( Guid connectorId ) { return new PipelineConnectorResources(); }
	}
}
