/*
 * Parses a CSS style attribute value into a property map whose keys are lowercased and trimmed. It
 * can merge two such maps and writes them back out as declaration text.
 */
namespace Melmeto.Data.DOM.Html
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    public class HtmlStyle
    {
        private Dictionary<string, string> _styles = new Dictionary<string, string>();

        public HtmlStyle(HtmlAttribute attribute)
        {
            Parse(attribute.Value);
        }

        public HtmlStyle(string value)
        {
            Parse(value);
        }

        public void Parse(string value)
        {
            // Each ';'-separated part must hold exactly one ':', and zero or several colons throw
            // ArgumentException. Blank parts, such as the one after a trailing ';', are skipped.
            string[] Parts = value.Split(';');
            foreach (string part in Parts)
            {
                ParseOne(part);
            }
        }

        private void ParseOne(string style)
        {
            if (String.IsNullOrEmpty(style.Trim())) //ignore trailing ';'
                return;
            string[] keyValue = style.Split(':');

            if (keyValue.Length != 2)
            {
                throw new ArgumentException(string.Format("Illegal style syntax '{0}'. Expected <key>:<value> form", style));
            }

            // Only the key is normalised and the value keeps its whitespace, so "Color: red"
            // stores key "color" with value " red". A property repeated within one parse throws
            // from Dictionary.Add.
            _styles.Add(keyValue[0].ToLower().Trim(), keyValue[1]);
        }

        public void Merge(HtmlStyle other)
        {
            // Values are compared ignoring case but not whitespace, so " Red" matches " red" while
            // " red" clashes with "red". Keys handled before a clash stay merged when the
            // exception is thrown.
            foreach (string key in other._styles.Keys)
            {
                if (_styles.ContainsKey(key))
                {
                    if (String.Compare(_styles[key], other._styles[key], true) != 0) //not equal
                    {
                        throw new InvalidOperationException(String.Format("HtmlStyleAttribute merge clash on key \"{0}\". Cannot decide if [{1}] is more important than [{2}]. Please check your HTML markup to resolve this", key, _styles[key], other._styles[key]));
                    }
                }
                else
                {
                    _styles[key] = other._styles[key];
                }

            }
        }

        /// <summary>
        /// With keepOnClash set, a property both styles give keeps this style's value instead of
        /// raising an error.
        /// </summary>
        public void Merge(HtmlStyle other, bool keepOnClash)
        {
            if (!keepOnClash)
            {
                Merge(other);
                return;
            }

            foreach (string key in other._styles.Keys)
            {
                if (!_styles.ContainsKey(key))
                {
                    _styles[key] = other._styles[key];
                }
            }
        }

        /// <summary>Sets a property, replacing any value it had.</summary>
        public void Add(string key, string value)
        {
            _styles[key.ToLower().Trim()] = value;
        }

        public bool ContainsKey(string key)
        {
            return _styles.ContainsKey(key.ToLower().Trim());
        }

        /// <summary>
        /// Joins declarations with a space in dictionary enumeration order, each ending in ';'. For
        /// example, values " red" and "10px" give "color: red; width:10px;".
        /// </summary>
        public string InnerHTML
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (string key in _styles.Keys)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(" ");
                    }
                    sb.AppendFormat("{0}:{1};", key, _styles[key]);
                }
                return sb.ToString();
            }
        }
    }
}
