using System;
using System.Runtime.Serialization;

namespace Melmeto.Licensing
{
    /// <summary>
    /// Thrown by License.Load when the licence data cannot be read or is not accepted.
    /// </summary>
    [Serializable]
    public class InvalidLicenseException : Exception
    {
        public InvalidLicenseException(string message)
            : base(message)
        {
        }

        public InvalidLicenseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected InvalidLicenseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
