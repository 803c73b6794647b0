/*
 * Event arguments that carry one caller-supplied object, set at construction and never replaced.
 */
using Melmeto.Common;

namespace Melmeto.Data.Converters
{
	public class ProcessCompleteArgs : MelmetoEventArgs
	{
		private readonly object m_callbackObject;

		public ProcessCompleteArgs(object callbackObject)
		{
			m_callbackObject = callbackObject;
		}

		public object CallbackObject { get { return m_callbackObject; } }
	}
}
