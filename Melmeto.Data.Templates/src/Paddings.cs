/*
 * Holds either one padding length for all sides or one per side, as SizedFormat values, and the
 * owner sets AttributeRoot to "padding". Clone keeps the Paddings type.
 */
using System.ComponentModel;
using Melmeto.Data.Templates;

namespace Melmeto.Data.Templates
{
    [TypeConverter(typeof(GenericTypeConverter<Paddings>))]
    public class Paddings : AllOrSpecific<SizedFormat>
    {
        public Paddings()
        {
        }

        public Paddings(Paddings other)
            : base(other)
        {
        }

        public Paddings(string oneOrAll)
            : base(oneOrAll)
        {
        }

        public override object Clone()
        {
            return new Paddings(this);
        }
    }
}
