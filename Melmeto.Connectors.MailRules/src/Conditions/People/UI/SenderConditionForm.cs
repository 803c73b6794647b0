/*
 * Editor page for a ConditionList. It hands its owner list to a ConditionSelector, supplies the
 * selector's headings itself, and offers optional check boxes for splitting the message, expanding
 * distribution lists and requiring all recipients to match. Initialize wires all of this up, so
 * the Show...Option properties must be set before it runs. The selector's add and remove events
 * are forwarded to empty virtual hooks that subclasses can override.
 */
using System;
using System.Windows.Forms;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.UI;
using Melmeto.Common.UI.DotNetBar.Controls;

namespace Melmeto.Connectors.MailRules.Conditions.People.UI
{
    /// <summary>
    /// <see cref="PagePanel"/> class that allows a
    /// <see cref="Melmeto.PolicyProcessingEngine.ConditionList"/> to be edited.
    /// </summary>
    public partial class SenderConditionForm : PagePanel<ConditionList>, IConditionBuilderResources
    {
        public bool ShowBifurcationOption { get; set; }

        /// <summary>
        /// Always reports false and ignores assignments, so the all-recipients box is hidden
        /// whenever Initialize runs.
        /// </summary>
        public bool ShowAllUsersOption
        {
            get { return false; }
            set{}
        }

        public bool ShowExpandGroupsOption { get; set; }

        public SenderConditionForm()
        {
            InitializeComponent();
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);
        }

        public override void Initialize()
        {
            base.Initialize();
            // Binds the conditions label to the list's Valid property, then passes this page as
            // the source of builder headings and the owner as the list to edit.
            SetControlProperty(conditionSelector.conditionsLabel, ConditionList.PropertyNames.Valid);
            conditionSelector.Resources = this;
            conditionSelector.Conditions = Owner;
            // Visibility is read only here, so changing the option properties after Initialize
            // neither shows nor hides the boxes.
            cbBifurcate.Visible = ShowBifurcationOption;
            cbAllRecipients.Visible = ShowAllUsersOption;

            cbExpandGroups.Visible = ShowExpandGroupsOption;
            // These two handlers keep the split box and the all-recipients box from being checked
            // at the same time.
            cbBifurcate.CheckedChanged += cbBifurcate_CheckedChanged;
            cbAllRecipients.CheckedChanged += cbAllRecipients_CheckedChanged;
        }

        /// <summary>
        /// Checking all recipients clears the split box. The change event this raises on the split
        /// box does nothing, because that box is now unchecked, so the handlers do not loop.
        /// Unchecking either box leaves the other alone.
        /// </summary>
        void cbAllRecipients_CheckedChanged(object sender, EventArgs e)
        {
            if(cbAllRecipients.Checked)
                cbBifurcate.Checked = false;
        }

        void cbBifurcate_CheckedChanged(object sender, EventArgs e)
        {
            if (cbBifurcate.Checked)
                cbAllRecipients.Checked = false;
        }

        public override string TabCaption
        {
            get { return "Select condition"; }
        }

        public override PPEObject PanelOwner
        {
            get { return Owner; }
        }

        #region Virtual methods
        /// <summary>
        /// Called just before the <see cref="Condition"/> object will be
        /// added to the <see cref="ConditionList"/>.
        /// </summary>
        protected virtual void AddingCondition(Condition condition)
        {
        }

        /// <summary>
        /// Called just after the <see cref="Condition"/> object has been
        /// added to the <see cref="ConditionList"/>.
        /// </summary>
        protected virtual void ConditionAdded(Condition condition)
        {
        }

        /// <summary>
        /// Called just before the <see cref="Condition"/> object will be
        /// removed from the <see cref="ConditionList"/>.
        /// </summary>
        protected virtual void RemovingCondition(Condition condition)
        {
        }

        /// <summary>
        /// Called just after the <see cref="Condition"/> object has been
        /// removed from the <see cref="ConditionList"/>.
        /// </summary>
        protected virtual void ConditionRemoved(Condition condition)
        {
        }
        #endregion

        #region IConditionBuilderResources Members

        /// <summary>
        /// These headings are what this page supplies as IConditionBuilderResources; Initialize
        /// assigns the page to the selector's Resources.
        /// </summary>
        public string ConditionBuilderHeading
        {
            get { return "Policy applies to messages where:"; }
        }

        public string ExceptionBuilderHeading
        {
            get { return "Policy DOES NOT apply to messages where:"; }
        }

        public string UniversalConditionBuilderHeading
        {
            get { return "Policy applies to all messages."; }
        }

        #endregion

        /// <summary>
        /// Each selector event handler passes the affected condition to the matching virtual hook,
        /// before or after the add or remove.
        /// </summary>
        private void conditionSelector_BeforeAddCondition(object sender, ConditionEventArgs e)
        {
            AddingCondition(e.Condition);
        }

        private void conditionSelector_AfterAddCondition(object sender, ConditionEventArgs e)
        {
            ConditionAdded(e.Condition);
        }

        private void conditionSelector_BeforeRemoveCondition(object sender, ConditionEventArgs e)
        {
            RemovingCondition(e.Condition);
        }

        private void conditionSelector_AfterRemoveCondition(object sender, ConditionEventArgs e)
        {
            ConditionRemoved(e.Condition);
        }
    }
}
