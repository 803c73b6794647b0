/*
 * Runs configured jobs on a dedicated thread, each at the interval its definition gives. The
 * installation's job definitions are turned into implementations lazily and rebuilt after a
 * configuration-change event. Each job's last run time is stored in the local-machine registry, so
 * schedules carry across restarts. A job that is due is marked as checked, executed, and its
 * progress or error is reported through an operation when one exists. The thread then sleeps until
 * the next check interval, or until Dispose wakes it to quit.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Melmeto.Common;
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;
using Microsoft.Win32;

namespace Melmeto.PolicyProcessingEngine.RemoteDeploymentService
{
    public sealed class JobMonitor : IDisposable
    {
        #region fields

        private const string valueLastChecked = "LastChecked";

        /// <summary>
        /// Subkey of the local-machine registry root; each job gets its own subkey beneath it
        /// holding its LastChecked value.
        /// </summary>
        private const string keyJobs = "Jobs";

        private readonly MelmetoInstallation m_Installation;

        private readonly object m_Padlock = new object();

        private readonly object m_ThreadPadlock = new object();

        private bool m_Disposed;

        /// <summary>
        /// Null until JobList builds it and reset to null by RefreshJobList; it is read and written
        /// only under m_Padlock.
        /// </summary>
        private Dictionary<JobDefinition, IJobDefinitionImplementation> m_Jobs;

        /// <summary>
        /// Volatile so the monitor thread sees a quit flag set by Dispose on another thread without
        /// taking a lock on every check.
        /// </summary>
        private volatile bool m_Quit;

        /// <summary>
        /// How long the thread sleeps between passes; CreateJobList can only lower it, down to the
        /// shortest RunInterval seen.
        /// </summary>
        private TimeSpan s_CheckInterval = TimeSpan.FromMinutes(15);

        #endregion fields

        #region constructors

        public JobMonitor(MelmetoInstallation installation)
        {
            if (installation == null)
                throw new ArgumentNullException(nameof(installation));

            m_Installation = installation;

            HookInstallation(installation, true);

            // A new Thread is a foreground thread by default, so it keeps the process alive until
            // the loop sees m_Quit.
            var thread = new Thread(ThreadCallback_MonitorJobs) { Name = "Remote Deployment Job Monitor" };
            thread.Start();
        }

        #endregion constructors

        #region event_handlers

        private void installation_ClientConfigurationChanged(object sender, ClientConfigurationChangedEventArgs args)
        {
            RefreshJobList();
        }

        #endregion event_handlers

        private void ThreadCallback_MonitorJobs()
        {
            while (m_Quit == false)
            {
                // The dictionary reference is taken once per pass, so a refresh during the pass
                // leaves this enumeration untouched and takes effect on the next pass.
                var jobs = JobList;

                foreach (var job in jobs.Keys)
                {
                    if (m_Quit) break;

                    var scheduledCheck = CalculateNextScheduledCheck(job);

                    if (scheduledCheck <= DateTime.Now)
                    {
                        // The time is stored before execution, so a job that throws is not retried
                        // until its interval has passed again.
                        SetJobLastChecked(job, DateTime.Now);

                        var implementation = jobs[job];

                        Operation operation = null;
                        if (job.ReportProgress)
                            operation = m_Installation.OperationMaster.CreateNew($"Running job '{job.Declaration.Name}'");

                        try
                        {
                            IDisposable sponsor = null;
                            if (operation != null)
                                sponsor = LifetimeManagement.Sponsor(operation);

                            implementation.Execute(operation);

                            // Called through the proxy of P1's operation: Mono runs a ?. call on a remote
                            // object here, on the proxy itself, and the process crashes.
                            if (operation != null)
                                operation.SetComplete();

                            sponsor?.Dispose();
                        }
                        catch (Exception ex)
                        {
                            // A job without progress reporting still gets an operation here, so
                            // its failure is always reported; a RemotingException while reporting
                            // is swallowed so the loop keeps running.
                            try
                            {
                                if (operation == null)
                                    operation = m_Installation.OperationMaster.CreateNew($"Running job '{job.Declaration.Name}'");

                                operation.Error(ex.Message, ex.ToString());
                            }
                            catch (System.Runtime.Remoting.RemotingException)
                            {
                            }
                        }
                    }
                }

                if (!m_Quit)
                {
                    // Wait releases the lock while sleeping; it returns after the interval or
                    // earlier when Dispose pulses the same object.
                    lock (m_ThreadPadlock)
                    {
                        Monitor.Wait(m_ThreadPadlock, s_CheckInterval);
                    }
                }
            }
        }

        private void HookInstallation(MelmetoInstallation installation, bool hookEvents)
        {
            if (hookEvents)
                installation.ClientConfigurationChanged += installation_ClientConfigurationChanged;
            else
                installation.ClientConfigurationChanged -= installation_ClientConfigurationChanged;
        }

        private IDictionary<JobDefinition, IJobDefinitionImplementation> JobList
        {
            get
            {
                // The first caller after a refresh rebuilds the list under the lock, so concurrent
                // callers never build it twice.
                lock (m_Padlock)
                {
                    // ReSharper disable once AssignNullToNotNullAttribute
                    return m_Jobs ?? (m_Jobs = CreateJobList());
                }
            }
        }

        private void RefreshJobList()
        {
            lock (m_Padlock)
            {
                m_Jobs = null;
            }
        }

        private Dictionary<JobDefinition, IJobDefinitionImplementation> CreateJobList()
        {
            var jobs = new Dictionary<JobDefinition, IJobDefinitionImplementation>();
            foreach (var job in m_Installation.Configuration.JobDefinitions)
            {
                var implementation = job.Declaration.CreateImplementation();

                // Declarations that yield no implementation are skipped, yet their RunInterval
                // still lowers the check interval below.
                if (implementation != null)
                {
                    implementation.Definition = job;
                    // Add throws if two definitions compare equal as keys.
                    jobs.Add(job, implementation);
                }

                if (s_CheckInterval > job.RunInterval)
                    s_CheckInterval = job.RunInterval;
            }

            return jobs;
        }

        private static DateTime CalculateNextScheduledCheck(JobDefinition job)
        {
            var lastChecked = GetJobLastChecked(job);

            var result = lastChecked + job.RunInterval;

            // With RunTime set, only the date of last check plus interval is kept; checked at
            // 22:00 with a 1-hour interval and RunTime 03:00 gives 23:00, then 03:00 that same
            // day, which is past, so the job runs on the next pass.
            if (TimeSpan.FromSeconds(0).Equals(job.RunTime) == false)
                result = result.Date + job.RunTime;

            return result;
        }

        private static RegistryKey JobsKey
        {
            get
            {
                // CreateSubKey opens the Jobs key, creating it if absent; the caller owns and
                // disposes the returned key, while the root is released here.
                using (var root = Information.LocalMachineRegistryRoot)
                {
                    // ReSharper disable once AssignNullToNotNullAttribute
                    return root.CreateSubKey(keyJobs);
                }
            }
        }

        private static DateTime GetJobLastChecked(JobDefinition job)
        {
            using (var key = JobsKey)
            using (var jobKey = key.OpenSubKey(job.Id.ToString("P")))
            {
                var lastChecked = string.Empty;
                if (jobKey != null)
                    lastChecked = (string)jobKey.GetValue(valueLastChecked, string.Empty);

                // A missing subkey, missing value or unparsable text leaves MinValue, so a
                // never-run job is due at once.
                var result = DateTime.MinValue;
                DateTime temp;
                if (!string.IsNullOrEmpty(lastChecked) && DateTime.TryParse(lastChecked, out temp))
                    result = temp;

                return result;
            }
        }

        private void SetJobLastChecked(JobDefinition job, DateTime lastChecked)
        {
            using (var key = JobsKey)
            using (var jobKey = key.CreateSubKey(job.Id.ToString("P")))
            {
                // ReSharper disable once AssignNullToNotNullAttribute
                jobKey.SetValue(valueLastChecked, lastChecked.ToString("o"));
            }
        }

        public void Dispose()
        {
            if (!m_Disposed)
            {
                // Unhooking first stops configuration changes from resetting the job list after
                // shutdown.
                HookInstallation(m_Installation, false);

                // Setting the flag and pulsing under the same lock as Wait means a thread already
                // sleeping wakes immediately; Dispose does not wait for a running job to finish.
                lock (m_ThreadPadlock)
                {
                    m_Quit = true;
                    Monitor.Pulse(m_ThreadPadlock);
                }

                m_Disposed = true;
            }
        }
    }
}
