/*
 * XML description of a single performance counter: its name, help text, counter type, whether it
 * is opened read-only and whether it is multi-instance. Read-only declarations are not registered
 * when a category is created, but their wrappers still open them. Category is a back-reference set
 * by the owning category and is not serialized.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Melmeto.PolicyProcessingEngine.Reporting
{
    [Serializable]
    public class PerfCounterDeclaration : PPEObject
    {
        public string Name { get; set; }
        [DefaultValue("")]
        public string Description { get; set; }
        [DefaultValue(PerformanceCounterType.NumberOfItems32)]
        public PerformanceCounterType CounterType { get; set; }
        [DefaultValue(false)]
        public bool ReadOnly { get; set; }
        [DefaultValue(false)]
        public Boolean MultiInstance { get; set; }
        [XmlIgnore]
        public PerfCounterCategory Category { get; internal set; }

        public PerfCounterDeclaration()
        {
            CounterType = PerformanceCounterType.NumberOfItems32;
            Description = string.Empty;
        }

        public PerfCounterDeclaration(PerfCounterCategory category) : this()
        {
            this.Category = category;
        }

        protected override void DefineProperties()
        {
        }
    }
}
