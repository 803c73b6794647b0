/*
 * Keeps flagged messages, their image attachments, lookup tables and mailbox statistics in a
 * password-protected SQLite database, and stores message and image files in two folder trees on
 * disk. Every public method goes through ExecuteQuery, which turns storage, remoting, IO and
 * security failures into DataLayerException, and then calls an Internal helper that builds a table
 * adapter on a new connection keyed by a hash of the environment ID. Saving has two phases:
 * changed rows become pending file inserts and deletes, UpdateAll writes the DataSet, and only
 * then are the files replayed through a FileSystemTransaction. Paths, the declaration and the
 * environment ID are cached in static fields on first use.
 */
namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.Common;
	using System.Data.SQLite;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.IO;
	using System.Runtime.Remoting;
	using System.Runtime.Serialization.Formatters.Binary;
	using System.Security.Cryptography;
	using System.Security;
	using Melmeto.Capabilities.MailRules.ImageAnalyzer.Data.DataSetSuspiciousMail2TableAdapters;
	using Melmeto.Common.Extensions;
	using Melmeto.Common.Imaging;
	using Melmeto.IO;
	using Melmeto.Licensing;
	using Melmeto.PolicyProcessingEngine;
	using File = System.IO.File;

	/// <summary>
	///   Provides a global data layer for the Suspicious Mail.
	/// </summary>
	public static partial class SuspiciousMailDataLayer
	{
		/// <summary>
		/// Set by the Declaration property on first read and never reset; the static fields have no
		/// lock around their first assignment.
		/// </summary>
		private static MelmetoDeclaration s_Declaration;
		private static string s_MailAttachmentBasePath;
		private static string s_MailContentsBasePath;
		/// <summary>
		/// Null until EnvironmentId first runs; after that the cached ID is reused, so the derived
		/// database password stays the same for the life of the process.
		/// </summary>
		private static Guid? s_EnvironmentId;

		/// <summary>
		/// Creates and opens a new connection.
		/// </summary>
		/// <returns>
		/// A new open connection.
		/// </returns>
		public static DbConnection CreateConnection()
		{
			// The connection is returned unopened, whatever the summary says: table adapters, or
			// helpers such as InternalLoadLookupData, open it themselves.
			return CreateConnection(CreateConnectionParam.Secure);
		}

		private static DbConnection CreateConnection(CreateConnectionParam connectionOptions)
		{
			// FailIfMissing makes Open throw instead of creating an empty database when the file
			// is absent, and synchronous writes are turned off in SQLite.
			SQLiteConnectionStringBuilder connectionOptionsBuilder =
					new SQLiteConnectionStringBuilder
					{
						DataSource = GetDatabaseFilePath(),
						SyncMode = SynchronizationModes.Off,
						PageSize = 16834,
						FailIfMissing = true,
					};

			var databaseConnection =
				new SQLiteConnection(connectionOptionsBuilder.ConnectionString);

			// SetPassword has to run before the connection opens, because it supplies the key used
			// to read an already encrypted file.
			if (connectionOptions == CreateConnectionParam.Secure)
			{
				databaseConnection.SetPassword(GetDatabasePassword());
			}

			return databaseConnection;
		}

		private static string GetDatabaseFilePath()
		{
			// The database file sits in the declaration's Data folder, and because FailIfMissing
			// is set, it must already exist before any query runs.
			return Path.Combine
						(
							Declaration.GetFunctionFolder("Data"),
							"ImageAnalyzer.evdnc"
						);
		}

		/// <summary>
		/// Gives the adapter its own new password-protected connection; the single-query helpers
		/// use this form.
		/// </summary>
		private static T CreateTableAdapter<T>()
			where T : ITableAdapter, new()
		{
			return CreateTableAdapter<T>(CreateConnection());
		}

		/// <summary>
		/// Passing one connection to several adapters, as InternalLoadLookupData and
		/// InternalUpdateMailStatistics do, lets them all run over the same opened connection.
		/// </summary>
		private static T CreateTableAdapter<T>(DbConnection connection)
			where T : ITableAdapter, new()
		{
			T tableAdapter = new T();
			tableAdapter.Initialize();
			tableAdapter.Connection = connection;
			return tableAdapter;
		}

		/// <summary>
		/// All three adapters share the manager's single connection, so UpdateAll in InternalSave
		/// writes mail, attachments and statistics through one connection.
		/// </summary>
		private static TableAdapterManager CreateTableAdapterManager()
		{
			TableAdapterManager tableAdapterManager = new TableAdapterManager();

			DbConnection connection = CreateConnection();
			tableAdapterManager.Connection = connection;
			tableAdapterManager.SuspiciousMailAttachmentTableAdapter =
				CreateTableAdapter<SuspiciousMailAttachmentTableAdapter>(connection);
			tableAdapterManager.SuspiciousMailTableAdapter =
				CreateTableAdapter<SuspiciousMailTableAdapter>(connection);
			tableAdapterManager.MailStatisticsTableAdapter =
				CreateTableAdapter<MailStatisticsTableAdapter>(connection);

			return tableAdapterManager;
		}

		/// <summary>
		/// The key is the hash of the environment ID's 16 bytes from the default
		/// HashAlgorithm.Create(), so it is derived again on every call rather than stored. A
		/// different environment ID gives a different key.
		/// </summary>
		private static byte[] GetDatabasePassword()
		{
			var environmentId = EnvironmentId;
			using (var hashAlgorithm = HashAlgorithm.Create())
			{
				return hashAlgorithm.ComputeHash(environmentId.ToByteArray());
			}
		}
		
		private static MelmetoDeclaration Declaration
		{
			get
			{
				return s_Declaration ?? (s_Declaration = MelmetoDeclaration.Create());
			}
		}

		private static string MailAttachmentBasePath
		{
			get
			{
				return
					s_MailAttachmentBasePath ??
						(s_MailAttachmentBasePath = Declaration.GetFunctionFolder(Path.Combine("Data", "Attachments")));
			}
		}

		private static string MailContentsBasePath
		{
			get
			{
				return
					s_MailContentsBasePath ??
						(s_MailContentsBasePath = Declaration.GetFunctionFolder(Path.Combine("Data", "Messages")));
			}
		}

		/// <summary>
		/// Reads the cached nullable into a local once, so the null test and the returned value
		/// come from the same read.
		/// </summary>
		private static Guid EnvironmentId
		{
			get
			{
				var environmentId = s_EnvironmentId;

				if (environmentId == null)
				{
					// On the first call the ID is asked from License.GetEnvironmentId and stored
					// for later calls.
					return (s_EnvironmentId = License.GetEnvironmentId()).Value;
				}

				return environmentId.GetValueOrDefault();
			}
		}

		#region CommonQueryFramework

		/// <summary>
		/// Runs the delegate and rewraps each listed failure in DataLayerException, so callers
		/// handle a single type; any other exception, such as ArgumentNullException or
		/// NullReferenceException, passes through unchanged. FileNotFoundException and
		/// DirectoryNotFoundException are caught before IOException because both derive from it.
		/// </summary>
		private static T ExecuteQuery<T>(Func<T> query)
		{
			try
			{
				return query();
			}
			catch (SQLiteException ex)
			{
				throw new DataLayerException(ex);
			}
			catch (InvalidOperationException ex)
			{
				throw new DataLayerException(ex);
			}
			catch (RemotingException ex)
			{
				throw new DataLayerException(ex);
			}
			catch (FileNotFoundException ex)
			{
				throw new DataLayerException(ex);
			}
			catch (SecurityException ex)
			{
				throw new DataLayerException(ex);
			}
			catch (DirectoryNotFoundException ex)
			{
				throw new DataLayerException(ex);
			}
			catch (IOException ex)
			{
				throw new DataLayerException(ex);
			}
			catch (UnauthorizedAccessException ex)
			{
				throw new DataLayerException(ex);
			}
		}

		/// <summary>
		/// Same mapping as the generic overload, for actions that return nothing; the two catch
		/// lists must change together.
		/// </summary>
		private static void ExecuteQuery(Action query)
		{
			try
			{
				query();
			}
			catch (SQLiteException ex)
			{
				throw new DataLayerException(ex);
			}
			catch (InvalidOperationException ex)
			{
				throw new DataLayerException(ex);
			}
			catch (RemotingException ex)
			{
				throw new DataLayerException(ex);
			}
			catch (FileNotFoundException ex)
			{
				throw new DataLayerException(ex);
			}
			catch (SecurityException ex)
			{
				throw new DataLayerException(ex);
			}
			catch (DirectoryNotFoundException ex)
			{
				throw new DataLayerException(ex);
			}
			catch (IOException ex)
			{
				throw new DataLayerException(ex);
			}
			catch (UnauthorizedAccessException ex)
			{
				throw new DataLayerException(ex);
			}
		}
		#endregion

		#region GetMailAttachmentContents

		/// <summary>
		/// Returns the contents of the mail attachment.
		/// </summary>
		/// <param name="mailAttachmentID">The mail attachment ID.</param>
		/// <returns>The image of the mail attachment.</returns>
		public static Image GetMailAttachmentContents(long mailAttachmentID)
		{
			return ExecuteQuery(() => InternalGetMailAttachmentContents(mailAttachmentID));
		}

		/// <summary>
		/// Copies the loaded image into a new Bitmap and disposes the original, because
		/// Image.FromFile keeps the file locked while the image lives. A missing or inaccessible
		/// file gives null instead of an exception, so callers must handle a null image.
		/// </summary>
		private static Image InternalGetMailAttachmentContents(long mailAttachmentID)
		{
			Image attachmentImage = null;
			
			try
			{
				using (Image image = Image.FromFile(GetMailAttachmentPath(mailAttachmentID)))
				{
					attachmentImage = new Bitmap(image);
				}
			}
			catch (FileNotFoundException)
			{
				// ignore if file not found
			}
			catch (UnauthorizedAccessException)
			{
				// Ignore if we are unable to access the file.
			}

			return attachmentImage;
		}

		/// <summary>
		/// Creating the two-level folder is a side effect even on reads, so looking up an
		/// attachment that was never stored still leaves empty directories behind; the file name is
		/// the bare decimal ID with no extension.
		/// </summary>
		private static string GetMailAttachmentPath(long mailAttachmentID)
		{
			var baseAttachmentPath = MailAttachmentBasePath;
			var storageLocation = ComputeHashedPath(mailAttachmentID);
			var path = Path.Combine(baseAttachmentPath, storageLocation);
			Directory.CreateDirectory(path);

			return Path.Combine(path, mailAttachmentID.ToString("d"));
		}

		/// <summary>
		/// Spreads files over up to 256 folders using the two lowest base-16 digits of the ID. For
		/// 300: 300 % 16 = 12 and 300 / 16 % 16 = 2, which gives 12\2. Negative IDs give negative
		/// folder names because % keeps the sign.
		/// </summary>
		private static string ComputeHashedPath(long value)
		{
			long folder1 = value % 16;
			long folder2 = value / 16 % 16;
			return string.Format("{0:d}{2}{1:d}", folder1, folder2, Path.DirectorySeparatorChar);
		}

		/// <summary>
		/// Mirror of GetMailAttachmentPath under the Messages root, so a message and an attachment
		/// with the same ID get the same relative path under different roots.
		/// </summary>
		private static string GetMailContentsPath(long mailID)
		{
			var baseAttachmentPath = MailContentsBasePath;
			var storageLocation = ComputeHashedPath(mailID);
			var path = Path.Combine(baseAttachmentPath, storageLocation);
			Directory.CreateDirectory(path);

			return Path.Combine(path, mailID.ToString("d"));
		}
		#endregion

		#region GetMailAttachments

		/// <summary>
		/// Returns a data table containing mail attachment information of
		///     mail from mail ID.
		/// </summary>
		/// <param name="mailID">The mail ID.</param>
		/// <returns>
		/// A <see cref="DataSetSuspiciousMail2" />.<see cref="DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable" />
		/// with mail attachment information.
		/// </returns>
		public static DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable
				GetMailAttachments(long mailID)
		{
			return ExecuteQuery(() => InternalGetMailAttachments(mailID));
		}
		
		private static DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable
				InternalGetMailAttachments(long mailID)
		{
			// The adapter's GetData takes a nullable ID, so the long is widened before the call.
			using (var tableAdapter = CreateTableAdapter<SuspiciousMailAttachmentTableAdapter>())
			{
				long? value = mailID;
				return tableAdapter.GetData(value);
			}
		}
		#endregion

		#region GetMailContent

		/// <summary>
		/// Returns the contents of the mail.
		/// </summary>
		/// <param name="mailID">The mail ID.</param>
		/// <returns>The stream of the mail content.</returns>
		/// <remarks>
		/// The caller is responsible for closing the stream.
		/// </remarks>
		public static Stream GetMailContent(long mailID)
		{
			return ExecuteQuery(() => InternalGetMailContent(mailID));
		}

		/// <summary>
		/// Always returns a stream, which is empty when the message file is missing or cannot be
		/// opened; the caller owns and must dispose it.
		/// </summary>
		private static Stream InternalGetMailContent(long mailID)
		{
			var messageStream = new FileBackedMemoryStream();
			
			try
			{
				using (var fileStream = new FileStream(GetMailContentsPath(mailID), FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					fileStream.CopyTo(messageStream);
				}
			}
			catch (FileNotFoundException)
			{
				// ignore if file not found
			}
			catch (UnauthorizedAccessException)
			{
				// ignore if we're unable to access the file
			}

			return messageStream;
		}
		#endregion

		#region GetMail

		/// <summary>
		/// Gets mail.
		/// </summary>
		/// <returns>
		/// A <see cref="DataSetSuspiciousMail2" />.<see cref="DataSetSuspiciousMail2.SuspiciousMailDataTable" />
		/// with mail information.
		/// </returns>
		public static DataSetSuspiciousMail2.SuspiciousMailDataTable GetMail()
		{
			return ExecuteQuery(() => InternalGetMail(null, null, false));
		}

		/// <summary>
		/// Gets mail.
		/// </summary>
		/// <param name="onlyQuarantined">
		///   if set to <c>true</c> [only quarantined].
		/// </param>
		/// <returns>
		/// A <see cref="DataSetSuspiciousMail2" />.<see cref="DataSetSuspiciousMail2.SuspiciousMailDataTable" />
		/// with mail information.
		/// </returns>
		public static DataSetSuspiciousMail2.SuspiciousMailDataTable GetMail(bool onlyQuarantined)
		{
			return ExecuteQuery(() => InternalGetMail(null, null, onlyQuarantined));
		}

		/// <summary>
		/// Gets a mail.
		/// </summary>
		/// <param name="startDate">
		///   The start date.
		/// </param>
		/// <param name="endDate">
		///   The end date.
		/// </param>
		/// <param name="onlyQuarantined">
		///   if set to <c>true</c> [only quarantined].
		/// </param>
		/// <returns>
		/// A <see cref="DataSetSuspiciousMail2" />.<see cref="DataSetSuspiciousMail2.SuspiciousMailDataTable" />
		/// with mail information.
		/// </returns>
		public static DataSetSuspiciousMail2.SuspiciousMailDataTable GetMail(
			DateTime? startDate, DateTime? endDate, bool onlyQuarantined)
		{
			return ExecuteQuery(() => InternalGetMail(startDate, endDate, onlyQuarantined));
		}

		#region Helpers

		/// <summary>
		/// All three GetMail overloads end up here and pass their date and quarantine filters
		/// unchanged to the adapter query.
		/// </summary>
		private static DataSetSuspiciousMail2.SuspiciousMailDataTable InternalGetMail(
			DateTime? startDate, DateTime? endDate, bool onlyQuarantined)
		{
			using (var tableAdapter =
				CreateTableAdapter<SuspiciousMailTableAdapter>())
			{
				return tableAdapter.GetData(startDate, endDate, onlyQuarantined);
			}
		}
		#endregion
		#endregion

		#region LoadLookupData

		/// <summary>
		/// Loads lookup data into the strongly typed data context.
		/// </summary>
		/// <param name="context">
		/// The strongly typed data context to load lookup data into.
		/// </param>
		public static void LoadLookupData(DataSetSuspiciousMail2 context)
		{
			// Checked before ExecuteQuery so a null context surfaces as ArgumentNullException,
			// which ExecuteQuery would not wrap anyway, instead of failing inside the fill.
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			ExecuteQuery(() => InternalLoadLookupData(context));
		}

		#region Helpers

		/// <summary>
		/// Opens one connection explicitly and fills both lookup tables over it; disposing the
		/// connection at the end closes it for both adapters.
		/// </summary>
		private static void InternalLoadLookupData(DataSetSuspiciousMail2 context)
		{
			using (DbConnection connection = CreateConnection())
			{
				connection.Open();
				using (IllicitLevelTableAdapter tableAdapter =
					CreateTableAdapter<IllicitLevelTableAdapter>(connection))
				{
					tableAdapter.Fill(context.IllicitLevel);
				}

				using (MailDirectionTableAdapter tableAdapter =
					CreateTableAdapter<MailDirectionTableAdapter>(connection))
				{
					tableAdapter.Fill(context.MailDirection);
				}
			}
		}
		#endregion
		#endregion

		#region Save

		/// <summary>
		/// Saves mail information to database.
		/// </summary>
		/// <param name="mail">The mail.</param>
		public static void Save(DataSetSuspiciousMail2 mail)
		{
			// There is no null check here, unlike LoadLookupData, so a null DataSet fails inside
			// InternalSave with an exception ExecuteQuery does not wrap.
			ExecuteQuery(() => InternalSave(mail));
		}
		
		#region Helpers

		/// <summary>
		/// When the row has an Original version, that version is read. A row whose quarantine flag
		/// was just cleared therefore still counts as quarantined, and deleted rows, whose current
		/// values cannot be read, are handled too. Newly added rows have no Original version, so
		/// they use the current value.
		/// </summary>
		private static bool IsMailQuarantined(DataSetSuspiciousMail2.SuspiciousMailRow mail)
		{
			bool isQuarantined;
			
			if (mail.HasVersion(DataRowVersion.Original))
			{
				var table = (DataSetSuspiciousMail2.SuspiciousMailDataTable)mail.Table;
				isQuarantined = (bool)mail[table.IsQuarantinedColumn, DataRowVersion.Original];
			}
			else
			{
				isQuarantined = mail.IsQuarantined;
			}

			return isQuarantined;
		}

		/// <summary>
		/// Reading a current value from a deleted row throws, so the ID of a deleted row is taken
		/// from its Original version.
		/// </summary>
		private static long GetMailID(DataSetSuspiciousMail2.SuspiciousMailRow mail)
		{
			long mailID;
			
			if ((mail.RowState & DataRowState.Deleted) == DataRowState.Deleted)
			{
				var table = (DataSetSuspiciousMail2.SuspiciousMailDataTable)mail.Table;
				mailID = (long)mail[table.IDColumn, DataRowVersion.Original];
			}
			else
			{
				mailID = mail.ID;
			}

			return mailID;
		}

		/// <summary>
		/// Same rule as GetMailID: a deleted attachment row exposes its ID only through the
		/// Original version.
		/// </summary>
		private static long GetMailAttachmentID(DataSetSuspiciousMail2.SuspiciousMailAttachmentRow attachment)
		{
			long attachmentID;
			
			if ((attachment.RowState & DataRowState.Deleted) == DataRowState.Deleted)
			{
				var table =
					(DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable)attachment.Table;
				attachmentID = (long)attachment[table.IDColumn, DataRowVersion.Original];
			}
			else
			{
				attachmentID = attachment.ID;
			}

			return attachmentID;
		}

		/// <summary>
		/// Only mail that is or was quarantined has a message file to manage. A modification or
		/// deletion of such a row maps to Deleted, so its stored message file is scheduled for
		/// removal, and a quarantined row that was just added maps to Inserted. Every other row,
		/// including all non-quarantined rows, stays Unchanged and is skipped by GetContentChanges.
		/// </summary>
		private static ContentChangeType GetMailContentChanged(DataSetSuspiciousMail2.SuspiciousMailRow mail)
		{
			ContentChangeType contentChange = ContentChangeType.Unchanged;

			if (IsMailQuarantined(mail))
			{
				if ((mail.RowState & DataRowState.Modified) == DataRowState.Modified
					|| (mail.RowState & DataRowState.Deleted) == DataRowState.Deleted)
				{
					contentChange = ContentChangeType.Deleted;
				}
				else if ((mail.RowState & DataRowState.Added) == DataRowState.Added)
				{
					contentChange = ContentChangeType.Inserted;
				}
			}

			return contentChange;
		}

		/// <summary>
		/// An added row gets its image written, a modified row gets it rewritten and a deleted row
		/// gets it removed. Unknown is only the starting value and is always replaced.
		/// </summary>
		private static ContentChangeType GetMailAttachmentChanged(DataRow attachment)
		{
			ContentChangeType contentChange = ContentChangeType.Unknown;

			if ((attachment.RowState & DataRowState.Added) == DataRowState.Added)
			{
				contentChange = ContentChangeType.Inserted;
			}
			else if ((attachment.RowState & DataRowState.Deleted) == DataRowState.Deleted)
			{
				contentChange = ContentChangeType.Deleted;
			}
			else if ((attachment.RowState & DataRowState.Modified) == DataRowState.Modified)
			{
				contentChange = ContentChangeType.Modified;
			}
			else
			{
				contentChange = ContentChangeType.Unchanged;
			}

			return contentChange;
		}

		/// <summary>
		/// Row states and content streams are captured before UpdateAll, because the adapters
		/// accept changes during the update: this resets added and modified rows to Unchanged and
		/// removes deleted rows. If UpdateAll throws, the outer usings dispose the captured streams
		/// and no file is touched.
		/// </summary>
		private static void InternalSave(DataSetSuspiciousMail2 mail)
		{
			using (FileContentChange messages =
				GetContentChanges<DataSetSuspiciousMail2.SuspiciousMailRow>(mail.SuspiciousMail, GetMailContentChanged,
					message => GetMailContentsPath(GetMailID(message)),
					message => GetEnvelopeStream(message)))
			using (FileContentChange attachments =
				GetContentChanges<DataSetSuspiciousMail2.SuspiciousMailAttachmentRow>(mail.SuspiciousMailAttachment, GetMailAttachmentChanged,
					attachment => GetMailAttachmentPath(GetMailAttachmentID(attachment)),
					attachment => GetAttachmentStream(attachment)))
			{
				using (TableAdapterManager tableAdapterManager = CreateTableAdapterManager())
				{
					// Paths for inserted rows are resolved only after this call, so any ID
					// assigned to a new row during the update is the one used in its file name.
					tableAdapterManager.UpdateAll(mail);
				}

				// Messages are registered before attachments, and each set is written as inserts,
				// then rewrites, then deletes. Commit only queues the replay on a background
				// thread, so files can appear after Save has returned. RegisterInsert copies each
				// stream into the log, so the outer usings may dispose the source streams while
				// the replay is still running.
				using (var transaction = new FileSystemTransaction())
				{
					SaveContent(transaction, messages);
					SaveContent(transaction, attachments);

					transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Every image is re-encoded as PNG whatever its original format; a null image gives an
		/// empty stream, which is still written as an empty file.
		/// </summary>
		private static Stream GetAttachmentStream(ISuspiciousMessageAttachment attachment)
		{
			var attachmentStream = new FileBackedMemoryStream();

			using (var attachmentImage = attachment.FileContents)
			{
				if (attachmentImage != null)
				{
					attachmentImage.Save(attachmentStream, ImageFormat.Png);
				}
			}

			return attachmentStream;
		}

		/// <summary>
		/// A missing envelope gives an empty stream, so an empty message file is still written for
		/// that row.
		/// </summary>
		private static Stream GetEnvelopeStream(ISuspiciousMessage message)
		{
			var stream = new FileBackedMemoryStream();

			if (message.Envelope != null)
			{
				message.Envelope.WriteTo(stream);
			}

			return stream;
		}

		/// <summary>
		/// A modified item is logged as a delete followed by an insert on the same path, so
		/// replaying the log in order leaves only the new content.
		/// </summary>
		private static void SaveContent(FileSystemTransaction transaction, FileContentChange contentChanges)
		{			
			foreach (var addedItem in contentChanges.AddedItems)
			{
				var path = addedItem.Path;
				transaction.RegisterInsert(path, addedItem.Content);
			}

			foreach (var modifiedItem in contentChanges.ModifiedItems)
			{
				var path = modifiedItem.Path;
				transaction.RegisterDelete(path);
				transaction.RegisterInsert(path, modifiedItem.Content);
			}

			foreach (var deletedItem in contentChanges.DeletedItems)
			{
				var path = deletedItem.Path;
				transaction.RegisterDelete(path);
			}
		}

		/// <summary>
		/// Visits every row, deleted rows included, and sorts each one by the classifier into the
		/// added, modified or deleted list; Unchanged and Unknown rows are dropped. Streams are
		/// built now, while the row states are still pending, and every list is sized to the row
		/// count so it never has to grow.
		/// </summary>
		private static FileContentChange GetContentChanges<TRow>(
			System.Data.DataTable table,
			Func<TRow, ContentChangeType> getContentChangeType,
			Func<TRow, string> getContentPath,
			Func<TRow, Stream> getContentStream)
			where TRow : DataRow
		{
			var result = new FileContentChange(table.Rows.Count);
			
			foreach(TRow item in table.Rows)
			{
				IList<FileContentChangeDetail> collection = null;
				FileContentChangeDetail file = null;

				switch (getContentChangeType(item))
				{
					case ContentChangeType.Inserted:
						
						collection = result.AddedItems;
						// The path is deferred: it is computed the first time SaveContent reads
						// Path, which happens after UpdateAll has stored the row.
						file = new FileContentChangeDetail(() => getContentPath(item),
														   getContentStream(item));

						break;
					case ContentChangeType.Modified:

						collection = result.ModifiedItems;
						file = new FileContentChangeDetail(getContentPath(item),
														   getContentStream(item));
			
						break;
					case ContentChangeType.Deleted:

						collection = result.DeletedItems;
						// A deleted entry carries only a path; its stream is null.
						file = new FileContentChangeDetail(getContentPath(item));

						break;
				}

				if (collection != null && file != null)
				{
					collection.Add(file);
				}
			}

			return result;
		}

		/// <summary>
		/// Owns the content streams of every detail it holds. The first Dispose call disposes all
		/// of them, and later calls do nothing.
		/// </summary>
		private sealed class FileContentChange : IDisposable
		{
			private bool m_Disposed;

			public FileContentChange()
			{
				AddedItems = new List<FileContentChangeDetail>();
				ModifiedItems = new List<FileContentChangeDetail>();
				DeletedItems = new List<FileContentChangeDetail>();
			}

			public FileContentChange(int capacity)
			{
				AddedItems = new List<FileContentChangeDetail>(capacity);
				ModifiedItems = new List<FileContentChangeDetail>(capacity);
				DeletedItems = new List<FileContentChangeDetail>(capacity);
			}

			public IList<FileContentChangeDetail> AddedItems
			{
				get; private set;
			}
			
			public IList<FileContentChangeDetail> DeletedItems
			{
				get; private set;
			}

			public IList<FileContentChangeDetail> ModifiedItems
			{
				get; private set;
			}

			public void Dispose()
			{
				if (!m_Disposed)
				{
					m_Disposed = true;

					foreach(FileContentChangeDetail added in AddedItems)
					{
						added.Dispose();
					}

					foreach (FileContentChangeDetail modified in ModifiedItems)
					{
						modified.Dispose();
					}

					foreach (FileContentChangeDetail deleted in DeletedItems)
					{
						deleted.Dispose();
					}
				}
			}
		}
		
		/// <summary>
		/// Holds either a fixed path or a delegate that supplies the path on first read, together
		/// with an optional stream that this object owns and disposes.
		/// </summary>
		private sealed class FileContentChangeDetail : IDisposable
		{
			private bool m_Disposed;
			private string m_Path;
			private Func<string> m_DeferredGetPath;

			public FileContentChangeDetail(Func<string> deferredGetPath, Stream content)
			{
				m_DeferredGetPath = deferredGetPath;
				Content = content;
			}

			public FileContentChangeDetail(string path) : this(path, null) { }

			public FileContentChangeDetail(string path, Stream content)
			{
				Path = path;
				Content = content;
			}

			public string Path
			{
				get
				{
					// The resolved path is cached, but a null or empty result makes the next read
					// call the delegate again.
					if (String.IsNullOrEmpty(m_Path) && m_DeferredGetPath != null)
					{
						m_Path = m_DeferredGetPath();
					}

					return m_Path;
				}
				private set { m_Path = value; }
			}

			public Stream Content
			{
				get; private set;
			}

			public void Dispose()
			{
				if (!m_Disposed)
				{
					m_Disposed = true;
					if (Content != null)
					{
						Content.Dispose();
						Content = null;
					}
				}
			}
		}
		#endregion
		#endregion

		#region DeleteMailContent
		/// <summary>
		/// Deletes the mail content.
		/// </summary>
		/// <param name="mailID">The mail ID.</param>
		public static void DeleteMailContent(long mailID)
		{
			ExecuteQuery(() => InternalDeleteMailContent(mailID));
		}

		/// <summary>
		/// Touches only the database row, through the adapter's Update(mailID, false); no message
		/// file is removed here.
		/// </summary>
		private static void InternalDeleteMailContent(long mailID)
		{
			using (var tableAdapter = CreateTableAdapter<SuspiciousMailTableAdapter>())
			{
				tableAdapter.Update(mailID, false);
			}
		}
		#endregion

		#region GetIllicitAttachments

		/// <summary>
		/// Gets illicit attachments.
		/// </summary>
		/// <returns>
		/// A <see cref="DataSetSuspiciousMail2" />.<see cref="DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable" />
		/// with attachment information.
		/// </returns>
		public static DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable
			GetIllicitAttachments(IllicitLevel? minLevel, IllicitLevel? maxLevel)
		{
			return ExecuteQuery(() => InternalGetIllicitAttachments(minLevel, maxLevel));
		}

		private static DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable
				InternalGetIllicitAttachments(IllicitLevel? minLevel, IllicitLevel? maxLevel)
		{
			using (var tableAdapter = CreateTableAdapter<SuspiciousMailAttachmentTableAdapter>())
			{
				// Nullable enums convert to nullable ints, so a bound that is not given reaches
				// the query as null.
				return tableAdapter.GetDataByIllicitImages((int?)minLevel, (int?)maxLevel);
			}
		}
		#endregion

		#region GetMail

		/// <summary>
		/// Gets mail from mail ID.
		/// </summary>
		/// <param name="mailID">The mail id.</param>
		/// <returns>
		/// A <see cref="DataSetSuspiciousMail2" />.<see cref="DataSetSuspiciousMail2.SuspiciousMailDataTable" />
		/// with mail information.
		/// </returns>
		public static DataSetSuspiciousMail2.SuspiciousMailDataTable GetMail(long mailID)
		{
			return ExecuteQuery(() => InternalGetMail(mailID));
		}

		private static DataSetSuspiciousMail2.SuspiciousMailDataTable
				InternalGetMail(long mailId)
		{
			using (var tableAdapter = CreateTableAdapter<SuspiciousMailTableAdapter>())
			{
				return tableAdapter.GetDataByGetMail(mailId);
			}
		}
		#endregion

		#region GetMailAttachment

		/// <summary>
		/// Gets a mail attachment.
		/// </summary>
		/// <param name="attachmentID">The attachment ID.</param>
		/// <returns>
		/// A <see cref="DataSetSuspiciousMail2" />.<see cref="DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable" />
		/// with mail attachment information.
		/// </returns>
		public static DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable
				GetMailAttachment(long attachmentID)
		{
			return ExecuteQuery(() => InternalGetMailAttachment(attachmentID));
		}

		private static DataSetSuspiciousMail2.SuspiciousMailAttachmentDataTable
				InternalGetMailAttachment(long attachmentID)
		{
			using (var tableAdapter = CreateTableAdapter<SuspiciousMailAttachmentTableAdapter>())
			{
				return tableAdapter.GetDataByAttachmentID(attachmentID);
			}
		}
		#endregion

		#region FindMailStatistics

		/// <summary>
		/// Finds the mail statistics.
		/// </summary>
		/// <param name="address">The address.</param>
		public static DataSetSuspiciousMail2.MailStatisticsDataTable FindMailStatistics(string address)
		{
			return ExecuteQuery(() => InternalFindMailStatistics(address));
		}

		private static DataSetSuspiciousMail2.MailStatisticsDataTable InternalFindMailStatistics(string address)
		{
			using (var tableAdapter = CreateTableAdapter<MailStatisticsTableAdapter>())
			{
				return tableAdapter.GetData(address);
			}
		}
		#endregion

		#region UpdateMailStatistics

		/// <summary>
		/// Updates the mail statistics.
		/// </summary>
		/// <param name="periods">The periods.</param>
		public static void UpdateMailStatistics(params MessageStatisticPeriod[] periods)
		{
			ExecuteQuery(() => InternalUpdateMailStatistics(periods));
		}

		/// <summary>
		/// Internals the update mail statistics.
		/// </summary>
		/// <param name="periods">The periods.</param>
		private static void InternalUpdateMailStatistics(MessageStatisticPeriod[] periods)
		{
			// A null array, which a caller can pass explicitly to the params parameter, does
			// nothing. Enum values not listed in the switch are skipped without error, and a
			// period listed twice runs its update twice.
			if (periods != null)
			{
				using (DbConnection connection = CreateConnection())
				using (var tableAdapter =
					CreateTableAdapter<MailStatisticsTableAdapter>(connection))
				{
					// The connection is opened once here, so every period update runs over the
					// same open connection.
					connection.Open();
					foreach (var period in periods)
					{
						switch (period)
						{
							case MessageStatisticPeriod.Today:
								tableAdapter.UpdateTodayStatistics();
								break;
							case MessageStatisticPeriod.ThisWeek:
								tableAdapter.UpdateWeekStatistics();
								break;
							case MessageStatisticPeriod.ThisMonth:
								tableAdapter.UpdateMonthStatistics();
								break;
							case MessageStatisticPeriod.ThisQuarter:
								tableAdapter.UpdateQuarterStatistics();
								break;
							case MessageStatisticPeriod.ThisYear:
								tableAdapter.UpdateYearStatistics();
								break;
						}
					}
				}
			}
		}
		#endregion

		#region GetMailStatitics
		/// <summary>
		/// Gets the mail statistics.
		/// </summary>
		public static DataSetSuspiciousMail2.MailStatisticsDataTable GetMailStatistics()
		{
			return ExecuteQuery(() => InternalGetMailStatistics());
		}


		/// <summary>
		/// Internals the get mail statistic.
		/// </summary>
		private static DataSetSuspiciousMail2.MailStatisticsDataTable
			InternalGetMailStatistics()
		{
			using (var tableAdapter = CreateTableAdapter<MailStatisticsTableAdapter>())
			{
				return tableAdapter.GetAlData();
			}
		}

		#endregion

		#region PurgeMailStatistics
		/// <summary>
		/// Purges the mail statistics.
		/// </summary>
		public static void PurgeMailStatistics()
		{
			ExecuteQuery(() => InternalPurgeMailStatistics());
		}

		/// <summary>
		/// Internals the purge mail statistics.
		/// </summary>
		private static void InternalPurgeMailStatistics()
		{
			using (var tableAdapter = CreateTableAdapter<MailStatisticsTableAdapter>())
			{
				tableAdapter.PurgeMailStatistics();
			}
		}
		#endregion

		#region BulkLoadMessages

		/// <summary>
		/// Bulk loads messages from the database.
		/// </summary>
		/// <param name="mailID">The mail ids</param>
		public static DataSetSuspiciousMail2 BulkLoadMessages(long[] mailID)
		{
			return ExecuteQuery(() => InternalBulkLoadMessages(mailID));
		}

		private static DataSetSuspiciousMail2 InternalBulkLoadMessages(long[] mailID)
		{
			// Constraints are off while both tables fill, so rows can load in any order without
			// checks firing halfway through. Turning them back on in finally validates the whole
			// set and throws ConstraintException if any row breaks a constraint.
			DataSetSuspiciousMail2 mailData = new DataSetSuspiciousMail2();
			
			mailData.EnforceConstraints = false;
			try
			{
				using (var adapter = CreateTableAdapter<SuspiciousMailTableAdapter>())
				{
					// Makes Fill append to the table instead of clearing it first.
					adapter.ClearBeforeFill = false;
					adapter.FillBulk(mailData.SuspiciousMail, mailID);
				}

				using (var adapter = CreateTableAdapter<SuspiciousMailAttachmentTableAdapter>())
				{
					adapter.ClearBeforeFill = false;
					adapter.FillBulk(mailData.SuspiciousMailAttachment, mailID);
				}
			}
			finally
			{
				mailData.EnforceConstraints = true;
			}

			return mailData;
		}
		#endregion

		#region SecureDatabase

		/// <summary>
		/// Yeah, I know it's not rocket science, but we may as well prevent our
		/// customers from accidentally overwriting it!
		/// </summary>
		public static void SecureDatabase()
		{
			// The key is computed before the file is opened without a password; ChangePassword on
			// an open unencrypted database encrypts it with that key. This method does not go
			// through ExecuteQuery, so any SQLiteException other than NotADatabase reaches the
			// caller unwrapped.
			var newPassword = GetDatabasePassword();
			using (var databaseConnection =
				(SQLiteConnection)CreateConnection(CreateConnectionParam.Unsecure))
			{
				try
				{
					databaseConnection.Open();
					databaseConnection.ChangePassword(newPassword);
				}
				catch (SQLiteException ex)
				{
					// ignore already encrypted exceptions and rethrow the rest!
					if (ex.ErrorCode != SQLiteErrorCode.NotADatabase)
					{
						throw;
					}
				}
			}
		}
		#endregion

		#region CreateConnectionParam

		/// <summary>
		/// Unsecure is used only by SecureDatabase, which has to open the file before any password
		/// has been set on it.
		/// </summary>
		private enum CreateConnectionParam
		{
			Secure,
			Unsecure
		}
		#endregion

		#region ContentChangeType

		/// <summary>
		/// GetContentChanges acts only on Inserted, Modified and Deleted; Unknown and Unchanged
		/// rows produce no file change.
		/// </summary>
		private enum ContentChangeType
		{
			Unknown,
			Inserted,
			Modified,
			Deleted,
			Unchanged
		}
		#endregion
	}

}
