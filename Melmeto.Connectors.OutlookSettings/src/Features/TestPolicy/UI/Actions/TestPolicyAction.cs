/*
 * Runs a policy test from a management-console action. When the action fires, the current feature
 * input is validated into a fresh property-to-result dictionary, and the nested results wrapper
 * decides whether the run may go ahead. On success, a new feature implementation is created, bound
 * to the owning feature and executed. On failure, the invalid entries are formatted into a warning
 * instead. Every message goes through ShowMessage, which picks the console dialog or a Windows
 * Forms box depending on whether a snap-in is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.Connectors.OutlookSettings.Resources;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.Actions
{
    /// <summary>
    /// The input given at construction is kept for the action's lifetime, and each firing repeats
    /// the whole validate-then-execute sequence.
    /// </summary>
    public class TestPolicyAction : FeatureAction
    {

        #region Nested Helpers

        /// <summary>
        /// Wraps one validation pass over the test input. It answers IsValid and formats the
        /// invalid entries for display.
        /// </summary>
        private class TestPolicyValidationResults
        {
            /// <summary>
            /// An empty dictionary is accepted, and then IsValid is true and ToString returns an
            /// empty string.
            /// </summary>
            public TestPolicyValidationResults(IDictionary<PPEProperty, ValidationResult> results)
            {
                if (results == null)
                {
                    throw new System.ArgumentNullException("results");
                }

                Results = results;
            }

            /// <summary>
            /// Excluded counts as invalid in the message text, but IsValid ignores Excluded.
            /// </summary>
            static Boolean IsInvalid(ValidationResult result)
            {
                // This predicate chooses which entries ToString lists, so it can report
                // ShowInvalid entries even when IsValid is true.
                return (result.Validity == Validity.Invalid)
                        || (result.Validity == Validity.Invalid)
                        || (result.Validity == Validity.ShowInvalid);
            }

            #region Properties

            /// <summary>
            /// Set only by the constructor, so the dictionary reference never changes after
            /// construction.
            /// </summary>
            public IDictionary<PPEProperty, ValidationResult> Results
            {
                get;
                private set;
            }

            /// <summary>
            /// Stays null until IsValid is first read, and then holds that answer. Entries added to
            /// Results afterwards do not change it.
            /// </summary>
            Boolean? m_IsInvalid;
            /// <summary>
            /// Computed once and cached. True when no result is None or Invalid, which includes an
            /// empty result set.
            /// </summary>
            public Boolean IsValid
            {
                get
                {
                    if (m_IsInvalid.HasValue == false)
                    {
                        // Counts the entries whose Validity is Invalid, and a count of zero means
                        // valid. For example, {A: ShowInvalid, B: other} counts 0, so the run
                        // proceeds; {A: Invalid} counts 1, so it is blocked.
                        m_IsInvalid = (Results.Values.Count((result) => (result.Validity == Validity.Invalid)
                                                                        || (result.Validity == Validity.Invalid))
                                       == 0);
                    }

                    return (Boolean)m_IsInvalid;
                }
            }

            #endregion

            #region Methods

            public override String ToString()
            {
                // The capacity is only a starting estimate of 32 characters per entry.
                StringBuilder sb = new StringBuilder(32 * Results.Count);

                // Entries come out in the dictionary's enumeration order, and each selected
                // property is looked up again by key for its result.
                foreach (PPEProperty property in Results.Keys.Where(
                                                    (property) =>
                                                    {
                                                        return IsInvalid(Results[property]);
                                                    }))
                {
                    // Each invalid property becomes "name : description" followed by a blank line.
                    sb.AppendFormat("{0} : {1}", property.UserFriendlyName, Results[property].Description);
                    sb.AppendLine();
                    sb.AppendLine();
                }

                return sb.ToString();
            }

            #endregion

        }

        #endregion

        /// <summary>
        /// Never null after construction. Its Instance is validated afresh on every run.
        /// </summary>
        IPPEFeatureInput m_Message;

        #region Constructor

        public TestPolicyAction(Feature owner, IPPEFeatureInput message)
            : base( owner, 
                    Strings.captionActionTestPolicyRun, 
                    Strings.descriptionActionTestPolicyRun, 
                    Icons.User, 
                    ConsoleActionType.CustomAction )
        {
            // The input is required because every run validates it before executing.
            if (message == null) throw new ArgumentNullException("message");
            this.m_Message = message;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Validates first. Only when the input is valid is a fresh implementation created and
        /// executed for this feature.
        /// </summary>
        void RunTestPolicy()
        {
            // A new wrapper is built for each run, so the cached IsValid answer lasts only for
            // this one run.
            TestPolicyValidationResults validation = IsInputValid();
            if (validation.IsValid)
            {
                // The implementation is created from the owner's parent, and the feature must be
                // assigned before Execute is called.
                IPPEFeatureImplementation implementation = Owner.Provider.CreateFeatureImplementation(Owner.Parent);
                implementation.Feature = this.Owner;
                try
                {
                    // Only FeatureImplementationException is handled here. Any other exception
                    // propagates out through OnActionFired.
                    implementation.Execute();
                }
                catch (FeatureImplementationException ex)
                {
                    // The user sees the generic warning before the exception is logged, and the
                    // exception details do not appear in the dialog.
                    ShowMessage(
                                    Strings.errorCannotRunTestRules,
                                    MessageBoxIcon.Warning,
                                    MessageBoxButtons.OK);
                    
                    Log.LogError(ex);
                }
            }
            else
            {
                // Receives the "name : description" lines built by the results wrapper.
                ShowValidationErrors(validation.ToString());
            }
        }

        TestPolicyValidationResults IsInputValid()
        {
            // Validate is handed this empty dictionary to populate, and then the dictionary is
            // wrapped as it is.
            Dictionary<PPEProperty, ValidationResult> results = new Dictionary<PPEProperty, ValidationResult>();
            m_Message.Instance.Validate(results);

            return new TestPolicyValidationResults(results);
        }

        void ShowValidationErrors(String validationErrors)
        {
            // The collected error text is passed as the argument for the resource format string.
            ShowMessage( String.Format( Strings.
                                       messageTestPolicyRulesInvalidConfiguration
                                        , validationErrors),
                            MessageBoxIcon.Warning,
                            MessageBoxButtons.OK);
        }

        /// <summary>
        /// Uses the console's dialog service when running inside the snap-in, otherwise a plain
        /// Windows Forms message box.
        /// </summary>
        DialogResult ShowMessage(string message, MessageBoxIcon icon, MessageBoxButtons buttons)
        {
            DialogResult result = DialogResult.None;

            Melmeto.ManagementConsole.SnapIn snapIn = this.SnapIn;

            // Without a snap-in, the dialog falls back to MessageBox. Both branches use the
            // application's product name as the caption.
            if (snapIn != null)
            {
                result = snapIn.Console.ShowDialog(new Melmeto.ManagementConsole.Advanced.MessageBoxParameters()
                {
                    Buttons = buttons,
                    Caption = Application.ProductName,
                    Icon = icon,
                    Text = message
                });
            }
            else
            {
                result = System.Windows.Forms.MessageBox.Show(message, Application.ProductName, buttons, icon);
            }
            return result;
        }

        #endregion

        #region Overrides

        protected override void OnActionFired(EventArgs e)
        {
            // The base handling runs first, and the test runs afterwards, synchronously on the
            // calling thread.
            base.OnActionFired(e);

            RunTestPolicy();
        }

        #endregion

    }
}
