/*
 * Base for a capability's settings object. It holds two boolean properties in the inherited bag,
 * links to the owning declaration and capability, empty lifecycle hooks, and the flow that creates
 * a new policy. The CreatePolicy overloads chain downward. The parameterless and host-only forms
 * take the default title from the capability's resources. The named form builds a Policy whose
 * name the Capability makes unique. The full form runs a wizard and adds the policy only on OK.
 * Capability must be set before any CreatePolicy call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using Melmeto.PolicyProcessingEngine.UI;

namespace Melmeto.PolicyProcessingEngine
{
    public abstract class CapabilitySettings : PPEObject
    {
        public struct PropertyNames
        {
            public static readonly string Enabled = "Capability.Settings.Enabled";
            public static readonly string Hidden = "Capability.Settings.Hidden";
        }

        /// <summary>
        /// Bit flags that can be combined; the default visibility below sets both, giving 3.
        /// </summary>
        [Flags]
        public enum ActionVisibility
        {
            NoVisibility = 0,
            ManagePolicies = 1,
            NewPolicy = 2,
        }

        public abstract CapabilityResources Resources { get; }
        public abstract Control EditPanel { get; }

        [XmlIgnore]
        public CapabilityDeclaration CapabilityDeclaration { get; set; }

        [XmlIgnore]
        public Capability Capability { get; set; }

        public virtual ActionVisibility CapabilityActionVisibility
        {
            get { return ActionVisibility.ManagePolicies | ActionVisibility.NewPolicy; }
        }

        public CapabilitySettings()
        {
        }

        /// <summary>
        /// Copies only the two links; CapabilityDeclaration.CreateSettings(CapabilitySettings)
        /// reaches a constructor like this through reflection.
        /// </summary>
        public CapabilitySettings(CapabilitySettings other)
            : this()
        {
            this.CapabilityDeclaration = other.CapabilityDeclaration;
            this.Capability = other.Capability;
        }

        /// <summary>
        /// Hidden defaults to true here, but CreateSettings(Capability) overwrites it with the
        /// declaration's AdvancedUserFeature.
        /// </summary>
        protected override void DefineProperties()
        {
            DefineProperty(PropertyNames.Enabled, typeof(bool), true, null);
            DefineProperty(PropertyNames.Hidden, typeof(bool), true, null);
        }

        public bool Hidden
        {
            get { return (bool)Properties[PropertyNames.Hidden].Value; }
            set { Properties[PropertyNames.Hidden].Value = value; }
        }

        public bool Enabled
        {
            get { return (bool)Properties[PropertyNames.Enabled].Value; }
            set { Properties[PropertyNames.Enabled].Value = value; }
        }

        public virtual bool DisablePolicies
        {
            get { return false; }
        }

        public virtual void CapabilityCommitted()
        {
        }
        public virtual void CapabilityReverting()
        {
        }
        public virtual void DoInstall()
        {
        }
        public virtual void DoRepair()
        {
        }
        public virtual void DoUpgrade()
        {
        }

        /// <summary>
        /// Reads the title through this.Capability.Settings, the capability's settings object,
        /// which need not be this instance.
        /// </summary>
        public Policy CreatePolicy()
        {
            return CreatePolicy(this.Capability.Settings.Resources.NewPolicyTitle);
        }

        public virtual Policy CreatePolicy(string name)
        {
            Policy policy = new Policy(this.Capability);
            policy.GeneralInfo.Name = this.Capability.CreateUniquePolicyName(name);
            return policy;
        }

        public Policy CreatePolicy(IPPEUIController host)
        {
            return CreatePolicy(host, this.Capability.Settings.Resources.NewPolicyTitle, null, CreatePolicyWizardFactory(host));
        }

        protected virtual IPolicyWizardFactory CreatePolicyWizardFactory(IPPEUIController host)
        {
            return new StandardPolicyWizardFactory(host);
        }

        /// <summary>
        /// Null arguments throw before any policy exists. The policy is created first so the wizard
        /// can edit it. On OK it is marked unmodified, put first in the capability's list,
        /// completed and shown in the host. On any other result it is killed. It is returned in
        /// both cases, so callers get a killed policy rather than null after a cancel.
        /// </summary>
        public virtual Policy CreatePolicy(IPPEUIController host, string policyName, Icon policyIcon, IPolicyWizardFactory policyWizardCreator)
        {
            if (host == null)
            {
                throw new ArgumentNullException("host", "host is null.");
            }
            if (policyWizardCreator == null)
            {
                throw new ArgumentNullException("policyWizardCreator", "policyWizardCreator is null.");
            }

            Policy policy = CreatePolicy(policyName);
            // The using block disposes the wizard once the dialog closes, whatever the result.
            using (IPolicyWizard wizard = policyWizardCreator.Create(policy, policyName, policyIcon))
            {
                if (host.ShowDialog(wizard.WizardForm) == DialogResult.OK)
                {
                    policy.Modified = false;
                    if (this.Capability.Policies.Count == 0)
                    {
                        this.Capability.Policies.Add(policy);
                    }
                    else
                    {
                        this.Capability.Policies.Insert(0, policy);
                    }
                    policy.CompleteCreation();
                    host.InitializePolicyUI(policy);
                    host.TurnTo(policy, null);
                }
                else
                {
                    policy.Kill();
                }
            }
            return policy;
        }
    }
}
