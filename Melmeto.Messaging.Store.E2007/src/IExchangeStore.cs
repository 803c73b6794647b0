using System;
using System.Collections.Generic;
using System.Net;
using Melmeto.Diagnostics;

namespace Melmeto.Messaging.Store
{
    /// <summary>
    /// Exchange server versions a store can talk to. Exchange2007 is the name the Sent Items service uses for
    /// Exchange2007_SP1.
    /// </summary>
    public enum ExchangeVersion
    {
        Exchange2007_SP1,
        Exchange2010,
        Exchange2007 = Exchange2007_SP1
    }

    /// <summary>
    /// A mailbox store reached through Exchange Web Services: connected to a user's mailbox, it updates the user's
    /// Sent Items.
    /// </summary>
    public interface IExchangeStore
    {
        Version ServerVersion { get; }

        ExchangeVersion ExchangeVersion { get; }

        Uri Url { get; set; }

        NetworkCredential Credentials { get; set; }

        string ImpersonatedUserEmail { get; set; }

        void ConnectToMailbox(string email, bool allowRedirects);

        void UpdateSentItem(string emailSubject, DateTime dateSent, string characterSet, byte[] newData,
                            bool readFlag, string category, ICollection<string> recipients, Operation operation);

        void AddCategory(string categoryName, int categoryColor);
    }
}
