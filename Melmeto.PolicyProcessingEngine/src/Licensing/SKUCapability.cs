using System;

namespace Melmeto.Licensing
{
    /// <summary>
    /// A capability a SKU licenses, at a version; IsSupport marks the support subscription entry.
    /// </summary>
    [Serializable]
    public class SKUCapability
    {
        public Guid CapabilityId { get; set; }

        public string Name { get; set; }

        public CapabilityVersion Version { get; set; }

        public bool IsSupport { get; set; }

        public Limitation Limitation { get; set; }
    }
}
