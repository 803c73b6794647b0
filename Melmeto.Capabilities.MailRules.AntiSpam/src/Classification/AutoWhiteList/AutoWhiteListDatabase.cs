/*
 * List database holding auto allow list entries; one constructor passes maxEntries to the base,
 * and the other uses the base default.
 */
using Melmeto.IO;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteList
{
    public class AutoWhiteListDatabase : ListDatabase<AutoWhiteListEntry>
    {
        public AutoWhiteListDatabase(int maxEntries) : base(maxEntries)
        {
        }

        public AutoWhiteListDatabase() : base()
        {
        }
    }
}
