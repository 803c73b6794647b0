using System;

namespace Melmeto.Common.Win32.Search
{
	/// <summary>
	/// A crawled URL with the time its item was last modified.
	/// </summary>
	public class UrlWithModification
	{
		public UrlWithModification()
		{
		}

		public UrlWithModification(string url, DateTime lastModified)
		{
			Url = url;
			LastModified = lastModified;
		}

		public string Url { get; set; }

		public DateTime LastModified { get; set; }

		public override string ToString()
		{
			return Url;
		}
	}
}
