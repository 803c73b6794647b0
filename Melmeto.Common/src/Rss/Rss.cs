using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;

namespace Melmeto.Common.Rss
{
	/// <summary>
	/// Reads RSS 2.0 feeds.
	/// </summary>
	public static class RssFeedCollection
	{
		/// <summary>
		/// Downloads and reads the feed at the URL (http, https or file).
		/// </summary>
		public static RssFeed Open(string url)
		{
			var request = WebRequest.Create(url);
			if (request is HttpWebRequest)
				request.UseDefaultCredentials = true;
			using (var response = request.GetResponse())
			using (var stream = response.GetResponseStream())
			using (var reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
			{
				var document = new XmlDocument();
				document.Load(reader);
				return new RssFeed(url, document);
			}
		}
	}

	/// <summary>
	/// A feed: its channels (an RSS document holds one) with their items.
	/// </summary>
	public class RssFeed
	{
		private readonly List<RssChannel> m_Channels = new List<RssChannel>();

		public RssFeed()
		{
		}

		internal RssFeed(string url, XmlDocument document)
			: this()
		{
			Url = url;
			foreach (XmlElement channel in document.SelectNodes("/rss/channel"))
				m_Channels.Add(new RssChannel(channel));
		}

		public string Url { get; set; }

		public List<RssChannel> Channels
		{
			get { return m_Channels; }
		}
	}

	public class RssChannel
	{
		private readonly List<RssItem> m_Items = new List<RssItem>();

		public RssChannel()
		{
		}

		internal RssChannel(XmlElement channel)
			: this()
		{
			Title = RssItem.Text(channel, "title");
			Description = RssItem.Text(channel, "description");
			LinkAsString = RssItem.Text(channel, "link");
			foreach (XmlElement item in channel.SelectNodes("item"))
				m_Items.Add(new RssItem(item));
		}

		public string Title { get; set; }
		public string Description { get; set; }
		public string LinkAsString { get; set; }

		public List<RssItem> Items
		{
			get { return m_Items; }
		}
	}

	/// <summary>
	/// One item of a channel. The link is kept as text (LinkAsString) so the item can be XML serialized.
	/// </summary>
	public class RssItem
	{
		public RssItem()
		{
		}

		internal RssItem(XmlElement item)
		{
			Title = Text(item, "title");
			Description = Text(item, "description");
			LinkAsString = Text(item, "link");
			Author = Text(item, "author");
			Comments = Text(item, "comments");
			PubDate = ParseDate(Text(item, "pubDate"));
		}

		internal static string Text(XmlElement parent, string name)
		{
			var child = parent[name];
			return child == null ? null : child.InnerText.Trim();
		}

		/// <summary>
		/// An RFC 822 date ("Sun, 06 Sep 2009 16:45:00 GMT"), as local time; MinValue when there is none
		/// or it cannot be read. The day name is not checked.
		/// </summary>
		private static DateTime ParseDate(string text)
		{
			if (string.IsNullOrEmpty(text))
				return DateTime.MinValue;
			var value = Regex.Replace(text, @"^\s*[A-Za-z]{3},\s*", string.Empty);
			value = Regex.Replace(value, @"\s+(GMT|UT|UTC|Z)\s*$", " +0000");
			value = Regex.Replace(value, @"\s+([+-]\d\d)(\d\d)\s*$", " $1:$2");
			DateTimeOffset date;
			return DateTimeOffset.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out date)
				? date.LocalDateTime
				: DateTime.MinValue;
		}

		public string Title { get; set; }

		public string Description { get; set; }

		public string LinkAsString { get; set; }

		/// <summary>
		/// LinkAsString as a URI; null when there is none or it is not a valid URI.
		/// </summary>
		[XmlIgnore]
		public Uri Link
		{
			get
			{
				Uri link;
				return Uri.TryCreate(LinkAsString, UriKind.RelativeOrAbsolute, out link) ? link : null;
			}
			set { LinkAsString = value == null ? null : value.ToString(); }
		}

		public string Author { get; set; }

		public string Comments { get; set; }

		public DateTime PubDate { get; set; }

		public override string ToString()
		{
			return Title;
		}
	}
}
