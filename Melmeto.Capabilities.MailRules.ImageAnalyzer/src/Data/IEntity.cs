/*
 * Base contract for stored records: each belongs to a data context, may be read-only, and can
 * accept or reject pending changes.
 */
using System.ComponentModel;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data
{
    public interface IEntity : ISupportInitialize
    {
        ISuspiciousMessageDataContext DataContext { get; }
        bool ReadOnly { get; }
        void AcceptChanges();
        void RejectChanges();
    }
}
