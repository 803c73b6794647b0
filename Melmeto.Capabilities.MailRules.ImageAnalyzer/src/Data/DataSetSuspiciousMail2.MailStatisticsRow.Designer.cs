#pragma warning disable 1591

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data {
    using System;
    using System.Data;
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class DataSetSuspiciousMail2 : global::System.Data.DataSet
    {
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class MailStatisticsRow : global::System.Data.DataRow, IMessageStatistics, IIdentifiableEntity, IEntity, global::System.ComponentModel.ISupportInitialize
        {

            private void SetThisYearStatistics(MessageStatisticType type, int value)
            {
                switch (type)
                {
                    case MessageStatisticType.CleanImagesSentInternal:
                        ThisYearCleanImagesSentInternal = value;
                        break;
                    case MessageStatisticType.CleanImagesSentExternal:
                        ThisYearCleanImagesSentExternal = value;
                        break;
                    case MessageStatisticType.CleanImagesReceivedInternal:
                        ThisYearCleanImagesReceivedInternal = value;
                        break;
                    case MessageStatisticType.CleanImagesReceivedExternal:
                        ThisYearCleanImagesReceivedExternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesSentInternal:
                        ThisYearSuspectImagesSentInternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesSentExternal:
                        ThisYearSuspectImagesSentExternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesReceivedInternal:
                        ThisYearSuspectImagesReceivedInternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesReceivedExternal:
                        ThisYearSuspectImagesReceivedExternal = value;
                        break;
                }
            }

            private void SetLastQuarterStatistics(MessageStatisticType type, int value)
            {
                switch (type)
                {
                    case MessageStatisticType.CleanImagesSentInternal:
                        LastQuarterCleanImagesSentInternal = value;
                        break;
                    case MessageStatisticType.CleanImagesSentExternal:
                        LastQuarterCleanImagesSentExternal = value;
                        break;
                    case MessageStatisticType.CleanImagesReceivedInternal:
                        LastQuarterCleanImagesReceivedInternal = value;
                        break;
                    case MessageStatisticType.CleanImagesReceivedExternal:
                        LastQuarterCleanImagesReceivedExternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesSentInternal:
                        LastQuarterSuspectImagesSentInternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesSentExternal:
                        LastQuarterSuspectImagesSentExternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesReceivedInternal:
                        LastQuarterSuspectImagesReceivedInternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesReceivedExternal:
                        LastQuarterSuspectImagesReceivedExternal = value;
                        break;
                }

            }

            private void SetThisQuarterStatistics(MessageStatisticType type, int value)
            {
                switch (type)
                {
                    case MessageStatisticType.CleanImagesSentInternal:
                        ThisQuarterCleanImagesSentInternal = value;
                        break;
                    case MessageStatisticType.CleanImagesSentExternal:
                        ThisQuarterCleanImagesSentExternal = value;
                        break;
                    case MessageStatisticType.CleanImagesReceivedInternal:
                        ThisQuarterCleanImagesReceivedInternal = value;
                        break;
                    case MessageStatisticType.CleanImagesReceivedExternal:
                        ThisQuarterCleanImagesReceivedExternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesSentInternal:
                        ThisQuarterSuspectImagesSentInternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesSentExternal:
                        ThisQuarterSuspectImagesSentExternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesReceivedInternal:
                        ThisQuarterSuspectImagesReceivedInternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesReceivedExternal:
                        ThisQuarterSuspectImagesReceivedExternal = value;
                        break;
                }

            }

            private void SetLastMonthStatistics(MessageStatisticType type, int value)
            {
                switch (type)
                {
                    case MessageStatisticType.CleanImagesSentInternal:
                        LastMonthCleanImagesSentInternal = value;
                        break;
                    case MessageStatisticType.CleanImagesSentExternal:
                        LastMonthCleanImagesSentExternal = value;
                        break;
                    case MessageStatisticType.CleanImagesReceivedInternal:
                        LastMonthCleanImagesReceivedInternal = value;
                        break;
                    case MessageStatisticType.CleanImagesReceivedExternal:
                        LastMonthCleanImagesReceivedExternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesSentInternal:
                        LastMonthSuspectImagesSentInternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesSentExternal:
                        LastMonthSuspectImagesSentExternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesReceivedInternal:
                        LastMonthSuspectImagesReceivedInternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesReceivedExternal:
                        LastMonthSuspectImagesReceivedExternal = value;
                        break;
                }
            }

            private void SetThisMonthStatistics(MessageStatisticType type, int value)
            {
                switch (type)
                {
                    case MessageStatisticType.CleanImagesSentInternal:
                        ThisMonthCleanImagesSentInternal = value;
                        break;
                    case MessageStatisticType.CleanImagesSentExternal:
                        ThisMonthCleanImagesSentExternal = value;
                        break;
                    case MessageStatisticType.CleanImagesReceivedInternal:
                        ThisMonthCleanImagesReceivedInternal = value;
                        break;
                    case MessageStatisticType.CleanImagesReceivedExternal:
                        ThisMonthCleanImagesReceivedExternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesSentInternal:
                        ThisMonthSuspectImagesSentInternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesSentExternal:
                        ThisMonthSuspectImagesSentExternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesReceivedInternal:
                        ThisMonthSuspectImagesReceivedInternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesReceivedExternal:
                        ThisMonthSuspectImagesReceivedExternal = value;
                        break;
                }
            }

            private void SetLastWeekStatistics(MessageStatisticType type, int value)
            {
                switch (type)
                {
                    case MessageStatisticType.CleanImagesSentInternal:
                        LastWeekCleanImagesSentInternal = value;
                        break;
                    case MessageStatisticType.CleanImagesSentExternal:
                        LastWeekCleanImagesSentExternal = value;
                        break;
                    case MessageStatisticType.CleanImagesReceivedInternal:
                        LastWeekCleanImagesReceivedInternal = value;
                        break;
                    case MessageStatisticType.CleanImagesReceivedExternal:
                        LastWeekCleanImagesReceivedExternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesSentInternal:
                        LastWeekSuspectImagesSentInternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesSentExternal:
                        LastWeekSuspectImagesSentExternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesReceivedInternal:
                        LastWeekSuspectImagesReceivedInternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesReceivedExternal:
                        LastWeekSuspectImagesReceivedExternal = value;
                        break;
                }
            }

            private void SetThisWeekStatistics(MessageStatisticType type, int value)
            {
                switch (type)
                {
                    case MessageStatisticType.CleanImagesSentInternal:
                        ThisWeekCleanImagesSentInternal = value;
                        break;
                    case MessageStatisticType.CleanImagesSentExternal:
                        ThisWeekCleanImagesSentExternal = value;
                        break;
                    case MessageStatisticType.CleanImagesReceivedInternal:
                        ThisWeekCleanImagesReceivedInternal = value;
                        break;
                    case MessageStatisticType.CleanImagesReceivedExternal:
                        ThisWeekCleanImagesReceivedExternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesSentInternal:
                        ThisWeekSuspectImagesSentInternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesSentExternal:
                        ThisWeekSuspectImagesSentExternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesReceivedInternal:
                        ThisWeekSuspectImagesReceivedInternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesReceivedExternal:
                        ThisWeekSuspectImagesReceivedExternal = value;
                        break;
                }
            }

            private void SetYesterdayStatistics(MessageStatisticType type, int value)
            {
                switch (type)
                {
                    case MessageStatisticType.CleanImagesSentInternal:
                        YesterdayCleanImagesSentInternal = value;
                        break;
                    case MessageStatisticType.CleanImagesSentExternal:
                        YesterdayCleanImagesSentExternal = value;
                        break;
                    case MessageStatisticType.CleanImagesReceivedInternal:
                        YesterdayCleanImagesReceivedInternal = value;
                        break;
                    case MessageStatisticType.CleanImagesReceivedExternal:
                        YesterdayCleanImagesReceivedExternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesSentInternal:
                        YesterdaySuspectImagesSentInternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesSentExternal:
                        YesterdaySuspectImagesSentExternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesReceivedInternal:
                        YesterdaySuspectImagesReceivedInternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesReceivedExternal:
                        YesterdaySuspectImagesReceivedExternal = value;
                        break;
                }
            }

            private void SetTodayStatistics(MessageStatisticType type, int value)
            {
                switch (type)
                {
                    case MessageStatisticType.CleanImagesSentInternal:
                        TodayCleanImagesSentInternal = value;
                        break;
                    case MessageStatisticType.CleanImagesSentExternal:
                        TodayCleanImagesSentExternal = value;
                        break;
                    case MessageStatisticType.CleanImagesReceivedInternal:
                        TodayCleanImagesReceivedInternal = value;
                        break;
                    case MessageStatisticType.CleanImagesReceivedExternal:
                        TodayCleanImagesReceivedExternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesSentInternal:
                        TodaySuspectImagesSentInternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesSentExternal:
                        TodaySuspectImagesSentExternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesReceivedInternal:
                        TodaySuspectImagesReceivedInternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesReceivedExternal:
                        TodaySuspectImagesReceivedExternal = value;
                        break;
                }
            }

            private int GetLastYearStatistics(MessageStatisticType type)
            {
                switch (type)
                {
                    case MessageStatisticType.CleanImagesSentInternal:
                        return LastYearCleanImagesSentInternal;
                    case MessageStatisticType.CleanImagesSentExternal:
                        return LastYearCleanImagesSentExternal;
                    case MessageStatisticType.CleanImagesReceivedInternal:
                        return LastYearCleanImagesReceivedInternal;
                    case MessageStatisticType.CleanImagesReceivedExternal:
                        return LastYearCleanImagesReceivedExternal;
                    case MessageStatisticType.SuspectImagesSentInternal:
                        return LastYearSuspectImagesSentInternal;
                    case MessageStatisticType.SuspectImagesSentExternal:
                        return LastYearSuspectImagesSentExternal;
                    case MessageStatisticType.SuspectImagesReceivedInternal:
                        return LastYearSuspectImagesReceivedInternal;
                    case MessageStatisticType.SuspectImagesReceivedExternal:
                        return LastYearSuspectImagesReceivedExternal;
                    default:
                        throw new InvalidOperationException("Unexpected statistic type");
                }
            }

            private int GetThisYearStatistics(MessageStatisticType type)
            {
                switch (type)
                {
                    case MessageStatisticType.CleanImagesSentInternal:
                        return ThisYearCleanImagesSentInternal;
                    case MessageStatisticType.CleanImagesSentExternal:
                        return ThisYearCleanImagesSentExternal;
                    case MessageStatisticType.CleanImagesReceivedInternal:
                        return ThisYearCleanImagesReceivedInternal;
                    case MessageStatisticType.CleanImagesReceivedExternal:
                        return ThisYearCleanImagesReceivedExternal;
                    case MessageStatisticType.SuspectImagesSentInternal:
                        return ThisYearSuspectImagesSentInternal;
                    case MessageStatisticType.SuspectImagesSentExternal:
                        return ThisYearSuspectImagesSentExternal;
                    case MessageStatisticType.SuspectImagesReceivedInternal:
                        return ThisYearSuspectImagesReceivedInternal;
                    case MessageStatisticType.SuspectImagesReceivedExternal:
                        return ThisYearSuspectImagesReceivedExternal;
                    default:
                        throw new InvalidOperationException("Unexpected statistic type");
                }
            }

            private int GetLastQuarterStatistics(MessageStatisticType type)
            {
                switch (type)
                {
                    case MessageStatisticType.CleanImagesSentInternal:
                        return LastQuarterCleanImagesSentInternal;
                    case MessageStatisticType.CleanImagesSentExternal:
                        return LastQuarterCleanImagesSentExternal;
                    case MessageStatisticType.CleanImagesReceivedInternal:
                        return LastQuarterCleanImagesReceivedInternal;
                    case MessageStatisticType.CleanImagesReceivedExternal:
                        return LastQuarterCleanImagesReceivedExternal;
                    case MessageStatisticType.SuspectImagesSentInternal:
                        return LastQuarterSuspectImagesSentInternal;
                    case MessageStatisticType.SuspectImagesSentExternal:
                        return LastQuarterSuspectImagesSentExternal;
                    case MessageStatisticType.SuspectImagesReceivedInternal:
                        return LastQuarterSuspectImagesReceivedInternal;
                    case MessageStatisticType.SuspectImagesReceivedExternal:
                        return LastQuarterSuspectImagesReceivedExternal;
                    default:
                        throw new InvalidOperationException("Unexpected statistic type");
                }
            }

            private int GetThisQuarterStatistics(MessageStatisticType type)
            {
                switch (type)
                {
                    case MessageStatisticType.CleanImagesSentInternal:
                        return ThisQuarterCleanImagesSentInternal;
                    case MessageStatisticType.CleanImagesSentExternal:
                        return ThisQuarterCleanImagesSentExternal;
                    case MessageStatisticType.CleanImagesReceivedInternal:
                        return ThisQuarterCleanImagesReceivedInternal;
                    case MessageStatisticType.CleanImagesReceivedExternal:
                        return ThisQuarterCleanImagesReceivedExternal;
                    case MessageStatisticType.SuspectImagesSentInternal:
                        return ThisQuarterSuspectImagesSentInternal;
                    case MessageStatisticType.SuspectImagesSentExternal:
                        return ThisQuarterSuspectImagesSentExternal;
                    case MessageStatisticType.SuspectImagesReceivedInternal:
                        return ThisQuarterSuspectImagesReceivedInternal;
                    case MessageStatisticType.SuspectImagesReceivedExternal:
                        return ThisQuarterSuspectImagesReceivedExternal;
                    default:
                        throw new InvalidOperationException("Unexpected statistic type");
                }
            }

            private int GetLastMonthStatistics(MessageStatisticType type)
            {
                switch (type)
                {
                    case MessageStatisticType.CleanImagesSentInternal:
                        return LastMonthCleanImagesSentInternal;
                    case MessageStatisticType.CleanImagesSentExternal:
                        return LastMonthCleanImagesSentExternal;
                    case MessageStatisticType.CleanImagesReceivedInternal:
                        return LastMonthCleanImagesReceivedInternal;
                    case MessageStatisticType.CleanImagesReceivedExternal:
                        return LastMonthCleanImagesReceivedExternal;
                    case MessageStatisticType.SuspectImagesSentInternal:
                        return LastMonthSuspectImagesSentInternal;
                    case MessageStatisticType.SuspectImagesSentExternal:
                        return LastMonthSuspectImagesSentExternal;
                    case MessageStatisticType.SuspectImagesReceivedInternal:
                        return LastMonthSuspectImagesReceivedInternal;
                    case MessageStatisticType.SuspectImagesReceivedExternal:
                        return LastMonthSuspectImagesReceivedExternal;
                    default:
                        throw new InvalidOperationException("Unexpected statistic type");
                }
            }

            private int GetThisMonthStatistics(MessageStatisticType type)
            {
                switch (type)
                {
                    case MessageStatisticType.CleanImagesSentInternal:
                        return ThisMonthCleanImagesSentInternal;
                    case MessageStatisticType.CleanImagesSentExternal:
                        return ThisMonthCleanImagesSentExternal;
                    case MessageStatisticType.CleanImagesReceivedInternal:
                        return ThisMonthCleanImagesReceivedInternal;
                    case MessageStatisticType.CleanImagesReceivedExternal:
                        return ThisMonthCleanImagesReceivedExternal;
                    case MessageStatisticType.SuspectImagesSentInternal:
                        return ThisMonthSuspectImagesSentInternal;
                    case MessageStatisticType.SuspectImagesSentExternal:
                        return ThisMonthSuspectImagesSentExternal;
                    case MessageStatisticType.SuspectImagesReceivedInternal:
                        return ThisMonthSuspectImagesReceivedInternal;
                    case MessageStatisticType.SuspectImagesReceivedExternal:
                        return ThisMonthSuspectImagesReceivedExternal;
                    default:
                        throw new InvalidOperationException("Unexpected statistic type");
                }
            }

            private int GetLastWeekStatistics(MessageStatisticType type)
            {
                switch (type)
                {
                    case MessageStatisticType.CleanImagesSentInternal:
                        return LastWeekCleanImagesSentInternal;
                    case MessageStatisticType.CleanImagesSentExternal:
                        return LastWeekCleanImagesSentExternal;
                    case MessageStatisticType.CleanImagesReceivedInternal:
                        return LastWeekCleanImagesReceivedInternal;
                    case MessageStatisticType.CleanImagesReceivedExternal:
                        return LastWeekCleanImagesReceivedExternal;
                    case MessageStatisticType.SuspectImagesSentInternal:
                        return LastWeekSuspectImagesSentInternal;
                    case MessageStatisticType.SuspectImagesSentExternal:
                        return LastWeekSuspectImagesSentExternal;
                    case MessageStatisticType.SuspectImagesReceivedInternal:
                        return LastWeekSuspectImagesReceivedInternal;
                    case MessageStatisticType.SuspectImagesReceivedExternal:
                        return LastWeekSuspectImagesReceivedExternal;
                    default:
                        throw new InvalidOperationException("Unexpected statistic type");
                }
            }

            private int GetThisWeekStatistics(MessageStatisticType type)
            {
                switch (type)
                {
                    case MessageStatisticType.CleanImagesSentInternal:
                        return ThisWeekCleanImagesSentInternal;
                    case MessageStatisticType.CleanImagesSentExternal:
                        return ThisWeekCleanImagesSentExternal;
                    case MessageStatisticType.CleanImagesReceivedInternal:
                        return ThisWeekCleanImagesReceivedInternal;
                    case MessageStatisticType.CleanImagesReceivedExternal:
                        return ThisWeekCleanImagesReceivedExternal;
                    case MessageStatisticType.SuspectImagesSentInternal:
                        return ThisWeekSuspectImagesSentInternal;
                    case MessageStatisticType.SuspectImagesSentExternal:
                        return ThisWeekSuspectImagesSentExternal;
                    case MessageStatisticType.SuspectImagesReceivedInternal:
                        return ThisWeekSuspectImagesReceivedInternal;
                    case MessageStatisticType.SuspectImagesReceivedExternal:
                        return ThisWeekSuspectImagesReceivedExternal;
                    default:
                        throw new InvalidOperationException("Unexpected statistic type");
                }
            }

            private int GetYesterdayStatistics(MessageStatisticType type)
            {
                switch (type)
                {
                    case MessageStatisticType.CleanImagesSentInternal:
                        return YesterdayCleanImagesSentInternal;
                    case MessageStatisticType.CleanImagesSentExternal:
                        return YesterdayCleanImagesSentExternal;
                    case MessageStatisticType.CleanImagesReceivedInternal:
                        return YesterdayCleanImagesReceivedInternal;
                    case MessageStatisticType.CleanImagesReceivedExternal:
                        return YesterdayCleanImagesReceivedExternal;
                    case MessageStatisticType.SuspectImagesSentInternal:
                        return YesterdaySuspectImagesSentInternal;
                    case MessageStatisticType.SuspectImagesSentExternal:
                        return YesterdaySuspectImagesSentExternal;
                    case MessageStatisticType.SuspectImagesReceivedInternal:
                        return YesterdaySuspectImagesReceivedInternal;
                    case MessageStatisticType.SuspectImagesReceivedExternal:
                        return YesterdaySuspectImagesReceivedExternal;
                    default:
                        throw new InvalidOperationException("Unexpected statistic type");
                }
            }

            private int GetTodayStatistics(MessageStatisticType type)
            {
                switch (type)
                {
                    case MessageStatisticType.CleanImagesSentInternal:
                        return TodayCleanImagesSentInternal;
                    case MessageStatisticType.CleanImagesSentExternal:
                        return TodayCleanImagesSentExternal;
                    case MessageStatisticType.CleanImagesReceivedInternal:
                        return TodayCleanImagesReceivedInternal;
                    case MessageStatisticType.CleanImagesReceivedExternal:
                        return TodayCleanImagesReceivedExternal;
                    case MessageStatisticType.SuspectImagesSentInternal:
                        return TodaySuspectImagesSentInternal;
                    case MessageStatisticType.SuspectImagesSentExternal:
                        return TodaySuspectImagesSentExternal;
                    case MessageStatisticType.SuspectImagesReceivedInternal:
                        return TodaySuspectImagesReceivedInternal;
                    case MessageStatisticType.SuspectImagesReceivedExternal:
                        return TodaySuspectImagesReceivedExternal;
                    default:
                        throw new InvalidOperationException("Unexpected statistic type");
                }
            }

            bool IMessageStatistics.IsModified
            {
                get
                {
                    return !(RowState.HasFlag(DataRowState.Unchanged));
                }
            }

            int IMessageStatistics.this[MessageStatisticPeriod period, MessageStatisticType type]
            {
                get
                {
                    switch (period)
                    {
                        case MessageStatisticPeriod.Today:
                            return GetTodayStatistics(type);
                        case MessageStatisticPeriod.Yesterday:
                            return GetYesterdayStatistics(type);
                        case MessageStatisticPeriod.ThisWeek:
                            return GetThisWeekStatistics(type);
                        case MessageStatisticPeriod.LastWeek:
                            return GetLastWeekStatistics(type);
                        case MessageStatisticPeriod.ThisMonth:
                            return GetThisMonthStatistics(type);
                        case MessageStatisticPeriod.LastMonth:
                            return GetLastMonthStatistics(type);
                        case MessageStatisticPeriod.ThisQuarter:
                            return GetThisQuarterStatistics(type);
                        case MessageStatisticPeriod.LastQuarter:
                            return GetLastQuarterStatistics(type);
                        case MessageStatisticPeriod.ThisYear:
                            return GetThisYearStatistics(type);
                        case MessageStatisticPeriod.LastYear:
                            return GetLastYearStatistics(type);
                        default:
                            throw new InvalidOperationException("Unexpected period");
                    }
                }
                set
                {
                    switch (period)
                    {
                        case MessageStatisticPeriod.Today:
                            SetTodayStatistics(type, value);
                            break;
                        case MessageStatisticPeriod.Yesterday:
                            SetYesterdayStatistics(type, value);
                            break;
                        case MessageStatisticPeriod.ThisWeek:
                            SetThisWeekStatistics(type, value);
                            break;
                        case MessageStatisticPeriod.LastWeek:
                            SetLastWeekStatistics(type, value);
                            break;
                        case MessageStatisticPeriod.ThisMonth:
                            SetThisMonthStatistics(type, value);
                            break;
                        case MessageStatisticPeriod.LastMonth:
                            SetLastMonthStatistics(type, value);
                            break;
                        case MessageStatisticPeriod.ThisQuarter:
                            SetThisQuarterStatistics(type, value);
                            break;
                        case MessageStatisticPeriod.LastQuarter:
                            SetLastQuarterStatistics(type, value);
                            break;
                        case MessageStatisticPeriod.ThisYear:
                            SetThisYearStatistics(type, value);
                            break;
                        case MessageStatisticPeriod.LastYear:
                            SetLastYearStatistics(type, value);
                            break;
                    }
                }
            }

            long IMessageStatistics.GetTotal(MessageStatisticType type)
            {
                switch (type)
                {
                    case MessageStatisticType.CleanImagesSentInternal:
                        return TotalCleanImagesSentInternal;
                    case MessageStatisticType.CleanImagesSentExternal:
                        return TotalCleanImagesSentExternal;
                    case MessageStatisticType.CleanImagesReceivedInternal:
                        return TotalCleanImagesReceivedInternal;
                    case MessageStatisticType.CleanImagesReceivedExternal:
                        return TotalCleanImagesReceivedExternal;
                    case MessageStatisticType.SuspectImagesSentInternal:
                        return TotalSuspectImagesSentInternal;
                    case MessageStatisticType.SuspectImagesSentExternal:
                        return TotalSuspectImagesSentExternal;
                    case MessageStatisticType.SuspectImagesReceivedInternal:
                        return TotalSuspectImagesReceivedInternal;
                    case MessageStatisticType.SuspectImagesReceivedExternal:
                        return TotalSuspectImagesReceivedExternal;
                    default:
                        throw new InvalidOperationException("Unexpected statistic type");
                }
            }

            void IMessageStatistics.SetTotal(MessageStatisticType type, long value)
            {
                switch (type)
                {
                    case MessageStatisticType.CleanImagesSentInternal:
                        TotalCleanImagesSentInternal = value;
                        break;
                    case MessageStatisticType.CleanImagesSentExternal:
                        TotalCleanImagesSentExternal = value;
                        break;
                    case MessageStatisticType.CleanImagesReceivedInternal:
                        TotalCleanImagesReceivedInternal = value;
                        break;
                    case MessageStatisticType.CleanImagesReceivedExternal:
                        TotalCleanImagesReceivedExternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesSentInternal:
                        TotalSuspectImagesSentInternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesSentExternal:
                        TotalSuspectImagesSentExternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesReceivedInternal:
                        TotalSuspectImagesReceivedInternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesReceivedExternal:
                        TotalSuspectImagesReceivedExternal = value;
                        break;
                    default:
                        throw new InvalidOperationException("Unexpected statistic type");
                }
            }

            void IMessageStatistics.Reset()
            {
                var originalState = RowState;
                var columnCount = GetColumnCount();

                for (var i = 2; i < columnCount; i++)
                {
                    this[i] = 0;
                }

                if (originalState.HasFlag(DataRowState.Unchanged))
                {
                    AcceptChanges();
                }
            }

            ISuspiciousMessageDataContext IEntity.DataContext
            {
                get { return GetDataContext<MailStatisticsRow>(this); }
            }

            bool IEntity.ReadOnly
            {
                get { return false; }
            }

            void global::System.ComponentModel.ISupportInitialize.BeginInit()
            {
                BeginEdit();
            }

            void global::System.ComponentModel.ISupportInitialize.EndInit()
            {
                EndEdit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal MailStatisticsRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb)
            {
                this.tableMailStatistics = ((MailStatisticsDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public long ID {
                get {
                    return ((long)(this[this.tableMailStatistics.IDColumn]));
                }
                set {
                    this[this.tableMailStatistics.IDColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Sender {
                get {
                    return ((string)(this[this.tableMailStatistics.SenderColumn]));
                }
                set {
                    this[this.tableMailStatistics.SenderColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int TodayCleanImagesSentInternal {
                get {
                    return ((int)(this[this.tableMailStatistics.TodayCleanImagesSentInternalColumn]));
                }
                set {
                    this[this.tableMailStatistics.TodayCleanImagesSentInternalColumn] = value;
                }
            }
        }

    }
}

#pragma warning restore 1591
