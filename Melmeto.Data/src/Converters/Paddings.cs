/*
 * Applies AllOrSpecific to SizedFormat for padding. Unlike Borders, a new Paddings starts in
 * per-side mode, because setting Same to false clones the base constructor's default All into all
 * four sides.
 */
using System;
using System.ComponentModel;

namespace Melmeto.Data.Converters
{
    [Serializable]
    [TypeConverter(typeof(GenericTypeConverter<Paddings>))]
    public class Paddings : AllOrSpecific<SizedFormat>
    {
        public Paddings()
        {
            Same = false;
        }

        public Paddings(Paddings other) : base(other)
        {
            
        }

        public Paddings(string oneOrAll) : base(oneOrAll)
        {
            
        }

        public override object Clone()
        {
            return new Paddings(this);
        }
    }
}
