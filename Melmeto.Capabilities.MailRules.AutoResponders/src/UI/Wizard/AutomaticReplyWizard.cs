/*
 * Runs the automatic reply scenario. InitializeOwner gives a new policy its defaults: replies
 * enabled, sent to the original sender, subject prefixed by one space, and a weekly schedule added
 * to the date pattern. Leaving the date range page with Next adds the advanced schedule page or
 * removes it, depending on the chosen pattern style. Finish clears the advanced schedules unless
 * that style is selected.
 */
using System;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AutoResponders.Templates;
using Melmeto.Common.UI.Wizard;
using Melmeto.Data.Templates.Interfaces;
using Melmeto.Common.UI.Editors;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
    public class AutomaticReplyWizard : AutoResponderScenarioWizard
    {
        /// <summary>
        /// Ids of the scenario's panel declarations: the date range page is recognised by its
        /// declaration id, and the advanced schedule page is looked up by its id.
        /// </summary>
        private static readonly Guid s_DateRangePanelId = new Guid("8CCC116D-A986-4913-9B60-9BE27111D5AD");
        private static readonly Guid s_AdvancedSchedulePanelId =
            new Guid("7BC0E755-B618-4F00-8493-775288395F5A");

        const string curlyFieldMessageSubject = "{Message Subject}";

        /// <summary>
        /// Looked up from the scenario on first use and cached.
        /// </summary>
        private PanelDeclaration m_AdvancedSchedulePanelDeclaration;


        public AutomaticReplyWizard(Policy owner) : base(owner)
        {

        }

        /// <summary>
        /// The advanced schedule page is wanted only when the date pattern uses the AdvanceSchedule
        /// style.
        /// </summary>
        private bool ShowAdvancedSchedulePage()
        {
            return Owner.DatePattern.PatternStyle
                   == NewDatePattern.DatePatternStyle.Advanced;
        }


        private PanelDeclaration AdvancedSchedulePanelDeclaration
        {
            get
            {
                return m_AdvancedSchedulePanelDeclaration ??
                    (m_AdvancedSchedulePanelDeclaration =
                    Scenario.PanelDeclarations[s_AdvancedSchedulePanelId]);
            }
        }

    
        protected override void OnBeforeNavigate(
            WizardNavigateEventArgs e)
        {
            switch (e.Action)
            {
                case ControlActions.Next:

                    var panelDeclaration = GetPageDeclaration(e.CurrentPage);

                    // The page list is only adjusted when Next is pressed on the date range page,
                    // where the pattern style is chosen.
                    if (panelDeclaration.Id == s_DateRangePanelId)
                    {
                        var advanceSchedulePage =
                            GetWizardPage(AdvancedSchedulePanelDeclaration);

                        if (ShowAdvancedSchedulePage())
                        {
                            // A null Controller means the page is not in the wizard yet; this
                            // check keeps it from being added twice when the user goes back and
                            // forward again.
                            if (advanceSchedulePage.Controller == null)
                            {
                                // Inserting the page before the upcoming page makes it the next
                                // page shown.
                                e.CurrentPage.Controller.AddPageBefore(advanceSchedulePage,
                                                                       e.NextPage);
                            }
                        }
                        else
                        {
                            // The page is removed only if it was added, so choosing a simple
                            // pattern twice does nothing.
                            if (advanceSchedulePage.Controller != null)
                            {
                                e.CurrentPage.Controller.RemovePage(advanceSchedulePage);
                            }
                        }

                        // The form is refreshed only while it is shown, so the changed page list
                        // takes effect.
                        if (ShowForm)
                        {
                            WizardForm.RefreshWizard();
                        }
                    }

                    break;

                case ControlActions.Finish:
                    var datePattern = Owner.DatePattern;
                    if (datePattern.PatternStyle
                        != NewDatePattern.DatePatternStyle.Advanced)
                    {
                        // Without this, the schedule added in InitializeOwner would be saved with
                        // a date pattern that does not use it.
                        datePattern.AdvancedSchedules.Clear();
                    }
                    break;
            }

            // The base navigation runs after the page list has been adjusted, so it sees the
            // inserted or removed page.
            base.OnBeforeNavigate(e);
        }

        public override void InitializeOwner()
        {
            base.InitializeOwner();

            var configuration = (AutoResponderCapabilityConfiguration)Owner.Configuration;

            var autoReplyOptions = configuration.AutoReplyOptions;
            autoReplyOptions.Enabled = true;
            // The default subject is " {Message Subject}"; it ends with the field without
            // equalling it, so SubjectPage shows it as prepend mode with a single-space prefix. A
            // weekly schedule is then always added to the date pattern; Finish clears it unless
            // the advanced schedule style is chosen.
            autoReplyOptions.RecipientOption.SendToOriginalSender = true;
            // ReSharper disable StringLiteralTypo
            autoReplyOptions.ContentOption.Subject = @" " + curlyFieldMessageSubject;
            // ReSharper restore StringLiteralTypo

            var datePattern = Owner.DatePattern;
        
            // ReSharper disable StringLiteralTypo
            WeeklySchedule newSchedule = new WeeklySchedule
            {
                Name = "Automatic Response Schedule"
            };
            // ReSharper restore StringLiteralTypo
           

            datePattern.AdvancedSchedules.Add(newSchedule);
        }
    }
}
