// Stands in for System.Data.SQLite (the served package has no Arm native library): the called
// members of its ADO.NET provider, each handing on to Mono.Data.Sqlite over the system libsqlite3.
// SetPassword/ChangePassword cannot be applied (the system libsqlite3 has no encryption): the
// password is kept but the file stays unencrypted.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SQLite
{
    public enum SynchronizationModes { Normal = 0, Full = 1, Off = 2 }

    public enum SQLiteErrorCode
    {
        Ok = 0, Error = 1, Internal = 2, Perm = 3, Abort = 4, Busy = 5, Locked = 6, NoMem = 7, ReadOnly = 8,
        Interrupt = 9, IOErr = 10, Corrupt = 11, NotFound = 12, Full = 13, CantOpen = 14, Protocol = 15,
        Empty = 16, Schema = 17, TooBig = 18, Constraint = 19, Mismatch = 20, Misuse = 21, NoLFS = 22,
        Auth = 23, Format = 24, Range = 25, NotADatabase = 26
    }

    [Serializable]
    public class SQLiteException : DbException
    {
        public SQLiteException(SQLiteErrorCode code, string message, Exception inner) : base(message, inner) { ErrorCode = code; }
        public new SQLiteErrorCode ErrorCode { get; }

        internal static Exception From(Exception ex)
        {
            var sq = ex as SqliteException;
            return sq == null ? ex : new SQLiteException((SQLiteErrorCode)(int)sq.ErrorCode, sq.Message, sq);
        }
    }

    public class SQLiteConnectionStringBuilder : DbConnectionStringBuilder
    {
        public string DataSource { get { return Get("Data Source"); } set { this["Data Source"] = value; } }
        /// <summary>
        /// Only the exact text True reads as true in this stub, while System.Data.SQLite also
        /// accepts other spellings of a true value, such as lower-case true.
        /// </summary>
        public bool FailIfMissing { get { return Get("FailIfMissing") == "True"; } set { this["FailIfMissing"] = value.ToString(); } }
        public int PageSize { get { return int.Parse(Get("Page Size") ?? "1024"); } set { this["Page Size"] = value.ToString(); } }
        public SynchronizationModes SyncMode
        {
            get { var s = Get("Synchronous"); return s == null ? SynchronizationModes.Normal : (SynchronizationModes)Enum.Parse(typeof(SynchronizationModes), s); }
            set { this["Synchronous"] = value.ToString(); }
        }
        string Get(string key) { object v; return TryGetValue(key, out v) ? Convert.ToString(v) : null; }
    }

    public sealed class SQLiteConnection : DbConnection, ICloneable
    {
        internal readonly SqliteConnection Inner;
        string password;
        Transactions.Transaction enlisted;

        public SQLiteConnection() : this(string.Empty) { }
        public SQLiteConnection(string connectionString) { Inner = new SqliteConnection(connectionString); }

        public override string ConnectionString { get { return Inner.ConnectionString; } set { Inner.ConnectionString = value; } }
        public override string Database => Inner.Database;
        public override string DataSource => Inner.DataSource;
        public override string ServerVersion => Inner.ServerVersion;
        public override ConnectionState State => Inner.State;
        public override void ChangeDatabase(string databaseName) => Inner.ChangeDatabase(databaseName);
        public override void Close() => Release(Inner.Close);

        /// <summary>
        /// As System.Data.SQLite does, a connection opened inside a transaction scope is only let go when that
        /// transaction ends, since its commit runs on the connection (Mono.Data.Sqlite's own hand-over fails).
        /// </summary>
        void Release(Action release)
        {
            if (enlisted != null)
                enlisted.TransactionCompleted += (sender, e) => release();
            else
                release();
        }

        public override void Open()
        {
            try { Inner.Open(); }
            catch (Exception ex) { throw SQLiteException.From(ex); }
            enlisted = Transactions.Transaction.Current;
            if (enlisted != null)
                enlisted.TransactionCompleted += (sender, e) => enlisted = null;
        }

        /// <summary>Kept only: the system libsqlite3 cannot encrypt, so the database is not password-protected here.</summary>
        public void SetPassword(string databasePassword) { password = databasePassword; }

        /// <summary>Kept only, like SetPassword.</summary>
        public void ChangePassword(string newPassword) { password = newPassword; }

        /// <summary>Kept only, like SetPassword(string).</summary>
        public void SetPassword(byte[] databasePassword) { password = Convert.ToBase64String(databasePassword); }

        /// <summary>Kept only, like SetPassword(string).</summary>
        public void ChangePassword(byte[] newPassword) { password = Convert.ToBase64String(newPassword); }

        public new SQLiteTransaction BeginTransaction() => (SQLiteTransaction)BeginDbTransaction(IsolationLevel.Unspecified);
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // The isolation level passed in is ignored in this stub, while System.Data.SQLite uses
            // it to choose between a deferred and an immediate begin.
            try { return new SQLiteTransaction(this, Inner.BeginTransaction()); }
            catch (Exception ex) { throw SQLiteException.From(ex); }
        }

        public new SQLiteCommand CreateCommand() => new SQLiteCommand { Connection = this };
        protected override DbCommand CreateDbCommand() => CreateCommand();
        public object Clone() => new SQLiteConnection(ConnectionString) { password = password };

        protected override void Dispose(bool disposing)
        {
            if (disposing) Release(Inner.Dispose);
            base.Dispose(disposing);
        }
    }

    public sealed class SQLiteTransaction : DbTransaction
    {
        readonly SQLiteConnection connection;
        internal readonly SqliteTransaction Inner;
        internal SQLiteTransaction(SQLiteConnection connection, SqliteTransaction inner) { this.connection = connection; Inner = inner; }
        public new SQLiteConnection Connection => connection;
        protected override DbConnection DbConnection => connection;
        public override IsolationLevel IsolationLevel => Inner.IsolationLevel;
        public override void Commit() => Inner.Commit();
        public override void Rollback() => Inner.Rollback();
        protected override void Dispose(bool disposing) { if (disposing) Inner.Dispose(); base.Dispose(disposing); }
    }

    public sealed class SQLiteParameter : DbParameter, ICloneable
    {
        public SQLiteParameter() { SourceVersion = DataRowVersion.Current; Direction = ParameterDirection.Input; }
        public SQLiteParameter(string parameterName, object value) : this() { ParameterName = parameterName; Value = value; }
        public SQLiteParameter(string parameterName, DbType dbType) : this() { ParameterName = parameterName; DbType = dbType; }
        public SQLiteParameter(string parameterName, DbType parameterType, int parameterSize, ParameterDirection direction,
            byte precision, byte scale, string sourceColumn, DataRowVersion rowVersion, bool sourceColumnNullMapping, object value) : this()
        {
            ParameterName = parameterName; DbType = parameterType; Size = parameterSize; Direction = direction;
            SourceColumn = sourceColumn; SourceVersion = rowVersion; SourceColumnNullMapping = sourceColumnNullMapping; Value = value;
        }

        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; }
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; }
        public override object Value { get; set; }
        public override void ResetDbType() { DbType = DbType.String; }

        public object Clone() => MemberwiseClone();

        internal SqliteParameter ToInner()
        {
            return new SqliteParameter(ParameterName, DbType) { Value = Value ?? DBNull.Value, Direction = Direction, Size = Size };
        }
    }

    public sealed class SQLiteParameterCollection : DbParameterCollection
    {
        readonly List<SQLiteParameter> items = new List<SQLiteParameter>();

        public new SQLiteParameter this[int index] { get { return items[index]; } set { items[index] = value; } }
        public new SQLiteParameter this[string name] { get { return items[IndexOf(name)]; } set { items[IndexOf(name)] = value; } }
        public SQLiteParameter Add(SQLiteParameter parameter) { items.Add(parameter); return parameter; }
        public SQLiteParameter AddWithValue(string parameterName, object value) => Add(new SQLiteParameter(parameterName, value));
        public void AddRange(SQLiteParameter[] values) => items.AddRange(values);

        public override int Count => items.Count;
        public override object SyncRoot => ((ICollection)items).SyncRoot;
        public override int Add(object value) { items.Add((SQLiteParameter)value); return items.Count - 1; }
        public override void AddRange(Array values) { foreach (var v in values) Add(v); }
        public override void Clear() => items.Clear();
        public override bool Contains(object value) => items.Contains(value as SQLiteParameter);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((ICollection)items).CopyTo(array, index);
        public override IEnumerator GetEnumerator() => items.GetEnumerator();
        public override int IndexOf(object value) => items.IndexOf(value as SQLiteParameter);
        public override int IndexOf(string parameterName) => items.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));
        public override void Insert(int index, object value) => items.Insert(index, (SQLiteParameter)value);
        public override void Remove(object value) => items.Remove(value as SQLiteParameter);
        public override void RemoveAt(int index) => items.RemoveAt(index);
        public override void RemoveAt(string parameterName) => items.RemoveAt(IndexOf(parameterName));
        protected override DbParameter GetParameter(int index) => items[index];
        protected override DbParameter GetParameter(string parameterName) => items[IndexOf(parameterName)];
        protected override void SetParameter(int index, DbParameter value) => items[index] = (SQLiteParameter)value;
        protected override void SetParameter(string parameterName, DbParameter value) => items[IndexOf(parameterName)] = (SQLiteParameter)value;
    }

    public sealed class SQLiteCommand : DbCommand, ICloneable
    {
        readonly SQLiteParameterCollection parameters = new SQLiteParameterCollection();

        public SQLiteCommand() { CommandType = CommandType.Text; UpdatedRowSource = UpdateRowSource.None; DesignTimeVisible = true; }
        public SQLiteCommand(string commandText) : this() { CommandText = commandText; }
        public SQLiteCommand(string commandText, SQLiteConnection connection) : this(commandText) { Connection = connection; }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new SQLiteConnection Connection { get; set; }
        public new SQLiteTransaction Transaction { get; set; }
        public new SQLiteParameterCollection Parameters => parameters;

        protected override DbConnection DbConnection { get { return Connection; } set { Connection = (SQLiteConnection)value; } }
        protected override DbTransaction DbTransaction { get { return Transaction; } set { Transaction = (SQLiteTransaction)value; } }
        protected override DbParameterCollection DbParameterCollection => parameters;

        /// <summary>
        /// Does nothing in this stub, while System.Data.SQLite interrupts the statement running on
        /// the connection.
        /// </summary>
        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() => new SQLiteParameter();
        public new SQLiteParameter CreateParameter() => new SQLiteParameter();
        public object Clone()
        {
            // The copy keeps the default CommandTimeout of 30 rather than this command's, while
            // System.Data.SQLite copies the timeout too.
            var copy = new SQLiteCommand(CommandText, Connection) { CommandType = CommandType, Transaction = Transaction, UpdatedRowSource = UpdatedRowSource };
            foreach (SQLiteParameter p in parameters) copy.Parameters.Add((SQLiteParameter)p.Clone());
            return copy;
        }

        SqliteCommand ToInner()
        {
            if (Connection == null) throw new InvalidOperationException("No connection associated with this command");
            var inner = new SqliteCommand(CommandText, Connection.Inner, Transaction?.Inner) { CommandType = CommandType, CommandTimeout = CommandTimeout };
            foreach (SQLiteParameter p in parameters) inner.Parameters.Add(p.ToInner());
            return inner;
        }

        public override int ExecuteNonQuery()
        {
            try { using (var c = ToInner()) return c.ExecuteNonQuery(); }
            catch (Exception ex) { throw SQLiteException.From(ex); }
        }

        public override object ExecuteScalar()
        {
            try { using (var c = ToInner()) return c.ExecuteScalar(); }
            catch (Exception ex) { throw SQLiteException.From(ex); }
        }

        public new DbDataReader ExecuteReader() => ExecuteDbDataReader(CommandBehavior.Default);
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            try { return ToInner().ExecuteReader(behavior); }
            catch (Exception ex) { throw SQLiteException.From(ex); }
        }
    }

    public sealed class SQLiteDataAdapter : DbDataAdapter
    {
        public SQLiteDataAdapter() { }
        public SQLiteDataAdapter(SQLiteCommand selectCommand) { SelectCommand = selectCommand; }

        public event EventHandler<RowUpdatingEventArgs> RowUpdating;
        public event EventHandler<RowUpdatedEventArgs> RowUpdated;

        public new SQLiteCommand SelectCommand { get { return (SQLiteCommand)base.SelectCommand; } set { base.SelectCommand = value; } }
        public new SQLiteCommand InsertCommand { get { return (SQLiteCommand)base.InsertCommand; } set { base.InsertCommand = value; } }
        public new SQLiteCommand UpdateCommand { get { return (SQLiteCommand)base.UpdateCommand; } set { base.UpdateCommand = value; } }
        public new SQLiteCommand DeleteCommand { get { return (SQLiteCommand)base.DeleteCommand; } set { base.DeleteCommand = value; } }

        protected override void OnRowUpdating(RowUpdatingEventArgs value) { RowUpdating?.Invoke(this, value); }
        protected override void OnRowUpdated(RowUpdatedEventArgs value) { RowUpdated?.Invoke(this, value); }
    }
}
