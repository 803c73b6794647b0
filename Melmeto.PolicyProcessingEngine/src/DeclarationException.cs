/*
 * An exception type whose parameterless and inner-exception-only constructors use the resource
 * text Strings.errorDeclaration as the message, while the other two constructors pass the given
 * message and inner exception unchanged to Exception.
 */
using System;
using Melmeto.PolicyProcessingEngine.Resources;

namespace Melmeto.PolicyProcessingEngine
{
    [Serializable]
    public class DeclarationException : Exception
    {
        public DeclarationException()
            : base(Strings.errorDeclaration)
        {
        }

        public DeclarationException(string message)
            : base(message)
        { 
        }

        public DeclarationException(Exception innerException)
            : base(Strings.errorDeclaration, innerException)
        {
        }

        public DeclarationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
