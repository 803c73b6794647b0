namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data.DataSetSuspiciousMail2TableAdapters {
    using System;
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=8.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public class SuspiciousMailTableAdapter : System.ComponentModel.Component, ITableAdapter
    {
        private SQLiteDataAdapterIdentity<long> m_AdapterIdentity;

        private System.Data.SQLite.SQLiteDataAdapter _adapter;

        private System.Data.SQLite.SQLiteConnection _connection;

        private System.Data.SQLite.SQLiteTransaction _transaction;

        private System.Data.SQLite.SQLiteCommand[] _commandCollection;

        private bool _clearBeforeFill;

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_AdapterIdentity != null)
                m_AdapterIdentity.Dispose();
            base.Dispose(disposing);
        }

        public void FillBulk(DataSetSuspiciousMail2.SuspiciousMailDataTable mail, long[] mailID)
        {
            if (mailID != null)
            {
                int i = 0;
                long?[] ids = new long?[20];
                bool clear = this.ClearBeforeFill;
                try
                {
                while (i < mailID.Length)
                {
                    int n = mailID.Length - i;
                    int k = Math.Min(n, 20);
                    for (int j = 0; j < k; j++, i++)
                        ids[j] = mailID[i];
                    for (int j = k; j < 20; j++)
                        ids[j] = null;

                    FillBulk(mail,
                             ids[0],
                             ids[1],
                             ids[2],
                             ids[3],
                             ids[4],
                             ids[5],
                             ids[6],
                             ids[7],
                             ids[8],
                             ids[9],
                             ids[10],
                             ids[11],
                             ids[12],
                             ids[13],
                             ids[14],
                             ids[15],
                             ids[16],
                             ids[17],
                             ids[18],
                             ids[19]);
                    this.ClearBeforeFill = false;
                }
                }
                finally
                {
                    this.ClearBeforeFill = clear;
                }
            }
        }

        #region ITableAdapter implementations
        System.Data.Common.DbConnection ITableAdapter.Connection
        {
            get { return this.Connection; }
        set { this.Connection = (System.Data.SQLite.SQLiteConnection)value; }
        }

        System.Data.Common.DbDataAdapter ITableAdapter.Adapter
        {
            get { return this.Adapter; }
        }

        System.Data.Common.DbCommand[] ITableAdapter.CommandCollection
        {
            get { return this.CommandCollection; }
        }

        System.Data.Common.DbTransaction ITableAdapter.Transaction
        {
            get { return this.Transaction; }
            set { this.Transaction = (System.Data.SQLite.SQLiteTransaction)value; }
        }
        #endregion

        public void Initialize()
        {
            this.m_AdapterIdentity = new SQLiteDataAdapterIdentity<long>(
                Adapter,
                delegate() { return (long)GetLastSuspiciousMailID(); });
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public SuspiciousMailTableAdapter() {
            this.ClearBeforeFill = true;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        protected internal System.Data.SQLite.SQLiteDataAdapter Adapter {
            get {
                if ((this._adapter == null)) {
                    this.InitAdapter();
                }
                return this._adapter;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        internal System.Data.SQLite.SQLiteConnection Connection {
            get {
                if ((this._connection == null)) {
                    this.InitConnection();
                }
                return this._connection;
            }
            set {
                this._connection = value;
                if ((this.Adapter.InsertCommand != null)) {
                    this.Adapter.InsertCommand.Connection = value;
                }
                if ((this.Adapter.DeleteCommand != null)) {
                    this.Adapter.DeleteCommand.Connection = value;
                }
                if ((this.Adapter.UpdateCommand != null)) {
                    this.Adapter.UpdateCommand.Connection = value;
                }
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                    if ((this.CommandCollection[i] != null)) {
                        ((System.Data.SQLite.SQLiteCommand)(this.CommandCollection[i])).Connection = value;
                    }
                }
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        internal System.Data.SQLite.SQLiteTransaction Transaction {
            get {
                return this._transaction;
            }
            set {
                this._transaction = value;
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                    this.CommandCollection[i].Transaction = this._transaction;
                }
                if (((this.Adapter != null) 
                            && (this.Adapter.DeleteCommand != null))) {
                    this.Adapter.DeleteCommand.Transaction = this._transaction;
                }
                if (((this.Adapter != null) 
                            && (this.Adapter.InsertCommand != null))) {
                    this.Adapter.InsertCommand.Transaction = this._transaction;
                }
                if (((this.Adapter != null) 
                            && (this.Adapter.UpdateCommand != null))) {
                    this.Adapter.UpdateCommand.Transaction = this._transaction;
                }
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        protected System.Data.SQLite.SQLiteCommand[] CommandCollection {
            get {
                if ((this._commandCollection == null)) {
                    this.InitCommandCollection();
                }
                return this._commandCollection;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public bool ClearBeforeFill {
            get {
                return this._clearBeforeFill;
            }
            set {
                this._clearBeforeFill = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        private void InitAdapter() {
            this._adapter = new System.Data.SQLite.SQLiteDataAdapter();
            System.Data.Common.DataTableMapping tableMapping = new System.Data.Common.DataTableMapping();
            tableMapping.SourceTable = "Table";
            tableMapping.DataSetTable = "SuspiciousMail";
            tableMapping.ColumnMappings.Add("ID", "ID");
            tableMapping.ColumnMappings.Add("AddedWhen", "AddedWhen");
            tableMapping.ColumnMappings.Add("SentDate", "SentDate");
            tableMapping.ColumnMappings.Add("Subject", "Subject");
            tableMapping.ColumnMappings.Add("BodyText", "BodyText");
            tableMapping.ColumnMappings.Add("MailDirectionID", "MailDirectionID");
            tableMapping.ColumnMappings.Add("Size", "Size");
            tableMapping.ColumnMappings.Add("RecipientList", "RecipientList");
            tableMapping.ColumnMappings.Add("IsQuarantined", "IsQuarantined");
            tableMapping.ColumnMappings.Add("From", "From");
            tableMapping.ColumnMappings.Add("AttachmentCount", "AttachmentCount");
            this._adapter.TableMappings.Add(tableMapping);
            this._adapter.DeleteCommand = new System.Data.SQLite.SQLiteCommand();
            this._adapter.DeleteCommand.Connection = this.Connection;
            this._adapter.DeleteCommand.CommandText = @"DELETE FROM SuspiciousMail
WHERE        (ID = @MailID)";
            this._adapter.DeleteCommand.CommandType = System.Data.CommandType.Text;
            this._adapter.DeleteCommand.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@MailID", System.Data.DbType.Int64, 8, System.Data.ParameterDirection.Input, 0, 0, "ID", System.Data.DataRowVersion.Original, false, null));
            this._adapter.InsertCommand = new System.Data.SQLite.SQLiteCommand();
            this._adapter.InsertCommand.Connection = this.Connection;
            this._adapter.InsertCommand.CommandText = @"INSERT INTO SuspiciousMail
                         (SentDate, Subject, BodyText, MailDirectionID, Size, RecipientList, IsQuarantined, [From])
VALUES        (@SentDate, @Subject, @BodyText, @MailDirectionID, @Size, @RecipientList, @IsQuarantined, @From)";
            this._adapter.InsertCommand.CommandType = System.Data.CommandType.Text;
            this._adapter.InsertCommand.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@SentDate", System.Data.DbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "SentDate", System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Subject", System.Data.DbType.String, 2147483647, System.Data.ParameterDirection.Input, 0, 0, "Subject", System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@BodyText", System.Data.DbType.String, 2147483647, System.Data.ParameterDirection.Input, 0, 0, "BodyText", System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@MailDirectionID", System.Data.DbType.Int32, 4, System.Data.ParameterDirection.Input, 0, 0, "MailDirectionID", System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Size", System.Data.DbType.Int64, 8, System.Data.ParameterDirection.Input, 0, 0, "Size", System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@RecipientList", System.Data.DbType.String, 2147483647, System.Data.ParameterDirection.Input, 0, 0, "RecipientList", System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@IsQuarantined", System.Data.DbType.Boolean, 1, System.Data.ParameterDirection.Input, 0, 0, "IsQuarantined", System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@From", System.Data.DbType.String, 500, System.Data.ParameterDirection.Input, 0, 0, "From", System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand = new System.Data.SQLite.SQLiteCommand();
            this._adapter.UpdateCommand.Connection = this.Connection;
            this._adapter.UpdateCommand.CommandText = @"UPDATE       SuspiciousMail
SET                IsQuarantined = @IsQuarantined
WHERE        (ID = @MailID)";
            this._adapter.UpdateCommand.CommandType = System.Data.CommandType.Text;
            this._adapter.UpdateCommand.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@MailID", System.Data.DbType.Int64, 8, System.Data.ParameterDirection.Input, 0, 0, "ID", System.Data.DataRowVersion.Original, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@IsQuarantined", System.Data.DbType.Boolean, 1, System.Data.ParameterDirection.Input, 0, 0, "IsQuarantined", System.Data.DataRowVersion.Current, false, null));
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        private void InitConnection() {
            this._connection = new System.Data.SQLite.SQLiteConnection();
            this._connection.ConnectionString = Melmeto.Capabilities.MailRules.ImageAnalyzer.Properties.Settings.Default.ImageAnalyzerConnectionString;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        private void InitCommandCollection() {
            this._commandCollection = new System.Data.SQLite.SQLiteCommand[4];
            this._commandCollection[0] = new System.Data.SQLite.SQLiteCommand();
            this._commandCollection[0].Connection = this.Connection;
            this._commandCollection[0].CommandText = @"SELECT        ID, AddedWhen, SentDate, Subject, MailDirectionID, Size, [From], RecipientList, BodyText, IsQuarantined, AttachmentCount
FROM            SuspiciousMail sm
Where (@StartDate is null OR SentDate >= @StartDate)
And (@EndDate is null OR SentDate <= @EndDate)
And (@OnlyQuarantine = 0 OR IsQuarantined = 1)";

            this._commandCollection[0].CommandType = System.Data.CommandType.Text;
            this._commandCollection[0].Parameters.Add(new System.Data.SQLite.SQLiteParameter("@StartDate", System.Data.DbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "SentDate", System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[0].Parameters.Add(new System.Data.SQLite.SQLiteParameter("@EndDate", System.Data.DbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "SentDate", System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[0].Parameters.Add(new System.Data.SQLite.SQLiteParameter("@OnlyQuarantine", System.Data.DbType.Boolean, 1024, System.Data.ParameterDirection.Input, 0, 0, "", System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1] = new System.Data.SQLite.SQLiteCommand();
            this._commandCollection[1].Connection = this.Connection;
            this._commandCollection[1].CommandText = "SELECT        ID, AddedWhen, SentDate, Subject, MailDirectionID, Size, [From], RecipientList, BodyText, IsQuarantined, AttachmentCount" +
                "\r\nFROM            SuspiciousMail sm\r\nWhere sm.ID in (@ID1, @ID2, @ID3, @ID4, @ID5, @ID6, @ID7, @ID8, @ID9, @ID10" +
                ", @ID11, @ID12, @ID13, @ID14, @ID15, @ID16, @ID17, @ID18, @ID19, @ID20)";
            this._commandCollection[1].CommandType = System.Data.CommandType.Text;
            this._commandCollection[1].Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ID1", System.Data.DbType.Int64, 0, System.Data.ParameterDirection.Input, 0, 0, "", System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ID2", System.Data.DbType.Int64, 0, System.Data.ParameterDirection.Input, 0, 0, "", System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ID3", System.Data.DbType.Int64, 0, System.Data.ParameterDirection.Input, 0, 0, "", System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ID4", System.Data.DbType.Int64, 0, System.Data.ParameterDirection.Input, 0, 0, "", System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ID5", System.Data.DbType.Int64, 0, System.Data.ParameterDirection.Input, 0, 0, "", System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ID6", System.Data.DbType.Int64, 0, System.Data.ParameterDirection.Input, 0, 0, "", System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ID7", System.Data.DbType.Int64, 0, System.Data.ParameterDirection.Input, 0, 0, "", System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ID8", System.Data.DbType.Int64, 0, System.Data.ParameterDirection.Input, 0, 0, "", System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ID9", System.Data.DbType.Int64, 0, System.Data.ParameterDirection.Input, 0, 0, "", System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ID10", System.Data.DbType.Int64, 0, System.Data.ParameterDirection.Input, 0, 0, "", System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ID11", System.Data.DbType.Int64, 0, System.Data.ParameterDirection.Input, 0, 0, "", System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ID12", System.Data.DbType.Int64, 0, System.Data.ParameterDirection.Input, 0, 0, "", System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ID13", System.Data.DbType.Int64, 0, System.Data.ParameterDirection.Input, 0, 0, "", System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ID14", System.Data.DbType.Int64, 0, System.Data.ParameterDirection.Input, 0, 0, "", System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ID15", System.Data.DbType.Int64, 0, System.Data.ParameterDirection.Input, 0, 0, "", System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ID16", System.Data.DbType.Int64, 0, System.Data.ParameterDirection.Input, 0, 0, "", System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ID17", System.Data.DbType.Int64, 0, System.Data.ParameterDirection.Input, 0, 0, "", System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ID18", System.Data.DbType.Int64, 0, System.Data.ParameterDirection.Input, 0, 0, "", System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ID19", System.Data.DbType.Int64, 0, System.Data.ParameterDirection.Input, 0, 0, "", System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[1].Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ID20", System.Data.DbType.Int64, 0, System.Data.ParameterDirection.Input, 0, 0, "", System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[2] = new System.Data.SQLite.SQLiteCommand();
            this._commandCollection[2].Connection = this.Connection;
            this._commandCollection[2].CommandText = @"SELECT     ID, AddedWhen, SentDate, Subject, MailDirectionID, Size, [From], RecipientList, BodyText, IsQuarantined, AttachmentCount
FROM         SuspiciousMail sm
WHERE     (ID = @MailID)";
            this._commandCollection[2].CommandType = System.Data.CommandType.Text;
            this._commandCollection[2].Parameters.Add(new System.Data.SQLite.SQLiteParameter("@MailID", System.Data.DbType.Int64, 8, System.Data.ParameterDirection.Input, 0, 0, "ID", System.Data.DataRowVersion.Current, false, null));
            this._commandCollection[3] = new System.Data.SQLite.SQLiteCommand();
            this._commandCollection[3].Connection = this.Connection;
            this._commandCollection[3].CommandText = "SELECT        last_insert_rowid()";
            this._commandCollection[3].CommandType = System.Data.CommandType.Text;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Fill(DataSetSuspiciousMail2.SuspiciousMailDataTable dataTable, System.Nullable<global::System.DateTime> StartDate, System.Nullable<global::System.DateTime> EndDate, bool OnlyQuarantine) {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            if ((StartDate.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[0].Value = ((System.DateTime)(StartDate.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[0].Value = global::System.DBNull.Value;
            }
            if ((EndDate.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[1].Value = ((System.DateTime)(EndDate.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            this.Adapter.SelectCommand.Parameters[2].Value = ((bool)(OnlyQuarantine));
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, true)]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual DataSetSuspiciousMail2.SuspiciousMailDataTable GetData(System.Nullable<global::System.DateTime> StartDate, System.Nullable<global::System.DateTime> EndDate, bool OnlyQuarantine) {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            if ((StartDate.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[0].Value = ((System.DateTime)(StartDate.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[0].Value = global::System.DBNull.Value;
            }
            if ((EndDate.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[1].Value = ((System.DateTime)(EndDate.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            this.Adapter.SelectCommand.Parameters[2].Value = ((bool)(OnlyQuarantine));
            DataSetSuspiciousMail2.SuspiciousMailDataTable dataTable = new DataSetSuspiciousMail2.SuspiciousMailDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, false)]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int FillBulk(DataSetSuspiciousMail2.SuspiciousMailDataTable dataTable, System.Nullable<long> ID1, System.Nullable<long> ID2, System.Nullable<long> ID3, System.Nullable<long> ID4, System.Nullable<long> ID5, System.Nullable<long> ID6, System.Nullable<long> ID7, System.Nullable<long> ID8, System.Nullable<long> ID9, System.Nullable<long> ID10, System.Nullable<long> ID11, System.Nullable<long> ID12, System.Nullable<long> ID13, System.Nullable<long> ID14, System.Nullable<long> ID15, System.Nullable<long> ID16, System.Nullable<long> ID17, System.Nullable<long> ID18, System.Nullable<long> ID19, System.Nullable<long> ID20) {
            this.Adapter.SelectCommand = this.CommandCollection[1];
            if ((ID1.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[0].Value = ((long)(ID1.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[0].Value = global::System.DBNull.Value;
            }
            if ((ID2.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[1].Value = ((long)(ID2.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            if ((ID3.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[2].Value = ((long)(ID3.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            if ((ID4.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[3].Value = ((long)(ID4.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[3].Value = global::System.DBNull.Value;
            }
            if ((ID5.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[4].Value = ((long)(ID5.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((ID6.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[5].Value = ((long)(ID6.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[5].Value = global::System.DBNull.Value;
            }
            if ((ID7.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[6].Value = ((long)(ID7.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            if ((ID8.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[7].Value = ((long)(ID8.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((ID9.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[8].Value = ((long)(ID9.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((ID10.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[9].Value = ((long)(ID10.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((ID11.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[10].Value = ((long)(ID11.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((ID12.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[11].Value = ((long)(ID12.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((ID13.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[12].Value = ((long)(ID13.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[12].Value = global::System.DBNull.Value;
            }
            if ((ID14.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[13].Value = ((long)(ID14.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[13].Value = global::System.DBNull.Value;
            }
            if ((ID15.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[14].Value = ((long)(ID15.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((ID16.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[15].Value = ((long)(ID16.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((ID17.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[16].Value = ((long)(ID17.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((ID18.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[17].Value = ((long)(ID18.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((ID19.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[18].Value = ((long)(ID19.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((ID20.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[19].Value = ((long)(ID20.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[19].Value = global::System.DBNull.Value;
            }
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual DataSetSuspiciousMail2.SuspiciousMailDataTable GetBulkData(System.Nullable<long> ID1, System.Nullable<long> ID2, System.Nullable<long> ID3, System.Nullable<long> ID4, System.Nullable<long> ID5, System.Nullable<long> ID6, System.Nullable<long> ID7, System.Nullable<long> ID8, System.Nullable<long> ID9, System.Nullable<long> ID10, System.Nullable<long> ID11, System.Nullable<long> ID12, System.Nullable<long> ID13, System.Nullable<long> ID14, System.Nullable<long> ID15, System.Nullable<long> ID16, System.Nullable<long> ID17, System.Nullable<long> ID18, System.Nullable<long> ID19, System.Nullable<long> ID20) {
            this.Adapter.SelectCommand = this.CommandCollection[1];
            if ((ID1.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[0].Value = ((long)(ID1.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[0].Value = global::System.DBNull.Value;
            }
            if ((ID2.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[1].Value = ((long)(ID2.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            if ((ID3.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[2].Value = ((long)(ID3.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            if ((ID4.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[3].Value = ((long)(ID4.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[3].Value = global::System.DBNull.Value;
            }
            if ((ID5.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[4].Value = ((long)(ID5.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((ID6.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[5].Value = ((long)(ID6.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[5].Value = global::System.DBNull.Value;
            }
            if ((ID7.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[6].Value = ((long)(ID7.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            if ((ID8.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[7].Value = ((long)(ID8.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((ID9.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[8].Value = ((long)(ID9.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((ID10.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[9].Value = ((long)(ID10.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((ID11.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[10].Value = ((long)(ID11.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((ID12.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[11].Value = ((long)(ID12.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((ID13.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[12].Value = ((long)(ID13.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[12].Value = global::System.DBNull.Value;
            }
            if ((ID14.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[13].Value = ((long)(ID14.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[13].Value = global::System.DBNull.Value;
            }
            if ((ID15.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[14].Value = ((long)(ID15.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((ID16.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[15].Value = ((long)(ID16.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((ID17.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[16].Value = ((long)(ID17.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((ID18.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[17].Value = ((long)(ID18.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((ID19.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[18].Value = ((long)(ID19.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((ID20.HasValue == true)) {
                this.Adapter.SelectCommand.Parameters[19].Value = ((long)(ID20.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[19].Value = global::System.DBNull.Value;
            }
            DataSetSuspiciousMail2.SuspiciousMailDataTable dataTable = new DataSetSuspiciousMail2.SuspiciousMailDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, false)]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int FillByMail(DataSetSuspiciousMail2.SuspiciousMailDataTable dataTable, long MailID) {
            this.Adapter.SelectCommand = this.CommandCollection[2];
            this.Adapter.SelectCommand.Parameters[0].Value = ((long)(MailID));
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual DataSetSuspiciousMail2.SuspiciousMailDataTable GetDataByGetMail(long MailID) {
            this.Adapter.SelectCommand = this.CommandCollection[2];
            this.Adapter.SelectCommand.Parameters[0].Value = ((long)(MailID));
            DataSetSuspiciousMail2.SuspiciousMailDataTable dataTable = new DataSetSuspiciousMail2.SuspiciousMailDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(DataSetSuspiciousMail2.SuspiciousMailDataTable dataTable) {
            return this.Adapter.Update(dataTable);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(DataSetSuspiciousMail2 dataSet) {
            return this.Adapter.Update(dataSet, "SuspiciousMail");
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow dataRow) {
            return this.Adapter.Update(new global::System.Data.DataRow[] {
                        dataRow});
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow[] dataRows) {
            return this.Adapter.Update(dataRows);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, true)]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Delete(long MailID) {
            this.Adapter.DeleteCommand.Parameters[0].Value = ((long)(MailID));
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.DeleteCommand.Connection.State;
            if (((this.Adapter.DeleteCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.DeleteCommand.Connection.Open();
            }
            try {
                int returnValue = this.Adapter.DeleteCommand.ExecuteNonQuery();
                return returnValue;
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.DeleteCommand.Connection.Close();
                }
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Insert(System.DateTime SentDate, string Subject, string BodyText, int MailDirectionID, long Size, string RecipientList, bool IsQuarantined, string From) {
            this.Adapter.InsertCommand.Parameters[0].Value = ((System.DateTime)(SentDate));
            if ((Subject == null)) {
                this.Adapter.InsertCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[1].Value = ((string)(Subject));
            }
            if ((BodyText == null)) {
                this.Adapter.InsertCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[2].Value = ((string)(BodyText));
            }
            this.Adapter.InsertCommand.Parameters[3].Value = ((int)(MailDirectionID));
            this.Adapter.InsertCommand.Parameters[4].Value = ((long)(Size));
            if ((RecipientList == null)) {
                throw new global::System.ArgumentNullException("RecipientList");
            }
            else {
                this.Adapter.InsertCommand.Parameters[5].Value = ((string)(RecipientList));
            }
            this.Adapter.InsertCommand.Parameters[6].Value = ((bool)(IsQuarantined));
            if ((From == null)) {
                this.Adapter.InsertCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[7].Value = ((string)(From));
            }
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.InsertCommand.Connection.State;
            if (((this.Adapter.InsertCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.InsertCommand.Connection.Open();
            }
            try {
                int returnValue = this.Adapter.InsertCommand.ExecuteNonQuery();
                return returnValue;
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.InsertCommand.Connection.Close();
                }
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(long MailID, bool IsQuarantined) 
        {
            this.Adapter.UpdateCommand.Parameters[0].Value = MailID;
            this.Adapter.UpdateCommand.Parameters[1].Value = IsQuarantined;

            global::System.Data.ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;

            if (((this.Adapter.UpdateCommand.Connection.State & global::System.Data.ConnectionState.Open) != global::System.Data.ConnectionState.Open))
                this.Adapter.UpdateCommand.Connection.Open();

            try
            {
                return this.Adapter.UpdateCommand.ExecuteNonQuery();
            }
            finally
            {
                if (previousConnectionState == global::System.Data.ConnectionState.Closed)
                    this.Adapter.UpdateCommand.Connection.Close();
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object GetLastSuspiciousMailID() {
            System.Data.SQLite.SQLiteCommand command = this.CommandCollection[3];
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
    }
}
#pragma warning restore 1591
