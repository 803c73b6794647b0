/*
 * Hosts another scenario wizard inside a welcome-then-choose flow. When the user picks a scenario
 * and presses Next, a hidden inner wizard is built for it, and clones of its pages are inserted
 * after the choose page. Outer Next, Back and Finish are mirrored onto the inner wizard.
 * m_ScenarioPages maps each inner page declaration to its outer clone, so when the inner wizard
 * removes a page, the clone is removed too. Picking the same scenario again keeps the inner
 * wizard; picking another disposes it and removes its cloned pages first.
 */
using System;
using System.Collections.Generic;
using Melmeto.Common.UI.Wizard;
using Melmeto.Console;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.UI;

namespace Melmeto.Connectors.MailRules.UI.Wizard
{
    public abstract class ChooseScenarioWizard : CapabilityScenarioWizard
    {
        readonly PPEObjectCollection<ScenarioDeclaration> m_Scenarios;
        /// <summary>
        /// Keys are the inner wizard's page declarations, and values are the clones shown in this
        /// wizard.
        /// </summary>
        readonly IDictionary<PanelDeclaration, WizardPage> m_ScenarioPages = new Dictionary<PanelDeclaration, WizardPage>();
        ChooseScenarioPage m_ChoosePage;
        /// <summary>
        /// Null until the first Next from the choose page; after that it holds the inner wizard for
        /// the chosen scenario.
        /// </summary>
        CapabilityScenarioWizard m_CurrentWizard;

        public ChooseScenarioWizard(PPEObjectCollection<ScenarioDeclaration> scenarios, Policy policy)
            : base(policy)
        {
            m_Scenarios = scenarios;
        }

        /// <summary>
        /// Is raised when a page has been removed from the associated wizard.
        /// </summary>
        /// <param name="sender">The object raising the event.</param>
        /// <param name="e">The event arguments that provide detail of the event.</param>
        void wizard_PageRemoved(object sender, WizardPageEventArgs e)
        {
            // Pages with no declaration, or whose declaration was never cloned, are ignored.
            var declaration = m_CurrentWizard.GetPageDeclaration(e.Page);

            WizardPage wizardPage;

            if (null != declaration && m_ScenarioPages.TryGetValue(declaration, out wizardPage))
            {
                m_ScenarioPages.Remove(declaration);
                RemovePage(wizardPage);
                WizardForm.RefreshWizard();
            }
        }

        /// <summary>
        /// Subscribing and unsubscribing use the same handler, so a discarded inner wizard stops
        /// removing pages here.
        /// </summary>
        void HookWizardEvents(CapabilityScenarioWizard wizard, bool hookEvents)
        {
            if (hookEvents)
            {
                wizard.PageRemoved += wizard_PageRemoved;
            }
            else
            {
                wizard.PageRemoved -= wizard_PageRemoved;
            }
        }

        void DestroyInternalScenarioWizard(CapabilityScenarioWizard wizard)
        {
            // Unhooking comes first, so the handler cannot change m_ScenarioPages while its values
            // are enumerated below or while the wizard is disposed.
            HookWizardEvents(wizard, false);

            // Make sure we remove any pages we have provided.
            foreach (var scenarioPage in m_ScenarioPages.Values)
            {
                // Built-in pages are skipped, so the welcome, choose and finish pages survive a
                // change of scenario.
                if (!IsBuiltInPage(scenarioPage))
                    m_ChoosePage.RemovePage(scenarioPage);
            }

            wizard.Dispose();
            // Cleared after the loop, so the next inner wizard starts with an empty map.
            m_ScenarioPages.Clear();
        }

        bool IsBuiltInPage(WizardPage page)
        {
            return (page == WelcomePage || page == m_ChoosePage || page == FinishPage );
        }

        WizardPage AddScenarioPage(PanelDeclaration declaration, WizardPage page, WizardPage afterPage)
        {
            var clone = CloneScenarioPage(page);

            // Each clone goes right after afterPage; for example, clones A, B and C, each placed
            // after the clone returned before it, end up in the order Choose, A, B, C.
            m_ChoosePage.Controller.AddPageAfter(clone, afterPage);

            if (null != declaration)
                m_ScenarioPages.Add(declaration, clone);

            WizardForm.RefreshWizard();

            return clone;
        }

        CapabilityScenarioWizard CreateInternalScenarioWizard(ScenarioDeclaration selectedScenario, Policy owner)
        {
            var result = (CapabilityScenarioWizard)selectedScenario.CreateWizard(owner);

            // The inner wizard neither shows its own form nor validates; it only supplies pages
            // and tracks navigation state.
            result.ShowForm = false;
            result.Validate = false;

            HookWizardEvents(result, true);

            return result;
        }

        void AddScenarioPages(CapabilityScenarioWizard wizard)
        {
            var containable = wizard as IContainableWizard;

            if (null == containable)
            {
                // A wizard that cannot list its pages contributes only its current page, placed
                // right after the choose page.
                var page = wizard.CurrentPage;
                AddScenarioPage(wizard.GetPageDeclaration(page), page, m_ChoosePage);
                return;
            }

            WizardPage pageToAddAfter = m_ChoosePage;

            foreach (var page in containable.GetPages())
            {
                // Each accepted page goes after the previous clone, so the inner order is kept; a
                // rejected page is skipped and the insert point stays where it was.
                if (CanCloneScenarioPage(page))
                    pageToAddAfter = AddScenarioPage(wizard.GetPageDeclaration(page), page, pageToAddAfter);
            }
        }

        protected override void OnBeforeNavigate(WizardNavigateEventArgs e)
        {
            switch (e.Action)
            {
                case ControlActions.Next:

                    if (e.CurrentPage == m_ChoosePage)
                    {
                        var selectedScenario = m_ChoosePage.SelectedScenario;

                        var createNewWizard = true;

                        if (null != m_CurrentWizard)
                        {
                            // Choosing the same scenario again keeps the inner wizard and its
                            // clones, so earlier edits on those pages remain.
                            if (m_CurrentWizard.Scenario == selectedScenario)
                            {
                                createNewWizard = false;
                            }
                            else
                            {
                                DestroyInternalScenarioWizard(m_CurrentWizard);
                            }
                        }

                        if (createNewWizard)
                        {
                            m_CurrentWizard = CreateInternalScenarioWizard(selectedScenario, Owner);
                            AddScenarioPages(m_CurrentWizard);
                        }
                    }
                    else if (e.CurrentPage != WelcomePage)
                    {
                        // PageRemoved occurs here if we are navigating back.
                        if (m_CurrentWizard.Navigate(ControlActions.Next))
                        {
                            // Only when the inner wizard actually moved is its new page looked up.
                            // That page is cloned after this wizard's current page unless it is
                            // the inner finish page or has already been cloned.
                            var currentPage = m_CurrentWizard.CurrentPage;

                            var declaration = m_CurrentWizard.GetPageDeclaration(currentPage);

                            var finishPage = currentPage is FinishWizardPage;

                            if (!finishPage && !m_ScenarioPages.ContainsKey(declaration))
                            {
                                AddScenarioPage(declaration, currentPage, this.CurrentPage);
                            }
                        }
                    }

                break;
                case ControlActions.Back:

                    // Every Back except the one from the choose page also steps the inner wizard
                    // back once, so both stay on matching pages.
                    if (e.CurrentPage != m_ChoosePage)
                        m_CurrentWizard.Navigate(ControlActions.Back);

                    break;
                case ControlActions.Finish:

                    // The inner wizard finishes too, so its own finishing steps reach the policy.
                    if (null != m_CurrentWizard)
                        m_CurrentWizard.Navigate(ControlActions.Finish);

                    break;
            }

            base.OnBeforeNavigate(e);
        }

        protected override void OnAfterNavigate(WizardNavigateEventArgs e)
        {
            switch (e.Action)
            {
                case ControlActions.Next:

                    if (null != m_CurrentWizard)
                    {
                        // Detect if PageRemoved occurs ... if not manually navigate back ourselves.
                        var externalPageWizardPageDeclaration = GetPageDeclaration(CurrentPage);
                        var internalPageWizardPage = m_CurrentWizard.GetPageDeclaration(m_CurrentWizard.CurrentPage);

                        // For example, if the outer wizard lands on a page whose declaration
                        // differs from the inner wizard's current page, one Back on the inner
                        // wizard puts the two in step again.
                        if (externalPageWizardPageDeclaration != internalPageWizardPage)
                            m_CurrentWizard.Navigate(ControlActions.Back);
                    }

                break;
            }

            base.OnAfterNavigate(e);
        }

        /// <summary>
        /// IsBuiltInPage compares against this property by reference, so it needs to return the
        /// same instance on every read.
        /// </summary>
        public abstract TitleWizardPage WelcomePage { get; }

        public override void Dispose()
        {
            if (null != m_CurrentWizard)
            {
                // The inner wizard is unhooked before it is disposed, so its teardown cannot reach
                // wizard_PageRemoved.
                HookWizardEvents(m_CurrentWizard, false);
                m_CurrentWizard.Dispose();
            }

            base.Dispose();
        }

        public override void Initialize(ScenarioDeclaration declaration)
        {
            // The welcome and choose pages are added before base.Initialize, so they become the
            // first two pages, ahead of any the base adds.
            m_ChoosePage = new ChooseScenarioPage();

            m_ChoosePage.Scenarios.AddRange(m_Scenarios);

            AddPage(WelcomePage);
            AddPage(m_ChoosePage);

            base.Initialize(declaration);
        }
    }
}
