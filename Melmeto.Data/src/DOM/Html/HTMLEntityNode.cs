/*
 * Holds one HTML character reference exactly as it appeared, such as "&amp;", as a leaf node of
 * the DOM tree. Markup reads and writes return that raw text unchanged. Text decodes it through a
 * static name-to-character table that every instance shares and that is filled on the first Text
 * read. The parent link is held weakly, so a node does not keep its parent alive, and Clone copies
 * only the text.
 */
namespace Melmeto.Data.DOM.Html
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class HtmlEntityNode : IHTMLDOMNode, ICloneable
    {
        /// <summary>
        /// Shared by all instances and empty until the first Text read fills it. Keys are matched
        /// case-sensitively, so "&amp;Auml;" and "&amp;auml;" are different entries and "&amp;AMP;"
        /// is not found at all.
        /// </summary>
        [NonSerialized]
        private static Dictionary<string, char> _entityTable = new Dictionary<string, char>();

        /// <summary>
        /// Weak link to the containing node. It is null until Parent is first set, and after that
        /// the getter can still yield null once that node has been collected.
        /// </summary>
        private WeakReference _parent = null;
        /// <summary>
        /// Text decodes this only when it matches a table key exactly, ampersand and semicolon
        /// included, so "&amp;amp" without the semicolon comes back unchanged.
        /// </summary>
        private string _text;

        public HtmlEntityNode(string text)
        {
            _text = text;
        }

        /// <summary>
        /// The copy gets the same text but no parent, and Parent stays null until the new node is
        /// placed.
        /// </summary>
        public HtmlEntityNode(HtmlEntityNode other)
        {
            this._text = other._text;
        }

        public IHTMLDOMNode Parent
        {
            get
            {
                if (_parent == null)
                {
                    return null;
                }
                return _parent.Target as IHTMLDOMNode;
            }
            // Assigning null stores a weak reference to null, which the getter reports as null
            // again.
            set
            {
                _parent = new WeakReference(value);
            }
        }

        /// <summary>
        /// An entity has no surrounding markup, so outer and inner HTML are the same raw string and
        /// setting either one replaces it.
        /// </summary>
        public string OuterHTML
        {
            get
            {
                return InnerHTML;
            }
            set
            {
                InnerHTML = value;
            }
        }

        public string InnerHTML
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }


        /// <summary>
        /// Decodes the entity, e.g. "&amp;lt;" yields "&lt;" and "&amp;eacute;" yields "é". The
        /// result is always a single character when the text is in the table, because every table
        /// value is one char.
        /// </summary>
        public string Text
        {
            get
            {
                // Only the empty check and the fill run under the lock. Once the table holds
                // entries, the lookups below proceed without it.
                lock (_entityTable) //might be initialized on multiple threads in parallel otherwise
                {
                    if (_entityTable.Count == 0)
                    {
                        InitializeEntityTable();
                    }
                }

                // A null text would make ContainsKey throw ArgumentNullException here.
                if (_entityTable.ContainsKey(_text))
                {
                    return _entityTable[_text].ToString();
                }
                // Entities not in the table, including numeric forms such as "&#65;", come back
                // verbatim.
                return _text;
            }
        }

        public void FireChanged()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns a separate node with the same text through the copy constructor, so it starts
        /// without a parent.
        /// </summary>
        public Object Clone()
        {
            return new HtmlEntityNode(this);
        }

        #region entity code
        /// <summary>
        /// Uses indexer assignment rather than Add, so a repeated call overwrites entries instead
        /// of throwing on duplicate keys. Every value is a single UTF-16 char, which is why Text
        /// can call ToString on the result.
        /// </summary>
        private static void InitializeEntityTable()
        {
            //basic 4 to improve performance
            _entityTable["&quot;"] = '\"';
            _entityTable["&amp;"] = '&';
            _entityTable["&lt;"] = '<';
            _entityTable["&gt;"] = '>';

            //complete table help @ http://www.htmlhelp.com
            _entityTable["&nbsp;"] = '\xA0';
            _entityTable["&iexcl;"] = '\xA1';
            _entityTable["&cent;"] = '\xA2';
            _entityTable["&pound;"] = '\xA3';
            _entityTable["&curren;"] = '\xA4';
            _entityTable["&yen;"] = '\xA5';
            _entityTable["&brvbar;"] = '\xA6';
            _entityTable["&sect;"] = '\xA7';
            _entityTable["&uml;"] = '\xA8';
            _entityTable["&copy;"] = '\xA9';
            _entityTable["&ordf;"] = '\xAA';
            _entityTable["&laquo;"] = '\xAB';
            _entityTable["&not;"] = '\xAC';
            _entityTable["&shy;"] = '\xAD';
            _entityTable["&reg;"] = '\xAE';
            _entityTable["&macr;"] = '\xAF';
            _entityTable["&deg;"] = '\xB0';
            _entityTable["&plusmn;"] = '\xB1';
            _entityTable["&sup2;"] = '\xB2';
            _entityTable["&sup3;"] = '\xB3';
            _entityTable["&acute;"] = '\xB4';
            _entityTable["&micro;"] = '\xB5';
            _entityTable["&para;"] = '\xB6';
            _entityTable["&middot;"] = '\xB7';
            _entityTable["&cedil;"] = '\xB8';
            _entityTable["&sup1;"] = '\xB9';
            _entityTable["&ordm;"] = '\xBA';
            _entityTable["&raquo;"] = '\xBB';
            _entityTable["&frac14;"] = '\xBC';
            _entityTable["&frac12;"] = '\xBD';
            _entityTable["&frac34;"] = '\xBE';
            _entityTable["&iquest;"] = '\xBF';
            _entityTable["&Agrave;"] = '\xC0';
            _entityTable["&Aacute;"] = '\xC1';
            _entityTable["&Acirc;"] = '\xC2';
            _entityTable["&Atilde;"] = '\xC3';
            _entityTable["&Auml;"] = '\xC4';
            _entityTable["&Aring;"] = '\xC5';
            _entityTable["&AElig;"] = '\xC6';
            _entityTable["&Ccedil;"] = '\xC7';
            _entityTable["&Egrave;"] = '\xC8';
            _entityTable["&Eacute;"] = '\xC9';
            _entityTable["&Ecirc;"] = '\xCA';
            _entityTable["&Euml;"] = '\xCB';
            _entityTable["&Igrave;"] = '\xCC';
            _entityTable["&Iacute;"] = '\xCD';
            _entityTable["&Icirc;"] = '\xCE';
            _entityTable["&Iuml;"] = '\xCF';
            _entityTable["&ETH;"] = '\xD0';
            _entityTable["&Ntilde;"] = '\xD1';
            _entityTable["&Ograve;"] = '\xD2';
            _entityTable["&Oacute;"] = '\xD3';
            _entityTable["&Ocirc;"] = '\xD4';
            _entityTable["&Otilde;"] = '\xD5';
            _entityTable["&Ouml;"] = '\xD6';
            _entityTable["&times;"] = '\xD7';
            _entityTable["&Oslash;"] = '\xD8';
            _entityTable["&Ugrave;"] = '\xD9';
            _entityTable["&Uacute;"] = '\xDA';
            _entityTable["&Ucirc;"] = '\xDB';
            _entityTable["&Uuml;"] = '\xDC';
            _entityTable["&Yacute;"] = '\xDD';
            _entityTable["&THORN;"] = '\xDE';
            _entityTable["&szlig;"] = '\xDF';
            _entityTable["&agrave;"] = '\xE0';
            _entityTable["&aacute;"] = '\xE1';
            _entityTable["&acirc;"] = '\xE2';
            _entityTable["&atilde;"] = '\xE3';
            _entityTable["&auml;"] = '\xE4';
            _entityTable["&aring;"] = '\xE5';
            _entityTable["&aelig;"] = '\xE6';
            _entityTable["&ccedil;"] = '\xE7';
            _entityTable["&egrave;"] = '\xE8';
            _entityTable["&eacute;"] = '\xE9';
            _entityTable["&ecirc;"] = '\xEA';
            _entityTable["&euml;"] = '\xEB';
            _entityTable["&igrave;"] = '\xEC';
            _entityTable["&iacute;"] = '\xED';
            _entityTable["&icirc;"] = '\xEE';
            _entityTable["&iuml;"] = '\xEF';
            _entityTable["&eth;"] = '\xF0';
            _entityTable["&ntilde;"] = '\xF1';
            _entityTable["&ograve;"] = '\xF2';
            _entityTable["&oacute;"] = '\xF3';
            _entityTable["&ocirc;"] = '\xF4';
            _entityTable["&otilde;"] = '\xF5';
            _entityTable["&ouml;"] = '\xF6';
            _entityTable["&divide;"] = '\xF7';
            _entityTable["&oslash;"] = '\xF8';
            _entityTable["&ugrave;"] = '\xF9';
            _entityTable["&uacute;"] = '\xFA';
            _entityTable["&ucirc;"] = '\xFB';
            _entityTable["&uuml;"] = '\xFC';
            _entityTable["&yacute;"] = '\xFD';
            _entityTable["&thorn;"] = '\xFE';
            _entityTable["&yuml;"] = '\xFF';
            // These two entries lie outside the Latin-1 range; any named entity not listed in this
            // method is left undecoded.
            _entityTable["&euro;"] = '\x20AC';
            _entityTable["&trade;"] = '\x2122';
        }

        #endregion
    }
}
