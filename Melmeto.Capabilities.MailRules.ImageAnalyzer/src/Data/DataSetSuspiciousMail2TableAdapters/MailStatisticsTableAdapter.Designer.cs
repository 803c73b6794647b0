#pragma warning disable 1591

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data.DataSetSuspiciousMail2TableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=8.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
    public partial class MailStatisticsTableAdapter : global::System.ComponentModel.Component, ITableAdapter
    {

        private SQLiteDataAdapterIdentity<long> m_AdapterIdentity;

        private global::System.Data.SQLite.SQLiteDataAdapter _adapter;

        private global::System.Data.SQLite.SQLiteConnection _connection;

        private global::System.Data.SQLite.SQLiteTransaction _transaction;

        private global::System.Data.SQLite.SQLiteCommand[] _commandCollection;

        private bool _clearBeforeFill;

        private void Adapter_RowUpdated(object sender, global::System.Data.Common.RowUpdatedEventArgs e)
        {
            if (e.StatementType == global::System.Data.StatementType.Insert)
            {
                if (e.Status == global::System.Data.UpdateStatus.ErrorsOccurred)
                {
                    if (IsSenderConstraintException(e.Errors))
                    {
                        DataSetSuspiciousMail2.MailStatisticsRow row = (DataSetSuspiciousMail2.MailStatisticsRow)e.Row;
                        var id = (long?)GetIDFromSender(row.Sender);

                        if (id != null)
                        {
                            int rowCount = Update(id.Value,
                                row.TodayCleanImagesSentInternal,
                                row.TodayCleanImagesSentExternal,
                                row.TodayCleanImagesReceivedInternal,
                                row.TodayCleanImagesReceivedExternal,
                                row.TodaySuspectImagesSentInternal,
                                row.TodaySuspectImagesSentExternal,
                                row.TodaySuspectImagesReceivedInternal,
                                row.TodaySuspectImagesReceivedExternal,
                                row.YesterdayCleanImagesSentInternal,
                                row.YesterdayCleanImagesSentExternal,
                                row.YesterdayCleanImagesReceivedInternal,
                                row.YesterdayCleanImagesReceivedExternal,
                                row.YesterdaySuspectImagesSentInternal,
                                row.YesterdaySuspectImagesSentExternal,
                                row.YesterdaySuspectImagesReceivedInternal,
                                row.YesterdaySuspectImagesReceivedExternal,
                                row.ThisWeekCleanImagesSentInternal,
                                row.ThisWeekCleanImagesSentExternal,
                                row.ThisWeekCleanImagesReceivedInternal,
                                row.ThisWeekCleanImagesReceivedExternal,
                                row.ThisWeekSuspectImagesSentInternal,
                                row.ThisWeekSuspectImagesSentExternal,
                                row.ThisWeekSuspectImagesReceivedInternal,
                                row.ThisWeekSuspectImagesReceivedExternal,
                                row.LastWeekCleanImagesSentInternal,
                                row.LastWeekCleanImagesSentExternal,
                                row.LastWeekCleanImagesReceivedInternal,
                                row.LastWeekCleanImagesReceivedExternal,
                                row.LastWeekSuspectImagesSentInternal,
                                row.LastWeekSuspectImagesSentExternal,
                                row.LastWeekSuspectImagesReceivedInternal,
                                row.LastWeekSuspectImagesReceivedExternal,
                                row.ThisMonthCleanImagesSentInternal,
                                row.ThisMonthCleanImagesSentExternal,
                                row.ThisMonthCleanImagesReceivedInternal,
                                row.ThisMonthCleanImagesReceivedExternal,
                                row.ThisMonthSuspectImagesSentInternal,
                                row.ThisMonthSuspectImagesSentExternal,
                                row.ThisMonthSuspectImagesReceivedInternal,
                                row.ThisMonthSuspectImagesReceivedExternal,
                                row.LastMonthCleanImagesSentInternal,
                                row.LastMonthCleanImagesSentExternal,
                                row.LastMonthCleanImagesReceivedInternal,
                                row.LastMonthCleanImagesReceivedExternal,
                                row.LastMonthSuspectImagesSentInternal,
                                row.LastMonthSuspectImagesSentExternal,
                                row.LastMonthSuspectImagesReceivedInternal,
                                row.LastMonthSuspectImagesReceivedExternal,
                                row.ThisQuarterCleanImagesSentInternal,
                                row.ThisQuarterCleanImagesSentExternal,
                                row.ThisQuarterCleanImagesReceivedInternal,
                                row.ThisQuarterCleanImagesReceivedExternal,
                                row.ThisQuarterSuspectImagesSentInternal,
                                row.ThisQuarterSuspectImagesSentExternal,
                                row.ThisQuarterSuspectImagesReceivedInternal,
                                row.ThisQuarterSuspectImagesReceivedExternal,
                                row.LastQuarterCleanImagesSentInternal,
                                row.LastQuarterCleanImagesSentExternal,
                                row.LastQuarterCleanImagesReceivedInternal,
                                row.LastQuarterCleanImagesReceivedExternal,
                                row.LastQuarterSuspectImagesSentInternal,
                                row.LastQuarterSuspectImagesSentExternal,
                                row.LastQuarterSuspectImagesReceivedInternal,
                                row.LastQuarterSuspectImagesReceivedExternal,
                                row.ThisYearCleanImagesSentInternal,
                                row.ThisYearCleanImagesSentExternal,
                                row.ThisYearCleanImagesReceivedInternal,
                                row.ThisYearCleanImagesReceivedExternal,
                                row.ThisYearSuspectImagesSentInternal,
                                row.ThisYearSuspectImagesSentExternal,
                                row.ThisYearSuspectImagesReceivedInternal,
                                row.ThisYearSuspectImagesReceivedExternal,
                                row.LastYearCleanImagesSentInternal,
                                row.LastYearCleanImagesSentExternal,
                                row.LastYearCleanImagesReceivedInternal,
                                row.LastYearCleanImagesReceivedExternal,
                                row.LastYearSuspectImagesSentInternal,
                                row.LastYearSuspectImagesSentExternal,
                                row.LastYearSuspectImagesReceivedInternal,
                                row.LastYearSuspectImagesReceivedExternal,
                                row.TotalCleanImagesSentInternal,
                                row.TotalCleanImagesSentExternal,
                                row.TotalCleanImagesReceivedInternal,
                                row.TotalCleanImagesReceivedExternal,
                                row.TotalSuspectImagesSentInternal,
                                row.TotalSuspectImagesSentExternal,
                                row.TotalSuspectImagesReceivedInternal,
                                row.TotalSuspectImagesReceivedExternal);

                            if (rowCount == 1)
                            {
                                e.Status = global::System.Data.UpdateStatus.SkipCurrentRow;
                                row.ID = id.Value;
                            }
                        }
                    }
                }
            }
        }

        private static bool IsSenderConstraintException(global::System.Exception ex)
        {
            if (ex.Message.IndexOf("sender", global::System.StringComparison.OrdinalIgnoreCase) != -1)
            {
                return true;
            }
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_AdapterIdentity != null)
            {
                m_AdapterIdentity.Dispose();
            }
            base.Dispose(disposing);
        }

        void ITableAdapter.Initialize()
        {
            Adapter.RowUpdated += Adapter_RowUpdated;
            m_AdapterIdentity = new SQLiteDataAdapterIdentity<long>(Adapter, delegate { return (long)GetLastMailStatisticsID(); });
        }

        global::System.Data.Common.DbConnection ITableAdapter.Connection
        {
            get { return Connection; }
            set { Connection = (global::System.Data.SQLite.SQLiteConnection) value; }
        }

        global::System.Data.Common.DbDataAdapter ITableAdapter.Adapter
        {
            get { return Adapter; }
        }

        global::System.Data.Common.DbCommand[] ITableAdapter.CommandCollection
        {
            get { return CommandCollection; }
        }

        bool ITableAdapter.ClearBeforeFill
        {
            get { return ClearBeforeFill; }
            set { ClearBeforeFill = value; }
        }

        global::System.Data.Common.DbTransaction ITableAdapter.Transaction
        {
            get { return Transaction; }
            set { Transaction = (global::System.Data.SQLite.SQLiteTransaction) value; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public MailStatisticsTableAdapter()
        {
            this.ClearBeforeFill = true;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected internal global::System.Data.SQLite.SQLiteDataAdapter Adapter
        {
            get
            {
                if ((object.ReferenceEquals(this._adapter, null) == true))
                {
                    this.InitAdapter();
                }
                return this._adapter;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal global::System.Data.SQLite.SQLiteConnection Connection
        {
            get
            {
                if ((object.ReferenceEquals(this._connection, null) == true))
                {
                    this.InitConnection();
                }
                return this._connection;
            }
            set
            {
                this._connection = value;
                if ((object.ReferenceEquals(this.Adapter.InsertCommand, null) == false))
                {
                    this.Adapter.InsertCommand.Connection = value;
                }
                if ((object.ReferenceEquals(this.Adapter.DeleteCommand, null) == false))
                {
                    this.Adapter.DeleteCommand.Connection = value;
                }
                if ((object.ReferenceEquals(this.Adapter.UpdateCommand, null) == false))
                {
                    this.Adapter.UpdateCommand.Connection = value;
                }
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1))
                {
                    if ((object.ReferenceEquals(this.CommandCollection[i], null) == false))
                    {
                        this.CommandCollection[i].Connection = value;
                    }
                }
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal global::System.Data.SQLite.SQLiteTransaction Transaction
        {
            get
            {
                return this._transaction;
            }
            set
            {
                this._transaction = value;
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1))
                {
                    this.CommandCollection[i].Transaction = this._transaction;
                }
                if (((this.Adapter != null) 
                            && (object.ReferenceEquals(this.Adapter.DeleteCommand, null) == false)))
                {
                    this.Adapter.DeleteCommand.Transaction = this._transaction;
                }
                if (((this.Adapter != null) 
                            && (object.ReferenceEquals(this.Adapter.InsertCommand, null) == false)))
                {
                    this.Adapter.InsertCommand.Transaction = this._transaction;
                }
                if (((this.Adapter != null) 
                            && (object.ReferenceEquals(this.Adapter.UpdateCommand, null) == false)))
                {
                    this.Adapter.UpdateCommand.Transaction = this._transaction;
                }
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected global::System.Data.SQLite.SQLiteCommand[] CommandCollection
        {
            get
            {
                if ((this._commandCollection == null))
                {
                    this.InitCommandCollection();
                }
                return this._commandCollection;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool ClearBeforeFill
        {
            get
            {
                return this._clearBeforeFill;
            }
            set
            {
                this._clearBeforeFill = value;
            }
        }
    }
}

#pragma warning restore 1591
