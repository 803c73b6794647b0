using System;

namespace Melmeto.PolicyProcessingEngine.UI
{
    /// <summary>
    /// Event arguments for condition events
    /// </summary>
    public class ConditionEventArgs : EventArgs
    {
        /// <summary>
        /// Carries the condition the event concerns; it cannot be changed afterwards.
        /// </summary>
        public ConditionEventArgs(Condition condition)
        {
            Condition = condition;
        }

        public Condition Condition { get; private set; }
    }
}
