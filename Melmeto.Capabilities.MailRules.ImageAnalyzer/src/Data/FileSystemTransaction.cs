/*
 * Buffers file inserts and deletes for the data layer in a log held in memory and applies them
 * only after Commit, on a background thread. Each register call appends a binary header, plus the
 * content bytes for an insert; Commit queues a replay that rewinds the log, blocks further writes
 * and applies each entry in order. Disposing without Commit just discards the log. Batches of 50
 * or more operations go to one dedicated worker that runs queued actions in order, and smaller
 * batches go to the thread pool.
 */
namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Diagnostics;
	using System.IO;
	using System.Reflection;
	using System.Text;
	using System.Threading;
	using Melmeto.Common.Extensions;
	using Melmeto.IO;

	public static partial class SuspiciousMailDataLayer
	{
		private sealed class FileSystemTransaction : IDisposable
		{
			#region Fields
			/// <summary>
			/// Inserts and deletes together, compared with this value: 30 inserts plus 20 deletes
			/// reach 50, so that batch goes to the dedicated worker instead of the thread pool.
			/// </summary>
			private const int longRunningOperationThreshold = 50;
			private readonly FileSystemTransactionLog m_TransactionLog;
			private bool m_Disposed;
			private bool m_Committed;
			private int m_DeleteCount;
			private int m_InsertCount;
			#endregion

			#region Constructor
			public FileSystemTransaction()
			{
				m_TransactionLog = new FileSystemTransactionLog();
			}
			#endregion

			#region Helpers

			#region CheckDisposed
			private void CheckDisposed()
			{
				if (m_Disposed)
				{
					throw new ObjectDisposedException(GetType().Name);
				}
			}
			#endregion

			#region CommitOutstandingOperations
			/// <summary>
			/// Each entry is applied on its own: a delete or write that hits an IO or access error
			/// is skipped and the replay moves on to the next header. File.Delete on a missing file
			/// is not an error, and FileMode.Create overwrites any existing file with exactly the
			/// logged bytes.
			/// </summary>
			private static void CommitOutstandingOperations(FileSystemTransactionLog log)
			{
				Trace.WriteLine("Begin CommmitOutstandingOperations");

				try
				{
					//
					// Rewind & replay the log
					//
					log.Rewind();
					for (LogHeader logHeader = log.ReadNextHeader(); logHeader != null;
						logHeader = log.ReadNextHeader())
					{
						try
						{
							switch (logHeader.LogType)
							{
								case LogType.Delete:
									File.Delete(logHeader.Path);
									break;
								case LogType.Insert:
									var contentEnd = log.Log.Position + logHeader.ContentLength;
									try
									{
										using (var contents = log.ReadContent(logHeader))
										using (Stream outputFile = new FileStream(logHeader.Path,
											FileMode.Create, FileAccess.Write, FileShare.None))
										{
											contents.CopyTo(outputFile);
										}
									}
									finally
									{
										log.Log.Position = contentEnd;
									}
									break;
							}
						}
						catch (IOException)
						{
							// ignore it and press on
						}
						catch (UnauthorizedAccessException)
						{
							// ignore it and press on
						}
					}

				}
				catch (ThreadAbortException)
				{
					Trace.WriteLine("Thread Aborted CommmitOutstandingOperations");
				}
				catch (Exception ex)
				{
					Trace.WriteLine(string.Format
						("Exception occurred CommmitOutstandingOperations : {0}", ex));
					throw;
				}
				finally
				{
					//
					// Clean-up
					//
					log.Dispose();
				}

				Trace.WriteLine("End CommmitOutstandingOperations");
			}
			#endregion

			#region RollbackOutstandingOperations
			/// <summary>
			/// Runs from Dispose when Commit was never reached, for example when SaveContent throws
			/// partway through registering items.
			/// </summary>
			private static void RollbackOutstandingOperations(FileSystemTransactionLog log)
			{
				Trace.WriteLine("Begin RollbackOutstandingOperations");

				try
				{
					// We don't have to do anything to roll back the transaction so tear down 
					// the transaction log by disposing it.
					log.Dispose();
				}
				catch (ThreadAbortException)
				{
					Trace.WriteLine("Thread Aborted RollbackOutstandingOperations");
					throw;
				}
				catch (Exception ex)
				{
					Trace.WriteLine(string.Format
						("Exception occurred RollbackOutstandingOperations : {0}", ex));
					throw;
				}

				Trace.WriteLine("End RollbackOutstandingOperations");
			}
			#endregion
			#endregion

			#region RegisterInsert
			/// <summary>
			/// The header records content.Length, and replay later uses that length to bound the
			/// content, so the stream has to report its true length. Write(Stream) rewinds seekable
			/// streams, so the full content is logged even when the stream's position is at its
			/// end.
			/// </summary>
			public void RegisterInsert(string path, Stream content)
			{
				CheckDisposed();
				var header = new LogHeader(LogType.Insert, path, content.Length);
				m_TransactionLog.Write(header);
				m_TransactionLog.Write(content);
				++m_InsertCount;
			}
			#endregion

			#region RegisterDelete
			public void RegisterDelete(string path)
			{
				CheckDisposed();
				var header = new LogHeader(LogType.Delete, path);
				m_TransactionLog.Write(header);
				++m_DeleteCount;
			}
			#endregion

			#region Commit
			/// <summary>
			/// Marks the transaction and queues the replay, then returns before any file exists.
			/// Because m_Committed is now set, the Dispose at the end of the using block queues no
			/// rollback and leaves the log to the replay.
			/// </summary>
			public void Commit()
			{
				CheckDisposed();
				m_Committed = true;

				if (RequiresLongRunningOperation())
				{
					LongRunningOperationManager.Default.EnqueueAction(() => CommitOutstandingOperations(m_TransactionLog));
				}
				else
				{
					ThreadPool.QueueUserWorkItem((state) => CommitOutstandingOperations(m_TransactionLog));
				}
			}
			#endregion

			#region RequiresLongRunningOperation
			private bool RequiresLongRunningOperation()
			{
				return (m_InsertCount + m_DeleteCount) >= longRunningOperationThreshold;
			}
			#endregion

			#region Dispose
			/// <summary>
			/// Without a prior Commit, the log is torn down on the same kind of background thread
			/// that a commit of this size would have used.
			/// </summary>
			public void Dispose()
			{
				//
				// Check if we have already been disposed and if we have already called Commit.
				//
				if (!m_Disposed)
				{
					//
					// Mark the object as having been disposed of.
					//
					m_Disposed = true;

					//
					// Perform a roll-back of the transaction.
					//
					if (!m_Committed)
					{
						if (RequiresLongRunningOperation())
						{
							LongRunningOperationManager.Default
								.EnqueueAction(() => RollbackOutstandingOperations(m_TransactionLog));
						}
						else
						{
							ThreadPool.QueueUserWorkItem((state) => RollbackOutstandingOperations(m_TransactionLog));
						}
					}
				}
			}
			#endregion

			#region LongRunningOperationManager
			/// <summary>
			/// A process-wide single instance with one worker thread that drains a first-in
			/// first-out queue, so large commits and rollbacks run one at a time in the order they
			/// were submitted.
			/// </summary>
			private sealed class LongRunningOperationManager
			{
				private static readonly LongRunningOperationManager s_Default =
					new LongRunningOperationManager();

				private object m_Padlock = new object();
				private Queue<Action> m_OperationQueue = new Queue<Action>();
				private Thread m_Worker;

				private LongRunningOperationManager()
				{
				}

				/// <summary>
				/// Starts a new worker when there is none or when its state is anything other than
				/// Running or Unstarted; it runs under m_Padlock, so two enqueues cannot both start
				/// a worker.
				/// </summary>
				private void EnsureThreadRunning()
				{
					if (m_Worker == null || (m_Worker.ThreadState != System.Threading.ThreadState.Running
						&& m_Worker.ThreadState != System.Threading.ThreadState.Unstarted))
					{
						m_Worker = new Thread(ThreadCallback_QueueManager)
						{
							Name = "File System Transaction Log Manager"
						};
						m_Worker.Start();
					}
				}

				/// <summary>
				/// The enqueue, the worker check and the Pulse all happen under the lock, so a
				/// worker waiting in Monitor.Wait wakes to find the item already queued.
				/// </summary>
				public void EnqueueAction(Action action)
				{
					lock (m_Padlock)
					{
						m_OperationQueue.Enqueue(action);
						// Make sure our worker is running
						EnsureThreadRunning();
						// Inform our manager
						Monitor.Pulse(m_Padlock);
					}
				}
				public static LongRunningOperationManager Default
				{
					get
					{
						return s_Default;
					}
				}

				/// <summary>
				/// On the first pass, an empty queue makes the worker wait for a Pulse and then
				/// take the item that was signalled. After that, an empty queue ends the thread and
				/// a later enqueue starts a new one. Actions run outside the lock, so a long replay
				/// does not block callers that are enqueuing.
				/// </summary>
				private void ThreadCallback_QueueManager(object state)
				{
					bool first = true;
					Action action;
					do
					{
						action = null;

						lock (m_Padlock)
						{
							if (m_OperationQueue.Count == 0)
							{
								if (first)
								{
									// Give us a momentent to receive any immediate work.
									Monitor.Wait(m_Padlock);
									action = m_OperationQueue.Dequeue();
								}
								else if (m_Worker == Thread.CurrentThread)
								{
									m_Worker = null;
								}
							}
							else
							{
								action = m_OperationQueue.Dequeue();
							}

							first = false;
						}

						if (action != null)
						{
							action();
						}

					} while (action != null);
				}
			}
			#endregion

			#region FileSystemTransactionLog
			/// <summary>
			/// Each record is an int type, a length-prefixed UTF-8 path and a long content length,
			/// followed for inserts by exactly that many content bytes. The log only accepts
			/// appends until Rewind switches it to reading.
			/// </summary>
			private sealed class FileSystemTransactionLog : IDisposable
			{
				#region Fields
				private Stream m_Log;
				private bool m_Disposed;
				private bool m_CanWrite = true;
				#endregion

				#region Constructor
				public FileSystemTransactionLog()
				{
					m_Log = new FileBackedMemoryStream();
				}
				#endregion

				#region Helpers

				#region GetLogBaseName
				private static string GetLogBaseName()
				{
					var exeAssembly = Assembly.GetEntryAssembly();
					var exeFileName = Path.GetFileName(exeAssembly.Location);
					return Path.ChangeExtension(exeFileName, "log");
				}
				#endregion

				#region CheckDisposed
				private void CheckDisposed()
				{
					if (m_Disposed)
					{
						throw new ObjectDisposedException(GetType().Name);
					}
				}
				#endregion

				#region CheckCanWrite
				private void CheckCanWrite()
				{
					if (!m_CanWrite)
					{
						throw new ReadOnlyException("The log can no longer be written to");
					}
				}
				#endregion
				#endregion

				#region Log
				public Stream Log
				{
					get
					{
						CheckDisposed();
						return m_Log;
					}
				}
				#endregion

				#region Write
				public void Write(LogHeader header)
				{
					CheckCanWrite();

					// leaveOpen is true, so disposing the writer does not close the shared log
					// stream.
					using (var writer = new BinaryWriter(Log, Encoding.UTF8, true))
					{
						writer.Write((int)header.LogType);
						// A null path is written as empty, so replay sees an empty path for that
						// entry.
						writer.Write(header.Path ?? string.Empty);
						writer.Write(header.ContentLength);
					}
				}

				public void Write(Stream content)
				{
					CheckCanWrite();

					// Copies in 4096-byte blocks; the final Read returns 0, writes nothing and
					// ends the loop. A stream that cannot seek is copied from its current position
					// and left at its end.
					var block = new byte[4096];
					long? originalPosition = null;

					if (content.CanSeek)
					{
						originalPosition = content.Position;
						content.Position = 0;
					}

					int read;
					do
					{
						read = content.Read(block, 0, 4096);

						Log.Write(block, 0, read);
					}
					while (read > 0);

					if (originalPosition != null)
					{
						content.Position = originalPosition.Value;
					}
				}
				#endregion

				#region Rewind
				/// <summary>
				/// Once the log is rewound, any Write throws ReadOnlyException, so nothing can
				/// append to a log that replay is reading.
				/// </summary>
				public void Rewind()
				{
					m_CanWrite = false;
					m_Log.Position = 0;
				}
				#endregion

				#region ReadNextHeader
				public LogHeader ReadNextHeader()
				{
					LogHeader logHeader = null;

					// The end of the log is found by position alone: a header is read only while
					// bytes remain, and null tells the replay loop to stop.
					if (Log.Position < Log.Length)
					{
						// leaveOpen is true here as well, so disposing the reader keeps the log
						// stream open for the content that follows.
						using (var reader = new BinaryReader(Log, Encoding.UTF8, true))
						{
							var logType = (LogType)reader.ReadInt32();
							var path = reader.ReadString();
							var contentLength = reader.ReadInt64();
							logHeader = new LogHeader(logType, path, contentLength);
						}
					}

					return logHeader;
				}
				#endregion

				#region ReadContent
				/// <summary>
				/// The slice starts at the current position, right after the header that was just
				/// read, and ends ContentLength bytes later.
				/// </summary>
				public Stream ReadContent(LogHeader header)
				{
					return new SubStream(Log, Log.Position, Log.Position + header.ContentLength);
				}
				#endregion

				#region SkipContent
				public void SkipContent(LogHeader header)
				{
					Log.Seek(header.ContentLength, SeekOrigin.Current);
				}
				#endregion

				#region Dispose
				public void Dispose()
				{
					if (m_Disposed == false)
					{
						m_Disposed = true;
						m_Log.Dispose();
					}
				}
				#endregion
			}
			#endregion

			#region LogType
			private enum LogType
			{
				Unknown,
				Insert,
				Delete
			}
			#endregion

			#region LogHeader
			[Serializable]
			private sealed class LogHeader
			{
				private readonly LogType m_LogType;
				private readonly string m_Path;
				private readonly long m_ContentLength;

				/// <summary>
				/// A delete header records a content length of 0, so no content bytes follow it in
				/// the log.
				/// </summary>
				public LogHeader(LogType logType, string path) : this(logType, path, 0)
				{ }

				public LogHeader(LogType logType, string path, long contentLength)
				{
					m_LogType = logType;
					m_Path = path;
					m_ContentLength = contentLength;
				}

				public LogType LogType
				{
					get
					{
						return m_LogType;
					}
				}

				public string Path
				{
					get
					{
						return m_Path;
					}
				}

				public long ContentLength
				{
					get
					{
						return m_ContentLength;
					}
				}
			}
			#endregion
		}
	}
}
