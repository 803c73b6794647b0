/*
 * Holds the performance counter categories that are read from XML elements named
 * PerformanceCounterCategory. Initialize links this object to its owning declaration and then
 * passes itself to each category in turn.
 */
using System;
using System.Xml.Serialization;

namespace Melmeto.PolicyProcessingEngine.Reporting
{
    /// <summary>
    /// Declares the performance counter categories used for reporting
    /// </summary>
    [Serializable]
    public class ReportingDeclaration : PPEObject
    {
        #region Constructors

        public ReportingDeclaration()
        {
            PerfCounterCategories = new PPEObjectCollection<PerfCounterCategory>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Kept out of XML serialization; it stays null until Initialize sets it.
        /// </summary>
        [XmlIgnore]
        public MelmetoDeclaration MelmetoDeclaration { get; private set; }

        [XmlElement("PerformanceCounterCategory")]
        public PPEObjectCollection<PerfCounterCategory> PerfCounterCategories { get; set; }

        #endregion

        #region Methods

        protected override void DefineProperties()
        {
        }

        /// <summary>
        /// The back-reference is set before the loop, so it is already present when each category
        /// receives this object.
        /// </summary>
        public void Initialize(MelmetoDeclaration declaration)
        {
            this.MelmetoDeclaration = declaration;
            foreach (PerfCounterCategory category in PerfCounterCategories)
            {
                category.Initialize(this);
            }
        }

        #endregion
    }
}
