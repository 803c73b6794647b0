/*
 * Carries event data for a found token: its text and a callback object, both set once in the
 * constructor and read-only afterwards.
 */
using System;

using Melmeto.Common;

namespace Melmeto.Data.Converters
{
  public class TokenFoundArgs : MelmetoEventArgs
  {
    private Object m_callbackObject;
    private string m_token = string.Empty;

    public TokenFoundArgs(string token, Object callbackObject)
    {
      this.m_token = token;
      this.m_callbackObject = callbackObject;
    }

    public String Token
    {
      get { return m_token; }
    }

    public Object CallbackObject
    {
      get { return m_callbackObject; }
    }
  }
}
