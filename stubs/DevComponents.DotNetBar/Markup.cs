// Stand-in for DotNetBar's text markup, as PanelEx and LabelX show their Text: <b>, <i>, <u>, <font color>,
// line breaks (<br/>, <p/>, a new line), character entities and links (<a name=".." href="..">), drawn
// underlined in blue; a click on a link gives its name and href.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

#if MELMETO_DOTNETBAR
namespace Melmeto.Common.UI.DotNetBar
#else
namespace DevComponents.DotNetBar
#endif
{
    internal sealed class MarkupText
    {
        private const TextFormatFlags Flags = TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix;
        private static readonly Regex Token = new Regex(@"<(/?)(\w+)([^>]*)>|\r?\n|[ \t]*[^<\s]+|[ \t]+|<", RegexOptions.Compiled);
        private static readonly Regex Attribute = new Regex(@"(\w+)\s*=\s*(?:""([^""]*)""|'([^']*)'|(\S+))", RegexOptions.Compiled);

        private sealed class Word
        {
            public string Text;
            public string Shown;
            public FontStyle Style;
            public Color Color;
            public MarkupLinkClickEventArgs Link;
            public Rectangle Bounds;
        }

        /// <summary>The words in order; null stands for a line break.</summary>
        private readonly List<Word> words = new List<Word>();

        public MarkupText(string markup)
        {
            FontStyle style = FontStyle.Regular;
            Stack<Color> colors = new Stack<Color>();
            MarkupLinkClickEventArgs link = null;
            foreach (Match m in Token.Matches(markup ?? ""))
            {
                string tag = m.Groups[2].Value.ToLowerInvariant();
                bool end = m.Groups[1].Length > 0;
                if (!m.Groups[2].Success)
                {
                    if (m.Value.EndsWith("\n")) words.Add(null);
                    else words.Add(new Word { Text = WebUtility.HtmlDecode(m.Value), Style = style, Color = colors.Count > 0 ? colors.Peek() : Color.Empty, Link = link });
                }
                else if (tag == "br" || tag == "p") words.Add(null);
                else if (tag == "b" || tag == "i" || tag == "u")
                {
                    FontStyle bit = tag == "b" ? FontStyle.Bold : (tag == "i" ? FontStyle.Italic : FontStyle.Underline);
                    style = end ? style & ~bit : style | bit;
                }
                else if (tag == "a") link = end ? null : new MarkupLinkClickEventArgs(Value(m, "name"), Value(m, "href"));
                else if (tag == "font" && end) { if (colors.Count > 0) colors.Pop(); }
                else if (tag == "font")
                {
                    string color = Value(m, "color");
                    colors.Push(color == null ? (colors.Count > 0 ? colors.Peek() : Color.Empty) : ColorTranslator.FromHtml(color));
                }
            }
        }

        /// <summary>The text in runs, each inside one link or outside links (null); a line break reads as a space.</summary>
        public IEnumerable<KeyValuePair<string, MarkupLinkClickEventArgs>> Runs()
        {
            string run = "";
            MarkupLinkClickEventArgs link = null;
            foreach (Word word in words)
            {
                MarkupLinkClickEventArgs wordLink = word == null ? null : word.Link;
                if (run.Length > 0 && wordLink != link)
                {
                    yield return new KeyValuePair<string, MarkupLinkClickEventArgs>(run, link);
                    run = "";
                }
                link = wordLink;
                run += word == null ? " " : word.Text;
            }
            if (run.Length > 0) yield return new KeyValuePair<string, MarkupLinkClickEventArgs>(run, link);
        }

        private static string Value(Match tag, string name)
        {
            foreach (Match a in Attribute.Matches(tag.Groups[3].Value))
                if (string.Equals(a.Groups[1].Value, name, StringComparison.OrdinalIgnoreCase))
                    return a.Groups[2].Success ? a.Groups[2].Value : (a.Groups[3].Success ? a.Groups[3].Value : a.Groups[4].Value);
            return null;
        }

        /// <summary>Places the words from the origin, wrapped at the width; returns the size they take.</summary>
        public Size Layout(Font font, Point origin, int width)
        {
            int x = 0, y = 0, right = 0;
            foreach (Word word in words)
            {
                if (word == null) { x = 0; y += font.Height; continue; }
                using (Font f = new Font(font, word.Style))
                {
                    string text = x == 0 ? word.Text.TrimStart() : word.Text;
                    int w = Measure(text, f);
                    if (x > 0 && x + w > width && text.Trim().Length > 0)
                    {
                        x = 0; y += font.Height;
                        text = text.TrimStart();
                        w = Measure(text, f);
                    }
                    word.Bounds = new Rectangle(origin.X + x, origin.Y + y, w, font.Height);
                    word.Shown = text;
                    x += w;
                    right = Math.Max(right, x);
                }
            }
            return new Size(right, words.Count == 0 ? 0 : y + font.Height);
        }

        private static int Measure(string text, Font font)
        {
            if (text.Length == 0) return 0;
            if (text.Trim().Length > 0) return TextRenderer.MeasureText(text, font, new Size(int.MaxValue, int.MaxValue), Flags).Width;
            return Measure("x" + text + "x", font) - Measure("xx", font);
        }

        /// <summary>Draws the words as Layout placed them in the bounds.</summary>
        public void Draw(Graphics graphics, Font font, Color foreColor, Rectangle bounds, bool wrap)
        {
            Layout(font, bounds.Location, wrap ? bounds.Width : int.MaxValue);
            foreach (Word word in words)
            {
                if (word == null || word.Bounds.Width == 0) continue;
                Color color = word.Link != null ? Color.Blue : (word.Color.IsEmpty ? foreColor : word.Color);
                using (Font f = new Font(font, word.Style))
                    TextRenderer.DrawText(graphics, word.Shown, f, word.Bounds.Location, color, Flags);
                if (word.Link != null || (word.Style & FontStyle.Underline) != 0)
                    using (Pen pen = new Pen(color))
                        graphics.DrawLine(pen, word.Bounds.Left, word.Bounds.Bottom - 2, word.Bounds.Right - 1, word.Bounds.Bottom - 2);
            }
        }

        /// <summary>The link drawn at the point when the words are drawn in the bounds, or null.</summary>
        public MarkupLinkClickEventArgs LinkAt(Font font, Rectangle bounds, bool wrap, Point point)
        {
            Layout(font, bounds.Location, wrap ? bounds.Width : int.MaxValue);
            foreach (Word word in words)
                if (word != null && word.Link != null && word.Bounds.Contains(point)) return word.Link;
            return null;
        }
    }
}
