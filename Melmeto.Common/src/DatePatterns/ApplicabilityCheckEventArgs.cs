/*
 * Carries the outcome of one applicability test: the object that decided, the caller's callback
 * value, the time checked, the verdict and a readable reason. Every value except CheckTime is
 * fixed at construction.
 */
using System;

namespace Melmeto.Common.DatePatterns
{
    public class ApplicabilityCheckEventArgs : MelmetoEventArgs
    {
        private readonly IApplicabilityCheck _applicabilityObject;
        private readonly object _callbackValue;
        private DateTime _checkTime;
        private readonly bool _isApplicable;
        private readonly string _reason;

        public ApplicabilityCheckEventArgs(IApplicabilityCheck applicabilityObject,
                                           object callbackValue,
                                           DateTime checkTime,
                                           bool isApplicable,
                                           string reason)
        {
            _applicabilityObject = applicabilityObject;
            _callbackValue = callbackValue;
            _checkTime = checkTime;
            _isApplicable = isApplicable;
            _reason = reason;
        }

        public DateTime CheckTime
        {
            get { return _checkTime; }
            // CheckTime is the only value that can change after construction.
            set { _checkTime = value; }
        }

        public bool IsApplicable
        {
            get { return _isApplicable; }
        }

        /// <summary>
        /// Its signature fits Predicate&lt;ApplicabilityCheckEventArgs&gt;, so it can be passed to
        /// list filters such as FindAll. A null argument throws NullReferenceException.
        /// </summary>
        public static bool CheckApplicable(ApplicabilityCheckEventArgs args)
        {
            return args.IsApplicable;
        }

        public string Reason
        {
            get
            {
                return _reason;
            }
        }

        /// <summary>
        /// Returned as given to the check, so callers can tie each result back to their request.
        /// </summary>
        public object CallbackValue
        {
            get
            {
                return _callbackValue;
            }
        }

        public IApplicabilityCheck ApplicabilityObject
        {
            get
            {
                return _applicabilityObject;
            }
        }
    }
}
