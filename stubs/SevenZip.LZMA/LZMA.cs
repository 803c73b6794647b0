// Stand-in for the 7-Zip LZMA SDK coders used by the managed LZMA compressor of the zip library (030).
// The LZMA engine can not be had here (no served package); the coders take their settings and refuse to code.
using System;
using System.IO;

namespace SevenZip
{
	public enum CoderPropID
	{
		DefaultProp = 0,
		DictionarySize,
		UsedMemorySize,
		Order,
		BlockSize,
		PosStateBits,
		LitContextBits,
		LitPosBits,
		NumFastBytes,
		MatchFinder,
		MatchFinderCycles,
		NumPasses,
		Algorithm,
		NumThreads,
		EndMarker
	}

	public interface ICodeProgress
	{
		void SetProgress( long inSize, long outSize );
	}
}

namespace SevenZip.Compression.LZMA
{
	public class Encoder
	{
		private byte[] m_properties = new byte[ 5 ];

		public void SetCoderProperties( CoderPropID[] propIDs, object[] properties )
		{
			if( propIDs == null || properties == null || propIDs.Length != properties.Length )
				throw new ArgumentException( "The property identifiers and values do not match." );

			int dictionarySize = 1 << 22, posStateBits = 2, litContextBits = 3, litPosBits = 0;
			for( int i = 0; i < propIDs.Length; i++ )
			{
				switch( propIDs[ i ] )
				{
					case CoderPropID.DictionarySize: dictionarySize = (int)properties[ i ]; break;
					case CoderPropID.PosStateBits: posStateBits = (int)properties[ i ]; break;
					case CoderPropID.LitContextBits: litContextBits = (int)properties[ i ]; break;
					case CoderPropID.LitPosBits: litPosBits = (int)properties[ i ]; break;
				}
			}

			// The 5 property bytes of the LZMA format: lc/lp/pb, then the dictionary size.
			m_properties[ 0 ] = (byte)( ( posStateBits * 5 + litPosBits ) * 9 + litContextBits );
			BitConverter.GetBytes( dictionarySize ).CopyTo( m_properties, 1 );
		}

		public void WriteCoderProperties( Stream outStream )
		{
			outStream.Write( m_properties, 0, m_properties.Length );
		}

		public void Code( Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress )
		{
			throw new NotSupportedException( "The LZMA encoder is not available." );
		}
	}

	public class Decoder
	{
		public void SetDecoderProperties( byte[] properties )
		{
			if( properties == null || properties.Length < 5 )
				throw new ArgumentException( "The LZMA properties are invalid." );
		}

		public void Code( Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress )
		{
			throw new NotSupportedException( "The LZMA decoder is not available." );
		}
	}
}
