// Own engine code: the conditions page of a policy, written from its callers (027 and 041 first-use wizards).
using System.Windows.Forms;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.UI;

namespace Melmeto.Console
{
    using Melmeto.Console.Elements;

    /// <summary>
    /// The conditions page of a policy: the condition selector of the policy wizard, on the
    /// policy's condition list. The selector edits the list in place.
    /// </summary>
    public class PolicyConditionPanel : PagePanel<Policy>
    {
        private ConditionSelector conditionSelector;

        public override string TabCaption
        {
            get { return "Conditions"; }
        }

        public override PPEObject PanelOwner
        {
            get { return Owner == null ? null : Owner.Conditions; }
        }

        public override void Initialize()
        {
            base.Initialize();
            conditionSelector = new ConditionSelector { Name = "conditionSelector", Dock = DockStyle.Fill };
            Controls.Add(conditionSelector);
            SetControlProperty(conditionSelector.conditionsLabel, ConditionList.PropertyNames.Valid);
            conditionSelector.Resources = Owner.Capability.Connector.Settings.Resources as IConditionBuilderResources;
            conditionSelector.Conditions = Owner.Conditions;
        }
    }
}
