/*
 * List editor for blocked phrases that refuses a new phrase already present among the allowed
 * phrases of the assigned CustomWordsSettings.
 */
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.UI
{
    public class FilterBadPhraseEditorControl : DataRecordListEditor<BadFilterPhrase>
    {
        public FilterBadPhraseEditorControl()
            : base()
        {
            EditViaAddRemove = true;
        }

        public CustomWordsSettings WordsSettings { get; set; }

        /// <summary>
        /// Compares the new phrase with each allowed phrase, ignoring case, so 'Offer' is refused
        /// when 'offer' is allowed. On the first match it cancels the add and shows a warning.
        /// WordsSettings must be assigned before any item is added, since its WhiteList is read
        /// here.
        /// </summary>
        protected override void OnNewItemAdding(ItemsAddingEventArgs<BadFilterPhrase> e)
        {
            foreach (var item in WordsSettings.WhiteList)
            {
                if (item.Record.Equals(e.NewItem.Record, System.StringComparison.OrdinalIgnoreCase))
                {
                    e.Cancel = true;
                    MessageBox.Show(string.Format("The value '{0}' is already present in the collection of allowed phrases.", e.NewItem.Record), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    break;
                }
            }
        }
    }
}
