/*
 * Builds the policy-creation wizard for one scenario around a Policy that its pages edit. When no
 * title or icon is given, both come from the owner capability's resources, and the form icon gets
 * a "new" overlay. Console panels and page panels are wrapped in hosts bound to the owner. The
 * scenario for a page comes from the base, or else from a hosted panel that consumes one.
 * InitializeOwner resets the policy's conditions, exclusions and date pattern after the base
 * setup, and GetPages walks the linked pages from first to last so that a containing wizard can
 * copy them.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Common.UI.Wizard;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.UI;

namespace Melmeto.Connectors.MailRules.UI.Wizard
{
    public class CapabilityScenarioWizard : ScenarioWizard<Policy>, IPolicyWizard, IContainableWizard
    {
        readonly string m_Title;
        readonly Icon m_Icon;

        FinishWizardPage m_FinishPage;


        /// <summary>
        /// With this constructor the title and icon stay null, so Title and Icon use the
        /// capability's resources.
        /// </summary>
        protected CapabilityScenarioWizard(Policy policy)
            : base(policy)
        {
        }

        protected CapabilityScenarioWizard(Policy policy, string title, Icon icon)
            : base(policy)
        {
            m_Title = title;
            m_Icon = icon;
        }

        string Title
        {
            get
            {
                // An empty title falls back to the capability resource just as a null one does.
                return string.IsNullOrEmpty(m_Title)
                    ? Owner.Capability.Settings.Resources.NewPolicyTitle
                    : m_Title;
            }
        }

        Icon Icon
        {
            get { return m_Icon ?? Owner.Capability.Settings.Resources.PolicyIcon; }
        }

        FinishWizardPage CreateFinishPage()
        {
            return new PolicyWizardFinishPage(PolicyWizard.Mode.New){Policy = Owner};
        }

        /// <summary>
        /// A page panel is returned unchanged, and a console panel is wrapped in a host that
        /// presents it as a page panel.
        /// </summary>
        static PagePanel<Policy> GetPagePanel(Control panel)
        {
            var pagePanel = panel as PagePanel<Policy>;

            // A panel that is neither a PagePanel nor an IMelmetoConsolePanel yields null, and
            // GetWizardPage then defers to the base.
            if (null == pagePanel)
            {
                var consolePanel = panel as IMelmetoConsolePanel<Policy>;

                if (null != consolePanel)
                    pagePanel = new MelmetoConsolePanelHost<Policy>(consolePanel);
            }

            return pagePanel;
        }

        /// <summary>
        /// Follows PreviousPage links back from the current page until a page has none, so the
        /// result does not depend on how far the user has navigated.
        /// </summary>
        WizardPage GetFirstPage()
        {
            var result = CurrentPage;

            var previousPage = result.PreviousPage;

            while (null != previousPage)
            {
                result = previousPage;

                previousPage = result.PreviousPage;
            }

            return result;
        }

        protected override WizardForm CreateWizardForm()
        {
            var wizardForm = new WizardForm(this){Title = Title, Icon = Icon};

            // Reads the size of the default WizardIcon, then replaces that icon with the scenario
            // icon overlaid by the "new" modifier at the same size.
            wizardForm.WizardIcon = IconLibrary.ApplyModifier(IconLibrary.ToBitmap(Icon, wizardForm.WizardIcon.Size), IconLibrary.ToBitmap(PolicyProcessingEngine.Resources.Icons.NewModifier, wizardForm.WizardIcon.Size), wizardForm.WizardIcon.Size);

            return wizardForm;
        }

        protected override WizardPage GetWizardPage(Control panel)
        {
            WizardPage page = null;

            PagePanel<Policy> pagePanelHost = GetPagePanel(panel);

            if (null == pagePanelHost)
            {
                page = base.GetWizardPage(panel);
            }
            else
            {
                // The host ties the panel to the policy being built, so edits made on it land on
                // Owner.
                page = new WizardPagePanelHost<Policy>(Owner, pagePanelHost);
            }

            return page;
        }

        protected override ScenarioDeclaration GetScenarioFromPage(WizardPage page)
        {
            // The base lookup wins, and a hosted panel implementing IScenarioConsumer is asked
            // only when the base finds nothing.
            var scenario = base.GetScenarioFromPage(page);
            if (null == scenario)
            {
                var pagePanelHost = page as WizardPagePanelHost<Policy>;
                if (null != pagePanelHost)
                {
                    var scenarioConsumer = pagePanelHost.PagePanel as IScenarioConsumer;
                    if (null != scenarioConsumer)
                        scenario = scenarioConsumer.Scenario;
                }
            }
            return scenario;
        }

        protected override FinishWizardPage FinishPage
        {
            // The page is created on first use and cached, so every read returns the same
            // instance; ChooseScenarioWizard compares pages against it by reference.
            get { return m_FinishPage ?? (m_FinishPage = CreateFinishPage()); }
        }

        public override void InitializeOwner()
        {
            base.InitializeOwner();

            // Remove any default conditions brought in by the base policy factory.
            Owner.Conditions.Clear();
            Owner.Exclusions.Clear();

            // Copying a fresh pattern's properties into the existing DatePattern resets it, and
            // Owner keeps the same object.
            var datePattern = new NewDatePattern();
            datePattern.CopyPropsTo(Owner.DatePattern);
        }

        public PolicyWizard.Mode WizardMode
        {
            get { return PolicyWizard.Mode.New; }
        }

        Form IPolicyWizard.WizardForm
        {
            get { return WizardForm; }
        }

        Policy IPolicyWizard.Policy
        {
            get { return Owner; }
            set { Owner = value; }
        }

        IEnumerable<WizardPage> IContainableWizard.GetPages()
        {
            WizardPage firstPage = GetFirstPage();

            // This is a lazy iterator, so the page chain is read only while it is enumerated,
            // following NextPage until it is null.
            for (WizardPage page = firstPage; null != page; page = page.NextPage)
            {
                yield return page;
            }
        }
    }
}
