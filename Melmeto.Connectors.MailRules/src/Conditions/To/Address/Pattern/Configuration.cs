/*
 * Describes a recipient address pattern condition in plain text and in mini markup, filling in the
 * label that ToHelper.GetLabel returns for this configuration. In mini markup the label anchor is
 * named ToHelper.EditId. ShowEditor sends that id to ToHelper's editor and every other id to the
 * base editor.
 */
using System.Windows.Forms;
using Melmeto.Connectors.MailRules.Conditions.People.Address.Pattern;

namespace Melmeto.Connectors.MailRules.Conditions.To.Address.Pattern
{
    public class Configuration : People.Address.Pattern.Configuration
    {
        protected override string EmptyToStringPreamble
        {
            get { return string.Format("The {0} address matches one or more patterns", ToHelper.GetLabel(this)); }
        }

        /// <summary>
        /// Case-insensitivity, trigger removal and word-and-phrase matching are all reported as
        /// unavailable for address patterns.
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
        /// The label anchor is handled by ToHelper's editor; the patterns anchor, named by
        /// ListPropertyName, falls through to the base editor.
        /// </summary>
        protected override string EmptyToMiniMarkupPreamble
        {
            get 
            { 
                return string.Format
                    (
                        "The <a Name=\"{0}\">{1}</a> address matches one or more <a Name=\"{2}\">patterns</a>", 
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
                // Any Logic other than And yields the ANY wording.
                if (Logic == PolicyProcessingEngine.Logic.And)
                    return string.Format("The {0} address matches ALL of the following patterns: ", ToHelper.GetLabel(this));
                
                return string.Format("The {0} address matches ANY of the following patterns: ", ToHelper.GetLabel(this));
            }
        }

        protected override string NotEmptyToMiniMarkupPreamble
        {
            get
            {
                // Unlike the empty preamble, this one carries only the label anchor and no
                // patterns anchor.
                if (Logic == PolicyProcessingEngine.Logic.And)
                    return string.Format
                        (
                            "The <a Name=\"{0}\">{1}</a> address matches ALL of the following patterns: ", 
                            ToHelper.EditId, 
                            ToHelper.GetLabel(this)
                        );
                else
                    return string.Format
                        (
                            "The <a Name=\"{0}\">{1}</a> address matches ANY of the following patterns: ", 
                            ToHelper.EditId, 
                            ToHelper.GetLabel(this)
                        );
            }
        }

        public override DialogResult ShowEditor(string id)
        {
            if (id == ToHelper.EditId)
                return ToHelper.ShowEditor(this);

            return base.ShowEditor(id);
        }
    }
}
