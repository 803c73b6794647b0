/*
 * Wraps an Exchange Web Services FindItems result page behind the store's IFindItemsResults
 * interface. The paging properties pass straight through to the wrapped result. Items builds a
 * fresh collection on every read by converting each Exchange item with FromExchange against the
 * ExchangeStore given at construction, so each converted message is bound to that store.
 */
#region

using System.Collections.ObjectModel;
using Microsoft.Exchange.WebServices.Data;

#endregion

namespace Melmeto.Messaging.Store.E2007
{
    /// <summary>
    ///   See <see cref="IFindItemsResults" />
    /// </summary>
    public class FindItemsResults : IFindItemsResults<IItem>
    {
        #region  Private Fields and Constants

        private FindItemsResults<Item> internalResults;

        private ExchangeStore exchangeStore;

        #endregion

        #region  Constructors

        internal FindItemsResults(ExchangeStore store, FindItemsResults<Item> results)
        {
            exchangeStore = store;
            internalResults = results;
        }

        private Collection<IItem> GetItems(Collection<Item> internalItems)
        {
            Collection<IItem> outItems = new Collection<IItem>();
            // An empty page yields an empty collection rather than null.
            if ((internalResults != null) && (internalResults.Items.Count > 0))
            {
                foreach (Item item in internalResults.Items)
                {
                    // A null item becomes a null entry, since FromExchange returns null for it.
                    outItems.Add(item.FromExchange(exchangeStore));
                }
            }
            return outItems;
        }

        #endregion

        #region  Interface properties

        /// <summary>
        ///   See <see cref="IFindItemsResults" />
        /// </summary>
        public Collection<IItem> Items
        {
            // Each read converts again, so repeated reads return distinct collections.
            get { return GetItems(internalResults.Items); }
        }

        /// <summary>
        ///   See <see cref="IFindItemsResults" />
        /// </summary>
        public bool MoreAvailable
        {
            get { return internalResults.MoreAvailable; }
        }

        /// <summary>
        ///   See <see cref="IFindItemsResults" />
        /// </summary>
        public int? NextPageOffset
        {
            get { return internalResults.NextPageOffset; }
        }

        /// <summary>
        ///   See <see cref="IFindItemsResults" />
        /// </summary>
        public int TotalCount
        {
            get { return internalResults.TotalCount; }
        }

        #endregion
    }
}
