/*
 * Holds either one border for all sides or one per side, and the owner sets AttributeRoot to
 * "border". Clone goes through the copy constructor, so copies stay Borders.
 */
using Melmeto.Data.Templates;
using System.ComponentModel;

namespace Melmeto.Data.Templates
{
	[TypeConverter(typeof(GenericTypeConverter<Borders>))]
	public class Borders : AllOrSpecific<BorderFormat>
	{
        public Borders()
        {
        }

        public Borders(Borders other)
            : base(other)
        {
        }

        public Borders(string oneOrAll)
            : base(oneOrAll)
        {
        }

        public override object Clone()
        {
            return new Borders(this);
        }
    }
}
