/*
 * A System.Timers.Timer that raises EnforceRetentionPolicy every CheckFrequency once TimeSpan has
 * a value. Expired tells whether a segment's last modification is older than TimeSpan. Setting
 * TimeSpan starts or stops the timer, and OnElapsed forwards only while TimeSpan has a value and a
 * handler is attached.
 */
using System;
using System.Timers;

namespace Melmeto.IO.Obsolete
{
    [Obsolete]
    public class RetentionPolicy<TRec>: Timer
        where TRec : class, new()
    {
        private readonly object _syncObject = new object();
        /// <summary>
        /// The default is 30 minutes. It is read only when the timer starts, so a change takes
        /// effect the next time TimeSpan is set to a value.
        /// </summary>
        private TimeSpan m_timeCheckFrequency = new TimeSpan(0, 30, 0);
        private TimeSpan? m_timeSpan;

        public RetentionPolicy()
        {
            Elapsed += OnElapsed;
        }

        public event EnforceRetentionPolicyHandler EnforceRetentionPolicy;
        public TimeSpan CheckFrequency
        {
            get
            {
                lock (_syncObject)
                {
                    return m_timeCheckFrequency;
                }
            }
            set
            {
                lock (_syncObject)
                {
                    m_timeCheckFrequency = value;
                }
            }
        }

        public TimeSpan? TimeSpan
        {
            get
            {
                lock (_syncObject)
                {
                    return m_timeSpan;
                }
            }
            set
            {
                lock (_syncObject)
                {
                    m_timeSpan = value;
                    if (m_timeSpan.HasValue)
                    {
                        StartTimer();
                    }
                    else
                    {
                        StopTimer();
                    }
                }
            }
        }

        /// <summary>
        /// A null, zero or negative TimeSpan means nothing expires. For example, with TimeSpan set
        /// to 7 days, a segment last modified 8 days ago is expired.
        /// </summary>
        public bool Expired(IIndexedSequentialStream<TRec> isamStream)
        {
            if (TimeSpan.HasValue && TimeSpan.Value.Ticks > 0 && (DateTime.Now - isamStream.Modified) > TimeSpan)
            {
                return true;
            }
            return false;
        }

        public void OnElapsed(object sender, ElapsedEventArgs e)
        {
            if (TimeSpan.HasValue && EnforceRetentionPolicy != null)
                EnforceRetentionPolicy(this, e);
        }

        /// <summary>
        /// The timer is stopped and unhooked before the base Timer is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Elapsed -= OnElapsed;
                StopTimer();
            }
            base.Dispose(disposing);
        }

        private void StartTimer()
        {
            AutoReset = true;
           // System.TimeSpan is qualified because TimeSpan here is this class's property. Integer
           // division yields whole milliseconds: the default of 30 minutes gives 1,800,000.
           Interval = (double)(CheckFrequency.Ticks / System.TimeSpan.TicksPerMillisecond);
            Enabled = true;
        }

        private void StopTimer()
        {
            Enabled = false;
        }

        public delegate void EnforceRetentionPolicyHandler(object sender, ElapsedEventArgs e);
    }
}
