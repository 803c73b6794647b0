/*
 * Base for the captions, tooltips, titles and icons a capability shows in menus, toolbars and the
 * policy wizards. Subclasses supply the strings and the two base icons. The seven action icons
 * (clone, delete, add, edit, design, preferences, default) are composed here by laying a modifier
 * from Resources.Icons over PolicyIcon at the system small icon size. Each composed icon is built
 * on its first read and then cached in its field for the life of the instance.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Melmeto.Common.UI;


namespace Melmeto.PolicyProcessingEngine
{
    public abstract class CapabilityResources
    {
        /// <summary>
        /// Caches for the composed icons; null means not built yet.
        /// </summary>
        private Icon clonePolicyIcon;
        private Icon deletePolicyIcon;
        private Icon addPolicyIcon;
        private Icon editPolicyIcon;
        private Icon designPolicyIcon;
        private Icon preferencesPolicyIcon;
        private Icon defaultPolicyIcon;
        
        public abstract Icon Icon { get; }
        /// <summary>
        /// Base image for every composed action icon below, so it has to be available before any of
        /// them is first read.
        /// </summary>
        public abstract Icon PolicyIcon { get; }

        public abstract String DeletePoliciesMenuCaption { get; }
        public abstract String ClonePoliciesMenuCaption { get; }
		public abstract String DisplayName { get; }
		public abstract String NodeName { get; }
		public abstract String EnabledLabel { get; }
        public abstract String NewPolicyTitle { get; }

        public abstract String AddPolicyToolbarCaption { get; }
        public abstract String AddPolicyToolbarTooltip { get; }
        public abstract String ClonePolicyToolbarCaption { get; }
        public abstract String ClonePolicyToolbarTooltip { get; }
        public abstract String ClonePolicyMenuCaption { get; }
        public abstract String ClonePolicyMenuTooltip { get; }
        public abstract String DeletePolicyMenuCaption { get; }
        public abstract String DeletePolicyMenuTooltop { get; }
        public abstract String DeletePolicyToolbarCaption { get; }
        public abstract String DeletePolicyToolbarTooltop { get; }
        public abstract String AddPolicyMenuTooltip { get; }
        /// <summary>
        /// The only caption with a built-in value; subclasses may override it.
        /// </summary>
        public virtual String AddPolicyMenuCaption { get { return "New Policy..."; } }
        public abstract String AddPolicySubMenuCaption { get; }


        /// <summary>
        /// Built from PolicyIcon with the clone modifier on first access. Later reads return the
        /// cached icon, so a PolicyIcon that changes afterwards is not picked up.
        /// </summary>
        public Icon ClonePolicyIcon
        {
            get
            {
                if (clonePolicyIcon == null)
                {
                    clonePolicyIcon = IconLibrary.ApplyModifier(this.PolicyIcon, Resources.Icons.CloneModifier, SystemInformation.SmallIconSize);
                }
                return clonePolicyIcon;
            }
        }

        /// <summary>
        /// Same lazy build and caching as ClonePolicyIcon, using the delete modifier.
        /// </summary>
        public Icon DeletePolicyIcon
        {
            get
            {
                if (deletePolicyIcon == null)
                {
                    deletePolicyIcon = IconLibrary.ApplyModifier(this.PolicyIcon, Resources.Icons.DeleteModifier, SystemInformation.SmallIconSize);
                }
                return deletePolicyIcon;
            }
        }

        /// <summary>
        /// Same pattern, using the new modifier.
        /// </summary>
        public Icon AddPolicyIcon
        {
            get
            {
                if (addPolicyIcon == null)
                {
                    addPolicyIcon = IconLibrary.ApplyModifier(this.PolicyIcon, Resources.Icons.NewModifier, SystemInformation.SmallIconSize);
                }
                return addPolicyIcon;
            }
        }

        /// <summary>
        /// Same pattern, using the edit modifier.
        /// </summary>
        public Icon EditPolicyIcon
        {
            get
            {
                if (editPolicyIcon == null)
                {
                    editPolicyIcon = IconLibrary.ApplyModifier(this.PolicyIcon, Resources.Icons.EditModifier, SystemInformation.SmallIconSize);
                }
                return editPolicyIcon;
            }
        }
        /// <summary>
        /// Same pattern, using the design modifier.
        /// </summary>
        public Icon DesignPolicyIcon
        {
            get
            {
                if (designPolicyIcon == null)
                {
                    designPolicyIcon = IconLibrary.ApplyModifier(this.PolicyIcon, Resources.Icons.DesignModifier, SystemInformation.SmallIconSize);
                }                
                return designPolicyIcon;
            }
        }
        /// <summary>
        /// Same pattern, using the preferences modifier.
        /// </summary>
        public Icon PreferencesPolicyIcon
        {
            get
            {
                if (preferencesPolicyIcon == null)
                {
                    preferencesPolicyIcon = IconLibrary.ApplyModifier(this.PolicyIcon, Resources.Icons.PreferencesModifier, SystemInformation.SmallIconSize);
                }                
                return preferencesPolicyIcon;
            }
        }
        /// <summary>
        /// Same pattern, using the default modifier.
        /// </summary>
        public Icon DefaultPolicyIcon
        {
            get
            {
                if (defaultPolicyIcon == null)
                {
                    defaultPolicyIcon = IconLibrary.ApplyModifier(this.PolicyIcon, Resources.Icons.DefaultModifier, SystemInformation.SmallIconSize);
                }                
                return defaultPolicyIcon;
            }
        }

        /// <summary>
        /// Titles and descriptions for the pages of the new and edit policy wizards.
        /// </summary>
        public abstract String WizardGeneralPageTitle { get; }
        public abstract String WizardGeneralPageDescription { get; }
        public abstract String WizardConditionsPageTitle { get; }
        public abstract String WizardConditionsPageDescription { get; }
		public abstract String WizardExclusionsPageDescription { get; }
		public abstract String WizardExclusionsPageTitle { get; }
        public abstract String WizardDateRangePageTitle { get; }
        public abstract String WizardDateRangePageDescription { get; }
        public abstract String FinishPolicyWizardDescription { get; }
        public abstract String FinishPolicyWizardInstructions { get; }
        public abstract String ProcessNextPolicyOfThisType { get; }
        public abstract String DontProcessAnyMorePoliciesOfThisType { get; }
        public abstract String WizardNextPolicyPageDescription { get; }
        public abstract String WizardNextPolicyPageTitle { get; }
        public abstract String FinishEditPolicyWizardDescription { get; }
        public abstract String FinishEditPolicyWizardInstructions { get; }
        public abstract String EditPolicyTitle { get; }
        public abstract String TestWizardTitle { get; }

        public abstract String DisabledOperationWarning { get; }
        public abstract String EnabledOperationInfo { get; }
        public abstract String SingularDisplayName { get; }
        public abstract String EmptyPolicyListPrompt { get; }

        /// <summary>
        /// By default the wizard adds no opt-in pages; subclasses override this to request some.
        /// </summary>
        public virtual NewPolicyWizardOptInPages NewPolicyWizardOptInPages { get { return NewPolicyWizardOptInPages.None; } }
    }
}
