/*
 * Carries the is/is-not choice for an Active Directory contact condition and edits it through a
 * two-option dialog. The choice is a property bag value whose default is IsIsNot.Is. ShowEditor
 * reacts only to an id whose context id is the IsIsNot property name.
 */
namespace Melmeto.Connectors.MailRules.Conditions.People.Contact
{
    using Melmeto.Common.UI;
    using Melmeto.Connectors.MailRules.Conditions.People.InsideOutside.UI;
    using Melmeto.Diagnostics;
    using System.Windows.Forms;

    public abstract class Configuration : MailRulesConditionConfiguration
    {
        public IsIsNot IsIsNot
        {
            get
            {
                // Read by unboxing, so the stored value must be an IsIsNot.
                return (IsIsNot)base.Properties[Configuration.PropertyNames.IsIsNot].Value;
            }
            set
            {
                base.Properties[Configuration.PropertyNames.IsIsNot].Value = value;
            }
        }

        public override DialogResult ShowEditor(string id)
        {
            // Any other id returns None without showing a form.
            if (base.GetContextId(id) == Configuration.PropertyNames.IsIsNot)
            {
                EditLocationForm form = new EditLocationForm();
                using (form)
                {
                    form.AddOption("Is an Active Directory contact", IsIsNot.Is);
                    form.AddOption("Is NOT an Active Directory contact", IsIsNot.IsNot);
                    // The dialog starts on the current choice, and its location label is blanked.
                    form.SelectedItem = this.IsIsNot;
                    form.StartPosition = FormStartPosition.CenterParent;
                    form.Text = "Active Directory Contact";
                    form.lblSenderLocation.Text = "";
                    using (new WaitCursor())
                    {
                        // IsIsNot is changed only when the dialog returns OK; any other outcome
                        // leaves it as it was and returns Cancel.
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            this.IsIsNot = (IsIsNot)form.SelectedItem;
                            return DialogResult.OK;
                        }
                    }
                    return DialogResult.Cancel;
                }
            }
            return DialogResult.None;
        }

        protected override void DefineProperties()
        {
            base.DefineProperties();
            base.DefineProperty(Configuration.PropertyNames.IsIsNot, typeof(IsIsNot), IsIsNot.Is);
        }

        public struct PropertyNames
        {
            public static string IsIsNot = "Connectors.MailRules.Conditions.People.IsIsNot";
        }
    }
}
