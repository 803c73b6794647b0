using System;
using System.IO;
using Melmeto.Compression.Utils.Exceptions;

namespace Melmeto.Compression.Zip
{
	/// <summary>
	/// An extra header that ignores all file entry timestamp information except
	/// for central headers containing file entry timestamps.
	/// </summary>
	internal class FileTimesExtraHeader : ExtraHeader
	{
		/// <summary>
		/// The extra data signature for the file times extra header block data.
		/// </summary>
		public const short FileTimesSignature = 10;

		/// <summary>
		/// The extra data tag associated with the file times in the file times extra header block data.
		/// </summary>
		private const short FileTimesTag = 1;

		/// <summary>
		/// Constructs a new FileTimesExtraHeader object.
		/// </summary>
		public FileTimesExtraHeader()
			: base(FileTimesSignature)
		{
		}

		/// <inheritdoc/>
		public override ExtraHeader CreateInstance(ItemHeader header)
		{
			// The same instance serves every entry, since it keeps no per-entry state.
			return this;
		}

		/// <inheritdoc/>
		public override bool Read(ItemHeader header, ItemHeader.TransientData transientData, byte[] data, int offset, int size, bool fromCentralHeader)
		{
			// This library just ignores the modification, access and creation time extra header except
			// for central headers containing file entry timestamps, because its timestamps for the
			// local headers are redundant to the central header timestamps.
			if (header == null)
			{
				throw new ArgumentNullException("header");
			}
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			if (offset < 0 || offset > data.Length)
			{
				ThrowException.ThrowArgumentOutOfRangeException("offset", offset, "The offset is out of range.");
			}
			if (size < 0 || offset + size > data.Length)
			{
				ThrowException.ThrowArgumentOutOfRangeException("size", size, "The size is out of range.");
			}

			// A block of exactly four bytes holds only the reserved field. The loop then reads no
			// tags and the method returns true.
			if (size < sizeof(int))
			{
				throw new InvalidZipStructureException("The FileTimes extra header's reported size is too small.");
			}
			// The first four bytes of the block are a reserved field, so tag/size pairs start
			// after it. A central block written by Write is 32 bytes: 4 reserved, 4 for the tag
			// and size, and 24 for the times.
			int totalBytesRead = sizeof(int);
			while (totalBytesRead < size)
			{
				// Check if we can read a datum.
				if (totalBytesRead + sizeof(short) + sizeof(short) > size)
				{
					throw new InvalidZipStructureException("The FileTimes extra header's reported size is too small.");
				}

				short tag = BitConverter.ToInt16(data, offset + totalBytesRead);
				short mapSize = BitConverter.ToInt16(data, offset + totalBytesRead + 2);
				totalBytesRead += sizeof(short) + sizeof(short);

				// Some zip implementations write '0,0' as the tag and map size. We determine its validity
				// by the remaining bytes in the block; if exactly the file times remain, treat it as the
				// file times tag and carry on.
				if (tag == 0 && mapSize == 0 && size - totalBytesRead == 24)
				{
					tag = FileTimesTag;
					// The condition above fixed the remaining bytes at 24, so the map size becomes
					// 24.
					mapSize = (short) (size - totalBytesRead);
				}

				// The map size is read as a signed short, so any stored value above 0x7FFF arrives
				// negative. Without this check the cursor would move backwards.
				if (mapSize < 0)
				{
					throw new InvalidZipStructureException("The FileTimes extra header contains an invalid map size.");
				}

				// Check if we can read the datum value.
				if (totalBytesRead + mapSize > size)
				{
					throw new InvalidZipStructureException("The FileTimes extra header's reported size is too small.");
				}

				switch (tag)
				{
					case FileTimesTag:
						// The three times are eight bytes each, so a map needs at least 24 bytes.
						// Any bytes past them are skipped along with the rest of the map size.
						if (mapSize < 3 * sizeof(long))
						{
							throw new InvalidZipStructureException("The FileTimes extra header contains an invalid map size.");
						}
						if (fromCentralHeader)
						{
							// The values are Windows file-time ticks, which FromFileTime converts
							// to local time. Values it cannot represent make it throw.
							header.LastModifiedDateTime = DateTime.FromFileTime(BitConverter.ToInt64(data, offset + totalBytesRead));
							header.LastAccessedDateTime = DateTime.FromFileTime(BitConverter.ToInt64(data, offset + totalBytesRead + sizeof(long)));
							header.CreationDateTime = DateTime.FromFileTime(BitConverter.ToInt64(data, offset + totalBytesRead + 2 * sizeof(long)));

							header.CanChangeDates = false;
						}
						totalBytesRead += mapSize;
						break;

					default:
						// Ignore unknown tags.
						totalBytesRead += mapSize;
						break;
				}
			}

			// Every advance is bounds-checked against size, so the loop only ends with
			// totalBytesRead equal to size.
			return true;
		}

		/// <inheritdoc/>
		public override short Write(ItemHeader header, ItemHeader.TransientData transientData, BinaryWriter writer, bool forCentralHeader)
		{
			// This library just ignores the modification, access and creation time extra header except for
			// central headers containing file entry timestamps, because its timestamps for the local headers
			// are redundant to the central header timestamps.
			if (header == null)
			{
				throw new ArgumentNullException("header");
			}
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			if (forCentralHeader)
			{
				writer.Write(Signature);
				// The data size is 4 + 2 + 2 + 24 = 32 bytes. This count excludes the signature
				// and this size field.
				writer.Write((short)(sizeof(int) + sizeof(short) + sizeof(short) + 3 * sizeof(long))); // Data size.
				writer.Write(0); // Reserved.

				// NTFS Tag.
				writer.Write(FileTimesTag);
				writer.Write((short) (3 * sizeof(long)));

				unchecked
				{
					long dateFileTime = header.LastModifiedDateTime.ToFileTime();
					writer.Write(dateFileTime);
					// Missing access and creation times fall back to the modification time.
					writer.Write(header.LastAccessedDateTime == DateTime.MinValue 
						? dateFileTime : header.LastAccessedDateTime.ToFileTime());
					writer.Write(header.CreationDateTime == DateTime.MinValue
						? dateFileTime : header.CreationDateTime.ToFileTime());
				}
				// The return value includes the signature and size field: 2 + 2 + 32 = 36 bytes.
				return sizeof(short) + sizeof(short) + sizeof(int) + sizeof(short) + sizeof(short) + 3 * sizeof(long);
			}

			// Local headers get no block, so nothing is written and zero bytes are reported.
			return 0;
		}
	}
}
