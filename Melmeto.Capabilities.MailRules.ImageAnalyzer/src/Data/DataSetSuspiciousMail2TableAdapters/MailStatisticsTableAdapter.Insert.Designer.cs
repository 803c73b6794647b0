namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data.DataSetSuspiciousMail2TableAdapters {
    public partial class MailStatisticsTableAdapter : global::System.ComponentModel.Component, ITableAdapter, global::System.IDisposable {
        
        /// <summary>
        ///Represents the command used to insert values into a data table.
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        public virtual int Insert(string Sender, int TodayCleanImagesSentInternal, int TodayCleanImagesSentExternal, int TodayCleanImagesReceivedInternal, int TodayCleanImagesReceivedExternal, int TodaySuspectImagesSentInternal, int TodaySuspectImagesSentExternal, int TodaySuspectImagesReceivedInternal, int TodaySuspectImagesReceivedExternal, int YesterdayCleanImagesSentInternal, int YesterdayCleanImagesSentExternal, int YesterdayCleanImagesReceivedInternal, int YesterdayCleanImagesReceivedExternal, int YesterdaySuspectImagesSentInternal, int YesterdaySuspectImagesSentExternal, int YesterdaySuspectImagesReceivedInternal, int YesterdaySuspectImagesReceivedExternal, int ThisWeekCleanImagesSentInternal, int ThisWeekCleanImagesSentExternal, int ThisWeekCleanImagesReceivedInternal, int ThisWeekCleanImagesReceivedExternal, int ThisWeekSuspectImagesSentInternal, int ThisWeekSuspectImagesSentExternal, int ThisWeekSuspectImagesReceivedInternal, int ThisWeekSuspectImagesReceivedExternal, int LastWeekCleanImagesSentInternal, int LastWeekCleanImagesSentExternal, int LastWeekCleanImagesReceivedInternal, int LastWeekCleanImagesReceivedExternal, int LastWeekSuspectImagesSentInternal, int LastWeekSuspectImagesSentExternal, int LastWeekSuspectImagesReceivedInternal, int LastWeekSuspectImagesReceivedExternal, int ThisMonthCleanImagesSentInternal, int ThisMonthCleanImagesSentExternal, int ThisMonthCleanImagesReceivedInternal, int ThisMonthCleanImagesReceivedExternal, int ThisMonthSuspectImagesSentInternal, int ThisMonthSuspectImagesSentExternal, int ThisMonthSuspectImagesReceivedInternal, int ThisMonthSuspectImagesReceivedExternal, int LastMonthCleanImagesSentInternal, int LastMonthCleanImagesSentExternal, int LastMonthCleanImagesReceivedInternal, int LastMonthCleanImagesReceivedExternal, int LastMonthSuspectImagesSentInternal, int LastMonthSuspectImagesSentExternal, int LastMonthSuspectImagesReceivedInternal, int LastMonthSuspectImagesReceivedExternal, int ThisQuarterCleanImagesSentInternal, int ThisQuarterCleanImagesSentExternal, int ThisQuarterCleanImagesReceivedInternal, int ThisQuarterCleanImagesReceivedExternal, int ThisQuarterSuspectImagesSentInternal, int ThisQuarterSuspectImagesSentExternal, int ThisQuarterSuspectImagesReceivedInternal, int ThisQuarterSuspectImagesReceivedExternal, int LastQuarterCleanImagesSentInternal, int LastQuarterCleanImagesSentExternal, int LastQuarterCleanImagesReceivedInternal, int LastQuarterCleanImagesReceivedExternal, int LastQuarterSuspectImagesSentInternal, int LastQuarterSuspectImagesSentExternal, int LastQuarterSuspectImagesReceivedInternal, int LastQuarterSuspectImagesReceivedExternal, int ThisYearCleanImagesSentInternal, int ThisYearCleanImagesSentExternal, int ThisYearCleanImagesReceivedInternal, int ThisYearCleanImagesReceivedExternal, int ThisYearSuspectImagesSentInternal, int ThisYearSuspectImagesSentExternal, int ThisYearSuspectImagesReceivedInternal, int ThisYearSuspectImagesReceivedExternal, int LastYearCleanImagesSentInternal, int LastYearCleanImagesSentExternal, int LastYearCleanImagesReceivedInternal, int LastYearCleanImagesReceivedExternal, int LastYearSuspectImagesSentInternal, int LastYearSuspectImagesSentExternal, int LastYearSuspectImagesReceivedInternal, int LastYearSuspectImagesReceivedExternal, long TotalCleanImagesSentInternal, long TotalCleanImagesSentExternal, long TotalCleanImagesReceivedInternal, long TotalCleanImagesReceivedExternal, long TotalSuspectImagesSentInternal, long TotalSuspectImagesSentExternal, long TotalSuspectImagesReceivedInternal, long TotalSuspectImagesReceivedExternal) {
            if ((Sender == null)) {
                throw new global::System.ArgumentNullException("Sender");
            }
            else {
                this.Adapter.InsertCommand.Parameters[0].Value = ((string)(Sender));
            }
            this.Adapter.InsertCommand.Parameters[1].Value = ((int)(TodayCleanImagesSentInternal));
            this.Adapter.InsertCommand.Parameters[2].Value = ((int)(TodayCleanImagesSentExternal));
            this.Adapter.InsertCommand.Parameters[3].Value = ((int)(TodayCleanImagesReceivedInternal));
            this.Adapter.InsertCommand.Parameters[4].Value = ((int)(TodayCleanImagesReceivedExternal));
            this.Adapter.InsertCommand.Parameters[5].Value = ((int)(TodaySuspectImagesSentInternal));
            this.Adapter.InsertCommand.Parameters[6].Value = ((int)(TodaySuspectImagesSentExternal));
            this.Adapter.InsertCommand.Parameters[7].Value = ((int)(TodaySuspectImagesReceivedInternal));
            this.Adapter.InsertCommand.Parameters[8].Value = ((int)(TodaySuspectImagesReceivedExternal));
            this.Adapter.InsertCommand.Parameters[9].Value = ((int)(YesterdayCleanImagesSentInternal));
            this.Adapter.InsertCommand.Parameters[10].Value = ((int)(YesterdayCleanImagesSentExternal));
            this.Adapter.InsertCommand.Parameters[11].Value = ((int)(YesterdayCleanImagesReceivedInternal));
            this.Adapter.InsertCommand.Parameters[12].Value = ((int)(YesterdayCleanImagesReceivedExternal));
            this.Adapter.InsertCommand.Parameters[13].Value = ((int)(YesterdaySuspectImagesSentInternal));
            this.Adapter.InsertCommand.Parameters[14].Value = ((int)(YesterdaySuspectImagesSentExternal));
            this.Adapter.InsertCommand.Parameters[15].Value = ((int)(YesterdaySuspectImagesReceivedInternal));
            this.Adapter.InsertCommand.Parameters[16].Value = ((int)(YesterdaySuspectImagesReceivedExternal));
            this.Adapter.InsertCommand.Parameters[17].Value = ((int)(ThisWeekCleanImagesSentInternal));
            this.Adapter.InsertCommand.Parameters[18].Value = ((int)(ThisWeekCleanImagesSentExternal));
            this.Adapter.InsertCommand.Parameters[19].Value = ((int)(ThisWeekCleanImagesReceivedInternal));
            this.Adapter.InsertCommand.Parameters[20].Value = ((int)(ThisWeekCleanImagesReceivedExternal));
            this.Adapter.InsertCommand.Parameters[21].Value = ((int)(ThisWeekSuspectImagesSentInternal));
            this.Adapter.InsertCommand.Parameters[22].Value = ((int)(ThisWeekSuspectImagesSentExternal));
            this.Adapter.InsertCommand.Parameters[23].Value = ((int)(ThisWeekSuspectImagesReceivedInternal));
            this.Adapter.InsertCommand.Parameters[24].Value = ((int)(ThisWeekSuspectImagesReceivedExternal));
            this.Adapter.InsertCommand.Parameters[25].Value = ((int)(LastWeekCleanImagesSentInternal));
            this.Adapter.InsertCommand.Parameters[26].Value = ((int)(LastWeekCleanImagesSentExternal));
            this.Adapter.InsertCommand.Parameters[27].Value = ((int)(LastWeekCleanImagesReceivedInternal));
            this.Adapter.InsertCommand.Parameters[28].Value = ((int)(LastWeekCleanImagesReceivedExternal));
            this.Adapter.InsertCommand.Parameters[29].Value = ((int)(LastWeekSuspectImagesSentInternal));
            this.Adapter.InsertCommand.Parameters[30].Value = ((int)(LastWeekSuspectImagesSentExternal));
            this.Adapter.InsertCommand.Parameters[31].Value = ((int)(LastWeekSuspectImagesReceivedInternal));
            this.Adapter.InsertCommand.Parameters[32].Value = ((int)(LastWeekSuspectImagesReceivedExternal));
            this.Adapter.InsertCommand.Parameters[33].Value = ((int)(ThisMonthCleanImagesSentInternal));
            this.Adapter.InsertCommand.Parameters[34].Value = ((int)(ThisMonthCleanImagesSentExternal));
            this.Adapter.InsertCommand.Parameters[35].Value = ((int)(ThisMonthCleanImagesReceivedInternal));
            this.Adapter.InsertCommand.Parameters[36].Value = ((int)(ThisMonthCleanImagesReceivedExternal));
            this.Adapter.InsertCommand.Parameters[37].Value = ((int)(ThisMonthSuspectImagesSentInternal));
            this.Adapter.InsertCommand.Parameters[38].Value = ((int)(ThisMonthSuspectImagesSentExternal));
            this.Adapter.InsertCommand.Parameters[39].Value = ((int)(ThisMonthSuspectImagesReceivedInternal));
            this.Adapter.InsertCommand.Parameters[40].Value = ((int)(ThisMonthSuspectImagesReceivedExternal));
            this.Adapter.InsertCommand.Parameters[41].Value = ((int)(LastMonthCleanImagesSentInternal));
            this.Adapter.InsertCommand.Parameters[42].Value = ((int)(LastMonthCleanImagesSentExternal));
            this.Adapter.InsertCommand.Parameters[43].Value = ((int)(LastMonthCleanImagesReceivedInternal));
            this.Adapter.InsertCommand.Parameters[44].Value = ((int)(LastMonthCleanImagesReceivedExternal));
            this.Adapter.InsertCommand.Parameters[45].Value = ((int)(LastMonthSuspectImagesSentInternal));
            this.Adapter.InsertCommand.Parameters[46].Value = ((int)(LastMonthSuspectImagesSentExternal));
            this.Adapter.InsertCommand.Parameters[47].Value = ((int)(LastMonthSuspectImagesReceivedInternal));
            this.Adapter.InsertCommand.Parameters[48].Value = ((int)(LastMonthSuspectImagesReceivedExternal));
            this.Adapter.InsertCommand.Parameters[49].Value = ((int)(ThisQuarterCleanImagesSentInternal));
            this.Adapter.InsertCommand.Parameters[50].Value = ((int)(ThisQuarterCleanImagesSentExternal));
            this.Adapter.InsertCommand.Parameters[51].Value = ((int)(ThisQuarterCleanImagesReceivedInternal));
            this.Adapter.InsertCommand.Parameters[52].Value = ((int)(ThisQuarterCleanImagesReceivedExternal));
            this.Adapter.InsertCommand.Parameters[53].Value = ((int)(ThisQuarterSuspectImagesSentInternal));
            this.Adapter.InsertCommand.Parameters[54].Value = ((int)(ThisQuarterSuspectImagesSentExternal));
            this.Adapter.InsertCommand.Parameters[55].Value = ((int)(ThisQuarterSuspectImagesReceivedInternal));
            this.Adapter.InsertCommand.Parameters[56].Value = ((int)(ThisQuarterSuspectImagesReceivedExternal));
            this.Adapter.InsertCommand.Parameters[57].Value = ((int)(LastQuarterCleanImagesSentInternal));
            this.Adapter.InsertCommand.Parameters[58].Value = ((int)(LastQuarterCleanImagesSentExternal));
            this.Adapter.InsertCommand.Parameters[59].Value = ((int)(LastQuarterCleanImagesReceivedInternal));
            this.Adapter.InsertCommand.Parameters[60].Value = ((int)(LastQuarterCleanImagesReceivedExternal));
            this.Adapter.InsertCommand.Parameters[61].Value = ((int)(LastQuarterSuspectImagesSentInternal));
            this.Adapter.InsertCommand.Parameters[62].Value = ((int)(LastQuarterSuspectImagesSentExternal));
            this.Adapter.InsertCommand.Parameters[63].Value = ((int)(LastQuarterSuspectImagesReceivedInternal));
            this.Adapter.InsertCommand.Parameters[64].Value = ((int)(LastQuarterSuspectImagesReceivedExternal));
            this.Adapter.InsertCommand.Parameters[65].Value = ((int)(ThisYearCleanImagesSentInternal));
            this.Adapter.InsertCommand.Parameters[66].Value = ((int)(ThisYearCleanImagesSentExternal));
            this.Adapter.InsertCommand.Parameters[67].Value = ((int)(ThisYearCleanImagesReceivedInternal));
            this.Adapter.InsertCommand.Parameters[68].Value = ((int)(ThisYearCleanImagesReceivedExternal));
            this.Adapter.InsertCommand.Parameters[69].Value = ((int)(ThisYearSuspectImagesSentInternal));
            this.Adapter.InsertCommand.Parameters[70].Value = ((int)(ThisYearSuspectImagesSentExternal));
            this.Adapter.InsertCommand.Parameters[71].Value = ((int)(ThisYearSuspectImagesReceivedInternal));
            this.Adapter.InsertCommand.Parameters[72].Value = ((int)(ThisYearSuspectImagesReceivedExternal));
            this.Adapter.InsertCommand.Parameters[73].Value = ((int)(LastYearCleanImagesSentInternal));
            this.Adapter.InsertCommand.Parameters[74].Value = ((int)(LastYearCleanImagesSentExternal));
            this.Adapter.InsertCommand.Parameters[75].Value = ((int)(LastYearCleanImagesReceivedInternal));
            this.Adapter.InsertCommand.Parameters[76].Value = ((int)(LastYearCleanImagesReceivedExternal));
            this.Adapter.InsertCommand.Parameters[77].Value = ((int)(LastYearSuspectImagesSentInternal));
            this.Adapter.InsertCommand.Parameters[78].Value = ((int)(LastYearSuspectImagesSentExternal));
            this.Adapter.InsertCommand.Parameters[79].Value = ((int)(LastYearSuspectImagesReceivedInternal));
            this.Adapter.InsertCommand.Parameters[80].Value = ((int)(LastYearSuspectImagesReceivedExternal));
            this.Adapter.InsertCommand.Parameters[81].Value = ((long)(TotalCleanImagesSentInternal));
            this.Adapter.InsertCommand.Parameters[82].Value = ((long)(TotalCleanImagesSentExternal));
            this.Adapter.InsertCommand.Parameters[83].Value = ((long)(TotalCleanImagesReceivedInternal));
            this.Adapter.InsertCommand.Parameters[84].Value = ((long)(TotalCleanImagesReceivedExternal));
            this.Adapter.InsertCommand.Parameters[85].Value = ((long)(TotalSuspectImagesSentInternal));
            this.Adapter.InsertCommand.Parameters[86].Value = ((long)(TotalSuspectImagesSentExternal));
            this.Adapter.InsertCommand.Parameters[87].Value = ((long)(TotalSuspectImagesReceivedInternal));
            this.Adapter.InsertCommand.Parameters[88].Value = ((long)(TotalSuspectImagesReceivedExternal));
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.InsertCommand.Connection.State;
            if (((this.Adapter.InsertCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.InsertCommand.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = this.Adapter.InsertCommand.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.InsertCommand.Connection.Close();
                }
            }
            return returnValue;
        }
    }
}
