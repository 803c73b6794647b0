/*
 * Keeps an in-memory typed DataSet as the working copy of suspicious mail, attachments and
 * per-sender statistics, and hands its typed rows out as entity interfaces. Reads go through the
 * data layer, get merged into that DataSet, and return the DataSet's own rows, so each ID maps to
 * one tracked instance. Creates add new rows to the same DataSet, and edits stay in memory until
 * Commit saves every pending change in one transaction and accepts it. Statistics resets are
 * decided here from the last-run date and carried out by the data layer. The constructor must run
 * first, since it links the DataSet back to this context and loads lookup data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Transactions;

using Melmeto.Capabilities.MailRules.ImageAnalyzer.Data.DataSetSuspiciousMail2TableAdapters;
using Melmeto.Common.Extensions;
using Melmeto.Common.Imaging;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data
{
/// <summary>
/// Subsystem to carry out CRUD operations for suspicious mail
/// that is backed by a typed DataSet
/// </summary>
public sealed class SuspiciousMailDataContext : ISuspiciousMessageDataContext
{
    #region EntityComparer<T>

    /// <summary>
    ///  Helper class to allow IList<T>.Find to work against
    ///  IIdentifiableEntity objects.
    /// </summary>
    /// <typeparam name="T">
    /// Any implementation of IIdentifiableEntity
    /// </typeparam>
    private class EntityComparer<T> : IEqualityComparer<T> where T : IIdentifiableEntity
    {
        /// <summary>
        /// One shared instance is enough because the comparer holds no state.
        /// </summary>
        private static readonly EntityComparer<T> s_Default =
            new EntityComparer<T>();

        public static EntityComparer<T> Default
        {
            get
            {
                return s_Default;
            }
        }

        #region IEqualityComparer<T> Members

        /// <summary>
        /// Two entities are equal when their IDs match, two nulls are equal, and a null is never
        /// equal to a non-null.
        /// </summary>
        public bool Equals(T x, T y)
        {
            if (x == null || y == null)
            {
                return x == null && y == null;
            }
            else
            {
                return x.ID == y.ID;
            }
        }

        /// <summary>
        /// Null hashes to 0 and every other entity hashes by its ID, so entities that Equals treats
        /// as equal always get the same hash.
        /// </summary>
        public int GetHashCode(T obj)
        {
            if (obj == null)
            {
                return 0;
            }
            else
            {
                return obj.ID.GetHashCode();
            }
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// Typed dataset object.
    /// </summary>
    private DataSetSuspiciousMail2 m_Context = new DataSetSuspiciousMail2();

    #region Constructor

    /// <summary>
    /// The back-reference and the lookup data are set up before any create or get call can use the
    /// DataSet.
    /// </summary>
    public SuspiciousMailDataContext()
    {
        m_Context.DataContext = this;
        SuspiciousMailDataLayer.LoadLookupData(m_Context);
    }

    #endregion

    #region Internal create methods

    private ISuspiciousMessage InternalCreateMessage()
    {
        return InternalCreateMessage(null);
    }

    private ISuspiciousMessage InternalCreateMessage(
        Action<ISuspiciousMessage> populateMessage)
    {
        // The row is added to the table before the populate callback runs, so code inside the
        // callback can already find it by ID.
        var messageTable = m_Context.SuspiciousMail;
        // Create data row and prepopulate using non-nullable values against
        // table constraints as well as setting no longer used values.
        var message = messageTable.NewSuspiciousMailRow();
        ((ISupportInitialize)message).BeginInit();
        // If the callback throws, the finally block still pairs EndInit with BeginInit, but the
        // row stays in the table.
        try
        {
            message.AddedWhen = DateTime.Now;
            message.SentDate = DateTime.MinValue;
            message.IsQuarantined = false;
            // Rows from this path start as Unknown direction with zero size and count, until a
            // populate callback overwrites them.
            message.MailDirectionID = (int)MailDirection.Unknown;
            message.Size = 0;
            message.AttachmentCount = 0;
            message.RecipientList = String.Empty;
            
            messageTable.AddSuspiciousMailRow(message);

            if (populateMessage != null)
            {
                populateMessage(message);
            }
        }
        finally
        {
            ((ISupportInitialize)message).EndInit();
        }
        return message;
    }

    /// <summary>
    /// Imports an entity that came from elsewhere. If a row with its ID is already loaded, that row
    /// is returned as it is. Otherwise a copy is built and AcceptChanges marks it Unchanged, so
    /// Commit treats it as an existing record instead of a new insert.
    /// </summary>
    private ISuspiciousMessage InternalCreate(
        ISuspiciousMessage originalMessage)
    {
        ISuspiciousMessage created = null;
        DataSetSuspiciousMail2.SuspiciousMailRow existing =
            m_Context.SuspiciousMail.FindByID(originalMessage.ID);

        if (existing == null)
        {
            created = InternalCreate(
                originalMessage.ID,
                originalMessage.SentDate,
                originalMessage.Subject,
                originalMessage.Sender,
                originalMessage.Recipients,
                originalMessage.Attachments,
                originalMessage.Direction,
                originalMessage.Size);

            // The row is looked up again by ID because the created interface is not typed as a
            // DataRow, and AcceptChanges needs the row.
            existing =
                m_Context.SuspiciousMail.FindByID(originalMessage.ID);

            // We've loaded an existing message...
            existing.AcceptChanges();
        }
        else
        {
            created = existing;
        }

        return created;
    }

    private ISuspiciousMessage InternalCreate(
        long? id,
        DateTime sentDate,
        string subject,
        String sender,
        String recipients,
        IEnumerable<ISuspiciousMessageAttachment> attachments,
        MailDirection direction,
        long size)
    {
        return InternalCreateMessage(
            message => PopulateMessage(
                message,
                id,
                sentDate,
                subject,
                sender,
                recipients,
                attachments,
                direction,
                size));
    }

    /// <summary>
    /// The ID is set before the attachments are added. Each nested attachment import then calls
    /// InternalCreate on this same owner, finds this row by its ID and returns it, so the same
    /// message is not created a second time.
    /// </summary>
    private void PopulateMessage(
        ISuspiciousMessage message,
        long? id,
        DateTime sentDate,
        string subject,
        string sender,
        String recipients,
        IEnumerable<ISuspiciousMessageAttachment> attachments,
        MailDirection direction,
        long size)
    {
        if (id.HasValue)
        {
            message.ID = id.Value;
        }

        message.SentDate = sentDate;
        message.Subject = subject;
        message.Direction = direction;
        message.Size = size;
        message.Sender = sender;
        message.Recipients = recipients;
        
        // A null attachment sequence leaves the message with no attachments, which is what
        // CreateMessage(sentDate, subject) relies on.
        if (attachments != null)
        {
            message.Attachments.AddRange(
                attachments.Convert(
                    attachment => CreateAttachment(attachment)));
        }
    }

    private ISuspiciousMessageAttachment InternalCreateAttachment()
    {
        return InternalCreateAttachment(null);
    }

    /// <summary>
    /// Works the same way as InternalCreateMessage: set defaults, add the row, then let the
    /// optional callback fill it in.
    /// </summary>
    private ISuspiciousMessageAttachment InternalCreateAttachment(
        Action<ISuspiciousMessageAttachment> populateAttachment)
    {
        var attachmentTable = m_Context.SuspiciousMailAttachment;
        // Create data row and prepopulate using non-nullable values against
        // table constraints as well as setting no longer used values.
        var attachment = attachmentTable.NewSuspiciousMailAttachmentRow();
        ((ISupportInitialize)attachment).BeginInit();
        try
        {
            attachment.AddedWhen = DateTime.Now;
            attachment.Score = 0;
            attachment.Size = 0;
            attachment.ContentType = String.Empty;
			attachment.IllicitLevelID = (int)IllicitLevel.Nothing;
			attachment.OriginalFileName = String.Empty;
			attachmentTable.AddSuspiciousMailAttachmentRow(attachment);
            
            if (populateAttachment != null)
            {
                populateAttachment(attachment);
            }
        }
        finally
        {
            ((ISupportInitialize)attachment).EndInit();
        }
        return attachment;
    }

    /// <summary>
    /// Works like the message import: reuse a row that is already loaded, or else build a copy and
    /// accept it so it is not saved as a new insert.
    /// </summary>
    private ISuspiciousMessageAttachment InternalCreate(
        ISuspiciousMessageAttachment originalAttachment)
    {
        ISuspiciousMessageAttachment created = null;
        DataSetSuspiciousMail2.SuspiciousMailAttachmentRow existing =
            m_Context.SuspiciousMailAttachment.FindByID(originalAttachment.ID);

        if (existing == null)
        {
            created = InternalCreate(
                originalAttachment.ID,
                originalAttachment.ContentType,
                originalAttachment.FileContents,
                originalAttachment.IllicitLevel,
                originalAttachment.Message,
                originalAttachment.OriginalFileName,
                originalAttachment.Score,
                originalAttachment.Size);

            existing =
                m_Context.SuspiciousMailAttachment.FindByID(
                    originalAttachment.ID);

            // We've loaded an existing message...
            existing.AcceptChanges();
        }
        else
        {
            created = existing;
        }

        return created;
    }

    private ISuspiciousMessageAttachment InternalCreate(
        long? id,
        String contentType,
        Image fileContents,
        IllicitLevel level,
        ISuspiciousMessage owner,
        String originalFileName,
        short score,
        long size)
    {
        return InternalCreateAttachment(
            attachment => PopulateAttachment(attachment,
                id,
                contentType,
                fileContents,
                level,
                owner,
                originalFileName,
                score,
                size));
    }

    private void PopulateAttachment(
        ISuspiciousMessageAttachment attachment,
        long? id,
        String contentType,
        Image fileContents,
        IllicitLevel level,
        ISuspiciousMessage owner,
        String originalFileName,
        short score,
        long size)
    {
        if (id.HasValue)
        {
            attachment.ID = id.Value;
        }

        attachment.ContentType = contentType;
        attachment.FileContents = fileContents;
        attachment.IllicitLevel = level;
        // The owner is passed through InternalCreate, so the attachment points at the row this
        // DataSet already has for that ID, or at a newly imported accepted copy.
        attachment.Message = InternalCreate(owner);
        attachment.OriginalFileName = originalFileName;
        attachment.Score = score;
        attachment.Size = size;
    }

    private IMessageStatistics InternalCreate(
        long? id,
        string address)
    {
        // The ID is set only when one is supplied. CreateMessageStatistics always passes null, so
        // the row keeps the ID the table gives it.
        return InternalCreateMailStatistics(
            stats => PopulateMailStatistics(
                stats,
                id,
                address));
    }

    private static void PopulateMailStatistics(
        IMessageStatistics stats, 
        long? id,
        String address)
    {
        if (id.HasValue)
        {
            stats.ID = id.Value;
        }

        stats.Sender = address;
    }

    private IMessageStatistics InternalCreateMailStatistics(
        Action<IMessageStatistics> populateStats)
    {
        var statsTable = m_Context.MailStatistics;
        // Create data row and prepopulate using non-nullable values against
        // table constraints as well as setting no longer used values.
        var stats = statsTable.NewMailStatisticsRow();
        ((ISupportInitialize)stats).BeginInit();
        try
        {
            stats.Sender = String.Empty;
            // Every column from index 2 onward is set to 0, so all counters start at zero. Columns
            // 0 and 1 are not touched by this loop.
            for (int i = 2; i < statsTable.Columns.Count; i++)
            {
                stats[i] = 0;
            }
            statsTable.AddMailStatisticsRow(stats);

            if (populateStats != null)
            {
                populateStats(stats);
            }
        }
        finally
        {
            ((ISupportInitialize)stats).EndInit();
        }
        return stats;
    }
    #endregion

    #region ISuspiciousMessageDataContext Members

    public ISuspiciousMessage CreateMessage()
    {
        return InternalCreateMessage();
    }

    public ISuspiciousMessageAttachment CreateAttachment()
    {
        return InternalCreateAttachment();
    }

    /// <summary>
    /// Saving and accepting happen inside one TransactionScope. If Save throws, Complete is never
    /// called, the scope rolls back, and the DataSet keeps its pending changes so Commit can be
    /// tried again.
    /// </summary>
    public void Commit()
    {
        using (var tran = new TransactionScope())
        {
            SuspiciousMailDataLayer.Save(m_Context);
            // AcceptChanges runs only after Save returns, so rows turn Unchanged only once their
            // writes have gone through.
            m_Context.AcceptChanges();
            tran.Complete();
        }
    }

    public ISuspiciousMessage CreateMessage(
        ISuspiciousMessage originalMessage)
    {
        if (originalMessage == null)
        {
            throw new ArgumentNullException("originalMessage");
        }

		return InternalCreate(originalMessage);
    }

    public ISuspiciousMessageAttachment CreateAttachment(
        ISuspiciousMessageAttachment originalAttachment)
    {
        if (originalAttachment == null)
        {
            throw new ArgumentNullException("originalAttachment");
        }
        
        return InternalCreate(originalAttachment);
    }

    /// <summary>
    /// Creates a new Added row with an empty sender and recipients, no attachments, Unknown
    /// direction and size 0. It is written only on Commit.
    /// </summary>
    public ISuspiciousMessage CreateMessage(
        DateTime sentDate,
        String subject)
    {
		return InternalCreate(null,
			sentDate,
			subject,
			String.Empty,
			String.Empty,
			null,
			MailDirection.Unknown,
			0);
    }

    /// <summary>
    /// The size is always 0 on this path. The owning message goes through InternalCreate, so it is
    /// reused if already loaded or else imported.
    /// </summary>
    public ISuspiciousMessageAttachment CreateAttachment(
        String contentType,
        IllicitLevel level,
        String originalFileName,
        ISuspiciousMessage message,
        Image fileContents,
		short score)
    {
		return InternalCreate(null,
			contentType,
			fileContents,
            level,
            message,
            originalFileName,
			score,
			0);
    }
    
    /// <summary>
    /// Like every getter that uses GetMergedValues, this returns the DataSet's tracked rows rather
    /// than the rows the data layer loaded.
    /// </summary>
    public IList<ISuspiciousMessage> GetQuarantinedMessages()
    {
        var quarantinedMail = 
            SuspiciousMailDataLayer.GetMail(true);
        return GetMergedValues<ISuspiciousMessage>(quarantinedMail);
    }

    public IList<ISuspiciousMessage> GetQuarantinedMessages(
        DateTime? startDate,
        DateTime? endDate)
    {
        var quarantinedMail =
            SuspiciousMailDataLayer.GetMail(startDate, endDate, true);
        return GetMergedValues<ISuspiciousMessage>(quarantinedMail);
    }

    public IList<ISuspiciousMessageAttachment> GetMessageAttachments(
        ISuspiciousMessage message)
    {
		DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable attachments =
			SuspiciousMailDataLayer.GetMailAttachments(message.ID);
        return GetMergedValues<ISuspiciousMessageAttachment>(attachments);
    }

    /// <summary>
    /// The content goes straight from the data layer to the caller and is not cached in the
    /// DataSet.
    /// </summary>
    public System.IO.Stream GetMessageContent(ISuspiciousMessage message)
    {
        return SuspiciousMailDataLayer.GetMailContent(message.ID);
    }

    public Image GetMessageAttachmentContents(
        ISuspiciousMessageAttachment attachment)
    {
        return SuspiciousMailDataLayer.GetMailAttachmentContents(attachment.ID);
    }

    /// <summary>
    /// Messages are handled one at a time in order. A null sequence throws before any change is
    /// made.
    /// </summary>
    public void DeleteQuarantinedMessages(
        IEnumerable<ISuspiciousMessage> messages)
    {
        if (messages == null)
        {
            throw new ArgumentNullException("messages");
        }

        foreach (ISuspiciousMessage message in messages)
        {
            InternalDeleteQuarantinedMessage(message);
        }
    }

    public void DeleteQuarantinedMessage(
        ISuspiciousMessage message)
    {
        if (message == null)
        {
            throw new ArgumentNullException("message");
        }

        InternalDeleteQuarantinedMessage(message);
    }

    /// <summary>
    /// The row is not deleted. Clearing the flag and the envelope only changes the in-memory row,
    /// and the change is saved on the next Commit. If the message was never loaded into this
    /// context, nothing happens.
    /// </summary>
    private void InternalDeleteQuarantinedMessage(
        ISuspiciousMessage message)
    {
        DataSetSuspiciousMail2.SuspiciousMailRow suspiciousMail =
            m_Context.SuspiciousMail.FindByID(message.ID);
        if (suspiciousMail != null)
        {
            // Matches our original behaviour, just unset the IsQuarantined property
            suspiciousMail.IsQuarantined = false;
            // Unset the Envelope property
            ((ISuspiciousMessage)suspiciousMail).Envelope = null;
        }
    }

    public IList<ISuspiciousMessageAttachment> GetIllicitAttachments()
    {
        // The default range is Illicit through Criminal.
        return GetIllicitAttachments(IllicitLevel.Illicit, IllicitLevel.Criminal);
    }

    public IList<ISuspiciousMessageAttachment> GetIllicitAttachments(
        IllicitLevel? minLevel,
        IllicitLevel? maxLevel)
    {
        DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable attachments = 
            SuspiciousMailDataLayer.GetIllicitAttachments(minLevel, maxLevel);
        return GetMergedValues<ISuspiciousMessageAttachment>(attachments);
    }

    /// <summary>
    /// Returns null when the store has no mail with this ID, because the lookup then finds nothing
    /// after the merge.
    /// </summary>
    public ISuspiciousMessage GetMessage(long mailID)
    {
        DataSetSuspiciousMail2.SuspiciousMailDataTable targetMessage =
            SuspiciousMailDataLayer.GetMail(mailID);

        MergePreservingChanges(() => m_Context.Merge(targetMessage, true, MissingSchemaAction.Add));

        return m_Context.SuspiciousMail.FindByID(mailID);
    }

    public IList<ISuspiciousMessage> GetRecordedMessages()
    {
        DataSetSuspiciousMail2.SuspiciousMailDataTable recordedMail =
            SuspiciousMailDataLayer.GetMail();
        return GetMergedValues<ISuspiciousMessage>(recordedMail);
    }

    /// <summary>
    /// Uses the same date-range query as GetQuarantinedMessages, but with the flag set to false.
    /// </summary>
    public IList<ISuspiciousMessage> GetRecordedMessages(
        DateTime? startDate,
        DateTime? endDate)
    {
        DataSetSuspiciousMail2.SuspiciousMailDataTable recordedMail =
            SuspiciousMailDataLayer.GetMail(startDate, endDate, false);
        return GetMergedValues<ISuspiciousMessage>(recordedMail);
    }

    /// <summary>
    /// Disposes the DataSet, so the context must not be used after this.
    /// </summary>
    public void Dispose()
    {
        m_Context.Dispose();
    }
	#endregion

	#region Utility methods
	/// <summary>
	/// Maps each loaded row to the DataSet's matching row by primary key. The key values are read
	/// by column name, so column order may differ between the two tables. Rows deleted locally but
	/// not yet committed are skipped. The method is lazy, so it must be enumerated after the merge
	/// has happened.
	/// </summary>
	private static IEnumerable<DataRow> GetMatchingRows(
		DataTable contextTable,
		DataTable externalTable)
	{
		DataColumn[] pkDefinition = contextTable.PrimaryKey;
		foreach (DataRow externalRow in externalTable.Rows)
		{
			object[] pk = GetPrimaryKey(externalRow, pkDefinition);
			DataRow match = contextTable.Rows.Find(pk);
			if (match != null && match.RowState != DataRowState.Deleted)
			{
				yield return match;
			}
		}
	}

	private static object[] GetPrimaryKey(DataRow externalRow, DataColumn[] pkDefinition)
	{
		List<object> pkValues = new List<object>(pkDefinition.Length);
		foreach (DataColumn pk in pkDefinition)
		{
			pkValues.Add(externalRow[pk.ColumnName]);
		}
		return pkValues.ToArray();
	}

	/// <summary>
	/// Merges loaded rows without losing edits or deletes made since the last Commit. A merge that
	/// preserves changes keeps the current values of every matched row and marks it modified, so the
	/// rows that had no pending change are rolled back to the loaded values afterwards.
	/// </summary>
	private void MergePreservingChanges(System.Action merge)
	{
		List<DataRow> unchanged = m_Context.Tables.Cast<DataTable>()
			.SelectMany(table => table.Select(null, null, DataViewRowState.Unchanged)).ToList();

		merge();

		foreach (DataRow row in unchanged)
		{
			row.RejectChanges();
		}
	}

	/// <summary>
	/// Merges first and then looks up, so callers always get the instance the DataSet tracks for
	/// each key, and edits made on it are picked up by Commit. Cast throws InvalidCastException if
	/// a row type does not implement T.
	/// </summary>
	private IList<T> GetMergedValues<T>(DataTable externalValues) where T : IIdentifiableEntity
	{
		MergePreservingChanges(() => m_Context.Merge(externalValues, true, MissingSchemaAction.Add));

		IList<T> merged = new List<T>(GetMatchingRows(m_Context.Tables[externalValues.TableName],
				externalValues).Cast<T>());

		return merged;
	}

	/// <summary>
	/// Merges the whole DataSet, all tables included, but returns entities only for the named
	/// table.
	/// </summary>
	private IList<T> GetMergedValues<T>(DataSet externalValues, String tableName) where T : IIdentifiableEntity
	{
		MergePreservingChanges(() => m_Context.Merge(externalValues, true, MissingSchemaAction.Add));

		IList<T> merged = new List<T>(GetMatchingRows(m_Context.Tables[tableName],
				externalValues.Tables[tableName]).Cast<T>());

		return merged;
	}
	#endregion

	#region Message Statistics
    /// <summary>
    /// A new array is built on each read. It lists every period that GetPeriodsToUpdate checks,
    /// from the shortest to the longest.
    /// </summary>
    private static IList<MessageStatisticPeriod> CurrentPeriods
    {
        get
        {
            return new[] 
            { 
                MessageStatisticPeriod.Today,
                MessageStatisticPeriod.ThisWeek,
                MessageStatisticPeriod.ThisMonth,
                MessageStatisticPeriod.ThisQuarter,
                MessageStatisticPeriod.ThisYear
            };
        }
    }

    /// <summary>
    /// Time of day is dropped from both dates before comparing. The current date is read only when
    /// the sequence is enumerated, not when this method is called.
    /// </summary>
    private static IEnumerable<MessageStatisticPeriod> GetPeriodsToUpdate(
        DateTime lastRun)
    {
        DateTime compareDate = lastRun.Date;
        DateTime currentDate = DateTime.Now.Date;

        foreach (MessageStatisticPeriod period in CurrentPeriods)
        {
            if (HasCrossedPeriod(period, compareDate, currentDate))
            {
                yield return period;
            }
        }
    }

    private static bool HasCrossedPeriod(
        MessageStatisticPeriod period,
        DateTime lastRun,
        DateTime currentDate)
    {
        switch (period)
        {
            case MessageStatisticPeriod.Today:
                return HasCrossedDayBoundary(lastRun, currentDate);
            case MessageStatisticPeriod.ThisWeek:
                return HasCrossedWeekBoundary(lastRun, currentDate);
            case MessageStatisticPeriod.ThisMonth:
                // The month and year are compared. Example: last run on 31 March, today 1 April,
                // which gives 1 day and months 3 and 4, so ThisMonth resets.
                return HasCrossedDayBoundary(lastRun, currentDate) &&
                    (currentDate.Month != lastRun.Month || currentDate.Year != lastRun.Year);
            case MessageStatisticPeriod.ThisQuarter:
                return HasCrossedQuarterBoundary(lastRun, currentDate);
            case MessageStatisticPeriod.ThisYear:
                return HasCrossedDayBoundary(lastRun, currentDate) &&
                    (currentDate.Year != lastRun.Year);
            default:
                throw new InvalidOperationException("Unexpected period");
        }
    }

    /// <summary>
    /// The result depends on the thread's culture. Under a culture whose week starts on Sunday, a
    /// last run on Friday and a current date of Sunday gives true. A gap of 7 or more days gives
    /// true on any weekday.
    /// </summary>
    private static bool HasCrossedWeekBoundary(DateTime lastRun, DateTime currentDate)
    {
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;

        bool hasCrossedBoundary = false;
        if (HasCrossedDayBoundary(lastRun, currentDate))
        {
            int lastRunOffset = ((int)lastRun.DayOfWeek - (int)culture.DateTimeFormat.FirstDayOfWeek + 7) % 7;
            if (currentDate.Date >= lastRun.Date.AddDays(7 - lastRunOffset))
            {
                hasCrossedBoundary = true;
            }
            else if ((currentDate - lastRun).TotalDays >= 7)
            {
                hasCrossedBoundary = true;
            }
        }

        return hasCrossedBoundary;
    }

    private static bool HasCrossedQuarterBoundary(DateTime lastRun, DateTime currentDate)
    {
        bool hasCrossedBoundary = false;

        if (HasCrossedDayBoundary(lastRun, currentDate))
        {
            // Months map to quarter indexes 0 to 3. Example: March gives (3-1)/3 = 0 and April
            // gives (4-1)/3 = 1, so a last run in March and a current date in April count as
            // crossing.
            int lastRunQuarter = (lastRun.Month - 1) / 3;
            int currentQuarter = (currentDate.Month - 1) / 3;

            hasCrossedBoundary = lastRunQuarter != currentQuarter || lastRun.Year != currentDate.Year;
        }

        return hasCrossedBoundary;
    }

    /// <summary>
    /// With date-only inputs, any later calendar day gives at least 1. If the clock has moved back,
    /// the difference is negative, so nothing crosses and no period resets.
    /// </summary>
    private static bool HasCrossedDayBoundary(DateTime lastRun, DateTime currentDate)
    {
        return (currentDate - lastRun).TotalDays >= 1;
    }

    private static String EscapeEMailAddress(String address)
    {
        // Doubles each single quote so the address can sit inside the quoted literal of a
        // DataTable.Select filter. Example: O'Brien becomes 'O''Brien'.
        return address.Replace("'", "''");
    }

	public IMessageStatistics FindMessageStatistics(string address)
	{
        // The search starts in the rows already loaded, including unsaved ones from
        // CreateMessageStatistics, and Select leaves out deleted rows. The store is queried only
        // when nothing is found there, and the result is null if neither has the sender.
        IMessageStatistics stats = (IMessageStatistics)m_Context.MailStatistics.Select(
            String.Format("Sender='{0}'", EscapeEMailAddress(address))).FirstOrDefault();

        if (stats == null)
        {
            DataSetSuspiciousMail2.MailStatisticsDataTable mailStats =
                SuspiciousMailDataLayer.FindMailStatistics(address);
            stats = GetMergedValues<IMessageStatistics>(mailStats).FirstOrDefault();
        }

		return stats;
	}

    /// <summary>
    /// The new row has zeroed counters and this sender, and it is saved only when Commit runs.
    /// </summary>
    public IMessageStatistics CreateMessageStatistics(string address)
    {
        return InternalCreate(null, address);
    }

	public void UpdateMessageStatistics(DateTime lastRun)
	{
        IEnumerable<MessageStatisticPeriod> periods = GetPeriodsToUpdate(lastRun);

        using (TransactionScope tran = new TransactionScope())
        {
            // ToArray evaluates the lazy period sequence inside the scope. An empty array is still
            // passed on when no boundary has been crossed.
            SuspiciousMailDataLayer.UpdateMailStatistics(periods.ToArray());
            tran.Complete();
        }
	}

    public IList<IMessageStatistics> GetMessageStatistics()
    {
        DataSetSuspiciousMail2.MailStatisticsDataTable mailStatistics =
            SuspiciousMailDataLayer.GetMailStatistics();

        return GetMergedValues<IMessageStatistics>(mailStatistics);
    }

	public void PurgeMessageStatistics()
	{
        // Only the data layer is called, so statistics rows already loaded into this DataSet stay
        // as they are.
        using (TransactionScope tran = new TransactionScope())
        {
            SuspiciousMailDataLayer.PurgeMailStatistics();
            tran.Complete();
        }
	}
	#endregion

	#region Data Integration
    public IList<ISuspiciousMessage> GetMessages(params long[] mailID)
    {
        // The data layer fills a whole DataSet for the given IDs. All of its tables are merged,
        // but only the mail rows are returned.
        DataSetSuspiciousMail2 targetMessages =
            SuspiciousMailDataLayer.BulkLoadMessages(mailID);

        return GetMergedValues<ISuspiciousMessage>(
            targetMessages,
            targetMessages.SuspiciousMail.TableName);
    }

    public ISuspiciousMessageAttachment GetMessageAttachment(long attachmentID)
    {
		// Eliminates the need for ISuspiciousMessage to expose a Message entities in Data
		// Which is illegal in Capabilities anyway
		ISuspiciousMessageAttachment target;
		// Constraints are turned off because the attachment rows refer to mail rows, and those
		// parent rows may not be in the DataSet yet while the merges run.
		m_Context.EnforceConstraints = false;
		try
		{
            DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable attachments =
                SuspiciousMailDataLayer.GetMailAttachment(attachmentID);

    		foreach (DataSetSuspiciousMail2.SuspiciousMailAttachmentRow attachment in attachments)
			{
                // The parent message is fetched only when it is not already loaded. This keeps
                // local edits to a loaded message, and it means the parent is in place before its
                // attachment is merged.
                if (m_Context.SuspiciousMail.FindByID(attachment.SuspiciousMailID) == null)
                {
                    DataSetSuspiciousMail2.SuspiciousMailDataTable message =
                        SuspiciousMailDataLayer.GetMail(attachment.SuspiciousMailID);

                    m_Context.Merge(message);
                }
			}

			MergePreservingChanges(() => m_Context.Merge(attachments, true, MissingSchemaAction.Add));

			// Returns null when the store has no attachment with this ID.
			target = m_Context.SuspiciousMailAttachment.FindByID(attachmentID);

		}
		finally
		{
			// Turning constraints back on checks every constraint. If a merged row still breaks
			// one, a ConstraintException is thrown here.
			m_Context.EnforceConstraints = true;
		}

		return target;
	}
    #endregion
}
}
