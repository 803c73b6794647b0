/*
 * Describes the To contact condition in plain text and in mini markup, where the label anchor is
 * named ToHelper.EditId. ShowEditor sends that id to ToHelper's editor and other ids to the base
 * editor.
 */
using System.Windows.Forms;
using Melmeto.Connectors.MailRules.Conditions.People.Contact;

namespace Melmeto.Connectors.MailRules.Conditions.To.Contact
{
    public class Configuration : People.Contact.Configuration
    {
        public override string ToMiniMarkup()
        {
            // Neither text depends on other settings; only the label varies.
            return string.Format
                (
                    "The message is <a Name=\"{0}\">{1}</a> an Active Directory contact",
                    ToHelper.EditId,
                    ToHelper.GetLabel(this)
                );
        }

        public override string ToString()
        {
            return string.Format("The message is {0} an Active Directory contact", ToHelper.GetLabel(this));
        }

        public override DialogResult ShowEditor(string id)
        {
            if (id == ToHelper.EditId)
                return ToHelper.ShowEditor(this);

            return base.ShowEditor(id);
        }
    }
}
