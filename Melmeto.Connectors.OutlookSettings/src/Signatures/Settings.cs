using System;
using System.Windows.Forms;
using Melmeto.Data.Converters;
using Melmeto.Diagnostics;
using Melmeto.IO;
using Melmeto.Licensing;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.OutlookSettings.Resources;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Action = Melmeto.Console.Elements.Action;

namespace Melmeto.Connectors.OutlookSettings.Signatures
{
    /// <summary>
    /// A class defining the Signature Capability, holding settings common to all policies,
    /// along with the UI elements required to display the configuration panels and the policy wizards
    /// and editors.
    /// </summary>
    [Serializable]
    public class Settings : CapabilitySettings, IConsoleActionClient
    {
        /// <summary>
        /// Define capability settings properties
        /// </summary>
        protected override void DefineProperties()
        {
            // No properties are added here, so the capability uses only the base set.
            base.DefineProperties();
        }

        /// <summary>
        /// Each settings object owns one Resource instance, but the icons it returns are static and
        /// shared.
        /// </summary>
        private Resource _resources = new Resource();
        /// <summary>
        /// Gets the resources object used to store static resources 
        /// for the signature capability.
        /// </summary>
        /// <value>The resources object.</value>
        public override CapabilityResources Resources
        {
            get { return _resources; }
        }

        /// <summary>
        /// Gets the object used as a UI edit panel for modifying 
        /// the settings common to all signature policies.
        /// </summary>
        /// <value>The edit panel.</value>
        public override Control EditPanel
        {
            // A new panel is built on every read, so each caller gets its own control.
            get { return new EditPanel(); }
        }

        /// <summary>
        /// This presets a desktop-mail policy by setting only its deployment mode, reading the
        /// configuration as Configuration1.
        /// </summary>
        private void InitOutlookPolicy(Policy policy)
        {
            ((policy.Configuration) as Configuration1).Options.DeploymentMode = DeploymentMode.Outlook;
        }

        /// <summary>
        /// This presets a web-mail policy. It sets the default signature mode as well as the
        /// deployment mode, whereas the Outlook variant sets only the deployment mode.
        /// </summary>
        private void InitOWAPolicy(Policy policy)
        {
            ((policy.Configuration) as Configuration1).Options.DeploymentMode = DeploymentMode.OWA;
            ((policy.Configuration) as Configuration1).Options.DefaultSignatureMode = DefaultSignatureMode.OWA;
        }

        // Creates a new signature policy and shows the new policy wizard
        private void OnNewOutlookSignaturePolicy(object sender, EventArgs args)
        {
            // The sender is cast without a check, so this handler relies on being attached only to
            // an Action, as AddContextInsensitiveActions does.
            Action action = (Action)sender;

            // The new policy is passed to InitOutlookPolicy. The title and icon here are the
            // Outlook ones, separate from those used for OWA policies.
            PolicyCreator.CreatePolicy(action.SnapIn, Capability, "New Outlook Signature Policy", Icons.MailOutlook, policy =>
            {
                InitOutlookPolicy(policy);
            });
        }

        // Creates a new signature policy and shows the new policy wizard
        private void OnNewOWASignaturePolicy(object sender, EventArgs args)
        {
            Action action = (Action)sender;

            // This uses the same creation path as the Outlook handler, with the OWA title, icon
            // and preset.
            PolicyCreator.CreatePolicy(action.SnapIn, Capability, "New Outlook Web Access Signature Policy", Icons.MailOWA, policy =>
            {
                InitOWAPolicy(policy);
            });
        }

        /// <summary>
        /// Gets the action visibility mode.
        /// </summary>
        /// <value>The visibility mode.</value>
        public override ActionVisibility CapabilityActionVisibility
        {
            // Capability actions appear in the tree's context menu.
            get { return ActionVisibility.ManagePolicies; }
        }

        /// <summary>
        /// Adds the context sensitive actions - actions to the set of actions provided by the given specific view owner.
        /// </summary>
        /// <param name="actionList">The action list.</param>
        /// <param name="viewOwner">The view owner specifying the context for the actions.</param>
        public void AddActions(ConsoleActionList actionList, PPEObject viewOwner)
        {
        }

        /// <summary>
        /// Adds the context insensitive actions.
        /// </summary>
        /// <param name="actionList">The action list.</param>
        public void AddContextInsensitiveActions(ConsoleActionList actionList)
        {
            Action action = new Action(
                "Create an Outlook signature...", 
                "Create a new Microsoft Outlook signature policy.", 
                global::Melmeto.Connectors.OutlookSettings.Resources.Icons.MailOutlook, 
                ConsoleActionType.Command,
                OnNewOutlookSignaturePolicy);

            // Both commands take the connector's group id, so they are grouped together under this
            // connector.
            action.GroupId = OutlookSettings.Implementation.ConnectorGuid;

            Action action2 = new Action(
                "Create an OWA signature...",
                "Create a new Outlook Web Access signature",
                global::Melmeto.Connectors.OutlookSettings.Resources.Icons.MailOWA,
                ConsoleActionType.Command, 
                OnNewOWASignaturePolicy);

            action2.GroupId = OutlookSettings.Implementation.ConnectorGuid;

            // Inserting at 0 and then at 1 puts both create commands ahead of any actions already
            // in the list, with the Outlook command first. Swapping these two calls reverses that
            // order.
            actionList.Insert(0, action);
            actionList.Insert(1, action2);
        }
    }

    /// <summary>
    /// The setup class for the signature capability.
    /// </summary>
    public class Setup : CapabilitySetup
    {
        /// <summary>
        /// Initializes the capability setup object, using the license, connector and capability declarations.
        /// </summary>
        /// <param name="declaration">The license declaration.</param>
        /// <param name="connectorDeclaration">The Connector declaration.</param>
        /// <param name="capabilityDeclaration">The Capability declaration.</param>
        public override void Initialize(MelmetoDeclaration declaration, ConnectorDeclaration connectorDeclaration, CapabilityDeclaration capabilityDeclaration)
        {
        }
    }
}
