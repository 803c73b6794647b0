/*
 * Exception for data-layer failures; it defaults its message to a resource string when none is
 * given and can wrap an inner exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Resources;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data
{
    [Serializable]
    public class DataLayerException : Exception
    {
        public DataLayerException() : base(Strings.exceptionDataLayerException)
        {
        }

        public DataLayerException(string message) : base(message)
        {
        }

        public DataLayerException(Exception innerException) :
            base(Strings.exceptionDataLayerException, innerException)
        {
        }

        public DataLayerException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor for this serializable exception; callers must hold
        /// serialization formatter permission.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected DataLayerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
