/*
 * Adds two whitespace flags to the counting writer; the constructor's Reset leaves NeedsSpace
 * false even though its field starts true.
 */
using System.IO;
using Melmeto.Data.Converters;

namespace Melmeto.Data.DOM.Rtf
{
	internal class WhitespaceSkipWriter<TWriter> : CountingWriter<TWriter> where TWriter : BaseTextWriter, new()
	{
		private bool m_fNeedSpace = true;
		private bool m_fStandalone = true;

		public WhitespaceSkipWriter(TextWriter writer) : base(writer)
		{
			this.Reset();
		}

		public bool NeedsSpace
		{
			get
			{
				return this.m_fNeedSpace;
			}
			set
			{
				this.m_fNeedSpace = value;
			}
		}

		public bool Standalone
		{
			get
			{
				return this.m_fStandalone;
			}
			set
			{
				this.m_fStandalone = value;
			}
		}

		/// <summary>
		/// Only NeedsSpace is cleared; Standalone keeps its value, true until set.
		/// </summary>
		public void Reset()
		{
			this.NeedsSpace = false;
		}
	}
}
