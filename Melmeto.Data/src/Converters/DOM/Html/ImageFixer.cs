/*
 * Walks an HTML element tree looking for image references: the src of img elements, the background
 * attribute of body, table, th and td elements, and url( ... ) tokens in the style attribute of
 * every other element it visits. Each find is first offered to a subscriber event, and a true
 * return means the subscriber handled it. Otherwise the opening tag markup captured on entry is
 * recorded in an undo list, and style values are rebuilt token by token. Dispose replays that
 * list, rebuilding each recorded element's tag from the saved markup, so the changes last only
 * until Dispose is called.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Melmeto.Data.DOM.Html;

namespace Melmeto.Data.Converters.DOM.Html
{
    /// <summary>
    /// Class used to extract images from the tags that have image sources, background images and image in table cells, bodies and others.
    /// </summary>
    public class ImageFixer : IDisposable
    {
        /// <summary>
        /// Event Handler for ImageFixer
        /// </summary>
        /// <returns>if true bypasses the default handling because an external method has handled the element</returns>
        public delegate bool ImageFixerEventHandler(object sender, HtmlElement e);
        /// <summary>
        /// Each of these four events receives the element before default handling; a true return
        /// skips both default handling and the undo record, and with several subscribers only the
        /// last one's return value counts.
        /// </summary>
        public event ImageFixerEventHandler HandleTableBackground;
        public event ImageFixerEventHandler HandleBodyBackground;
        public event ImageFixerEventHandler HandleImageSource;
        public event ImageFixerEventHandler HandleStyleAttribute;
        
        /// <summary>
        /// Raised for every url( ... ) token found in a style value; a true return from any token
        /// marks that whole attribute as not to be undone.
        /// </summary>
        public delegate bool ImageFixerUrlTokenHandler(object sender, TokenFoundArgs e);
        public event ImageFixerUrlTokenHandler UrlTokenFound;


        /// <summary>
        /// Undo records kept in the order the fixes were made; Dispose replays them, and nothing
        /// here clears the list.
        /// </summary>
        List<UndoItem> _undoItems = new List<UndoItem>();

        #region undo types & methods
        /// <summary>
        /// Keeps record of the undo methods performed
        /// </summary>
        public class UndoItem
        {
            public UndoItem(string previousMarkup, HtmlElement element)
            {
                PreviousMarkup = previousMarkup;
                Element = element;
            }

            /// <summary>
            /// The previous Markup
            /// </summary>
            public string PreviousMarkup
            {
                get;
                set;
            }

            /// <summary>
            /// The updated element 
            /// </summary>
            public HtmlElement Element
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Fixes all images recursively, replacing them with new urls
        /// </summary>
        /// <param name="element"></param>
        public void FixImages(HtmlElement element)
        {
            // The null return lets the recursion pass children without a check; an element without
            // a parent is not examined itself, but its children still are.
            if (element == null)
                return;

            // Elements without a parent are skipped
            if (element.Parent != null)
            {
                //Search for the tags that have images that we need to extract
                string tagName = element.TagName.ToLowerInvariant();
                // An img is handled by its src alone: its style attribute and its children are not
                // visited.
                switch (tagName)
                {
                    case "img":
                        FixImageTag(element);
                        return;
                }

                // The style attribute is handled before the background, so a body, table, th or td
                // can get two undo records, each holding the markup current at that moment.
                FixStyleAttribute(element);
                if (tagName.Equals("body"))
                    FixBodyTag(element);
                else if (tagName.Equals("table") || tagName.Equals("th") || tagName.Equals("td"))
                    FixTableTag(element);
            }


            //Recusively look through all the children tags
            for (int i = 0; i < element.Children.Count; i++)
                if (element.Children[i] is HtmlElement)
                    FixImages(element.Children[i] as HtmlElement);
        }

        private void FixTableTag(HtmlElement table)
        {
            if (!table.Attributes.ContainsAttribute("background"))
                return;

            // The opening tag is captured before the handler runs, so changes a handler makes to
            // the tag are reverted by Dispose.
            string previousMarkup = table.Tag.OpeningHTML;

            // A handler exception is swallowed and treated like a false return, so the undo record
            // is still added.
            if (this.HandleTableBackground != null)
                try
                {
                    if (this.HandleTableBackground(this, table))
                        return;
                }
                catch
                {
                    // ignore - Continue onward
                }

            // With no handler, a false return or an exception, no markup is changed here; only the
            // undo record is kept.
            _undoItems.Add(new UndoItem(previousMarkup, table));
        }

        private void FixBodyTag(HtmlElement body)
        {
            if (!body.Attributes.ContainsAttribute("background"))
                return;

            string previousMarkup = body.Tag.OpeningHTML;

            if (this.HandleBodyBackground != null)
                try
                {
                    if (this.HandleBodyBackground(this, body))
                        return;
                }
                catch
                {
                    // ignore - Continue onward
                }

            _undoItems.Add(new UndoItem(previousMarkup, body));
        }

        private void FixImageTag(HtmlElement img)
        {
            if (!img.Attributes.ContainsAttribute("src"))
                return;

            string previousMarkup = img.Tag.OpeningHTML;

            if (this.HandleImageSource != null)
                try
                {
                    if (this.HandleImageSource(this, img))
                        return;
                }
                catch 
                {
                    // ignore - Continue onward
                }

            _undoItems.Add(new UndoItem(previousMarkup, img));
        }
        

        /// <summary>
        /// Rebuilds s by copying text outside url( ... ) tokens unchanged and letting UrlTokenFound
        /// decide each token's output; the undo record is added unless some token handler returned
        /// true.
        /// </summary>
        private string FixUrlInString(string s, string previousMarkup, HtmlElement element)
        {
            StringBuilder sb = new StringBuilder();

            // A new parser per call keeps the DontUndo flag scoped to this single attribute value.
            UrlTokenParser urlFinder = new UrlTokenParser( new TokenReader( s ));
            urlFinder.OnNonTokenFound += urlFinder_OnNonTokenFound;
            urlFinder.OnTokenFound += urlFinder_OnTokenFound;
            // The token handlers cast CallbackObject back to StringBuilder, so the builder passed
            // here is where the rebuilt text collects.
            urlFinder.Process(true, sb);

            if (!urlFinder.DontUndo)
                _undoItems.Add(new UndoItem(previousMarkup, element));

            return sb.ToString();
        }

        /// <summary>
        /// When a subscriber exists and returns normally, nothing is appended here, so the token's
        /// text in the result comes only from what the subscriber writes; on an exception or with
        /// no subscriber the original token is appended.
        /// </summary>
        void urlFinder_OnTokenFound(object sender, TokenFoundArgs e)
        {
            if( this.UrlTokenFound != null )
                try
                {
                    if (this.UrlTokenFound(sender, e))
                        (sender as UrlTokenParser).DontUndo = true;
                }
                catch
                {
                    // ignore -- continue onward
                    StringBuilder sb = e.CallbackObject as StringBuilder;
                    sb.Append(e.Token);

                }
            else
            {
                StringBuilder sb = e.CallbackObject as StringBuilder;
                sb.Append(e.Token);
            }
        }

        void urlFinder_OnNonTokenFound(object sender, NonTokenFoundArgs e)
        {
            StringBuilder sb = e.CallbackObject as StringBuilder;
            sb.Append( e.NonToken );
        }

        private void FixStyleAttribute(HtmlElement element)
        {
            if (!element.Attributes.ContainsAttribute("style"))
                return;

            string previousMarkup = element.Tag.OpeningHTML;

            if (this.HandleStyleAttribute != null)
                try
                {
                    if (this.HandleStyleAttribute(this, element))
                        return;
                }
                catch
                {
                    // ignore - Continue onward
                }

            // Reached with no handler, a false return or an exception; the style value is replaced
            // by its rebuilt form.
            string style = element.Attributes["style"].Value;
            element.Attributes["style"].Value = FixUrlInString( style, previousMarkup, element);
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Used to undo any changes made to the DOM
        /// </summary>
        public void Dispose()
        {

            // Items are restored in recording order, so when one element has several records, the
            // markup from the last one is what remains.
            foreach (UndoItem undoItem in _undoItems)
                undoItem.Element.Tag = new HtmlTag(undoItem.PreviousMarkup);

        }

        /// <summary>
        /// Token parser delimited by "url(" and ")" that also carries the per-value DontUndo flag
        /// set in urlFinder_OnTokenFound.
        /// </summary>
        public class UrlTokenParser : TokenParser
        {
            public bool DontUndo { get; set; }

            public UrlTokenParser(TokenReader partReader)
                : base(partReader, "url(", ")")
            {
                DontUndo = false;
            }
        }
        

        #endregion
    }
}
