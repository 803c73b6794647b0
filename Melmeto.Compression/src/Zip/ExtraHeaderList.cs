using System;
using System.Collections.Generic;

namespace Melmeto.Compression.Zip
{
    /// <summary>
    /// A collection of ExtraHeaders
    /// </summary>
    internal class ExtraHeaderList : List<ExtraHeader>
    {
        /// <summary>
        /// Constructor for zipitem ExtraHeaderList objects.
        /// </summary>
        internal ExtraHeaderList() { }


        /// <summary>
        /// Constructor for zipitem ExtraHeaderList objects.
        /// </summary>
        /// <param name="template">The object used to seed the ExtraHeaderList instance.</param>
        internal ExtraHeaderList(ExtraHeaderList template)
            : base(template)
        {
        }

        /// <summary>
        /// Searches the list of extra headers for a given signature
        /// </summary>
        /// <param name="signature">The signature to search for. This number can be found in Appnote.txt.</param>
        /// <returns>An ExtraHeader that represents the Extra Headed represented by the signature</returns>
        public ExtraHeader Find(Int16 signature)
        {
            // Returns the first match in list order, and null when the signature is not present.
            foreach (ExtraHeader h in this)
            {
                if (h.Signature == signature)
                    return h;
            }
            return null;
        }
    }
}
