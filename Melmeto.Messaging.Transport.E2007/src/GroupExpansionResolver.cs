using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Exchange.Data.Transport;

namespace Melmeto.Messaging.Transport.E2007
{
    /// <summary>
    ///     Functionality for resolving expanded groups.
    /// </summary>
    internal struct GroupExpansionResolver
    {
        #region Constants & Fields

        /// <summary>
        ///     The prefix of a history item which indicates that the item in the history
        ///     is an expanded distribution group.
        /// </summary>
        private const string HistoryExpandedGroups = "Expanded: ";

        /// <summary>
        ///    The name of the property under which recipient history is stored.
        /// </summary>
        private const string PropertyHistory = "Microsoft.Exchange.Transport.History";

        private readonly EnvelopeRecipient _mRecipient;

        #endregion

        #region Construction & Destruction

        /// <summary>
        ///     Creates an instance of <see cref="GroupExpansionResolver" />.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        ///     Thrown if <paramref name="recipient" /> is <c>null</c>.
        /// </exception>
        public GroupExpansionResolver(EnvelopeRecipient recipient)
        {
            if (recipient == null)
                throw new ArgumentNullException("recipient");

            _mRecipient = recipient;
        }

        /// <summary>
        ///     Returns a enumerable sequence of distribution group details.
        /// </summary>
        public IEnumerable<MailUser> GetExpandedGroups(string addressKind)
        {
	        object history;
	        // A recipient with no history property yields an empty sequence rather than throwing.
	        if (!_mRecipient.Properties.TryGetValue(PropertyHistory, out history))
		        yield break;

	        // Only a list of strings is understood; a history value of any other type is treated
	        // as having no expansions.
	        var itemCollection = history as IList<string>;
	        if (itemCollection == null)
		        yield break;

	        // Items that are not expansion entries map to null and are dropped, so the result
	        // keeps history order and holds only groups.
	        var expandedGroups = from item in itemCollection
	                             select ParseExpandedGroup(item, addressKind) into expandedGroup
	                             where expandedGroup != null
	                             select expandedGroup;
	        foreach (var expandedGroup in expandedGroups)
		        yield return expandedGroup;
        }

        private static MailUser ParseExpandedGroup(string item, string addressKind)
        {
            // The prefix match ignores case; null, empty and non-matching items give null.
            if (string.IsNullOrEmpty(item) || !item.StartsWith(HistoryExpandedGroups, StringComparison.OrdinalIgnoreCase))
                return null;

            // Only trailing whitespace is trimmed, so any space after the prefix's own space stays
            // part of the address.
            var address = item.Substring(HistoryExpandedGroups.Length).TrimEnd();
	        return MailUser.Create(SmtpMailAddress.Create(address), addressKind);
        }

        #endregion

    }
}
