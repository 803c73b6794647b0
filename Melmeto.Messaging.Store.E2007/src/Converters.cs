/*
 * Extension methods translate between the store's item identifiers and the Exchange Web Services
 * ones by carrying only the UniqueId string across. They also wrap a fetched Exchange item as a
 * StoreMessage bound to the given ExchangeStore.
 */
#region

using Microsoft.Exchange.WebServices.Data;

#endregion

namespace Melmeto.Messaging.Store.E2007
{
    /// <summary>
    ///   Common conversion methods between Exchange and Melmeto.Messaging.Store.E2007 classes
    /// </summary>
    internal static class Converters
    {
        internal static Microsoft.Exchange.WebServices.Data.ItemId ToExchange(this ItemId itemId)
        {
            return new Microsoft.Exchange.WebServices.Data.ItemId(itemId.UniqueId);
        }

        internal static ItemId FromExchange(this Microsoft.Exchange.WebServices.Data.ItemId itemId)
        {
            return new ItemId(itemId.UniqueId);
        }

        internal static StoreMessage FromExchange(this Microsoft.Exchange.WebServices.Data.Item item,
                                                  ExchangeStore store)
        {
            StoreMessage converted = null;
            // A null item yields null instead of reaching StoreMessage.Bind.
            if (item != null)
            {
                converted = StoreMessage.Bind(store, item);
            }
            return converted;
        }
    }
}
