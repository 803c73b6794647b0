using System;
using System.Collections.Generic;

namespace Melmeto.Licensing
{
    /// <summary>
    /// One licensed product item of a release: its capabilities and the limitation they run under.
    /// </summary>
    [Serializable]
    public class SKU
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public Guid ReleaseId { get; set; }

        public Limitation Limitation { get; set; }

        public List<SKUCapability> SKUCapabilities { get; set; }
    }
}
