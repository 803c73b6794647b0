/*
 * Exception carrying a message; only this assembly can construct it.
 */
namespace Melmeto.PolicyProcessingEngine
{
    using System;

    public class InternalCheckException : Exception
    {
        internal InternalCheckException(string s)
            : base(s)
        {
        }
    }
}
