/*
 * Typed ListDatabase of GreyListEntry records whose constructors only forward their capacity
 * arguments. The greylisting filter keeps one verified and one unverified instance.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Greylisting
{
    public class GreyListDatabase : ListDatabase<GreyListEntry>
    {
        public GreyListDatabase(int maxEntries, int bucketSize)
            : base(maxEntries, bucketSize)
        {
        }

        public GreyListDatabase(int maxEntries)
            : base(maxEntries)
        {
        }

        public GreyListDatabase()
        { 
        }
    }
}
