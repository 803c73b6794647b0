/*
 * Turns an EWS folder search result into an eagerly built list of Folder objects for an
 * ExchangeStore. The constructor converts every returned folder. Where a folder's id appears in
 * the supplied map, that id is swapped for one built from the well-known folder name, so callers
 * see well-known ids instead of raw ones.
 */
using System.Collections.Generic;
using System.Linq;

namespace Melmeto.Messaging.Store.E2007
{
	public class FindFoldersResults : IEnumerable<Folder>
	{
		private readonly List<Folder> innerList = new List<Folder>();

		internal FindFoldersResults(ExchangeStore store, Microsoft.Exchange.WebServices.Data.FindFoldersResults exchangeResults, Dictionary<FolderId, WellKnownFolderName> knownFolders)
		{
			this.ExchangeResults = exchangeResults;
			this.Store = store;
			this.KnownFolders = knownFolders;

			LoadFolders();
		}

		public IEnumerable<Folder> Folders
		{
			get { return this.innerList; }
		}

		private Microsoft.Exchange.WebServices.Data.FindFoldersResults ExchangeResults
		{
			get;
			set;
		}

		private Dictionary<FolderId, WellKnownFolderName> KnownFolders
		{
			get;
			set;
		}

		private ExchangeStore Store
		{
			get;
			set;
		}

		private void LoadFolders()
		{
			foreach (Folder folder in ExchangeResults.Folders.Select(exchangeFolder => Converters.FromExchange(exchangeFolder)))
			{
				// The lookup key is the id after conversion, so the map must be keyed by converted
				// FolderId values for a match to happen.
				if (KnownFolders.ContainsKey(folder.FolderId))
				{
					folder.FolderId = new FolderId(KnownFolders[folder.FolderId]);
				}

				innerList.Add(folder);
			}
		}

        #region IEnumerable<Folder> Members

        public IEnumerator<Folder> GetEnumerator()
		{
			return innerList.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return innerList.GetEnumerator();
		}

		#endregion
	}
}
