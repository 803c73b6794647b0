// The table-adapter pieces the typed DataSet's generated files leave out: the identity helper the
// adapters create, the IllicitLevel and MailDirection lookup adapters, MailStatisticsTableAdapter's
// InitAdapter and the TableAdapterManager, written from the adapters and callers that exist.
#pragma warning disable 1591
namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data.DataSetSuspiciousMail2TableAdapters {
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Data.SQLite;

    /// <summary>
    /// After each row the adapter inserts, puts the ID the database gave it (read through
    /// getLastId, last_insert_rowid() on the same connection) into the row's key column, so the
    /// relations carry it on to the child rows before they are inserted.
    /// </summary>
    public sealed class SQLiteDataAdapterIdentity<T> : IDisposable {
        /// <summary>
        /// The adapter whose RowUpdated event this helper listens to. It is only referenced here
        /// and never disposed by this class, because it belongs to whoever created it. Dispose sets
        /// the field to null, and that null is also the marker that the handler has already been
        /// detached, so a second Dispose call finds nothing to do.
        /// </summary>
        private SQLiteDataAdapter m_Adapter;
        /// <summary>
        /// Called once for each successfully inserted row, right after that row's INSERT has run,
        /// to fetch the key the database has just assigned. Because it is read at that moment, it
        /// has to query the same connection the insert ran on. A value read on another connection,
        /// or after a further insert on this one, would belong to a different row. Its result is
        /// stored into the key column, and the DataRow assignment converts it to the column's
        /// DataType, so the value must be convertible to that type or the assignment throws.
        /// </summary>
        private readonly Func<T> m_GetLastId;

        /// <summary>
        /// Subscribes at once, so from construction until Dispose every Update call on this adapter
        /// routes inserted rows through Adapter_RowUpdated. Neither argument is checked. A null
        /// adapter throws at the subscription below. A null getLastId is only noticed at the first
        /// qualifying insert, when invoking it fails.
        /// </summary>
        public SQLiteDataAdapterIdentity(SQLiteDataAdapter adapter, Func<T> getLastId) {
            m_Adapter = adapter;
            m_GetLastId = getLastId;
            // Each instance attaches its own handler. Two helpers built over the same adapter
            // would attach two handlers, and both would read the last ID and write the key for the
            // same row.
            m_Adapter.RowUpdated += Adapter_RowUpdated;
        }

        /// <summary>
        /// DbDataAdapter.Update raises RowUpdated after a row's command has executed and before it
        /// accepts the row's changes. Writing the new key here means that when AcceptChanges
        /// follows, the database ID becomes both the current and the original value of the row.
        /// Later UPDATE and DELETE commands that bind the original key therefore address the right
        /// database row.
        /// </summary>
        private void Adapter_RowUpdated(object sender, RowUpdatedEventArgs e) {
            // Three filters apply. Only inserts are handled, because updates and deletes keep the
            // key the row already has. Only rows whose command succeeded pass, since a Status
            // other than Continue means there is no new ID to read for this row. Only tables with
            // exactly one primary-key column pass, because a single last-insert value can fill
            // just one column. A table with no primary key, or with a composite key, is left
            // untouched.
            if (e.StatementType == StatementType.Insert && e.Status == UpdateStatus.Continue && e.Row.Table.PrimaryKey.Length == 1) {
                // The key column is found through the table's PrimaryKey, not by name, so the
                // helper works for whichever single-key table the wrapped adapter writes.
                DataColumn key = e.Row.Table.PrimaryKey[0];
                // The previous ReadOnly setting is saved so it can be put back exactly as it was
                // after the write.
                bool readOnly = key.ReadOnly;
                // DataRow refuses to write a read-only column of a row that is already in a table,
                // so the flag is lifted just for the one assignment that follows.
                key.ReadOnly = false;
                // Example: a new row added locally with the temporary key -1 is inserted, and the
                // database assigns 42. getLastId returns 42, and the row's key becomes 42 in place
                // of -1. This happens inside the same Update call, before the adapter moves on to
                // the next row in its batch.
                e.Row[key] = m_GetLastId();
                // The flag is restored to its saved value instead of being set to true, so a key
                // column that was writable before stays writable.
                key.ReadOnly = readOnly;
            }
        }

        /// <summary>
        /// Only detaches the handler. The adapter is not disposed because this class does not own
        /// it. After Dispose, inserts through the adapter keep whatever key the row held locally,
        /// since nothing copies the database ID back any more.
        /// </summary>
        public void Dispose() {
            if (m_Adapter != null) {
                m_Adapter.RowUpdated -= Adapter_RowUpdated;
                m_Adapter = null;
            }
        }
    }

    public partial class MailStatisticsTableAdapter {
        /// <summary>
        /// Builds the MailStatistics data adapter with its table mapping and its delete, insert and
        /// update commands. Each command takes this.Connection as it stands when this method runs,
        /// so the connection is captured at build time rather than looked up per call. The three
        /// commands all bind by row column through SourceColumn, which is how DbDataAdapter.Update
        /// fills each parameter from the row being saved.
        /// </summary>
        private void InitAdapter() {
            this._adapter = new global::System.Data.SQLite.SQLiteDataAdapter();
            global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
            // DbDataAdapter names the first result set "Table" by default. This mapping redirects
            // that result set into the MailStatistics DataTable, and the column entries below
            // match query columns to same-named DataTable columns. A query column without an entry
            // falls to the adapter's MissingMappingAction, which by default passes it through
            // under its own name.
            tableMapping.SourceTable = "Table";
            tableMapping.DataSetTable = "MailStatistics";
            // ID is mapped for reading and for the Original_ID parameters only. It never appears
            // in the INSERT column list, so the database chooses the key for each new statistics
            // row.
            tableMapping.ColumnMappings.Add("ID", "ID");
            // Sender is written only by the INSERT. The UPDATE below leaves it out, so changing
            // Sender on an existing row never reaches the database through this adapter.
            tableMapping.ColumnMappings.Add("Sender", "Sender");
            // From here the counters follow one fixed scheme. There are eleven groups: Today,
            // Yesterday, ThisWeek, LastWeek, ThisMonth, LastMonth, ThisQuarter, LastQuarter,
            // ThisYear, LastYear and Total. Each group has eight columns, formed from Clean or
            // Suspect, Sent or Received, and Internal or External, in that nesting order. That
            // makes 88 counters, which together with ID and Sender gives the 90 mappings here. The
            // INSERT and UPDATE parameter lists below follow the same order.
            tableMapping.ColumnMappings.Add("TodayCleanImagesSentInternal", "TodayCleanImagesSentInternal");
            tableMapping.ColumnMappings.Add("TodayCleanImagesSentExternal", "TodayCleanImagesSentExternal");
            tableMapping.ColumnMappings.Add("TodayCleanImagesReceivedInternal", "TodayCleanImagesReceivedInternal");
            tableMapping.ColumnMappings.Add("TodayCleanImagesReceivedExternal", "TodayCleanImagesReceivedExternal");
            tableMapping.ColumnMappings.Add("TodaySuspectImagesSentInternal", "TodaySuspectImagesSentInternal");
            tableMapping.ColumnMappings.Add("TodaySuspectImagesSentExternal", "TodaySuspectImagesSentExternal");
            tableMapping.ColumnMappings.Add("TodaySuspectImagesReceivedInternal", "TodaySuspectImagesReceivedInternal");
            tableMapping.ColumnMappings.Add("TodaySuspectImagesReceivedExternal", "TodaySuspectImagesReceivedExternal");
            // The Yesterday group repeats the Today layout column for column. Keeping the
            // eight-column order identical in every group is what lets the INSERT column list, its
            // VALUES list and both parameter lists be read side by side.
            tableMapping.ColumnMappings.Add("YesterdayCleanImagesSentInternal", "YesterdayCleanImagesSentInternal");
            tableMapping.ColumnMappings.Add("YesterdayCleanImagesSentExternal", "YesterdayCleanImagesSentExternal");
            tableMapping.ColumnMappings.Add("YesterdayCleanImagesReceivedInternal", "YesterdayCleanImagesReceivedInternal");
            tableMapping.ColumnMappings.Add("YesterdayCleanImagesReceivedExternal", "YesterdayCleanImagesReceivedExternal");
            tableMapping.ColumnMappings.Add("YesterdaySuspectImagesSentInternal", "YesterdaySuspectImagesSentInternal");
            tableMapping.ColumnMappings.Add("YesterdaySuspectImagesSentExternal", "YesterdaySuspectImagesSentExternal");
            tableMapping.ColumnMappings.Add("YesterdaySuspectImagesReceivedInternal", "YesterdaySuspectImagesReceivedInternal");
            tableMapping.ColumnMappings.Add("YesterdaySuspectImagesReceivedExternal", "YesterdaySuspectImagesReceivedExternal");
            tableMapping.ColumnMappings.Add("ThisWeekCleanImagesSentInternal", "ThisWeekCleanImagesSentInternal");
            tableMapping.ColumnMappings.Add("ThisWeekCleanImagesSentExternal", "ThisWeekCleanImagesSentExternal");
            tableMapping.ColumnMappings.Add("ThisWeekCleanImagesReceivedInternal", "ThisWeekCleanImagesReceivedInternal");
            tableMapping.ColumnMappings.Add("ThisWeekCleanImagesReceivedExternal", "ThisWeekCleanImagesReceivedExternal");
            tableMapping.ColumnMappings.Add("ThisWeekSuspectImagesSentInternal", "ThisWeekSuspectImagesSentInternal");
            tableMapping.ColumnMappings.Add("ThisWeekSuspectImagesSentExternal", "ThisWeekSuspectImagesSentExternal");
            tableMapping.ColumnMappings.Add("ThisWeekSuspectImagesReceivedInternal", "ThisWeekSuspectImagesReceivedInternal");
            tableMapping.ColumnMappings.Add("ThisWeekSuspectImagesReceivedExternal", "ThisWeekSuspectImagesReceivedExternal");
            tableMapping.ColumnMappings.Add("LastWeekCleanImagesSentInternal", "LastWeekCleanImagesSentInternal");
            tableMapping.ColumnMappings.Add("LastWeekCleanImagesSentExternal", "LastWeekCleanImagesSentExternal");
            tableMapping.ColumnMappings.Add("LastWeekCleanImagesReceivedInternal", "LastWeekCleanImagesReceivedInternal");
            tableMapping.ColumnMappings.Add("LastWeekCleanImagesReceivedExternal", "LastWeekCleanImagesReceivedExternal");
            tableMapping.ColumnMappings.Add("LastWeekSuspectImagesSentInternal", "LastWeekSuspectImagesSentInternal");
            tableMapping.ColumnMappings.Add("LastWeekSuspectImagesSentExternal", "LastWeekSuspectImagesSentExternal");
            tableMapping.ColumnMappings.Add("LastWeekSuspectImagesReceivedInternal", "LastWeekSuspectImagesReceivedInternal");
            tableMapping.ColumnMappings.Add("LastWeekSuspectImagesReceivedExternal", "LastWeekSuspectImagesReceivedExternal");
            tableMapping.ColumnMappings.Add("ThisMonthCleanImagesSentInternal", "ThisMonthCleanImagesSentInternal");
            tableMapping.ColumnMappings.Add("ThisMonthCleanImagesSentExternal", "ThisMonthCleanImagesSentExternal");
            tableMapping.ColumnMappings.Add("ThisMonthCleanImagesReceivedInternal", "ThisMonthCleanImagesReceivedInternal");
            tableMapping.ColumnMappings.Add("ThisMonthCleanImagesReceivedExternal", "ThisMonthCleanImagesReceivedExternal");
            tableMapping.ColumnMappings.Add("ThisMonthSuspectImagesSentInternal", "ThisMonthSuspectImagesSentInternal");
            tableMapping.ColumnMappings.Add("ThisMonthSuspectImagesSentExternal", "ThisMonthSuspectImagesSentExternal");
            tableMapping.ColumnMappings.Add("ThisMonthSuspectImagesReceivedInternal", "ThisMonthSuspectImagesReceivedInternal");
            tableMapping.ColumnMappings.Add("ThisMonthSuspectImagesReceivedExternal", "ThisMonthSuspectImagesReceivedExternal");
            tableMapping.ColumnMappings.Add("LastMonthCleanImagesSentInternal", "LastMonthCleanImagesSentInternal");
            tableMapping.ColumnMappings.Add("LastMonthCleanImagesSentExternal", "LastMonthCleanImagesSentExternal");
            tableMapping.ColumnMappings.Add("LastMonthCleanImagesReceivedInternal", "LastMonthCleanImagesReceivedInternal");
            tableMapping.ColumnMappings.Add("LastMonthCleanImagesReceivedExternal", "LastMonthCleanImagesReceivedExternal");
            tableMapping.ColumnMappings.Add("LastMonthSuspectImagesSentInternal", "LastMonthSuspectImagesSentInternal");
            tableMapping.ColumnMappings.Add("LastMonthSuspectImagesSentExternal", "LastMonthSuspectImagesSentExternal");
            tableMapping.ColumnMappings.Add("LastMonthSuspectImagesReceivedInternal", "LastMonthSuspectImagesReceivedInternal");
            tableMapping.ColumnMappings.Add("LastMonthSuspectImagesReceivedExternal", "LastMonthSuspectImagesReceivedExternal");
            tableMapping.ColumnMappings.Add("ThisQuarterCleanImagesSentInternal", "ThisQuarterCleanImagesSentInternal");
            tableMapping.ColumnMappings.Add("ThisQuarterCleanImagesSentExternal", "ThisQuarterCleanImagesSentExternal");
            tableMapping.ColumnMappings.Add("ThisQuarterCleanImagesReceivedInternal", "ThisQuarterCleanImagesReceivedInternal");
            tableMapping.ColumnMappings.Add("ThisQuarterCleanImagesReceivedExternal", "ThisQuarterCleanImagesReceivedExternal");
            tableMapping.ColumnMappings.Add("ThisQuarterSuspectImagesSentInternal", "ThisQuarterSuspectImagesSentInternal");
            tableMapping.ColumnMappings.Add("ThisQuarterSuspectImagesSentExternal", "ThisQuarterSuspectImagesSentExternal");
            tableMapping.ColumnMappings.Add("ThisQuarterSuspectImagesReceivedInternal", "ThisQuarterSuspectImagesReceivedInternal");
            tableMapping.ColumnMappings.Add("ThisQuarterSuspectImagesReceivedExternal", "ThisQuarterSuspectImagesReceivedExternal");
            tableMapping.ColumnMappings.Add("LastQuarterCleanImagesSentInternal", "LastQuarterCleanImagesSentInternal");
            tableMapping.ColumnMappings.Add("LastQuarterCleanImagesSentExternal", "LastQuarterCleanImagesSentExternal");
            tableMapping.ColumnMappings.Add("LastQuarterCleanImagesReceivedInternal", "LastQuarterCleanImagesReceivedInternal");
            tableMapping.ColumnMappings.Add("LastQuarterCleanImagesReceivedExternal", "LastQuarterCleanImagesReceivedExternal");
            tableMapping.ColumnMappings.Add("LastQuarterSuspectImagesSentInternal", "LastQuarterSuspectImagesSentInternal");
            tableMapping.ColumnMappings.Add("LastQuarterSuspectImagesSentExternal", "LastQuarterSuspectImagesSentExternal");
            tableMapping.ColumnMappings.Add("LastQuarterSuspectImagesReceivedInternal", "LastQuarterSuspectImagesReceivedInternal");
            tableMapping.ColumnMappings.Add("LastQuarterSuspectImagesReceivedExternal", "LastQuarterSuspectImagesReceivedExternal");
            tableMapping.ColumnMappings.Add("ThisYearCleanImagesSentInternal", "ThisYearCleanImagesSentInternal");
            tableMapping.ColumnMappings.Add("ThisYearCleanImagesSentExternal", "ThisYearCleanImagesSentExternal");
            tableMapping.ColumnMappings.Add("ThisYearCleanImagesReceivedInternal", "ThisYearCleanImagesReceivedInternal");
            tableMapping.ColumnMappings.Add("ThisYearCleanImagesReceivedExternal", "ThisYearCleanImagesReceivedExternal");
            tableMapping.ColumnMappings.Add("ThisYearSuspectImagesSentInternal", "ThisYearSuspectImagesSentInternal");
            tableMapping.ColumnMappings.Add("ThisYearSuspectImagesSentExternal", "ThisYearSuspectImagesSentExternal");
            tableMapping.ColumnMappings.Add("ThisYearSuspectImagesReceivedInternal", "ThisYearSuspectImagesReceivedInternal");
            tableMapping.ColumnMappings.Add("ThisYearSuspectImagesReceivedExternal", "ThisYearSuspectImagesReceivedExternal");
            tableMapping.ColumnMappings.Add("LastYearCleanImagesSentInternal", "LastYearCleanImagesSentInternal");
            tableMapping.ColumnMappings.Add("LastYearCleanImagesSentExternal", "LastYearCleanImagesSentExternal");
            tableMapping.ColumnMappings.Add("LastYearCleanImagesReceivedInternal", "LastYearCleanImagesReceivedInternal");
            tableMapping.ColumnMappings.Add("LastYearCleanImagesReceivedExternal", "LastYearCleanImagesReceivedExternal");
            tableMapping.ColumnMappings.Add("LastYearSuspectImagesSentInternal", "LastYearSuspectImagesSentInternal");
            tableMapping.ColumnMappings.Add("LastYearSuspectImagesSentExternal", "LastYearSuspectImagesSentExternal");
            tableMapping.ColumnMappings.Add("LastYearSuspectImagesReceivedInternal", "LastYearSuspectImagesReceivedInternal");
            tableMapping.ColumnMappings.Add("LastYearSuspectImagesReceivedExternal", "LastYearSuspectImagesReceivedExternal");
            // The Total group is mapped exactly like the dated groups. Its parameters below are
            // different, though: they are declared Int64 while every dated counter is Int32.
            tableMapping.ColumnMappings.Add("TotalCleanImagesSentInternal", "TotalCleanImagesSentInternal");
            tableMapping.ColumnMappings.Add("TotalCleanImagesSentExternal", "TotalCleanImagesSentExternal");
            tableMapping.ColumnMappings.Add("TotalCleanImagesReceivedInternal", "TotalCleanImagesReceivedInternal");
            tableMapping.ColumnMappings.Add("TotalCleanImagesReceivedExternal", "TotalCleanImagesReceivedExternal");
            tableMapping.ColumnMappings.Add("TotalSuspectImagesSentInternal", "TotalSuspectImagesSentInternal");
            tableMapping.ColumnMappings.Add("TotalSuspectImagesSentExternal", "TotalSuspectImagesSentExternal");
            tableMapping.ColumnMappings.Add("TotalSuspectImagesReceivedInternal", "TotalSuspectImagesReceivedInternal");
            tableMapping.ColumnMappings.Add("TotalSuspectImagesReceivedExternal", "TotalSuspectImagesReceivedExternal");
            // The mapping is registered only once it is complete. Fill and Update find it by the
            // source table name "Table".
            this._adapter.TableMappings.Add(tableMapping);
            // The DELETE removes a row by key alone and compares no counter values, so the row is
            // deleted even if its counts changed in the database after it was loaded. If no row
            // has that ID, zero rows are affected, and DbDataAdapter.Update reports that as a
            // DBConcurrencyException unless ContinueUpdateOnError is set.
            this._adapter.DeleteCommand = new global::System.Data.SQLite.SQLiteCommand();
            this._adapter.DeleteCommand.Connection = this.Connection;
            this._adapter.DeleteCommand.CommandText = "DELETE FROM MailStatistics WHERE (ID = @Original_ID)";
            this._adapter.DeleteCommand.CommandType = global::System.Data.CommandType.Text;
            // @Original_ID reads the row's Original version. A deleted row has only original
            // values left, so its Current version could not be read at all. Int64 with size 8
            // matches SQLite's 64-bit integer keys.
            this._adapter.DeleteCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@Original_ID", global::System.Data.DbType.Int64, 8, global::System.Data.ParameterDirection.Input, 0, 0, "ID", global::System.Data.DataRowVersion.Original, false, null));
            // The INSERT writes Sender and all 88 counters from the row's values. It leaves out ID
            // so the database assigns it.
            this._adapter.InsertCommand = new global::System.Data.SQLite.SQLiteCommand();
            this._adapter.InsertCommand.Connection = this.Connection;
            // Column list and VALUES list have the same 89 entries in the same order, and each
            // value placeholder carries the column's name with an @ prefix. Adding or removing a
            // counter means changing the mapping, both lists here, and the matching parameter
            // below together.
            this._adapter.InsertCommand.CommandText = "INSERT INTO MailStatistics (Sender, TodayCleanImagesSentInternal, TodayCleanImagesSentExternal, TodayCleanImagesReceivedInternal, TodayCleanImagesReceivedExternal, TodaySuspectImagesSentInternal, TodaySuspectImagesSentExternal, TodaySuspectImagesReceivedInternal, TodaySuspectImagesReceivedExternal, YesterdayCleanImagesSentInternal, YesterdayCleanImagesSentExternal, YesterdayCleanImagesReceivedInternal, YesterdayCleanImagesReceivedExternal, YesterdaySuspectImagesSentInternal, YesterdaySuspectImagesSentExternal, YesterdaySuspectImagesReceivedInternal, YesterdaySuspectImagesReceivedExternal, ThisWeekCleanImagesSentInternal, ThisWeekCleanImagesSentExternal, ThisWeekCleanImagesReceivedInternal, ThisWeekCleanImagesReceivedExternal, ThisWeekSuspectImagesSentInternal, ThisWeekSuspectImagesSentExternal, ThisWeekSuspectImagesReceivedInternal, ThisWeekSuspectImagesReceivedExternal, LastWeekCleanImagesSentInternal, LastWeekCleanImagesSentExternal, LastWeekCleanImagesReceivedInternal, LastWeekCleanImagesReceivedExternal, LastWeekSuspectImagesSentInternal, LastWeekSuspectImagesSentExternal, LastWeekSuspectImagesReceivedInternal, LastWeekSuspectImagesReceivedExternal, ThisMonthCleanImagesSentInternal, ThisMonthCleanImagesSentExternal, ThisMonthCleanImagesReceivedInternal, ThisMonthCleanImagesReceivedExternal, ThisMonthSuspectImagesSentInternal, ThisMonthSuspectImagesSentExternal, ThisMonthSuspectImagesReceivedInternal, ThisMonthSuspectImagesReceivedExternal, LastMonthCleanImagesSentInternal, LastMonthCleanImagesSentExternal, LastMonthCleanImagesReceivedInternal, LastMonthCleanImagesReceivedExternal, LastMonthSuspectImagesSentInternal, LastMonthSuspectImagesSentExternal, LastMonthSuspectImagesReceivedInternal, LastMonthSuspectImagesReceivedExternal, ThisQuarterCleanImagesSentInternal, ThisQuarterCleanImagesSentExternal, ThisQuarterCleanImagesReceivedInternal, ThisQuarterCleanImagesReceivedExternal, ThisQuarterSuspectImagesSentInternal, ThisQuarterSuspectImagesSentExternal, ThisQuarterSuspectImagesReceivedInternal, ThisQuarterSuspectImagesReceivedExternal, LastQuarterCleanImagesSentInternal, LastQuarterCleanImagesSentExternal, LastQuarterCleanImagesReceivedInternal, LastQuarterCleanImagesReceivedExternal, LastQuarterSuspectImagesSentInternal, LastQuarterSuspectImagesSentExternal, LastQuarterSuspectImagesReceivedInternal, LastQuarterSuspectImagesReceivedExternal, ThisYearCleanImagesSentInternal, ThisYearCleanImagesSentExternal, ThisYearCleanImagesReceivedInternal, ThisYearCleanImagesReceivedExternal, ThisYearSuspectImagesSentInternal, ThisYearSuspectImagesSentExternal, ThisYearSuspectImagesReceivedInternal, ThisYearSuspectImagesReceivedExternal, LastYearCleanImagesSentInternal, LastYearCleanImagesSentExternal, LastYearCleanImagesReceivedInternal, LastYearCleanImagesReceivedExternal, LastYearSuspectImagesSentInternal, LastYearSuspectImagesSentExternal, LastYearSuspectImagesReceivedInternal, LastYearSuspectImagesReceivedExternal, TotalCleanImagesSentInternal, TotalCleanImagesSentExternal, TotalCleanImagesReceivedInternal, TotalCleanImagesReceivedExternal, TotalSuspectImagesSentInternal, TotalSuspectImagesSentExternal, TotalSuspectImagesReceivedInternal, TotalSuspectImagesReceivedExternal) VALUES (@Sender, @TodayCleanImagesSentInternal, @TodayCleanImagesSentExternal, @TodayCleanImagesReceivedInternal, @TodayCleanImagesReceivedExternal, @TodaySuspectImagesSentInternal, @TodaySuspectImagesSentExternal, @TodaySuspectImagesReceivedInternal, @TodaySuspectImagesReceivedExternal, @YesterdayCleanImagesSentInternal, @YesterdayCleanImagesSentExternal, @YesterdayCleanImagesReceivedInternal, @YesterdayCleanImagesReceivedExternal, @YesterdaySuspectImagesSentInternal, @YesterdaySuspectImagesSentExternal, @YesterdaySuspectImagesReceivedInternal, @YesterdaySuspectImagesReceivedExternal, @ThisWeekCleanImagesSentInternal, @ThisWeekCleanImagesSentExternal, @ThisWeekCleanImagesReceivedInternal, @ThisWeekCleanImagesReceivedExternal, @ThisWeekSuspectImagesSentInternal, @ThisWeekSuspectImagesSentExternal, @ThisWeekSuspectImagesReceivedInternal, @ThisWeekSuspectImagesReceivedExternal, @LastWeekCleanImagesSentInternal, @LastWeekCleanImagesSentExternal, @LastWeekCleanImagesReceivedInternal, @LastWeekCleanImagesReceivedExternal, @LastWeekSuspectImagesSentInternal, @LastWeekSuspectImagesSentExternal, @LastWeekSuspectImagesReceivedInternal, @LastWeekSuspectImagesReceivedExternal, @ThisMonthCleanImagesSentInternal, @ThisMonthCleanImagesSentExternal, @ThisMonthCleanImagesReceivedInternal, @ThisMonthCleanImagesReceivedExternal, @ThisMonthSuspectImagesSentInternal, @ThisMonthSuspectImagesSentExternal, @ThisMonthSuspectImagesReceivedInternal, @ThisMonthSuspectImagesReceivedExternal, @LastMonthCleanImagesSentInternal, @LastMonthCleanImagesSentExternal, @LastMonthCleanImagesReceivedInternal, @LastMonthCleanImagesReceivedExternal, @LastMonthSuspectImagesSentInternal, @LastMonthSuspectImagesSentExternal, @LastMonthSuspectImagesReceivedInternal, @LastMonthSuspectImagesReceivedExternal, @ThisQuarterCleanImagesSentInternal, @ThisQuarterCleanImagesSentExternal, @ThisQuarterCleanImagesReceivedInternal, @ThisQuarterCleanImagesReceivedExternal, @ThisQuarterSuspectImagesSentInternal, @ThisQuarterSuspectImagesSentExternal, @ThisQuarterSuspectImagesReceivedInternal, @ThisQuarterSuspectImagesReceivedExternal, @LastQuarterCleanImagesSentInternal, @LastQuarterCleanImagesSentExternal, @LastQuarterCleanImagesReceivedInternal, @LastQuarterCleanImagesReceivedExternal, @LastQuarterSuspectImagesSentInternal, @LastQuarterSuspectImagesSentExternal, @LastQuarterSuspectImagesReceivedInternal, @LastQuarterSuspectImagesReceivedExternal, @ThisYearCleanImagesSentInternal, @ThisYearCleanImagesSentExternal, @ThisYearCleanImagesReceivedInternal, @ThisYearCleanImagesReceivedExternal, @ThisYearSuspectImagesSentInternal, @ThisYearSuspectImagesSentExternal, @ThisYearSuspectImagesReceivedInternal, @ThisYearSuspectImagesReceivedExternal, @LastYearCleanImagesSentInternal, @LastYearCleanImagesSentExternal, @LastYearCleanImagesReceivedInternal, @LastYearCleanImagesReceivedExternal, @LastYearSuspectImagesSentInternal, @LastYearSuspectImagesSentExternal, @LastYearSuspectImagesReceivedInternal, @LastYearSuspectImagesReceivedExternal, @TotalCleanImagesSentInternal, @TotalCleanImagesSentExternal, @TotalCleanImagesReceivedInternal, @TotalCleanImagesReceivedExternal, @TotalSuspectImagesSentInternal, @TotalSuspectImagesSentExternal, @TotalSuspectImagesReceivedInternal, @TotalSuspectImagesReceivedExternal)";
            this._adapter.InsertCommand.CommandType = global::System.Data.CommandType.Text;
            // Every INSERT parameter reads DataRowVersion.Current, the only version an Added row
            // has. Sender is the only text parameter and is declared as a String with size 100.
            // All the others are integer counters.
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@Sender", global::System.Data.DbType.String, 100, global::System.Data.ParameterDirection.Input, 0, 0, "Sender", global::System.Data.DataRowVersion.Current, false, null));
            // Counters in the dated groups are bound as Int32 with size 4. Each value must
            // therefore fit a 32-bit signed integer, at most 2147483647.
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TodayCleanImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "TodayCleanImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TodayCleanImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "TodayCleanImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TodayCleanImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "TodayCleanImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TodayCleanImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "TodayCleanImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TodaySuspectImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "TodaySuspectImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TodaySuspectImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "TodaySuspectImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TodaySuspectImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "TodaySuspectImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TodaySuspectImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "TodaySuspectImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@YesterdayCleanImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "YesterdayCleanImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@YesterdayCleanImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "YesterdayCleanImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@YesterdayCleanImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "YesterdayCleanImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@YesterdayCleanImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "YesterdayCleanImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@YesterdaySuspectImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "YesterdaySuspectImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@YesterdaySuspectImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "YesterdaySuspectImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@YesterdaySuspectImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "YesterdaySuspectImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@YesterdaySuspectImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "YesterdaySuspectImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisWeekCleanImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisWeekCleanImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisWeekCleanImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisWeekCleanImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisWeekCleanImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisWeekCleanImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisWeekCleanImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisWeekCleanImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisWeekSuspectImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisWeekSuspectImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisWeekSuspectImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisWeekSuspectImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisWeekSuspectImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisWeekSuspectImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisWeekSuspectImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisWeekSuspectImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastWeekCleanImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastWeekCleanImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastWeekCleanImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastWeekCleanImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastWeekCleanImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastWeekCleanImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastWeekCleanImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastWeekCleanImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastWeekSuspectImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastWeekSuspectImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastWeekSuspectImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastWeekSuspectImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastWeekSuspectImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastWeekSuspectImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastWeekSuspectImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastWeekSuspectImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisMonthCleanImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisMonthCleanImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisMonthCleanImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisMonthCleanImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisMonthCleanImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisMonthCleanImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisMonthCleanImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisMonthCleanImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisMonthSuspectImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisMonthSuspectImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisMonthSuspectImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisMonthSuspectImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisMonthSuspectImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisMonthSuspectImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisMonthSuspectImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisMonthSuspectImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastMonthCleanImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastMonthCleanImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastMonthCleanImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastMonthCleanImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastMonthCleanImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastMonthCleanImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastMonthCleanImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastMonthCleanImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastMonthSuspectImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastMonthSuspectImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastMonthSuspectImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastMonthSuspectImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastMonthSuspectImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastMonthSuspectImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastMonthSuspectImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastMonthSuspectImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisQuarterCleanImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisQuarterCleanImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisQuarterCleanImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisQuarterCleanImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisQuarterCleanImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisQuarterCleanImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisQuarterCleanImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisQuarterCleanImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisQuarterSuspectImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisQuarterSuspectImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisQuarterSuspectImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisQuarterSuspectImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisQuarterSuspectImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisQuarterSuspectImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisQuarterSuspectImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisQuarterSuspectImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastQuarterCleanImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastQuarterCleanImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastQuarterCleanImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastQuarterCleanImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastQuarterCleanImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastQuarterCleanImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastQuarterCleanImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastQuarterCleanImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastQuarterSuspectImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastQuarterSuspectImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastQuarterSuspectImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastQuarterSuspectImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastQuarterSuspectImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastQuarterSuspectImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastQuarterSuspectImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastQuarterSuspectImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisYearCleanImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisYearCleanImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisYearCleanImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisYearCleanImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisYearCleanImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisYearCleanImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisYearCleanImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisYearCleanImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisYearSuspectImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisYearSuspectImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisYearSuspectImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisYearSuspectImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisYearSuspectImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisYearSuspectImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisYearSuspectImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisYearSuspectImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastYearCleanImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastYearCleanImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastYearCleanImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastYearCleanImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastYearCleanImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastYearCleanImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastYearCleanImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastYearCleanImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastYearSuspectImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastYearSuspectImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastYearSuspectImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastYearSuspectImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastYearSuspectImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastYearSuspectImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastYearSuspectImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastYearSuspectImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            // The eight Total counters are bound as Int64 with size 8, so totals can grow past the
            // Int32 range of the per-period counters above.
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TotalCleanImagesSentInternal", global::System.Data.DbType.Int64, 8, global::System.Data.ParameterDirection.Input, 0, 0, "TotalCleanImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TotalCleanImagesSentExternal", global::System.Data.DbType.Int64, 8, global::System.Data.ParameterDirection.Input, 0, 0, "TotalCleanImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TotalCleanImagesReceivedInternal", global::System.Data.DbType.Int64, 8, global::System.Data.ParameterDirection.Input, 0, 0, "TotalCleanImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TotalCleanImagesReceivedExternal", global::System.Data.DbType.Int64, 8, global::System.Data.ParameterDirection.Input, 0, 0, "TotalCleanImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TotalSuspectImagesSentInternal", global::System.Data.DbType.Int64, 8, global::System.Data.ParameterDirection.Input, 0, 0, "TotalSuspectImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TotalSuspectImagesSentExternal", global::System.Data.DbType.Int64, 8, global::System.Data.ParameterDirection.Input, 0, 0, "TotalSuspectImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TotalSuspectImagesReceivedInternal", global::System.Data.DbType.Int64, 8, global::System.Data.ParameterDirection.Input, 0, 0, "TotalSuspectImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.InsertCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TotalSuspectImagesReceivedExternal", global::System.Data.DbType.Int64, 8, global::System.Data.ParameterDirection.Input, 0, 0, "TotalSuspectImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            // The UPDATE adds rather than assigns: each column becomes its stored value plus the
            // row's current value, so the row must carry increments, not totals. Example: the
            // database holds TodayCleanImagesSentInternal = 5 and the row's current value is 2.
            // After Update the database holds 7 while the DataRow still shows 2. Because the
            // adapter then accepts changes, 2 also becomes the row's original value, and the next
            // Update on that row, if it is modified again, adds whatever the current value is
            // then.
            this._adapter.UpdateCommand = new global::System.Data.SQLite.SQLiteCommand();
            this._adapter.UpdateCommand.Connection = this.Connection;
            // The sums are computed in SQL on whatever the database holds when the statement runs.
            // Two updates for the same ID from different DataSets therefore both count, instead of
            // one overwriting the other. In SQL, adding NULL gives NULL, so a counter left as
            // DBNull in the row would set that stored column to NULL. The WHERE clause matches on
            // ID alone, so as with DELETE, zero affected rows surfaces as a
            // DBConcurrencyException.
            this._adapter.UpdateCommand.CommandText = "UPDATE MailStatistics SET TodayCleanImagesSentInternal = TodayCleanImagesSentInternal + @TodayCleanImagesSentInternal, TodayCleanImagesSentExternal = TodayCleanImagesSentExternal + @TodayCleanImagesSentExternal, TodayCleanImagesReceivedInternal = TodayCleanImagesReceivedInternal + @TodayCleanImagesReceivedInternal, TodayCleanImagesReceivedExternal = TodayCleanImagesReceivedExternal + @TodayCleanImagesReceivedExternal, TodaySuspectImagesSentInternal = TodaySuspectImagesSentInternal + @TodaySuspectImagesSentInternal, TodaySuspectImagesSentExternal = TodaySuspectImagesSentExternal + @TodaySuspectImagesSentExternal, TodaySuspectImagesReceivedInternal = TodaySuspectImagesReceivedInternal + @TodaySuspectImagesReceivedInternal, TodaySuspectImagesReceivedExternal = TodaySuspectImagesReceivedExternal + @TodaySuspectImagesReceivedExternal, YesterdayCleanImagesSentInternal = YesterdayCleanImagesSentInternal + @YesterdayCleanImagesSentInternal, YesterdayCleanImagesSentExternal = YesterdayCleanImagesSentExternal + @YesterdayCleanImagesSentExternal, YesterdayCleanImagesReceivedInternal = YesterdayCleanImagesReceivedInternal + @YesterdayCleanImagesReceivedInternal, YesterdayCleanImagesReceivedExternal = YesterdayCleanImagesReceivedExternal + @YesterdayCleanImagesReceivedExternal, YesterdaySuspectImagesSentInternal = YesterdaySuspectImagesSentInternal + @YesterdaySuspectImagesSentInternal, YesterdaySuspectImagesSentExternal = YesterdaySuspectImagesSentExternal + @YesterdaySuspectImagesSentExternal, YesterdaySuspectImagesReceivedInternal = YesterdaySuspectImagesReceivedInternal + @YesterdaySuspectImagesReceivedInternal, YesterdaySuspectImagesReceivedExternal = YesterdaySuspectImagesReceivedExternal + @YesterdaySuspectImagesReceivedExternal, ThisWeekCleanImagesSentInternal = ThisWeekCleanImagesSentInternal + @ThisWeekCleanImagesSentInternal, ThisWeekCleanImagesSentExternal = ThisWeekCleanImagesSentExternal + @ThisWeekCleanImagesSentExternal, ThisWeekCleanImagesReceivedInternal = ThisWeekCleanImagesReceivedInternal + @ThisWeekCleanImagesReceivedInternal, ThisWeekCleanImagesReceivedExternal = ThisWeekCleanImagesReceivedExternal + @ThisWeekCleanImagesReceivedExternal, ThisWeekSuspectImagesSentInternal = ThisWeekSuspectImagesSentInternal + @ThisWeekSuspectImagesSentInternal, ThisWeekSuspectImagesSentExternal = ThisWeekSuspectImagesSentExternal + @ThisWeekSuspectImagesSentExternal, ThisWeekSuspectImagesReceivedInternal = ThisWeekSuspectImagesReceivedInternal + @ThisWeekSuspectImagesReceivedInternal, ThisWeekSuspectImagesReceivedExternal = ThisWeekSuspectImagesReceivedExternal + @ThisWeekSuspectImagesReceivedExternal, LastWeekCleanImagesSentInternal = LastWeekCleanImagesSentInternal + @LastWeekCleanImagesSentInternal, LastWeekCleanImagesSentExternal = LastWeekCleanImagesSentExternal + @LastWeekCleanImagesSentExternal, LastWeekCleanImagesReceivedInternal = LastWeekCleanImagesReceivedInternal + @LastWeekCleanImagesReceivedInternal, LastWeekCleanImagesReceivedExternal = LastWeekCleanImagesReceivedExternal + @LastWeekCleanImagesReceivedExternal, LastWeekSuspectImagesSentInternal = LastWeekSuspectImagesSentInternal + @LastWeekSuspectImagesSentInternal, LastWeekSuspectImagesSentExternal = LastWeekSuspectImagesSentExternal + @LastWeekSuspectImagesSentExternal, LastWeekSuspectImagesReceivedInternal = LastWeekSuspectImagesReceivedInternal + @LastWeekSuspectImagesReceivedInternal, LastWeekSuspectImagesReceivedExternal = LastWeekSuspectImagesReceivedExternal + @LastWeekSuspectImagesReceivedExternal, ThisMonthCleanImagesSentInternal = ThisMonthCleanImagesSentInternal + @ThisMonthCleanImagesSentInternal, ThisMonthCleanImagesSentExternal = ThisMonthCleanImagesSentExternal + @ThisMonthCleanImagesSentExternal, ThisMonthCleanImagesReceivedInternal = ThisMonthCleanImagesReceivedInternal + @ThisMonthCleanImagesReceivedInternal, ThisMonthCleanImagesReceivedExternal = ThisMonthCleanImagesReceivedExternal + @ThisMonthCleanImagesReceivedExternal, ThisMonthSuspectImagesSentInternal = ThisMonthSuspectImagesSentInternal + @ThisMonthSuspectImagesSentInternal, ThisMonthSuspectImagesSentExternal = ThisMonthSuspectImagesSentExternal + @ThisMonthSuspectImagesSentExternal, ThisMonthSuspectImagesReceivedInternal = ThisMonthSuspectImagesReceivedInternal + @ThisMonthSuspectImagesReceivedInternal, ThisMonthSuspectImagesReceivedExternal = ThisMonthSuspectImagesReceivedExternal + @ThisMonthSuspectImagesReceivedExternal, LastMonthCleanImagesSentInternal = LastMonthCleanImagesSentInternal + @LastMonthCleanImagesSentInternal, LastMonthCleanImagesSentExternal = LastMonthCleanImagesSentExternal + @LastMonthCleanImagesSentExternal, LastMonthCleanImagesReceivedInternal = LastMonthCleanImagesReceivedInternal + @LastMonthCleanImagesReceivedInternal, LastMonthCleanImagesReceivedExternal = LastMonthCleanImagesReceivedExternal + @LastMonthCleanImagesReceivedExternal, LastMonthSuspectImagesSentInternal = LastMonthSuspectImagesSentInternal + @LastMonthSuspectImagesSentInternal, LastMonthSuspectImagesSentExternal = LastMonthSuspectImagesSentExternal + @LastMonthSuspectImagesSentExternal, LastMonthSuspectImagesReceivedInternal = LastMonthSuspectImagesReceivedInternal + @LastMonthSuspectImagesReceivedInternal, LastMonthSuspectImagesReceivedExternal = LastMonthSuspectImagesReceivedExternal + @LastMonthSuspectImagesReceivedExternal, ThisQuarterCleanImagesSentInternal = ThisQuarterCleanImagesSentInternal + @ThisQuarterCleanImagesSentInternal, ThisQuarterCleanImagesSentExternal = ThisQuarterCleanImagesSentExternal + @ThisQuarterCleanImagesSentExternal, ThisQuarterCleanImagesReceivedInternal = ThisQuarterCleanImagesReceivedInternal + @ThisQuarterCleanImagesReceivedInternal, ThisQuarterCleanImagesReceivedExternal = ThisQuarterCleanImagesReceivedExternal + @ThisQuarterCleanImagesReceivedExternal, ThisQuarterSuspectImagesSentInternal = ThisQuarterSuspectImagesSentInternal + @ThisQuarterSuspectImagesSentInternal, ThisQuarterSuspectImagesSentExternal = ThisQuarterSuspectImagesSentExternal + @ThisQuarterSuspectImagesSentExternal, ThisQuarterSuspectImagesReceivedInternal = ThisQuarterSuspectImagesReceivedInternal + @ThisQuarterSuspectImagesReceivedInternal, ThisQuarterSuspectImagesReceivedExternal = ThisQuarterSuspectImagesReceivedExternal + @ThisQuarterSuspectImagesReceivedExternal, LastQuarterCleanImagesSentInternal = LastQuarterCleanImagesSentInternal + @LastQuarterCleanImagesSentInternal, LastQuarterCleanImagesSentExternal = LastQuarterCleanImagesSentExternal + @LastQuarterCleanImagesSentExternal, LastQuarterCleanImagesReceivedInternal = LastQuarterCleanImagesReceivedInternal + @LastQuarterCleanImagesReceivedInternal, LastQuarterCleanImagesReceivedExternal = LastQuarterCleanImagesReceivedExternal + @LastQuarterCleanImagesReceivedExternal, LastQuarterSuspectImagesSentInternal = LastQuarterSuspectImagesSentInternal + @LastQuarterSuspectImagesSentInternal, LastQuarterSuspectImagesSentExternal = LastQuarterSuspectImagesSentExternal + @LastQuarterSuspectImagesSentExternal, LastQuarterSuspectImagesReceivedInternal = LastQuarterSuspectImagesReceivedInternal + @LastQuarterSuspectImagesReceivedInternal, LastQuarterSuspectImagesReceivedExternal = LastQuarterSuspectImagesReceivedExternal + @LastQuarterSuspectImagesReceivedExternal, ThisYearCleanImagesSentInternal = ThisYearCleanImagesSentInternal + @ThisYearCleanImagesSentInternal, ThisYearCleanImagesSentExternal = ThisYearCleanImagesSentExternal + @ThisYearCleanImagesSentExternal, ThisYearCleanImagesReceivedInternal = ThisYearCleanImagesReceivedInternal + @ThisYearCleanImagesReceivedInternal, ThisYearCleanImagesReceivedExternal = ThisYearCleanImagesReceivedExternal + @ThisYearCleanImagesReceivedExternal, ThisYearSuspectImagesSentInternal = ThisYearSuspectImagesSentInternal + @ThisYearSuspectImagesSentInternal, ThisYearSuspectImagesSentExternal = ThisYearSuspectImagesSentExternal + @ThisYearSuspectImagesSentExternal, ThisYearSuspectImagesReceivedInternal = ThisYearSuspectImagesReceivedInternal + @ThisYearSuspectImagesReceivedInternal, ThisYearSuspectImagesReceivedExternal = ThisYearSuspectImagesReceivedExternal + @ThisYearSuspectImagesReceivedExternal, LastYearCleanImagesSentInternal = LastYearCleanImagesSentInternal + @LastYearCleanImagesSentInternal, LastYearCleanImagesSentExternal = LastYearCleanImagesSentExternal + @LastYearCleanImagesSentExternal, LastYearCleanImagesReceivedInternal = LastYearCleanImagesReceivedInternal + @LastYearCleanImagesReceivedInternal, LastYearCleanImagesReceivedExternal = LastYearCleanImagesReceivedExternal + @LastYearCleanImagesReceivedExternal, LastYearSuspectImagesSentInternal = LastYearSuspectImagesSentInternal + @LastYearSuspectImagesSentInternal, LastYearSuspectImagesSentExternal = LastYearSuspectImagesSentExternal + @LastYearSuspectImagesSentExternal, LastYearSuspectImagesReceivedInternal = LastYearSuspectImagesReceivedInternal + @LastYearSuspectImagesReceivedInternal, LastYearSuspectImagesReceivedExternal = LastYearSuspectImagesReceivedExternal + @LastYearSuspectImagesReceivedExternal, TotalCleanImagesSentInternal = TotalCleanImagesSentInternal + @TotalCleanImagesSentInternal, TotalCleanImagesSentExternal = TotalCleanImagesSentExternal + @TotalCleanImagesSentExternal, TotalCleanImagesReceivedInternal = TotalCleanImagesReceivedInternal + @TotalCleanImagesReceivedInternal, TotalCleanImagesReceivedExternal = TotalCleanImagesReceivedExternal + @TotalCleanImagesReceivedExternal, TotalSuspectImagesSentInternal = TotalSuspectImagesSentInternal + @TotalSuspectImagesSentInternal, TotalSuspectImagesSentExternal = TotalSuspectImagesSentExternal + @TotalSuspectImagesSentExternal, TotalSuspectImagesReceivedInternal = TotalSuspectImagesReceivedInternal + @TotalSuspectImagesReceivedInternal, TotalSuspectImagesReceivedExternal = TotalSuspectImagesReceivedExternal + @TotalSuspectImagesReceivedExternal WHERE (ID = @Original_ID)";
            this._adapter.UpdateCommand.CommandType = global::System.Data.CommandType.Text;
            // Original_ID reads the Original version, so even if the ID in memory was edited, the
            // statement addresses the row as it was loaded or inserted.
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@Original_ID", global::System.Data.DbType.Int64, 8, global::System.Data.ParameterDirection.Input, 0, 0, "ID", global::System.Data.DataRowVersion.Original, false, null));
            // The update parameters mirror the INSERT ones, except that Sender is absent and
            // Original_ID is present. That gives 89 parameters here as well, all counters reading
            // the Current version, which for a Modified row holds the increments to add.
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TodayCleanImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "TodayCleanImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TodayCleanImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "TodayCleanImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TodayCleanImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "TodayCleanImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TodayCleanImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "TodayCleanImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TodaySuspectImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "TodaySuspectImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TodaySuspectImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "TodaySuspectImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TodaySuspectImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "TodaySuspectImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TodaySuspectImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "TodaySuspectImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@YesterdayCleanImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "YesterdayCleanImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@YesterdayCleanImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "YesterdayCleanImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@YesterdayCleanImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "YesterdayCleanImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@YesterdayCleanImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "YesterdayCleanImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@YesterdaySuspectImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "YesterdaySuspectImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@YesterdaySuspectImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "YesterdaySuspectImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@YesterdaySuspectImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "YesterdaySuspectImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@YesterdaySuspectImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "YesterdaySuspectImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisWeekCleanImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisWeekCleanImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisWeekCleanImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisWeekCleanImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisWeekCleanImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisWeekCleanImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisWeekCleanImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisWeekCleanImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisWeekSuspectImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisWeekSuspectImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisWeekSuspectImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisWeekSuspectImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisWeekSuspectImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisWeekSuspectImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisWeekSuspectImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisWeekSuspectImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastWeekCleanImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastWeekCleanImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastWeekCleanImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastWeekCleanImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastWeekCleanImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastWeekCleanImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastWeekCleanImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastWeekCleanImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastWeekSuspectImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastWeekSuspectImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastWeekSuspectImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastWeekSuspectImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastWeekSuspectImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastWeekSuspectImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastWeekSuspectImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastWeekSuspectImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisMonthCleanImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisMonthCleanImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisMonthCleanImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisMonthCleanImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisMonthCleanImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisMonthCleanImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisMonthCleanImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisMonthCleanImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisMonthSuspectImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisMonthSuspectImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisMonthSuspectImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisMonthSuspectImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisMonthSuspectImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisMonthSuspectImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisMonthSuspectImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisMonthSuspectImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastMonthCleanImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastMonthCleanImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastMonthCleanImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastMonthCleanImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastMonthCleanImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastMonthCleanImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastMonthCleanImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastMonthCleanImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastMonthSuspectImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastMonthSuspectImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastMonthSuspectImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastMonthSuspectImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastMonthSuspectImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastMonthSuspectImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastMonthSuspectImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastMonthSuspectImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisQuarterCleanImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisQuarterCleanImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisQuarterCleanImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisQuarterCleanImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisQuarterCleanImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisQuarterCleanImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisQuarterCleanImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisQuarterCleanImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisQuarterSuspectImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisQuarterSuspectImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisQuarterSuspectImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisQuarterSuspectImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisQuarterSuspectImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisQuarterSuspectImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisQuarterSuspectImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisQuarterSuspectImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastQuarterCleanImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastQuarterCleanImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastQuarterCleanImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastQuarterCleanImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastQuarterCleanImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastQuarterCleanImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastQuarterCleanImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastQuarterCleanImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastQuarterSuspectImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastQuarterSuspectImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastQuarterSuspectImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastQuarterSuspectImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastQuarterSuspectImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastQuarterSuspectImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastQuarterSuspectImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastQuarterSuspectImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisYearCleanImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisYearCleanImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisYearCleanImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisYearCleanImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisYearCleanImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisYearCleanImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisYearCleanImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisYearCleanImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisYearSuspectImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisYearSuspectImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisYearSuspectImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisYearSuspectImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisYearSuspectImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisYearSuspectImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@ThisYearSuspectImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ThisYearSuspectImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastYearCleanImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastYearCleanImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastYearCleanImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastYearCleanImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastYearCleanImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastYearCleanImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastYearCleanImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastYearCleanImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastYearSuspectImagesSentInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastYearSuspectImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastYearSuspectImagesSentExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastYearSuspectImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastYearSuspectImagesReceivedInternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastYearSuspectImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@LastYearSuspectImagesReceivedExternal", global::System.Data.DbType.Int32, 4, global::System.Data.ParameterDirection.Input, 0, 0, "LastYearSuspectImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            // As in the INSERT, the Total increments are bound as Int64, so the stored total plus
            // the row's increment is carried as a 64-bit value.
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TotalCleanImagesSentInternal", global::System.Data.DbType.Int64, 8, global::System.Data.ParameterDirection.Input, 0, 0, "TotalCleanImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TotalCleanImagesSentExternal", global::System.Data.DbType.Int64, 8, global::System.Data.ParameterDirection.Input, 0, 0, "TotalCleanImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TotalCleanImagesReceivedInternal", global::System.Data.DbType.Int64, 8, global::System.Data.ParameterDirection.Input, 0, 0, "TotalCleanImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TotalCleanImagesReceivedExternal", global::System.Data.DbType.Int64, 8, global::System.Data.ParameterDirection.Input, 0, 0, "TotalCleanImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TotalSuspectImagesSentInternal", global::System.Data.DbType.Int64, 8, global::System.Data.ParameterDirection.Input, 0, 0, "TotalSuspectImagesSentInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TotalSuspectImagesSentExternal", global::System.Data.DbType.Int64, 8, global::System.Data.ParameterDirection.Input, 0, 0, "TotalSuspectImagesSentExternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TotalSuspectImagesReceivedInternal", global::System.Data.DbType.Int64, 8, global::System.Data.ParameterDirection.Input, 0, 0, "TotalSuspectImagesReceivedInternal", global::System.Data.DataRowVersion.Current, false, null));
            this._adapter.UpdateCommand.Parameters.Add(new global::System.Data.SQLite.SQLiteParameter("@TotalSuspectImagesReceivedExternal", global::System.Data.DbType.Int64, 8, global::System.Data.ParameterDirection.Input, 0, 0, "TotalSuspectImagesReceivedExternal", global::System.Data.DataRowVersion.Current, false, null));
        }
    }

    /// <summary>
    /// Fills the IllicitLevel lookup table (ID and name of each value of the IllicitLevel enum).
    /// </summary>
    public partial class IllicitLevelTableAdapter : global::System.ComponentModel.Component, ITableAdapter {
        /// <summary>
        /// Created on first use of Adapter and reused by every Fill after that.
        /// </summary>
        private global::System.Data.SQLite.SQLiteDataAdapter _adapter;
        /// <summary>
        /// Kept so a command created later by CommandCollection picks it up. It is also pushed into
        /// the existing command whenever it changes.
        /// </summary>
        private global::System.Data.SQLite.SQLiteConnection _connection;
        /// <summary>
        /// The transaction the caller assigned. The getter returns it, and the setter copies it
        /// onto the select command.
        /// </summary>
        private global::System.Data.SQLite.SQLiteTransaction _transaction;
        /// <summary>
        /// Holds a single SELECT command at index 0, created on first access.
        /// </summary>
        private global::System.Data.SQLite.SQLiteCommand[] _commandCollection;

        /// <summary>
        /// ClearBeforeFill starts as true, so by default each Fill replaces the table's rows
        /// instead of adding to them.
        /// </summary>
        public IllicitLevelTableAdapter() {
            this.ClearBeforeFill = true;
        }

        /// <summary>
        /// Does nothing. All setup happens lazily through Adapter and CommandCollection.
        /// </summary>
        public void Initialize() {
        }

        /// <summary>
        /// When false, Fill leaves existing rows in place. If the DataTable has a primary key,
        /// incoming rows with a matching key refresh the existing rows. Without a key, a second
        /// Fill appends a duplicate of every row.
        /// </summary>
        public bool ClearBeforeFill { get; set; }

        /// <summary>
        /// Lazily builds a data adapter that carries only a table mapping and no command of its
        /// own. Fill assigns the select command before each use. The mapping sends the default
        /// result-set name "Table" to the IllicitLevel DataTable with its ID and IllicitLevel
        /// columns.
        /// </summary>
        protected internal global::System.Data.SQLite.SQLiteDataAdapter Adapter {
            get {
                if ((this._adapter == null)) {
                    this._adapter = new global::System.Data.SQLite.SQLiteDataAdapter();
                    global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
                    tableMapping.SourceTable = "Table";
                    tableMapping.DataSetTable = "IllicitLevel";
                    tableMapping.ColumnMappings.Add("ID", "ID");
                    tableMapping.ColumnMappings.Add("IllicitLevel", "IllicitLevel");
                    this._adapter.TableMappings.Add(tableMapping);
                }
                return this._adapter;
            }
        }

        /// <summary>
        /// Setting Connection goes through CommandCollection, so it creates the select command if
        /// it does not exist yet and then points it at the new connection. Setting Connection
        /// before or after the first access to CommandCollection therefore both leave the command
        /// on the latest connection.
        /// </summary>
        internal global::System.Data.SQLite.SQLiteConnection Connection {
            get { return this._connection; }
            set {
                this._connection = value;
                this.CommandCollection[0].Connection = value;
            }
        }

        /// <summary>
        /// Follows the same pattern for the transaction: the command is created if needed and given
        /// the transaction. Setting null takes the command out of it again.
        /// </summary>
        internal global::System.Data.SQLite.SQLiteTransaction Transaction {
            get { return this._transaction; }
            set {
                this._transaction = value;
                this.CommandCollection[0].Transaction = value;
            }
        }

        /// <summary>
        /// There is exactly one command, which is why the setters above can address index 0
        /// directly. The command receives _connection as it is at creation time, which is null if
        /// Connection has not been set yet; the Connection setter fixes that later.
        /// </summary>
        protected global::System.Data.SQLite.SQLiteCommand[] CommandCollection {
            get {
                if ((this._commandCollection == null)) {
                    this._commandCollection = new global::System.Data.SQLite.SQLiteCommand[1];
                    this._commandCollection[0] = new global::System.Data.SQLite.SQLiteCommand();
                    this._commandCollection[0].Connection = this._connection;
                    // Both columns of the lookup table are read with no WHERE or ORDER BY clause,
                    // so the DataTable receives every row in whatever order SQLite returns them.
                    this._commandCollection[0].CommandText = "SELECT ID, IllicitLevel FROM IllicitLevel";
                    this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
                }
                return this._commandCollection;
            }
        }

        /// <summary>
        /// Binds the single SELECT, optionally clears the table, then fills it. DbDataAdapter.Fill
        /// opens a closed connection for the call and closes it again, but leaves an already open
        /// connection open. It returns the number of rows added or refreshed. An empty IllicitLevel
        /// table in the database returns 0 and, with ClearBeforeFill true, leaves an empty
        /// DataTable.
        /// </summary>
        public virtual int Fill(DataSetSuspiciousMail2.IllicitLevelDataTable dataTable) {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            // Clearing happens before the query runs. If the SELECT then fails, the DataTable is
            // left empty rather than holding its old rows.
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            return this.Adapter.Fill(dataTable);
        }

        /// <summary>
        /// Explicit ITableAdapter members let code that holds the adapter only through that
        /// interface reach its connection, adapter, commands and transaction. The setter casts, so
        /// a DbConnection of another provider throws InvalidCastException. A null passes through
        /// and leaves the command without a connection.
        /// </summary>
        global::System.Data.Common.DbConnection ITableAdapter.Connection {
            get { return Connection; }
            set { Connection = (global::System.Data.SQLite.SQLiteConnection)value; }
        }

        /// <summary>
        /// Returns the lazily built adapter as a general DbDataAdapter. Reading it through the
        /// interface therefore also creates it.
        /// </summary>
        global::System.Data.Common.DbDataAdapter ITableAdapter.Adapter { get { return Adapter; } }

        /// <summary>
        /// Returns the command array itself rather than a copy. Changing its command through the
        /// interface changes what Fill runs.
        /// </summary>
        global::System.Data.Common.DbCommand[] ITableAdapter.CommandCollection { get { return CommandCollection; } }

        /// <summary>
        /// Casts like Connection does: a transaction of another provider type throws
        /// InvalidCastException, while null clears the command's transaction.
        /// </summary>
        global::System.Data.Common.DbTransaction ITableAdapter.Transaction {
            get { return Transaction; }
            set { Transaction = (global::System.Data.SQLite.SQLiteTransaction)value; }
        }
    }

    /// <summary>
    /// Fills the MailDirection lookup table (ID and name of each value of the MailDirection enum).
    /// </summary>
    public partial class MailDirectionTableAdapter : global::System.ComponentModel.Component, ITableAdapter {
        /// <summary>
        /// The four fields play the same roles as in IllicitLevelTableAdapter. The adapter and the
        /// command array are built on first use, while the connection and transaction are stored
        /// and copied onto the single command.
        /// </summary>
        private global::System.Data.SQLite.SQLiteDataAdapter _adapter;
        private global::System.Data.SQLite.SQLiteConnection _connection;
        private global::System.Data.SQLite.SQLiteTransaction _transaction;
        private global::System.Data.SQLite.SQLiteCommand[] _commandCollection;

        /// <summary>
        /// Fill clears the table first unless a caller sets ClearBeforeFill to false after
        /// construction.
        /// </summary>
        public MailDirectionTableAdapter() {
            this.ClearBeforeFill = true;
        }

        /// <summary>
        /// Empty, like its IllicitLevel counterpart; calling it or not changes nothing.
        /// </summary>
        public void Initialize() {
        }

        public bool ClearBeforeFill { get; set; }

        /// <summary>
        /// The mapping targets the MailDirection DataTable and its ID and Direction columns. A
        /// query column whose name differed from these entries would not be matched by them and
        /// would fall to the adapter's MissingMappingAction.
        /// </summary>
        protected internal global::System.Data.SQLite.SQLiteDataAdapter Adapter {
            get {
                if ((this._adapter == null)) {
                    this._adapter = new global::System.Data.SQLite.SQLiteDataAdapter();
                    global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
                    tableMapping.SourceTable = "Table";
                    tableMapping.DataSetTable = "MailDirection";
                    tableMapping.ColumnMappings.Add("ID", "ID");
                    tableMapping.ColumnMappings.Add("Direction", "Direction");
                    this._adapter.TableMappings.Add(tableMapping);
                }
                return this._adapter;
            }
        }

        /// <summary>
        /// Assigning Connection before any Fill still creates the select command, so the command
        /// always reflects the last connection set.
        /// </summary>
        internal global::System.Data.SQLite.SQLiteConnection Connection {
            get { return this._connection; }
            set {
                this._connection = value;
                this.CommandCollection[0].Connection = value;
            }
        }

        /// <summary>
        /// The transaction is copied onto the command when it is assigned. Every later Fill runs
        /// inside it until it is set back to null.
        /// </summary>
        internal global::System.Data.SQLite.SQLiteTransaction Transaction {
            get { return this._transaction; }
            set {
                this._transaction = value;
                this.CommandCollection[0].Transaction = value;
            }
        }

        /// <summary>
        /// Index 0 is the only entry and the one both setters and Fill use.
        /// </summary>
        protected global::System.Data.SQLite.SQLiteCommand[] CommandCollection {
            get {
                if ((this._commandCollection == null)) {
                    this._commandCollection = new global::System.Data.SQLite.SQLiteCommand[1];
                    this._commandCollection[0] = new global::System.Data.SQLite.SQLiteCommand();
                    this._commandCollection[0].Connection = this._connection;
                    // Reads every MailDirection row, both columns, with no filter and no ordering.
                    this._commandCollection[0].CommandText = "SELECT ID, Direction FROM MailDirection";
                    this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
                }
                return this._commandCollection;
            }
        }

        /// <summary>
        /// Takes the same steps as the IllicitLevel Fill: bind the select, optionally clear, then
        /// fill and return the count of rows loaded. Passing null fails either way. Clear on null
        /// throws when ClearBeforeFill is true, and the adapter rejects a null table otherwise.
        /// </summary>
        public virtual int Fill(DataSetSuspiciousMail2.MailDirectionDataTable dataTable) {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            return this.Adapter.Fill(dataTable);
        }

        /// <summary>
        /// Only an SQLiteConnection or null gets through the cast. Any other DbConnection type
        /// throws before the command is touched.
        /// </summary>
        global::System.Data.Common.DbConnection ITableAdapter.Connection {
            get { return Connection; }
            set { Connection = (global::System.Data.SQLite.SQLiteConnection)value; }
        }

        /// <summary>
        /// Reading Adapter through the interface builds it if needed, exactly as the protected
        /// property does.
        /// </summary>
        global::System.Data.Common.DbDataAdapter ITableAdapter.Adapter { get { return Adapter; } }

        /// <summary>
        /// This is the live array, so a caller that replaces its command text changes what Fill
        /// runs.
        /// </summary>
        global::System.Data.Common.DbCommand[] ITableAdapter.CommandCollection { get { return CommandCollection; } }

        /// <summary>
        /// As with Connection, only an SQLiteTransaction or null is accepted.
        /// </summary>
        global::System.Data.Common.DbTransaction ITableAdapter.Transaction {
            get { return Transaction; }
            set { Transaction = (global::System.Data.SQLite.SQLiteTransaction)value; }
        }
    }

    /// <summary>
    /// Saves a whole DataSetSuspiciousMail2 in one transaction on the shared connection: deleted
    /// attachments first, then new and changed mail, then new and changed attachments (which by then
    /// carry their mail's database ID), then deleted mail, then the statistics.
    /// </summary>
    public partial class TableAdapterManager : global::System.ComponentModel.Component {
        /// <summary>
        /// The connection UpdateAll opens if needed and begins its transaction on. The transaction
        /// the adapters receive belongs to this connection, so their commands are expected to run
        /// on it too. Dispose also disposes it.
        /// </summary>
        public DbConnection Connection { get; set; }
        /// <summary>
        /// Any of the three adapters may be left null. UpdateAll then skips that table's changes,
        /// and they stay pending in the DataSet.
        /// </summary>
        public SuspiciousMailTableAdapter SuspiciousMailTableAdapter { get; set; }
        public SuspiciousMailAttachmentTableAdapter SuspiciousMailAttachmentTableAdapter { get; set; }
        public MailStatisticsTableAdapter MailStatisticsTableAdapter { get; set; }

        /// <summary>
        /// Returns the sum of the row counts reported by the individual Update calls. Nothing is
        /// committed unless every step succeeds, and on any exception all statements issued in this
        /// call are rolled back before the exception is rethrown.
        /// </summary>
        public virtual int UpdateAll(DataSetSuspiciousMail2 dataSet) {
            if ((dataSet == null)) {
                // A null DataSet is rejected before the connection is touched.
                throw new ArgumentNullException("dataSet");
            }
            // An unchanged DataSet returns 0 before the connection is touched, so in that case
            // Connection may be closed or even unset.
            if ((dataSet.HasChanges() == false)) {
                return 0;
            }
            // These snapshots are taken before anything is written. Each Update accepts changes on
            // the rows it handles, turning Added and Modified rows into Unchanged and removing
            // Deleted ones, so selecting afterwards would miss them. Select with a
            // DataViewRowState argument returns only rows in those states, and the null filter and
            // sort mean all such rows in table order.
            DataRow[] deletedAttachments = dataSet.SuspiciousMailAttachment.Select(null, null, DataViewRowState.Deleted);
            DataRow[] changedMail = dataSet.SuspiciousMail.Select(null, null, DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
            // deletedMail is captured now but written near the end, after all attachment work, so
            // attachment rows are dealt with before their mail rows are removed.
            DataRow[] deletedMail = dataSet.SuspiciousMail.Select(null, null, DataViewRowState.Deleted);
            // Records whether this call opened the connection. The finally block closes it only in
            // that case, so a connection the caller opened stays open afterwards.
            bool workConnOpened = false;
            // State is tested with a mask on the Open flag, so any state without that flag leads
            // to Open here. Connection must be set by now, because it is dereferenced
            // unconditionally once there are changes.
            if (((this.Connection.State & ConnectionState.Open) != ConnectionState.Open)) {
                this.Connection.Open();
                workConnOpened = true;
            }
            // One transaction spans every adapter's writes. It is begun before the try, so the
            // catch only ever rolls back a transaction that exists.
            DbTransaction workTransaction = this.Connection.BeginTransaction();
            // The array lets the setup loop and the finally block treat the three adapters alike.
            // Null entries are allowed and skipped.
            ITableAdapter[] adapters = { this.SuspiciousMailTableAdapter, this.SuspiciousMailAttachmentTableAdapter, this.MailStatisticsTableAdapter };
            try {
                foreach (ITableAdapter adapter in adapters) {
                    if (adapter != null) {
                        // The transaction is handed over through ITableAdapter so each adapter can
                        // run its commands inside it.
                        adapter.Transaction = workTransaction;
                    }
                }
                // Accumulates the counts from each step. A step that is skipped adds nothing.
                int result = 0;
                // Deleted attachments go first, so no attachment row still refers to a mail row
                // that is removed later in this call. Each step runs only if its adapter exists
                // and has at least one row, so empty steps issue no statements at all.
                if (this.SuspiciousMailAttachmentTableAdapter != null && deletedAttachments.Length > 0) {
                    result += this.SuspiciousMailAttachmentTableAdapter.Update(deletedAttachments);
                }
                // New and changed mail is written before any new attachment, so an attachment's
                // mail reference can point to a mail row that already exists in the database.
                if (this.SuspiciousMailTableAdapter != null && changedMail.Length > 0) {
                    result += this.SuspiciousMailTableAdapter.Update(changedMail);
                }
                // Unlike the other snapshots, this one is taken after the mail step. Attachment
                // rows changed as a result of that step, such as a mail key carried into them, are
                // therefore seen in their updated state. An attachment that was Unchanged and had
                // its key changed by a cascade is now Modified and is picked up as well.
                DataRow[] changedAttachments = dataSet.SuspiciousMailAttachment.Select(null, null, DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
                if (this.SuspiciousMailAttachmentTableAdapter != null && changedAttachments.Length > 0) {
                    result += this.SuspiciousMailAttachmentTableAdapter.Update(changedAttachments);
                }
                // Deleted mail goes after all attachment work, so a mail row leaves the database
                // only once its attachments have been deleted or saved.
                if (this.SuspiciousMailTableAdapter != null && deletedMail.Length > 0) {
                    result += this.SuspiciousMailTableAdapter.Update(deletedMail);
                }
                // Statistics do not depend on the mail tables and go last. Their snapshot also
                // includes Deleted rows, so inserts, additive updates and deletes for
                // MailStatistics all go through one Update call. Example: one Added row and one
                // Modified row carrying an increment of 3 produce one INSERT and one UPDATE that
                // adds 3, and add 2 to result.
                if (this.MailStatisticsTableAdapter != null) {
                    DataRow[] changedStatistics = dataSet.MailStatistics.Select(null, null, DataViewRowState.Added | DataViewRowState.ModifiedCurrent | DataViewRowState.Deleted);
                    if (changedStatistics.Length > 0) {
                        result += this.MailStatisticsTableAdapter.Update(changedStatistics);
                    }
                }
                // Commits only after every step has succeeded; the count is returned only for a
                // committed save.
                workTransaction.Commit();
                return result;
            }
            catch {
                // Any failure in any step undoes every statement of this call. The bare throw then
                // rethrows the original exception with its stack trace.
                workTransaction.Rollback();
                throw;
            }
            finally {
                // Runs on success and on failure alike. Clearing Transaction stops the adapters
                // from carrying a committed or rolled-back transaction into their next, unrelated
                // command.
                foreach (ITableAdapter adapter in adapters) {
                    if (adapter != null) {
                        adapter.Transaction = null;
                    }
                }
                // Closes only a connection this call opened, restoring the state the caller left
                // it in.
                if (workConnOpened) {
                    this.Connection.Close();
                }
            }
        }

        /// <summary>
        /// Disposing the manager also disposes the three adapters and the connection it was given.
        /// None of them may be used afterwards, including by other code that shares that
        /// connection.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (this.SuspiciousMailTableAdapter != null) this.SuspiciousMailTableAdapter.Dispose();
                if (this.SuspiciousMailAttachmentTableAdapter != null) this.SuspiciousMailAttachmentTableAdapter.Dispose();
                if (this.MailStatisticsTableAdapter != null) this.MailStatisticsTableAdapter.Dispose();
                if (this.Connection != null) this.Connection.Dispose();
            }
            // The base Component disposal runs in both cases, after the owned objects have been
            // released when disposing is true.
            base.Dispose(disposing);
        }
    }
}
#pragma warning restore 1591
