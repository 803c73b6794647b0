/*
 * Exposes two read-only 32-bit unsigned values, cbMac and ccpText, internally.
 */
using System;

namespace Melmeto.Data.Converters.Extractors.WordDoc.Interfaces
{
  internal interface IFibRgLw97
  {
		UInt32 cbMac { get; }
    UInt32 ccpText { get; }
  }
}
