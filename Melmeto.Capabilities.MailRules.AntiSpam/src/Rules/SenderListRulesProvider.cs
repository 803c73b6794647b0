/*
 * Base for providers that hold a list of sender entries and edit the exemption lists of the other
 * spam filters on the entries' behalf. The four filter providers are found lazily: the first
 * access to any of them while its field is null scans the sibling features and fills every field
 * it can. AddRecord, RemoveRecord and GetRecord work on any filter list of DataRecord items,
 * matching the Record text while ignoring case. SenderListAccount's Sync properties call them to
 * keep those lists in step with an entry.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    /// <summary>
    /// Base class for rules providers that hold a list of sender accounts.
    /// </summary>
    public abstract class SenderListRulesProvider : RulesProvider
    {
        
        /// <summary>
        /// a flag to indicate whether UI is being updated or not.
        /// </summary>
        protected bool isUpdating;

        #region Constructors...
        public SenderListRulesProvider()
        { }

        public SenderListRulesProvider(Configuration configuration)
            : base(configuration)
        { }
        #endregion Constructors...

        #region Providers...

        /// <summary>
        /// Not serialised; it is located again from the configuration at runtime.
        /// </summary>
        [XmlIgnore]
        internal Classification.Exchange.Senders.SenderFilter SenderFilter
        {
            get
            {
                // While no such provider exists, every access scans again and returns null.
                if (senderFilter == null)
                    FindClassificationProviders(); // lets do some detective work
                return senderFilter;
            }
        }

        private Classification.Exchange.Senders.SenderFilter senderFilter;

        [XmlIgnore]
        internal Classification.Exchange.Content.ContentFilter ContentFilterProvider
        {
            get
            {
                if (contentFilterProvider == null)
                    FindClassificationProviders(); // lets do some detective work
                return contentFilterProvider;
            }
        }

        [XmlIgnore]
        internal Classification.Exchange.SenderId.SenderIdFilter SenderIdFilterProvider
        {
            get
            {
                if (senderIdFilterProvider == null)
                    FindClassificationProviders(); // lets do some detective work
                return senderIdFilterProvider;
            }
        }

        /// <summary>
        /// Located by the same scan as the other three providers.
        /// </summary>
        [XmlIgnore]
        internal Classification.Commtouch.CommtouchFilter CommtouchFilterProvider
        {
            get
            {
                if (commtouchFilter == null)
                    FindClassificationProviders(); // lets do some detective work
                return commtouchFilter;
            }
        }

        private Classification.Commtouch.CommtouchFilter commtouchFilter;
        private Classification.Exchange.Content.ContentFilter contentFilterProvider;
        private Classification.Exchange.SenderId.SenderIdFilter senderIdFilterProvider;

        #endregion Providers...

        #region Accounts...
        /// <summary>
        /// A collection of sender accounts
        /// </summary>
        [XmlIgnore]
        public abstract PPEObjectCollection<SenderListAccount> Accounts
        {
            // Each concrete provider supplies its own collection of entries.
            get;
        }

        internal void AddRecord<T>(PPEObjectCollection<T> collection, string recordToAdd) where T : DataRecord, new()
        {
            // Removing first keeps one record per address: adding 'example.com' while
            // 'Example.COM' is present leaves a single record with the new spelling.
            RemoveRecord(collection, recordToAdd);

            collection.Add(new T { Record = recordToAdd});
        }

        internal void RemoveRecord<T>(PPEObjectCollection<T> collection, string record) where T : DataRecord
        {
            // Only the first match, ignoring case, is removed.
            var foundRecord = collection.Find(dr => dr.Record.Equals(record, StringComparison.OrdinalIgnoreCase));
            if (foundRecord != null)
                collection.Remove(foundRecord);
        }

        internal T GetRecord<T>(PPEObjectCollection<T> collection, string record) where T : DataRecord
        {
            // Returns null when no record matches; the Sync getters test for that null.
            return collection.Find(dr => dr.Record.Equals(record, StringComparison.OrdinalIgnoreCase));
        }

        #endregion Accounts...

        /// <summary>
        /// Searches every feature under the parent of this provider's feature for a classification
        /// configuration and assigns providers by type. When several providers of one type exist,
        /// the last one seen is kept.
        /// </summary>
        private void FindClassificationProviders()
        {
            foreach (var feature in Configuration.Feature.Parent.Features)
            {
                if (feature.Configuration is Classification.Configuration)
                {
                    var classificationConfiguration = feature.Configuration as Classification.Configuration;
                    foreach (var provider in classificationConfiguration.AllProviders)
                    {
                        // The checks are independent, so one provider object is assigned to every
                        // field whose type it matches.
                        if (provider is Classification.Exchange.Senders.SenderFilter)
                            senderFilter = provider as Classification.Exchange.Senders.SenderFilter;
                        if (provider is Classification.Exchange.Content.ContentFilter)
                            contentFilterProvider = provider as Classification.Exchange.Content.ContentFilter;
                        if (provider is Classification.Exchange.SenderId.SenderIdFilter)
                            senderIdFilterProvider = provider as Classification.Exchange.SenderId.SenderIdFilter;
                        if (provider is Classification.Commtouch.CommtouchFilter)
                            commtouchFilter = provider as Classification.Commtouch.CommtouchFilter;
                    }
                }
            }
        }
    }
}
