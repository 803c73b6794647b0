using System;
using System.IO;

namespace Melmeto.Compression.Utils.Streams
{
	/// <summary>
	/// Gives read-only or write-only access to a stream kept by its owner (a memory file or a
	/// stream file): closing it leaves the inner stream open and raises ClosingStream.
	/// </summary>
	internal class MemoryHandlerStream : NotifyStream
	{
		private bool m_canRead;
		private bool m_canWrite;

		public MemoryHandlerStream( Stream inner, bool canRead, bool canWrite )
			: base( inner, null )
		{
			m_canRead = canRead;
			m_canWrite = canWrite;
			this.Transient = true;
		}

		public override bool CanRead
		{
			get { return m_canRead && base.CanRead; }
		}

		public override bool CanWrite
		{
			get { return m_canWrite && base.CanWrite; }
		}

		public override int Read( byte[] buffer, int offset, int count )
		{
			if( !m_canRead )
				throw new NotSupportedException( "The stream does not support reading." );
			return base.Read( buffer, offset, count );
		}

		public override void Write( byte[] buffer, int offset, int count )
		{
			if( !m_canWrite )
				throw new NotSupportedException( "The stream does not support writing." );
			base.Write( buffer, offset, count );
		}
	}

	internal delegate void ReadingFromStreamEventHandler( object sender, DataNotifyStreamArgs args );
	internal delegate void WritingToStreamEventHandler( object sender, DataNotifyStreamArgs args );
	internal delegate void ClosingStreamEventHandler( object sender, NotifyStreamArgs args );
}
