namespace Melmeto.Compression.Utils.Crc32
{
	/// <summary>The CRC-32 (polynomial 0xEDB88320) of the zip format.</summary>
	internal static class Crc32Table
	{
		private static readonly uint[] mg_table = CreateTable();

		private static uint[] CreateTable()
		{
			uint[] table = new uint[ 256 ];
			for( uint n = 0; n < 256; n++ )
			{
				uint c = n;
				for( int k = 0; k < 8; k++ )
					c = ( ( c & 1 ) != 0 ) ? ( 0xEDB88320 ^ ( c >> 1 ) ) : ( c >> 1 );
				table[ n ] = c;
			}
			return table;
		}

		/// <summary>One step of the CRC register, without the pre and post inversion.</summary>
		public static uint Update( uint crc, uint value )
		{
			return mg_table[ ( crc ^ value ) & 0xFF ] ^ ( crc >> 8 );
		}

		/// <summary>Continues the CRC-32 of the data before <paramref name="buffer"/> (0 for none).</summary>
		public static uint Calculate( byte[] buffer, int offset, int count, uint previous )
		{
			uint crc = ~previous;
			for( int i = offset; i < offset + count; i++ )
				crc = mg_table[ ( crc ^ buffer[ i ] ) & 0xFF ] ^ ( crc >> 8 );
			return ~crc;
		}
	}
}
