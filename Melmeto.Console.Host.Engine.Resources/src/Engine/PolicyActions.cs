// Own engine code: the console's policy actions (edit, clone, delete) and the policy wizard's edit mode,
// written from the capability resources that name them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Melmeto.Common.UI.Wizard;
using Melmeto.Console.Elements;
using Melmeto.Console.Wizards;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.UI;

namespace Melmeto.Console
{
    /// <summary>
    /// Edits, clones and deletes the policies of a capability, and keeps the console's tree in step.
    /// </summary>
    public static class PolicyActions
    {
        /// <summary>The policy properties the edit wizard changes; Cancel puts them back.</summary>
        private static readonly string[] s_EditedProperties =
        {
            Policy.PropertyNames.GeneralInfo, Policy.PropertyNames.Conditions, Policy.PropertyNames.Exceptions,
            Policy.PropertyNames.DatePattern, Policy.PropertyNames.NextPolicy,
        };

        /// <summary>
        /// Shows the policy wizard in its Edit mode on the policy; Finish keeps the changes, Cancel puts them back.
        /// </summary>
        public static bool EditPolicy(MMCSnapIn snapIn, Policy policy)
        {
            Dictionary<string, object> before = s_EditedProperties.ToDictionary(name => name, name => ((PPEObject)policy.Properties[name].Value).Clone());
            using (EditPolicyWizard wizard = new EditPolicyWizard(policy))
            {
                if (snapIn.ShowDialog(((IPolicyWizard)wizard).WizardForm) == DialogResult.OK)
                {
                    snapIn.IsModified = true;
                    RefreshViews(snapIn, policy);
                    snapIn.TurnTo(policy, null);
                    return true;
                }
            }
            foreach (KeyValuePair<string, object> property in before)
                policy.Properties[property.Key].Value = property.Value;
            policy.Conditions.Policy = policy;
            policy.Exclusions.Policy = policy;
            policy.GeneralInfo.Policy = policy;
            return false;
        }

        /// <summary>
        /// Adds a copy of each policy after it, under a name of its own, and shows the last copy.
        /// </summary>
        public static IList<Policy> ClonePolicies(MMCSnapIn snapIn, IList<Policy> policies)
        {
            List<Policy> clones = new List<Policy>();
            foreach (Policy policy in policies)
            {
                Capability capability = policy.Capability;
                Policy clone = (Policy)policy.Clone();
                clone.GeneralInfo.Policy = clone;
                clone.GeneralInfo.Name = capability.CreateUniquePolicyName(policy.GeneralInfo.Name);
                int index = capability.Policies.IndexOf(policy) + 1;
                capability.Policies.Insert(index, clone);
                ConsoleScopeNode capabilityNode = snapIn.FindNode(capability);
                if (capabilityNode != null)
                {
                    NodeBase node = NodeFactory.Create(clone);
                    capabilityNode.Children.Insert(Math.Min(index, capabilityNode.Children.Count), node.ScopeNode);
                    node.BuildChildren(snapIn);
                }
                clones.Add(clone);
            }
            if (clones.Count > 0)
            {
                snapIn.IsModified = true;
                RefreshViews(snapIn, clones[0].Capability);
                snapIn.TurnTo(clones[clones.Count - 1], null);
            }
            return clones;
        }

        /// <summary>
        /// Asks, then takes the policies out of their capability and the tree, and shows the capability.
        /// </summary>
        public static bool DeletePolicies(MMCSnapIn snapIn, IList<Policy> policies, string caption)
        {
            if (policies.Count == 0)
                return false;
            string message = policies.Count == 1
                ? "Delete the policy '" + policies[0].GeneralInfo.Name + "'?"
                : "Delete these " + policies.Count + " policies?" + Environment.NewLine + string.Join(Environment.NewLine, policies.Select(p => p.GeneralInfo.Name).ToArray());
            if (snapIn.ShowMessageBox(message, caption, MessageBoxIcon.Question, MessageBoxButtons.YesNo) != DialogResult.Yes)
                return false;
            Capability capability = policies[0].Capability;
            foreach (Policy policy in policies)
            {
                ConsoleScopeNode node = snapIn.FindNode(policy);
                if (node != null && node.Parent != null)
                    node.Parent.Children.Remove(node);
                policy.Capability.Policies.Remove(policy);
                policy.Kill();
            }
            snapIn.IsModified = true;
            RefreshViews(snapIn, capability);
            snapIn.TurnTo(capability, null);
            return true;
        }

        /// <summary>
        /// Fills the views of the object again from it, shown or kept for later (an action changed it behind them).
        /// </summary>
        internal static void RefreshViews(MMCSnapIn snapIn, PPEObject owner)
        {
            ConsoleScopeNode node = snapIn.FindNode(owner);
            foreach (Melmeto.ManagementConsole.FormView view in snapIn.Views)
            {
                ViewControl control = view.ScopeNode == node ? view.Control as ViewControl : null;
                if (control != null)
                    control.RefreshAll(UpdateHint.Refresh);
            }
        }
    }
}

namespace Melmeto.Console.Wizards
{
    using Melmeto.Console.Elements;

    /// <summary>
    /// The policy wizard in its Edit mode: general, conditions, exclusions, date range and next policy pages,
    /// titled by the capability's resources, then the completion page.
    /// </summary>
    public class EditPolicyWizard : PolicyWizard, IPolicyWizard
    {
        public EditPolicyWizard(Policy policy)
            : base(policy)
        {
            CapabilityResources resources = policy.Capability.Settings.Resources;
            IConditionBuilderResources conditionResources = policy.Capability.Connector.Settings.Resources as IConditionBuilderResources;

            WizardPage namePage = WizardPages.OfType<PolicyNamePage>().Single();
            namePage.Title = resources.WizardGeneralPageTitle;
            namePage.Description = resources.WizardGeneralPageDescription;
            namePage.WizardName = namePage.Title;
            PolicyConditionPage conditionsPage = WizardPages.OfType<PolicyConditionPage>().Single();
            conditionsPage.Title = resources.WizardConditionsPageTitle;
            conditionsPage.Description = resources.WizardConditionsPageDescription;
            conditionsPage.WizardName = conditionsPage.Title;
            conditionsPage.ConditionSelector.Resources = conditionResources;
            RemovePage(WizardPages.OfType<FinishWizardPage>().Single());

            PolicyConditionPage exclusionsPage = new PolicyConditionPage { Title = resources.WizardExclusionsPageTitle, Description = resources.WizardExclusionsPageDescription };
            exclusionsPage.ConditionSelector.ExceptionMode = true;
            exclusionsPage.ConditionSelector.Resources = conditionResources;
            exclusionsPage.ConditionSelector.Conditions = policy.Exclusions;
            AddPage(exclusionsPage);
            AddPage(new WizardPagePanelHost<Policy>(policy, new PolicyDateRangePanel()) { Title = resources.WizardDateRangePageTitle, Description = resources.WizardDateRangePageDescription });
            AddPage(new WizardPagePanelHost<Policy>(policy, new PolicyNextPolicyPanel()) { Title = resources.WizardNextPolicyPageTitle, Description = resources.WizardNextPolicyPageDescription });
            AddPage(new PolicyWizardFinishPage(Mode.Edit) { Policy = policy });
        }

        /// <summary>
        /// The capability's edit title; a capability that gives no edit wording gets the new-policy wizard's form of title.
        /// </summary>
        protected override WizardForm CreateWizardForm()
        {
            string title;
            try
            {
                title = Policy.Capability.Settings.Resources.EditPolicyTitle;
            }
            catch (NotSupportedException)
            {
                title = "Edit Melmeto Policy (" + Policy.Capability.Connector.Declaration.Name + " - " + Policy.Capability.Declaration.Name + ")";
            }
            return new WizardForm(this) { Title = title };
        }

        Form IPolicyWizard.WizardForm
        {
            get { return WizardForm; }
        }
    }
}

namespace Melmeto.Console
{
    using Melmeto.Console.Elements;

    /// <summary>
    /// The next policy page of a policy: whether the next policy of its capability runs after it matched.
    /// </summary>
    public class PolicyNextPolicyPanel : PagePanel<Policy>
    {
        private RadioButton rbProcessNext;
        private RadioButton rbDontProcess;

        public override string TabCaption
        {
            get { return "Next Policy"; }
        }

        public override PPEObject PanelOwner
        {
            get { return Owner == null ? null : Owner.NextPolicy; }
        }

        public override void Initialize()
        {
            base.Initialize();
            CapabilityResources resources = Owner.Capability.Settings.Resources;
            rbProcessNext = new RadioButton { Name = "rbProcessNext", Text = resources.ProcessNextPolicyOfThisType, Location = new System.Drawing.Point(12, 12), AutoSize = true };
            rbDontProcess = new RadioButton { Name = "rbDontProcess", Text = resources.DontProcessAnyMorePoliciesOfThisType, Location = new System.Drawing.Point(12, 40), AutoSize = true };
            Controls.AddRange(new Control[] { rbProcessNext, rbDontProcess });
            SetControlProperty(rbProcessNext, PolicyPointer.PropertyNames.Type);
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);
            rbProcessNext.Checked = Owner.NextPolicy.NextPolicyMatched.PolicyPointerType == PolicyPointerType.NextPolicyOfThisCapability;
            rbDontProcess.Checked = !rbProcessNext.Checked;
        }

        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();
            // Another pointer (the end, a specific policy) stays as it is unless the user chose to go on.
            PolicyPointer matched = Owner.NextPolicy.NextPolicyMatched;
            if (rbProcessNext.Checked)
                matched.PolicyPointerType = PolicyPointerType.NextPolicyOfThisCapability;
            else if (matched.PolicyPointerType == PolicyPointerType.NextPolicyOfThisCapability)
                matched.PolicyPointerType = PolicyPointerType.FirstPolicyOfNextCapability;
        }
    }
}

namespace Melmeto.Console
{
    using Melmeto.Console.Elements;

    /// <summary>
    /// The policies of a capability as a list (or the capability's prompt when it has none): the selected ones are
    /// cloned or deleted at once.
    /// </summary>
    public class PolicyListPanel : PagePanel<Capability>
    {
        private ListView lstPolicies;
        private Label lblEmpty;

        public override string TabCaption
        {
            get { return "Policies"; }
        }

        public ListView PolicyList
        {
            get { return lstPolicies; }
        }

        public override void Initialize()
        {
            base.Initialize();
            CapabilityResources resources = Owner.Settings.Resources;
            lstPolicies = new ListView { Name = "lstPolicies", Dock = DockStyle.Fill, View = System.Windows.Forms.View.List, MultiSelect = true, HideSelection = false };
            lblEmpty = new Label { Name = "lblEmpty", Dock = DockStyle.Fill, Padding = new Padding(6), Text = resources.EmptyPolicyListPrompt };
            Controls.Add(lstPolicies);
            Controls.Add(lblEmpty);
            Actions.Add(new Action(resources.ClonePoliciesMenuCaption, resources.ClonePolicyMenuTooltip, resources.ClonePolicyIcon, ConsoleActionType.Create,
                delegate(object sender, EventArgs e) { PolicyActions.ClonePolicies(((Action)sender).SnapIn, SelectedPolicies); }));
            Actions.Add(new Action(resources.DeletePoliciesMenuCaption, resources.DeletePolicyMenuTooltop, resources.DeletePolicyIcon, ConsoleActionType.EditAction,
                delegate(object sender, EventArgs e) { PolicyActions.DeletePolicies(((Action)sender).SnapIn, SelectedPolicies, resources.DeletePoliciesMenuCaption); }));
        }

        private IList<Policy> SelectedPolicies
        {
            get { return lstPolicies.SelectedItems.Cast<ListViewItem>().Select(i => (Policy)i.Tag).ToList(); }
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);
            lstPolicies.Items.Clear();
            foreach (Policy policy in Owner.Policies)
                lstPolicies.Items.Add(new ListViewItem(policy.GeneralInfo.Name) { Tag = policy });
            lblEmpty.Visible = lstPolicies.Items.Count == 0;
            lstPolicies.Visible = !lblEmpty.Visible;
        }
    }
}
