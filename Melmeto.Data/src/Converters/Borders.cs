/*
 * Applies AllOrSpecific to BorderFormat unchanged, so a new Borders starts in shared mode with one
 * default border. Empty returns a new instance on every read, so callers can modify it.
 */
using System;
using System.ComponentModel;

namespace Melmeto.Data.Converters
{
    [Serializable]
    [TypeConverter(typeof(GenericTypeConverter<Borders>))]
    public class Borders : AllOrSpecific<BorderFormat>
    {
        public Borders()
        {

        }

        public Borders(Borders other) : base(other)
        {
            
        }

        public Borders(string oneOrAll) : base(oneOrAll)
        {
            
        }

        public override object Clone()
        {
            return new Borders(this);
        }

        public static Borders Empty { get { return new Borders(); } }
    }
}
