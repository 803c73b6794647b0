using System;
using System.Collections.Generic;

namespace Melmeto.Licensing
{
    /// <summary>
    /// SKUs granted together from one start date; limitations are counted from LicenseStart.
    /// </summary>
    [Serializable]
    public class SKULicense
    {
        public DateTime LicenseStart { get; set; }

        public List<SKU> SKUs { get; set; }
    }
}
