namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data.DataSetSuspiciousMail2TableAdapters {
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    public partial class MailStatisticsTableAdapter : global::System.ComponentModel.Component, ITableAdapter {

        /// <summary>
        ///Update Method
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(long Original_ID, int TodayCleanImagesSentInternal, int TodayCleanImagesSentExternal, int TodayCleanImagesReceivedInternal, int TodayCleanImagesReceivedExternal, int TodaySuspectImagesSentInternal, int TodaySuspectImagesSentExternal, int TodaySuspectImagesReceivedInternal, int TodaySuspectImagesReceivedExternal, int YesterdayCleanImagesSentInternal, int YesterdayCleanImagesSentExternal, int YesterdayCleanImagesReceivedInternal, int YesterdayCleanImagesReceivedExternal, int YesterdaySuspectImagesSentInternal, int YesterdaySuspectImagesSentExternal, int YesterdaySuspectImagesReceivedInternal, int YesterdaySuspectImagesReceivedExternal, int ThisWeekCleanImagesSentInternal, int ThisWeekCleanImagesSentExternal, int ThisWeekCleanImagesReceivedInternal, int ThisWeekCleanImagesReceivedExternal, int ThisWeekSuspectImagesSentInternal, int ThisWeekSuspectImagesSentExternal, int ThisWeekSuspectImagesReceivedInternal, int ThisWeekSuspectImagesReceivedExternal, int LastWeekCleanImagesSentInternal, int LastWeekCleanImagesSentExternal, int LastWeekCleanImagesReceivedInternal, int LastWeekCleanImagesReceivedExternal, int LastWeekSuspectImagesSentInternal, int LastWeekSuspectImagesSentExternal, int LastWeekSuspectImagesReceivedInternal, int LastWeekSuspectImagesReceivedExternal, int ThisMonthCleanImagesSentInternal, int ThisMonthCleanImagesSentExternal, int ThisMonthCleanImagesReceivedInternal, int ThisMonthCleanImagesReceivedExternal, int ThisMonthSuspectImagesSentInternal, int ThisMonthSuspectImagesSentExternal, int ThisMonthSuspectImagesReceivedInternal, int ThisMonthSuspectImagesReceivedExternal, int LastMonthCleanImagesSentInternal, int LastMonthCleanImagesSentExternal, int LastMonthCleanImagesReceivedInternal, int LastMonthCleanImagesReceivedExternal, int LastMonthSuspectImagesSentInternal, int LastMonthSuspectImagesSentExternal, int LastMonthSuspectImagesReceivedInternal, int LastMonthSuspectImagesReceivedExternal, int ThisQuarterCleanImagesSentInternal, int ThisQuarterCleanImagesSentExternal, int ThisQuarterCleanImagesReceivedInternal, int ThisQuarterCleanImagesReceivedExternal, int ThisQuarterSuspectImagesSentInternal, int ThisQuarterSuspectImagesSentExternal, int ThisQuarterSuspectImagesReceivedInternal, int ThisQuarterSuspectImagesReceivedExternal, int LastQuarterCleanImagesSentInternal, int LastQuarterCleanImagesSentExternal, int LastQuarterCleanImagesReceivedInternal, int LastQuarterCleanImagesReceivedExternal, int LastQuarterSuspectImagesSentInternal, int LastQuarterSuspectImagesSentExternal, int LastQuarterSuspectImagesReceivedInternal, int LastQuarterSuspectImagesReceivedExternal, int ThisYearCleanImagesSentInternal, int ThisYearCleanImagesSentExternal, int ThisYearCleanImagesReceivedInternal, int ThisYearCleanImagesReceivedExternal, int ThisYearSuspectImagesSentInternal, int ThisYearSuspectImagesSentExternal, int ThisYearSuspectImagesReceivedInternal, int ThisYearSuspectImagesReceivedExternal, int LastYearCleanImagesSentInternal, int LastYearCleanImagesSentExternal, int LastYearCleanImagesReceivedInternal, int LastYearCleanImagesReceivedExternal, int LastYearSuspectImagesSentInternal, int LastYearSuspectImagesSentExternal, int LastYearSuspectImagesReceivedInternal, int LastYearSuspectImagesReceivedExternal, long TotalCleanImagesSentInternal, long TotalCleanImagesSentExternal, long TotalCleanImagesReceivedInternal, long TotalCleanImagesReceivedExternal, long TotalSuspectImagesSentInternal, long TotalSuspectImagesSentExternal, long TotalSuspectImagesReceivedInternal, long TotalSuspectImagesReceivedExternal) {
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[0])).Value = ((long)(Original_ID));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[1])).Value = ((int)(TodayCleanImagesSentInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[2])).Value = ((int)(TodayCleanImagesSentExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[3])).Value = ((int)(TodayCleanImagesReceivedInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[4])).Value = ((int)(TodayCleanImagesReceivedExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[5])).Value = ((int)(TodaySuspectImagesSentInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[6])).Value = ((int)(TodaySuspectImagesSentExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[7])).Value = ((int)(TodaySuspectImagesReceivedInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[8])).Value = ((int)(TodaySuspectImagesReceivedExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[9])).Value = ((int)(YesterdayCleanImagesSentInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[10])).Value = ((int)(YesterdayCleanImagesSentExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[11])).Value = ((int)(YesterdayCleanImagesReceivedInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[12])).Value = ((int)(YesterdayCleanImagesReceivedExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[13])).Value = ((int)(YesterdaySuspectImagesSentInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[14])).Value = ((int)(YesterdaySuspectImagesSentExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[15])).Value = ((int)(YesterdaySuspectImagesReceivedInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[16])).Value = ((int)(YesterdaySuspectImagesReceivedExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[17])).Value = ((int)(ThisWeekCleanImagesSentInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[18])).Value = ((int)(ThisWeekCleanImagesSentExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[19])).Value = ((int)(ThisWeekCleanImagesReceivedInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[20])).Value = ((int)(ThisWeekCleanImagesReceivedExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[21])).Value = ((int)(ThisWeekSuspectImagesSentInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[22])).Value = ((int)(ThisWeekSuspectImagesSentExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[23])).Value = ((int)(ThisWeekSuspectImagesReceivedInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[24])).Value = ((int)(ThisWeekSuspectImagesReceivedExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[25])).Value = ((int)(LastWeekCleanImagesSentInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[26])).Value = ((int)(LastWeekCleanImagesSentExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[27])).Value = ((int)(LastWeekCleanImagesReceivedInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[28])).Value = ((int)(LastWeekCleanImagesReceivedExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[29])).Value = ((int)(LastWeekSuspectImagesSentInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[30])).Value = ((int)(LastWeekSuspectImagesSentExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[31])).Value = ((int)(LastWeekSuspectImagesReceivedInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[32])).Value = ((int)(LastWeekSuspectImagesReceivedExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[33])).Value = ((int)(ThisMonthCleanImagesSentInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[34])).Value = ((int)(ThisMonthCleanImagesSentExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[35])).Value = ((int)(ThisMonthCleanImagesReceivedInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[36])).Value = ((int)(ThisMonthCleanImagesReceivedExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[37])).Value = ((int)(ThisMonthSuspectImagesSentInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[38])).Value = ((int)(ThisMonthSuspectImagesSentExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[39])).Value = ((int)(ThisMonthSuspectImagesReceivedInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[40])).Value = ((int)(ThisMonthSuspectImagesReceivedExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[41])).Value = ((int)(LastMonthCleanImagesSentInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[42])).Value = ((int)(LastMonthCleanImagesSentExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[43])).Value = ((int)(LastMonthCleanImagesReceivedInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[44])).Value = ((int)(LastMonthCleanImagesReceivedExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[45])).Value = ((int)(LastMonthSuspectImagesSentInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[46])).Value = ((int)(LastMonthSuspectImagesSentExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[47])).Value = ((int)(LastMonthSuspectImagesReceivedInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[48])).Value = ((int)(LastMonthSuspectImagesReceivedExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[49])).Value = ((int)(ThisQuarterCleanImagesSentInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[50])).Value = ((int)(ThisQuarterCleanImagesSentExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[51])).Value = ((int)(ThisQuarterCleanImagesReceivedInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[52])).Value = ((int)(ThisQuarterCleanImagesReceivedExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[53])).Value = ((int)(ThisQuarterSuspectImagesSentInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[54])).Value = ((int)(ThisQuarterSuspectImagesSentExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[55])).Value = ((int)(ThisQuarterSuspectImagesReceivedInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[56])).Value = ((int)(ThisQuarterSuspectImagesReceivedExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[57])).Value = ((int)(LastQuarterCleanImagesSentInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[58])).Value = ((int)(LastQuarterCleanImagesSentExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[59])).Value = ((int)(LastQuarterCleanImagesReceivedInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[60])).Value = ((int)(LastQuarterCleanImagesReceivedExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[61])).Value = ((int)(LastQuarterSuspectImagesSentInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[62])).Value = ((int)(LastQuarterSuspectImagesSentExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[63])).Value = ((int)(LastQuarterSuspectImagesReceivedInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[64])).Value = ((int)(LastQuarterSuspectImagesReceivedExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[65])).Value = ((int)(ThisYearCleanImagesSentInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[66])).Value = ((int)(ThisYearCleanImagesSentExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[67])).Value = ((int)(ThisYearCleanImagesReceivedInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[68])).Value = ((int)(ThisYearCleanImagesReceivedExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[69])).Value = ((int)(ThisYearSuspectImagesSentInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[70])).Value = ((int)(ThisYearSuspectImagesSentExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[71])).Value = ((int)(ThisYearSuspectImagesReceivedInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[72])).Value = ((int)(ThisYearSuspectImagesReceivedExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[73])).Value = ((int)(LastYearCleanImagesSentInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[74])).Value = ((int)(LastYearCleanImagesSentExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[75])).Value = ((int)(LastYearCleanImagesReceivedInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[76])).Value = ((int)(LastYearCleanImagesReceivedExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[77])).Value = ((int)(LastYearSuspectImagesSentInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[78])).Value = ((int)(LastYearSuspectImagesSentExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[79])).Value = ((int)(LastYearSuspectImagesReceivedInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[80])).Value = ((int)(LastYearSuspectImagesReceivedExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[81])).Value = ((long)(TotalCleanImagesSentInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[82])).Value = ((long)(TotalCleanImagesSentExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[83])).Value = ((long)(TotalCleanImagesReceivedInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[84])).Value = ((long)(TotalCleanImagesReceivedExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[85])).Value = ((long)(TotalSuspectImagesSentInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[86])).Value = ((long)(TotalSuspectImagesSentExternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[87])).Value = ((long)(TotalSuspectImagesReceivedInternal));
            ((global::System.Data.SQLite.SQLiteParameter)(this.Adapter.UpdateCommand.Parameters[88])).Value = ((long)(TotalSuspectImagesReceivedExternal));
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;
            if (((this.Adapter.UpdateCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.UpdateCommand.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = this.Adapter.UpdateCommand.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.UpdateCommand.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        ///GetIDFromSender
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object GetIDFromSender(string Sender) {
            global::System.Data.SQLite.SQLiteCommand command = this.CommandCollection[2];
            if ((Sender == null)) {
                throw new global::System.ArgumentNullException("Sender");
            }
            else {
                ((global::System.Data.SQLite.SQLiteParameter)(command.Parameters[0])).Value = ((string)(Sender));
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = command.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return null;
            }
            else {
                return ((object)(returnValue));
            }
        }
        
        /// <summary>
        ///GetLastMailStatisticsID
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object GetLastMailStatisticsID() {
            global::System.Data.SQLite.SQLiteCommand command = this.CommandCollection[3];
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = command.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return null;
            }
            else {
                return ((object)(returnValue));
            }
        }
        
        /// <summary>
        ///PurgeMailStatistics
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int PurgeMailStatistics() {
            global::System.Data.SQLite.SQLiteCommand command = this.CommandCollection[4];
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        ///UpdateMonthStatistics
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateMonthStatistics() {
            global::System.Data.SQLite.SQLiteCommand command = this.CommandCollection[5];
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        ///UpdateQuarterStatistics
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateQuarterStatistics() {
            global::System.Data.SQLite.SQLiteCommand command = this.CommandCollection[6];
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        ///UpdateTodayStatistics
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateTodayStatistics() {
            global::System.Data.SQLite.SQLiteCommand command = this.CommandCollection[7];
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        ///UpdateWeekStatistics
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateWeekStatistics() {
            global::System.Data.SQLite.SQLiteCommand command = this.CommandCollection[8];
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        ///UpdateYearStatistics
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateYearStatistics() {
            global::System.Data.SQLite.SQLiteCommand command = this.CommandCollection[9];
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }
    }
}

#pragma warning restore 1591
