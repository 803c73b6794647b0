/*
 * Bit flags distinguishing fields from components; values start at one, so the enum has no zero
 * member.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Melmeto.Data.Templates
{
    [Flags, SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue", Justification = "Required for bit shifting")]
    public enum InsertableObjectType
    {
        Field = 1,
        Component = 2
    }
}
