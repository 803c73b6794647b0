// Own engine code: the console tree's nodes, views and property sheets, written from the callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Melmeto.Common.Imaging.Icons;
using Melmeto.ManagementConsole;
using Melmeto.PolicyProcessingEngine;
using Feature = Melmeto.PolicyProcessingEngine.Feature.Feature;

namespace Melmeto.Console.Elements
{
    /// <summary>
    /// Names the PPE object type a node class shows; the console picks the node class by it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class PPEObjectTypeAttribute : Attribute
    {
        public PPEObjectTypeAttribute(Type objectType)
        {
            ObjectType = objectType;
        }

        /// <summary>
        /// FindNodeType compares this with exact equality while it walks an object's type and its
        /// base types. A node class therefore matches an object only through a class in that chain,
        /// never through an interface.
        /// </summary>
        public Type ObjectType { get; private set; }
    }

    /// <summary>
    /// A tree node that shows a configuration object.
    /// </summary>
    public interface IMelmetoConsoleNode
    {
        PPEObject NodeOwner { get; }
    }

    /// <summary>
    /// The scope node the console tree shows for a <see cref="NodeBase"/>.
    /// </summary>
    public class ConsoleScopeNode : ScopeNode, IMelmetoConsoleNode
    {
        private readonly NodeBase m_Node;

        public ConsoleScopeNode(NodeBase node, bool canExpand)
            : base(!canExpand)
        {
            m_Node = node;
        }

        public NodeBase Node
        {
            get { return m_Node; }
        }

        public PPEObject NodeOwner
        {
            // Null for a node whose object is not a PPEObject.
            get { return m_Node.OwnerObject as PPEObject; }
        }

        public override Icon Icon
        {
            get
            {
                // A node without an icon gives null; otherwise the holder is turned into an Icon
                // by its explicit conversion.
                IconHolder holder = m_Node.Icon;
                return holder == null ? null : (Icon)holder;
            }
        }

        public override string Tooltip
        {
            get { return m_Node.DisplayName; }
        }

        public override string NodeName
        {
            get { return m_Node.DisplayName; }
        }

        /// <summary>
        /// Tooltip, NodeName and DisplayName all read the node's own DisplayName. Setting the tree
        /// name writes through to the node, which for a policy node renames the policy itself.
        /// </summary>
        public override string DisplayName
        {
            get { return m_Node.DisplayName; }
            set { m_Node.DisplayName = value; }
        }
    }

    /// <summary>
    /// A node of the console tree for one object of the configuration.
    /// </summary>
    public abstract class NodeBase : IDisposable
    {
        /// <summary>
        /// Created lazily by the ScopeNode getter. UpdateNodeName does nothing until then.
        /// </summary>
        private ConsoleScopeNode m_ScopeNode;
        /// <summary>
        /// Kept until the scope node is made, because only ConsoleScopeNode's constructor uses it.
        /// </summary>
        private readonly bool m_CanExpand;

        protected NodeBase(bool canExpand)
        {
            m_CanExpand = canExpand;
        }

        public abstract object OwnerObject { get; }

        /// <summary>
        /// The usual dispose pattern. The base Dispose(bool) does nothing, so subclasses override
        /// it to release their own resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public abstract IconHolder Icon { get; }

        public abstract string DisplayName { get; set; }

        /// <summary>
        /// Set by BuildChildren on every node it reaches down the tree. It stays null on a node
        /// that was never built, and GetActions and ShowSheet check for that.
        /// </summary>
        public MMCSnapIn SnapIn { get; internal set; }

        /// <summary>
        /// Shows the node's current DisplayName in the tree.
        /// </summary>
        protected void UpdateNodeName()
        {
            // The assignment goes through ConsoleScopeNode.DisplayName, whose setter writes the
            // value back to this node's DisplayName.
            if (m_ScopeNode != null)
                m_ScopeNode.DisplayName = DisplayName;
        }

        /// <summary>
        /// The tree node; created on first use with one child per child object.
        /// </summary>
        public ConsoleScopeNode ScopeNode
        {
            get
            {
                if (m_ScopeNode == null)
                {
                    m_ScopeNode = new ConsoleScopeNode(this, m_CanExpand);
                    // The view description takes the DisplayName of the moment the scope node is
                    // made. A node without its own view type gets DefaultView. ControlType is
                    // ViewControl because View<T>.ViewControl casts the view's control to that
                    // type.
                    m_ScopeNode.ViewDescriptions.Add(new FormViewDescription
                    {
                        DisplayName = DisplayName,
                        ViewType = ViewTypeInternal ?? typeof(DefaultView),
                        ControlType = typeof(ViewControl),
                    });
                }
                return m_ScopeNode;
            }
        }

        /// <summary>
        /// Builds the child nodes of this node.
        /// </summary>
        public void BuildChildren(MMCSnapIn snapIn)
        {
            // Builds the tree depth first: each child object becomes a node, is added under this
            // scope node, and then builds its own children with the same snap-in.
            SnapIn = snapIn;
            foreach (object child in ChildObjects)
            {
                // Objects that have no node class and are not a connector, capability, policy or
                // feature give null and are left out of the tree.
                NodeBase childNode = NodeFactory.Create(child);
                if (childNode == null)
                    continue;
                ScopeNode.Children.Add(childNode.ScopeNode);
                childNode.BuildChildren(snapIn);
            }
        }

        /// <summary>
        /// Null means the node shows DefaultView.
        /// </summary>
        internal abstract Type ViewTypeInternal { get; }

        /// <summary>
        /// Null means the node has no Properties action and ShowSheet returns DialogResult.None.
        /// </summary>
        internal abstract Type SheetTypeInternal { get; }

        /// <summary>
        /// The objects shown as children of this node.
        /// </summary>
        public virtual IEnumerable<object> ChildObjects
        {
            get { return Enumerable.Empty<object>(); }
        }

        /// <summary>
        /// The panels the node's view shows, each with its owner set.
        /// </summary>
        public virtual IList<Control> CreatePanels()
        {
            // PanelFactory also sets each panel's owner, but only on panels that do not have one
            // yet.
            return PanelFactory.GetPanels(OwnerObject);
        }

        /// <summary>
        /// The actions of the node: those of the objects that add actions (a connector's implementation
        /// only on its own policies' nodes), then the node's own.
        /// </summary>
        public virtual ConsoleActionList GetActions()
        {
            ConsoleActionList actions = new ConsoleActionList();
            PPEObject owner = OwnerObject as PPEObject;
            if (SnapIn != null)
            {
                foreach (IConsoleActionClient client in SnapIn.ActionClients)
                    if (!(client is ConnectorImplementation) || owner is Policy && ((Policy)owner).Capability.Connector == ((ConnectorImplementation)client).Connector)
                        client.AddActions(actions, owner);
            }
            Capability capability = OwnerObject as Capability;
            // ShowsPolicyActions returns false for a null capability, so only capability nodes
            // whose settings allow it get the New action.
            if (ShowsPolicyActions(capability, CapabilitySettings.ActionVisibility.NewPolicy))
            {
                CapabilityResources resources = capability.Settings.Resources;
                // The delegate captures the capability and reads SnapIn when it runs, not when the
                // action is built.
                actions.Add(new Action(resources.AddPolicyMenuCaption, resources.AddPolicyMenuTooltip, resources.AddPolicyIcon, ConsoleActionType.Create,
                    delegate { capability.Settings.CreatePolicy(SnapIn); }));
            }
            Policy policy = OwnerObject as Policy;
            // Edit, Clone and Delete appear only on a policy node whose capability allows policy
            // management. Clone and Delete hand the shared methods a one-element array.
            if (policy != null && ShowsPolicyActions(policy.Capability, CapabilitySettings.ActionVisibility.ManagePolicies))
            {
                CapabilityResources resources = policy.Capability.Settings.Resources;
                actions.Add(new Action(EditPolicyCaption(resources), "Changes the policy's name, conditions, exclusions, date range and next policy.", resources.EditPolicyIcon,
                    ConsoleActionType.EditAction, delegate { PolicyActions.EditPolicy(SnapIn, policy); }));
                actions.Add(new Action(resources.ClonePolicyMenuCaption, resources.ClonePolicyMenuTooltip, resources.ClonePolicyIcon, ConsoleActionType.Create,
                    delegate { PolicyActions.ClonePolicies(SnapIn, new[] { policy }); }));
                actions.Add(new Action(resources.DeletePolicyMenuCaption, resources.DeletePolicyMenuTooltop, resources.DeletePolicyIcon, ConsoleActionType.EditAction,
                    delegate { PolicyActions.DeletePolicies(SnapIn, new[] { policy }, resources.DeletePolicyMenuCaption); }));
            }
            // A node with no sheet type offers no Properties action.
            if (SheetTypeInternal != null)
                actions.Add(new Action("Properties", "Shows the properties of " + DisplayName, (Icon)null, ConsoleActionType.EditAction, delegate { ShowSheet(); }));
            return actions;
        }

        /// <summary>
        /// Whether the capability's settings let the console offer its policy actions of that kind.
        /// </summary>
        internal static bool ShowsPolicyActions(Capability capability, CapabilitySettings.ActionVisibility visibility)
        {
            // The visibility is a set of flags; a non-zero AND means at least one requested flag
            // is set. For example, settings that allow NewPolicy but not ManagePolicies give a
            // capability node its New action but give its policies no Edit, Clone or Delete.
            return capability != null && capability.Settings != null && capability.Settings.Resources != null
                && (capability.Settings.CapabilityActionVisibility & visibility) != 0;
        }

        /// <summary>
        /// The edit wizard's title as the action's caption; a capability that gives no edit wording gets a plain one.
        /// </summary>
        private static string EditPolicyCaption(CapabilityResources resources)
        {
            try
            {
                // EditPolicyTitle may throw NotSupportedException, which falls back to the plain
                // caption. Any other exception reaches the caller.
                return resources.EditPolicyTitle + "...";
            }
            catch (NotSupportedException)
            {
                return "Edit Policy...";
            }
        }

        /// <summary>
        /// Shows the node's property sheet, if it has one.
        /// </summary>
        public DialogResult ShowSheet()
        {
            if (SheetTypeInternal == null)
                return DialogResult.None;
            // The sheet is disposed when the using block ends, after the dialog has closed and its
            // failure has been read.
            using (Form sheet = (Form)Activator.CreateInstance(SheetTypeInternal))
            {
                // Form already has an Owner property, and Sheet<T> hides it with its own. The
                // search first looks only at members declared on the sheet class itself. For a
                // subclass such as FeatureSheet that finds nothing, so the fallback takes the
                // first public Owner whose type is not Form. First throws when there is none.
                PropertyInfo ownerProperty = SheetTypeInternal.GetProperty("Owner", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    ?? SheetTypeInternal.GetProperties().First(p => p.Name == "Owner" && p.PropertyType != typeof(Form));
                // SetValue throws when OwnerObject does not fit the sheet's Owner type.
                ownerProperty.SetValue(sheet, OwnerObject, null);
                // The dialog goes through the snap-in when there is one; otherwise it is a plain
                // modal dialog.
                DialogResult result = SnapIn != null ? SnapIn.ShowDialog(sheet) : sheet.ShowDialog();
                // LoadFailure is looked up by name, so a sheet class without it simply reports no
                // failure. Sheet<T> sets it when its Initialize throws.
                PropertyInfo failureProperty = SheetTypeInternal.GetProperty("LoadFailure");
                Exception failure = failureProperty == null ? null : (Exception)failureProperty.GetValue(sheet, null);
                if (failure != null)
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
                // The console's configuration is marked modified only on OK, and only when there
                // is a snap-in.
                if (result == DialogResult.OK && SnapIn != null)
                    SnapIn.IsModified = true;
                return result;
            }
        }
    }

    /// <summary>
    /// A node for an object of type T.
    /// </summary>
    public abstract class Node<T> : NodeBase
    {
        private readonly T m_Owner;
        /// <summary>
        /// A name set through DisplayName. While it is null, the getter falls back to the owner's
        /// string form.
        /// </summary>
        private string m_DisplayName;

        protected Node(T owner)
            : this(owner, true)
        {
        }

        protected Node(T owner, bool canExpand)
            : base(canExpand)
        {
            m_Owner = owner;
        }

        public T Owner
        {
            get { return m_Owner; }
        }

        public override object OwnerObject
        {
            get { return m_Owner; }
        }

        /// <summary>
        /// The child objects of the owner; null when it has none.
        /// </summary>
        protected virtual PPEObjectCollection<PPEObject> OwnerChildren
        {
            // Null means no children. ChildObjects turns it into an empty sequence.
            get { return null; }
        }

        public override IEnumerable<object> ChildObjects
        {
            get
            {
                PPEObjectCollection<PPEObject> children = OwnerChildren;
                return children == null ? Enumerable.Empty<object>() : children.Cast<object>();
            }
        }

        protected virtual Type ViewType
        {
            get { return null; }
        }

        protected virtual Type SheetType
        {
            get { return null; }
        }

        internal override Type ViewTypeInternal
        {
            get { return ViewType; }
        }

        internal override Type SheetTypeInternal
        {
            get { return SheetType; }
        }

        public override IconHolder Icon
        {
            get { return null; }
        }

        /// <summary>
        /// The property of the owner that holds the node's name; null when the name is not edited.
        /// </summary>
        protected virtual PPEProperty DisplayNameProperty
        {
            get { return null; }
        }

        public override string DisplayName
        {
            // Convert.ToString gives an empty string for a null owner.
            get { return m_DisplayName ?? Convert.ToString(m_Owner); }
            set { m_DisplayName = value; }
        }
    }

    /// <summary>
    /// The console's node for a connector, capability, policy or feature that names no node class
    /// of its own.
    /// </summary>
    public class PPEObjectNode : Node<PPEObject>
    {
        /// <summary>
        /// A policy node cannot expand; nodes for connectors, capabilities and features can.
        /// </summary>
        public PPEObjectNode(PPEObject owner)
            : base(owner, !(owner is Policy))
        {
        }

        public override IEnumerable<object> ChildObjects
        {
            get
            {
                Connector connector = Owner as Connector;
                if (connector != null)
                    return connector.Capabilities.Cast<object>().Concat(FeaturesOf(connector));
                Capability capability = Owner as Capability;
                // A capability's children are its policies.
                if (capability != null)
                    return capability.Policies.Cast<object>();
                Feature feature = Owner as Feature;
                if (feature != null && feature.Configuration != null && feature.Configuration.Children != null)
                    return feature.Configuration.Children.Cast<object>();
                return base.ChildObjects;
            }
        }

        private static IEnumerable<object> FeaturesOf(Connector connector)
        {
            // Features is looked up on Connector by reflection. When the property is absent or its
            // value is not enumerable, the connector shows no feature children. Items that are not
            // Feature are kept, and Feature items whose declaration is ConnectorHidden are
            // dropped.
            PropertyInfo features = typeof(Connector).GetProperty("Features");
            object value = features == null ? null : features.GetValue(connector, null);
            System.Collections.IEnumerable list = value as System.Collections.IEnumerable;
            return list == null ? Enumerable.Empty<object>() : list.Cast<object>().Where(f => !(f is Feature) || !((Feature)f).Declaration.ConnectorHidden);
        }

        public override IconHolder Icon
        {
            get
            {
                Icon icon = null;
                Connector connector = Owner as Connector;
                Capability capability = Owner as Capability;
                // The checks run in order: connector resources, then capability resources, then
                // the policy's own icon. A feature, or a connector or capability without
                // resources, gets no icon.
                if (connector != null && connector.Settings != null && connector.Settings.Resources != null)
                    icon = connector.Settings.Resources.Icon;
                else if (capability != null && capability.Settings != null && capability.Settings.Resources != null)
                    icon = capability.Settings.Resources.Icon;
                else if (Owner is Policy)
                    icon = ((Policy)Owner).Icon;
                return icon == null ? null : new IconHolder(icon);
            }
        }

        public override string DisplayName
        {
            get
            {
                Connector connector = Owner as Connector;
                Capability capability = Owner as Capability;
                Feature feature = Owner as Feature;
                // Connectors and capabilities show their resources' display name, falling back to
                // their declaration's name when they have no settings or resources.
                if (connector != null)
                    return connector.Settings != null && connector.Settings.Resources != null
                        ? connector.Settings.Resources.DisplayName
                        : connector.Declaration.Name;
                if (capability != null)
                    return capability.Settings != null && capability.Settings.Resources != null
                        ? capability.Settings.Resources.DisplayName
                        : capability.Declaration.Name;
                if (Owner is Policy)
                    return ((Policy)Owner).GeneralInfo.Name;
                if (feature != null && feature.Declaration != null)
                    return feature.Declaration.Name;
                // Anything else falls back to Node<T>.DisplayName: a name set earlier, or the
                // owner's string form.
                return base.DisplayName;
            }
            set
            {
                // A policy is renamed in its GeneralInfo, which the getter reads back. The other
                // objects store the name in the base field, but for connectors, capabilities and
                // declared features the getter reads their own names first.
                if (Owner is Policy)
                    ((Policy)Owner).GeneralInfo.Name = value;
                else
                    base.DisplayName = value;
            }
        }

        protected override Type SheetType
        {
            get
            {
                Feature feature = Owner as Feature;
                // Only features have a sheet, and only when they have a configuration.
                if (feature == null || feature.Configuration == null)
                    return null;
                // A configuration that names no sheet but [PropertyTab]s is shown on the feature sheet.
                if (feature.Configuration.SheetType == null && FeatureSheet.PropertyTabsOf(feature.Configuration.GetType()).Length > 0)
                    return typeof(FeatureSheet);
                // Otherwise the configuration's own sheet type is used, which may be null.
                return feature.Configuration.SheetType;
            }
        }
    }

    /// <summary>
    /// The root node: the whole configuration, with one child per connector and the features.
    /// </summary>
    public class RootNode : Node<MelmetoConfiguration>
    {
        private readonly string m_DisplayName;
        private readonly Icon m_Icon;

        public RootNode(MelmetoConfiguration owner, string displayName, Icon icon)
            : base(owner, true)
        {
            m_DisplayName = displayName;
            m_Icon = icon;
        }

        public override IEnumerable<object> ChildObjects
        {
            get
            {
                return Owner.Connectors.Cast<object>()
                    .Concat(Owner.Features.Cast<Feature>().Where(f => f.Declaration == null || !f.Declaration.ConsoleHidden).Cast<object>());
            }
        }

        public override IconHolder Icon
        {
            get { return m_Icon == null ? null : new IconHolder(m_Icon); }
        }

        public override string DisplayName
        {
            get { return m_DisplayName; }
            // Renames are ignored, so the root always shows the name it was built with.
            set { }
        }

        /// <summary>
        /// The root's view is the diagnostics view: the operations of the configuration service,
        /// when the console is connected to it.
        /// </summary>
        public override IList<Control> CreatePanels()
        {
            List<Control> panels = new List<Control>();
            // When there is no configuration manager, or it has no operation master, the root's
            // view has no panels.
            Melmeto.Diagnostics.OperationMaster master = MMCSnapIn.ConfigurationManager == null ? null : MMCSnapIn.ConfigurationManager.OperationMaster;
            // If this control implements no IMelmetoConsolePanel<>, PanelAdapter takes its tab
            // caption from Text.
            if (master != null)
                panels.Add(new Melmeto.Diagnostics.UI.OperationInspectorControl { Name = "Diagnostics", Text = "Diagnostics", Dock = DockStyle.Fill, Master = master });
            return panels;
        }
    }

    /// <summary>
    /// Finds the node class for an object: a class marked with [PPEObjectType] of the object's
    /// type (or a base type) in the loaded assemblies, or the console's own node.
    /// </summary>
    public static class NodeFactory
    {
        public static NodeBase Create(object owner)
        {
            if (owner == null)
                return null;
            Type nodeType = FindNodeType(owner.GetType());
            // The node class needs a constructor that accepts the owner; CreateInstance throws
            // otherwise.
            if (nodeType != null)
                return (NodeBase)Activator.CreateInstance(nodeType, owner);
            PPEObject ppeObject = owner as PPEObject;
            if (ppeObject is Connector || ppeObject is Capability || ppeObject is Policy || ppeObject is Feature)
                return new PPEObjectNode(ppeObject);
            return null;
        }

        internal static Type FindNodeType(Type objectType)
        {
            // The walk starts at the object's own type and moves to its base types, so the most
            // derived match wins. Each level scans every loaded assembly again, and the first
            // matching class found is returned.
            for (Type type = objectType; type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (assembly.IsDynamic)
                        continue;
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        // When some types fail to load, the ones that did load are still searched;
                        // the failed ones appear as null in e.Types.
                        types = e.Types.Where(t => t != null).ToArray();
                    }
                    foreach (Type candidate in types)
                    {
                        // Abstract classes and classes that are not NodeBase are skipped, even
                        // when they carry the attribute.
                        if (candidate.IsAbstract || !typeof(NodeBase).IsAssignableFrom(candidate))
                            continue;
                        foreach (PPEObjectTypeAttribute attribute in candidate.GetCustomAttributes(typeof(PPEObjectTypeAttribute), false))
                        {
                            if (attribute.ObjectType == type)
                                return candidate;
                        }
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// The panels the configuration objects offer.
    /// </summary>
    public static class PanelFactory
    {
        public static IList<Control> GetPanels(object owner)
        {
            List<Control> panels = new List<Control>();
            Policy policy = owner as Policy;
            Capability capability = owner as Capability;
            Connector connector = owner as Connector;
            Feature feature = owner as Feature;
            // Only the first matching branch adds panels. For example, a capability with an edit
            // panel and ManagePolicies allowed gets its edit panel, then a policy list.
            if (policy != null && policy.Configuration != null && policy.Configuration.ConfigurationPanels != null)
                panels.AddRange(policy.Configuration.ConfigurationPanels.Where(p => p != null));
            else if (capability != null && capability.Settings != null)
            {
                if (capability.Settings.EditPanel != null)
                    panels.Add(capability.Settings.EditPanel);
                if (NodeBase.ShowsPolicyActions(capability, CapabilitySettings.ActionVisibility.ManagePolicies))
                    panels.Add(new PolicyListPanel());
            }
            else if (connector != null && connector.Settings != null && connector.Settings.EditPanel != null)
                panels.Add(connector.Settings.EditPanel);
            else if (feature != null && feature.Configuration != null && feature.Configuration.ConfigurationPanels != null)
                panels.AddRange(feature.Configuration.ConfigurationPanels.Where(p => p != null));
            else if (feature != null && feature.Configuration != null)
            {
                // A feature without configuration panels is used through its screens: the input
                // panels, then the output panels its actions fill.
                foreach (IList<Control> screens in new[] { feature.Configuration.InputPanels, feature.Configuration.OutputPanels })
                    if (screens != null)
                        panels.AddRange(screens.Where(p => p != null));
            }
            // Every panel is offered the owner; SetOwner keeps a panel's existing owner.
            foreach (Control panel in panels)
                PanelAdapter.SetOwner(panel, owner);
            return panels;
        }
    }

    /// <summary>
    /// Calls a panel's console members whatever its owner type: a <see cref="PagePanel{T}"/> or
    /// any other <see cref="IMelmetoConsolePanel{T}"/>.
    /// </summary>
    public static class PanelAdapter
    {
        private static Type PanelInterface(Control panel)
        {
            // Takes the first closed IMelmetoConsolePanel<> the panel's type implements. A control
            // without one is not treated as a console panel.
            return panel.GetType().GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IMelmetoConsolePanel<>));
        }

        private static object Invoke(Control panel, string member, params object[] args)
        {
            Type panelInterface = PanelInterface(panel);
            if (panelInterface == null)
                return null;
            // The name is tried as a property first, then as a method. Arguments reach only the
            // method call, and a non-panel gives null.
            PropertyInfo property = panelInterface.GetProperty(member);
            if (property != null)
                return property.GetValue(panel, null);
            return panelInterface.GetMethod(member).Invoke(panel, args);
        }

        public static void SetOwner(Control panel, object owner)
        {
            Type panelInterface = PanelInterface(panel);
            if (panelInterface == null || owner == null)
                return;
            PropertyInfo ownerProperty = panelInterface.GetProperty("Owner");
            // The owner is set only when it fits the interface's Owner type and the panel has no
            // owner yet.
            if (ownerProperty.PropertyType.IsInstanceOfType(owner) && ownerProperty.GetValue(panel, null) == null)
                ownerProperty.SetValue(panel, owner, null);
        }

        public static string GetCaption(Control panel)
        {
            // When the panel is not a console panel or its TabCaption is null, the control's Text
            // is used.
            return Invoke(panel, "TabCaption") as string ?? panel.Text;
        }

        public static ConsoleActionList GetActions(Control panel)
        {
            return Invoke(panel, "Actions") as ConsoleActionList;
        }

        /// <summary>
        /// Runs the panel's start once (Initialize, LoadUI), then fills it (UIFromConfiguration).
        /// </summary>
        public static void Load(Control panel, UpdateHint hint)
        {
            PropertyInfo isInitialized = panel.GetType().GetProperty("IsInitialized");
            // A panel with public IsInitialized and EnsureLoaded members loads itself, so the
            // steps below apply only to other console panels.
            if (isInitialized != null && panel.GetType().GetMethod("EnsureLoaded") != null)
            {
                panel.GetType().GetMethod("EnsureLoaded").Invoke(panel, new object[] { hint });
                return;
            }
            if (PanelInterface(panel) == null)
                return;
            // A private marker in Tag records that Initialize and LoadUI have already run, so they
            // run once per panel. Storing it replaces whatever Tag held before.
            if (!(panel.Tag is LoadedMark))
            {
                panel.Tag = new LoadedMark();
                PanelLayout.StartAtOwnSize(panel, delegate
                {
                    Invoke(panel, "Initialize");
                    Invoke(panel, "LoadUI");
                });
            }
            // UIFromConfiguration runs on every Load, both the first one and later refreshes.
            Invoke(panel, "UIFromConfiguration", hint);
        }

        public static void Save(Control panel)
        {
            if (PanelInterface(panel) != null)
                Invoke(panel, "ConfigurationFromUI");
        }

        /// <summary>
        /// Private, so only this class can put a value in Tag that passes the loaded check.
        /// </summary>
        private sealed class LoadedMark
        {
        }
    }

    /// <summary>
    /// The control a view shows: the node's panels as tabs.
    /// </summary>
    public class ViewControl : UserControl
    {
        private readonly DevComponents.DotNetBar.TabControl m_Tabs;
        /// <summary>
        /// Panels kept in the order they were added; SaveAll and RefreshAll go through them in that
        /// order.
        /// </summary>
        private readonly List<Control> m_Panels = new List<Control>();

        public ViewControl()
        {
            m_Tabs = new DevComponents.DotNetBar.TabControl { Dock = DockStyle.Fill };
            Controls.Add(m_Tabs);
        }

        public Melmeto.ManagementConsole.View View { get; internal set; }

        public IList<Control> Panels
        {
            get { return m_Panels; }
        }

        public DevComponents.DotNetBar.TabControl Tabs
        {
            get { return m_Tabs; }
        }

        public void AddPanel(Control panel)
        {
            // The caption is read before the panel is loaded.
            DevComponents.DotNetBar.TabItem item = new DevComponents.DotNetBar.TabItem { Text = PanelAdapter.GetCaption(panel) };
            item.AttachedControl = panel;
            m_Tabs.Tabs.Add(item);
            m_Panels.Add(panel);
            // The panel is loaded after its tab has been added.
            PanelAdapter.Load(panel, UpdateHint.Load);
        }

        /// <summary>
        /// Takes every panel's values into the configuration.
        /// </summary>
        public void SaveAll()
        {
            foreach (Control panel in m_Panels)
                PanelAdapter.Save(panel);
        }

        public void RefreshAll(UpdateHint hint)
        {
            foreach (Control panel in m_Panels)
                PanelAdapter.Load(panel, hint);
        }
    }

    /// <summary>
    /// The view of a node for an object of type T: its panels as tabs.
    /// </summary>
    public class View<T> : FormView
    {
        public NodeBase Node
        {
            // Null while the view has no scope node. The cast relies on every scope node here
            // being a ConsoleScopeNode.
            get { return ScopeNode == null ? null : ((ConsoleScopeNode)ScopeNode).Node; }
        }

        public T Owner
        {
            // The cast throws when the node's object is not a T. DefaultView uses object, so it
            // accepts any owner.
            get { return Node == null ? default(T) : (T)Node.OwnerObject; }
        }

        public ViewControl ViewControl
        {
            // The control is of the ControlType that NodeBase.ScopeNode put into the view
            // description, which is ViewControl.
            get { return (ViewControl)Control; }
        }

        public MMCSnapIn MMCSnapIn
        {
            get { return SnapIn as MMCSnapIn; }
        }

        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);
            ViewControl.View = this;
            if (Node != null)
            {
                // The panels are created anew each time the view initializes.
                foreach (Control panel in Node.CreatePanels())
                    ViewControl.AddPanel(panel);
                Feature feature = Node.OwnerObject as Feature;
                if (feature != null && feature.Configuration != null && feature.Configuration.Output != null)
                {
                    // The feature is captured by the handlers. New output reloads every panel with
                    // the Refresh hint and turns to the output tab; a reset only reloads.
                    feature.Configuration.Output.OutputAvailable += delegate { ShowOutput(feature.Configuration.OutputPanels); };
                    feature.Configuration.Output.OutputReset += delegate { ViewControl.RefreshAll(UpdateHint.Refresh); };
                }
            }
        }

        /// <summary>
        /// Fills the panels again from the feature's new output and turns to the first output panel.
        /// </summary>
        private void ShowOutput(IList<Control> outputPanels)
        {
            ViewControl.RefreshAll(UpdateHint.Refresh);
            // The type of the first non-null output panel. The tab search matches on exact type,
            // so when several tabs share that type the first one is chosen, and when none matches
            // the shown tab stays.
            Type first = outputPanels == null ? null : outputPanels.Where(p => p != null).Select(p => p.GetType()).FirstOrDefault();
            DevComponents.DotNetBar.TabItem tab = ViewControl.Tabs.Tabs.FirstOrDefault(t => t.AttachedControl != null && t.AttachedControl.GetType() == first);
            if (tab != null)
                ViewControl.Tabs.SelectedTab = tab;
        }

        /// <summary>
        /// The actions of the view: the node's and those of the panel on the shown tab (each panel
        /// offers its own, e.g. a Release on its own grid's selection).
        /// </summary>
        public virtual ConsoleActionList Actions
        {
            get
            {
                // Each read builds a new list: the node's actions first, then those of the shown
                // tab's panel. With no tab selected, the first panel's actions are used.
                ConsoleActionList actions = Node == null ? new ConsoleActionList() : Node.GetActions();
                DevComponents.DotNetBar.TabItem tab = ViewControl.Tabs.SelectedTab;
                Control panel = tab != null ? tab.AttachedControl : ViewControl.Panels.FirstOrDefault();
                ConsoleActionList panelActions = panel == null ? null : PanelAdapter.GetActions(panel);
                if (panelActions != null)
                    actions.AddRange(panelActions);
                return actions;
            }
        }
    }

    /// <summary>
    /// The view of nodes that name no view class.
    /// </summary>
    public class DefaultView : View<object>
    {
    }

    /// <summary>
    /// The property sheet of an object of type T: its panels as tabs, with OK, Cancel and Apply.
    /// </summary>
    public class Sheet<T> : Form
    {
        private readonly DevComponents.DotNetBar.TabControl m_Tabs;
        private readonly PictureBox m_Picture;
        private readonly Label m_Caption;
        private readonly List<PagePanel<T>> m_Panels = new List<PagePanel<T>>();
        private T m_Owner;
        private bool m_Initialized;

        public Sheet()
        {
            Panel header = new Panel { Dock = DockStyle.Top, Height = 36 };
            m_Picture = new PictureBox { Location = new Point(6, 6), Size = new Size(24, 24) };
            m_Caption = new Label { Location = new Point(36, 10), AutoSize = true };
            header.Controls.Add(m_Picture);
            header.Controls.Add(m_Caption);
            m_Tabs = new DevComponents.DotNetBar.TabControl { Dock = DockStyle.Fill };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            Button apply = new Button { Text = "&Apply" };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = "OK" };
            apply.Click += delegate { Apply(); };
            // Apply and OK both take every panel's values. OK then sets DialogResult, which closes
            // the modal sheet. Cancel only closes, so values already applied stay in the owner.
            ok.Click += delegate { Apply(); DialogResult = DialogResult.OK; };
            buttons.Controls.Add(apply);
            buttons.Controls.Add(cancel);
            // With right-to-left flow, the first button added sits furthest right, so the row
            // reads OK, Cancel, Apply from left to right.
            buttons.Controls.Add(ok);
            // The Fill-docked tabs are added before the top and bottom bars and take the space
            // those bars leave.
            Controls.Add(m_Tabs);
            Controls.Add(header);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(520, 560);
            ShowInTaskbar = false;
        }

        public new T Owner
        {
            get { return m_Owner; }
            set { m_Owner = value; }
        }

        public DevComponents.DotNetBar.TabControl Tabs
        {
            get { return m_Tabs; }
        }

        public virtual Image Image
        {
            get { return null; }
        }

        /// <summary>
        /// Zero by default. OnLoad ignores values outside the range of existing tabs.
        /// </summary>
        public virtual int DefaultTab { get; set; }

        /// <summary>
        /// What stopped the sheet's panels from loading, if anything.
        /// </summary>
        public Exception LoadFailure { get; private set; }

        protected virtual string Caption
        {
            // The owner's string form, or an empty string when there is no owner.
            get { return Convert.ToString(m_Owner); }
        }

        protected virtual void Initialize()
        {
        }

        protected void AddPanel(PagePanel<T> panel)
        {
            // The owner is set before the panel loads, so its first UIFromConfiguration sees the
            // object it edits.
            panel.Owner = m_Owner;
            DevComponents.DotNetBar.TabItem item = new DevComponents.DotNetBar.TabItem { Text = panel.TabCaption };
            item.AttachedControl = panel;
            // The panel is given the tab it sits on.
            panel.TabPage = item;
            m_Tabs.Tabs.Add(item);
            m_Panels.Add(panel);
            panel.EnsureLoaded(UpdateHint.Load);
        }

        protected virtual void Apply()
        {
            // Every added panel saves in the order it was added.
            foreach (PagePanel<T> panel in m_Panels)
                panel.ConfigurationFromUI();
        }

        protected override void OnLoad(EventArgs e)
        {
            // The setup runs only on the first load.
            if (!m_Initialized)
            {
                m_Initialized = true;
                // The caption and image are read before Initialize adds any panel.
                Text = m_Caption.Text = Caption;
                m_Picture.Image = Image;
                try
                {
                    Initialize();
                }
                catch (Exception ex)
                {
                    // A sheet whose panels cannot load closes at once; ShowSheet hands the failure on.
                    LoadFailure = ex;
                    DialogResult = DialogResult.Cancel;
                    // The return also skips base.OnLoad, so the form's Load event is not raised.
                    return;
                }
                // Out-of-range values such as -1 leave the selection as it is.
                if (DefaultTab >= 0 && DefaultTab < m_Tabs.Tabs.Count)
                    m_Tabs.SelectedTabIndex = DefaultTab;
                // As a property sheet is as large as its largest page, the sheet grows until each tab shows its whole panel.
                Size grow = Size.Empty;
                foreach (PagePanel<T> panel in m_Panels)
                {
                    // grow starts at zero, so the sheet never shrinks. For example, with a tab
                    // area of 480×400 and panels preferring 500×380 and 450×420, grow becomes
                    // 20×20 and the sheet gets 20 pixels wider and taller.
                    grow.Width = Math.Max(grow.Width, panel.PreferredSize.Width - m_Tabs.DisplayRectangle.Width);
                    grow.Height = Math.Max(grow.Height, panel.PreferredSize.Height - m_Tabs.DisplayRectangle.Height);
                }
                Size += grow;
            }
            base.OnLoad(e);
        }
    }
}
