/*
 * Describes a recipient address character-sequence condition in plain text and in mini markup,
 * inserting the label that ToHelper.GetLabel returns for this configuration. The mini-markup label
 * anchor is named ToHelper.EditId. ShowEditor routes that id to ToHelper's editor and any other id
 * to the base editor.
 */
using System.Windows.Forms;
using Melmeto.Connectors.MailRules.Conditions.People.Address.Text;

namespace Melmeto.Connectors.MailRules.Conditions.To.Address.Text
{
	public class Configuration : People.Address.Text.Configuration
	{
        protected override string EmptyToStringPreamble
        {
            get { return string.Format("The {0} address contains specific character sequences", ToHelper.GetLabel(this)); }
        }

        /// <summary>
        /// All three matching options (case-insensitivity, trigger removal and word-and-phrase
        /// matching) are reported as unavailable.
        /// </summary>
        protected override bool CanIgnoreCase
        {
            get { return false; }
        }

        protected override bool CanRemoveTrigger
        {
            get { return false; }
        }

        protected override bool CanMatchWordsAndPhrases
        {
            get { return false; }
        }

        /// <summary>
        /// The label anchor goes to ToHelper's editor; the character-sequences anchor, named by
        /// ListPropertyName, falls through to the base editor.
        /// </summary>
        protected override string EmptyToMiniMarkupPreamble
        {
            get 
            { 
                return string.Format
                    (
                        "The <a Name=\"{0}\">{1}</a> address contains specific <a Name=\"{2}\">character sequences</a>", 
                        ToHelper.EditId, 
                        ToHelper.GetLabel(this), 
                        ListPropertyName
                    );
            }
        }

        protected override string NotEmptyToStringPreamble
        {
            get
            {
                // Only Logic And gives the ALL wording; every other value gives ANY.
                if (Logic == PolicyProcessingEngine.Logic.And)
                    return string.Format("The {0} address contains ALL of the following character sequences: ", ToHelper.GetLabel(this));
                
                return string.Format("The {0} address contains ANY of the following character sequences: ", ToHelper.GetLabel(this));
            }
        }

        protected override string NotEmptyToMiniMarkupPreamble
        {
            get
            {
                // These preambles anchor only the label; the sequences themselves are not wrapped
                // in a list anchor here.
                if (Logic == PolicyProcessingEngine.Logic.And)
                    return string.Format
                        (
                            "The <a Name=\"{0}\">{1}</a> address contains ALL of the following character sequences: ", 
                            ToHelper.EditId, 
                            ToHelper.GetLabel(this)
                        );
                else
                    return string.Format
                        (
                            "The <a Name=\"{0}\">{1}</a> address contains ANY of the following character sequences: ", 
                            ToHelper.EditId, 
                            ToHelper.GetLabel(this)
                        );
            }
        }

        /// <summary>
        /// Checking EditId first keeps the label link from reaching the base editor.
        /// </summary>
        public override DialogResult ShowEditor(string id)
        {
            if (id == ToHelper.EditId)
                return ToHelper.ShowEditor(this);

            return base.ShowEditor(id);
        }
	}
}
