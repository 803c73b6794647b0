/*
 * Reads and writes the MailStatistics table in a SQLite database, where each row holds an ID, a
 * sender and 88 image counters split by period (today through last year, plus totals), clean or
 * suspect, sent or received, internal or external. One connection built from the application
 * settings is shared by a fixed array of ten commands: two selects (one sender, all senders), an
 * ID lookup, a last-row-id query, a delete of all-zero rows and five period rollovers. The Fill,
 * FillAll, GetData and GetAlData methods point the data adapter's SelectCommand at one of the two
 * selects and let the adapter load a typed table. The Update overloads push pending row changes
 * back through the adapter, and Delete runs the adapter's delete command for one ID. The cleanup
 * and rollover commands are only prepared here; each acts on every row at once when executed.
 */
namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data.DataSetSuspiciousMail2TableAdapters {

	
	/// <summary>
	///Represents the connection and commands used to retrieve and save data.
	///</summary>
	public partial class MailStatisticsTableAdapter : global::System.ComponentModel.Component, ITableAdapter {
#region Internals
		/// <summary>
		/// Creates the connection and takes its connection string from the application settings, so
		/// pointing this adapter at another database file is a settings change. Every command built
		/// below is bound to this same connection through the Connection property, so they all
		/// share one database and one open or closed state.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
		private void InitConnection() {
			// The connection is created closed and nothing here opens it; reads rely on the
			// adapter opening it, and Delete opens it itself.
			this._connection = new global::System.Data.SQLite.SQLiteConnection();
			((global::System.Data.Common.DbConnection)(this._connection)).ConnectionString = global::Melmeto.Capabilities.MailRules.ImageAnalyzer.Properties.Settings.Default.ImageAnalyzerConnectionString;
		}

		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
		private void InitCommandCollection() {
			// Slot numbers matter: the fill and get methods reach their selects by index, 0 for
			// one sender and 1 for all rows, so reordering or inserting entries changes what they
			// run. The other slots hold an ID lookup (2), a last-row-id query (3), the all-zero
			// cleanup (4) and rollovers for month (5), quarter (6), day (7), week (8) and year
			// (9), which is not period order.
			this._commandCollection = new global::System.Data.SQLite.SQLiteCommand[10];
			// Selects the full row for one sender by exact match; an unknown sender yields no rows
			// rather than an error, and nothing in the query limits the result to a single row.
			this._commandCollection[0] = new global::System.Data.SQLite.SQLiteCommand();
			this._commandCollection[0].Connection = this.Connection;
			((global::System.Data.Common.DbCommand)(this._commandCollection[0])).CommandText = @"SELECT        ID, Sender, TodayCleanImagesSentInternal, TodayCleanImagesSentExternal, TodayCleanImagesReceivedInternal, TodayCleanImagesReceivedExternal, 
                         TodaySuspectImagesSentInternal, TodaySuspectImagesSentExternal, TodaySuspectImagesReceivedInternal, TodaySuspectImagesReceivedExternal, 
                         YesterdayCleanImagesSentInternal, YesterdayCleanImagesSentExternal, YesterdayCleanImagesReceivedInternal, YesterdayCleanImagesReceivedExternal,
                          YesterdaySuspectImagesSentInternal, YesterdaySuspectImagesSentExternal, YesterdaySuspectImagesReceivedInternal, 
                         YesterdaySuspectImagesReceivedExternal, ThisWeekCleanImagesSentInternal, ThisWeekCleanImagesSentExternal, 
                         ThisWeekCleanImagesReceivedInternal, ThisWeekCleanImagesReceivedExternal, ThisWeekSuspectImagesSentInternal, 
                         ThisWeekSuspectImagesSentExternal, ThisWeekSuspectImagesReceivedInternal, ThisWeekSuspectImagesReceivedExternal, 
                         LastWeekCleanImagesSentInternal, LastWeekCleanImagesSentExternal, LastWeekCleanImagesReceivedInternal, LastWeekCleanImagesReceivedExternal, 
                         LastWeekSuspectImagesSentInternal, LastWeekSuspectImagesSentExternal, LastWeekSuspectImagesReceivedInternal, 
                         LastWeekSuspectImagesReceivedExternal, ThisMonthCleanImagesSentInternal, ThisMonthCleanImagesSentExternal, 
                         ThisMonthCleanImagesReceivedInternal, ThisMonthCleanImagesReceivedExternal, ThisMonthSuspectImagesSentInternal, 
                         ThisMonthSuspectImagesSentExternal, ThisMonthSuspectImagesReceivedInternal, ThisMonthSuspectImagesReceivedExternal, 
                         LastMonthCleanImagesSentInternal, LastMonthCleanImagesSentExternal, LastMonthCleanImagesReceivedInternal, 
                         LastMonthCleanImagesReceivedExternal, LastMonthSuspectImagesSentInternal, LastMonthSuspectImagesSentExternal, 
                         LastMonthSuspectImagesReceivedInternal, LastMonthSuspectImagesReceivedExternal, ThisQuarterCleanImagesSentInternal, 
                         ThisQuarterCleanImagesSentExternal, ThisQuarterCleanImagesReceivedInternal, ThisQuarterCleanImagesReceivedExternal, 
                         ThisQuarterSuspectImagesSentInternal, ThisQuarterSuspectImagesSentExternal, ThisQuarterSuspectImagesReceivedInternal, 
                         ThisQuarterSuspectImagesReceivedExternal, LastQuarterCleanImagesSentInternal, LastQuarterCleanImagesSentExternal, 
                         LastQuarterCleanImagesReceivedInternal, LastQuarterCleanImagesReceivedExternal, LastQuarterSuspectImagesSentInternal, 
                         LastQuarterSuspectImagesSentExternal, LastQuarterSuspectImagesReceivedInternal, LastQuarterSuspectImagesReceivedExternal, 
                         ThisYearCleanImagesSentInternal, ThisYearCleanImagesSentExternal, ThisYearCleanImagesReceivedInternal, ThisYearCleanImagesReceivedExternal, 
                         ThisYearSuspectImagesSentInternal, ThisYearSuspectImagesSentExternal, ThisYearSuspectImagesReceivedInternal, 
                         ThisYearSuspectImagesReceivedExternal, LastYearCleanImagesSentInternal, LastYearCleanImagesSentExternal, LastYearCleanImagesReceivedInternal, 
                         LastYearCleanImagesReceivedExternal, LastYearSuspectImagesSentInternal, LastYearSuspectImagesSentExternal, 
                         LastYearSuspectImagesReceivedInternal, LastYearSuspectImagesReceivedExternal, TotalCleanImagesSentInternal, TotalCleanImagesSentExternal, 
                         TotalCleanImagesReceivedInternal, TotalCleanImagesReceivedExternal, TotalSuspectImagesSentInternal, TotalSuspectImagesSentExternal, 
                         TotalSuspectImagesReceivedInternal, TotalSuspectImagesReceivedExternal
FROM            MailStatistics
WHERE        (Sender = @Sender)";
			((global::System.Data.Common.DbCommand)(this._commandCollection[0])).CommandType = global::System.Data.CommandType.Text;
			// Typed as a string of size 100 and tied to the Sender column; its value is left unset
			// here and is assigned by Fill or GetData through Parameters[0] just before each run,
			// so it must stay the first parameter of this command.
			global::System.Data.SQLite.SQLiteParameter param = new global::System.Data.SQLite.SQLiteParameter();
			((global::System.Data.Common.DbParameter)(param)).ParameterName = "@Sender";
			((global::System.Data.Common.DbParameter)(param)).DbType = global::System.Data.DbType.String;
			((global::System.Data.Common.DbParameter)(param)).Size = 100;
			((global::System.Data.Common.DbParameter)(param)).SourceColumn = "Sender";
			((global::System.Data.Common.DbParameter)(param)).SourceColumnNullMapping = false;
			this._commandCollection[0].Parameters.Add(param);
			// Reads every sender's row with no filter. The columns come in a different order from
			// command 0, which does not matter for loading because the adapter matches result
			// columns to the typed table's columns by name, not by position.
			this._commandCollection[1] = new global::System.Data.SQLite.SQLiteCommand();
			this._commandCollection[1].Connection = this.Connection;
			((global::System.Data.Common.DbCommand)(this._commandCollection[1])).CommandText = @"SELECT ID, LastMonthCleanImagesReceivedExternal, LastMonthCleanImagesReceivedInternal, LastMonthCleanImagesSentExternal, LastMonthCleanImagesSentInternal, LastMonthSuspectImagesReceivedExternal, LastMonthSuspectImagesReceivedInternal, LastMonthSuspectImagesSentExternal, LastMonthSuspectImagesSentInternal, LastQuarterCleanImagesReceivedExternal, LastQuarterCleanImagesReceivedInternal, LastQuarterCleanImagesSentExternal, LastQuarterCleanImagesSentInternal, LastQuarterSuspectImagesReceivedExternal, LastQuarterSuspectImagesReceivedInternal, LastQuarterSuspectImagesSentExternal, LastQuarterSuspectImagesSentInternal, LastWeekCleanImagesReceivedExternal, LastWeekCleanImagesReceivedInternal, LastWeekCleanImagesSentExternal, LastWeekCleanImagesSentInternal, LastWeekSuspectImagesReceivedExternal, LastWeekSuspectImagesReceivedInternal, LastWeekSuspectImagesSentExternal, LastWeekSuspectImagesSentInternal, LastYearCleanImagesReceivedExternal, LastYearCleanImagesReceivedInternal, LastYearCleanImagesSentExternal, LastYearCleanImagesSentInternal, LastYearSuspectImagesReceivedExternal, LastYearSuspectImagesReceivedInternal, LastYearSuspectImagesSentExternal, LastYearSuspectImagesSentInternal, Sender, ThisMonthCleanImagesReceivedExternal, ThisMonthCleanImagesReceivedInternal, ThisMonthCleanImagesSentExternal, ThisMonthCleanImagesSentInternal, ThisMonthSuspectImagesReceivedExternal, ThisMonthSuspectImagesReceivedInternal, ThisMonthSuspectImagesSentExternal, ThisMonthSuspectImagesSentInternal, ThisQuarterCleanImagesReceivedExternal, ThisQuarterCleanImagesReceivedInternal, ThisQuarterCleanImagesSentExternal, ThisQuarterCleanImagesSentInternal, ThisQuarterSuspectImagesReceivedExternal, ThisQuarterSuspectImagesReceivedInternal, ThisQuarterSuspectImagesSentExternal, ThisQuarterSuspectImagesSentInternal, ThisWeekCleanImagesReceivedExternal, ThisWeekCleanImagesReceivedInternal, ThisWeekCleanImagesSentExternal, ThisWeekCleanImagesSentInternal, ThisWeekSuspectImagesReceivedExternal, ThisWeekSuspectImagesReceivedInternal, ThisWeekSuspectImagesSentExternal, ThisWeekSuspectImagesSentInternal, ThisYearCleanImagesReceivedExternal, ThisYearCleanImagesReceivedInternal, ThisYearCleanImagesSentExternal, ThisYearCleanImagesSentInternal, ThisYearSuspectImagesReceivedExternal, ThisYearSuspectImagesReceivedInternal, ThisYearSuspectImagesSentExternal, ThisYearSuspectImagesSentInternal, TodayCleanImagesReceivedExternal, TodayCleanImagesReceivedInternal, TodayCleanImagesSentExternal, TodayCleanImagesSentInternal, TodaySuspectImagesReceivedExternal, TodaySuspectImagesReceivedInternal, TodaySuspectImagesSentExternal, TodaySuspectImagesSentInternal, TotalCleanImagesReceivedExternal, TotalCleanImagesReceivedInternal, TotalCleanImagesSentExternal, TotalCleanImagesSentInternal, TotalSuspectImagesReceivedExternal, TotalSuspectImagesReceivedInternal, TotalSuspectImagesSentExternal, TotalSuspectImagesSentInternal, YesterdayCleanImagesReceivedExternal, YesterdayCleanImagesReceivedInternal, YesterdayCleanImagesSentExternal, YesterdayCleanImagesSentInternal, YesterdaySuspectImagesReceivedExternal, YesterdaySuspectImagesReceivedInternal, YesterdaySuspectImagesSentExternal, YesterdaySuspectImagesSentInternal FROM MailStatistics";
			((global::System.Data.Common.DbCommand)(this._commandCollection[1])).CommandType = global::System.Data.CommandType.Text;
			// Returns only the ID for a given sender, so checking whether a sender has a row reads
			// none of the 88 counters.
			this._commandCollection[2] = new global::System.Data.SQLite.SQLiteCommand();
			this._commandCollection[2].Connection = this.Connection;
			((global::System.Data.Common.DbCommand)(this._commandCollection[2])).CommandText = @"SELECT        ID
FROM            MailStatistics
WHERE        (Sender = @Sender)";
			((global::System.Data.Common.DbCommand)(this._commandCollection[2])).CommandType = global::System.Data.CommandType.Text;
			// A new parameter object is built for this command instead of reusing the one added to
			// command 0, so a value set here cannot change the sender that command 0 holds.
			param = new global::System.Data.SQLite.SQLiteParameter();
			((global::System.Data.Common.DbParameter)(param)).ParameterName = "@Sender";
			((global::System.Data.Common.DbParameter)(param)).DbType = global::System.Data.DbType.String;
			((global::System.Data.Common.DbParameter)(param)).Size = 100;
			((global::System.Data.Common.DbParameter)(param)).SourceColumn = "Sender";
			((global::System.Data.Common.DbParameter)(param)).SourceColumnNullMapping = false;
			this._commandCollection[2].Parameters.Add(param);
			// SQLite's last_insert_rowid() reports the rowid of the most recent successful INSERT
			// on the same connection, or 0 if there has been none; it relies on every command here
			// sharing that one connection.
			this._commandCollection[3] = new global::System.Data.SQLite.SQLiteCommand();
			this._commandCollection[3].Connection = this.Connection;
			((global::System.Data.Common.DbCommand)(this._commandCollection[3])).CommandText = "Select last_insert_rowid()";
			((global::System.Data.Common.DbCommand)(this._commandCollection[3])).CommandType = global::System.Data.CommandType.Text;
			// Removes, in one statement, every row whose 88 counters, totals included, are all
			// zero. A row with any NULL counter is never removed, since NULL = 0 is not true in
			// SQL. The rollovers below never touch the Total columns, so they alone cannot make a
			// row with a non-zero total qualify.
			this._commandCollection[4] = new global::System.Data.SQLite.SQLiteCommand();
			this._commandCollection[4].Connection = this.Connection;
			((global::System.Data.Common.DbCommand)(this._commandCollection[4])).CommandText = @"DELETE FROM MailStatistics
WHERE        (TodayCleanImagesSentInternal = 0) AND (TodayCleanImagesSentExternal = 0) AND (TodayCleanImagesReceivedInternal = 0) AND 
                         (TodayCleanImagesReceivedExternal = 0) AND (TodaySuspectImagesSentInternal = 0) AND (TodaySuspectImagesSentExternal = 0) AND 
                         (TodaySuspectImagesReceivedInternal = 0) AND (TodaySuspectImagesReceivedExternal = 0) AND (YesterdayCleanImagesSentInternal = 0) AND 
                         (YesterdayCleanImagesSentExternal = 0) AND (YesterdayCleanImagesReceivedInternal = 0) AND (YesterdayCleanImagesReceivedExternal = 0) AND 
                         (YesterdaySuspectImagesSentInternal = 0) AND (YesterdaySuspectImagesSentExternal = 0) AND (YesterdaySuspectImagesReceivedInternal = 0) AND 
                         (YesterdaySuspectImagesReceivedExternal = 0) AND (ThisWeekCleanImagesSentInternal = 0) AND (ThisWeekCleanImagesSentExternal = 0) AND 
                         (ThisWeekCleanImagesReceivedInternal = 0) AND (ThisWeekCleanImagesReceivedExternal = 0) AND (ThisWeekSuspectImagesSentInternal = 0) AND 
                         (ThisWeekSuspectImagesReceivedInternal = 0) AND (ThisWeekSuspectImagesSentExternal = 0) AND (ThisWeekSuspectImagesReceivedExternal = 0) AND 
                         (LastWeekCleanImagesSentInternal = 0) AND (LastWeekCleanImagesSentExternal = 0) AND (LastWeekCleanImagesReceivedInternal = 0) AND 
                         (LastWeekCleanImagesReceivedExternal = 0) AND (LastWeekSuspectImagesSentInternal = 0) AND (LastWeekSuspectImagesSentExternal = 0) AND 
                         (LastWeekSuspectImagesReceivedInternal = 0) AND (LastWeekSuspectImagesReceivedExternal = 0) AND (ThisMonthCleanImagesSentInternal = 0) AND 
                         (ThisMonthCleanImagesSentExternal = 0) AND (ThisMonthCleanImagesReceivedInternal = 0) AND (ThisMonthCleanImagesReceivedExternal = 0) AND 
                         (ThisMonthSuspectImagesSentInternal = 0) AND (ThisMonthSuspectImagesSentExternal = 0) AND (ThisMonthSuspectImagesReceivedInternal = 0) AND 
                         (ThisMonthSuspectImagesReceivedExternal = 0) AND (LastMonthCleanImagesSentInternal = 0) AND (LastMonthCleanImagesSentExternal = 0) AND 
                         (LastMonthCleanImagesReceivedInternal = 0) AND (LastMonthCleanImagesReceivedExternal = 0) AND (LastMonthSuspectImagesSentInternal = 0) AND 
                         (LastMonthSuspectImagesSentExternal = 0) AND (LastMonthSuspectImagesReceivedInternal = 0) AND (LastMonthSuspectImagesReceivedExternal = 0) AND 
                         (ThisQuarterCleanImagesSentInternal = 0) AND (ThisQuarterCleanImagesSentExternal = 0) AND (ThisQuarterCleanImagesReceivedInternal = 0) AND 
                         (ThisQuarterCleanImagesReceivedExternal = 0) AND (ThisQuarterSuspectImagesSentInternal = 0) AND (ThisQuarterSuspectImagesSentExternal = 0) AND 
                         (ThisQuarterSuspectImagesReceivedInternal = 0) AND (ThisQuarterSuspectImagesReceivedExternal = 0) AND (LastQuarterCleanImagesSentInternal = 0) AND 
                         (LastQuarterCleanImagesSentExternal = 0) AND (LastQuarterCleanImagesReceivedInternal = 0) AND (LastQuarterCleanImagesReceivedExternal = 0) AND 
                         (LastQuarterSuspectImagesSentInternal = 0) AND (LastQuarterSuspectImagesSentExternal = 0) AND (LastQuarterSuspectImagesReceivedInternal = 0) AND 
                         (LastQuarterSuspectImagesReceivedExternal = 0) AND (ThisYearCleanImagesSentInternal = 0) AND (ThisYearCleanImagesSentExternal = 0) AND 
                         (ThisYearCleanImagesReceivedInternal = 0) AND (ThisYearCleanImagesReceivedExternal = 0) AND (ThisYearSuspectImagesSentInternal = 0) AND 
                         (ThisYearSuspectImagesSentExternal = 0) AND (ThisYearSuspectImagesReceivedInternal = 0) AND (ThisYearSuspectImagesReceivedExternal = 0) AND 
                         (LastYearCleanImagesSentInternal = 0) AND (LastYearCleanImagesSentExternal = 0) AND (LastYearCleanImagesReceivedInternal = 0) AND 
                         (LastYearCleanImagesReceivedExternal = 0) AND (LastYearSuspectImagesSentInternal = 0) AND (LastYearSuspectImagesSentExternal = 0) AND 
                         (LastYearSuspectImagesReceivedInternal = 0) AND (LastYearSuspectImagesReceivedExternal = 0) AND (TotalCleanImagesSentInternal = 0) AND 
                         (TotalCleanImagesSentExternal = 0) AND (TotalCleanImagesReceivedInternal = 0) AND (TotalCleanImagesReceivedExternal = 0) AND 
                         (TotalSuspectImagesSentInternal = 0) AND (TotalSuspectImagesSentExternal = 0) AND (TotalSuspectImagesReceivedInternal = 0) AND 
                         (TotalSuspectImagesReceivedExternal = 0)";
			((global::System.Data.Common.DbCommand)(this._commandCollection[4])).CommandType = global::System.Data.CommandType.Text;
			// Month rollover over every row (no WHERE clause): each ThisMonth counter is copied
			// into its LastMonth counter and then zeroed, and LastMonth's previous value is
			// discarded. This works in a single statement because SQL evaluates every right-hand
			// side against the row as it was before the UPDATE. For example,
			// ThisMonthCleanImagesSentInternal 7 and LastMonthCleanImagesSentInternal 3 become 0
			// and 7. Running it twice in a row leaves LastMonth at 0, so each period boundary must
			// trigger it exactly once.
			this._commandCollection[5] = new global::System.Data.SQLite.SQLiteCommand();
			this._commandCollection[5].Connection = this.Connection;
			((global::System.Data.Common.DbCommand)(this._commandCollection[5])).CommandText = @"UPDATE       MailStatistics
SET                LastMonthCleanImagesSentInternal = ThisMonthCleanImagesSentInternal, 
                         LastMonthSuspectImagesReceivedExternal = ThisMonthSuspectImagesReceivedExternal, 
                         LastMonthSuspectImagesReceivedInternal = ThisMonthSuspectImagesReceivedInternal, 
                         LastMonthSuspectImagesSentExternal = ThisMonthSuspectImagesSentExternal, 
                         LastMonthSuspectImagesSentInternal = ThisMonthSuspectImagesSentInternal, 
                         LastMonthCleanImagesReceivedExternal = ThisMonthCleanImagesReceivedExternal, 
                         LastMonthCleanImagesReceivedInternal = ThisMonthCleanImagesReceivedInternal, 
                         LastMonthCleanImagesSentExternal = ThisMonthCleanImagesSentExternal, ThisMonthCleanImagesSentInternal = 0, ThisMonthCleanImagesSentExternal = 0,
                          ThisMonthCleanImagesReceivedInternal = 0, ThisMonthCleanImagesReceivedExternal = 0, ThisMonthSuspectImagesSentInternal = 0, 
                         ThisMonthSuspectImagesSentExternal = 0, ThisMonthSuspectImagesReceivedInternal = 0, ThisMonthSuspectImagesReceivedExternal = 0";
			((global::System.Data.Common.DbCommand)(this._commandCollection[5])).CommandType = global::System.Data.CommandType.Text;
			// Quarter rollover, with the same shape as the month one: all eight ThisQuarter
			// counters move into LastQuarter and reset to 0 on every row. None of the rollovers
			// adds one period's counts into another; each only shifts its own This/Last pair.
			this._commandCollection[6] = new global::System.Data.SQLite.SQLiteCommand();
			this._commandCollection[6].Connection = this.Connection;
			((global::System.Data.Common.DbCommand)(this._commandCollection[6])).CommandText = @"UPDATE       MailStatistics
SET                LastQuarterCleanImagesSentInternal = ThisQuarterCleanImagesSentInternal, LastQuarterCleanImagesSentExternal = ThisQuarterCleanImagesSentExternal, 
                         LastQuarterCleanImagesReceivedInternal = ThisQuarterCleanImagesReceivedInternal, 
                         LastQuarterCleanImagesReceivedExternal = ThisQuarterCleanImagesReceivedExternal, 
                         LastQuarterSuspectImagesSentInternal = ThisQuarterSuspectImagesSentInternal, 
                         LastQuarterSuspectImagesSentExternal = ThisQuarterSuspectImagesSentExternal, 
                         LastQuarterSuspectImagesReceivedInternal = ThisQuarterSuspectImagesReceivedInternal, 
                         LastQuarterSuspectImagesReceivedExternal = ThisQuarterSuspectImagesReceivedExternal, ThisQuarterCleanImagesSentInternal = 0, 
                         ThisQuarterCleanImagesSentExternal = 0, ThisQuarterCleanImagesReceivedInternal = 0, ThisQuarterCleanImagesReceivedExternal = 0, 
                         ThisQuarterSuspectImagesSentInternal = 0, ThisQuarterSuspectImagesSentExternal = 0, ThisQuarterSuspectImagesReceivedInternal = 0, 
                         ThisQuarterSuspectImagesReceivedExternal = 0";
			((global::System.Data.Common.DbCommand)(this._commandCollection[6])).CommandType = global::System.Data.CommandType.Text;
			// Daily rollover: Today's eight counters become Yesterday's and Today's reset to 0,
			// overwriting Yesterday's old values. For example, Today 4 and Yesterday 9 become
			// Today 0 and Yesterday 4. After it runs, a row that had only today's counts keeps
			// them in Yesterday, so the all-zero cleanup still keeps that row.
			this._commandCollection[7] = new global::System.Data.SQLite.SQLiteCommand();
			this._commandCollection[7].Connection = this.Connection;
			((global::System.Data.Common.DbCommand)(this._commandCollection[7])).CommandText = @"UPDATE       MailStatistics
SET                YesterdayCleanImagesSentInternal = TodayCleanImagesSentInternal, YesterdayCleanImagesSentExternal = TodayCleanImagesSentExternal, 
                         YesterdayCleanImagesReceivedInternal = TodayCleanImagesReceivedInternal, 
                         YesterdayCleanImagesReceivedExternal = TodayCleanImagesReceivedExternal, YesterdaySuspectImagesSentInternal = TodaySuspectImagesSentInternal, 
                         YesterdaySuspectImagesSentExternal = TodaySuspectImagesSentExternal, 
                         YesterdaySuspectImagesReceivedInternal = TodaySuspectImagesReceivedInternal, 
                         YesterdaySuspectImagesReceivedExternal = TodaySuspectImagesReceivedExternal, TodayCleanImagesSentInternal = 0, 
                         TodayCleanImagesSentExternal = 0, TodayCleanImagesReceivedInternal = 0, TodayCleanImagesReceivedExternal = 0, 
                         TodaySuspectImagesSentInternal = 0, TodaySuspectImagesSentExternal = 0, TodaySuspectImagesReceivedInternal = 0, 
                         TodaySuspectImagesReceivedExternal = 0";
			((global::System.Data.Common.DbCommand)(this._commandCollection[7])).CommandType = global::System.Data.CommandType.Text;
			// Weekly rollover: ThisWeek moves into LastWeek and resets to 0 on every row, under
			// the same single-statement rule as the other rollovers.
			this._commandCollection[8] = new global::System.Data.SQLite.SQLiteCommand();
			this._commandCollection[8].Connection = this.Connection;
			((global::System.Data.Common.DbCommand)(this._commandCollection[8])).CommandText = @"UPDATE       MailStatistics
SET                LastWeekCleanImagesSentInternal = ThisWeekCleanImagesSentInternal, LastWeekCleanImagesSentExternal = ThisWeekCleanImagesSentExternal, 
                         LastWeekCleanImagesReceivedInternal = ThisWeekCleanImagesReceivedInternal, 
                         LastWeekCleanImagesReceivedExternal = ThisWeekCleanImagesReceivedExternal, 
                         LastWeekSuspectImagesSentInternal = ThisWeekSuspectImagesSentInternal, 
                         LastWeekSuspectImagesSentExternal = ThisWeekSuspectImagesSentExternal, 
                         LastWeekSuspectImagesReceivedInternal = ThisWeekSuspectImagesReceivedInternal, 
                         LastWeekSuspectImagesReceivedExternal = ThisWeekSuspectImagesReceivedExternal, ThisWeekCleanImagesSentInternal = 0, 
                         ThisWeekCleanImagesSentExternal = 0, ThisWeekCleanImagesReceivedInternal = 0, ThisWeekCleanImagesReceivedExternal = 0, 
                         ThisWeekSuspectImagesSentInternal = 0, ThisWeekSuspectImagesSentExternal = 0, ThisWeekSuspectImagesReceivedInternal = 0, 
                         ThisWeekSuspectImagesReceivedExternal = 0";
			((global::System.Data.Common.DbCommand)(this._commandCollection[8])).CommandType = global::System.Data.CommandType.Text;
			// Yearly rollover in the last slot: ThisYear moves into LastYear and resets to 0. Like
			// the other rollovers it leaves the Total counters as they are, so no rollover here
			// resets a total.
			this._commandCollection[9] = new global::System.Data.SQLite.SQLiteCommand();
			this._commandCollection[9].Connection = this.Connection;
			((global::System.Data.Common.DbCommand)(this._commandCollection[9])).CommandText = @"UPDATE       MailStatistics
SET                LastYearCleanImagesSentInternal = ThisYearCleanImagesSentInternal, LastYearCleanImagesSentExternal = ThisYearCleanImagesSentExternal, 
                         LastYearCleanImagesReceivedInternal = ThisYearCleanImagesReceivedInternal, 
                         LastYearCleanImagesReceivedExternal = ThisYearCleanImagesReceivedExternal, 
                         LastYearSuspectImagesSentInternal = ThisYearSuspectImagesSentInternal, LastYearSuspectImagesSentExternal = ThisYearSuspectImagesSentExternal, 
                         LastYearSuspectImagesReceivedInternal = ThisYearSuspectImagesReceivedInternal, 
                         LastYearSuspectImagesReceivedExternal = ThisYearSuspectImagesReceivedExternal, ThisYearCleanImagesSentInternal = 0, 
                         ThisYearCleanImagesSentExternal = 0, ThisYearCleanImagesReceivedInternal = 0, ThisYearCleanImagesReceivedExternal = 0, 
                         ThisYearSuspectImagesSentInternal = 0, ThisYearSuspectImagesSentExternal = 0, ThisYearSuspectImagesReceivedInternal = 0, 
                         ThisYearSuspectImagesReceivedExternal = 0";
			((global::System.Data.Common.DbCommand)(this._commandCollection[9])).CommandType = global::System.Data.CommandType.Text;
		}
#endregion
#region Fill Method
		/// <summary>
		/// Loads one sender's rows into a table the caller supplies and returns the number of rows
		/// the adapter added or refreshed, which is 0 for an unknown sender. When ClearBeforeFill
		/// is false, existing rows stay in the table. If the typed table defines a primary key,
		/// rows with the same key are refreshed rather than duplicated.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
		public virtual int Fill(DataSetSuspiciousMail2.MailStatisticsDataTable dataTable, string Sender) {
			// The adapter's SelectCommand is shared state that every fill and get method
			// overwrites, together with its parameter value, before loading. Calls on one instance
			// must therefore not overlap.
			this.Adapter.SelectCommand = this.CommandCollection[0];
			// The null check comes after the command swap, so a null sender still leaves command 0
			// installed as the SelectCommand. It throws ArgumentNullException before the table is
			// changed or the database is queried.
			if ((Sender == null)) {
				throw new global::System.ArgumentNullException("Sender");
			}
			else {
				((global::System.Data.Common.DbParameter)(this.Adapter.SelectCommand.Parameters[0])).Value = ((string)(Sender));
			}
			// Clearing happens only after the argument check, so a null sender leaves the table's
			// previous contents intact.
			if ((this.ClearBeforeFill == true)) {
				dataTable.Clear();
			}
			// The adapter opens the connection if it is closed and closes it again afterwards, so
			// callers need not manage the connection for reads.
			int returnValue = this.Adapter.Fill(dataTable);
			return returnValue;
		}
#endregion
		
#region GetData Method
		/// <summary>
		/// Runs the same query as Fill, but into a newly created table. ClearBeforeFill therefore
		/// has no effect here, and the row count is not returned. An unknown sender gives an empty
		/// table, not null.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, true)]
		public virtual DataSetSuspiciousMail2.MailStatisticsDataTable GetData(string Sender) {
			this.Adapter.SelectCommand = this.CommandCollection[0];
			if ((Sender == null)) {
				throw new global::System.ArgumentNullException("Sender");
			}
			else {
				((global::System.Data.Common.DbParameter)(this.Adapter.SelectCommand.Parameters[0])).Value = ((string)(Sender));
			}
			DataSetSuspiciousMail2.MailStatisticsDataTable dataTable = new DataSetSuspiciousMail2.MailStatisticsDataTable();
			this.Adapter.Fill(dataTable);
			return dataTable;
		}
#endregion
		
#region FillAll Method
		/// <summary>
		/// Loads every sender's row into the caller's table through command 1 and returns the
		/// number of rows added or refreshed. With no argument to check, the clear step runs
		/// straight away whenever ClearBeforeFill is set.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, false)]
		public virtual int FillAll(DataSetSuspiciousMail2.MailStatisticsDataTable dataTable) {
			// Switching to command 1 replaces the SelectCommand that Fill and GetData leave
			// behind; whichever method runs last decides which query the adapter runs next.
			this.Adapter.SelectCommand = this.CommandCollection[1];
			if ((this.ClearBeforeFill == true)) {
				dataTable.Clear();
			}
			int returnValue = this.Adapter.Fill(dataTable);
			return returnValue;
		}
#endregion
		
#region GetAlData Method
		/// <summary>
		/// Returns a new table holding every sender's row, built like GetData but from the
		/// unfiltered command 1; an empty MailStatistics table gives an empty result.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
		public virtual DataSetSuspiciousMail2.MailStatisticsDataTable GetAlData() {
			this.Adapter.SelectCommand = this.CommandCollection[1];
			DataSetSuspiciousMail2.MailStatisticsDataTable dataTable = new DataSetSuspiciousMail2.MailStatisticsDataTable();
			this.Adapter.Fill(dataTable);
			return dataTable;
		}
#endregion
		
#region Update Methods
		/// <summary>
		/// Sends every added, modified or deleted row of the table to the database through the
		/// adapter's insert, update and delete commands, and returns how many rows were written.
		/// Unchanged rows are skipped. With the adapter's default settings, rows that succeed have
		/// their changes accepted, so a second call with no new edits writes nothing.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		public virtual int Update(DataSetSuspiciousMail2.MailStatisticsDataTable dataTable) {
			return this.Adapter.Update(dataTable);
		}
		
		/// <summary>
		/// Works only on the table registered under the mapping name MailStatistics inside the data
		/// set; changes in any other table of the set are not sent.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		public virtual int Update(DataSetSuspiciousMail2 dataSet) {
			return this.Adapter.Update(dataSet, "MailStatistics");
		}
		
		/// <summary>
		/// Wraps the single row in a one-element array so it takes the same path as the array
		/// overload; a row in the Unchanged state gives a return of 0.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		public virtual int Update(global::System.Data.DataRow dataRow) {
			return this.Adapter.Update(new global::System.Data.DataRow[] {
						dataRow});
		}
		
		/// <summary>
		/// Rows are processed in array order. The return value counts only rows actually written,
		/// so it can be smaller than the array length when some rows are unchanged.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		public virtual int Update(global::System.Data.DataRow[] dataRows) {
			return this.Adapter.Update(dataRows);
		}
#endregion
		
#region Delete Methods
		/// <summary>
		/// Deletes by ID through the adapter's delete command, whose first parameter receives the
		/// ID, and returns the number of rows removed, 0 when no row has that ID. Unlike the Update
		/// methods, it runs the command directly and changes no in-memory table.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, true)]
		public virtual int Delete(long Original_ID) {
			((global::System.Data.Common.DbParameter)(this.Adapter.DeleteCommand.Parameters[0])).Value = ((long)(Original_ID));
			// The state is captured before any Open so the finally block can tell whether this
			// method opened the connection; a caller that opened it beforehand finds it still open
			// afterwards.
			global::System.Data.ConnectionState previousConnectionState = this.Adapter.DeleteCommand.Connection.State;
			// The test masks the Open flag, so any state without that flag leads to an Open call
			// here.
			if (((this.Adapter.DeleteCommand.Connection.State & global::System.Data.ConnectionState.Open) 
						!= global::System.Data.ConnectionState.Open)) {
				this.Adapter.DeleteCommand.Connection.Open();
			}
			// The finally block runs whether ExecuteNonQuery succeeds or throws, so a failing
			// delete still closes a connection this method opened, and the exception reaches the
			// caller unchanged.
			try {
				int returnValue = this.Adapter.DeleteCommand.ExecuteNonQuery();
				return returnValue;
			}
			finally {
				// Example: a call entered with the connection Closed opens it, deletes one row,
				// returns 1 and ends Closed; a call entered with it Open returns 1 and leaves it
				// Open.
				if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
					this.Adapter.DeleteCommand.Connection.Close();
				}
			}
		}
#endregion
	}
}
