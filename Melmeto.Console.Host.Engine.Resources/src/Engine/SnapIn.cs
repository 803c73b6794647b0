// Own engine code: the console's snap-in (the tree, its actions, policy creation and
// save), written from the callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraNavBar;
using Melmeto.Console.Elements;
using Melmeto.ManagementConsole;
using Melmeto.ManagementConsole.Advanced;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.UI;
using Action = Melmeto.Console.Elements.Action;
using ActionGroup = Melmeto.Console.Elements.ActionGroup;
using ActionSeparator = Melmeto.Console.Elements.ActionSeparator;

namespace Melmeto.Console
{
    /// <summary>
    /// The console's snap-in: it builds the node tree of the configuration, fills the action pane,
    /// creates policies and saves through the configuration manager.
    /// </summary>
    public class MMCSnapIn : SnapIn, IPPEUIController
    {
        private RootNode m_Root;

        /// <summary>
        /// The configuration manager the snap-in reads from and saves through; set by the host.
        /// </summary>
        public static IPPEConfigurationManager ConfigurationManager { get; set; }

        /// <summary>
        /// The product adaptor the declaration names; set by the host.
        /// </summary>
        public static ProductAdaptor ProductAdaptor { get; set; }

        /// <summary>The console host's connection to the configuration service (null without a console host).</summary>
        public Melmeto.PolicyProcessingEngine.ConfigurationClient.MelmetoInstallation MelmetoInstallation
        {
            get
            {
                Melmeto.Console.Host.Engine.ConsoleHost host = ConfigurationManager as Melmeto.Console.Host.Engine.ConsoleHost;
                return host != null ? host.Installation : null;
            }
        }

        /// <summary>
        /// Raised when <see cref="TurnTo"/> asks the host to show a node.
        /// </summary>
        public event EventHandler<ScopeNodeEventArgs> TurnedTo;

        public MMCSnapIn()
        {
        }

        public RootNode Root
        {
            get { return m_Root; }
        }

        protected override void OnInitialize(Melmeto.Console.Host.Interfaces.IConsoleStartupInfo startupInfo)
        {
            base.OnInitialize(startupInfo);
            BuildTree();
        }

        /// <summary>
        /// Builds the node tree from the configuration: connectors, their capabilities and policies,
        /// and the features.
        /// </summary>
        public void BuildTree()
        {
            MelmetoConfiguration configuration = ConfigurationManager == null ? null : ConfigurationManager.MelmetoConfiguration;
            if (configuration == null)
                return;
            string name = ProductAdaptor != null ? ProductAdaptor.RootNodeDisplayName : "Melmeto";
            Icon icon = ProductAdaptor != null ? ProductAdaptor.RootNodeIcon : null;
            m_ActionClients = null;
            m_Root = new RootNode(configuration, name, icon);
            m_Root.BuildChildren(this);
            RootNode = m_Root.ScopeNode;
        }

        public override void ShowAboutDialog()
        {
            string product = ProductAdaptor != null ? ProductAdaptor.FullProductName : "Melmeto Console";
            ShowMessageBox(product, "About", MessageBoxIcon.Information, MessageBoxButtons.OK);
        }

        public override Icon Icon
        {
            get { return ProductAdaptor != null ? ProductAdaptor.RootNodeIcon : null; }
        }

        /// <summary>
        /// The actions of the selected node, in the order the action pane shows them.
        /// </summary>
        public ConsoleActionList GetActions(ScopeNode node)
        {
            ConsoleScopeNode consoleNode = node as ConsoleScopeNode;
            ConsoleActionList actions = consoleNode == null ? new ConsoleActionList() : consoleNode.Node.GetActions();
            AddContextInsensitiveActions(actions);
            foreach (Action action in actions)
                action.SnapIn = this;
            return actions;
        }

        private List<IConsoleActionClient> m_ActionClients;

        /// <summary>
        /// The objects that offer actions whatever the console shows: the product adaptor, each
        /// connector's settings and implementation, each capability's settings and each feature's
        /// configuration and implementation.
        /// </summary>
        public IList<IConsoleActionClient> ActionClients
        {
            get
            {
                if (m_ActionClients == null)
                {
                    m_ActionClients = new List<IConsoleActionClient>();
                    List<object> candidates = new List<object> { ProductAdaptor };
                    MelmetoConfiguration configuration = ConfigurationManager == null ? null : ConfigurationManager.MelmetoConfiguration;
                    if (configuration != null)
                    {
                        foreach (Connector connector in configuration.Connectors)
                        {
                            candidates.Add(connector.Settings);
                            if (connector.Declaration != null && !string.IsNullOrEmpty(connector.Declaration.ImplementationClass))
                                candidates.Add(connector.Declaration.CreateImplementation(connector));
                            foreach (Capability capability in connector.Capabilities)
                                candidates.Add(capability.Settings);
                            foreach (Melmeto.PolicyProcessingEngine.Feature.Feature feature in connector.Features)
                                candidates.Add(CreateImplementation(feature));
                        }
                        foreach (Melmeto.PolicyProcessingEngine.Feature.Feature feature in configuration.Features)
                        {
                            candidates.Add(feature.Configuration);
                            candidates.Add(CreateImplementation(feature));
                        }
                    }
                    foreach (object candidate in candidates)
                    {
                        IConsoleActionClient client = candidate as IConsoleActionClient;
                        if (client != null && !m_ActionClients.Contains(client))
                            m_ActionClients.Add(client);
                    }
                }
                return m_ActionClients;
            }
        }

        /// <summary>
        /// The feature's implementation, bound to it (it offers the feature's actions, e.g. Test Policy's run).
        /// </summary>
        private static object CreateImplementation(Melmeto.PolicyProcessingEngine.Feature.Feature feature)
        {
            if (feature.Declaration == null || string.IsNullOrEmpty(feature.Declaration.ImplementationClass))
                return null;
            Melmeto.PolicyProcessingEngine.Feature.IPPEFeatureImplementation implementation = feature.Provider.CreateFeatureImplementation(feature.Parent);
            implementation.Feature = feature;
            return implementation;
        }

        /// <summary>
        /// Adds the actions every view offers.
        /// </summary>
        public void AddContextInsensitiveActions(ConsoleActionList actions)
        {
            foreach (IConsoleActionClient client in ActionClients)
                client.AddContextInsensitiveActions(actions);
        }

        /// <summary>
        /// Fills the action pane with the actions of the selected node, one group per action group.
        /// </summary>
        public override void FillActionList(NavBarControl itpActions)
        {
            FillActionList(itpActions, SelectedNode, null);
        }

        /// <summary>
        /// Fills the action pane with the node's actions and those of the view's panels.
        /// </summary>
        public void FillActionList(NavBarControl itpActions, ScopeNode node, ConsoleActionList viewActions)
        {
            itpActions.Groups.Clear();
            ConsoleActionList actions = viewActions ?? GetActions(node);
            NavBarGroup group = new NavBarGroup(node != null ? node.DisplayName : "Actions");
            itpActions.Groups.Add(group);
            Dictionary<Guid, NavBarGroup> groups = new Dictionary<Guid, NavBarGroup>();
            foreach (Action action in actions)
            {
                ActionGroup actionGroup = action as ActionGroup;
                if (actionGroup != null && !groups.ContainsKey(actionGroup.GroupId))
                {
                    NavBarGroup titled = new NavBarGroup(actionGroup.Name) { SmallImage = actionGroup.Icon == null ? null : actionGroup.Icon.ToBitmap() };
                    groups.Add(actionGroup.GroupId, titled);
                    itpActions.Groups.Add(titled);
                }
            }
            foreach (Action action in actions)
            {
                action.SnapIn = this;
                if (action is ActionGroup || action is ActionSeparator || !action.Visible)
                    continue;
                NavBarGroup target;
                AddItem(groups.TryGetValue(action.GroupId, out target) ? target : group, action);
            }
        }

        private void AddItem(NavBarGroup group, Action action)
        {
            action.SnapIn = this;
            NavBarItem item = new NavBarItem(action.Name)
            {
                Hint = action.Description,
                Enabled = action.Enabled,
                Tag = action,
                SmallImage = action.Icon == null ? null : action.Icon.ToBitmap(),
            };
            item.LinkClicked += delegate { RunAction(action); };
            group.ItemLinks.Add(item);
        }

        /// <summary>
        /// Runs an action; a failure is shown to the user.
        /// </summary>
        public void RunAction(Action action)
        {
            try
            {
                action.Fire();
            }
            catch (Exception e)
            {
                ShowMessageBox(e.Message, action.Name, MessageBoxIcon.Error, MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// The node the host shows; set by the host.
        /// </summary>
        public ScopeNode SelectedNode { get; set; }

        private readonly List<FormView> m_CurrentViews = new List<FormView>();

        /// <summary>
        /// The views the host shows now; kept by the host.
        /// </summary>
        public IList<FormView> CurrentViews
        {
            get { return m_CurrentViews; }
        }

        private readonly List<FormView> m_Views = new List<FormView>();

        /// <summary>
        /// Every view the host has made, shown or not (it keeps them for the nodes shown again); kept by the host.
        /// </summary>
        public IList<FormView> Views
        {
            get { return m_Views; }
        }

        /// <summary>
        /// Finds the node of a configuration object.
        /// </summary>
        public ConsoleScopeNode FindNode(PPEObject owner)
        {
            return m_Root == null ? null : FindNode(m_Root.ScopeNode, owner);
        }

        private static ConsoleScopeNode FindNode(ConsoleScopeNode node, PPEObject owner)
        {
            if (ReferenceEquals(node.Node.OwnerObject, owner))
                return node;
            foreach (ScopeNode child in node.Children)
            {
                ConsoleScopeNode found = child is ConsoleScopeNode ? FindNode((ConsoleScopeNode)child, owner) : null;
                if (found != null)
                    return found;
            }
            return null;
        }

        protected override bool OnSave(SyncStatus status)
        {
            if (ConfigurationManager == null)
                return false;
            ConfigurationManager.SaveConfiguration(false);
            return true;
        }

        /// <summary>
        /// Saves the configuration now, through the configuration manager.
        /// </summary>
        public bool SaveNow()
        {
            IsModified = true;
            return Save();
        }

        #region IPPEUIController Members

        public IPolicyWizard CreateStandardPolicyWizard(Policy newPolicy, string title, Icon policyIcon)
        {
            return new Melmeto.Console.Wizards.StandardPolicyWizard(newPolicy, title, policyIcon);
        }

        /// <summary>
        /// Adds the node of a policy just created under its capability.
        /// </summary>
        public void InitializePolicyUI(Policy newPolicy)
        {
            ConsoleScopeNode capabilityNode = FindNode(newPolicy.Capability);
            if (capabilityNode != null && FindNode(newPolicy) == null)
            {
                NodeBase node = NodeFactory.Create(newPolicy);
                capabilityNode.Children.Insert(0, node.ScopeNode);
                node.BuildChildren(this);
            }
            PolicyActions.RefreshViews(this, newPolicy.Capability);
            IsModified = true;
        }

        public DialogResult ShowDialog(Form form)
        {
            return Console.ShowDialog(form);
        }

        public DialogResult ShowMessageBox(string message, string caption, MessageBoxIcon icon, MessageBoxButtons buttons)
        {
            return Console.ShowDialog(new MessageBoxParameters { Text = message, Caption = caption, Icon = icon, Buttons = buttons });
        }

        /// <summary>
        /// Shows the node of an object, and the tab of tabOwner when given.
        /// </summary>
        public void TurnTo(PPEObject owner, PPEObject tabOwner)
        {
            ConsoleScopeNode node = FindNode(owner);
            if (node == null)
                return;
            SelectedNode = node;
            EventHandler<ScopeNodeEventArgs> handler = TurnedTo;
            if (handler != null)
                handler(this, new ScopeNodeEventArgs(node));
        }

        #endregion
    }

    /// <summary>
    /// Finds the console view a panel is shown in.
    /// </summary>
    public static class PagePanelHelper
    {
        /// <summary>
        /// Shows a message for a panel: through the console of the view it is shown in, or as a
        /// plain message box when it is shown outside a view (a form or a wizard).
        /// </summary>
        public static DialogResult ShowMessage<T>(PagePanel<T> panel, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Melmeto.ManagementConsole.View view = panel == null ? null : GetContainingView(panel);
            if (view != null && view.SnapIn != null && view.SnapIn.Console != null)
                return view.SnapIn.Console.ShowDialog(new MessageBoxParameters { Text = message, Caption = caption, Icon = icon, Buttons = buttons });
            IWin32Window owner = panel == null ? null : panel.FindForm();
            return MessageBox.Show(owner, message, caption, buttons, icon);
        }

        public static Melmeto.ManagementConsole.View GetContainingView<T>(Control panel)
        {
            return GetContainingView(panel);
        }

        public static Melmeto.ManagementConsole.View GetContainingView(this Control panel)
        {
            for (Control control = panel; control != null; control = control.Parent)
            {
                ViewControl viewControl = control as ViewControl;
                if (viewControl != null)
                    return viewControl.View;
            }
            return null;
        }
    }
}
