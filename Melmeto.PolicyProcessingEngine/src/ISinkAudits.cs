using Melmeto.Compression.FileSystem;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// this service listener determines wether the
    /// state of audits should be sinked to the specified location
    /// </summary>
    public interface ISinkAudits
    {
        /// <summary>
        /// Audits the specified audit block.
        /// </summary>
        /// <param name="auditBlock">The audit block.</param>
        void Audit(string auditBlock);
        /// <summary>
        /// Determines whether [is audit enabled] [the specified config].
        /// </summary>
        /// <param name="config">The config.</param>
        /// <returns>
        /// 	<c>true</c> if [is audit enabled] [the specified config]; otherwise, <c>false</c>.
        /// </returns>
        bool IsAuditEnabled(MelmetoConfiguration config);
    }
}
