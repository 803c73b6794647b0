/*
 * Describes an item offered for insertion, with display, category, sort, key and icon data,
 * comparable against other such items.
 */
using System;
using System.Drawing;

namespace Melmeto.Data.Templates
{
    public interface IInsertableObject : IComparable<IInsertableObject>
    {
        string DisplayName { get;  }
        string Category { get; }
        string CategorySort { get; }
        string Description { get; }
        Icon Icon { get; }
        string Key { get; }
        string Sort { get; }
    }
}
