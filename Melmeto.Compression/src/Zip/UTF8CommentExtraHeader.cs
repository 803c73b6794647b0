using System;
using System.IO;
using System.Text;
using Melmeto.Compression.Utils.Exceptions;
using Melmeto.Compression.Utils.Streams;
namespace Melmeto.Compression.Zip
{
	/// <summary>
	/// An extra header for Info-Zip Unicode file comment information, which is only
	/// read from and written to central headers.
	/// </summary>
	/// <remarks>
	/// <para>Local headers may contain the bulk of the zip file's data. Because of this, reading any
	/// part of this extra header from a local header could be a slow, performance-killing operation.
	/// Therefore reading this extra header is only supported with central headers.</para>
	/// </remarks>
	internal class UTF8CommentExtraHeader : ExtraHeader
	{
		/// <summary>
		/// The UTF-8 FileComment extra header block data ID.
		/// </summary>
		public const short UTF8CommentSignature = 0x6375;

		/// <summary>
		/// Constructs a new UTF8CommentExtraHeader object.
		/// </summary>
		public UTF8CommentExtraHeader()
			: base(UTF8CommentSignature)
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
			// This check runs before argument validation, so a local-header call returns false
			// even with null arguments.
			if (!fromCentralHeader)
			{
				// We don't support reading from local headers because this is objectively a copied comment
				// (i.e. it will always match in general). The cost of reading the comment from an
				// unexpectedly large local extra header seems even more of a waste.
				return false;
			}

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

			// The block starts with one version byte and a four-byte CRC, and the UTF-8 text fills
			// the rest. For example, a size of 15 leaves 10 comment bytes.
			int minSize = sizeof(byte) + sizeof(int);
			if (size < minSize)
			{
				throw new InvalidZipStructureException("The Info-Zip Unicode comment extra header's reported size is too small.");
			}

			byte Version = data[offset];
			offset++;
			// Any other version returns false and leaves the header and transient data untouched.
			if (Version != 1)
			{
				// Unsupported.
				return false;
			}

			// The CRC is only stored in transient data. This method does not compare it with the
			// comment.
			transientData.FileCommentCrc32 = BitConverter.ToUInt32(data, offset);
			offset += sizeof(int);
			int messageSize = size - minSize;
			if (messageSize > 0)
			{
				// Store the Unicode file comment in the item header.
				header.FileComment = Encoding.UTF8.GetString(data, offset, messageSize);
				offset += messageSize;
			}

			return true;
		}

		/// <inheritdoc/>
		public override short Write(ItemHeader header, ItemHeader.TransientData transientData, BinaryWriter writer, bool forCentralHeader)
		{
			if (!forCentralHeader)
			{
				// We don't support writing local headers because this is objectively a copied comment
				// (i.e. it will always match in general).
				return 0;
			}
			if (header == null)
			{
				throw new ArgumentNullException("header");
			}
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			// When Unicode is wanted only for non-ASCII text, a pure-ASCII comment gets no block.
			if (header.UnicodeOnNonASCIIOnly && !transientData.FileCommentContainsNonASCII)
			{
				return 0;
			}

			if (string.IsNullOrEmpty(header.FileComment))
			{
				// No comment: OK.
				return 0;
			}

			if (transientData.FileCommentArray == null)
			{
				throw new InvalidOperationException("ItemHeader for \"" + header.FileName + "\" didn't provide a file comment char array to UTF8CommentExtraHeader.Write().");
			}
			if (transientData.RawFileComment == null)
			{
				throw new InvalidOperationException("ItemHeader for \"" + header.FileName + "\" didn't provide a raw file comment to UTF8CommentExtraHeader.Write().");
			}

			// Write Info-Zip Unicode file comment extra header block, UTF-8 version.
			writer.Write(UTF8CommentSignature);
			// Extra header block size.
			short blockDataSize = sizeof(byte) + sizeof(int);
			byte[] utf8Bytes = Encoding.UTF8.GetBytes(transientData.FileCommentArray);
			// The block size field is a signed 16-bit value, so the comment length is capped so that
			// the block size and the returned total both stay within 0x7FFF.
			short messageSize = (short)Math.Min(utf8Bytes.Length, 0x7FFF - blockDataSize - sizeof(int));
			blockDataSize += messageSize;
			writer.Write(blockDataSize);

			writer.Write((byte)1);
			// The CRC is computed with seed 0 over the raw comment bytes, not over the UTF-8 text
			// written after it.
			uint fileCommentCrc = ChecksumStream.CalculateCrc32(transientData.RawFileComment, 0, transientData.RawFileComment.Length, 0);
			writer.Write(fileCommentCrc);
			if (messageSize > 0)
			{
				writer.Write(utf8Bytes, 0, messageSize);
			}

			// The return value adds the four-byte signature and size prefix. For example, a
			// 10-byte comment gives a block size of 15 and a return of 19.
			return (short)(blockDataSize + sizeof(int));
		}
	}
}
