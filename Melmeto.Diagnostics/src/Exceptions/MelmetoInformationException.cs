using Melmeto.Common;

namespace Melmeto.Diagnostics.Exceptions
{
    /// <summary>
    /// this class provided more information
    /// </summary>
	public class MelmetoInformationException : MelmetoException
	{
        private readonly string m_Information;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="information">additional information</param>
        public MelmetoInformationException(string message, string information)
            : base(message)
        {
            // Stored as given, null included, and never changed afterwards. It is kept apart from
            // the message, which goes to the base exception.
            m_Information = information;
        }

        /// <summary>
        /// additional information
        /// </summary>
        public string Information
        {
            get { return m_Information; }
        }
	}
}
