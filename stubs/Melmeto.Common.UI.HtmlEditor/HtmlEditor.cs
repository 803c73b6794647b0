// Stand-in for the HTML editor control of Melmeto.Common.UI.HtmlEditor (an IE/MSHTML host) as the template
// previews use it: LoadHtml keeps the page, the size is fitted to the text, and GetBodyBitmap2 draws the page's
// text (tags dropped, block ends as new lines, entities decoded) onto a white bitmap with System.Drawing.
using System;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;

namespace Melmeto.Common.UI.HtmlEditor
{
	public class HtmlEditor : IDisposable
	{
		private const int DefaultWidth = 600;
		private string m_Text = string.Empty;
		private Size m_Size = new Size(DefaultWidth, 200);
		private readonly Font m_Font = new Font(FontFamily.GenericSansSerif, 9f);

		public HtmlEditor()
		{
		}

		public HtmlEditor(bool readOnly, bool showToolbar, bool showStatusBar)
		{
		}

		public bool DesignModeEnabled { get; set; }

		/// <summary>
		/// The page is loaded as soon as LoadHtml returns.
		/// </summary>
		public bool IsReady { get; private set; }

		public void LoadHtml(string html)
		{
			string text = html ?? string.Empty;
			text = Regex.Replace(text, @"<(script|style|head)[^>]*>.*?</\1\s*>", string.Empty, RegexOptions.IgnoreCase | RegexOptions.Singleline);
			text = Regex.Replace(text, @"<\s*(br|/p|/div|/tr|/h[1-6]|/li)[^>]*>", "\n", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"<[^>]*>", string.Empty);
			text = Regex.Replace(text, @"[ \t\r]*\n[ \t\r\n]*", "\n");
			m_Text = WebUtility.HtmlDecode(text).Trim();
			IsReady = true;
		}

		/// <summary>
		/// Fits the size to the text at the default width.
		/// </summary>
		public void AdjustToOptimumSize()
		{
			m_Size = Measure(DefaultWidth);
		}

		/// <summary>
		/// Fits the size to the text at a page width in millimetres (e.g. 210 x 297 for A4), one pixel
		/// per 0.35 mm; the height is at most the page height.
		/// </summary>
		public void AdjustToOptimumSize(int widthMillimetres, int heightMillimetres)
		{
			int width = (int)(widthMillimetres / 0.35);
			Size size = Measure(width);
			m_Size = new Size(width, Math.Min(size.Height, (int)(heightMillimetres / 0.35)));
		}

		/// <summary>
		/// Icons show the body without margins; the drawing has none.
		/// </summary>
		public void SetBodyForIcon()
		{
		}

		public Bitmap GetBodyBitmap2()
		{
			Bitmap bitmap = new Bitmap(Math.Max(1, m_Size.Width), Math.Max(1, m_Size.Height));
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.Clear(Color.White);
				graphics.DrawString(m_Text, m_Font, Brushes.Black, new RectangleF(0, 0, m_Size.Width, m_Size.Height));
			}
			return bitmap;
		}

		private Size Measure(int width)
		{
			using (Bitmap probe = new Bitmap(1, 1))
			using (Graphics graphics = Graphics.FromImage(probe))
			{
				SizeF size = graphics.MeasureString(m_Text.Length == 0 ? " " : m_Text, m_Font, width);
				return new Size(width, (int)Math.Ceiling(size.Height) + 1);
			}
		}

		public void Dispose()
		{
			m_Font.Dispose();
		}
	}
}
