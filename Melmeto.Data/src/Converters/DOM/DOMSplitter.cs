/*
 * Builds regular expressions from added strings and uses them to split text into the part before
 * the first match, the match itself and the rest. AddString sends strings starting with "<" or "§"
 * to an HTML tag pattern list through HtmlTag, and rewrites any other string into a plain pattern.
 * Compile must run after the last AddString: it joins the plain patterns into Regex, then joins
 * the plain and HTML patterns into RegexHtml. Match and MatchHtml only use regexes that are
 * already compiled, while the Regex and RegexHtml getters compile on first use.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

using Melmeto.Data.DOM.Html;

namespace Melmeto.Data.Converters.DOM
{
	public class DOMSplitter
	{
		private Regex _regEx = null;
		private Regex _regExHtml = null;

		List<string> _regexPatterns = new List<string>();
		List<string> _regexPatternsHtml = new List<string>();

		private bool _fragment = false;

		/// <summary>
		/// True once Compile has produced at least one of the two regexes.
		/// </summary>
		public bool useRegEx {
			get {
				return(_regEx != null || _regExHtml != null);
			}
		}

		public Regex Regex
		{
			get
			{
				// Compile can still leave this null when no plain patterns were added.
				if (_regEx == null)
				{
					Compile();
				}
				return _regEx;
			}
		}

		public Regex RegexHtml
		{
			get
			{
				if (_regExHtml == null)
				{
					Compile();
				}
				return _regExHtml;
			}
		}

		public bool Fragment
		{
			get
			{
				return _fragment;
			}

			set
			{
				_fragment = value;
			}
		}

		public bool Match(String inputText, out String beforeText, out String matchText, out String afterText)
		{
			if (_regEx != null)
			{
				// Only the first 102400 characters are searched, so a match starting later is not
				// found.
				Match m = _regEx.Match(inputText, 0, Math.Min(inputText.Length, 102400));

				if (m.Success)
				{

					beforeText = inputText.Substring(0, m.Index);
					matchText = m.Value;
					afterText = inputText.Substring(m.Index + m.Length);
					return(true);
				}
			}

			beforeText = string.Empty;
			matchText = string.Empty;
			afterText = string.Empty;
			return(false);
		}

		public bool MatchHtml(String inputText, out String beforeText, out String matchText, out String afterText, out bool fDeletable)
		{
			if (_regExHtml != null)
			{
				Match m = _regExHtml.Match(inputText, 0, Math.Min(inputText.Length, 102400));

				if (m.Success)
				{

					beforeText = inputText.Substring(0, m.Index);
					matchText = m.Value;
					// True when the matched alternative came from a "§" string, because Compile
					// sees those wrapped in the 'remove' group.
					fDeletable = m.Groups["remove"].Success;
					afterText = inputText.Substring(m.Index + m.Length);

					return (true);
				}
			}
			beforeText = string.Empty;
			matchText = string.Empty;
			afterText = string.Empty;
			fDeletable = false;

			return (false);
		}
		public void AddString(string s)
		{
			if (s.StartsWith("<"))
			{
				HtmlTag tag = new HtmlTag(s);
				_regexPatternsHtml.Add(tag.RegexPattern);
			}
			else if (s.StartsWith("§"))
			{
				// Drops the first and last character, so "§<br>§" becomes the tag "<br>".
				HtmlTag tag = new HtmlTag(s.Substring(1, s.Length-2));
				_regexPatternsHtml.Add(String.Format(@"(?'remove'{0})", tag.RegexPattern));
			}
			else
			{
				if (s.StartsWith("-"))
				{
					// A leading dash also matches any run of dashes and spaces, so "-foo" matches
					// "--- foo". \x20 is used instead of a space so the space rewrite below leaves
					// it alone.
					s = @"-[-\x20]*" + s.Substring(1);
				}
				if (s.EndsWith("-"))
				{
					s = s.Substring(0,s.Length-1)+@"-[-\x20]*";
				}
				s = s.Replace(" ", @"\s+");
				// Example: "Name ___" has already become "Name\s+___" and turns into
				// "Name\s+_{3,}[\s]*". Replace rewrites every occurrence of that exact run, not
				// just the first.
				int index = s.IndexOf('_');
				if (index != -1)
				{
					// Do we have a variable number of underscores?
					// If so, convert to a *
					int runEnd = index;
					while(runEnd < s.Length && s[runEnd] == '_')
					{
						runEnd++;
					}
					s = s.Replace(s.Substring(index,runEnd-index), string.Format(@"_{{{0},}}[\s]*", runEnd-index));
				}
				_regexPatterns.Add(s);
			}
		}

		public void Compile()
		{
			bool multiplePatterns = _regexPatterns.Count > 1;

			StringBuilder sb = new StringBuilder();

			if (_regexPatterns.Count > 0)
			{
				foreach (String s in _regexPatterns)
				{
					sb.Append(s);
					sb.Append("|");
				}
				// Remove the trailing "|"
				sb.Remove(sb.Length-1, 1);

				// Parentheses are added only when there is more than one pattern, so the
				// alternation stays one unit.
				_regEx = new Regex(String.Format(@"{0}{1}{2}", multiplePatterns ? "(" : String.Empty, sb.ToString(), multiplePatterns ? ")" : String.Empty), RegexOptions.Multiline|RegexOptions.Compiled);
			}
			multiplePatterns = _regexPatterns.Count + _regexPatternsHtml.Count > 1;

			if (_regexPatternsHtml.Count > 0)
			{
				// sb still holds the plain patterns, so RegexHtml tries them before the HTML ones.
				// At the same position, the earlier alternative wins.
				if (sb.Length > 0)
				{
					sb.Append("|");
				}

				foreach (String s in _regexPatternsHtml)
				{
					sb.Append(s);
					sb.Append("|");
				}
				// Remove the trailing "|"
				sb.Remove(sb.Length-1, 1);
				_regExHtml = new Regex(String.Format(@"{0}{1}{2}", multiplePatterns ? "(" : String.Empty, sb.ToString(), multiplePatterns ? ")" : String.Empty), RegexOptions.Multiline| RegexOptions.Compiled);
			}
			else
			{
				// With no HTML patterns, MatchHtml uses the plain regex, and fDeletable stays
				// false.
				_regExHtml = _regEx;
			}
		}
		}
	}
