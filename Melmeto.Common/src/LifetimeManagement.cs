using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

namespace Melmeto.Common
{
	/// <summary>
	/// The remoting lifetimes of the remotable objects, returned from their InitializeLifetimeService.
	/// </summary>
	public static class LifetimeManagement
	{
		/// <summary>
		/// No lease: the object lives as long as its application domain.
		/// </summary>
		public static object SingletonPattern(MarshalByRefObject obj)
		{
			return null;
		}

		/// <summary>
		/// The framework's default lease: the object goes once it has not been called for the lease time.
		/// </summary>
		public static object DefaultPattern(MarshalByRefObject obj, object baseLease)
		{
			return baseLease;
		}

		/// <summary>
		/// A lease that the object's clients keep alive through sponsors (see Sponsor) as well as by calls.
		/// </summary>
		public static object SponsorPattern(MarshalByRefObject obj, object baseLease)
		{
			return baseLease;
		}

		/// <summary>
		/// No lease: the object disconnects itself (Disconnect) when it is disposed.
		/// </summary>
		public static object DisposableSelfDisconnectingPattern(MarshalByRefObject obj)
		{
			return null;
		}

		/// <summary>
		/// Stops serving the object to remote clients; an object never marshalled is left as it is.
		/// </summary>
		public static void Disconnect(MarshalByRefObject obj)
		{
			try
			{
				RemotingServices.Disconnect(obj);
			}
			catch (ArgumentException)
			{
			}
		}

		/// <summary>
		/// Keeps the (remote) object's lease renewed until the returned sponsor is disposed. An object
		/// without a lease needs no sponsor.
		/// </summary>
		public static IDisposable Sponsor(MarshalByRefObject obj)
		{
			var lease = RemotingServices.GetLifetimeService(obj) as ILease;
			var sponsor = new LeaseSponsor(lease);
			if (lease != null)
				lease.Register(sponsor);
			return sponsor;
		}

		private sealed class LeaseSponsor : MarshalByRefObject, ISponsor, IDisposable
		{
			private readonly ILease m_Lease;
			private bool m_Disposed;

			public LeaseSponsor(ILease lease)
			{
				m_Lease = lease;
			}

			public TimeSpan Renewal(ILease lease)
			{
				return m_Disposed ? TimeSpan.Zero : lease.InitialLeaseTime;
			}

			public void Dispose()
			{
				if (m_Disposed)
					return;
				m_Disposed = true;
				if (m_Lease != null)
				{
					try
					{
						m_Lease.Unregister(this);
					}
					catch (RemotingException)
					{
						// The object is already gone.
					}
				}
			}

			public override object InitializeLifetimeService()
			{
				return null;
			}
		}
	}
}
