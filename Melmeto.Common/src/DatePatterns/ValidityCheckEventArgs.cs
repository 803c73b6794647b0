/*
 * Carries the result of a validity check to ValidityCheck handlers: the object checked, the
 * caller's callback value, the resulting state and a message. All four are set once in the
 * constructor and only read afterwards; DateRange.IsValid raises it with Invalid or Warning.
 */
namespace Melmeto.Common.DatePatterns
{
    /// <summary>
    /// Used for event handler arguments from a validity check event.
    /// </summary>
    public class ValidityCheckEventArgs
    {
        private readonly IApplicabilityCheck _applicabilityObject;
        private readonly object _callbackValue;
        private readonly ValidityState _validityState;
        private readonly string _message;

        public ValidityCheckEventArgs(IApplicabilityCheck applicabilityObject, object callbackValue, ValidityState validityState, string message)
        {
            _applicabilityObject = applicabilityObject;
            _callbackValue = callbackValue;
            _validityState = validityState;
            _message = message;
        }

        public ValidityState ValidityState
        {
            get { return _validityState; }
        }

        public string Message
        {
            get { return _message; }
        }

        /// <summary>
        /// The value the caller passed to IsValid, handed back so a handler can tell calls apart.
        /// </summary>
        public object CallbackValue
        {
            get { return _callbackValue; }
        }

        public IApplicabilityCheck ApplicabilityObject
        {
            get { return _applicabilityObject; }
        }
    }
}
