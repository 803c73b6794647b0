/*
 * Wraps a data adapter with its command set, plus a settable connection and transaction, so
 * callers can assign a shared connection and transaction.
 */
using System;
using System.Data.Common;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data
{
    public interface ITableAdapter : IDisposable
    {
        void Initialize();
        DbConnection Connection { get; set; }
        DbDataAdapter Adapter { get; }
        DbCommand[] CommandCollection { get; }
        bool ClearBeforeFill { get; set; }
        DbTransaction Transaction { get; set; }
    }
}
