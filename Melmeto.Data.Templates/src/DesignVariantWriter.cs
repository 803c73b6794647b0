using System.Collections.Generic;
using Melmeto.Data.DOM.Html;
using Melmeto.Data.Converters;
using System;
using System.Drawing;
using System.Text;
using System.IO;

namespace Melmeto.Data.Templates
{
    #region DesignVariantWriter

    ///<summary>
    /// Transforms HTML into design time variant.  Lines and images are made visible and fields are replaced
    /// with their tokens.
    ///</summary>
    public class DesignVariantWriter : HtmlTextWriter
    {
        #region RenderAdornmentMode enum

        public enum RenderAdornmentMode
        {
            /// <summary>
            /// Items are always rendered with adornment, allowing us to adorn all fragments by default
            /// </summary>
            AlwaysRender,

            /// <summary>
            /// Items are rendered with adornments iif they are within the current selection or within a selection's ancestory
            /// </summary>
            ShowParentsDuringEditing,

            /// <summary>
            /// Items are only rendered with adornments when they are currently being edited.
            /// </summary>
            SpecificObjectDuringEditing,

            /// <summary>
            /// Items are never rendered with adornments
            /// </summary>
            NeverShow
        }

        #endregion

        #region Accessors
       
        /// <summary>
        /// Tracks the depth of nested braces; only characters at depth 1 go into the token, while
        /// inner braces are written through.
        /// </summary>
        private int InCurlies { get; set; }

        private bool WritingField { get; set; }

        private StringBuilder CurrentToken { get; set; }
        
        #endregion

        #region Constructors

        public DesignVariantWriter(bool renderInIE8StandardsMode)
        {
            AdornmentMode = RenderAdornmentMode.AlwaysRender;
            RenderingStack = new Stack<Fragment>();
            RenderInIE8StandardsMode = renderInIE8StandardsMode;
            
            // Write the start of the doc
            this.StartDoc();
        }

        /// <summary>A writer over the given text writer (a new buffer when none), without the document start: for plain messages.</summary>
        public DesignVariantWriter(TextWriter baseWriter)
            : base(baseWriter ?? new StringWriter())
        {
            AdornmentMode = RenderAdornmentMode.AlwaysRender;
            RenderingStack = new Stack<Fragment>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Writes replaceable fragments.
        /// </summary>
        protected virtual void WriteFieldValue(string token)
        {
            base.Write(string.Format("{{{0}}}", token));
        }

        /// <summary>
        /// Text within outermost braces is held back and output through WriteFieldValue as a token;
        /// for example, "a{b}c" writes a, then the token b, then c.
        /// </summary>
        public override void Write(char c)
        {
            if (WritingField)
            {
                base.Write(c);
                return;
            }

            if (c == '{')
            {
                if (InCurlies == 0)
                {
                    CurrentToken = new StringBuilder();
                }
                else
                {
                    base.Write(c);
                }
                InCurlies++;
                return;
            }
            else if (c == '}')
            {
                // An unmatched '}' drives the count below zero, so later characters are not
                // captured until a '{' brings it back to zero.
                InCurlies--;
                if (InCurlies == 0)
                {
                    // WritingField makes the braces that WriteFieldValue itself writes pass
                    // straight through instead of starting a new token.
                    WritingField = true;
                    WriteFieldValue(CurrentToken.ToString());
                    WritingField = false;
                }
                else
                {
                    base.Write(c);
                }
                return;
            }

            if (InCurlies == 1)
            {
                CurrentToken.Append(c);
                return;
            }

            base.Write(c);
        }
        
        public override bool DocumentComplete
        {
            get
            {
                return base.DocumentComplete;
            }
            set
            {
                // Only setting true has an effect, and the closing tags are written each time true
                // is set.
                if (value)
                {
                    base.DocumentComplete = value;
                    this.BaseWriter.Write("</body></html>");
                }
            }
        }

        private HtmlElement.enumActionAfterDifference HighlightElement(HtmlElement element, HtmlElement.enumDeltaReason reason)
        {
            // Elements without a tag, such as text nodes, are left unmarked.
            if (element.Tag == null)
            {
                return HtmlElement.enumActionAfterDifference.DoNothing;
            }

            HtmlStyle style;
            if (element.Attributes.ContainsAttribute("style"))
            {
                style = new HtmlStyle(element.Attributes["style"]);
            }
            else
            {
                style = new HtmlStyle(string.Empty);
            }

            // The dotted red border marks elements that differ from the other document.
            style.Add("border", "1px dotted red");
            style.Add("padding", "1px");
            element.Attributes["style"] = new HtmlAttribute("style", style.InnerHTML);            
            return HtmlElement.enumActionAfterDifference.AdvanceThisElementAndBelow;
        }

        public void CompareWith(DesignVariantWriter other)
        {
            HtmlDocument thisDoc = new HtmlDocument(this);
            HtmlDocument otherDoc = new HtmlDocument(other);
            thisDoc.Difference(otherDoc, HighlightElement);
            // The buffer is replaced by the marked-up merged HTML, so anything written before is
            // discarded.
            BaseWriter = new StringWriter();
            BaseWriter.Write(thisDoc.OuterHTML);
        }

        /// <summary>
        /// Determines how visual aid (eg the boxes indicating where the fragments are) is rendered.
        /// </summary>
        public RenderAdornmentMode AdornmentMode { get; set; }

        /// <summary>
        /// Which page fragment is currently selected?
        /// </summary>
        public object SelectedObject { get; set; }

        /// <summary>
        /// The render stack contains the tree of fragment containers that we are currently rendering
        /// </summary>
        public Stack<Fragment> RenderingStack { get; set; }

        /// <summary>
        /// Should we render using IE8StandardsMode
        /// </summary>
        private bool RenderInIE8StandardsMode { get; set; }

        private void StartDoc()
        {
            // Writes the opening html, head and body tags, which DocumentComplete closes later.
            BaseWriter.Write(@"<html xmlns=""http://www.w3.org/1999/xhtml"">");
            if (RenderInIE8StandardsMode)
            {
                BaseWriter.Write(@"<meta http-equiv=""X-UA-Compatible"" content=""IE=8"" />");
            }
            BaseWriter.Write("<head><style>\r\nbody\r\n{\r\n\tbackground-color:white;\r\n\tcolor:black;\t\r\n}\r\n</style></head><body>");
        }

        public FragmentStyle AdjustTagForSelection(HtmlTag tag)
        {
            FragmentStyle result = null;

            // Currently, any element that has the style tag and is a 'span' will be rendered as 
            // an invert block element.  Borders are distinguished depending on the rendering mode,
            // so that after the compare is executed the border style is appropriate.
            tag.CreateAttributes();
            // An empty style attribute is created first so that HtmlStyle always has an attribute
            // to parse.
            if (tag.Attributes.ContainsAttribute("style") == false)
            {
                tag.Attributes.Set("style", "");
            }
            HtmlStyle style = new HtmlStyle(tag.Attributes["style"]);

            // In standards mode an outline is used instead; it takes no layout space, and no
            // FragmentStyle is returned.
            if (RenderInIE8StandardsMode)
            {
                style.Add("outline", "red solid 2px");
            }
            else
            {
                // Spans become inverted navy and white text, and the returned FragmentStyle tells
                // the caller those colours; other tags get a red border.
                if (tag.Name.EndsWith("span", StringComparison.InvariantCultureIgnoreCase))
                {
                    style.Add("color", "white");
                    style.Add("background-color", "navy");
                    result = new FragmentStyle();
                    result.BackgroundColor = Color.Navy;
                    result.ForegroundColor = Color.White;
                }
                else
                {
                    style.Add("border", "red solid 2px");
                }
            }

            tag.Attributes.Set("style", style.InnerHTML);

            return result;
        }

        public void AdjustTagForEditing(HtmlTag tag)
        {
            if (tag.Name.Equals("table", StringComparison.InvariantCultureIgnoreCase))
            {
                tag.CreateAttributes();
                // A cell spacing of 3 leaves room between cells for the dotted borders added to td
                // tags.
                tag.Attributes.Set("cellspacing", "3");
                if (tag.Attributes.ContainsAttribute("style") == false)
                {
                    tag.Attributes.Set("style", "");
                }
                HtmlStyle style = new HtmlStyle(tag.Attributes["style"]);
                style.Add("background", "transparent");
                tag.Attributes.Set("style", style.InnerHTML);
            }
            else if (tag.Name.Equals("td", StringComparison.InvariantCultureIgnoreCase))
            {
                tag.CreateAttributes();
                if (tag.Attributes.ContainsAttribute("style") == false)
                {
                    tag.Attributes.Set("style", "");
                }
                HtmlStyle style = new HtmlStyle(tag.Attributes["style"]);
                bool noBorderFound = true;
                if (style.ContainsKey("border")
                    || style.ContainsKey("border-left")
                    || style.ContainsKey("border-top")
                    || style.ContainsKey("border-right")
                    || style.ContainsKey("border-bottom"))
                {
                    noBorderFound = false;
                }

                // A dotted guide border is added only when the cell defines no border of its own,
                // so authored borders are kept.
                if (noBorderFound)
                {
                    style.Add("border", "1px dotted black");
                }
                tag.Attributes.Set("style", style.InnerHTML);
            }
        }

        public static void AdjustTagForDisabled(HtmlTag tag)
        {
            // Spans are left at full opacity; only other elements are faded.
            if (tag.Name.Equals("span", StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            tag.CreateAttributes();
            if (tag.Attributes.ContainsAttribute("style") == false)
            {
                tag.Attributes.Set("style", "");
            }
            HtmlStyle style = new HtmlStyle(tag.Attributes["style"]);
            // The filter covers older IE, and opacity covers standards-based rendering; both give
            // 30% opacity.
            style.Add("filter", "alpha(opacity=30)");
            style.Add("opacity", "0.3");
            tag.Attributes.Set("style", style.InnerHTML);
        }

        #endregion
    }

    #endregion
}
