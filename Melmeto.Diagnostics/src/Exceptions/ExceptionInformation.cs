/*
 * Keeps an exception's ToString() text as a plain settable string, so the public parameterless
 * constructor and Info property let serializers rebuild it.
 */
namespace Melmeto.Diagnostics.Exceptions
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class ExceptionInformation
    {
        private string m_s = string.Empty;

        public ExceptionInformation()
        {
        }

        public ExceptionInformation(Exception ex)
        {
            // A null ex throws NullReferenceException here.
            m_s = ex.ToString();
        }
        public string Info
        {
            get
            {
                return m_s;
            }
            set
            {
                m_s = value;
            }
        }
        public override string ToString()
        {
            return m_s;
        }
    }
}
