/*
 * Holds a processed count and a total and derives a whole-number percentage from them.
 */
namespace Melmeto.Compression.FileSystem
{
	public class ProgressionInfo
	{
		
		protected long	m_processed;
		protected long	m_total;

		public long Processed
		{
			get 
			{
				return this.m_processed;
			}
			set 
			{
				this.m_processed = value;
			}
		}

		public long Total
		{
			get 
			{
				return this.m_total;
			}
			set 
			{
				this.m_total = value;
			}
		}

		public byte Percent
		{
			get 
			{
				// A zero total or a finished count reports 100; otherwise integer division
				// applies, so 30 of 120 gives 25.
				if (m_total == 0 || m_processed >= m_total)
				{
					return 100;
				}
				return checked((byte)(m_processed * 100 / m_total));
			}
		}

	}
}
