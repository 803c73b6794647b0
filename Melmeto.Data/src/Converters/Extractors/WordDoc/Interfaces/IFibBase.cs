/*
 * Exposes two read-only 16-bit unsigned values, wIdent and nFib, internally.
 */
using System;

namespace Melmeto.Data.Converters.Extractors.WordDoc.Interfaces
{
    internal interface IFibBase
    {
			UInt16 wIdent {get;}
			UInt16 nFib {get;}
    }
}
