using System;

namespace Melmeto.Common
{
	/// <summary>
	/// Represents the Event Arguments for the <see cref="ExceptionWrapper.Exception"/> event
	/// </summary>
	[Serializable]
	public class ExceptionEventArgs : MelmetoEventArgs
	{
		/// <summary>
		/// May be null when the parameterless constructor was used.
		/// </summary>
		private Exception m_ex;

		public ExceptionEventArgs()
		{
		}
		public ExceptionEventArgs(Exception ex)
		{
			m_ex = ex;
		}
		public Exception Exception
		{
			set { m_ex = value; }
			get { return m_ex; }
		}
	}
}
