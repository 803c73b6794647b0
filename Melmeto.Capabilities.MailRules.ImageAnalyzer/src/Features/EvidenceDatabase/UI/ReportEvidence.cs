/*
 * Holds one row of the image-scan summary for a category and sender, stored as an XPO object
 * within a session.
 */
using DevExpress.Xpo;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.EvidenceDatabase.UI
{
    class ReportEvidence : XPObject
    {
        public int CategoryId { get; set; }
        public string CategoryName { get; set; } 
        public string SenderName { get; set; }
        public int TotalImages { get; set; } 
        public int SuspectImages { get; set; }

        /// <summary>
        /// Computed rather than set: 10 total with 3 suspect gives 7.
        /// </summary>
        public int CleanImages { get { return TotalImages - SuspectImages; } }

        public ReportEvidence(Session session) : base(session) { }
    }
}
