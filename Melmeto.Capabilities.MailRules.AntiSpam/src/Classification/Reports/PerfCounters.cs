/*
 * Holds the identifiers of the two hourly performance counters that ReportsFilter increments: one
 * for external messages received and one for those accepted. Both values are fixed once, in the
 * static constructor.
 */
using System;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Reports
{
    public static class PerfCounters
    {
        #region Properties

        public static readonly Guid NumberOfMessagesReceivedPerHour;

        public static readonly Guid NumberOfMessagesAcceptedPerHour;
        #endregion

        #region Constructor

        static PerfCounters()
        {
            NumberOfMessagesReceivedPerHour = new Guid("4B5235B8-968A-4a1f-8CBC-C72BA21B1975");

            NumberOfMessagesAcceptedPerHour = new Guid("DEA0D94B-6D91-40ea-BB6B-3115DE71A80D");
        }
        #endregion
    }
}
