/*
 * Supplies a change event that listeners can add to or remove from on several threads, plus a
 * nesting counter that mutes it. Subclasses call FireChanged after altering a value. OnChanged
 * fits the EventHandler signature, so a parent can subscribe it to a child's FormatChanged and
 * re-raise the child's change as its own. Events raised while muted are dropped, not queued, so
 * code that batches edits fires once itself after resuming.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Melmeto.Data.Templates
{
	[Serializable]
	public abstract class ChangeBase : ICloneable
	{
        public ChangeBase()
        {
        }

        public ChangeBase(ChangeBase other)
        {
        }

        public abstract object Clone();

		private EventHandler _changed;
		/// <summary>
		/// Add and remove work without a lock. Each reads the current list and builds the new one,
		/// then stores it only if the field still holds what was read. If another thread changed
		/// the field in between, it retries with the newer value.
		/// </summary>
		public event EventHandler FormatChanged
		{
			add
			{
				//must be thread safe
				EventHandler initial = _changed;
				EventHandler subscribed;

				do
				{
					subscribed = initial;

					EventHandler combined = (EventHandler)Delegate.Combine(subscribed, value);

					//check for a race condition
					initial =
						System.Threading.Interlocked.CompareExchange<EventHandler>(ref _changed,
																					combined,
																					subscribed);

				} while (initial != subscribed);
			}
			remove
			{
				//must be thread safe
				EventHandler initial = _changed;
				EventHandler subscribed;

				do
				{
					subscribed = initial;

					EventHandler combined = (EventHandler)Delegate.Remove(subscribed, value);

					//check for a race condition
					initial =
						System.Threading.Interlocked.CompareExchange<EventHandler>(ref _changed,
																					combined,
																					subscribed);

				} while (initial != subscribed);
			}
		}

        /// <summary>
        /// Suspensions nest: two calls to SuspendChangeNotifications need two resumes before events
        /// flow again.
        /// </summary>
        int _suppressChangeNotifications;

		[XmlIgnore]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IgnoreChanges
		{
			get { return _suppressChangeNotifications > 0; }
		}

        public void SuspendChangeNotifications()
		{
			++_suppressChangeNotifications;
		}

        public void ResumeChangeNotifications()
		{
			// Extra resumes stop at zero, so an unmatched call cannot push the counter negative.
			if (_suppressChangeNotifications > 0)
				--_suppressChangeNotifications;
		}

        protected virtual void FireChanged()
		{
			EventHandler handler = _changed;
			if (!IgnoreChanges && handler != null)
				handler(this, EventArgs.Empty);
		}
        
        protected void OnChanged(object sender, EventArgs args)
		{
			FireChanged();
		}
	}
}
