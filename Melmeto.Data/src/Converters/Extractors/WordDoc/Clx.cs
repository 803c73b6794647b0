/*
 * Reads Prc records until Prc.TryParse returns null, leaving Prcs null when there are none. It
 * then requires a Pcdt and throws InvalidDataException if the Pcdt is absent.
 */
using System.Collections.Generic;
using System.IO;

namespace Melmeto.Data.Converters.Extractors.WordDoc
{
    class Clx
    {
        public Clx(Stream stm, uint cbLen)
        {
            for (Prc prc = Prc.TryParse(stm); prc != null; prc = Prc.TryParse(stm))
            {
                if (Prcs == null)
                {
                    Prcs = new List<Prc>();
                }
                Prcs.Add(prc);
            }
            pcdt = Pcdt.TryParse(stm);
            if (pcdt == null)
            {
                throw new InvalidDataException("Clx construction failure. Expected pcdt, but didn't get it");
            }
        }
        public List<Prc> Prcs { get; set; }
        public Pcdt pcdt { get; set; }
    }
}
