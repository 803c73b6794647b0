/*
 * Tracks agents while they work on a message and aborts the thread of any agent held past a
 * timeout. RegisterAgent records the agent with the calling thread and the current time, so it has
 * to be called on the thread doing the work, and UnregisterAgent drops the entry afterwards. A
 * timer runs CheckSlowCoaches every minute. It takes overdue entries out of the list under the
 * shared lock and then aborts their threads.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Threading;

using Microsoft.Exchange.Data.Transport;
using Melmeto.Common.Collections;
using Melmeto.Common;

namespace Melmeto.Connectors.MailRules.Exchange
{
    public static class AgentMonitor
    {
        #region Fields

        private class AgentHolder
        {
            public AgentHolder(Agent agent)
            {
                Agent = agent;
                Birthday = DateTime.Now;
                AgentThread = Thread.CurrentThread;
            }

            public Agent Agent { get; set; }
            public DateTime Birthday { get; set; }
            public Thread AgentThread { get; set; }
        }

        private static object _theDoor;

        private static List<AgentHolder> _theAgents;

        private static Timer _timer;

        #endregion

        #region Constructors
        /// <summary>
        /// Initialises the <see cref="AgentMonitor"/> class.
        /// </summary>
        static AgentMonitor()
        {
            _theDoor = new object();
            _theAgents = new List<AgentHolder>();
            _timer = null;

            // The first check runs 60 seconds after the class is first used, then every 60 seconds
            // after that, so an overdue agent can run up to a minute past its timeout.
            _timer = new Timer(CheckSlowCoaches, null, 60000, 60000);
        }

        #endregion

        #region Methods
        public static void RegisterAgent(Agent agent)
        {
            lock (_theDoor)
            {
                _theAgents.Add(new AgentHolder(agent));
            }
        }

        /// <summary>
        /// Only the first matching holder is removed. The loop breaks straight after Remove, so the
        /// enumerator never moves over the changed list. An agent that isn't in the list is
        /// ignored.
        /// </summary>
        public static void UnregisterAgent(Agent agent)
        {
            lock (_theDoor)
            {
                foreach (AgentHolder holder in _theAgents)
                {
                    if (holder.Agent == agent)
                    {
                        _theAgents.Remove(holder);
                        break;
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Reads AgentTimeout in seconds, with 240 as the default, and returns milliseconds, so 240
        /// becomes 240000. It is read again on every tick.
        /// </summary>
        private static int AgentTimeout
        {
            get
            {
                using (RegistryKey root = Information.ReadOnlyLocalMachineRegistryRoot)
                {
                    return ((int)root.GetValue("AgentTimeout", 240)) * 1000;
                }
            }
        }


        public static void CheckSlowCoaches(object state)
        {
            List<AgentHolder> expired = new List<AgentHolder>();

            lock (_theDoor)
            {
                TimeSpan timeout = new TimeSpan(0, 0, 0, 0, AgentTimeout);

                foreach (AgentHolder holder in _theAgents)
                {
                    if (DateTime.Now - holder.Birthday > timeout)
                    {
                        expired.Add(holder);
                    }
                }

                foreach (AgentHolder holder in expired)
                {
                    _theAgents.Remove(holder);
                }
            }

            // Aborts happen outside the lock and only after the entries are removed, so each
            // removed holder is aborted once.
            foreach (AgentHolder holder in expired)
            {
                holder.AgentThread.Abort(new TimeoutException(string.Format("An agent was processing a message for an unacceptably long period of time. No further processing on the message will take place.")));
            }
        }
        #endregion
    }
}
