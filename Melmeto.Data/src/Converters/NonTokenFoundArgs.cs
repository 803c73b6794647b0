/*
 * Carries event data for input that is not a token: its text and a callback object, both fixed at
 * construction.
 */
using System;

using Melmeto.Common;

namespace Melmeto.Data.Converters
{
    public class NonTokenFoundArgs : MelmetoEventArgs
    {
        private Object m_callbackObject;
        /// <summary>
        /// The constructor always overwrites this, even with null.
        /// </summary>
        private string m_nonToken = string.Empty;

        public NonTokenFoundArgs(string nonToken, Object callbackObject)
        {
            this.m_nonToken = nonToken;
            this.m_callbackObject = callbackObject;
        }

        public String NonToken
        {
            get { return m_nonToken; }
        }

        public Object CallbackObject
        {
            get { return m_callbackObject; }
        }
    }
}
