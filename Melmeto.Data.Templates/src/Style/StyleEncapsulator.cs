/*
 * Brackets content with a style. The constructor writes an opening font element for an HTML
 * writer, or an opening RTF group carrying the style's markup for an RTF writer, and Dispose
 * writes the matching close. Nothing is written when the relevant style string is empty or the
 * writer is neither type.
 */
using System;
using Melmeto.Data.Converters;
using Melmeto.Data.DOM;

#pragma warning disable 1591

namespace Melmeto.Data.Templates.Style
{
    public class StyleEncapsulator : IDisposable
    {
        private IMelmetoTextWriter _writer;
        private readonly FragmentStyle _style;

        public StyleEncapsulator(IMelmetoTextWriter writer, FragmentStyle style)
	    {
            this._writer = writer;
            this._style = style;
            this.OpenStyle();
        }

        public void Dispose()
        {
            // Clearing the writer makes any later Dispose write nothing.
            if (this._writer != null)
            {
                this.CloseStyle();
            }
            this._writer = null;
        }

        private void OpenStyle()
        {
            if (this._writer is HtmlTextWriter)
            {
                if (!string.IsNullOrEmpty(this._style.HtmlStyle))
                {
                    // this is the elements, not the appended class which actually determines appearance.
                    // better to output CSS on a req basis than trying to uniquely different all the HTML elements
                    // tables & other elements don't inherit
                    this._writer.BaseWriter.Write("<font style='{0}'>", this._style.HtmlStyle);
                }
            }
            else if (this._writer is RtfTextWriter)
            {
                if (!string.IsNullOrEmpty(this._style.RtfMarkup))
                {
                    // The doubled brace is an escaped literal, so markup \b writes {\b, and
                    // CloseStyle's } ends that group.
                    this._writer.BaseWriter.Write( @"{{{0}", this._style.RtfMarkup);
                }
            }
        }

        private void CloseStyle()
        {
            // These tests repeat OpenStyle's conditions, so a closing mark is written only where
            // an opening one would have been.
            if (this._writer is HtmlTextWriter)
            {
                if (!string.IsNullOrEmpty(this._style.HtmlStyle))
                {
                    this._writer.BaseWriter.Write("</font>");
                }
            }
            else if (this._writer is RtfTextWriter)
            {
                if (!string.IsNullOrEmpty(this._style.RtfMarkup))
                {
                    this._writer.BaseWriter.Write("}");
                }
            }
        }
    }
}
#pragma warning restore 1591
