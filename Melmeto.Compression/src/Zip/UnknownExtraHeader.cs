using System;
using System.IO;
using Melmeto.Compression.Utils.Exceptions;

namespace Melmeto.Compression.Zip
{
	/// <summary>
	/// A read-only extra header that preserves a copy of its original extra data sections (local
	/// and central, if different).
	/// </summary>
	/// <remarks>
	/// <para>The UnknownExtraHeader class does not support using the <see cref="TransientStore">
	/// transient store</see> and also does not allow being used as a template.</para>
	/// </remarks>
	internal class UnknownExtraHeader : ExtraHeader
	{
		/// <summary>
		/// Storage for the local form of this header's extra data.
		/// </summary>
		private byte[] m_localData;

		/// <summary>
		/// Storage for the central form of this header's extra data.
		/// </summary>
		private byte[] m_centralData;

		/// <summary>
		/// Constructs a new UnknownExtraHeader object with the specified signature.
		/// </summary>
		/// <param name="signature">The unknown header signature this object represents.</param>
		public UnknownExtraHeader(short signature)
			: base(signature)
		{
		}

		/// <inheritdoc/>
		public override ExtraHeader CreateInstance(ItemHeader header)
		{
			// This header holds per-entry bytes, so one instance cannot be shared between entries.
			throw new NotSupportedException("An UnknownExtraHeader cannot be used as a template.");
		}

		/// <inheritdoc/>
		public override bool Read(ItemHeader header, ItemHeader.TransientData transientData, byte[] data, int offset, int size, bool fromCentralHeader)
		{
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

			if (fromCentralHeader)
			{
				// The central and local sides each keep their own copy. A rewrite therefore
				// reproduces both blocks even when they differ.
				m_centralData = new byte[size];
				// A zero-length block still gets a non-null empty array. Write then emits it as a
				// four-byte header with no data.
				if (size > 0)
				{
					Array.Copy(data, offset, m_centralData, 0, size);
				}
			}
			else
			{
				m_localData = new byte[size];
				if (size > 0)
				{
					Array.Copy(data, offset, m_localData, 0, size);
				}
			}

			return true;
		}

		/// <inheritdoc/>
		public override short Write(ItemHeader header, ItemHeader.TransientData transientData, BinaryWriter writer, bool forCentralHeader)
		{
			if (header == null)
			{
				throw new ArgumentNullException("header");
			}
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			// A null array means this side was never read, so no block is written for it.
			byte[] data = forCentralHeader ? m_centralData : m_localData;
			if (data == null)
			{
				return 0;
			}

			writer.Write(Signature);
			writer.Write((short) data.Length);
			if (data.Length > 0)
			{
				writer.Write(data);
			}
			// The count adds the two-byte signature and two-byte size field to the data. For
			// example, 10 data bytes give 14.
			return (short)(data.Length + sizeof(int));
		}
	}
}
