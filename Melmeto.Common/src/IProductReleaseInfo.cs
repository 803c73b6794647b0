using System;

namespace Melmeto.Common
{
    /// <summary>
    /// Enables release information for a product.
    /// </summary>
    public interface IProductReleaseInfo
    {
        /// <summary>
        /// Gets the release id.
        /// </summary>
        /// <value>
        /// The release id.
        /// </value>
        Guid ReleaseId { get; }

        /// <summary>
        /// Gets the release family.
        /// </summary>
        /// <value>
        /// The release family.
        /// </value>
        string ReleaseFamily { get; }

        /// <summary>
        /// Gets a value indicating whether [trial disabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [trial disabled]; otherwise, <c>false</c>.
        /// </value>
        bool TrialDisabled { get; }
    }
}
