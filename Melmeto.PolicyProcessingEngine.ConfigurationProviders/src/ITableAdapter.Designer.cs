using System;
using System.Data;
using System.Data.Common;

namespace Melmeto.PolicyProcessingEngine.ConfigurationProviders
{
    public interface ITableAdapter : IDisposable
    {
        IDbDataAdapter Adapter { get; }
        bool ClearBeforeFill { get; set; }
        IDbCommand[] CommandCollection { get; }
        IDbConnection Connection { get; set; }
        IDbTransaction Transaction { get; set; }
        void Initialize();
    }
}
