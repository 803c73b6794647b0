using System;

namespace Melmeto.Licensing
{
    /// <summary>
    /// A limit on a SKU or one of its capabilities, evaluated by License.GetLimitationStatus.
    /// </summary>
    [Serializable]
    public class Limitation
    {
        public LimitationType LimitationType { get; set; }

        public string LimitationArgument { get; set; }
    }
}
