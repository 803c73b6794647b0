/*
 * Converts URIs while writing HTML for mail rules. Local file URIs are loaded as images and
 * embedded as CID attachments in the writer's image collection, and every other URI goes to the
 * base conversion.
 */
using System;
using System.IO;
using System.Text;
using Melmeto.Data.Converters;
using Melmeto.Common.Win32.CIDProtocol;

namespace Melmeto.Connectors.MailRules.Templates
{
	public class MailRulesHtmlTextWriter : NewHtmlTextWriter
	{
		public MailRulesHtmlTextWriter() : base()
		{ }

		public MailRulesHtmlTextWriter(Stream backingStream, Encoding enc) : base (backingStream, enc)
		{ }

		public MailRulesHtmlTextWriter(Stream backingStream) : base(backingStream)
		{ }

		/// <summary>
		/// Returns the CID URL of the embedded image, or the original URI text when the image or
		/// file is missing, so the link still renders; other exceptions propagate.
		/// </summary>
		private string AttachImage(Uri url)
		{
			try
			{
				System.Drawing.Image image = Melmeto.Common.Imaging.ImageLoader.FromUri(url);

				// embed image in NewHtmlTextWriter workspace
				CIDImage cidImage = new CIDImage(image);
				EmbeddedImage.RegisterCIDImage(cidImage);
				Images.Add(new EmbeddedImage(cidImage.CID, new Uri(cidImage.URL), TemplateImageCollection));
				return cidImage.URL;
			}
			catch (EmbeddedImage.ImageNotFoundException)
			{
				return url.ToString();
			}
			catch (System.IO.FileNotFoundException)
			{
				return url.ToString();
			}
		}

		protected override string ConvertUriToString(Uri url)
		{
			// Only the file scheme is embedded; http and other schemes are left to the base
			// writer.
			if (url.Scheme == Uri.UriSchemeFile)
			{
				return AttachImage(url);
			}

			return base.ConvertUriToString(url);
		}
	}
}
