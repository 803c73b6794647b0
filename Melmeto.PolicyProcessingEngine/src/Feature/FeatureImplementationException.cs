/*
 * Exception for feature implementation failures. The two constructors without a message use the
 * Strings.errorFeatureImplementation resource text, and the other two pass the caller's message
 * through, each with or without an inner exception.
 */
using System;
using Melmeto.PolicyProcessingEngine.Resources;

namespace Melmeto.PolicyProcessingEngine.Feature
{
    [Serializable]
    public class FeatureImplementationException : Exception
    {
        public FeatureImplementationException()
            : base(Strings.errorFeatureImplementation)
        {}

        public FeatureImplementationException(string message)
            : base(message)
        {}

        public FeatureImplementationException(Exception innerException)
            : base(Strings.errorFeatureImplementation, innerException)
        { }

        public FeatureImplementationException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
