/*
 * Base for console actions that validate a feature object when fired. After the base handling
 * runs, Validate collects each property's result from ValidationInstance into a fresh dictionary.
 * The results are stored for subclasses to read.
 */
using System.Collections.Generic;
using System.Drawing;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.Actions
{
    public abstract class ValidateFeatureAction : FeatureAction
    {
        private ValidateFeatureActionResults m_Results;

        protected ValidateFeatureAction(Feature owner, string name, string description, Icon icon, ConsoleActionType actionType)
            : base(owner, name, description, icon, actionType)
        {
        }

        private ValidateFeatureActionResults Validate()
        {
            PPEObject instance = ValidationInstance;

            Dictionary<PPEProperty, ValidationResult> results =
                new Dictionary<PPEProperty, ValidationResult>();

            // A null instance leaves the dictionary empty, which the results class reports as
            // valid.
            if (instance != null)
                instance.Validate(results);

            return new ValidateFeatureActionResults(results);
        }

        protected override void OnActionFired(System.EventArgs e)
        {
            base.OnActionFired(e);

            m_Results = Validate();
        }

        protected ValidateFeatureActionResults ValidationResults
        {
            // Null until the action has fired once; each firing replaces it with a new result.
            get { return m_Results; }
        }

        protected abstract PPEObject ValidationInstance { get; }
    }
}
