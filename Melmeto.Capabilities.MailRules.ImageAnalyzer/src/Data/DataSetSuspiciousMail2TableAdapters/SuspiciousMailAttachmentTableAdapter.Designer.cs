using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data.DataSetSuspiciousMail2TableAdapters {

	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
	[System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.ComponentModel.ToolboxItemAttribute(true)]
	[System.ComponentModel.DataObjectAttribute(true)]
	[System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner, Version=8.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class SuspiciousMailAttachmentTableAdapter : Component, ITableAdapter, IDisposable
	{
		private SQLiteDataAdapterIdentity<long> m_AdapterIdentity;
		private SQLiteDataAdapter _adapter;
		private SQLiteConnection _connection;
		private SQLiteTransaction _transaction;
		private SQLiteCommand[] _commandCollection;
		private bool _clearBeforeFill;

		protected override void Dispose(bool disposing) {
			if(disposing && m_AdapterIdentity != null) {
				m_AdapterIdentity.Dispose();
			}

			base.Dispose(disposing);
		}

		public void FillBulk(DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable attachments, long[] mailID)
		{
			if(mailID != null)
			{
				int nrItems = 0;
				long?[] mailIDs = new long?[20];
				bool clearBeforeFill = this.ClearBeforeFill;

				try
				{
					while(nrItems < mailID.Length)
					{
						int remainingItems =  mailID.Length - nrItems;
						int nrCurrentItems = Math.Min(remainingItems, 20);
						
						for(int i = 0; i < nrCurrentItems; i++)
						{
							mailIDs[i] = mailID[nrItems];
							nrItems++;
						}

						for(int i = nrCurrentItems; i < 20; i++)
						{
							mailIDs[i] = null;
						}

						this.FillBulk(attachments, mailIDs[0], mailIDs[1], mailIDs[2], mailIDs[3], mailIDs[4], mailIDs[5], mailIDs[6], mailIDs[7], mailIDs[8], mailIDs[9], 
							mailIDs[10], mailIDs[11], mailIDs[12], mailIDs[13], mailIDs[14], mailIDs[15], mailIDs[16], mailIDs[17], mailIDs[18], mailIDs[19]);
						this.ClearBeforeFill = false;
					}
				}
				finally
				{
					this.ClearBeforeFill = clearBeforeFill;
				}
			}
		}

		#region ITableAdapter Members

		DbConnection ITableAdapter.Connection
		{
			get
			{
				return this.Connection;
			}
			set
			{
				this.Connection = (SQLiteConnection)value;
			}
		}

		DbDataAdapter ITableAdapter.Adapter
		{
			get
			{
				return this.Adapter;
			}
		}

		DbCommand[] ITableAdapter.CommandCollection
		{
			get
			{ 
				return this.CommandCollection;
			}
		}

		DbTransaction ITableAdapter.Transaction
		{
			get
			{
				 return this.Transaction;
			}
			set
			{
				this.Transaction = (SQLiteTransaction)value;
			}
		}

		#endregion

		public void Initialize()
		{
			m_AdapterIdentity = new SQLiteDataAdapterIdentity<long>(this.Adapter, delegate() { return (long)this.GetLastSuspiciousMailAttachmentID(); });
		}

		#region Constructors and Destructors

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public SuspiciousMailAttachmentTableAdapter()
		{
			this.ClearBeforeFill = true;
		}

		#endregion

		#region Properties and Fields

		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		protected internal SQLiteDataAdapter Adapter
		{
			get
			{
				if ((this._adapter == null))
				{
					this.InitAdapter();
				}
				return this._adapter;
			}
		}

		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		internal SQLiteConnection Connection
		{
			get
			{
				if ((this._connection == null))
				{
					this.InitConnection();
				}
				return this._connection;
			}
			set
			{
				this._connection = value;
				if ((this.Adapter.InsertCommand != null))
				{
					this.Adapter.InsertCommand.Connection = value;
				}
				if ((this.Adapter.DeleteCommand != null))
				{
					this.Adapter.DeleteCommand.Connection = value;
				}
				if ((this.Adapter.UpdateCommand != null))
				{
					this.Adapter.UpdateCommand.Connection = value;
				}
				for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1))
				{
					if ((this.CommandCollection[i] != null))
					{
						((SQLiteCommand)(this.CommandCollection[i])).Connection = value;
					}
				}
			}
		}

		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		internal SQLiteTransaction Transaction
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
							&& (this.Adapter.DeleteCommand != null)))
				{
					this.Adapter.DeleteCommand.Transaction = this._transaction;
				}
				if (((this.Adapter != null) 
							&& (this.Adapter.InsertCommand != null)))
				{
					this.Adapter.InsertCommand.Transaction = this._transaction;
				}
				if (((this.Adapter != null) 
							&& (this.Adapter.UpdateCommand != null)))
				{
					this.Adapter.UpdateCommand.Transaction = this._transaction;
				}
			}
		}

		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		protected SQLiteCommand[] CommandCollection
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

		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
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

		#endregion

		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		private void InitAdapter()
		{
			this._adapter = new SQLiteDataAdapter();
			DataTableMapping tableMapping = new DataTableMapping();
			tableMapping.SourceTable = "Table";
			tableMapping.DataSetTable = "SuspiciousMailAttachment";
			tableMapping.ColumnMappings.Add("ID", "ID");
			tableMapping.ColumnMappings.Add("AddedWhen", "AddedWhen");
			tableMapping.ColumnMappings.Add("SuspiciousMailID", "SuspiciousMailID");
			tableMapping.ColumnMappings.Add("ContentType", "ContentType");
			tableMapping.ColumnMappings.Add("IllicitLevelID", "IllicitLevelID");
			tableMapping.ColumnMappings.Add("Score", "Score");
			tableMapping.ColumnMappings.Add("Size", "Size");
			tableMapping.ColumnMappings.Add("OriginalFileName", "OriginalFileName");
			this._adapter.TableMappings.Add(tableMapping);
			this._adapter.DeleteCommand = new SQLiteCommand();
			this._adapter.DeleteCommand.Connection = this.Connection;
			this._adapter.DeleteCommand.CommandText = @"DELETE FROM SuspiciousMailAttachment
WHERE        (ID = @MailAttachmentID)";
			this._adapter.DeleteCommand.CommandType = global::System.Data.CommandType.Text;
			SQLiteParameter command_dbtype_param = new SQLiteParameter();
			command_dbtype_param.ParameterName = "@MailAttachmentID";
			command_dbtype_param.DbType = global::System.Data.DbType.Int64;
			command_dbtype_param.DbType = global::System.Data.DbType.Int64;
			command_dbtype_param.Size = 8;
			command_dbtype_param.SourceColumn = "ID";
			command_dbtype_param.SourceVersion = DataRowVersion.Original;
			this._adapter.DeleteCommand.Parameters.Add(command_dbtype_param);
			this._adapter.InsertCommand = new SQLiteCommand();
			this._adapter.InsertCommand.Connection = this.Connection;
			this._adapter.InsertCommand.CommandText = @"INSERT INTO SuspiciousMailAttachment
                         (SuspiciousMailID, OriginalFileName, ContentType, IllicitLevelID, Score, Size)
VALUES        (@SuspiciousMailID, @OriginalFileName, @ContentType, @IllicitLevelID, @Score, @Size)";
			this._adapter.InsertCommand.CommandType = global::System.Data.CommandType.Text;
			command_dbtype_param = new SQLiteParameter();
			command_dbtype_param.ParameterName = "@SuspiciousMailID";
			command_dbtype_param.DbType = global::System.Data.DbType.Int64;
			command_dbtype_param.DbType = global::System.Data.DbType.Int64;
			command_dbtype_param.Size = 8;
			command_dbtype_param.SourceColumn = "SuspiciousMailID";
			this._adapter.InsertCommand.Parameters.Add(command_dbtype_param);
			command_dbtype_param = new SQLiteParameter();
			command_dbtype_param.ParameterName = "@OriginalFileName";
			command_dbtype_param.DbType = global::System.Data.DbType.String;
			command_dbtype_param.Size = 260;
			command_dbtype_param.SourceColumn = "OriginalFileName";
			this._adapter.InsertCommand.Parameters.Add(command_dbtype_param);
			command_dbtype_param = new SQLiteParameter();
			command_dbtype_param.ParameterName = "@ContentType";
			command_dbtype_param.DbType = global::System.Data.DbType.String;
			command_dbtype_param.Size = 50;
			command_dbtype_param.SourceColumn = "ContentType";
			this._adapter.InsertCommand.Parameters.Add(command_dbtype_param);
			command_dbtype_param = new SQLiteParameter();
			command_dbtype_param.ParameterName = "@IllicitLevelID";
			command_dbtype_param.DbType = global::System.Data.DbType.Int32;
			command_dbtype_param.DbType = global::System.Data.DbType.Int32;
			command_dbtype_param.Size = 4;
			command_dbtype_param.SourceColumn = "IllicitLevelID";
			this._adapter.InsertCommand.Parameters.Add(command_dbtype_param);
			command_dbtype_param = new SQLiteParameter();
			command_dbtype_param.ParameterName = "@Score";
			command_dbtype_param.DbType = global::System.Data.DbType.Int16;
			command_dbtype_param.DbType = global::System.Data.DbType.Int16;
			command_dbtype_param.Size = 2;
			command_dbtype_param.SourceColumn = "Score";
			this._adapter.InsertCommand.Parameters.Add(command_dbtype_param);
			command_dbtype_param = new SQLiteParameter();
			command_dbtype_param.ParameterName = "@Size";
			command_dbtype_param.DbType = global::System.Data.DbType.Int64;
			command_dbtype_param.DbType = global::System.Data.DbType.Int64;
			command_dbtype_param.Size = 8;
			command_dbtype_param.SourceColumn = "Size";
			this._adapter.InsertCommand.Parameters.Add(command_dbtype_param);
		}

		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		private void InitConnection()
		{
			this._connection = new SQLiteConnection();
			this._connection.ConnectionString = global::Melmeto.Capabilities.MailRules.ImageAnalyzer.Properties.Settings.Default.ImageAnalyzerConnectionString;
		}

		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		private void InitCommandCollection()
		{
			this._commandCollection = new SQLiteCommand[5];
			this._commandCollection[0] = new SQLiteCommand();
			this._commandCollection[0].Connection = this.Connection;
			this._commandCollection[0].CommandText = @"SELECT        ID, AddedWhen, SuspiciousMailID, OriginalFileName, ContentType, IllicitLevelID, Score, Size
FROM            SuspiciousMailAttachment
WHERE        (SuspiciousMailID = @MailID)";
			this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
			SQLiteParameter sqPars;
			sqPars = new SQLiteParameter();
			sqPars.ParameterName = "@MailID";
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.Size = 8;
			sqPars.SourceColumn = "SuspiciousMailID";
			this._commandCollection[0].Parameters.Add(sqPars);
			this._commandCollection[1] = new SQLiteCommand();
			this._commandCollection[1].Connection = this.Connection;
			this._commandCollection[1].CommandText = @"SELECT        ID, AddedWhen, SuspiciousMailID, OriginalFileName, ContentType, IllicitLevelID, Score, Size
FROM            SuspiciousMailAttachment
WHERE        (SuspiciousMailID IN (@ID1, @ID2, @ID3, @ID4, @ID5, @ID6, @ID7, @ID8, @ID9, @ID10, @ID11, @ID12, @ID13, @ID14, @ID15, @ID16, @ID17, @ID18, 
                         @ID19, @ID20))";
			this._commandCollection[1].CommandType = global::System.Data.CommandType.Text;
			sqPars = new SQLiteParameter();
			sqPars.ParameterName = "@ID1";
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.SourceColumn = "";
			this._commandCollection[1].Parameters.Add(sqPars);
			sqPars = new SQLiteParameter();
			sqPars.ParameterName = "@ID2";
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.SourceColumn = "";
			this._commandCollection[1].Parameters.Add(sqPars);
			sqPars = new SQLiteParameter();
			sqPars.ParameterName = "@ID3";
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.SourceColumn = "";
			this._commandCollection[1].Parameters.Add(sqPars);
			sqPars = new SQLiteParameter();
			sqPars.ParameterName = "@ID4";
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.SourceColumn = "";
			this._commandCollection[1].Parameters.Add(sqPars);
			sqPars = new SQLiteParameter();
			sqPars.ParameterName = "@ID5";
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.SourceColumn = "";
			this._commandCollection[1].Parameters.Add(sqPars);
			sqPars = new SQLiteParameter();
			sqPars.ParameterName = "@ID6";
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.SourceColumn = "";
			this._commandCollection[1].Parameters.Add(sqPars);
			sqPars = new SQLiteParameter();
			sqPars.ParameterName = "@ID7";
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.SourceColumn = "";
			this._commandCollection[1].Parameters.Add(sqPars);
			sqPars = new SQLiteParameter();
			sqPars.ParameterName = "@ID8";
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.SourceColumn = "";
			this._commandCollection[1].Parameters.Add(sqPars);
			sqPars = new SQLiteParameter();
			sqPars.ParameterName = "@ID9";
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.SourceColumn = "";
			this._commandCollection[1].Parameters.Add(sqPars);
			sqPars = new SQLiteParameter();
			sqPars.ParameterName = "@ID10";
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.SourceColumn = "";
			this._commandCollection[1].Parameters.Add(sqPars);
			sqPars = new SQLiteParameter();
			sqPars.ParameterName = "@ID11";
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.SourceColumn = "";
			this._commandCollection[1].Parameters.Add(sqPars);
			sqPars = new SQLiteParameter();
			sqPars.ParameterName = "@ID12";
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.SourceColumn = "";
			this._commandCollection[1].Parameters.Add(sqPars);
			sqPars = new SQLiteParameter();
			sqPars.ParameterName = "@ID13";
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.SourceColumn = "";
			this._commandCollection[1].Parameters.Add(sqPars);
			sqPars = new SQLiteParameter();
			sqPars.ParameterName = "@ID14";
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.SourceColumn = "";
			this._commandCollection[1].Parameters.Add(sqPars);
			sqPars = new SQLiteParameter();
			sqPars.ParameterName = "@ID15";
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.SourceColumn = "";
			this._commandCollection[1].Parameters.Add(sqPars);
			sqPars = new SQLiteParameter();
			sqPars.ParameterName = "@ID16";
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.SourceColumn = "";
			this._commandCollection[1].Parameters.Add(sqPars);
			sqPars = new SQLiteParameter();
			sqPars.ParameterName = "@ID17";
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.SourceColumn = "";
			this._commandCollection[1].Parameters.Add(sqPars);
			sqPars = new SQLiteParameter();
			sqPars.ParameterName = "@ID18";
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.SourceColumn = "";
			this._commandCollection[1].Parameters.Add(sqPars);
			sqPars = new SQLiteParameter();
			sqPars.ParameterName = "@ID19";
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.SourceColumn = "";
			this._commandCollection[1].Parameters.Add(sqPars);
			sqPars = new SQLiteParameter();
			sqPars.ParameterName = "@ID20";
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.SourceColumn = "";
			this._commandCollection[1].Parameters.Add(sqPars);
			this._commandCollection[2] = new SQLiteCommand();
			this._commandCollection[2].Connection = this.Connection;
			this._commandCollection[2].CommandText = @"SELECT        ID, AddedWhen, SuspiciousMailID, OriginalFileName, ContentType, IllicitLevelID, Score, Size
FROM            SuspiciousMailAttachment
WHERE        (ID = @AttachmentID)";
			this._commandCollection[2].CommandType = global::System.Data.CommandType.Text;
			sqPars = new SQLiteParameter();
			sqPars.ParameterName = "@AttachmentID";
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.DbType = System.Data.DbType.Int64;
			sqPars.Size = 8;
			sqPars.SourceColumn = "ID";
			this._commandCollection[2].Parameters.Add(sqPars);
			this._commandCollection[3] = new SQLiteCommand();
			this._commandCollection[3].Connection = this.Connection;
			this._commandCollection[3].CommandText = @"SELECT        ID, AddedWhen, SuspiciousMailID, OriginalFileName, ContentType, IllicitLevelID, Score, Size
FROM            SuspiciousMailAttachment
WHERE        (@MinLevel IS NULL) AND (@MaxLevel IS NULL) OR
                         (@MinLevel IS NULL) AND (IllicitLevelID <= @MaxLevel) OR
                         (@MaxLevel IS NULL) AND (IllicitLevelID >= @MinLevel) OR
                         (IllicitLevelID >= @MinLevel) AND (IllicitLevelID <= @MaxLevel)";
			this._commandCollection[3].CommandType = global::System.Data.CommandType.Text;
			sqPars = new SQLiteParameter();
			sqPars.ParameterName = "@MinLevel";
			sqPars.DbType = System.Data.DbType.Int32;
			sqPars.DbType = System.Data.DbType.Int32;
			sqPars.Size = 4;
			sqPars.SourceColumn = "IllicitLevelID";
			this._commandCollection[3].Parameters.Add(sqPars);
			sqPars = new SQLiteParameter();
			sqPars.ParameterName = "@MaxLevel";
			sqPars.DbType = System.Data.DbType.Int32;
			sqPars.DbType = System.Data.DbType.Int32;
			sqPars.Size = 4;
			sqPars.SourceColumn = "IllicitLevelID";
			this._commandCollection[3].Parameters.Add(sqPars);
			this._commandCollection[4] = new SQLiteCommand();
			this._commandCollection[4].Connection = this.Connection;
			this._commandCollection[4].CommandText = "Select last_insert_rowid()";
			this._commandCollection[4].CommandType = global::System.Data.CommandType.Text;
		}

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethodAttribute(DataObjectMethodType.Fill, true)]
        public virtual int Fill(DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable dataTable, Nullable<long> MailID)
        {
			this.Adapter.SelectCommand = this.CommandCollection[0];
			if ((MailID.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[0].Value = ((long)(MailID.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
			}
			if ((this.ClearBeforeFill == true))
			{
				dataTable.Clear();
			}
			int returnValue = this.Adapter.Fill(dataTable);
			return returnValue;
		}

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethodAttribute(DataObjectMethodType.Select, true)]
        public virtual DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable GetData(Nullable<long> MailID)
        {
			this.Adapter.SelectCommand = this.CommandCollection[0];
			if ((MailID.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[0].Value = ((long)(MailID.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
			}
			DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable dataTable = new DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable();
			this.Adapter.Fill(dataTable);
			return dataTable;
		}


        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethodAttribute(DataObjectMethodType.Fill, false)]
        public virtual int FillBulk(DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable dataTable, Nullable<long> ID1, Nullable<long> ID2, Nullable<long> ID3, Nullable<long> ID4, Nullable<long> ID5, Nullable<long> ID6, Nullable<long> ID7, Nullable<long> ID8, Nullable<long> ID9, Nullable<long> ID10, Nullable<long> ID11, Nullable<long> ID12, Nullable<long> ID13, Nullable<long> ID14, Nullable<long> ID15, Nullable<long> ID16, Nullable<long> ID17, Nullable<long> ID18, Nullable<long> ID19, Nullable<long> ID20)
        {
			this.Adapter.SelectCommand = this.CommandCollection[1];
			if ((ID1.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[0].Value = ((long)(ID1.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
			}
			if ((ID2.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[1].Value = ((long)(ID2.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[1].Value = System.DBNull.Value;
			}
			if ((ID3.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[2].Value = ((long)(ID3.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[2].Value = System.DBNull.Value;
			}
			if ((ID4.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[3].Value = ((long)(ID4.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[3].Value = System.DBNull.Value;
			}
			if ((ID5.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[4].Value = ((long)(ID5.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[4].Value = System.DBNull.Value;
			}
			if ((ID6.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[5].Value = ((long)(ID6.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[5].Value = System.DBNull.Value;
			}
			if ((ID7.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[6].Value = ((long)(ID7.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[6].Value = System.DBNull.Value;
			}
			if ((ID8.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[7].Value = ((long)(ID8.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[7].Value = System.DBNull.Value;
			}
			if ((ID9.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[8].Value = ((long)(ID9.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[8].Value = System.DBNull.Value;
			}
			if ((ID10.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[9].Value = ((long)(ID10.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[9].Value = System.DBNull.Value;
			}
			if ((ID11.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[10].Value = ((long)(ID11.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[10].Value = System.DBNull.Value;
			}
			if ((ID12.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[11].Value = ((long)(ID12.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[11].Value = System.DBNull.Value;
			}
			if ((ID13.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[12].Value = ((long)(ID13.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[12].Value = System.DBNull.Value;
			}
			if ((ID14.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[13].Value = ((long)(ID14.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[13].Value = System.DBNull.Value;
			}
			if ((ID15.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[14].Value = ((long)(ID15.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[14].Value = System.DBNull.Value;
			}
			if ((ID16.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[15].Value = ((long)(ID16.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[15].Value = System.DBNull.Value;
			}
			if ((ID17.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[16].Value = ((long)(ID17.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[16].Value = System.DBNull.Value;
			}
			if ((ID18.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[17].Value = ((long)(ID18.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[17].Value = System.DBNull.Value;
			}
			if ((ID19.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[18].Value = ((long)(ID19.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[18].Value = System.DBNull.Value;
			}
			if ((ID20.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[19].Value = ((long)(ID20.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[19].Value = System.DBNull.Value;
			}
			if ((this.ClearBeforeFill == true))
			{
				dataTable.Clear();
			}
			int returnValue = this.Adapter.Fill(dataTable);
			return returnValue;
		}
        
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethodAttribute(DataObjectMethodType.Select, false)]
        public virtual DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable GetBulkData(Nullable<long> ID1, Nullable<long> ID2, Nullable<long> ID3, Nullable<long> ID4, Nullable<long> ID5, Nullable<long> ID6, Nullable<long> ID7, Nullable<long> ID8, Nullable<long> ID9, Nullable<long> ID10, Nullable<long> ID11, Nullable<long> ID12, Nullable<long> ID13, Nullable<long> ID14, Nullable<long> ID15, Nullable<long> ID16, Nullable<long> ID17, Nullable<long> ID18, Nullable<long> ID19, Nullable<long> ID20)
        {
			this.Adapter.SelectCommand = this.CommandCollection[1];
			if ((ID1.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[0].Value = ((long)(ID1.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
			}
			if ((ID2.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[1].Value = ((long)(ID2.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[1].Value = System.DBNull.Value;
			}
			if ((ID3.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[2].Value = ((long)(ID3.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[2].Value = System.DBNull.Value;
			}
			if ((ID4.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[3].Value = ((long)(ID4.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[3].Value = System.DBNull.Value;
			}
			if ((ID5.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[4].Value = ((long)(ID5.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[4].Value = System.DBNull.Value;
			}
			if ((ID6.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[5].Value = ((long)(ID6.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[5].Value = System.DBNull.Value;
			}
			if ((ID7.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[6].Value = ((long)(ID7.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[6].Value = System.DBNull.Value;
			}
			if ((ID8.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[7].Value = ((long)(ID8.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[7].Value = System.DBNull.Value;
			}
			if ((ID9.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[8].Value = ((long)(ID9.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[8].Value = System.DBNull.Value;
			}
			if ((ID10.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[9].Value = ((long)(ID10.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[9].Value = System.DBNull.Value;
			}
			if ((ID11.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[10].Value = ((long)(ID11.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[10].Value = System.DBNull.Value;
			}
			if ((ID12.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[11].Value = ((long)(ID12.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[11].Value = System.DBNull.Value;
			}
			if ((ID13.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[12].Value = ((long)(ID13.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[12].Value = System.DBNull.Value;
			}
			if ((ID14.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[13].Value = ((long)(ID14.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[13].Value = System.DBNull.Value;
			}
			if ((ID15.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[14].Value = ((long)(ID15.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[14].Value = System.DBNull.Value;
			}
			if ((ID16.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[15].Value = ((long)(ID16.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[15].Value = System.DBNull.Value;
			}
			if ((ID17.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[16].Value = ((long)(ID17.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[16].Value = System.DBNull.Value;
			}
			if ((ID18.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[17].Value = ((long)(ID18.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[17].Value = System.DBNull.Value;
			}
			if ((ID19.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[18].Value = ((long)(ID19.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[18].Value = System.DBNull.Value;
			}
			if ((ID20.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[19].Value = ((long)(ID20.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[19].Value = System.DBNull.Value;
			}
			DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable dataTable = new DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable();
			this.Adapter.Fill(dataTable);
			return dataTable;
		}
        
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethodAttribute(DataObjectMethodType.Fill, false)]
        public virtual int FillByAttachmentID(DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable dataTable, long AttachmentID)
        {
			this.Adapter.SelectCommand = this.CommandCollection[2];
			this.Adapter.SelectCommand.Parameters[0].Value = ((long)(AttachmentID));
			if ((this.ClearBeforeFill == true))
			{
				dataTable.Clear();
			}
			int returnValue = this.Adapter.Fill(dataTable);
			return returnValue;
		}
        
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethodAttribute(DataObjectMethodType.Select, false)]
        public virtual DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable GetDataByAttachmentID(long AttachmentID)
        {
			this.Adapter.SelectCommand = this.CommandCollection[2];
			this.Adapter.SelectCommand.Parameters[0].Value = ((long)(AttachmentID));
			DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable dataTable = new DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable();
			this.Adapter.Fill(dataTable);
			return dataTable;
		}
        
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethodAttribute(DataObjectMethodType.Fill, false)]
        public virtual int FillByIllicitImages(DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable dataTable, Nullable<int> MinLevel, Nullable<int> MaxLevel)
        {
			this.Adapter.SelectCommand = this.CommandCollection[3];
			if ((MinLevel.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[0].Value = ((int)(MinLevel.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
			}
			if ((MaxLevel.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[1].Value = ((int)(MaxLevel.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[1].Value = System.DBNull.Value;
			}
			if ((this.ClearBeforeFill == true))
			{
				dataTable.Clear();
			}
			int returnValue = this.Adapter.Fill(dataTable);
			return returnValue;
		}
        
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethodAttribute(DataObjectMethodType.Select, false)]
        public virtual DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable GetDataByIllicitImages(Nullable<int> MinLevel, Nullable<int> MaxLevel)
        {
			this.Adapter.SelectCommand = this.CommandCollection[3];
			if ((MinLevel.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[0].Value = ((int)(MinLevel.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[0].Value = System.DBNull.Value;
			}
			if ((MaxLevel.HasValue == true))
			{
				this.Adapter.SelectCommand.Parameters[1].Value = ((int)(MaxLevel.Value));
			}
			else
			{
				this.Adapter.SelectCommand.Parameters[1].Value = System.DBNull.Value;
			}
			DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable dataTable = new DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable();
			this.Adapter.Fill(dataTable);
			return dataTable;
		}
        
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable dataTable)
        {
			return this.Adapter.Update(dataTable);
		}
        
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(DataSetSuspiciousMail2 dataSet)
        {
			return this.Adapter.Update(dataSet, "SuspiciousMailAttachment");
		}
        
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(DataRow dataRow)
        {
			return this.Adapter.Update(new DataRow[] {
						dataRow});
		}
        
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(DataRow[] dataRows)
        {
			return this.Adapter.Update(dataRows);
		}
        
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethodAttribute(DataObjectMethodType.Delete, true)]
        public virtual int Delete(long MailAttachmentID)
        {
			((SQLiteParameter)(this.Adapter.DeleteCommand.Parameters[0])).Value = ((long)(MailAttachmentID));
			ConnectionState previousConnectionState = this.Adapter.DeleteCommand.Connection.State;
			if (((this.Adapter.DeleteCommand.Connection.State & ConnectionState.Open) 
						!= ConnectionState.Open))
			{
				this.Adapter.DeleteCommand.Connection.Open();
			}
			try
			{
				int returnValue = this.Adapter.DeleteCommand.ExecuteNonQuery();
				return returnValue;
			}
			finally
			{
				if ((previousConnectionState == ConnectionState.Closed))
				{
					this.Adapter.DeleteCommand.Connection.Close();
				}
			}
		}

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [System.ComponentModel.DataObjectMethodAttribute(DataObjectMethodType.Insert, true)]
        public virtual int Insert(Nullable<long> SuspiciousMailID, string OriginalFileName, string ContentType, Nullable<int> IllicitLevelID, short Score, long Size)
        {
			if ((SuspiciousMailID.HasValue == true))
			{
				((SQLiteParameter)(this.Adapter.InsertCommand.Parameters[0])).Value = ((long)(SuspiciousMailID.Value));
			}
			else
			{
				((SQLiteParameter)(this.Adapter.InsertCommand.Parameters[0])).Value = System.DBNull.Value;
			}
			if ((OriginalFileName == null))
			{
				throw new global::System.ArgumentNullException("OriginalFileName");
			}
			else
			{
				((SQLiteParameter)(this.Adapter.InsertCommand.Parameters[1])).Value = ((string)(OriginalFileName));
			}
			if ((ContentType == null))
			{
				throw new global::System.ArgumentNullException("ContentType");
			}
			else
			{
				((SQLiteParameter)(this.Adapter.InsertCommand.Parameters[2])).Value = ((string)(ContentType));
			}
			if ((IllicitLevelID.HasValue == true))
			{
				((SQLiteParameter)(this.Adapter.InsertCommand.Parameters[3])).Value = ((int)(IllicitLevelID.Value));
			}
			else
			{
				((SQLiteParameter)(this.Adapter.InsertCommand.Parameters[3])).Value = System.DBNull.Value;
			}
			((SQLiteParameter)(this.Adapter.InsertCommand.Parameters[4])).Value = ((short)(Score));
			((SQLiteParameter)(this.Adapter.InsertCommand.Parameters[5])).Value = ((long)(Size));
			ConnectionState previousConnectionState = this.Adapter.InsertCommand.Connection.State;
			if (((this.Adapter.InsertCommand.Connection.State & ConnectionState.Open) 
						!= ConnectionState.Open))
			{
				this.Adapter.InsertCommand.Connection.Open();
			}
			try
			{
				int returnValue = this.Adapter.InsertCommand.ExecuteNonQuery();
				return returnValue;
			}
			finally
			{
				if ((previousConnectionState == ConnectionState.Closed))
				{
					this.Adapter.InsertCommand.Connection.Close();
				}
			}
		}

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object GetLastSuspiciousMailAttachmentID()
        {
			global::System.Data.SQLite.SQLiteCommand command = this.CommandCollection[4];
			ConnectionState previousConnectionState = command.Connection.State;
			if (((command.Connection.State & ConnectionState.Open) 
						!= ConnectionState.Open))
			{
				command.Connection.Open();
			}
			object returnValue;
			try
			{
				returnValue = command.ExecuteScalar();
			}
			finally
			{
				if ((previousConnectionState == ConnectionState.Closed))
				{
					command.Connection.Close();
				}
			}
			if (((returnValue == null) 
						|| (returnValue.GetType() == typeof(global::System.DBNull))))
			{
				return null;
			}
			else
			{
				return ((object)(returnValue));
			}
		}
	}
}
#pragma warning restore 1591
