/*
 * List editor for allowed phrases that refuses a new phrase already present among the blocked
 * phrases of the assigned CustomWordsSettings.
 */
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.UI
{
    public class FilterGoodPhraseEditorControl : DataRecordListEditor<GoodFilterPhrase>
    {
        public FilterGoodPhraseEditorControl()
            : base()
        {
            EditViaAddRemove = true;
        }

        public CustomWordsSettings WordsSettings { get; set; }

        /// <summary>
        /// Compares the new phrase with each blocked phrase, ignoring case, so 'Free' is refused
        /// when 'FREE' is blocked. On the first match it cancels the add and shows a warning.
        /// WordsSettings must be assigned before any item is added, since its BlockList is read
        /// here.
        /// </summary>
        protected override void OnNewItemAdding(ItemsAddingEventArgs<GoodFilterPhrase> e)
        {
            foreach (var item in WordsSettings.BlockList)
            {
                if (item.Record.Equals(e.NewItem.Record, System.StringComparison.OrdinalIgnoreCase))
                {
                    e.Cancel = true;
                    MessageBox.Show(string.Format("The value '{0}' is already present in the collection of blocked phrases.", e.NewItem.Record), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    break;
                }
            }
        }
    }
}
