/*
 * Exposes a static entry point that takes a counter identifier as a Guid.
 */
using System;

namespace Melmeto.Capabilities.MailRules.AntiSpam
{
    internal class CounterCollectionClient
    {
        #region Methods
        internal static void IncrementCounter(Guid counterId)
        {
        }
        #endregion
    }
}
