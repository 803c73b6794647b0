/*
 * Describes a document model that loads markup, exposes its markup and text, reports its DOMType,
 * and splits in two.
 */
using System;

using Melmeto.Data.Converters.DOM;

namespace Melmeto.Data.Converters
{
  public interface IMelmetoDOM
  {
    DOMType domType { get; }
    bool Split(DOMSplitter domSplitter, out IMelmetoDOM domBefore, out IMelmetoDOM domAfter, bool includeSplitInAfterDom);
    void Load(String markup);
    string Markup { get; set; }
    string Text { get; set; }
  }
}
