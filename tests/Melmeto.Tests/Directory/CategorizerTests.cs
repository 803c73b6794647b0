/*
 * Tests CategorizerBase against the local test directory, with a categorizer keyed by mail
 * address. It builds one OR filter over all recipients and matches each returned entry back to a
 * recipient by its mail. The test expects the directory user's requested property to be cached,
 * and the address with no entry to reach ClassifyExternal.
 */
using System.Collections.Generic;
using System.Linq;
using Melmeto.DirectoryServices;
using Microsoft.Practices.EnterpriseLibrary.Caching;
using Microsoft.Practices.EnterpriseLibrary.Caching.BackingStoreImplementations;
using Xunit;

namespace Melmeto.Tests.DirectoryServices
{
	public class CategorizerTests : IClassFixture<DirectoryFixture>
	{
		public class Recipient : ICategorizable<string>
		{
			public Recipient(string address) { Key = address; }
			public string Key { get; set; }
			public LocalDirectoryEntry DirectoryEntry { get; set; }
		}

		/// <summary>Sorts recipients by mail address into directory users and outsiders, as the transport's categorizers do.</summary>
		private class MailCategorizer : CategorizerBase<string, Recipient>
		{
			/// <summary>
			/// The cache sits on a NullBackingStore, so entries live only in memory for this
			/// categorizer.
			/// </summary>
			private readonly ICacheManager cache = new CacheManager(new Cache(new NullBackingStore(), null), null, null);
			public readonly List<Recipient> External = new List<Recipient>();

			protected override ICacheManager Cache { get { return cache; } }
			protected override void ClassifyExternal(Recipient item) { External.Add(item); }
			protected override void ClassifyImpl(Recipient item) { }
			protected override bool ShouldLookup(Recipient item) { return true; }
			protected override string GetEntryKey(LocalDirectoryEntry entry, Recipient item) { return entry.Mail; }

			protected override string GetBatchLDAP(IEnumerable<Recipient> items)
			{
				// For two recipients this gives "(|", a mail clause for each, then ")": one search
				// covers the whole batch.
				return "(|" + string.Concat(items.Select(i => StandardQueries.HasAttributeValue(DirectoryAttributes.Mail, i.Key))) + ")";
			}

			protected override IEnumerable<CategorizedItem<string, Recipient>> GetCategorizedItems(IEnumerable<Recipient> items, LocalDirectoryEntrySet itemSet)
			{
				foreach (var item in items)
				{
					// FirstOrDefault gives null when no entry has this address, so the item is
					// passed on with no directory entry.
					var entry = itemSet.Cast<LocalDirectoryEntry>().FirstOrDefault(e => e.Mail == item.Key);
					yield return new CategorizedItem<string, Recipient>(item, item.Key, entry);
				}
			}
		}

		[Fact]
		public void LookupCachesDirectoryUsersAndClassifiesTheRest()
		{
			using (var categorizer = new MailCategorizer())
			{
				// The property is requested before Lookup so that GetCachedProperty can serve it
				// afterwards.
				categorizer.RequestCachedProperty("title");
				var alice = new Recipient("alice.green@melmeto.test");
				var outsider = new Recipient("someone@elsewhere.test");

				categorizer.Lookup(new[] { alice, outsider });

				Assert.True(categorizer.Contains("alice.green@melmeto.test"));
				Assert.Equal("Account Manager", categorizer.GetCachedProperty(alice, "title"));
				// Only the address without a directory entry is classified as external.
				Assert.Equal(new[] { outsider }, categorizer.External);
			}
		}
	}
}
