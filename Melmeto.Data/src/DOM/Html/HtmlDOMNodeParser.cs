/*
 * Declares the operations every DOM node parser provides: parsing inner or outer markup from a
 * TokenReader, and writing inner markup, outer markup or plain text to a TextWriter.
 */
using System;
using Melmeto.Data.Converters;
using System.IO;

namespace Melmeto.Data.DOM.Html
{
  [Serializable]
  abstract public class HtmlDOMNodeParser
  {
    abstract internal void ParseInner(TokenReader reader);
    abstract internal void ParseOuter(TokenReader reader);
    abstract internal void WriteInner(TextWriter writer);
    abstract internal void WriteOuter(TextWriter writer);
    abstract internal void WriteText(TextWriter writer);
  }
}
