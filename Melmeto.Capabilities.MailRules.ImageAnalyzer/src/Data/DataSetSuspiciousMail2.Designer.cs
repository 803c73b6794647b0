namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data {
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Linq;
    using System.Collections.Generic;

    using Melmeto.Messaging;
    using Melmeto.Common;
    using Melmeto.Common.Extensions;
    using Melmeto.Common.Imaging;
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class DataSetSuspiciousMail2 : DataSet {
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class SuspiciousMailRow : DataRow, ISuspiciousMessage, 
            IIdentifiableEntity, IEntity, ISupportInitialize
        {
            [DebuggerNonUserCode()]
            internal SuspiciousMailRow(DataRowBuilder rb) : 
                    base(rb) {
                this.tableSuspiciousMail = ((SuspiciousMailDataTable)(this.Table));
            }

            #region NotifyChanges
            void attachments_ListChanged(object sender, ListChangedEventArgs e) {
                var attachments = (BindingList<ISuspiciousMessageAttachment>)sender;
                var attachmentsTable = ((DataSetSuspiciousMail2)Table.DataSet).SuspiciousMailAttachment;
                using (var suspendBinding = new SuspendEventBinding(suspend => HookAttachmentTableEvents(attachmentsTable, !suspend))) {
                    switch (e.ListChangedType) {
                        //Attachments collection has been cleared
                        case ListChangedType.Reset:
                            foreach (var attachment in GetSuspiciousMailAttachmentRows()) {
                                attachment.Delete();
                            }
                            break;
                        //New attachment added
                        case ListChangedType.ItemAdded:
                            var addedAttachment = GetAssociatedRow(attachments[e.NewIndex]);
                            addedAttachment.SuspiciousMailRow = this;
                            break;
                        //One attachment removed
                        case ListChangedType.ItemDeleted:
                            foreach (var deletedAttachment in GetSuspiciousMailAttachmentRows().Where(row => !attachments.Any(a => a.ID == row.ID))) {
                                deletedAttachment.Delete();
                            }
                            break;
                        //Attachments collection got reordered
                        case ListChangedType.ItemMoved:
                            var movedAttachment = attachmentsTable[e.OldIndex];
                            attachmentsTable.Rows.RemoveAt(e.OldIndex);
                            attachmentsTable.Rows.InsertAt(movedAttachment, e.NewIndex);
                            break;
                        default: break;
                    }
                }
            }


            private SuspiciousMailAttachmentRow GetAssociatedRow(ISuspiciousMessageAttachment attachment) {
                var newAttachment = ((DataSetSuspiciousMail2)Table.DataSet).DataContext.CreateAttachment(attachment);
                return (SuspiciousMailAttachmentRow)newAttachment;
            }

            private void PerformAttachmentsAction(Action action) {
                HookAttachmentEvents(m_Attachments, false);
                try {
                    action();
                }
                finally {
                    HookAttachmentEvents(m_Attachments, true);
                }
            }

            private void HookAttachmentEvents(BindingList<ISuspiciousMessageAttachment> attachments, bool hookEvents) {
                if (hookEvents) {
                    attachments.ListChanged += attachments_ListChanged;
                }
                else {
                    attachments.ListChanged -= attachments_ListChanged;
                }
            }

            private void HookAttachmentTableEvents(SuspiciousMailAttachmentDataTable attachmentsTable, bool hookEvents) {
                if (hookEvents) {
                    attachmentsTable.TableCleared += attachmentsTable_TableCleared;
                }
                else {
                    attachmentsTable.TableCleared -= attachmentsTable_TableCleared;
                }
                attachmentsTable.EnableNotifications = hookEvents;
            }
            #endregion

            #region Lazy load
            private bool HasDataset() {
                return Table != null && Table.DataSet != null;
            }

            private void FetchContent() {
                using (var content = ((IEntity)this).DataContext.GetMessageContent(this)) {
                    m_Envelope = SuspiciousMailHelper.DeserializeEnvelope(content);
                }
            }

            private void FetchAttachments() {
                m_Attachments = new EntityCollection<ISuspiciousMessageAttachment>(GetSuspiciousMailAttachmentRows().Cast<ISuspiciousMessageAttachment>().ToList());
                if(m_Attachments.Count == 0 && RowState != DataRowState.Added) {
                    var dataContext = GetDataContext<SuspiciousMailRow>(this);
                    var messageAttachments = dataContext.GetMessageAttachments(this);
                    m_Attachments.AddRange(messageAttachments);
                }
                HookAttachmentEvents(m_Attachments, true);
                HookAttachmentTableEvents(((DataSetSuspiciousMail2)Table.DataSet).SuspiciousMailAttachment, true); 
            }
            #endregion
            
            internal void NotifyAttachmentRowChanged(
                SuspiciousMailAttachmentDataTable attachmentsTable,
                DataRowAction action, 
                SuspiciousMailAttachmentRow attachment)
            {
                switch (action) {
                    case DataRowAction.Add:
                        PerformAttachmentsAction(() =>
                            m_Attachments.Add(attachment));
                        break;

                }
            }
            internal void NotifyAttachmentRowDeleting(SuspiciousMailAttachmentDataTable suspiciousMailAttachmentDataTable, DataRowAction action, 
                SuspiciousMailAttachmentRow attachment) {
                PerformAttachmentsAction(() => m_Attachments.Remove(attachment));
            }

            #region ISuspiciousMessage members - proxying
            public bool ReadOnly {
                get { return false; }
            }

            /// <remarks>Should be lazy loaded</remarks>
            IEnvelope ISuspiciousMessage.Envelope {
                get {
                    if (m_Envelope == null && IsQuarantined && HasDataset()) {
                        FetchContent();
                    }
                    return m_Envelope;
                }
                set {
                    if (m_Envelope != value) {
                        m_Envelope = value;
                        IsQuarantined = value != null;
                    }
                }
            }
            IMessage ISuspiciousMessage.Content {
                get {
                    var suspiciousMessage = (ISuspiciousMessage)this;
                    return suspiciousMessage.Envelope != null ? suspiciousMessage.Envelope.Message : null;                   
                }
            }

            /// <remarks>Should be lazy loaded</remarks>
            IList<ISuspiciousMessageAttachment> ISuspiciousMessage.Attachments {
                get {
                    if (m_Attachments == null && HasDataset()) {
                        FetchAttachments();
                    }
                    return m_Attachments;
                }
            }
            #endregion

            ISuspiciousMessageDataContext IEntity.DataContext {
                get { return GetDataContext<SuspiciousMailRow>(this); }
            }


            MailDirection ISuspiciousMessage.Direction {
                get { return (MailDirection)this.MailDirectionID; }
                set {
                    if (value != ((ISuspiciousMessage)this).Direction) {
                        this.MailDirectionID = (int)value;
                    }
                }
            }

            string ISuspiciousMessage.Sender {
                get { return this.From; }
                set { this.From = value; }
            }

            string ISuspiciousMessage.Recipients {
                get { return this.RecipientList; }
                set { this.RecipientList = value; }
            }

            void ISuspiciousMessage.Delete() {
                var message = ((ISuspiciousMessage)this);
                foreach (var attachment in message.Attachments) {
                    attachment.Delete();
                }
                this.Delete();
            }

            public void BeginInit() {
                BeginEdit();
            }

            public void EndInit() {
                EndEdit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public long ID {
                get {
                    return ((long)(this[this.tableSuspiciousMail.IDColumn]));
                }
                set {
                    this[this.tableSuspiciousMail.IDColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime AddedWhen {
                get {
                    return ((global::System.DateTime)(this[this.tableSuspiciousMail.AddedWhenColumn]));
                }
                set {
                    this[this.tableSuspiciousMail.AddedWhenColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime SentDate {
                get {
                    return ((global::System.DateTime)(this[this.tableSuspiciousMail.SentDateColumn]));
                }
                set {
                    this[this.tableSuspiciousMail.SentDateColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Subject {
                get {
                    try {
                        return ((string)(this[this.tableSuspiciousMail.SubjectColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'Subject\' in table \'SuspiciousMail\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSuspiciousMail.SubjectColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int MailDirectionID {
                get {
                    return ((int)(this[this.tableSuspiciousMail.MailDirectionIDColumn]));
                }
                set {
                    this[this.tableSuspiciousMail.MailDirectionIDColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public long Size {
                get {
                    return ((long)(this[this.tableSuspiciousMail.SizeColumn]));
                }
                set {
                    this[this.tableSuspiciousMail.SizeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string RecipientList {
                get {
                    return ((string)(this[this.tableSuspiciousMail.RecipientListColumn]));
                }
                set {
                    this[this.tableSuspiciousMail.RecipientListColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string BodyText {
                get {
                    try {
                        return ((string)(this[this.tableSuspiciousMail.BodyTextColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'BodyText\' in table \'SuspiciousMail\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSuspiciousMail.BodyTextColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsQuarantined {
                get {
                    return ((bool)(this[this.tableSuspiciousMail.IsQuarantinedColumn]));
                }
                set {
                    this[this.tableSuspiciousMail.IsQuarantinedColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string From {
                get {
                    try {
                        return ((string)(this[this.tableSuspiciousMail.FromColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'From\' in table \'SuspiciousMail\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSuspiciousMail.FromColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public long AttachmentCount {
                get {
                    return ((long)(this[this.tableSuspiciousMail.AttachmentCountColumn]));
                }
                set {
                    this[this.tableSuspiciousMail.AttachmentCountColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public MailDirectionRow MailDirectionRow {
                get {
                    return ((MailDirectionRow)(this.GetParentRow(this.Table.ParentRelations["MailDirection_SuspiciousMail"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["MailDirection_SuspiciousMail"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsSubjectNull() {
                return this.IsNull(this.tableSuspiciousMail.SubjectColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetSubjectNull() {
                this[this.tableSuspiciousMail.SubjectColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsBodyTextNull() {
                return this.IsNull(this.tableSuspiciousMail.BodyTextColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetBodyTextNull() {
                this[this.tableSuspiciousMail.BodyTextColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsFromNull() {
                return this.IsNull(this.tableSuspiciousMail.FromColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetFromNull() {
                this[this.tableSuspiciousMail.FromColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public SuspiciousMailAttachmentRow[] GetSuspiciousMailAttachmentRows() {
                if ((this.Table.ChildRelations["FK_SuspiciousMail_SuspiciousMailAttachment"] == null)) {
                    return new SuspiciousMailAttachmentRow[0];
                }
                else {
                    return ((SuspiciousMailAttachmentRow[])(this.GetChildRows(this.Table.ChildRelations["FK_SuspiciousMail_SuspiciousMailAttachment"])));
                }
            }


            void IEntity.AcceptChanges() {
                AcceptChanges();
            }

            void IEntity.RejectChanges() {
                RejectChanges();
            }

            #region EntityCollection
            class EntityCollection<T> : BindingList<T>, IEnumerable<T> where T : IIdentifiableEntity {
                Dictionary<Int64, T> m_ExistingItems = new Dictionary<long, T>();
                readonly EventRaiser<DeletingSuspiciousMessageEntityArgs<T>> m_DeletingEntity = EventRaiser<DeletingSuspiciousMessageEntityArgs<T>>.Create();

                public event EventHandler<DeletingSuspiciousMessageEntityArgs<T>> DeletingEntity {
                    add { m_DeletingEntity.AddHandler(value); }
                    remove { m_DeletingEntity.RemoveHandler(value); }
                }

                protected virtual void OnDeletingEntity(DeletingSuspiciousMessageEntityArgs<T> e) {
                    m_DeletingEntity.Raise(this, e);
                }

                public EntityCollection() : base() { }

                public EntityCollection(IList<T> list) : base(list) {
                    foreach (var item in list) {
                        m_ExistingItems[item.ID] = item;
                    }
                }

                protected override void InsertItem(int index, T item) {
                    if (item == null) {
                        throw new ArgumentNullException("item");
                    }
                    if (!m_ExistingItems.ContainsKey(item.ID)) {
                        base.InsertItem(index, item);
                        m_ExistingItems.Add(item.ID, item);
                    }
                }

                protected override void RemoveItem(int index) {
                    var item = this[index];
                    OnDeletingEntity(new DeletingSuspiciousMessageEntityArgs<T>(item, index));
                    base.RemoveItem(index);
                    m_ExistingItems.Remove(item.ID);
                }

                protected override void ClearItems() {
                    base.ClearItems();
                    m_ExistingItems.Clear();
                }

                protected override void SetItem(int index, T item) {
                    if (item == null) {
                        throw new ArgumentNullException("item");
                    }
                    if(!m_ExistingItems.ContainsKey(item.ID)) {
                        m_ExistingItems.Remove(this[index].ID);
                        base.SetItem(index, item);
                        m_ExistingItems.Add(item.ID, item);
                    }
                }

                IEnumerator<T> IEnumerable<T>.GetEnumerator() {
                    var items = new T[Count];
                    CopyTo(items, 0);
                    var itemsList = new List<T>(items);
                    return itemsList.GetEnumerator();
                }
            }

            class DeletingSuspiciousMessageEntityArgs<T> : EventArgs where T : IEntity {
                public DeletingSuspiciousMessageEntityArgs(T item, int index) {
                    this.Item = item;
                    this.Index = index;
                }
                public T Item { get; private set; }
                public int Index { get; private set; }
            }
            #endregion
            
            class SuspendEventBinding : IDisposable {
                Action<bool> m_SuspendBinding;

                public SuspendEventBinding(Action<bool> suspendBinding ) {
                    if(suspendBinding == null) {
                        throw new ArgumentNullException("suspendBinding");
                    }
                    m_SuspendBinding = suspendBinding;
                    suspendBinding(true);
                }
                
                public void Dispose() {
                    if(m_SuspendBinding != null) {
                        m_SuspendBinding(false);
                        m_SuspendBinding = null;
                    }
                }
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class SuspiciousMailAttachmentRow : DataRow, ISuspiciousMessageAttachment, 
            IIdentifiableEntity, IEntity, ISupportInitialize, IDisposable
        {
            private Image m_AttachmentContent;

            private SuspiciousMailAttachmentDataTable tableSuspiciousMailAttachment;

            [DebuggerNonUserCode()]
            internal SuspiciousMailAttachmentRow(DataRowBuilder rb) : 
                    base(rb) {
                this.tableSuspiciousMailAttachment = ((SuspiciousMailAttachmentDataTable)(this.Table));
            }

            private void FetchFileContent() {
                if(RowState != DataRowState.Added) {
                    m_AttachmentContent = ((IEntity)this).DataContext.GetMessageAttachmentContents(this);
                }
            }

            private bool HasDataset() {
                return Table != null && Table.DataSet != null;
            }

            private ISuspiciousMessage CreateTempMessage() {
                SuspiciousMailRow suspiciousMessageRow = null;
                if(!IsSuspiciousMailIDNull()) {
                    var suspiciousMessageTable = new SuspiciousMailDataTable();
                    suspiciousMessageRow = suspiciousMessageTable.NewSuspiciousMailRow();
                    suspiciousMessageRow.BeginInit();
                    try{
                        suspiciousMessageRow.ID = this.SuspiciousMailID;
                        suspiciousMessageRow.IsQuarantined = false;
                        suspiciousMessageRow.SentDate = DateTime.MinValue;
                        suspiciousMessageRow.AddedWhen = DateTime.Now;
                        suspiciousMessageRow.Subject  = string.Empty;
                    }
                    finally {
                        suspiciousMessageRow.EndInit();
                    }
                }
               
                return suspiciousMessageRow;
            }

            private static void DisposeContents(ref Image content) {
                if(content != null) {
                    content.Dispose();
                    content = null;
                }
            }

            protected virtual void Dispose(bool disposing) {
                if(disposing) {
                    DisposeContents(ref m_AttachmentContent);
                }
            }

            public void Dispose() {
                Dispose(true);
            }
	        
	        #region ISuspiciousMessageAttachment members - proxying

	        public bool ReadOnly {
                get { return false; }
            }

            ISuspiciousMessage ISuspiciousMessageAttachment.Message {
                get {
                    ISuspiciousMessage suspiciousMessage = this.SuspiciousMailRow;
                    if(suspiciousMessage == null) {
                        suspiciousMessage = CreateTempMessage();
                    }
                    return suspiciousMessage;
                }
                set {
                    var attachment = (ISuspiciousMessageAttachment)this;
                    if(value != attachment.Message) {
                        var messageRow = value == null
                                ? null
                                : (SuspiciousMailRow)((IEntity)attachment).DataContext.CreateMessage(value);

                        this.SuspiciousMailRow = messageRow;
                    }
                }
            }

            IllicitLevel ISuspiciousMessageAttachment.IllicitLevel {
                get { return IsIllicitLevelIDNull() ? Melmeto.Common.Imaging.IllicitLevel.Unmatched : (Melmeto.Common.Imaging.IllicitLevel)this.IllicitLevelID; }
                set { this.IllicitLevelID = (int)value; }
            }

            /// <remarks>Should be lazy loaded</remarks>
            Image ISuspiciousMessageAttachment.FileContents {
                get { 
                    if( m_AttachmentContent == null && HasDataset()) {
                        FetchFileContent();
                    }
                    return m_AttachmentContent;
                }
                set {
                    var attachment = (ISuspiciousMessageAttachment)this;
                    if (value != attachment.FileContents) {
                        DisposeContents(ref m_AttachmentContent);
                        m_AttachmentContent = value != null ? (Image)value.Clone() : null;
                    }
                }
            }

            ISuspiciousMessageDataContext IEntity.DataContext {
                get { return GetDataContext<SuspiciousMailAttachmentRow>(this); }
            }
            #endregion

            [DebuggerNonUserCode()]
            public long ID {
                get {
                    return ((long)(this[this.tableSuspiciousMailAttachment.IDColumn]));
                }
                set {
                    this[this.tableSuspiciousMailAttachment.IDColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            public System.DateTime AddedWhen {
                get {
                    return ((global::System.DateTime)(this[this.tableSuspiciousMailAttachment.AddedWhenColumn]));
                }
                set {
                    this[this.tableSuspiciousMailAttachment.AddedWhenColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            public long SuspiciousMailID {
                get {
                    try {
                        return ((long)(this[this.tableSuspiciousMailAttachment.SuspiciousMailIDColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'SuspiciousMailID\' in table \'SuspiciousMailAttachment\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSuspiciousMailAttachment.SuspiciousMailIDColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            public string ContentType {
                get {
                    return ((string)(this[this.tableSuspiciousMailAttachment.ContentTypeColumn]));
                }
                set {
                    this[this.tableSuspiciousMailAttachment.ContentTypeColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            public int IllicitLevelID {
                get {
                    try {
                        return ((int)(this[this.tableSuspiciousMailAttachment.IllicitLevelIDColumn]));
                    }
                    catch (InvalidCastException e) {
                        throw new StrongTypingException("The value for column \'IllicitLevelID\' in table \'SuspiciousMailAttachment\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSuspiciousMailAttachment.IllicitLevelIDColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            public short Score {
                get {
                    return ((short)(this[this.tableSuspiciousMailAttachment.ScoreColumn]));
                }
                set {
                    this[this.tableSuspiciousMailAttachment.ScoreColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            public long Size {
                get {
                    return ((long)(this[this.tableSuspiciousMailAttachment.SizeColumn]));
                }
                set {
                    this[this.tableSuspiciousMailAttachment.SizeColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            public string OriginalFileName {
                get {
                    return ((string)(this[this.tableSuspiciousMailAttachment.OriginalFileNameColumn]));
                }
                set {
                    this[this.tableSuspiciousMailAttachment.OriginalFileNameColumn] = value;
                }
            }
            
            [DebuggerNonUserCode()]
            public SuspiciousMailRow SuspiciousMailRow {
                get {
                    return ((SuspiciousMailRow)(this.GetParentRow(this.Table.ParentRelations["FK_SuspiciousMail_SuspiciousMailAttachment"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["FK_SuspiciousMail_SuspiciousMailAttachment"]);
                }
            }
            
            [DebuggerNonUserCode()]
            public IllicitLevelRow IllicitLevelRow {
                get {
                    return ((IllicitLevelRow)(this.GetParentRow(this.Table.ParentRelations["FK_IllicitLevel_SuspiciousMailAttachment"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["FK_IllicitLevel_SuspiciousMailAttachment"]);
                }
            }
            
            [DebuggerNonUserCode()]
            public bool IsSuspiciousMailIDNull() {
                return this.IsNull(this.tableSuspiciousMailAttachment.SuspiciousMailIDColumn);
            }
            
            [DebuggerNonUserCode()]
            public void SetSuspiciousMailIDNull() {
                this[this.tableSuspiciousMailAttachment.SuspiciousMailIDColumn] = global::System.Convert.DBNull;
            }
            
            [DebuggerNonUserCode()]
            public bool IsIllicitLevelIDNull() {
                return this.IsNull(this.tableSuspiciousMailAttachment.IllicitLevelIDColumn);
            }
            
            [DebuggerNonUserCode()]
            public void SetIllicitLevelIDNull() {
                this[this.tableSuspiciousMailAttachment.IllicitLevelIDColumn] = global::System.Convert.DBNull;
            }

            void ISuspiciousMessageAttachment.Delete() {
                this.Delete();
            }

            void IEntity.AcceptChanges() {
                AcceptChanges();
            }

            void IEntity.RejectChanges() {
                RejectChanges();
            }

            #region ISupportInitialize members
            public void BeginInit() {
                BeginEdit();
            }

            public void EndInit() {
                EndEdit();
            }
            #endregion
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class MailStatisticsRow : DataRow, IMessageStatistics, IIdentifiableEntity, IEntity, ISupportInitialize
        {
            private MailStatisticsDataTable tableMailStatistics;

            private int GetColumnCount()
            {
                if(this.Table != null)
                {
                    return this.Table.Columns.Count;
                }
                else
                {
                    return base.ItemArray.Length;
                }
            }
            private void SetLastYearStatistics(MessageStatisticType type, int value)
            {
                switch (type)
                {
                    case MessageStatisticType.CleanImagesSentInternal:
                        LastYearCleanImagesSentInternal = value;
                        break;
                    case MessageStatisticType.CleanImagesSentExternal:
                        LastYearCleanImagesSentExternal = value;
                        break;
                    case MessageStatisticType.CleanImagesReceivedInternal:
                        LastYearCleanImagesReceivedInternal = value;
                        break;
                    case MessageStatisticType.CleanImagesReceivedExternal:
                        LastYearCleanImagesReceivedExternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesSentInternal:
                        LastYearSuspectImagesSentInternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesSentExternal:
                        LastYearSuspectImagesSentExternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesReceivedInternal:
                        LastYearSuspectImagesReceivedInternal = value;
                        break;
                    case MessageStatisticType.SuspectImagesReceivedExternal:
                        LastYearSuspectImagesReceivedExternal = value;
                        break;
                    default:
                        break;
                }
            }
        }
        
    }
}
#pragma warning restore 1591
