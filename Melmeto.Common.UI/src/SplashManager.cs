/*
 * Shows a splash form on its own STA thread and lets other threads drive it until it closes.
 * ShowForm checks the delay and duration, then builds a SplashFormManager, whose constructor
 * starts the thread. That thread creates the form and waits up to the delay for an early Dispose.
 * If none comes, it runs a message loop on the form and holds m_FormLock until Shown fires, so
 * progress calls wait for it. Shown raises FormAvailable and, for a finite duration, starts a
 * one-shot timer. The timer releases Wait callers, raises BeforeDurationComplete and disposes the
 * manager unless a handler cancels.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Melmeto.Console.Host.Interfaces;
using System.Threading;

namespace Melmeto.Common.UI
{
	public static class SplashManager
	{
		/// <summary>
		/// Shows at once, with no delay and an infinite duration, and creates T with its
		/// parameterless constructor.
		/// </summary>
		public static ISplashFormManager ShowForm<T>() where T : ISplashForm, new()
		{
			return ShowForm<T>(TimeSpan.Zero);
		}

		public static ISplashFormManager ShowForm<T>(TimeSpan timeout) where T : ISplashForm, new()
		{
			return ShowForm<T>(timeout, () => new T());
		}

		/// <summary>
		/// T serves only as a type constraint here; the form shown is whatever creator returns.
		/// </summary>
		public static ISplashFormManager ShowForm<T>(TimeSpan timeout, Func<ISplashForm> creator) where T : ISplashForm
		{
			// FromMilliseconds(-1) converts to -1, which equals Timeout.Infinite, so the splash
			// stays until Dispose.
			return ShowForm<T>(timeout, creator, TimeSpan.FromMilliseconds(-1));
		}

		public static ISplashFormManager ShowForm<T>(TimeSpan timeout, Func<ISplashForm> creator, TimeSpan duration) where T : ISplashForm
		{
			if (creator == null) throw new ArgumentNullException("creator");
			// Convert.ToInt32 rounds to the nearest millisecond, and spans outside the Int32 range
			// throw OverflowException here.
			int timeoutMS = Convert.ToInt32(timeout.TotalMilliseconds);
			if (timeoutMS < 0) throw new ArgumentOutOfRangeException("timeout", timeout, "Timeout must be greater than or equal to zero");
			int durationMS = Convert.ToInt32(duration.TotalMilliseconds);
			// Accepts only positive values or exactly -1, so 0 ms and -5 ms are both rejected.
			if (durationMS <= 0 && durationMS != Timeout.Infinite) throw new ArgumentOutOfRangeException("duration", duration, "Duration must be greater than zero or equal to Timeout.Infinte");
			return new SplashFormManager(creator, timeoutMS, durationMS);
		}

		private sealed class SplashFormManager : ISplashFormManager
		{
			public SplashFormManager(Func<ISplashForm> splashFormCreator, int timeout, int duration)
			{
				m_Duration = duration;
				// The form is created and run on this new thread, not the caller's; Windows Forms
				// needs the STA apartment set before Start.
				Thread thread = new System.Threading.Thread(() => FormManager_Thread(splashFormCreator, timeout));
				thread.SetApartmentState(System.Threading.ApartmentState.STA);
				FormThread = thread;
				thread.Start();
			}

			private void FormManager_Thread(Func<ISplashForm> creator, int timeout)
			{
				using (ISplashForm splashForm = creator())
				{
					SplashForm = splashForm;
					bool isInTimeout = true;
					// Monitor.Wait returns true only when Dispose pulses during the delay, which
					// cancels the splash before it is ever shown (a Dispose before the wait has
					// already set Disposed); with a zero delay the form is shown at once.
					if (timeout > 0)
					{
						lock (m_TimeoutWait)
						{
							if (Disposed || Monitor.Wait(m_TimeoutWait, timeout))
							{
								isInTimeout = false;
							}
						}
					}

					if (isInTimeout)
					{
						EventHandler onShown = (sender, e) => ShowSplashFormComplete();
						// Stays held until the form's Shown handler runs, and Monitor.Exit must
						// run on this same thread, which it does because Shown fires here.
						Monitor.Enter(m_FormLock);
						try
						{
							Form form = splashForm.Form;
							form.Shown += onShown;
							// Blocks until the form closes, which happens when Dispose disposes
							// the form through Invoke.
							Application.Run(form);
						}
						catch
						{
							// Releases m_FormLock without starting the duration timer, then
							// rethrows on this thread.
							ShowSplashFormComplete(false);
							throw;
						}
						finally
						{
							splashForm.Form.Shown -= onShown;
						}
					}
					
					// Cleared before the using block disposes the form, so callers stop reaching
					// it.
					SplashForm = null;
				}
			}

			private void ShowSplashFormComplete()
			{
				ShowSplashFormComplete(true);
			}

			private void ShowSplashFormComplete(bool showSuccessful)
			{
				Monitor.Exit(m_FormLock);

				if (showSuccessful && m_Duration != Timeout.Infinite)
				{
					System.Threading.Timer durationTimer = null;
					// One-shot timer: it fires once after m_Duration ms because its period is
					// Infinite, and the closure hands it to the callback so the callback can
					// dispose it.
					durationTimer = new System.Threading.Timer(state => SplashFormDurationComplete(durationTimer), null, m_Duration, Timeout.Infinite);
				}

				OnFormAvailable(EventArgs.Empty);
			}

			private void SplashFormDurationComplete(System.Threading.Timer timer)
			{
				// The flag is set under the lock before the pulse, so a Wait call that arrives
				// later returns at once instead of blocking.
				lock (m_DurationLock)
				{
					m_WaitDurationComplete = true;
					Monitor.Pulse(m_DurationLock);
				}

				timer.Dispose();

				CancelEventArgs args = new CancelEventArgs();
				// A handler that sets Cancel keeps the splash open until someone calls Dispose.
				OnBeforeDurationComplete(args);
				if (!args.Cancel)
				{
					this.Dispose();
					OnAfterDurationComplete(EventArgs.Empty);
				}
			}

			private readonly EventRaiser<EventArgs> m_FormAvailable = EventRaiser<EventArgs>.Create(EventRaiserMode.AllowRegisterOnly);
			public event EventHandler<EventArgs> FormAvailable { add { m_FormAvailable.AddHandler(value); } remove { m_FormAvailable.RemoveHandler(value); } }
			
			private bool m_IsFormAvailable = false;
		
			private void OnFormAvailable(EventArgs e)
			{
				// Set before raising, so FormAvailable handlers can already call the progress
				// methods.
				m_IsFormAvailable = true;
				m_FormAvailable.Raise(this, e);
			}

			private readonly EventRaiser<CancelEventArgs> m_BeforeDurationComplete = EventRaiser<CancelEventArgs>.Create(EventRaiserMode.AllowRegisterOnly);
			public event EventHandler<CancelEventArgs> BeforeDurationComplete { add { m_BeforeDurationComplete.AddHandler(value); } remove { m_BeforeDurationComplete.RemoveHandler(value); } }
			private void OnBeforeDurationComplete(CancelEventArgs e)
			{
				m_BeforeDurationComplete.Raise(this, e);
			}

			private readonly EventRaiser<EventArgs> m_AfterDurationComplete = EventRaiser<EventArgs>.Create(EventRaiserMode.AllowRegisterOnly);
			public event EventHandler<EventArgs> AfterDurationComplete { add { m_AfterDurationComplete.AddHandler(value); } remove { m_AfterDurationComplete.RemoveHandler(value); } }
			private void OnAfterDurationComplete(EventArgs e)
			{
				m_AfterDurationComplete.Raise(this, e);
			}

			/// <summary>
			/// m_FormLock guards disposal and form access, m_TimeoutWait the delay, m_FieldLock the
			/// SplashForm field, and m_DurationLock the Wait flag.
			/// </summary>
			private readonly object m_FormLock = new object(), m_TimeoutWait = new object(), m_FieldLock = new object(), m_DurationLock = new object();
			private bool m_WaitDurationComplete;

			#region Properties

			private Thread m_FormThread = null;
			private Thread FormThread { get { return m_FormThread; } set { m_FormThread = value; } }

			private ISplashForm m_SplashForm = null;

			private bool m_Disposed = false;
			private bool Disposed { get { return m_Disposed; } set { m_Disposed = value; } }

			private readonly int m_Duration;

			#endregion

			#region ISplashFormManager

			private void CheckDisposed()
			{
				if (Disposed)
					throw new ObjectDisposedException(GetType().Name);
			}

			/// <summary>
			/// Maps count steps onto the range 0 to count-1, so count 10 gives a maximum of 9.
			/// </summary>
			public void InitializeProgress(int count)
			{
				lock (m_FormLock)
				{
					CheckDisposed();

					if (m_IsFormAvailable)
					{
						Action setProgressAction = () =>
							{
								ISplashForm form = this.SplashForm;
								form.ProgressMinimum = 0;
								form.ProgressMaximum = count - 1;
								form.ResetProgress();
							};
						// BeginInvoke queues the action on the form thread and returns without
						// waiting.
						SplashForm.BeginInvoke(setProgressAction, null);
					}
					else
					{
						throw new InvalidOperationException("Unable to access form");
					}
				}
			}

			public void UpdateProgress()
			{
				lock (m_FormLock)
				{
					CheckDisposed();

					if (m_IsFormAvailable)
					{
						Action setProgressAction = () =>
						{
							SplashForm.UpdateProgress(-1, string.Empty);
						};
						SplashForm.BeginInvoke(setProgressAction, null);
					}
					else
					{
						throw new InvalidOperationException("Unable to access form");
					}
				}
			}

			public void UpdateProgress(string message)
			{
				lock (m_FormLock)
				{
					CheckDisposed();

					if (m_IsFormAvailable)
					{
						Action setProgressAction = () =>
						{
							SplashForm.UpdateProgress(-1, message);
						};
						SplashForm.BeginInvoke(setProgressAction, null);
					}
					else
					{
						throw new InvalidOperationException("Unable to access form");
					}
				}
			}

			public bool SupportsProgress
			{
				get
				{
					lock (m_FormLock)
					{
						CheckDisposed();

						if (m_IsFormAvailable)
						{
							Func<bool> f = () => SplashForm.SupportProgress;
							// Unlike the update methods, Invoke waits for the form thread to
							// answer while m_FormLock is still held.
							return (bool)SplashForm.Invoke(f, null);
						}
						else
						{
							throw new InvalidOperationException("Unable to access form");
						}
					}
				}
			}

			public ISplashForm SplashForm
			{
				get
				{
					lock (m_FieldLock)
					{
						return m_SplashForm;
					}
				}
				private set
				{
					lock (m_FieldLock)
					{
						m_SplashForm = value;
					}
				}
			}

			public void Wait()
			{
				// With an infinite duration the timer never runs, so the flag would never be set.
				if (m_Duration == Timeout.Infinite)
					throw new InvalidOperationException("Cannot wait on an infinite duration");

				lock (m_DurationLock)
				{
					// The flag covers a timer that fired before Wait was called, since that
					// earlier Pulse is lost.
					if (!m_WaitDurationComplete)
					{
						Monitor.Wait(m_DurationLock);
					}
				}
			}

			#endregion

			#region IDisposable

			public void Dispose()
			{
				lock (m_FormLock)
				{
					if (!Disposed)
					{
						Disposed = true;
						m_IsFormAvailable = false;
						// Wakes the form thread if it is still in its delay, so the form is never
						// shown.
						lock (m_TimeoutWait)
						{
							Monitor.Pulse(m_TimeoutWait);
						}

						ISplashForm form = SplashForm;
						SplashForm = null;

						if (form != null)
						{
							// The form belongs to its own thread, so disposal is marshalled there;
							// if Invoke throws InvalidOperationException, the form is disposed on
							// the calling thread instead.
							if (form.InvokeRequired)
							{
								try
								{
									Action disposeAction = () => form.Dispose();
									form.Invoke(disposeAction, null);
								}
								catch (InvalidOperationException)
								{
									form.Dispose();
								}
							}
							else form.Dispose();
						}

						m_FormThread = null;
					}
				}
			}

			#endregion
		}
	}
}
