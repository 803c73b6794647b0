/*
 * Exposes one read-only 16-bit unsigned value, nFibNew, to internal code.
 */
using System;

namespace Melmeto.Data.Converters.Extractors.WordDoc.Interfaces
{
    internal interface IFibRgCswNew
    {
			UInt16 nFibNew { get;}
    }
}
