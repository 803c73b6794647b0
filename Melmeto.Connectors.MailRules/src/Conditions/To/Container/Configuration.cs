/*
 * Describes the To container condition, using the label from ToHelper.GetLabel. An empty
 * Containers set gives a generic sentence. Otherwise the sentence names ContainerName, escaped
 * with ReplaceMarkup inside an anchor in markup and quoted in plain text. ShowEditor routes
 * ToHelper.EditId to ToHelper's editor and other ids to the base editor.
 */
using System.Text;
using System.Windows.Forms;
using Melmeto.Connectors.MailRules.Conditions.People.Container;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.To.Container
{
    public class Configuration : People.Container.Configuration
    {
        public override string ToMiniMarkup()
        {
            var builder = new StringBuilder();
            // In the empty case the containers anchor wraps only the words Domain or
            // Organizational Unit and is closed in the same string.
            if (Containers.IsEmptySet)
            {
                builder.Append
                    (
                        string.Format
                        (
                            "The message is <a Name=\"{0}\">{1}</a> a member of a <a Name=\"{2}\">Domain or Organizational Unit</a>",
                            ToHelper.EditId,
                            ToHelper.GetLabel(this),
                            Configuration.PropertyNames.Containers
                        )
                    );
            }
            else
            {
                builder.Append
                    (
                        string.Format
                        (
                            "The message is <a Name=\"{0}\">{1}</a>  a member of ONE of the following Domains or Organizational Units: <a Name = \"{2}\">",
                            ToHelper.EditId,
                            ToHelper.GetLabel(this),
                            Configuration.PropertyNames.Containers
                        )
                    );
                // The anchor opened by the format string stays open until the container name is
                // appended, so the name itself is the link.
                builder.Append(ConditionConfiguration.ReplaceMarkup(ContainerName));
                builder.Append("</a>");
            }

            return builder.ToString();
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            if (Containers.IsEmptySet)
            {
                builder.Append(string.Format("The message is {0} a member of a Domain or Organizational Unit (OU)", ToHelper.GetLabel(this)));
            }
            else
            {
                builder.Append(string.Format("The message is {0} a member of ONE of the following Domains or Organizational Units: '", ToHelper.GetLabel(this)));
                // Plain text wraps the unescaped name in single quotes.
                builder.Append(ContainerName);
                builder.Append("'");
            }

            return builder.ToString();
        }

        /// <summary>
        /// The label link is checked before falling back to the base editor.
        /// </summary>
        public override DialogResult ShowEditor(string id)
        {
            if (id == ToHelper.EditId)
                return ToHelper.ShowEditor(this);

            return base.ShowEditor(id);
        }
    }
}
