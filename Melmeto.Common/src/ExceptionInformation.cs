/*
 * Keeps an exception's ToString text as an editable string, which ToString also returns; it is
 * empty until set.
 */
using System;

namespace Melmeto.Common
{
	[Serializable]
	[Obsolete]
	public class ExceptionInformation
	{
		private string m_s = string.Empty;
		public ExceptionInformation() { }
		public ExceptionInformation(Exception ex)
		{
			m_s = ex.ToString();
		}

		public string Info
		{
			get { return m_s; }
			set { m_s = value; }
		}

		public override string ToString()
		{
			return m_s;
		}
	}
}
