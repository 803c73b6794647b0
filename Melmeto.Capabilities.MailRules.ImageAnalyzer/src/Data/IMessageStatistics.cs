/*
 * Per-sender counters read and written by period and statistic type, separate long totals for each
 * type, and a modified flag.
 */
namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data
{
    public interface IMessageStatistics : IIdentifiableEntity
    {
        bool IsModified { get; }
        string Sender { get; set; }
        int this[MessageStatisticPeriod period, MessageStatisticType type] { get; set; }
        long GetTotal(MessageStatisticType type);
        void SetTotal(MessageStatisticType type, long value);
        void Reset();
    }
}
