/*
 * Builds a wizard whose pages come from a scenario declaration: assigning Scenario removes the
 * previous scenario's pages, then creates one page per panel declaration, inserts the visible ones
 * before the finish page and makes the first visible one current. Each created page keeps its
 * panel declaration in Tag, which is how pages are looked up, recognised as scenario pages and
 * cloned with the scenario of their source page. Initialize has to run first, because it adds the
 * finish page that scenario pages are inserted before and only then assigns the scenario.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Melmeto.PolicyProcessingEngine.UI
{
    using Melmeto.PolicyProcessingEngine;
    using Melmeto.Common.UI.Wizard;

    public abstract class ScenarioWizard<T> : Wizard, IPPEInitialize<ScenarioDeclaration>
        where T : PPEObject
    {
        /// <summary>
        /// Maps each panel declaration of the current scenario to its page, hidden ones included; a
        /// scenario listing the same declaration twice makes Add throw.
        /// </summary>
        private readonly Dictionary<PanelDeclaration, WizardPage> 
            m_ScenarioPages = new Dictionary<PanelDeclaration, WizardPage>();

        private ScenarioDeclaration m_Scenario;

        private T m_Owner;

        /// <summary>
        /// Gets the Finish page of this wizard.
        /// </summary>
        protected abstract FinishWizardPage FinishPage { get; }

        protected ScenarioWizard(T owner)
        {
            m_Owner = owner;
        }

        /// <summary>
        /// Each page is taken out of the wizard and disposed before the map is cleared, so the map
        /// never keeps disposed pages.
        /// </summary>
        private void RemoveScenarioPanels()
        {
            // Clean-up existing pages
            foreach (WizardPage page in m_ScenarioPages.Values)
            {
                this.RemovePage(page);
                page.Dispose();
            }

            m_ScenarioPages.Clear();
        }

        private WizardPage CreatePage(PanelDeclaration panelDeclaration)
        {
            // The provider is read while the page is being created, so the page gets the wizard's
            // scenario as it stands at that moment.
            return CreatePage(panelDeclaration, () => Scenario);
        }

        /// <summary>
        /// The declaration is stored in Tag so that GetPageDeclaration, CanCloneScenarioPage and
        /// CloneScenarioPage can later tell the page is a scenario page.
        /// </summary>
        private WizardPage CreatePage(PanelDeclaration panelDeclaration, Func<ScenarioDeclaration> scenarioProvider)
        {
            var panel = panelDeclaration.CreatePanel<Control>();

            var scenarioConsumer = panel as IScenarioConsumer;
            if (scenarioConsumer != null)
            {
                scenarioConsumer.Scenario = scenarioProvider();
            }

            var page = GetWizardPage(panel);
            page.Tag = panelDeclaration;

            return page;
        }

        private void AddScenarioPanels(ScenarioDeclaration scenario)
        {
            WizardPage page;

            foreach (PanelDeclaration panel in scenario.PanelDeclarations)
            {
                page = CreatePage(panel);

                if (page == null)
                {
                    throw new InvalidOperationException("Unable to obtain wizard page for panel");
                }

                // Hidden panels still get a page and a map entry, so they can be found and cloned,
                // but they are not put into the wizard's page order.
                if (!panel.Hidden)
                {
                    this.AddPageBefore(page, FinishPage);
                }

                m_ScenarioPages.Add(panel, page);
            }

            // When every panel is hidden, no page is picked and the current page stays as it was.
            var firstVisibleScenario = (from panel in m_ScenarioPages.Keys
                                        where !panel.Hidden
                                        select m_ScenarioPages[panel]).FirstOrDefault();

            if (firstVisibleScenario != null)
            {
                CurrentPage = firstVisibleScenario;
            }
        }

        /// <summary>
        /// By default a panel serves as its own page only if it already is a WizardPage, otherwise
        /// null comes back; overrides can wrap other controls in a page.
        /// </summary>
        protected virtual WizardPage GetWizardPage(Control panel)
        {
            return panel as WizardPage;
        }

        /// <summary>
        /// The clone is built from the declaration in the original's Tag but receives the scenario
        /// the original page exposes, not the wizard's scenario; it is added neither to the wizard
        /// nor to the map.
        /// </summary>
        protected WizardPage CloneScenarioPage(WizardPage originalPage)
        {
            if (originalPage == null)
            {
                throw new ArgumentNullException("originalPage");
            }

            var panelDeclaration = originalPage.Tag as PanelDeclaration;

            if (panelDeclaration == null)
            {
                throw new ArgumentException("The page cannot be cloned as it is not a scenario page");
            }

            return CreatePage(panelDeclaration, () => GetScenarioFromPage(originalPage));
        }

        /// <summary>
        /// Uses the same Tag test that CloneScenarioPage applies, so a true result means cloning
        /// will not throw.
        /// </summary>
        protected bool CanCloneScenarioPage(WizardPage page)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page", "page is null.");
            }

            return (page.Tag as PanelDeclaration) != null;
        }

        /// <summary>
        /// Gives null instead of throwing when the declaration has no page in the current scenario.
        /// </summary>
        protected WizardPage GetWizardPage(PanelDeclaration panel)
        {
            WizardPage returnValue;

            if ( !m_ScenarioPages.TryGetValue(panel, out returnValue) )
            {
                returnValue = null;
            }

            return returnValue;
        }

        /// <summary>
        /// Pages that do not implement IScenarioConsumer yield null, so clones of them get a null
        /// scenario.
        /// </summary>
        protected virtual ScenarioDeclaration GetScenarioFromPage(WizardPage page)
        {
            ScenarioDeclaration returnValue = null;
            IScenarioConsumer scenarioConsumer = page as IScenarioConsumer;

            if ( scenarioConsumer != null )
            {
                returnValue = scenarioConsumer.Scenario;
            }

            return returnValue;
        }

        #region IPPEInitialize<ScenarioDeclaration> Members

        public ScenarioDeclaration Scenario
        {
            get { return m_Scenario; }

            set
            {
                // Assigning the same scenario again does nothing, so pages are not rebuilt;
                // assigning null removes the old pages and adds none.
                if (Scenario != value)
                {
                    if (Scenario != null)
                    {
                        RemoveScenarioPanels();
                    }

                    m_Scenario = value;

                    if (value != null)
                    {
                        AddScenarioPanels(value);
                    }
                }
            }
        }

        public virtual T Owner
        { 
            get { return m_Owner; } 
            set { m_Owner = value; }
        }

        /// <summary>
        /// Passing null adds the finish page and the owner setup without any scenario pages.
        /// </summary>
        public void Initialize()
        {
            Initialize(null);
        }

        public virtual void InitializeOwner()
        {}

        public PanelDeclaration GetPageDeclaration(WizardPage page)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }

            return page.Tag as PanelDeclaration;
        }

        /// <summary>
        /// The finish page must be in place before Scenario is assigned, since AddScenarioPanels
        /// inserts every visible page before it.
        /// </summary>
        public virtual void Initialize(ScenarioDeclaration declaration)
        {
            InitializeOwner();
            this.AddPage(FinishPage);
            Scenario = declaration;
        }

        ScenarioDeclaration IPPEInitialize<ScenarioDeclaration>.Declaration
        {
            get { return Scenario; }
        }

        #endregion
    }
}
