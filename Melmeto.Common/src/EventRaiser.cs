/*
 * Holds an event's subscribers and raises it, with the storage strategy chosen by the Create
 * factory from an EventRaiserMode. Callers subscribe through AddHandler and RemoveHandler, and
 * Raise checks the arguments before handing off to RaiseImpl, which reads the combined delegate
 * from Handler. The plain and locked variants keep one multicast delegate. The weak variants keep
 * target-and-method records that are turned back into delegates on each Handler read, with
 * collected targets dropped afterwards. The remoted variant calls each subscriber asynchronously
 * and unsubscribes those whose call fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;

using Melmeto.Common.Extensions;

namespace Melmeto.Common
{
	public abstract class EventRaiser<T> where T : EventArgs
	{
		protected EventRaiser() { }

		protected abstract EventHandler<T> HandlerImpl
		{
			get;
		}

		[DebuggerStepThrough]
		public abstract EventHandler<T> AddHandler(EventHandler<T> handler);

		[DebuggerStepThrough]
		public abstract EventHandler<T> RemoveHandler(EventHandler<T> handler);

		/// <summary>
		/// Takes one snapshot of the combined delegate and calls that, so handlers added or removed
		/// while it runs do not change this raise.
		/// </summary>
		protected virtual void RaiseImpl(object sender, T args)
		{
			var local = Handler;
			if (local != null)
			{
				local(sender, args);
			}
		}

		[DebuggerStepThrough]
		public void Raise(object sender, T args)
		{
			// The cast to T lets null be compared against the generic argument type; a null args
			// throws before any handler runs.
			if (args == (T)null)
			{
				throw new ArgumentNullException("args");
			}

			RaiseImpl(sender, args);
		}

		public static EventRaiser<T> Create()
		{
			return Create(EventRaiserMode.Normal, null);
		}

		public static EventRaiser<T> Create(EventRaiserMode mode)
		{
			return Create(mode, null);
		}

		/// <summary>
		/// A synchronization object is accepted only with ThreadSafe mode, and passing one with any
		/// other mode throws ArgumentException. For ThreadSafe, a null object selects the locked
		/// raiser and a non-null one selects the variant that marshals calls through it. Modes
		/// outside the listed cases throw InvalidEnumArgumentException.
		/// </summary>
		public static EventRaiser<T> Create(EventRaiserMode mode, ISynchronizeInvoke synchronizationObject)
		{
			if (mode != EventRaiserMode.ThreadSafe && synchronizationObject != null)
			{
				throw new ArgumentException("Synchronisation object not allowed in this configuration", "synchronizationObject");
			}

			EventRaiser<T> raiser;
			switch (mode)
			{
				case EventRaiserMode.Normal:
					raiser = new EventRaiserImpl();
					break;
				case EventRaiserMode.ThreadSafe:
					raiser = synchronizationObject == null ? (EventRaiser<T>)new ThreadSafeEventRaiserImpl() : new SynchronizedThreadSafeEventRaiserImpl(synchronizationObject);
					break;
				case EventRaiserMode.Weak:
					raiser = new WeakEventRaiserImpl();
					break;
				case EventRaiserMode.WeakThreadSafe:
					raiser = new ThreadSafeWeakEventRaiserImpl();
					break;
				case EventRaiserMode.Remoted:
					raiser = new RemoteEventRaiserImpl();
					break;
				default:
					throw new InvalidEnumArgumentException("mode", (int)mode, typeof(EventRaiserMode));
			}

			return raiser;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0",
			Justification = "Cast will throw properly")]
		public static EventHandler<T> CreateCompatibleHandler(Delegate handler)
		{
			if (handler == null)
			{
				return null;
			}

			// Binds a new EventHandler<T> to the same target and method as the given delegate, so
			// a delegate of another type with a matching signature can be subscribed.
			// Delegate.CreateDelegate throws if the method does not fit the signature.
			return (EventHandler<T>)Delegate.CreateDelegate(typeof(EventHandler<T>), handler.Target, handler.Method);
		}

		#region Compatibility layer for .NET 2

		public EventHandler<T> Handler
		{
			get
			{
				return HandlerImpl;
			}
		}

		/// <summary>
		/// Returns the raiser's current combined delegate, or null for a null raiser; for weak
		/// modes each conversion rebuilds that delegate from the stored records.
		/// </summary>
		public static explicit operator EventHandler<T>(EventRaiser<T> value)
		{
			if (value == null)
			{
				return null;
			}

			return value.Handler;
		}

		#endregion

		#region EventRaiserImpl

		private sealed class EventRaiserImpl : EventRaiser<T>
		{
			private EventHandler<T> m_Handler;

			protected override EventHandler<T> HandlerImpl
			{
				get
				{
					return m_Handler;
				}
			}

			public override EventHandler<T> AddHandler(EventHandler<T> handler)
			{
				// Delegate.Combine and Delegate.Remove return new delegates, so the field is
				// reassigned and the resulting chain is returned; this variant takes no lock.
				return m_Handler = (EventHandler<T>)Delegate.Combine(m_Handler, handler);
			}

			public override EventHandler<T> RemoveHandler(EventHandler<T> handler)
			{
				return m_Handler = (EventHandler<T>)Delegate.Remove(m_Handler, handler);
			}
		}

		#endregion

		#region ThreadSafeEventRaiserImpl

		private class ThreadSafeEventRaiserImpl : EventRaiser<T>
		{
			private readonly object m_EventLock = new object();
			private EventHandler<T> m_Handler;

			protected override EventHandler<T> HandlerImpl
			{
				get
				{
					EventHandler<T> handler;
					// Reading under the same lock the writers use makes the most recently stored
					// combined delegate visible to this thread.
					lock (m_EventLock)
					{
						handler = m_Handler;
					}
					return handler;
				}
			}

			public override EventHandler<T> AddHandler(EventHandler<T> handler)
			{
				EventHandler<T> hndlr;
				lock (m_EventLock)
				{
					hndlr = m_Handler = (EventHandler<T>)Delegate.Combine(m_Handler, handler);
				}

				return hndlr;
			}

			public override EventHandler<T> RemoveHandler(EventHandler<T> handler)
			{
				EventHandler<T> hndlr;
				lock (m_EventLock)
				{
					hndlr = m_Handler = (EventHandler<T>)Delegate.Remove(m_Handler, handler);
				}
				
				return hndlr;
			}
		}

		#endregion

		#region SynchronizedThreadSafeEventRaiserImpl

		/// <summary>
		/// Raises an event using the specified class instance in order to synchronize the eventhandler call. Useful for WinForms-Applications
		/// </summary>
		private sealed class SynchronizedThreadSafeEventRaiserImpl : ThreadSafeEventRaiserImpl
		{

			private readonly ISynchronizeInvoke m_SynchronizationObject;

			public SynchronizedThreadSafeEventRaiserImpl(ISynchronizeInvoke synchronizingObject)
			{
				if (synchronizingObject == null)
				{
					throw new ArgumentNullException("synchronizingObject");
				}

				m_SynchronizationObject = synchronizingObject;
			}

			protected override void RaiseImpl(object sender, T args)
			{
				var handler = Handler;
				if (handler != null)
				{
					// Off the synchronization object's thread, BeginInvoke queues the call there
					// and returns without waiting for the handlers; on that thread they run
					// directly.
					if (m_SynchronizationObject.InvokeRequired)
					{
						m_SynchronizationObject.BeginInvoke(handler, new[] { sender, args });
					}
					else
					{
						handler(sender, args);
					}
				}
			}
		}

		#endregion

		#region WeakEventSubscriptionInfo

		/// <summary>
		/// Records one subscriber as its method plus a weak reference to its target, so the
		/// subscription does not keep the target alive. A static method has no target, leaves
		/// m_WeakTarget null and always counts as alive.
		/// </summary>
		private sealed class WeakEventSubscriptionInfo : IEquatable<WeakEventSubscriptionInfo>
		{
			private readonly WeakReference m_WeakTarget;
			private readonly MethodInfo m_Method;
			private readonly int m_Hashcode;

			public WeakEventSubscriptionInfo(EventHandler<T> handler)
			{
				// Unwraps delegates whose target is itself a delegate, so the record points at the
				// innermost method and object rather than at a wrapper that would keep them alive.
				var realhandler = GetRealHandler(handler);

				var invocationlist = realhandler.GetInvocationList();
				// Each record stands for exactly one method; InternalCreate splits multicast
				// handlers beforehand.
				if (invocationlist.Length != 1)
				{
					throw new NotSupportedException("Only single method delegates are supported");
				}

				m_Method = realhandler.Method;

				object target = null;
				if (realhandler.Target != null)
				{
					target = realhandler.Target;
					m_WeakTarget = new WeakReference(target);
				}

				// The hash is fixed here from the target and method, so it stays the same after
				// the target is collected.
				m_Hashcode = CalculateHashCode(target, realhandler.Method);
			}

			private static Delegate GetRealHandler(Delegate handler)
			{
				var realhandler = handler;

				var innerdele = handler.Target as Delegate;
				if (innerdele != null)
				{
					realhandler = GetRealHandler(innerdele);
				}
				return realhandler;
			}

			private static int CalculateHashCode(object target, MethodInfo method)
			{
				// Starts at 23 and folds in each part by multiplying by 37 and adding its hash.
				// With no target and a method hash of 5, the result is 23 * 37 + 5 = 856; a
				// target, when present, is folded in first.
				var hash = 23;
				if (target != null)
				{
					hash = (hash * 37) + target.GetHashCode();
				}

				hash = (hash * 37) + method.GetHashCode();

				return hash;
			}

			private static IEnumerable<WeakEventSubscriptionInfo> InternalCreate(EventHandler<T> handler)
			{
				// Splits a possibly multicast handler into one record per invocation-list entry,
				// each made through the explicit conversion below; the Select runs lazily when the
				// result is enumerated.
				return handler.GetInvocationList()
					.Cast<EventHandler<T>>()
					.Select(childHandler => (WeakEventSubscriptionInfo)childHandler);
			}

			public MethodInfo Method
			{
				get
				{
					return m_Method;
				}
			}

			public WeakReference WeakTarget
			{
				get
				{
					return m_WeakTarget;
				}
			}

			public bool IsAlive()
			{
				return m_WeakTarget == null || m_WeakTarget.IsAlive;
			}

			public override bool Equals(object obj)
			{
				return Equals(obj as WeakEventSubscriptionInfo);
			}

			public override int GetHashCode()
			{
				return m_Hashcode;
			}

			public static IEnumerable<WeakEventSubscriptionInfo> Create(EventHandler<T> handler)
			{
				if (handler == null)
				{
					throw new ArgumentNullException("handler");
				}

				return InternalCreate(handler);
			}

			#region Compatibility layer for .NET 2

			/// <summary>
			/// Rebuilds a strong delegate from the record, or returns null once the target has been
			/// collected; CreateHandler filters those nulls out. Holding the returned delegate
			/// keeps the target alive for as long as it is used.
			/// </summary>
			public static explicit operator EventHandler<T>(WeakEventSubscriptionInfo info)
			{
				if (info == null)
				{
					return null;
				}

				EventHandler<T> handler = null;

				// True means the handler can still be called; it becomes false
				// once the target has been collected.
				var callable = true;

				object target = null;
				if (info.WeakTarget != null)
				{
					target = info.WeakTarget.Target;
					if (target == null)
					{
						callable = false;
					}
				}

				if (callable)
				{
					// With a null target and a static method, CreateDelegate builds a static
					// delegate.
					handler = (EventHandler<T>)Delegate.CreateDelegate(typeof(EventHandler<T>), target, info.Method);
				}

				return handler;
			}

			public static explicit operator WeakEventSubscriptionInfo(EventHandler<T> handler)
			{
				if (handler == null)
				{
					return null;
				}

				return new WeakEventSubscriptionInfo(handler);
			}

			#endregion

			#region IEquatable<WeakEventSubscriptionInfo> Members

			public bool Equals(WeakEventSubscriptionInfo other)
			{
				if (ReferenceEquals(other, this))
				{
					return true;
				}

				if (other == null)
				{
					return false;
				}

				// Targets are compared by reference, then methods. Two records whose targets have
				// both been collected compare equal when their methods match.
				var source = WeakTarget == null ? null : WeakTarget.Target;
				var destination = other.WeakTarget == null ? null : other.WeakTarget.Target;
				if (source != destination)
				{
					return false;
				}

				if (Method != other.Method)
				{
					return false;
				}

				return true;
			}

			#endregion
		}

		#endregion

		#region WeakEventRaiserImpl

		private class WeakEventRaiserImpl : EventRaiser<T>
		{

			/// <summary>
			/// Holds one record per subscribed method, in subscription order, with duplicates kept.
			/// </summary>
			private readonly List<WeakEventSubscriptionInfo> m_Handlers = new List<WeakEventSubscriptionInfo>();

			private static EventHandler<T> CreateHandler(IList<WeakEventSubscriptionInfo> handlers)
			{
				EventHandler<T> local = null;
				// If there are no records, or every target is gone, the result is null because
				// Delegate.Combine of an empty array returns null.
				if (handlers.Count > 0)
				{
					var newhandlers = new List<Delegate>(handlers.Count);
					newhandlers.AddRange(handlers.Select(eventInfo => (EventHandler<T>)eventInfo)
						.Where(handler => handler != null));

					local = (EventHandler<T>)Delegate.Combine(newhandlers.ToArray());
				}

				return local;
			}

			private void PurgeDeadHandlers()
			{
				if (m_Handlers.Count <= 0)
				{
					return;
				}

				var deadhandlers = new List<WeakEventSubscriptionInfo>(m_Handlers.Count);
				deadhandlers.AddRange(m_Handlers.Where(eventInfo => !eventInfo.IsAlive()));

				if (deadhandlers.Count <= 0)
				{
					return;
				}

				// When every record is dead, the list is cleared at once. Otherwise each dead
				// record is removed through Equals, and dead records with the same method match
				// one another, so each removal still takes out a dead entry.
				if (deadhandlers.Count == m_Handlers.Count)
				{
					m_Handlers.Clear();
					return;
				}

				foreach (var deadhandler in deadhandlers)
				{
					m_Handlers.Remove(deadhandler);
				}
			}

			protected override EventHandler<T> HandlerImpl
			{
				get
				{
					// CreateHandler already skips dead records, so purging after building does not
					// change what is returned. Each read both rebuilds the chain and trims the
					// list.
					var local = CreateHandler(m_Handlers);
					PurgeDeadHandlers();
					return local;
				}
			}

			public override EventHandler<T> AddHandler(EventHandler<T> handler)
			{
				// A multicast handler adds one record per method, and subscribing the same handler
				// twice adds two records.
				m_Handlers.AddRange(WeakEventSubscriptionInfo.Create(handler));
				return Handler;
			}

			public override EventHandler<T> RemoveHandler(EventHandler<T> handler)
			{
				// Each piece of the handler removes only its first matching record, so a handler
				// subscribed twice needs two removals.
				foreach (var weakEventSubscriptionInfo in WeakEventSubscriptionInfo.Create(handler))
				{
					m_Handlers.Remove(weakEventSubscriptionInfo);
				}

				return Handler;
			}
		}

		#endregion

		#region ThreadSafeWeakEventRaiserImpl

		private sealed class ThreadSafeWeakEventRaiserImpl : WeakEventRaiserImpl
		{
			private readonly object m_Lock = new object();

			protected override EventHandler<T> HandlerImpl
			{
				get
				{
					EventHandler<T> local;
					lock (m_Lock)
					{
						local = base.HandlerImpl;
					}
					return local;
				}
			}

			public override EventHandler<T> AddHandler(EventHandler<T> handler)
			{
				EventHandler<T> local;
				lock (m_Lock)
				{
					// Monitor locks are re-entrant, so the base method's read of Handler, which
					// re-enters this class's locked HandlerImpl on the same thread, does not
					// deadlock.
					local = base.AddHandler(handler);
				}
				return local;
			}

			public override EventHandler<T> RemoveHandler(EventHandler<T> handler)
			{
				EventHandler<T> local;
				lock (m_Lock)
				{
					local = base.RemoveHandler(handler);
				}
				return local;
			}
		}

		#endregion

		#region RemoteEventRaiserImpl

		private sealed class RemoteEventRaiserImpl : ThreadSafeEventRaiserImpl
		{
			/// <summary>
			/// Created once so every asynchronous call shares the same completion callback.
			/// </summary>
			private readonly AsyncCallback m_EventCompleteCallback;

			public RemoteEventRaiserImpl()
			{
				m_EventCompleteCallback = CallHandlerComplete;
			}

			private void CallHandlerComplete(IAsyncResult result)
			{
				// The invoked delegate travels as the async state, so EndInvoke finishes exactly
				// that call.
				var handler = (EventHandler<T>)result.AsyncState;

				try
				{
					handler.EndInvoke(result);
				}
				catch (Exception ex)
				{
					// Exceptions flagged by IsCriticalException are rethrown. Any other failure
					// from the handler unsubscribes it, so it is not called on later raises.
					if (ex.IsCriticalException())
					{
						throw;
					}

					RemoveHandler(handler);
				}
			}

			protected override void RaiseImpl(object sender, T args)
			{
				var local = Handler;
				if (local != null)
				{
					// Each invocation-list entry is started separately with BeginInvoke, so one
					// slow or failing subscriber does not hold up or stop the others, and Raise
					// returns without waiting.
					foreach (var handler in local.GetInvocationList())
					{
						var del = (EventHandler<T>)handler;
						del.BeginInvoke(sender, args, m_EventCompleteCallback, del);
					}
				}
			}
		}

		#endregion
	}
}
