/*
 * Describes a cloneable template fragment with an identifier, a constant flag, its text and an
 * associated insertable object; identifier comes from IHaveId.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Melmeto.Data.Templates
{
    [SuppressMessage("Microsoft.Naming","CA1716:IdentifiersShouldNotMatchKeywords",
     MessageId = "Melmeto.Data.Templates.IFragment.Text",
     Justification = "Describes the object this represents.")]
    public interface IFragment : Converters.IHaveId, ICloneable
    {
        bool IsConstant { get; }
        string Text { get; }
        IInsertableObject InsertableObject { get; }
    }
}
