namespace Melmeto.Connectors.OutlookSettings
{
	using System;
	using System.Threading;
	using System.DirectoryServices;
	using System.Collections.Generic;
	using Melmeto.PolicyProcessingEngine;
	using Melmeto.PolicyProcessingEngine.Pipeline;

	/// <summary>
	/// Outlook Connector static resources manager.
	/// </summary>
	[Serializable]
	public class PipelineManager : MarshalByRefObject, IDisposable
	{
		/// <summary>
		/// internal use for creating unique cache keys for
		/// users outstanding on the pipeline.
		/// </summary>
		private long KeyBase = 1;

		#region internal cache methhods

		/// <summary>
		/// getter for unique lg key
		/// </summary>
		private long NewKey
		{
			get
			{
				// Interlocked makes keys unique across timer and caller threads. The first key is
				// 2, so -1, which marks failure, can never be a real key.
				return Interlocked.Increment(ref KeyBase);
			}
		}

		/// <summary>
		/// removes a cached pipeline transaction
		/// </summary>
		/// <param name="key">transaction key</param>
		private void UnCacheUser(long key)
		{
			// Dispose runs inside try/finally, so the entry is always removed even if disposal
			// throws. A key that is absent throws before anything is removed.
			lock (Users)
			{
				try
				{
					Users[key].User.Dispose();
				}
				finally
				{
					Users.Remove(key);
				}
			}
		}

		/// <summary>
		/// Adds a user to the recorded transaction store
		/// </summary>
		/// <param name="user">user to add</param>
		/// <returns>unique user key</returns>
		private long CacheUser(OutlookUser user)
		{
			lock (Users)
			{
				long key = NewKey;
				Users[key] = new PipelineTransaction(user);
				return key;
			}
		}
		#endregion

		/// <summary>
		/// Gets a user from the locally cached user store
		/// </summary>
		/// <param name="key">user key</param>
		/// <returns>associated OutlookUser</returns>
		public OutlookUser GetUser(long key)
		{
			lock (Users)
			{
				// Throws a generic Exception instead of returning null, because callers depend on
				// the user still being cached.
				if (!Users.ContainsKey(key))
					throw new Exception(
						string.Format("The user with the requested key ({0}) cannot be found. Processing cannot be completed for this user.",
						key.ToString())
					);
				else
					return Users[key].User;
			}
		}

		/// <summary>
		/// Submitts an outlook ABE to the processing pipeline
		/// </summary>
		/// <param name="pipeline">Pipeline to handle processing</param>
		/// <param name="objectGuid">MObjects UID</param>
		/// <param name="signatureFolder">Signature folder</param>
		/// <returns>OutlookUser instance which has undergone processing</returns>
		/// <remarks>The returned object must be disposed after use</remarks>
		public OutlookUser SubmitOutlookUserToPipeline(ProcessingPipeline pipeline, Guid objectGuid, string signatureFolder, string machineName, string time)
		{
			// Returns null on any failure, including a time string that cannot be parsed or a
			// failed operation state; in those cases the user has already been disposed.
			OutlookUser user = null;

			try
			{
				// construct the pipeline user/operand and initialise with the guid
                user = new OutlookUser(objectGuid);

				try
				{
					user.OperationDate = DateTime.Parse(time);
					user.SignatureFolder = signatureFolder;
					user.MachineName = machineName;

					// begin processing
					pipeline.Process(user, null);

					// if processing has failed cancel the oeration
					if (user.Operation.CurrentState == Melmeto.Diagnostics.Operation.State.Error)
					{
						user.Dispose();
						user = null;
					}
				}
				catch (Exception)
				{
					user.Dispose();
					user = null;
				}
			}
			catch (Exception)
			{
				user = null;
			}
			return user;
		}

		/// <summary>
		/// Submits a guid to the processing pipeline for processing. This ONLY works with AD objects
		/// </summary>
		/// <param name="objectGuid">Guid of object to process</param>
		/// <returns>Stored user key</returns>
		public long SubmitCachedOutlookUserToPipeline(ProcessingPipeline pipeline, Guid objectGuid, string signatureFolder, string machineName, string time)
		{
			long key = -1;
			// A key of -1 means the user was never cached, and the caller must not complete it.
			OutlookUser user = SubmitOutlookUserToPipeline(pipeline, objectGuid, signatureFolder, machineName, time);
			try
			{
				// cache the user object for later access
				if (user != null)
				{
					key = CacheUser(user);
				}
			}
			catch (Exception)
			{
				user.Dispose();
				user = null;
			}
			return key;
		}

		/// <summary>
		/// Exit point for and outlook user. Logs the result and disposes the Outlook user instance.
		/// </summary> 
		/// <param name="user">instance to be cancelled</param>
		/// <param name="message">final operation message</param>
		/// <param name="state">indicates if the operation should show as successful</param>
		public void CompleteOutlookUser(OutlookUser user, string message, PipelineSuccessState state)
		{
			// SetComplete runs even when logging throws, so the operation never stays open.
			try
			{
				try
				{
					if (state == PipelineSuccessState.Error)
					{
						user.Operation.Error("The Outlook User Update failed.", message);
					}
					else if (state == PipelineSuccessState.Warn)
					{
						user.Operation.Warning(message);
					}
					else
					{
						user.Operation.Info(message);
					}
				}
				catch (Exception ex)
				{
					user.Operation.Error(ex.Message, ex.ToString());
				}
			}
			finally
			{
				user.Operation.SetComplete();
			}
		}

		/// <summary>
		/// Exit point for and outlook user. Logs the result and disposes the Outlook user instance.
		/// </summary> 
		/// <param name="key">key of the instance to be cancelled</param>
		/// <param name="message">final operation message</param>
		/// <param name="state">indicates if the operation should show as successful</param>
		public void CompleteOutlookUser(long key, string message, PipelineSuccessState state)
		{
			// The entry is removed from the cache even if the key is missing or completing throws,
			// so each key can be completed only once.
			try
			{
				OutlookUser user = GetUser(key);
				CompleteOutlookUser(user, message, state);
			}
			finally
			{
				UnCacheUser(key);
			}
		}

		/// <summary>
		/// Submitts an outlook ABE to the processing pipeline
		/// </summary>
		/// <param name="pipeline">Pipeline to handle processing</param>
		/// <param name="objectGuid">MObjects UID</param>
		/// <returns>Stored user key, or -1 if processing failed</returns>
		public long SubmitOWAUserToPipeline(ProcessingPipeline pipeline, Guid objectGuid)
		{
			// construct the pipeline user/operand and initialise with the guid
			OutlookUser user = new OWAUser(objectGuid);

			// begin processing
			try
			{
				// A user is cached even if processing ends in the Failed state; only an exception
				// returns -1.
				pipeline.Process(user, null);

				return CacheUser(user);
			}
			catch (Exception)
			{
				user.Dispose();
				user = null;
				return -1;
			}
		}

		/// <summary>
		/// Checks users for a lastaccess greater than the input timespan and 
		/// disposes if found
		/// </summary>
		/// <param name="olderThan">Period to have elapsed since last access</param>
		private void CheckDisconnectedUsers(TimeSpan olderThan)
		{
			lock (Users)
			{
				// because items will be removed from the dictionary
				// it is necessary to create a collection of found originals
				// and discard them seperately
				List<long> remove = new List<long>();

				// Entries are never removed while enumerating, since doing so would invalidate the
				// enumerator. Any entry that cannot be read is also marked for removal.
				foreach (long key in Users.Keys)
				{
					try
					{
						// add to the discard list
						if ((DateTime.Now - Users[key].TransactionTime) >= olderThan)
							remove.Add(key);
					}
					catch (Exception)
					{
						remove.Add(key);
					}
				}
				foreach (long key in remove)
				{
					try
					{
						// if no time was passed to this method
						// it is assumed that this method has been run on the unloading of
						// then AppDomain hence we log this as a serious out come
						if (olderThan > TimeSpan.FromMinutes(0))
						{
							CompleteOutlookUser(key, "Signature processing was not completed at this time because the Outlook Settings Update Client disconnected. The signatures and settings update will be completed next time the Outlook Settings Update Client connects (in 1 minute). More information may be available in the Event log on the user's computer.", PipelineSuccessState.Warn);
						}
						else
						{
							CompleteOutlookUser(key, "Signature processing for this user could not be completed because the Melmeto Outlook Settings Connector Service was stopped. The user will receive updated signatures next time the service is started.", PipelineSuccessState.Warn);
						}
					}
					catch (Exception)
					{
						// eat exceptions so the next user gets cancelled properly
					}
				}
			}
		}

		#region timer

		private System.Threading.Timer _timer;

		/// <summary>
		/// Holder of the instance timer
		/// </summary>
		private System.Threading.Timer Timer
		{
			get
			{
				return this._timer;
			}
			set
			{
				this._timer = value;
			}
		}

		/// <summary>
		/// Stops the disconnected user timer
		/// </summary>
		private void StopTimer()
		{
			if (this.Timer != null)
			{
				this.Timer.Dispose();
				this.Timer = null;
			}
		}

		/// <summary>
		/// Method called by a timer on an interval to dispose objects on the storage dictionary
		/// that have been left unclaimed by the process creating them
		/// </summary>
		/// <param name="stateInfo">Not used</param>
		public void DisconnectedUserCheck(object stateInfo)
		{
			// Runs every minute and completes users cached 3 or more minutes ago, so a stale user
			// is cleared 3 to 4 minutes after it was cached.
			this.CheckDisconnectedUsers(TimeSpan.FromMinutes(3));
		}

		/// <summary>
		/// Initialises the disconnected user timer
		/// </summary>
		private void StartTimer()
		{
			TimerCallback cb = new TimerCallback(DisconnectedUserCheck);
			// First check after 1 minute, then once a minute. The callback runs on a thread-pool
			// thread, which is why Users is locked.
			this.Timer = new Timer(cb, null, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));
		}
		#endregion

		/// <summary>
		/// External representation of a serialisable error/warn-out state.
		/// </summary>
		public enum PipelineSuccessState { Ok, Error, Warn };

		/// <summary>
		/// Holds outstanding users until they are called for or 3 minutes from last access
		/// </summary>
		private Dictionary<long, PipelineTransaction> Users = new Dictionary<long,PipelineTransaction>();

		/// <summary>
		/// ctor for this instance
		/// </summary>
		public PipelineManager()
		{
			this.StartTimer();
		}

		/// <summary>
		/// A null lease keeps this remoted object alive for as long as the process runs, instead of
		/// letting it expire.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		#region IDisposable Members

		/// <summary>
		/// Clears remaining items in the transactions collection.
		/// </summary>
		public void Dispose()
		{
			// The timer is stopped before the final sweep, so a timer callback cannot race the
			// shutdown completion.
			this.StopTimer();
			// cancel all unclaimed users which may be holding up processing
			this.CheckDisconnectedUsers(TimeSpan.FromMilliseconds(0));
		}

		#endregion
	}
}
