// The typed DataSet's body (DataSet, tables, lookup rows, relations), written from the rows in
// DataSetSuspiciousMail2*.Designer.cs and the table adapters' column mappings.
#pragma warning disable 1591
namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data {
    using System;
    using System.Data;
    using System.Collections.Generic;

    public partial class DataSetSuspiciousMail2 : DataSet {
        /// <summary>
        /// Typed references to the five tables this DataSet owns. InitClass sets them when the
        /// DataSet is built, and InitVars sets them again after a clone. The public table
        /// properties return these fields directly. If the fields drift from base.Tables, the typed
        /// accessors would point at tables that no longer belong to this DataSet.
        /// </summary>
        private SuspiciousMailDataTable tableSuspiciousMail;
        private SuspiciousMailAttachmentDataTable tableSuspiciousMailAttachment;
        private MailStatisticsDataTable tableMailStatistics;
        private IllicitLevelDataTable tableIllicitLevel;
        private MailDirectionDataTable tableMailDirection;
        /// <summary>
        /// Cached relation objects. InitClass creates them, and InitVars looks them up again by
        /// name, so they always refer to relations in this DataSet's own Relations collection.
        /// </summary>
        private DataRelation relationFK_SuspiciousMail_SuspiciousMailAttachment;
        private DataRelation relationFK_IllicitLevel_SuspiciousMailAttachment;
        private DataRelation relationMailDirection_SuspiciousMail;

        /// <summary>
        /// Builds the whole schema at once: five tables, their keys, and three relations. The
        /// BeginInit/EndInit pair from ISupportInitialize brackets InitClass, so the schema is
        /// complete by the time the constructor returns. DataContext stays null until a caller
        /// assigns it.
        /// </summary>
        public DataSetSuspiciousMail2() {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        /// <summary>The context whose entities these rows are; set by SuspiciousMailDataContext.</summary>
        internal ISuspiciousMessageDataContext DataContext { get; set; }

        /// <summary>
        /// Finds the data context that owns a row by walking from the row to its table, then to the
        /// table's DataSet. It returns null when the table is not part of any DataSet. The cast
        /// assumes the owning DataSet is a DataSetSuspiciousMail2; a row whose table sits in
        /// another DataSet type would throw InvalidCastException here.
        /// </summary>
        private static ISuspiciousMessageDataContext GetDataContext<T>(T row) where T : DataRow {
            return row.Table == null || row.Table.DataSet == null ? null : ((DataSetSuspiciousMail2)row.Table.DataSet).DataContext;
        }
        /// <summary>
        /// Typed table accessors. Each returns the cached field, so after a clone it reflects
        /// whatever InitVars found by name. It is null if that table is absent.
        /// </summary>
        public SuspiciousMailDataTable SuspiciousMail { get { return this.tableSuspiciousMail; } }
        public SuspiciousMailAttachmentDataTable SuspiciousMailAttachment { get { return this.tableSuspiciousMailAttachment; } }
        public MailStatisticsDataTable MailStatistics { get { return this.tableMailStatistics; } }
        public IllicitLevelDataTable IllicitLevel { get { return this.tableIllicitLevel; } }
        public MailDirectionDataTable MailDirection { get { return this.tableMailDirection; } }

        /// <summary>
        /// The base Clone copies only the schema, not the rows. It rebuilds the tables and
        /// relations in the new instance, so the cached typed fields must be refreshed through
        /// InitVars before use. The clone is then given the same DataContext reference as the
        /// source, so rows in the copy resolve to the same context through GetDataContext.
        /// </summary>
        public override DataSet Clone() {
            DataSetSuspiciousMail2 cln = ((DataSetSuspiciousMail2)(base.Clone()));
            cln.InitVars();
            cln.DataContext = this.DataContext;
            return cln;
        }

        /// <summary>
        /// Rebinds every cached table and relation by its schema name. Each table's own InitVars
        /// then rebinds that table's column fields. Renaming a table or relation in InitClass
        /// without changing the matching string here would leave that field null after a clone.
        /// </summary>
        internal void InitVars() {
            // The table indexer returns null for a missing name. The null checks therefore skip
            // column rebinding for absent tables instead of throwing.
            this.tableSuspiciousMail = ((SuspiciousMailDataTable)(base.Tables["SuspiciousMail"]));
            if (this.tableSuspiciousMail != null) this.tableSuspiciousMail.InitVars();
            this.tableSuspiciousMailAttachment = ((SuspiciousMailAttachmentDataTable)(base.Tables["SuspiciousMailAttachment"]));
            if (this.tableSuspiciousMailAttachment != null) this.tableSuspiciousMailAttachment.InitVars();
            this.tableMailStatistics = ((MailStatisticsDataTable)(base.Tables["MailStatistics"]));
            if (this.tableMailStatistics != null) this.tableMailStatistics.InitVars();
            this.tableIllicitLevel = ((IllicitLevelDataTable)(base.Tables["IllicitLevel"]));
            if (this.tableIllicitLevel != null) this.tableIllicitLevel.InitVars();
            this.tableMailDirection = ((MailDirectionDataTable)(base.Tables["MailDirection"]));
            if (this.tableMailDirection != null) this.tableMailDirection.InitVars();
            // Relations looked up by name come back null if the schema lacks them. Nothing here
            // checks for that, so later code using these fields must tolerate null after cloning a
            // partial schema.
            this.relationFK_SuspiciousMail_SuspiciousMailAttachment = this.Relations["FK_SuspiciousMail_SuspiciousMailAttachment"];
            this.relationFK_IllicitLevel_SuspiciousMailAttachment = this.Relations["FK_IllicitLevel_SuspiciousMailAttachment"];
            this.relationMailDirection_SuspiciousMail = this.Relations["MailDirection_SuspiciousMail"];
        }

        /// <summary>
        /// Creates the tables first and the relations after them. A DataRelation can only be added
        /// when both of its tables already belong to this DataSet, so reversing the order would
        /// make Relations.Add throw.
        /// </summary>
        private void InitClass() {
            this.DataSetName = "DataSetSuspiciousMail2";
            // With constraints enforced, adding an attachment row whose non-null SuspiciousMailID
            // has no matching SuspiciousMail row throws. The same holds for duplicate IDs within
            // any table. Bulk loads that arrive child-first need this switched off temporarily.
            this.EnforceConstraints = true;
            // Each table constructor runs its own InitClass, so its columns exist before the
            // relation code below reads IDColumn and the other column properties.
            this.tableSuspiciousMail = new SuspiciousMailDataTable();
            base.Tables.Add(this.tableSuspiciousMail);
            this.tableSuspiciousMailAttachment = new SuspiciousMailAttachmentDataTable();
            base.Tables.Add(this.tableSuspiciousMailAttachment);
            this.tableMailStatistics = new MailStatisticsDataTable();
            base.Tables.Add(this.tableMailStatistics);
            this.tableIllicitLevel = new IllicitLevelDataTable();
            base.Tables.Add(this.tableIllicitLevel);
            this.tableMailDirection = new MailDirectionDataTable();
            base.Tables.Add(this.tableMailDirection);
            // Deleting a mail row deletes its attachment rows, and a new mail ID (from the insert)
            // is carried to its attachments before they are inserted.
            this.relationFK_SuspiciousMail_SuspiciousMailAttachment = new DataRelation("FK_SuspiciousMail_SuspiciousMailAttachment",
                new DataColumn[] { this.tableSuspiciousMail.IDColumn }, new DataColumn[] { this.tableSuspiciousMailAttachment.SuspiciousMailIDColumn }, true);
            // Adding this relation with createConstraints true also installs a
            // ForeignKeyConstraint on SuspiciousMailAttachment.SuspiciousMailID. Parent and child
            // columns must share a type, and both are long here. Changing one column's type alone
            // would make the DataRelation constructor throw.
            this.Relations.Add(this.relationFK_SuspiciousMail_SuspiciousMailAttachment);
            // Passing false creates no constraint. An attachment may hold an IllicitLevelID that
            // has no IllicitLevel row, for example when the lookup table was never filled. The
            // relation then simply yields no parent. Both columns are int.
            this.relationFK_IllicitLevel_SuspiciousMailAttachment = new DataRelation("FK_IllicitLevel_SuspiciousMailAttachment",
                new DataColumn[] { this.tableIllicitLevel.IDColumn }, new DataColumn[] { this.tableSuspiciousMailAttachment.IllicitLevelIDColumn }, false);
            this.Relations.Add(this.relationFK_IllicitLevel_SuspiciousMailAttachment);
            // Also created without a constraint, so a mail row's MailDirectionID need not exist in
            // MailDirection. The relation is used only for navigation. Both key columns are int.
            this.relationMailDirection_SuspiciousMail = new DataRelation("MailDirection_SuspiciousMail",
                new DataColumn[] { this.tableMailDirection.IDColumn }, new DataColumn[] { this.tableSuspiciousMail.MailDirectionIDColumn }, false);
            this.Relations.Add(this.relationMailDirection_SuspiciousMail);
        }

        /// <summary>
        /// Handler shape for typed row-change notifications on SuspiciousMail rows. It receives the
        /// typed event args declared below.
        /// </summary>
        public delegate void SuspiciousMailRowChangeEventHandler(object sender, SuspiciousMailRowChangeEvent e);

        /// <summary>
        /// Carries the typed row and the DataRowAction of one change. Both properties are set only
        /// through the constructor, so a handler cannot swap the row it is told about.
        /// </summary>
        public class SuspiciousMailRowChangeEvent : EventArgs {
            public SuspiciousMailRowChangeEvent(SuspiciousMailRow row, DataRowAction action) { this.Row = row; this.Action = action; }
            public SuspiciousMailRow Row { get; private set; }
            public DataRowAction Action { get; private set; }
        }

        public partial class SuspiciousMailDataTable : DataTable, System.Collections.IEnumerable {
            /// <summary>
            /// Cached column objects. InitClass fills them when the table is built, and InitVars
            /// re-reads them by name after a clone. The row classes and the DataSet's relations
            /// read columns through the public properties below.
            /// </summary>
            private DataColumn columnID;
            private DataColumn columnAddedWhen;
            private DataColumn columnSentDate;
            private DataColumn columnSubject;
            private DataColumn columnBodyText;
            private DataColumn columnMailDirectionID;
            private DataColumn columnSize;
            private DataColumn columnRecipientList;
            private DataColumn columnIsQuarantined;
            private DataColumn columnFrom;
            private DataColumn columnAttachmentCount;
            /// <summary>
            /// Column accessors used by the typed rows and by the DataSet's relations. After a
            /// clone they return whatever InitVars found under each column name.
            /// </summary>
            public DataColumn IDColumn { get { return this.columnID; } }
            public DataColumn AddedWhenColumn { get { return this.columnAddedWhen; } }
            public DataColumn SentDateColumn { get { return this.columnSentDate; } }
            public DataColumn SubjectColumn { get { return this.columnSubject; } }
            public DataColumn BodyTextColumn { get { return this.columnBodyText; } }
            public DataColumn MailDirectionIDColumn { get { return this.columnMailDirectionID; } }
            public DataColumn SizeColumn { get { return this.columnSize; } }
            public DataColumn RecipientListColumn { get { return this.columnRecipientList; } }
            public DataColumn IsQuarantinedColumn { get { return this.columnIsQuarantined; } }
            public DataColumn FromColumn { get { return this.columnFrom; } }
            public DataColumn AttachmentCountColumn { get { return this.columnAttachmentCount; } }

            /// <summary>
            /// Setting TableName before InitClass matters: the DataSet's InitVars and the base
            /// Tables indexer find this table as "SuspiciousMail".
            /// </summary>
            public SuspiciousMailDataTable() {
                this.TableName = "SuspiciousMail";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// Counts all rows in Rows, including rows marked Deleted but not yet accepted.
            /// </summary>
            public int Count { get { return this.Rows.Count; } }

            /// <summary>
            /// Casts the untyped row at that position. An index outside 0 to Count-1 throws from
            /// the Rows collection.
            /// </summary>
            public SuspiciousMailRow this[int index] { get { return ((SuspiciousMailRow)(this.Rows[index])); } }

            /// <summary>
            /// Returns a detached row built through NewRowFromBuilder, so it is already a
            /// SuspiciousMailRow. The row must still be added with AddSuspiciousMailRow before it
            /// takes part in constraints or relations.
            /// </summary>
            public SuspiciousMailRow NewSuspiciousMailRow() { return ((SuspiciousMailRow)(this.NewRow())); }

            /// <summary>
            /// Rows.Remove deletes the row and accepts that change at once, so the row is detached
            /// with no Deleted state left behind. Use the row's Delete instead when the deletion
            /// must later reach the database through an adapter.
            /// </summary>
            public void RemoveSuspiciousMailRow(SuspiciousMailRow row) { this.Rows.Remove(row); }

            /// <summary>
            /// Adding runs the unique ID constraint. It also checks the row's MailDirectionID
            /// against nothing, because that relation has no constraint.
            /// </summary>
            public void AddSuspiciousMailRow(SuspiciousMailRow row) { this.Rows.Add(row); }

            /// <summary>
            /// The base class calls this for every new row, including rows created while loading.
            /// This is why every row in the table is a SuspiciousMailRow and the casts elsewhere in
            /// the table hold.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SuspiciousMailRow(builder); }

            /// <summary>
            /// Reports the typed row class to the base DataTable, which uses it when it needs the
            /// row type, for example to build row arrays.
            /// </summary>
            protected override Type GetRowType() { return typeof(SuspiciousMailRow); }

            /// <summary>
            /// Rows.Find works because Constraint1 made ID the primary key. It returns null when no
            /// row has that ID; for example, FindByID(-1) finds only the first row added locally.
            /// </summary>
            public SuspiciousMailRow FindByID(long ID) { return ((SuspiciousMailRow)(this.Rows.Find(new object[] { ID }))); }

            /// <summary>
            /// Enumerates the untyped Rows collection. Items come back as DataRow and need casting
            /// to SuspiciousMailRow.
            /// </summary>
            public virtual System.Collections.IEnumerator GetEnumerator() { return this.Rows.GetEnumerator(); }

            /// <summary>
            /// The base Clone creates the new table through CreateInstance and then copies the
            /// schema into it. InitVars refreshes the column fields so they refer to the copy's
            /// columns rather than this table's.
            /// </summary>
            public override DataTable Clone() {
                SuspiciousMailDataTable cln = ((SuspiciousMailDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            /// <summary>
            /// The base class needs this so clones and other copies are SuspiciousMailDataTable
            /// instances, not plain DataTables.
            /// </summary>
            protected override DataTable CreateInstance() { return new SuspiciousMailDataTable(); }

            /// <summary>
            /// Column names here must match those used in InitClass exactly. A missing name leaves
            /// its field null, and every property reading that column then fails.
            /// </summary>
            internal void InitVars() {
                this.columnID = base.Columns["ID"];
                this.columnAddedWhen = base.Columns["AddedWhen"];
                this.columnSentDate = base.Columns["SentDate"];
                this.columnSubject = base.Columns["Subject"];
                this.columnBodyText = base.Columns["BodyText"];
                this.columnMailDirectionID = base.Columns["MailDirectionID"];
                this.columnSize = base.Columns["Size"];
                this.columnRecipientList = base.Columns["RecipientList"];
                this.columnIsQuarantined = base.Columns["IsQuarantined"];
                this.columnFrom = base.Columns["From"];
                this.columnAttachmentCount = base.Columns["AttachmentCount"];
            }

            /// <summary>
            /// Defines eleven columns and makes ID an auto-numbered primary key.
            /// MappingType.Element makes each column serialize as a child element in DataSet XML.
            /// </summary>
            private void InitClass() {
                this.columnID = new DataColumn("ID", typeof(long), null, MappingType.Element);
                base.Columns.Add(this.columnID);
                this.columnAddedWhen = new DataColumn("AddedWhen", typeof(System.DateTime), null, MappingType.Element);
                base.Columns.Add(this.columnAddedWhen);
                this.columnSentDate = new DataColumn("SentDate", typeof(System.DateTime), null, MappingType.Element);
                base.Columns.Add(this.columnSentDate);
                this.columnSubject = new DataColumn("Subject", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnSubject);
                this.columnBodyText = new DataColumn("BodyText", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnBodyText);
                this.columnMailDirectionID = new DataColumn("MailDirectionID", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnMailDirectionID);
                this.columnSize = new DataColumn("Size", typeof(long), null, MappingType.Element);
                base.Columns.Add(this.columnSize);
                this.columnRecipientList = new DataColumn("RecipientList", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnRecipientList);
                this.columnIsQuarantined = new DataColumn("IsQuarantined", typeof(bool), null, MappingType.Element);
                base.Columns.Add(this.columnIsQuarantined);
                this.columnFrom = new DataColumn("From", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnFrom);
                this.columnAttachmentCount = new DataColumn("AttachmentCount", typeof(long), null, MappingType.Element);
                base.Columns.Add(this.columnAttachmentCount);
                // The true argument makes this constraint the table's primary key. FindByID
                // depends on that, and so does the parent side of the attachment relation.
                this.Constraints.Add(new UniqueConstraint("Constraint1", new DataColumn[] { this.columnID }, true));
                // The seed and the step are both -1, so rows created locally get IDs -1, -2, -3
                // and so on. These never collide with the positive keys held elsewhere. The
                // cascading relation then carries a replaced ID on to the attachments.
                this.columnID.AutoIncrement = true;
                this.columnID.AutoIncrementSeed = -1;
                this.columnID.AutoIncrementStep = -1;
                // ID may never be null, which the primary key requires anyway. With AutoIncrement
                // on, new rows always receive a value, so this only rejects an explicit null
                // assignment.
                this.columnID.AllowDBNull = false;
                this.columnID.Unique = true;
            }
        }

        /// <summary>
        /// Handler shape for typed change notifications on attachment rows.
        /// </summary>
        public delegate void SuspiciousMailAttachmentRowChangeEventHandler(object sender, SuspiciousMailAttachmentRowChangeEvent e);

        /// <summary>
        /// Typed event args for an attachment row and its DataRowAction. The properties are fixed
        /// at construction.
        /// </summary>
        public class SuspiciousMailAttachmentRowChangeEvent : EventArgs {
            public SuspiciousMailAttachmentRowChangeEvent(SuspiciousMailAttachmentRow row, DataRowAction action) { this.Row = row; this.Action = action; }
            public SuspiciousMailAttachmentRow Row { get; private set; }
            public DataRowAction Action { get; private set; }
        }

        public partial class SuspiciousMailAttachmentDataTable : DataTable, System.Collections.IEnumerable {
            /// <summary>
            /// Cached attachment column objects, set by InitClass and refreshed by InitVars after a
            /// clone.
            /// </summary>
            private DataColumn columnID;
            /// <summary>
            /// The child end of the cascading relation to SuspiciousMail.ID. It has to stay long,
            /// like that column.
            /// </summary>
            private DataColumn columnSuspiciousMailID;
            private DataColumn columnAddedWhen;
            private DataColumn columnOriginalFileName;
            private DataColumn columnContentType;
            /// <summary>
            /// The child end of the constraint-free relation to IllicitLevel.ID. It has to stay
            /// int, like that column.
            /// </summary>
            private DataColumn columnIllicitLevelID;
            /// <summary>
            /// Score is stored as a 16-bit value, so assigned numbers must fit the short range of
            /// -32768 to 32767. A value such as 40000 fails conversion on assignment.
            /// </summary>
            private DataColumn columnScore;
            private DataColumn columnSize;
            public DataColumn IDColumn { get { return this.columnID; } }
            public DataColumn SuspiciousMailIDColumn { get { return this.columnSuspiciousMailID; } }
            public DataColumn AddedWhenColumn { get { return this.columnAddedWhen; } }
            public DataColumn OriginalFileNameColumn { get { return this.columnOriginalFileName; } }
            public DataColumn ContentTypeColumn { get { return this.columnContentType; } }
            public DataColumn IllicitLevelIDColumn { get { return this.columnIllicitLevelID; } }
            public DataColumn ScoreColumn { get { return this.columnScore; } }
            public DataColumn SizeColumn { get { return this.columnSize; } }

            /// <summary>
            /// The table registers as "SuspiciousMailAttachment", the name InitVars and the first
            /// two relations depend on.
            /// </summary>
            public SuspiciousMailAttachmentDataTable() {
                this.TableName = "SuspiciousMailAttachment";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// Counts every row in Rows, including rows in the Deleted state.
            /// </summary>
            public int Count { get { return this.Rows.Count; } }

            public SuspiciousMailAttachmentRow this[int index] { get { return ((SuspiciousMailAttachmentRow)(this.Rows[index])); } }

            /// <summary>
            /// Returns a detached typed row with the next negative ID already assigned. Its
            /// SuspiciousMailID must point to an existing mail row or be left null, or adding it
            /// fails while constraints are enforced.
            /// </summary>
            public SuspiciousMailAttachmentRow NewSuspiciousMailAttachmentRow() { return ((SuspiciousMailAttachmentRow)(this.NewRow())); }

            /// <summary>
            /// Removes the row outright, with no Deleted state for an adapter to see. Notifications
            /// still pass through the overrides below.
            /// </summary>
            public void RemoveSuspiciousMailAttachmentRow(SuspiciousMailAttachmentRow row) { this.Rows.Remove(row); }

            /// <summary>
            /// Adding raises RowChanged with the Add action. If EnableNotifications is true and the
            /// row has a parent mail row, that mail row is told about the new attachment.
            /// </summary>
            public void AddSuspiciousMailAttachmentRow(SuspiciousMailAttachmentRow row) { this.Rows.Add(row); }

            /// <summary>
            /// Ensures each row the base class creates is a SuspiciousMailAttachmentRow. The casts
            /// in OnRowChanged and OnRowDeleting rely on that.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SuspiciousMailAttachmentRow(builder); }

            /// <summary>
            /// Tells the base table which row type it holds.
            /// </summary>
            protected override Type GetRowType() { return typeof(SuspiciousMailAttachmentRow); }

            /// <summary>
            /// Primary-key lookup. It returns null for an unknown ID.
            /// </summary>
            public SuspiciousMailAttachmentRow FindByID(long ID) { return ((SuspiciousMailAttachmentRow)(this.Rows.Find(new object[] { ID }))); }

            public virtual System.Collections.IEnumerator GetEnumerator() { return this.Rows.GetEnumerator(); }

            /// <summary>
            /// Same clone pattern as the mail table: copy the schema through CreateInstance, then
            /// rebind the column fields to the copy's columns.
            /// </summary>
            public override DataTable Clone() {
                SuspiciousMailAttachmentDataTable cln = ((SuspiciousMailAttachmentDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            /// <summary>
            /// Makes base-class copies of this table keep the typed class.
            /// </summary>
            protected override DataTable CreateInstance() { return new SuspiciousMailAttachmentDataTable(); }

            /// <summary>
            /// Rebinds all eight attachment columns by name. The names must match InitClass.
            /// </summary>
            internal void InitVars() {
                this.columnID = base.Columns["ID"];
                this.columnSuspiciousMailID = base.Columns["SuspiciousMailID"];
                this.columnAddedWhen = base.Columns["AddedWhen"];
                this.columnOriginalFileName = base.Columns["OriginalFileName"];
                this.columnContentType = base.Columns["ContentType"];
                this.columnIllicitLevelID = base.Columns["IllicitLevelID"];
                this.columnScore = base.Columns["Score"];
                this.columnSize = base.Columns["Size"];
            }

            /// <summary>
            /// Defines eight columns. ID is auto-numbered and serves as the primary key in the same
            /// way as the mail table's ID.
            /// </summary>
            private void InitClass() {
                this.columnID = new DataColumn("ID", typeof(long), null, MappingType.Element);
                base.Columns.Add(this.columnID);
                this.columnSuspiciousMailID = new DataColumn("SuspiciousMailID", typeof(long), null, MappingType.Element);
                base.Columns.Add(this.columnSuspiciousMailID);
                this.columnAddedWhen = new DataColumn("AddedWhen", typeof(System.DateTime), null, MappingType.Element);
                base.Columns.Add(this.columnAddedWhen);
                this.columnOriginalFileName = new DataColumn("OriginalFileName", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnOriginalFileName);
                this.columnContentType = new DataColumn("ContentType", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnContentType);
                this.columnIllicitLevelID = new DataColumn("IllicitLevelID", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnIllicitLevelID);
                this.columnScore = new DataColumn("Score", typeof(short), null, MappingType.Element);
                base.Columns.Add(this.columnScore);
                this.columnSize = new DataColumn("Size", typeof(long), null, MappingType.Element);
                base.Columns.Add(this.columnSize);
                // The true argument makes ID the primary key. This is what gives FindByID its
                // lookup.
                this.Constraints.Add(new UniqueConstraint("Constraint1", new DataColumn[] { this.columnID }, true));
                // New attachment rows get -1, -2, -3 and so on, so unsaved attachments are told
                // apart from stored ones by their sign.
                this.columnID.AutoIncrement = true;
                this.columnID.AutoIncrementSeed = -1;
                this.columnID.AutoIncrementStep = -1;
                this.columnID.AllowDBNull = false;
                this.columnID.Unique = true;
            }

            /// <summary>While true, row changes are passed on to the owning mail row's attachment list.</summary>
            public bool EnableNotifications { get; set; }

            /// <summary>
            /// The base call comes first, so ordinary RowChanged subscribers see the change before
            /// the parent mail row does. Every change action passes through here, including Add,
            /// Change, Commit and Rollback.
            /// </summary>
            protected override void OnRowChanged(DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                var attachment = (SuspiciousMailAttachmentRow)e.Row;
                // A detached row no longer belongs to the table, so it is skipped. Rows without a
                // parent mail row have no attachment list to update. With EnableNotifications
                // false, for example during bulk loading, nothing is forwarded at all.
                if (this.EnableNotifications && attachment.RowState != DataRowState.Detached && attachment.SuspiciousMailRow != null) {
                    attachment.SuspiciousMailRow.NotifyAttachmentRowChanged(this, e.Action, attachment);
                }
            }

            /// <summary>
            /// Runs before the row is marked Deleted. At that point the row still has its current
            /// values and can still reach its parent, which is why this override, unlike
            /// OnRowChanged, does not check for a detached state.
            /// </summary>
            protected override void OnRowDeleting(DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                var attachment = (SuspiciousMailAttachmentRow)e.Row;
                // Only the parent mail row is told. Other parents, such as the illicit level row,
                // receive nothing.
                if (this.EnableNotifications && attachment.SuspiciousMailRow != null) {
                    attachment.SuspiciousMailRow.NotifyAttachmentRowDeleting(this, e.Action, attachment);
                }
            }
        }

        /// <summary>
        /// Handler shape used by the three private handler fields of MailStatisticsDataTable.
        /// </summary>
        public delegate void MailStatisticsRowChangeEventHandler(object sender, MailStatisticsRowChangeEvent e);

        /// <summary>
        /// Typed event args pairing a MailStatisticsRow with its DataRowAction.
        /// </summary>
        public class MailStatisticsRowChangeEvent : EventArgs {
            public MailStatisticsRowChangeEvent(MailStatisticsRow row, DataRowAction action) { this.Row = row; this.Action = action; }
            public MailStatisticsRow Row { get; private set; }
            public DataRowAction Action { get; private set; }
        }

        public partial class MailStatisticsDataTable : DataTable, System.Collections.IEnumerable {
            /// <summary>
            /// Column fields for one row per sender. For each of nine periods (Today, Yesterday,
            /// ThisWeek, LastWeek, ThisMonth, LastMonth, ThisQuarter, LastQuarter, ThisYear,
            /// LastYear) plus a Total group, there are eight counters. They cover clean and suspect
            /// images, sent and received, and internal and external mail, so each period adds 8
            /// columns; Total brings the count to 88 counters besides ID and Sender.
            /// </summary>
            private DataColumn columnID;
            private DataColumn columnSender;
            private DataColumn columnTodayCleanImagesSentInternal;
            private DataColumn columnTodayCleanImagesSentExternal;
            private DataColumn columnTodayCleanImagesReceivedInternal;
            private DataColumn columnTodayCleanImagesReceivedExternal;
            private DataColumn columnTodaySuspectImagesSentInternal;
            private DataColumn columnTodaySuspectImagesSentExternal;
            private DataColumn columnTodaySuspectImagesReceivedInternal;
            private DataColumn columnTodaySuspectImagesReceivedExternal;
            private DataColumn columnYesterdayCleanImagesSentInternal;
            private DataColumn columnYesterdayCleanImagesSentExternal;
            private DataColumn columnYesterdayCleanImagesReceivedInternal;
            private DataColumn columnYesterdayCleanImagesReceivedExternal;
            private DataColumn columnYesterdaySuspectImagesSentInternal;
            private DataColumn columnYesterdaySuspectImagesSentExternal;
            private DataColumn columnYesterdaySuspectImagesReceivedInternal;
            private DataColumn columnYesterdaySuspectImagesReceivedExternal;
            private DataColumn columnThisWeekCleanImagesSentInternal;
            private DataColumn columnThisWeekCleanImagesSentExternal;
            private DataColumn columnThisWeekCleanImagesReceivedInternal;
            private DataColumn columnThisWeekCleanImagesReceivedExternal;
            private DataColumn columnThisWeekSuspectImagesSentInternal;
            private DataColumn columnThisWeekSuspectImagesSentExternal;
            private DataColumn columnThisWeekSuspectImagesReceivedInternal;
            private DataColumn columnThisWeekSuspectImagesReceivedExternal;
            private DataColumn columnLastWeekCleanImagesSentInternal;
            private DataColumn columnLastWeekCleanImagesSentExternal;
            private DataColumn columnLastWeekCleanImagesReceivedInternal;
            private DataColumn columnLastWeekCleanImagesReceivedExternal;
            private DataColumn columnLastWeekSuspectImagesSentInternal;
            private DataColumn columnLastWeekSuspectImagesSentExternal;
            private DataColumn columnLastWeekSuspectImagesReceivedInternal;
            private DataColumn columnLastWeekSuspectImagesReceivedExternal;
            private DataColumn columnThisMonthCleanImagesSentInternal;
            private DataColumn columnThisMonthCleanImagesSentExternal;
            private DataColumn columnThisMonthCleanImagesReceivedInternal;
            private DataColumn columnThisMonthCleanImagesReceivedExternal;
            private DataColumn columnThisMonthSuspectImagesSentInternal;
            private DataColumn columnThisMonthSuspectImagesSentExternal;
            private DataColumn columnThisMonthSuspectImagesReceivedInternal;
            private DataColumn columnThisMonthSuspectImagesReceivedExternal;
            private DataColumn columnLastMonthCleanImagesSentInternal;
            private DataColumn columnLastMonthCleanImagesSentExternal;
            private DataColumn columnLastMonthCleanImagesReceivedInternal;
            private DataColumn columnLastMonthCleanImagesReceivedExternal;
            private DataColumn columnLastMonthSuspectImagesSentInternal;
            private DataColumn columnLastMonthSuspectImagesSentExternal;
            private DataColumn columnLastMonthSuspectImagesReceivedInternal;
            private DataColumn columnLastMonthSuspectImagesReceivedExternal;
            private DataColumn columnThisQuarterCleanImagesSentInternal;
            private DataColumn columnThisQuarterCleanImagesSentExternal;
            private DataColumn columnThisQuarterCleanImagesReceivedInternal;
            private DataColumn columnThisQuarterCleanImagesReceivedExternal;
            private DataColumn columnThisQuarterSuspectImagesSentInternal;
            private DataColumn columnThisQuarterSuspectImagesSentExternal;
            private DataColumn columnThisQuarterSuspectImagesReceivedInternal;
            private DataColumn columnThisQuarterSuspectImagesReceivedExternal;
            private DataColumn columnLastQuarterCleanImagesSentInternal;
            private DataColumn columnLastQuarterCleanImagesSentExternal;
            private DataColumn columnLastQuarterCleanImagesReceivedInternal;
            private DataColumn columnLastQuarterCleanImagesReceivedExternal;
            private DataColumn columnLastQuarterSuspectImagesSentInternal;
            private DataColumn columnLastQuarterSuspectImagesSentExternal;
            private DataColumn columnLastQuarterSuspectImagesReceivedInternal;
            private DataColumn columnLastQuarterSuspectImagesReceivedExternal;
            private DataColumn columnThisYearCleanImagesSentInternal;
            private DataColumn columnThisYearCleanImagesSentExternal;
            private DataColumn columnThisYearCleanImagesReceivedInternal;
            private DataColumn columnThisYearCleanImagesReceivedExternal;
            private DataColumn columnThisYearSuspectImagesSentInternal;
            private DataColumn columnThisYearSuspectImagesSentExternal;
            private DataColumn columnThisYearSuspectImagesReceivedInternal;
            private DataColumn columnThisYearSuspectImagesReceivedExternal;
            private DataColumn columnLastYearCleanImagesSentInternal;
            private DataColumn columnLastYearCleanImagesSentExternal;
            private DataColumn columnLastYearCleanImagesReceivedInternal;
            private DataColumn columnLastYearCleanImagesReceivedExternal;
            private DataColumn columnLastYearSuspectImagesSentInternal;
            private DataColumn columnLastYearSuspectImagesSentExternal;
            private DataColumn columnLastYearSuspectImagesReceivedInternal;
            private DataColumn columnLastYearSuspectImagesReceivedExternal;
            private DataColumn columnTotalCleanImagesSentInternal;
            private DataColumn columnTotalCleanImagesSentExternal;
            private DataColumn columnTotalCleanImagesReceivedInternal;
            private DataColumn columnTotalCleanImagesReceivedExternal;
            private DataColumn columnTotalSuspectImagesSentInternal;
            private DataColumn columnTotalSuspectImagesSentExternal;
            private DataColumn columnTotalSuspectImagesReceivedInternal;
            private DataColumn columnTotalSuspectImagesReceivedExternal;
            /// <summary>
            /// Column accessors that MailStatisticsRow reads through its own table reference. Each
            /// property is named after its field with Column appended.
            /// </summary>
            public DataColumn IDColumn { get { return this.columnID; } }
            public DataColumn SenderColumn { get { return this.columnSender; } }
            public DataColumn TodayCleanImagesSentInternalColumn { get { return this.columnTodayCleanImagesSentInternal; } }
            public DataColumn TodayCleanImagesSentExternalColumn { get { return this.columnTodayCleanImagesSentExternal; } }
            public DataColumn TodayCleanImagesReceivedInternalColumn { get { return this.columnTodayCleanImagesReceivedInternal; } }
            public DataColumn TodayCleanImagesReceivedExternalColumn { get { return this.columnTodayCleanImagesReceivedExternal; } }
            public DataColumn TodaySuspectImagesSentInternalColumn { get { return this.columnTodaySuspectImagesSentInternal; } }
            public DataColumn TodaySuspectImagesSentExternalColumn { get { return this.columnTodaySuspectImagesSentExternal; } }
            public DataColumn TodaySuspectImagesReceivedInternalColumn { get { return this.columnTodaySuspectImagesReceivedInternal; } }
            public DataColumn TodaySuspectImagesReceivedExternalColumn { get { return this.columnTodaySuspectImagesReceivedExternal; } }
            public DataColumn YesterdayCleanImagesSentInternalColumn { get { return this.columnYesterdayCleanImagesSentInternal; } }
            public DataColumn YesterdayCleanImagesSentExternalColumn { get { return this.columnYesterdayCleanImagesSentExternal; } }
            public DataColumn YesterdayCleanImagesReceivedInternalColumn { get { return this.columnYesterdayCleanImagesReceivedInternal; } }
            public DataColumn YesterdayCleanImagesReceivedExternalColumn { get { return this.columnYesterdayCleanImagesReceivedExternal; } }
            public DataColumn YesterdaySuspectImagesSentInternalColumn { get { return this.columnYesterdaySuspectImagesSentInternal; } }
            public DataColumn YesterdaySuspectImagesSentExternalColumn { get { return this.columnYesterdaySuspectImagesSentExternal; } }
            public DataColumn YesterdaySuspectImagesReceivedInternalColumn { get { return this.columnYesterdaySuspectImagesReceivedInternal; } }
            public DataColumn YesterdaySuspectImagesReceivedExternalColumn { get { return this.columnYesterdaySuspectImagesReceivedExternal; } }
            public DataColumn ThisWeekCleanImagesSentInternalColumn { get { return this.columnThisWeekCleanImagesSentInternal; } }
            public DataColumn ThisWeekCleanImagesSentExternalColumn { get { return this.columnThisWeekCleanImagesSentExternal; } }
            public DataColumn ThisWeekCleanImagesReceivedInternalColumn { get { return this.columnThisWeekCleanImagesReceivedInternal; } }
            public DataColumn ThisWeekCleanImagesReceivedExternalColumn { get { return this.columnThisWeekCleanImagesReceivedExternal; } }
            public DataColumn ThisWeekSuspectImagesSentInternalColumn { get { return this.columnThisWeekSuspectImagesSentInternal; } }
            public DataColumn ThisWeekSuspectImagesSentExternalColumn { get { return this.columnThisWeekSuspectImagesSentExternal; } }
            public DataColumn ThisWeekSuspectImagesReceivedInternalColumn { get { return this.columnThisWeekSuspectImagesReceivedInternal; } }
            public DataColumn ThisWeekSuspectImagesReceivedExternalColumn { get { return this.columnThisWeekSuspectImagesReceivedExternal; } }
            public DataColumn LastWeekCleanImagesSentInternalColumn { get { return this.columnLastWeekCleanImagesSentInternal; } }
            public DataColumn LastWeekCleanImagesSentExternalColumn { get { return this.columnLastWeekCleanImagesSentExternal; } }
            public DataColumn LastWeekCleanImagesReceivedInternalColumn { get { return this.columnLastWeekCleanImagesReceivedInternal; } }
            public DataColumn LastWeekCleanImagesReceivedExternalColumn { get { return this.columnLastWeekCleanImagesReceivedExternal; } }
            public DataColumn LastWeekSuspectImagesSentInternalColumn { get { return this.columnLastWeekSuspectImagesSentInternal; } }
            public DataColumn LastWeekSuspectImagesSentExternalColumn { get { return this.columnLastWeekSuspectImagesSentExternal; } }
            public DataColumn LastWeekSuspectImagesReceivedInternalColumn { get { return this.columnLastWeekSuspectImagesReceivedInternal; } }
            public DataColumn LastWeekSuspectImagesReceivedExternalColumn { get { return this.columnLastWeekSuspectImagesReceivedExternal; } }
            public DataColumn ThisMonthCleanImagesSentInternalColumn { get { return this.columnThisMonthCleanImagesSentInternal; } }
            public DataColumn ThisMonthCleanImagesSentExternalColumn { get { return this.columnThisMonthCleanImagesSentExternal; } }
            public DataColumn ThisMonthCleanImagesReceivedInternalColumn { get { return this.columnThisMonthCleanImagesReceivedInternal; } }
            public DataColumn ThisMonthCleanImagesReceivedExternalColumn { get { return this.columnThisMonthCleanImagesReceivedExternal; } }
            public DataColumn ThisMonthSuspectImagesSentInternalColumn { get { return this.columnThisMonthSuspectImagesSentInternal; } }
            public DataColumn ThisMonthSuspectImagesSentExternalColumn { get { return this.columnThisMonthSuspectImagesSentExternal; } }
            public DataColumn ThisMonthSuspectImagesReceivedInternalColumn { get { return this.columnThisMonthSuspectImagesReceivedInternal; } }
            public DataColumn ThisMonthSuspectImagesReceivedExternalColumn { get { return this.columnThisMonthSuspectImagesReceivedExternal; } }
            public DataColumn LastMonthCleanImagesSentInternalColumn { get { return this.columnLastMonthCleanImagesSentInternal; } }
            public DataColumn LastMonthCleanImagesSentExternalColumn { get { return this.columnLastMonthCleanImagesSentExternal; } }
            public DataColumn LastMonthCleanImagesReceivedInternalColumn { get { return this.columnLastMonthCleanImagesReceivedInternal; } }
            public DataColumn LastMonthCleanImagesReceivedExternalColumn { get { return this.columnLastMonthCleanImagesReceivedExternal; } }
            public DataColumn LastMonthSuspectImagesSentInternalColumn { get { return this.columnLastMonthSuspectImagesSentInternal; } }
            public DataColumn LastMonthSuspectImagesSentExternalColumn { get { return this.columnLastMonthSuspectImagesSentExternal; } }
            public DataColumn LastMonthSuspectImagesReceivedInternalColumn { get { return this.columnLastMonthSuspectImagesReceivedInternal; } }
            public DataColumn LastMonthSuspectImagesReceivedExternalColumn { get { return this.columnLastMonthSuspectImagesReceivedExternal; } }
            public DataColumn ThisQuarterCleanImagesSentInternalColumn { get { return this.columnThisQuarterCleanImagesSentInternal; } }
            public DataColumn ThisQuarterCleanImagesSentExternalColumn { get { return this.columnThisQuarterCleanImagesSentExternal; } }
            public DataColumn ThisQuarterCleanImagesReceivedInternalColumn { get { return this.columnThisQuarterCleanImagesReceivedInternal; } }
            public DataColumn ThisQuarterCleanImagesReceivedExternalColumn { get { return this.columnThisQuarterCleanImagesReceivedExternal; } }
            public DataColumn ThisQuarterSuspectImagesSentInternalColumn { get { return this.columnThisQuarterSuspectImagesSentInternal; } }
            public DataColumn ThisQuarterSuspectImagesSentExternalColumn { get { return this.columnThisQuarterSuspectImagesSentExternal; } }
            public DataColumn ThisQuarterSuspectImagesReceivedInternalColumn { get { return this.columnThisQuarterSuspectImagesReceivedInternal; } }
            public DataColumn ThisQuarterSuspectImagesReceivedExternalColumn { get { return this.columnThisQuarterSuspectImagesReceivedExternal; } }
            public DataColumn LastQuarterCleanImagesSentInternalColumn { get { return this.columnLastQuarterCleanImagesSentInternal; } }
            public DataColumn LastQuarterCleanImagesSentExternalColumn { get { return this.columnLastQuarterCleanImagesSentExternal; } }
            public DataColumn LastQuarterCleanImagesReceivedInternalColumn { get { return this.columnLastQuarterCleanImagesReceivedInternal; } }
            public DataColumn LastQuarterCleanImagesReceivedExternalColumn { get { return this.columnLastQuarterCleanImagesReceivedExternal; } }
            public DataColumn LastQuarterSuspectImagesSentInternalColumn { get { return this.columnLastQuarterSuspectImagesSentInternal; } }
            public DataColumn LastQuarterSuspectImagesSentExternalColumn { get { return this.columnLastQuarterSuspectImagesSentExternal; } }
            public DataColumn LastQuarterSuspectImagesReceivedInternalColumn { get { return this.columnLastQuarterSuspectImagesReceivedInternal; } }
            public DataColumn LastQuarterSuspectImagesReceivedExternalColumn { get { return this.columnLastQuarterSuspectImagesReceivedExternal; } }
            public DataColumn ThisYearCleanImagesSentInternalColumn { get { return this.columnThisYearCleanImagesSentInternal; } }
            public DataColumn ThisYearCleanImagesSentExternalColumn { get { return this.columnThisYearCleanImagesSentExternal; } }
            public DataColumn ThisYearCleanImagesReceivedInternalColumn { get { return this.columnThisYearCleanImagesReceivedInternal; } }
            public DataColumn ThisYearCleanImagesReceivedExternalColumn { get { return this.columnThisYearCleanImagesReceivedExternal; } }
            public DataColumn ThisYearSuspectImagesSentInternalColumn { get { return this.columnThisYearSuspectImagesSentInternal; } }
            public DataColumn ThisYearSuspectImagesSentExternalColumn { get { return this.columnThisYearSuspectImagesSentExternal; } }
            public DataColumn ThisYearSuspectImagesReceivedInternalColumn { get { return this.columnThisYearSuspectImagesReceivedInternal; } }
            public DataColumn ThisYearSuspectImagesReceivedExternalColumn { get { return this.columnThisYearSuspectImagesReceivedExternal; } }
            public DataColumn LastYearCleanImagesSentInternalColumn { get { return this.columnLastYearCleanImagesSentInternal; } }
            public DataColumn LastYearCleanImagesSentExternalColumn { get { return this.columnLastYearCleanImagesSentExternal; } }
            public DataColumn LastYearCleanImagesReceivedInternalColumn { get { return this.columnLastYearCleanImagesReceivedInternal; } }
            public DataColumn LastYearCleanImagesReceivedExternalColumn { get { return this.columnLastYearCleanImagesReceivedExternal; } }
            public DataColumn LastYearSuspectImagesSentInternalColumn { get { return this.columnLastYearSuspectImagesSentInternal; } }
            public DataColumn LastYearSuspectImagesSentExternalColumn { get { return this.columnLastYearSuspectImagesSentExternal; } }
            public DataColumn LastYearSuspectImagesReceivedInternalColumn { get { return this.columnLastYearSuspectImagesReceivedInternal; } }
            public DataColumn LastYearSuspectImagesReceivedExternalColumn { get { return this.columnLastYearSuspectImagesReceivedExternal; } }
            public DataColumn TotalCleanImagesSentInternalColumn { get { return this.columnTotalCleanImagesSentInternal; } }
            public DataColumn TotalCleanImagesSentExternalColumn { get { return this.columnTotalCleanImagesSentExternal; } }
            public DataColumn TotalCleanImagesReceivedInternalColumn { get { return this.columnTotalCleanImagesReceivedInternal; } }
            public DataColumn TotalCleanImagesReceivedExternalColumn { get { return this.columnTotalCleanImagesReceivedExternal; } }
            public DataColumn TotalSuspectImagesSentInternalColumn { get { return this.columnTotalSuspectImagesSentInternal; } }
            public DataColumn TotalSuspectImagesSentExternalColumn { get { return this.columnTotalSuspectImagesSentExternal; } }
            public DataColumn TotalSuspectImagesReceivedInternalColumn { get { return this.columnTotalSuspectImagesReceivedInternal; } }
            public DataColumn TotalSuspectImagesReceivedExternalColumn { get { return this.columnTotalSuspectImagesReceivedExternal; } }

            /// <summary>
            /// The table registers as "MailStatistics", the name the DataSet's InitVars uses to
            /// find it.
            /// </summary>
            public MailStatisticsDataTable() {
                this.TableName = "MailStatistics";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// Counts every row in Rows, including rows marked Deleted.
            /// </summary>
            public int Count { get { return this.Rows.Count; } }

            /// <summary>
            /// Casts the row at a position. Out-of-range indexes throw.
            /// </summary>
            public MailStatisticsRow this[int index] { get { return ((MailStatisticsRow)(this.Rows[index])); } }

            /// <summary>
            /// Returns a detached typed row. It is not part of the table until added to Rows.
            /// </summary>
            public MailStatisticsRow NewMailStatisticsRow() { return ((MailStatisticsRow)(this.NewRow())); }

            /// <summary>
            /// Removes and accepts in one step, leaving no Deleted row behind.
            /// </summary>
            public void RemoveMailStatisticsRow(MailStatisticsRow row) { this.Rows.Remove(row); }

            /// <summary>
            /// Makes every row this table creates a MailStatisticsRow. The casts in the three event
            /// overrides below depend on that.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MailStatisticsRow(builder); }

            /// <summary>
            /// Reports the typed row class to the base table.
            /// </summary>
            protected override Type GetRowType() { return typeof(MailStatisticsRow); }

            /// <summary>
            /// bg is invoked from OnRowChanged, bh from OnRowDeleting and bi from OnRowDeleted,
            /// each with a typed MailStatisticsRowChangeEvent. A field that is null is simply
            /// skipped.
            /// </summary>
            private MailStatisticsRowChangeEventHandler bg;
            private MailStatisticsRowChangeEventHandler bh;
            private MailStatisticsRowChangeEventHandler bi;

            /// <summary>
            /// Runs the base RowChanged event first, then bg if it is set. Action tells the handler
            /// whether the row was added, changed, committed or rolled back.
            /// </summary>
            protected override void OnRowChanged(DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if (this.bg != null) this.bg(this, new MailStatisticsRowChangeEvent((MailStatisticsRow)e.Row, e.Action));
            }

            /// <summary>
            /// bh runs while the row still holds its current values, so a handler can read its
            /// counters before deletion.
            /// </summary>
            protected override void OnRowDeleting(DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if (this.bh != null) this.bh(this, new MailStatisticsRowChangeEvent((MailStatisticsRow)e.Row, e.Action));
            }

            /// <summary>
            /// By the time bi runs, the row is Deleted. Reading its current values in a handler
            /// throws DeletedRowInaccessibleException; only the Original version remains readable.
            /// </summary>
            protected override void OnRowDeleted(DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if (this.bi != null) this.bi(this, new MailStatisticsRowChangeEvent((MailStatisticsRow)e.Row, e.Action));
            }
        }

        /// <summary>
        /// Handler shape for typed IllicitLevel row changes.
        /// </summary>
        public delegate void IllicitLevelRowChangeEventHandler(object sender, IllicitLevelRowChangeEvent e);

        /// <summary>
        /// Typed event args for an IllicitLevel row and its DataRowAction.
        /// </summary>
        public class IllicitLevelRowChangeEvent : EventArgs {
            public IllicitLevelRowChangeEvent(IllicitLevelRow row, DataRowAction action) { this.Row = row; this.Action = action; }
            public IllicitLevelRow Row { get; private set; }
            public DataRowAction Action { get; private set; }
        }

        public partial class IllicitLevelDataTable : DataTable, System.Collections.IEnumerable {
            /// <summary>
            /// The lookup table has two columns: an int key and its text.
            /// </summary>
            private DataColumn columnID;
            private DataColumn columnIllicitLevel;
            public DataColumn IDColumn { get { return this.columnID; } }
            public DataColumn IllicitLevelColumn { get { return this.columnIllicitLevel; } }

            /// <summary>
            /// The table registers as "IllicitLevel", the name used by InitVars and the attachment
            /// relation.
            /// </summary>
            public IllicitLevelDataTable() {
                this.TableName = "IllicitLevel";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// Counts every row in Rows.
            /// </summary>
            public int Count { get { return this.Rows.Count; } }

            /// <summary>
            /// Casts the row at a position. Out-of-range indexes throw.
            /// </summary>
            public IllicitLevelRow this[int index] { get { return ((IllicitLevelRow)(this.Rows[index])); } }

            /// <summary>
            /// Returns a detached row whose ID is still null. Unlike the mail tables there is no
            /// auto-number, so ID has to be set before the row is added.
            /// </summary>
            public IllicitLevelRow NewIllicitLevelRow() { return ((IllicitLevelRow)(this.NewRow())); }

            /// <summary>
            /// Removes and accepts at once.
            /// </summary>
            public void RemoveIllicitLevelRow(IllicitLevelRow row) { this.Rows.Remove(row); }

            /// <summary>
            /// Ensures IllicitLevel rows are typed.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new IllicitLevelRow(builder); }

            /// <summary>
            /// Reports the typed row class to the base table.
            /// </summary>
            protected override Type GetRowType() { return typeof(IllicitLevelRow); }

            /// <summary>
            /// Lookup by the int primary key. It returns null when the level is absent. An
            /// attachment's IllicitLevelID may have no match, because that relation carries no
            /// constraint.
            /// </summary>
            public IllicitLevelRow FindByID(int ID) { return ((IllicitLevelRow)(this.Rows.Find(new object[] { ID }))); }

            /// <summary>
            /// Enumerates untyped rows.
            /// </summary>
            public virtual System.Collections.IEnumerator GetEnumerator() { return this.Rows.GetEnumerator(); }

            /// <summary>
            /// Copies the schema and rebinds the two column fields to the copy.
            /// </summary>
            public override DataTable Clone() {
                IllicitLevelDataTable cln = ((IllicitLevelDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            /// <summary>
            /// Keeps copies typed.
            /// </summary>
            protected override DataTable CreateInstance() { return new IllicitLevelDataTable(); }

            /// <summary>
            /// Rebinds ID and IllicitLevel by name.
            /// </summary>
            internal void InitVars() {
                this.columnID = base.Columns["ID"];
                this.columnIllicitLevel = base.Columns["IllicitLevel"];
            }

            /// <summary>
            /// Creates an int ID and a text column, then makes ID the primary key.
            /// </summary>
            private void InitClass() {
                this.columnID = new DataColumn("ID", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnID);
                this.columnIllicitLevel = new DataColumn("IllicitLevel", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnIllicitLevel);
                this.Constraints.Add(new UniqueConstraint("Constraint1", new DataColumn[] { this.columnID }, true));
                // With no AutoIncrement, adding a row whose ID is still null throws
                // NoNullAllowedException. Adding a second row with the same ID fails the unique
                // constraint.
                this.columnID.AllowDBNull = false;
                this.columnID.Unique = true;
            }
        }

        /// <summary>
        /// Handler shape for typed MailDirection row changes.
        /// </summary>
        public delegate void MailDirectionRowChangeEventHandler(object sender, MailDirectionRowChangeEvent e);

        /// <summary>
        /// Typed event args for a MailDirection row and its DataRowAction.
        /// </summary>
        public class MailDirectionRowChangeEvent : EventArgs {
            public MailDirectionRowChangeEvent(MailDirectionRow row, DataRowAction action) { this.Row = row; this.Action = action; }
            public MailDirectionRow Row { get; private set; }
            public DataRowAction Action { get; private set; }
        }

        public partial class MailDirectionDataTable : DataTable, System.Collections.IEnumerable {
            /// <summary>
            /// The lookup table has two columns: an int key and its direction text.
            /// </summary>
            private DataColumn columnID;
            private DataColumn columnDirection;
            public DataColumn IDColumn { get { return this.columnID; } }
            public DataColumn DirectionColumn { get { return this.columnDirection; } }

            /// <summary>
            /// The table registers as "MailDirection", the name used by InitVars and by the
            /// relation to SuspiciousMail.
            /// </summary>
            public MailDirectionDataTable() {
                this.TableName = "MailDirection";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// Counts every row in Rows.
            /// </summary>
            public int Count { get { return this.Rows.Count; } }

            /// <summary>
            /// Casts the row at a position. Out-of-range indexes throw.
            /// </summary>
            public MailDirectionRow this[int index] { get { return ((MailDirectionRow)(this.Rows[index])); } }

            /// <summary>
            /// Returns a detached row with a null ID that must be set before it is added.
            /// </summary>
            public MailDirectionRow NewMailDirectionRow() { return ((MailDirectionRow)(this.NewRow())); }

            /// <summary>
            /// Removes and accepts at once.
            /// </summary>
            public void RemoveMailDirectionRow(MailDirectionRow row) { this.Rows.Remove(row); }

            /// <summary>
            /// Ensures MailDirection rows are typed.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MailDirectionRow(builder); }

            /// <summary>
            /// Reports the typed row class to the base table.
            /// </summary>
            protected override Type GetRowType() { return typeof(MailDirectionRow); }

            /// <summary>
            /// Lookup by the int primary key. It returns null when no row has that ID, which a mail
            /// row's MailDirectionID may well point to.
            /// </summary>
            public MailDirectionRow FindByID(int ID) { return ((MailDirectionRow)(this.Rows.Find(new object[] { ID }))); }

            /// <summary>
            /// Enumerates untyped rows.
            /// </summary>
            public virtual System.Collections.IEnumerator GetEnumerator() { return this.Rows.GetEnumerator(); }

            /// <summary>
            /// Copies the schema and rebinds the column fields to the copy.
            /// </summary>
            public override DataTable Clone() {
                MailDirectionDataTable cln = ((MailDirectionDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            /// <summary>
            /// Keeps copies typed.
            /// </summary>
            protected override DataTable CreateInstance() { return new MailDirectionDataTable(); }

            /// <summary>
            /// Rebinds ID and Direction by name.
            /// </summary>
            internal void InitVars() {
                this.columnID = base.Columns["ID"];
                this.columnDirection = base.Columns["Direction"];
            }

            /// <summary>
            /// Creates an int ID and a text Direction, then makes ID the primary key.
            /// </summary>
            private void InitClass() {
                this.columnID = new DataColumn("ID", typeof(int), null, MappingType.Element);
                base.Columns.Add(this.columnID);
                this.columnDirection = new DataColumn("Direction", typeof(string), null, MappingType.Element);
                base.Columns.Add(this.columnDirection);
                this.Constraints.Add(new UniqueConstraint("Constraint1", new DataColumn[] { this.columnID }, true));
                // ID is required and unique, with no auto-number, so callers choose the key values
                // themselves.
                this.columnID.AllowDBNull = false;
                this.columnID.Unique = true;
            }
        }

        public partial class IllicitLevelRow : DataRow {
            /// <summary>
            /// The typed table this row belongs to. It is captured once at construction so the
            /// properties can reach the typed column objects.
            /// </summary>
            private IllicitLevelDataTable tableIllicitLevel;

            /// <summary>
            /// The base DataRow sets Table from the builder. The cast holds because only
            /// IllicitLevelDataTable creates IllicitLevelRow instances.
            /// </summary>
            internal IllicitLevelRow(DataRowBuilder rb) : base(rb) {
                this.tableIllicitLevel = ((IllicitLevelDataTable)(this.Table));
            }

            /// <summary>
            /// Unboxes the stored int. A row whose ID was never set holds DBNull, and reading it
            /// throws InvalidCastException.
            /// </summary>
            public int ID {
                get { return ((int)(this[this.tableIllicitLevel.IDColumn])); }
                set { this[this.tableIllicitLevel.IDColumn] = value; }
            }

            /// <summary>
            /// Returns null instead of throwing when the column holds DBNull, so callers can treat
            /// a missing level text as null. Reads need no separate IsIllicitLevelNull check.
            /// </summary>
            public string IllicitLevel_ {
                get { return this.IsIllicitLevelNull() ? null : ((string)(this[this.tableIllicitLevel.IllicitLevelColumn])); }
                set { this[this.tableIllicitLevel.IllicitLevelColumn] = value; }
            }

            /// <summary>
            /// True when the text column holds DBNull. The getter above uses this to decide between
            /// null and the stored string.
            /// </summary>
            public bool IsIllicitLevelNull() { return this.IsNull(this.tableIllicitLevel.IllicitLevelColumn); }
        }

        public partial class MailDirectionRow : DataRow {
            /// <summary>
            /// The typed owning table, captured at construction for column access.
            /// </summary>
            private MailDirectionDataTable tableMailDirection;

            /// <summary>
            /// The cast holds because MailDirectionDataTable is the only table that builds these
            /// rows.
            /// </summary>
            internal MailDirectionRow(DataRowBuilder rb) : base(rb) {
                this.tableMailDirection = ((MailDirectionDataTable)(this.Table));
            }

            /// <summary>
            /// Unboxes the stored int. It throws InvalidCastException if the ID was never assigned.
            /// </summary>
            public int ID {
                get { return ((int)(this[this.tableMailDirection.IDColumn])); }
                set { this[this.tableMailDirection.IDColumn] = value; }
            }

            /// <summary>
            /// Yields null for a DBNull direction rather than throwing.
            /// </summary>
            public string Direction {
                get { return this.IsDirectionNull() ? null : ((string)(this[this.tableMailDirection.DirectionColumn])); }
                set { this[this.tableMailDirection.DirectionColumn] = value; }
            }

            /// <summary>
            /// True when Direction holds DBNull. The getter above uses it.
            /// </summary>
            public bool IsDirectionNull() { return this.IsNull(this.tableMailDirection.DirectionColumn); }
        }

        public partial class SuspiciousMailRow {
            /// <summary>
            /// The typed SuspiciousMail table, used by this row's column accessors.
            /// </summary>
            private SuspiciousMailDataTable tableSuspiciousMail;
            /// <summary>
            /// An envelope object held by the row alongside its column values. It is not a column,
            /// so it is neither saved nor copied by DataSet operations.
            /// </summary>
            private Melmeto.Messaging.IEnvelope m_Envelope;
            /// <summary>
            /// The in-memory attachment list for this mail row. Attachment-table notifications and
            /// table-cleared events keep it in step with the attachment rows.
            /// </summary>
            private EntityCollection<ISuspiciousMessageAttachment> m_Attachments;

            /// <summary>
            /// The signature matches DataTable.TableCleared. When the attachment table is cleared,
            /// the whole cached list is emptied in one step through PerformAttachmentsAction,
            /// because clearing a table raises no per-row change for each attachment.
            /// </summary>
            void attachmentsTable_TableCleared(object sender, DataTableClearEventArgs e) {
                PerformAttachmentsAction(() => m_Attachments.Clear());
            }
        }

        public partial class MailStatisticsRow {
            /// <summary>
            /// Every counter accessor follows one pattern: the getter unboxes the column value to
            /// int, and the setter stores the value through the typed column. A counter still
            /// holding DBNull, for example on a new row with no value set, makes the getter throw
            /// InvalidCastException.
            /// </summary>
            public int TodayCleanImagesSentExternal {
                get { return ((int)(this[this.tableMailStatistics.TodayCleanImagesSentExternalColumn])); }
                set { this[this.tableMailStatistics.TodayCleanImagesSentExternalColumn] = value; }
            }

            public int TodayCleanImagesReceivedInternal {
                get { return ((int)(this[this.tableMailStatistics.TodayCleanImagesReceivedInternalColumn])); }
                set { this[this.tableMailStatistics.TodayCleanImagesReceivedInternalColumn] = value; }
            }

            public int TodayCleanImagesReceivedExternal {
                get { return ((int)(this[this.tableMailStatistics.TodayCleanImagesReceivedExternalColumn])); }
                set { this[this.tableMailStatistics.TodayCleanImagesReceivedExternalColumn] = value; }
            }

            public int TodaySuspectImagesSentInternal {
                get { return ((int)(this[this.tableMailStatistics.TodaySuspectImagesSentInternalColumn])); }
                set { this[this.tableMailStatistics.TodaySuspectImagesSentInternalColumn] = value; }
            }

            public int TodaySuspectImagesSentExternal {
                get { return ((int)(this[this.tableMailStatistics.TodaySuspectImagesSentExternalColumn])); }
                set { this[this.tableMailStatistics.TodaySuspectImagesSentExternalColumn] = value; }
            }

            public int TodaySuspectImagesReceivedInternal {
                get { return ((int)(this[this.tableMailStatistics.TodaySuspectImagesReceivedInternalColumn])); }
                set { this[this.tableMailStatistics.TodaySuspectImagesReceivedInternalColumn] = value; }
            }

            public int TodaySuspectImagesReceivedExternal {
                get { return ((int)(this[this.tableMailStatistics.TodaySuspectImagesReceivedExternalColumn])); }
                set { this[this.tableMailStatistics.TodaySuspectImagesReceivedExternalColumn] = value; }
            }

            /// <summary>
            /// The Yesterday, week, month, quarter and year groups repeat the same eight
            /// clean/suspect, sent/received, internal/external counters as Today, each read and
            /// written as int.
            /// </summary>
            public int YesterdayCleanImagesSentInternal {
                get { return ((int)(this[this.tableMailStatistics.YesterdayCleanImagesSentInternalColumn])); }
                set { this[this.tableMailStatistics.YesterdayCleanImagesSentInternalColumn] = value; }
            }

            public int YesterdayCleanImagesSentExternal {
                get { return ((int)(this[this.tableMailStatistics.YesterdayCleanImagesSentExternalColumn])); }
                set { this[this.tableMailStatistics.YesterdayCleanImagesSentExternalColumn] = value; }
            }

            public int YesterdayCleanImagesReceivedInternal {
                get { return ((int)(this[this.tableMailStatistics.YesterdayCleanImagesReceivedInternalColumn])); }
                set { this[this.tableMailStatistics.YesterdayCleanImagesReceivedInternalColumn] = value; }
            }

            public int YesterdayCleanImagesReceivedExternal {
                get { return ((int)(this[this.tableMailStatistics.YesterdayCleanImagesReceivedExternalColumn])); }
                set { this[this.tableMailStatistics.YesterdayCleanImagesReceivedExternalColumn] = value; }
            }

            public int YesterdaySuspectImagesSentInternal {
                get { return ((int)(this[this.tableMailStatistics.YesterdaySuspectImagesSentInternalColumn])); }
                set { this[this.tableMailStatistics.YesterdaySuspectImagesSentInternalColumn] = value; }
            }

            public int YesterdaySuspectImagesSentExternal {
                get { return ((int)(this[this.tableMailStatistics.YesterdaySuspectImagesSentExternalColumn])); }
                set { this[this.tableMailStatistics.YesterdaySuspectImagesSentExternalColumn] = value; }
            }

            public int YesterdaySuspectImagesReceivedInternal {
                get { return ((int)(this[this.tableMailStatistics.YesterdaySuspectImagesReceivedInternalColumn])); }
                set { this[this.tableMailStatistics.YesterdaySuspectImagesReceivedInternalColumn] = value; }
            }

            public int YesterdaySuspectImagesReceivedExternal {
                get { return ((int)(this[this.tableMailStatistics.YesterdaySuspectImagesReceivedExternalColumn])); }
                set { this[this.tableMailStatistics.YesterdaySuspectImagesReceivedExternalColumn] = value; }
            }

            public int ThisWeekCleanImagesSentInternal {
                get { return ((int)(this[this.tableMailStatistics.ThisWeekCleanImagesSentInternalColumn])); }
                set { this[this.tableMailStatistics.ThisWeekCleanImagesSentInternalColumn] = value; }
            }

            public int ThisWeekCleanImagesSentExternal {
                get { return ((int)(this[this.tableMailStatistics.ThisWeekCleanImagesSentExternalColumn])); }
                set { this[this.tableMailStatistics.ThisWeekCleanImagesSentExternalColumn] = value; }
            }

            public int ThisWeekCleanImagesReceivedInternal {
                get { return ((int)(this[this.tableMailStatistics.ThisWeekCleanImagesReceivedInternalColumn])); }
                set { this[this.tableMailStatistics.ThisWeekCleanImagesReceivedInternalColumn] = value; }
            }

            public int ThisWeekCleanImagesReceivedExternal {
                get { return ((int)(this[this.tableMailStatistics.ThisWeekCleanImagesReceivedExternalColumn])); }
                set { this[this.tableMailStatistics.ThisWeekCleanImagesReceivedExternalColumn] = value; }
            }

            public int ThisWeekSuspectImagesSentInternal {
                get { return ((int)(this[this.tableMailStatistics.ThisWeekSuspectImagesSentInternalColumn])); }
                set { this[this.tableMailStatistics.ThisWeekSuspectImagesSentInternalColumn] = value; }
            }

            public int ThisWeekSuspectImagesSentExternal {
                get { return ((int)(this[this.tableMailStatistics.ThisWeekSuspectImagesSentExternalColumn])); }
                set { this[this.tableMailStatistics.ThisWeekSuspectImagesSentExternalColumn] = value; }
            }

            public int ThisWeekSuspectImagesReceivedInternal {
                get { return ((int)(this[this.tableMailStatistics.ThisWeekSuspectImagesReceivedInternalColumn])); }
                set { this[this.tableMailStatistics.ThisWeekSuspectImagesReceivedInternalColumn] = value; }
            }

            public int ThisWeekSuspectImagesReceivedExternal {
                get { return ((int)(this[this.tableMailStatistics.ThisWeekSuspectImagesReceivedExternalColumn])); }
                set { this[this.tableMailStatistics.ThisWeekSuspectImagesReceivedExternalColumn] = value; }
            }

            public int LastWeekCleanImagesSentInternal {
                get { return ((int)(this[this.tableMailStatistics.LastWeekCleanImagesSentInternalColumn])); }
                set { this[this.tableMailStatistics.LastWeekCleanImagesSentInternalColumn] = value; }
            }

            public int LastWeekCleanImagesSentExternal {
                get { return ((int)(this[this.tableMailStatistics.LastWeekCleanImagesSentExternalColumn])); }
                set { this[this.tableMailStatistics.LastWeekCleanImagesSentExternalColumn] = value; }
            }

            public int LastWeekCleanImagesReceivedInternal {
                get { return ((int)(this[this.tableMailStatistics.LastWeekCleanImagesReceivedInternalColumn])); }
                set { this[this.tableMailStatistics.LastWeekCleanImagesReceivedInternalColumn] = value; }
            }

            public int LastWeekCleanImagesReceivedExternal {
                get { return ((int)(this[this.tableMailStatistics.LastWeekCleanImagesReceivedExternalColumn])); }
                set { this[this.tableMailStatistics.LastWeekCleanImagesReceivedExternalColumn] = value; }
            }

            public int LastWeekSuspectImagesSentInternal {
                get { return ((int)(this[this.tableMailStatistics.LastWeekSuspectImagesSentInternalColumn])); }
                set { this[this.tableMailStatistics.LastWeekSuspectImagesSentInternalColumn] = value; }
            }

            public int LastWeekSuspectImagesSentExternal {
                get { return ((int)(this[this.tableMailStatistics.LastWeekSuspectImagesSentExternalColumn])); }
                set { this[this.tableMailStatistics.LastWeekSuspectImagesSentExternalColumn] = value; }
            }

            public int LastWeekSuspectImagesReceivedInternal {
                get { return ((int)(this[this.tableMailStatistics.LastWeekSuspectImagesReceivedInternalColumn])); }
                set { this[this.tableMailStatistics.LastWeekSuspectImagesReceivedInternalColumn] = value; }
            }

            public int LastWeekSuspectImagesReceivedExternal {
                get { return ((int)(this[this.tableMailStatistics.LastWeekSuspectImagesReceivedExternalColumn])); }
                set { this[this.tableMailStatistics.LastWeekSuspectImagesReceivedExternalColumn] = value; }
            }

            public int ThisMonthCleanImagesSentInternal {
                get { return ((int)(this[this.tableMailStatistics.ThisMonthCleanImagesSentInternalColumn])); }
                set { this[this.tableMailStatistics.ThisMonthCleanImagesSentInternalColumn] = value; }
            }

            public int ThisMonthCleanImagesSentExternal {
                get { return ((int)(this[this.tableMailStatistics.ThisMonthCleanImagesSentExternalColumn])); }
                set { this[this.tableMailStatistics.ThisMonthCleanImagesSentExternalColumn] = value; }
            }

            public int ThisMonthCleanImagesReceivedInternal {
                get { return ((int)(this[this.tableMailStatistics.ThisMonthCleanImagesReceivedInternalColumn])); }
                set { this[this.tableMailStatistics.ThisMonthCleanImagesReceivedInternalColumn] = value; }
            }

            public int ThisMonthCleanImagesReceivedExternal {
                get { return ((int)(this[this.tableMailStatistics.ThisMonthCleanImagesReceivedExternalColumn])); }
                set { this[this.tableMailStatistics.ThisMonthCleanImagesReceivedExternalColumn] = value; }
            }

            public int ThisMonthSuspectImagesSentInternal {
                get { return ((int)(this[this.tableMailStatistics.ThisMonthSuspectImagesSentInternalColumn])); }
                set { this[this.tableMailStatistics.ThisMonthSuspectImagesSentInternalColumn] = value; }
            }

            public int ThisMonthSuspectImagesSentExternal {
                get { return ((int)(this[this.tableMailStatistics.ThisMonthSuspectImagesSentExternalColumn])); }
                set { this[this.tableMailStatistics.ThisMonthSuspectImagesSentExternalColumn] = value; }
            }

            public int ThisMonthSuspectImagesReceivedInternal {
                get { return ((int)(this[this.tableMailStatistics.ThisMonthSuspectImagesReceivedInternalColumn])); }
                set { this[this.tableMailStatistics.ThisMonthSuspectImagesReceivedInternalColumn] = value; }
            }

            public int ThisMonthSuspectImagesReceivedExternal {
                get { return ((int)(this[this.tableMailStatistics.ThisMonthSuspectImagesReceivedExternalColumn])); }
                set { this[this.tableMailStatistics.ThisMonthSuspectImagesReceivedExternalColumn] = value; }
            }

            public int LastMonthCleanImagesSentInternal {
                get { return ((int)(this[this.tableMailStatistics.LastMonthCleanImagesSentInternalColumn])); }
                set { this[this.tableMailStatistics.LastMonthCleanImagesSentInternalColumn] = value; }
            }

            public int LastMonthCleanImagesSentExternal {
                get { return ((int)(this[this.tableMailStatistics.LastMonthCleanImagesSentExternalColumn])); }
                set { this[this.tableMailStatistics.LastMonthCleanImagesSentExternalColumn] = value; }
            }

            public int LastMonthCleanImagesReceivedInternal {
                get { return ((int)(this[this.tableMailStatistics.LastMonthCleanImagesReceivedInternalColumn])); }
                set { this[this.tableMailStatistics.LastMonthCleanImagesReceivedInternalColumn] = value; }
            }

            public int LastMonthCleanImagesReceivedExternal {
                get { return ((int)(this[this.tableMailStatistics.LastMonthCleanImagesReceivedExternalColumn])); }
                set { this[this.tableMailStatistics.LastMonthCleanImagesReceivedExternalColumn] = value; }
            }

            public int LastMonthSuspectImagesSentInternal {
                get { return ((int)(this[this.tableMailStatistics.LastMonthSuspectImagesSentInternalColumn])); }
                set { this[this.tableMailStatistics.LastMonthSuspectImagesSentInternalColumn] = value; }
            }

            public int LastMonthSuspectImagesSentExternal {
                get { return ((int)(this[this.tableMailStatistics.LastMonthSuspectImagesSentExternalColumn])); }
                set { this[this.tableMailStatistics.LastMonthSuspectImagesSentExternalColumn] = value; }
            }

            public int LastMonthSuspectImagesReceivedInternal {
                get { return ((int)(this[this.tableMailStatistics.LastMonthSuspectImagesReceivedInternalColumn])); }
                set { this[this.tableMailStatistics.LastMonthSuspectImagesReceivedInternalColumn] = value; }
            }

            public int LastMonthSuspectImagesReceivedExternal {
                get { return ((int)(this[this.tableMailStatistics.LastMonthSuspectImagesReceivedExternalColumn])); }
                set { this[this.tableMailStatistics.LastMonthSuspectImagesReceivedExternalColumn] = value; }
            }

            public int ThisQuarterCleanImagesSentInternal {
                get { return ((int)(this[this.tableMailStatistics.ThisQuarterCleanImagesSentInternalColumn])); }
                set { this[this.tableMailStatistics.ThisQuarterCleanImagesSentInternalColumn] = value; }
            }

            public int ThisQuarterCleanImagesSentExternal {
                get { return ((int)(this[this.tableMailStatistics.ThisQuarterCleanImagesSentExternalColumn])); }
                set { this[this.tableMailStatistics.ThisQuarterCleanImagesSentExternalColumn] = value; }
            }

            public int ThisQuarterCleanImagesReceivedInternal {
                get { return ((int)(this[this.tableMailStatistics.ThisQuarterCleanImagesReceivedInternalColumn])); }
                set { this[this.tableMailStatistics.ThisQuarterCleanImagesReceivedInternalColumn] = value; }
            }

            public int ThisQuarterCleanImagesReceivedExternal {
                get { return ((int)(this[this.tableMailStatistics.ThisQuarterCleanImagesReceivedExternalColumn])); }
                set { this[this.tableMailStatistics.ThisQuarterCleanImagesReceivedExternalColumn] = value; }
            }

            public int ThisQuarterSuspectImagesSentInternal {
                get { return ((int)(this[this.tableMailStatistics.ThisQuarterSuspectImagesSentInternalColumn])); }
                set { this[this.tableMailStatistics.ThisQuarterSuspectImagesSentInternalColumn] = value; }
            }

            public int ThisQuarterSuspectImagesSentExternal {
                get { return ((int)(this[this.tableMailStatistics.ThisQuarterSuspectImagesSentExternalColumn])); }
                set { this[this.tableMailStatistics.ThisQuarterSuspectImagesSentExternalColumn] = value; }
            }

            public int ThisQuarterSuspectImagesReceivedInternal {
                get { return ((int)(this[this.tableMailStatistics.ThisQuarterSuspectImagesReceivedInternalColumn])); }
                set { this[this.tableMailStatistics.ThisQuarterSuspectImagesReceivedInternalColumn] = value; }
            }

            public int ThisQuarterSuspectImagesReceivedExternal {
                get { return ((int)(this[this.tableMailStatistics.ThisQuarterSuspectImagesReceivedExternalColumn])); }
                set { this[this.tableMailStatistics.ThisQuarterSuspectImagesReceivedExternalColumn] = value; }
            }

            public int LastQuarterCleanImagesSentInternal {
                get { return ((int)(this[this.tableMailStatistics.LastQuarterCleanImagesSentInternalColumn])); }
                set { this[this.tableMailStatistics.LastQuarterCleanImagesSentInternalColumn] = value; }
            }

            public int LastQuarterCleanImagesSentExternal {
                get { return ((int)(this[this.tableMailStatistics.LastQuarterCleanImagesSentExternalColumn])); }
                set { this[this.tableMailStatistics.LastQuarterCleanImagesSentExternalColumn] = value; }
            }

            public int LastQuarterCleanImagesReceivedInternal {
                get { return ((int)(this[this.tableMailStatistics.LastQuarterCleanImagesReceivedInternalColumn])); }
                set { this[this.tableMailStatistics.LastQuarterCleanImagesReceivedInternalColumn] = value; }
            }

            public int LastQuarterCleanImagesReceivedExternal {
                get { return ((int)(this[this.tableMailStatistics.LastQuarterCleanImagesReceivedExternalColumn])); }
                set { this[this.tableMailStatistics.LastQuarterCleanImagesReceivedExternalColumn] = value; }
            }

            public int LastQuarterSuspectImagesSentInternal {
                get { return ((int)(this[this.tableMailStatistics.LastQuarterSuspectImagesSentInternalColumn])); }
                set { this[this.tableMailStatistics.LastQuarterSuspectImagesSentInternalColumn] = value; }
            }

            public int LastQuarterSuspectImagesSentExternal {
                get { return ((int)(this[this.tableMailStatistics.LastQuarterSuspectImagesSentExternalColumn])); }
                set { this[this.tableMailStatistics.LastQuarterSuspectImagesSentExternalColumn] = value; }
            }

            public int LastQuarterSuspectImagesReceivedInternal {
                get { return ((int)(this[this.tableMailStatistics.LastQuarterSuspectImagesReceivedInternalColumn])); }
                set { this[this.tableMailStatistics.LastQuarterSuspectImagesReceivedInternalColumn] = value; }
            }

            public int LastQuarterSuspectImagesReceivedExternal {
                get { return ((int)(this[this.tableMailStatistics.LastQuarterSuspectImagesReceivedExternalColumn])); }
                set { this[this.tableMailStatistics.LastQuarterSuspectImagesReceivedExternalColumn] = value; }
            }

            public int ThisYearCleanImagesSentInternal {
                get { return ((int)(this[this.tableMailStatistics.ThisYearCleanImagesSentInternalColumn])); }
                set { this[this.tableMailStatistics.ThisYearCleanImagesSentInternalColumn] = value; }
            }

            public int ThisYearCleanImagesSentExternal {
                get { return ((int)(this[this.tableMailStatistics.ThisYearCleanImagesSentExternalColumn])); }
                set { this[this.tableMailStatistics.ThisYearCleanImagesSentExternalColumn] = value; }
            }

            public int ThisYearCleanImagesReceivedInternal {
                get { return ((int)(this[this.tableMailStatistics.ThisYearCleanImagesReceivedInternalColumn])); }
                set { this[this.tableMailStatistics.ThisYearCleanImagesReceivedInternalColumn] = value; }
            }

            public int ThisYearCleanImagesReceivedExternal {
                get { return ((int)(this[this.tableMailStatistics.ThisYearCleanImagesReceivedExternalColumn])); }
                set { this[this.tableMailStatistics.ThisYearCleanImagesReceivedExternalColumn] = value; }
            }

            public int ThisYearSuspectImagesSentInternal {
                get { return ((int)(this[this.tableMailStatistics.ThisYearSuspectImagesSentInternalColumn])); }
                set { this[this.tableMailStatistics.ThisYearSuspectImagesSentInternalColumn] = value; }
            }

            public int ThisYearSuspectImagesSentExternal {
                get { return ((int)(this[this.tableMailStatistics.ThisYearSuspectImagesSentExternalColumn])); }
                set { this[this.tableMailStatistics.ThisYearSuspectImagesSentExternalColumn] = value; }
            }

            public int ThisYearSuspectImagesReceivedInternal {
                get { return ((int)(this[this.tableMailStatistics.ThisYearSuspectImagesReceivedInternalColumn])); }
                set { this[this.tableMailStatistics.ThisYearSuspectImagesReceivedInternalColumn] = value; }
            }

            public int ThisYearSuspectImagesReceivedExternal {
                get { return ((int)(this[this.tableMailStatistics.ThisYearSuspectImagesReceivedExternalColumn])); }
                set { this[this.tableMailStatistics.ThisYearSuspectImagesReceivedExternalColumn] = value; }
            }

            public int LastYearCleanImagesSentInternal {
                get { return ((int)(this[this.tableMailStatistics.LastYearCleanImagesSentInternalColumn])); }
                set { this[this.tableMailStatistics.LastYearCleanImagesSentInternalColumn] = value; }
            }

            public int LastYearCleanImagesSentExternal {
                get { return ((int)(this[this.tableMailStatistics.LastYearCleanImagesSentExternalColumn])); }
                set { this[this.tableMailStatistics.LastYearCleanImagesSentExternalColumn] = value; }
            }

            public int LastYearCleanImagesReceivedInternal {
                get { return ((int)(this[this.tableMailStatistics.LastYearCleanImagesReceivedInternalColumn])); }
                set { this[this.tableMailStatistics.LastYearCleanImagesReceivedInternalColumn] = value; }
            }

            public int LastYearCleanImagesReceivedExternal {
                get { return ((int)(this[this.tableMailStatistics.LastYearCleanImagesReceivedExternalColumn])); }
                set { this[this.tableMailStatistics.LastYearCleanImagesReceivedExternalColumn] = value; }
            }

            public int LastYearSuspectImagesSentInternal {
                get { return ((int)(this[this.tableMailStatistics.LastYearSuspectImagesSentInternalColumn])); }
                set { this[this.tableMailStatistics.LastYearSuspectImagesSentInternalColumn] = value; }
            }

            public int LastYearSuspectImagesSentExternal {
                get { return ((int)(this[this.tableMailStatistics.LastYearSuspectImagesSentExternalColumn])); }
                set { this[this.tableMailStatistics.LastYearSuspectImagesSentExternalColumn] = value; }
            }

            public int LastYearSuspectImagesReceivedInternal {
                get { return ((int)(this[this.tableMailStatistics.LastYearSuspectImagesReceivedInternalColumn])); }
                set { this[this.tableMailStatistics.LastYearSuspectImagesReceivedInternalColumn] = value; }
            }

            public int LastYearSuspectImagesReceivedExternal {
                get { return ((int)(this[this.tableMailStatistics.LastYearSuspectImagesReceivedExternalColumn])); }
                set { this[this.tableMailStatistics.LastYearSuspectImagesReceivedExternalColumn] = value; }
            }

            /// <summary>
            /// The Total counters are read as long, not int. The getter's unboxing cast therefore
            /// needs the stored value to be a long; a column holding an int here would throw on
            /// read even though the number fits.
            /// </summary>
            public long TotalCleanImagesSentInternal {
                get { return ((long)(this[this.tableMailStatistics.TotalCleanImagesSentInternalColumn])); }
                set { this[this.tableMailStatistics.TotalCleanImagesSentInternalColumn] = value; }
            }

            public long TotalCleanImagesSentExternal {
                get { return ((long)(this[this.tableMailStatistics.TotalCleanImagesSentExternalColumn])); }
                set { this[this.tableMailStatistics.TotalCleanImagesSentExternalColumn] = value; }
            }

            public long TotalCleanImagesReceivedInternal {
                get { return ((long)(this[this.tableMailStatistics.TotalCleanImagesReceivedInternalColumn])); }
                set { this[this.tableMailStatistics.TotalCleanImagesReceivedInternalColumn] = value; }
            }

            public long TotalCleanImagesReceivedExternal {
                get { return ((long)(this[this.tableMailStatistics.TotalCleanImagesReceivedExternalColumn])); }
                set { this[this.tableMailStatistics.TotalCleanImagesReceivedExternalColumn] = value; }
            }

            public long TotalSuspectImagesSentInternal {
                get { return ((long)(this[this.tableMailStatistics.TotalSuspectImagesSentInternalColumn])); }
                set { this[this.tableMailStatistics.TotalSuspectImagesSentInternalColumn] = value; }
            }

            public long TotalSuspectImagesSentExternal {
                get { return ((long)(this[this.tableMailStatistics.TotalSuspectImagesSentExternalColumn])); }
                set { this[this.tableMailStatistics.TotalSuspectImagesSentExternalColumn] = value; }
            }

            public long TotalSuspectImagesReceivedInternal {
                get { return ((long)(this[this.tableMailStatistics.TotalSuspectImagesReceivedInternalColumn])); }
                set { this[this.tableMailStatistics.TotalSuspectImagesReceivedInternalColumn] = value; }
            }

            /// <summary>
            /// This is the last of the eight Total counters. Like the others, it throws on read
            /// while the value is DBNull.
            /// </summary>
            public long TotalSuspectImagesReceivedExternal {
                get { return ((long)(this[this.tableMailStatistics.TotalSuspectImagesReceivedExternalColumn])); }
                set { this[this.tableMailStatistics.TotalSuspectImagesReceivedExternalColumn] = value; }
            }
        }
    }
}
#pragma warning restore 1591
