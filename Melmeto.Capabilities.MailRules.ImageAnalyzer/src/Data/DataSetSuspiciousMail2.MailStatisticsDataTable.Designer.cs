/*
 * Keeps one row per sender in a typed table, with a numeric ID, the sender string, eight int
 * counters for each of ten periods from Today to LastYear, and eight long running totals.
 * AddMailStatisticsRow copies its arguments into the row by position, so the parameter list, the
 * value array and the table's column order must all line up. InitVars looks up each column by name
 * and caches it in a field. Clone and CreateInstance work together so that a copy is again this
 * typed table, with those cached fields bound to the copy's own columns. FindByID looks rows up by
 * key, and the table can be enumerated directly in a foreach.
 */
namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data {
    public partial class DataSetSuspiciousMail2 : global::System.Data.DataSet {
        public partial class MailStatisticsDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {

            /// <summary>
            /// Subscribers are held in a single multicast delegate field, and each accessor writes
            /// a new combined or reduced delegate back to it rather than changing a list in place.
            /// </summary>
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
            public event MailStatisticsRowChangeEventHandler MailStatisticsRowChanged {
                // Synchronized on an instance accessor locks the table object itself, so
                // concurrent add and remove calls run one at a time and cannot lose a handler
                // between reading the field and writing it back.
                [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add {
                    // Delegate.Combine returns the old delegate unchanged when value is null, so
                    // subscribing null has no effect; subscribing the same handler twice stores it
                    // twice.
                    this.bg = ((MailStatisticsRowChangeEventHandler)(global::System.Delegate.Combine(this.bg, value)));
                }
                [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove {
                    // Delegate.Remove takes out only the last matching occurrence, leaves the
                    // field unchanged if the handler was never added, and yields null once the
                    // last handler is removed.
                    this.bg = ((MailStatisticsRowChangeEventHandler)(global::System.Delegate.Remove(this.bg, value)));
                }
            }
            
            /// <summary>
            /// Uses the same pattern as MailStatisticsRowChanged, but stores its handlers in a
            /// separate field, so subscribing to one event never affects the other two.
            /// </summary>
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
            public event MailStatisticsRowChangeEventHandler MailStatisticsRowDeleting {
                [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add {
                    // Combining into a different field from the other events keeps each event's
                    // subscriber list separate.
                    this.bh = ((MailStatisticsRowChangeEventHandler)(global::System.Delegate.Combine(this.bh, value)));
                }
                [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove {
                    // If this handler was never added, the field keeps its current value and no
                    // exception is thrown.
                    this.bh = ((MailStatisticsRowChangeEventHandler)(global::System.Delegate.Remove(this.bh, value)));
                }
            }
            
            /// <summary>
            /// Uses the same locked combine and remove pattern as the two events above, with its
            /// own field.
            /// </summary>
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
            public event MailStatisticsRowChangeEventHandler MailStatisticsRowDeleted {
                [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add {
                    // If value is null the field keeps its current value, and if the field is null
                    // the result is just value.
                    this.bi = ((MailStatisticsRowChangeEventHandler)(global::System.Delegate.Combine(this.bi, value)));
                }
                [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove {
                    // Removing a handler added twice takes out one copy, so it must be removed
                    // once for each time it was added.
                    this.bi = ((MailStatisticsRowChangeEventHandler)(global::System.Delegate.Remove(this.bi, value)));
                }
            }
            
            /// <summary>
            /// Adds a row that the caller has already filled in, usually one created with NewRow on
            /// this table. Rows.Add throws if the row is null, already in a table or belongs to
            /// another table, or if a constraint such as a duplicate key is broken.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
            public void AddMailStatisticsRow(MailStatisticsRow row) {
                // Adding the row gives it the Added state and makes it visible to Rows, FindByID
                // and enumeration.
                this.Rows.Add(row);
            }
            
            /// <summary>
            /// Builds and adds a row in one call. The parameters are listed in the same order as
            /// the columns, so a new column or a reordering needs this signature, the array below
            /// and InitVars changed together. Each period has eight int counters in a fixed order:
            /// clean, then suspect; within each, sent and then received; within each of those,
            /// internal and then external. The eight totals follow the same order but are long.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
            public MailStatisticsRow AddMailStatisticsRow(string Sender, int TodayCleanImagesSentInternal, int TodayCleanImagesSentExternal, int TodayCleanImagesReceivedInternal, int TodayCleanImagesReceivedExternal, int TodaySuspectImagesSentInternal, int TodaySuspectImagesSentExternal, int TodaySuspectImagesReceivedInternal, int TodaySuspectImagesReceivedExternal, int YesterdayCleanImagesSentInternal, int YesterdayCleanImagesSentExternal, int YesterdayCleanImagesReceivedInternal, int YesterdayCleanImagesReceivedExternal, int YesterdaySuspectImagesSentInternal, int YesterdaySuspectImagesSentExternal, int YesterdaySuspectImagesReceivedInternal, int YesterdaySuspectImagesReceivedExternal, int ThisWeekCleanImagesSentInternal, int ThisWeekCleanImagesSentExternal, int ThisWeekCleanImagesReceivedInternal, int ThisWeekCleanImagesReceivedExternal, int ThisWeekSuspectImagesSentInternal, int ThisWeekSuspectImagesSentExternal, int ThisWeekSuspectImagesReceivedInternal, int ThisWeekSuspectImagesReceivedExternal, int LastWeekCleanImagesSentInternal, int LastWeekCleanImagesSentExternal, int LastWeekCleanImagesReceivedInternal, int LastWeekCleanImagesReceivedExternal, int LastWeekSuspectImagesSentInternal, int LastWeekSuspectImagesSentExternal, int LastWeekSuspectImagesReceivedInternal, int LastWeekSuspectImagesReceivedExternal, int ThisMonthCleanImagesSentInternal, int ThisMonthCleanImagesSentExternal, int ThisMonthCleanImagesReceivedInternal, int ThisMonthCleanImagesReceivedExternal, int ThisMonthSuspectImagesSentInternal, int ThisMonthSuspectImagesSentExternal, int ThisMonthSuspectImagesReceivedInternal, int ThisMonthSuspectImagesReceivedExternal, int LastMonthCleanImagesSentInternal, int LastMonthCleanImagesSentExternal, int LastMonthCleanImagesReceivedInternal, int LastMonthCleanImagesReceivedExternal, int LastMonthSuspectImagesSentInternal, int LastMonthSuspectImagesSentExternal, int LastMonthSuspectImagesReceivedInternal, int LastMonthSuspectImagesReceivedExternal, int ThisQuarterCleanImagesSentInternal, int ThisQuarterCleanImagesSentExternal, int ThisQuarterCleanImagesReceivedInternal, int ThisQuarterCleanImagesReceivedExternal, int ThisQuarterSuspectImagesSentInternal, int ThisQuarterSuspectImagesSentExternal, int ThisQuarterSuspectImagesReceivedInternal, int ThisQuarterSuspectImagesReceivedExternal, int LastQuarterCleanImagesSentInternal, int LastQuarterCleanImagesSentExternal, int LastQuarterCleanImagesReceivedInternal, int LastQuarterCleanImagesReceivedExternal, int LastQuarterSuspectImagesSentInternal, int LastQuarterSuspectImagesSentExternal, int LastQuarterSuspectImagesReceivedInternal, int LastQuarterSuspectImagesReceivedExternal, int ThisYearCleanImagesSentInternal, int ThisYearCleanImagesSentExternal, int ThisYearCleanImagesReceivedInternal, int ThisYearCleanImagesReceivedExternal, int ThisYearSuspectImagesSentInternal, int ThisYearSuspectImagesSentExternal, int ThisYearSuspectImagesReceivedInternal, int ThisYearSuspectImagesReceivedExternal, int LastYearCleanImagesSentInternal, int LastYearCleanImagesSentExternal, int LastYearCleanImagesReceivedInternal, int LastYearCleanImagesReceivedExternal, int LastYearSuspectImagesSentInternal, int LastYearSuspectImagesSentExternal, int LastYearSuspectImagesReceivedInternal, int LastYearSuspectImagesReceivedExternal, long TotalCleanImagesSentInternal, long TotalCleanImagesSentExternal, long TotalCleanImagesReceivedInternal, long TotalCleanImagesReceivedExternal, long TotalSuspectImagesSentInternal, long TotalSuspectImagesSentExternal, long TotalSuspectImagesReceivedInternal, long TotalSuspectImagesReceivedExternal) {
                // NewRow creates a row with this table's schema and default values but does not
                // add it. The cast relies on NewRow giving a MailStatisticsRow.
                MailStatisticsRow rowMailStatisticsRow = ((MailStatisticsRow)(this.NewRow()));
                // The array has 90 entries: ID, Sender, ten periods of eight counters (80), and
                // eight totals. The counter at position p (0 to 7) of period k (0 for Today to 9
                // for LastYear) is at index 2 + 8k + p. For example, ThisMonth is period 4, so
                // ThisMonthCleanImagesSentInternal is at index 34 and
                // ThisMonthSuspectImagesReceivedExternal is at 41.
                object[] columnValuesArray = new object[] {
                        null,
                        Sender,
                        TodayCleanImagesSentInternal,
                        TodayCleanImagesSentExternal,
                        TodayCleanImagesReceivedInternal,
                        TodayCleanImagesReceivedExternal,
                        TodaySuspectImagesSentInternal,
                        TodaySuspectImagesSentExternal,
                        TodaySuspectImagesReceivedInternal,
                        TodaySuspectImagesReceivedExternal,
                        YesterdayCleanImagesSentInternal,
                        YesterdayCleanImagesSentExternal,
                        YesterdayCleanImagesReceivedInternal,
                        YesterdayCleanImagesReceivedExternal,
                        YesterdaySuspectImagesSentInternal,
                        YesterdaySuspectImagesSentExternal,
                        YesterdaySuspectImagesReceivedInternal,
                        YesterdaySuspectImagesReceivedExternal,
                        ThisWeekCleanImagesSentInternal,
                        ThisWeekCleanImagesSentExternal,
                        ThisWeekCleanImagesReceivedInternal,
                        ThisWeekCleanImagesReceivedExternal,
                        ThisWeekSuspectImagesSentInternal,
                        ThisWeekSuspectImagesSentExternal,
                        ThisWeekSuspectImagesReceivedInternal,
                        ThisWeekSuspectImagesReceivedExternal,
                        LastWeekCleanImagesSentInternal,
                        LastWeekCleanImagesSentExternal,
                        LastWeekCleanImagesReceivedInternal,
                        LastWeekCleanImagesReceivedExternal,
                        LastWeekSuspectImagesSentInternal,
                        LastWeekSuspectImagesSentExternal,
                        LastWeekSuspectImagesReceivedInternal,
                        LastWeekSuspectImagesReceivedExternal,
                        ThisMonthCleanImagesSentInternal,
                        ThisMonthCleanImagesSentExternal,
                        ThisMonthCleanImagesReceivedInternal,
                        ThisMonthCleanImagesReceivedExternal,
                        ThisMonthSuspectImagesSentInternal,
                        ThisMonthSuspectImagesSentExternal,
                        ThisMonthSuspectImagesReceivedInternal,
                        ThisMonthSuspectImagesReceivedExternal,
                        LastMonthCleanImagesSentInternal,
                        LastMonthCleanImagesSentExternal,
                        LastMonthCleanImagesReceivedInternal,
                        LastMonthCleanImagesReceivedExternal,
                        LastMonthSuspectImagesSentInternal,
                        LastMonthSuspectImagesSentExternal,
                        LastMonthSuspectImagesReceivedInternal,
                        LastMonthSuspectImagesReceivedExternal,
                        ThisQuarterCleanImagesSentInternal,
                        ThisQuarterCleanImagesSentExternal,
                        ThisQuarterCleanImagesReceivedInternal,
                        ThisQuarterCleanImagesReceivedExternal,
                        ThisQuarterSuspectImagesSentInternal,
                        ThisQuarterSuspectImagesSentExternal,
                        ThisQuarterSuspectImagesReceivedInternal,
                        ThisQuarterSuspectImagesReceivedExternal,
                        LastQuarterCleanImagesSentInternal,
                        LastQuarterCleanImagesSentExternal,
                        LastQuarterCleanImagesReceivedInternal,
                        LastQuarterCleanImagesReceivedExternal,
                        LastQuarterSuspectImagesSentInternal,
                        LastQuarterSuspectImagesSentExternal,
                        LastQuarterSuspectImagesReceivedInternal,
                        LastQuarterSuspectImagesReceivedExternal,
                        ThisYearCleanImagesSentInternal,
                        ThisYearCleanImagesSentExternal,
                        ThisYearCleanImagesReceivedInternal,
                        ThisYearCleanImagesReceivedExternal,
                        ThisYearSuspectImagesSentInternal,
                        ThisYearSuspectImagesSentExternal,
                        ThisYearSuspectImagesReceivedInternal,
                        ThisYearSuspectImagesReceivedExternal,
                        LastYearCleanImagesSentInternal,
                        LastYearCleanImagesSentExternal,
                        LastYearCleanImagesReceivedInternal,
                        LastYearCleanImagesReceivedExternal,
                        LastYearSuspectImagesSentInternal,
                        LastYearSuspectImagesSentExternal,
                        LastYearSuspectImagesReceivedInternal,
                        LastYearSuspectImagesReceivedExternal,
                        TotalCleanImagesSentInternal,
                        TotalCleanImagesSentExternal,
                        TotalCleanImagesReceivedInternal,
                        TotalCleanImagesReceivedExternal,
                        TotalSuspectImagesSentInternal,
                        TotalSuspectImagesSentExternal,
                        TotalSuspectImagesReceivedInternal,
                        TotalSuspectImagesReceivedExternal};
                // Setting ItemArray writes every slot in column order, converting each value to
                // the column's type. An array with more entries than there are columns, or a value
                // that cannot be converted, makes ItemArray throw before the row is added.
                rowMailStatisticsRow.ItemArray = columnValuesArray;
                // The row is added only after all values are set, so a failed ItemArray never
                // leaves a half-filled row in the table. Rows.Add can still throw here, for
                // example on a duplicate key.
                this.Rows.Add(rowMailStatisticsRow);
                // Returns the row now in the table, so the caller can read the ID it was given.
                return rowMailStatisticsRow;
            }
            
            /// <summary>
            /// Finds a row by its key value. Rows.Find needs the table to have a primary key and
            /// throws if none is set; the one-item array works because the key is a single column.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
            public MailStatisticsRow FindByID(long ID) {
                // Find returns null when no row has this ID, so callers must check the result
                // before using it.
                return ((MailStatisticsRow)(this.Rows.Find(new object[] {
                            ID})));
            }
            
            /// <summary>
            /// Being able to enumerate the table lets foreach run over it directly, giving the same
            /// rows in the same order as Rows. The items come back as object, so each one has to be
            /// cast to MailStatisticsRow.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                // The enumerator is Rows' own, so adding or removing rows during a foreach over
                // the table has the same effect as doing so while looping over Rows.
                return this.Rows.GetEnumerator();
            }
            
            /// <summary>
            /// Copies the table's schema without its rows and returns a MailStatisticsDataTable
            /// whose cached column fields are set up.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                // base.Clone makes the new table through CreateInstance, so this cast succeeds
                // only because CreateInstance below returns this typed class.
                MailStatisticsDataTable cln = ((MailStatisticsDataTable)(base.Clone()));
                // The cloned columns are new objects, so InitVars must run here to point the
                // clone's column fields at its own columns and not at this table's.
                cln.InitVars();
                return cln;
            }
            
            /// <summary>
            /// Clone and the DataTable copy routines call this to create a new empty table.
            /// Returning this class keeps copies typed; if it returned a plain DataTable, the cast
            /// in Clone would fail.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new MailStatisticsDataTable();
            }
            
            /// <summary>
            /// Caches a reference to every column, looking each up by name. A name that does not
            /// match a column in the table leaves its field null without throwing, so a renamed
            /// column shows up only when something later uses that field. It must run after the
            /// columns exist and again whenever the table's columns are replaced, as Clone does.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
            internal void InitVars() {
                // ID is cached first; it is the column FindByID searches and the one
                // AddMailStatisticsRow leaves unset.
                this.columnID = base.Columns["ID"];
                this.columnSender = base.Columns["Sender"];
                // These lookups depend on the column names, not the column order. The positional
                // order used by AddMailStatisticsRow has to be kept in line separately.
                this.columnTodayCleanImagesSentInternal = base.Columns["TodayCleanImagesSentInternal"];
                this.columnTodayCleanImagesSentExternal = base.Columns["TodayCleanImagesSentExternal"];
                this.columnTodayCleanImagesReceivedInternal = base.Columns["TodayCleanImagesReceivedInternal"];
                this.columnTodayCleanImagesReceivedExternal = base.Columns["TodayCleanImagesReceivedExternal"];
                this.columnTodaySuspectImagesSentInternal = base.Columns["TodaySuspectImagesSentInternal"];
                this.columnTodaySuspectImagesSentExternal = base.Columns["TodaySuspectImagesSentExternal"];
                this.columnTodaySuspectImagesReceivedInternal = base.Columns["TodaySuspectImagesReceivedInternal"];
                this.columnTodaySuspectImagesReceivedExternal = base.Columns["TodaySuspectImagesReceivedExternal"];
                this.columnYesterdayCleanImagesSentInternal = base.Columns["YesterdayCleanImagesSentInternal"];
                this.columnYesterdayCleanImagesSentExternal = base.Columns["YesterdayCleanImagesSentExternal"];
                this.columnYesterdayCleanImagesReceivedInternal = base.Columns["YesterdayCleanImagesReceivedInternal"];
                this.columnYesterdayCleanImagesReceivedExternal = base.Columns["YesterdayCleanImagesReceivedExternal"];
                this.columnYesterdaySuspectImagesSentInternal = base.Columns["YesterdaySuspectImagesSentInternal"];
                this.columnYesterdaySuspectImagesSentExternal = base.Columns["YesterdaySuspectImagesSentExternal"];
                this.columnYesterdaySuspectImagesReceivedInternal = base.Columns["YesterdaySuspectImagesReceivedInternal"];
                this.columnYesterdaySuspectImagesReceivedExternal = base.Columns["YesterdaySuspectImagesReceivedExternal"];
                this.columnThisWeekCleanImagesSentInternal = base.Columns["ThisWeekCleanImagesSentInternal"];
                this.columnThisWeekCleanImagesSentExternal = base.Columns["ThisWeekCleanImagesSentExternal"];
                this.columnThisWeekCleanImagesReceivedInternal = base.Columns["ThisWeekCleanImagesReceivedInternal"];
                this.columnThisWeekCleanImagesReceivedExternal = base.Columns["ThisWeekCleanImagesReceivedExternal"];
                this.columnThisWeekSuspectImagesSentInternal = base.Columns["ThisWeekSuspectImagesSentInternal"];
                this.columnThisWeekSuspectImagesSentExternal = base.Columns["ThisWeekSuspectImagesSentExternal"];
                this.columnThisWeekSuspectImagesReceivedInternal = base.Columns["ThisWeekSuspectImagesReceivedInternal"];
                this.columnThisWeekSuspectImagesReceivedExternal = base.Columns["ThisWeekSuspectImagesReceivedExternal"];
                this.columnLastWeekCleanImagesSentInternal = base.Columns["LastWeekCleanImagesSentInternal"];
                this.columnLastWeekCleanImagesSentExternal = base.Columns["LastWeekCleanImagesSentExternal"];
                this.columnLastWeekCleanImagesReceivedInternal = base.Columns["LastWeekCleanImagesReceivedInternal"];
                this.columnLastWeekCleanImagesReceivedExternal = base.Columns["LastWeekCleanImagesReceivedExternal"];
                this.columnLastWeekSuspectImagesSentInternal = base.Columns["LastWeekSuspectImagesSentInternal"];
                this.columnLastWeekSuspectImagesSentExternal = base.Columns["LastWeekSuspectImagesSentExternal"];
                this.columnLastWeekSuspectImagesReceivedInternal = base.Columns["LastWeekSuspectImagesReceivedInternal"];
                this.columnLastWeekSuspectImagesReceivedExternal = base.Columns["LastWeekSuspectImagesReceivedExternal"];
                this.columnThisMonthCleanImagesSentInternal = base.Columns["ThisMonthCleanImagesSentInternal"];
                this.columnThisMonthCleanImagesSentExternal = base.Columns["ThisMonthCleanImagesSentExternal"];
                this.columnThisMonthCleanImagesReceivedInternal = base.Columns["ThisMonthCleanImagesReceivedInternal"];
                this.columnThisMonthCleanImagesReceivedExternal = base.Columns["ThisMonthCleanImagesReceivedExternal"];
                this.columnThisMonthSuspectImagesSentInternal = base.Columns["ThisMonthSuspectImagesSentInternal"];
                this.columnThisMonthSuspectImagesSentExternal = base.Columns["ThisMonthSuspectImagesSentExternal"];
                this.columnThisMonthSuspectImagesReceivedInternal = base.Columns["ThisMonthSuspectImagesReceivedInternal"];
                this.columnThisMonthSuspectImagesReceivedExternal = base.Columns["ThisMonthSuspectImagesReceivedExternal"];
                this.columnLastMonthCleanImagesSentInternal = base.Columns["LastMonthCleanImagesSentInternal"];
                this.columnLastMonthCleanImagesSentExternal = base.Columns["LastMonthCleanImagesSentExternal"];
                this.columnLastMonthCleanImagesReceivedInternal = base.Columns["LastMonthCleanImagesReceivedInternal"];
                this.columnLastMonthCleanImagesReceivedExternal = base.Columns["LastMonthCleanImagesReceivedExternal"];
                this.columnLastMonthSuspectImagesSentInternal = base.Columns["LastMonthSuspectImagesSentInternal"];
                this.columnLastMonthSuspectImagesSentExternal = base.Columns["LastMonthSuspectImagesSentExternal"];
                this.columnLastMonthSuspectImagesReceivedInternal = base.Columns["LastMonthSuspectImagesReceivedInternal"];
                this.columnLastMonthSuspectImagesReceivedExternal = base.Columns["LastMonthSuspectImagesReceivedExternal"];
                this.columnThisQuarterCleanImagesSentInternal = base.Columns["ThisQuarterCleanImagesSentInternal"];
                this.columnThisQuarterCleanImagesSentExternal = base.Columns["ThisQuarterCleanImagesSentExternal"];
                this.columnThisQuarterCleanImagesReceivedInternal = base.Columns["ThisQuarterCleanImagesReceivedInternal"];
                this.columnThisQuarterCleanImagesReceivedExternal = base.Columns["ThisQuarterCleanImagesReceivedExternal"];
                this.columnThisQuarterSuspectImagesSentInternal = base.Columns["ThisQuarterSuspectImagesSentInternal"];
                this.columnThisQuarterSuspectImagesSentExternal = base.Columns["ThisQuarterSuspectImagesSentExternal"];
                this.columnThisQuarterSuspectImagesReceivedInternal = base.Columns["ThisQuarterSuspectImagesReceivedInternal"];
                this.columnThisQuarterSuspectImagesReceivedExternal = base.Columns["ThisQuarterSuspectImagesReceivedExternal"];
                this.columnLastQuarterCleanImagesSentInternal = base.Columns["LastQuarterCleanImagesSentInternal"];
                this.columnLastQuarterCleanImagesSentExternal = base.Columns["LastQuarterCleanImagesSentExternal"];
                this.columnLastQuarterCleanImagesReceivedInternal = base.Columns["LastQuarterCleanImagesReceivedInternal"];
                this.columnLastQuarterCleanImagesReceivedExternal = base.Columns["LastQuarterCleanImagesReceivedExternal"];
                this.columnLastQuarterSuspectImagesSentInternal = base.Columns["LastQuarterSuspectImagesSentInternal"];
                this.columnLastQuarterSuspectImagesSentExternal = base.Columns["LastQuarterSuspectImagesSentExternal"];
                this.columnLastQuarterSuspectImagesReceivedInternal = base.Columns["LastQuarterSuspectImagesReceivedInternal"];
                this.columnLastQuarterSuspectImagesReceivedExternal = base.Columns["LastQuarterSuspectImagesReceivedExternal"];
                this.columnThisYearCleanImagesSentInternal = base.Columns["ThisYearCleanImagesSentInternal"];
                this.columnThisYearCleanImagesSentExternal = base.Columns["ThisYearCleanImagesSentExternal"];
                this.columnThisYearCleanImagesReceivedInternal = base.Columns["ThisYearCleanImagesReceivedInternal"];
                this.columnThisYearCleanImagesReceivedExternal = base.Columns["ThisYearCleanImagesReceivedExternal"];
                this.columnThisYearSuspectImagesSentInternal = base.Columns["ThisYearSuspectImagesSentInternal"];
                this.columnThisYearSuspectImagesSentExternal = base.Columns["ThisYearSuspectImagesSentExternal"];
                this.columnThisYearSuspectImagesReceivedInternal = base.Columns["ThisYearSuspectImagesReceivedInternal"];
                this.columnThisYearSuspectImagesReceivedExternal = base.Columns["ThisYearSuspectImagesReceivedExternal"];
                this.columnLastYearCleanImagesSentInternal = base.Columns["LastYearCleanImagesSentInternal"];
                this.columnLastYearCleanImagesSentExternal = base.Columns["LastYearCleanImagesSentExternal"];
                this.columnLastYearCleanImagesReceivedInternal = base.Columns["LastYearCleanImagesReceivedInternal"];
                this.columnLastYearCleanImagesReceivedExternal = base.Columns["LastYearCleanImagesReceivedExternal"];
                this.columnLastYearSuspectImagesSentInternal = base.Columns["LastYearSuspectImagesSentInternal"];
                this.columnLastYearSuspectImagesSentExternal = base.Columns["LastYearSuspectImagesSentExternal"];
                this.columnLastYearSuspectImagesReceivedInternal = base.Columns["LastYearSuspectImagesReceivedInternal"];
                this.columnLastYearSuspectImagesReceivedExternal = base.Columns["LastYearSuspectImagesReceivedExternal"];
                // The eight total columns come last, matching the final eight entries of the value
                // array in AddMailStatisticsRow.
                this.columnTotalCleanImagesSentInternal = base.Columns["TotalCleanImagesSentInternal"];
                this.columnTotalCleanImagesSentExternal = base.Columns["TotalCleanImagesSentExternal"];
                this.columnTotalCleanImagesReceivedInternal = base.Columns["TotalCleanImagesReceivedInternal"];
                this.columnTotalCleanImagesReceivedExternal = base.Columns["TotalCleanImagesReceivedExternal"];
                this.columnTotalSuspectImagesSentInternal = base.Columns["TotalSuspectImagesSentInternal"];
                this.columnTotalSuspectImagesSentExternal = base.Columns["TotalSuspectImagesSentExternal"];
                this.columnTotalSuspectImagesReceivedInternal = base.Columns["TotalSuspectImagesReceivedInternal"];
                // After this last assignment every column field is set, so the typed row accessors
                // can be used on this table.
                this.columnTotalSuspectImagesReceivedExternal = base.Columns["TotalSuspectImagesReceivedExternal"];
            }
        }
    }
}
