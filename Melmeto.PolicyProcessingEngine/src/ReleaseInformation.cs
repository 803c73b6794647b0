/*
 * A plain holder of a release identity, a release family and a trial flag for IProductReleaseInfo,
 * which registers itself through Information.SetReleaseInfo as soon as it is constructed.
 */
using System;
using Melmeto.Common;

namespace Melmeto.PolicyProcessingEngine
{
    public class ReleaseInformation : IProductReleaseInfo
    {
        private Guid m_ReleaseId;
        private string m_ReleaseFamily;
        private bool m_TrialDisabled;

        /// <summary>
        /// Registration happens before any property is set, so at that moment all three properties
        /// still hold their default values.
        /// </summary>
        public ReleaseInformation()
        {
            Information.SetReleaseInfo(this);            
        }

        public Guid ReleaseId
        {
            get { return m_ReleaseId; }
            set { m_ReleaseId = value; }
        }

        public string ReleaseFamily
        {
            get { return m_ReleaseFamily; }
            set { m_ReleaseFamily = value; }
        }

        public bool TrialDisabled
        {
            get { return m_TrialDisabled; }
            set { m_TrialDisabled = value; }
        }
    }
}
