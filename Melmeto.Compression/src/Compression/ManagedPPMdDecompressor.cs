/*
 * Drives a PPMd decoder loaded by reflection from a supplied assembly, with the type cached in a
 * static field. A call with no input ends the stream by calling UnInitializeDecoder. Otherwise
 * DecodeStream runs in a loop over a reusable output buffer that doubles whenever it fills, until
 * the input is used up or the decoder reports the end.
 */
using System;
using System.Reflection;
using Melmeto.Compression.Utils.Exceptions;

namespace Melmeto.Compression.Compression
{
	internal class ManagedPPMdDecompressor : Decompressor
	{
		byte[] m_decompressionBuffer;
		object m_ppmdDecoder;
		static Type m_ppmdDecoderType;

		public ManagedPPMdDecompressor(Assembly ppmdAssembly)
		{
			try
			{
				if (m_ppmdDecoderType == null)
					m_ppmdDecoderType = ppmdAssembly.GetType("Melmeto.Compression.Compression.PPMd.PPMdDecoder");

				m_ppmdDecoder = Activator.CreateInstance(m_ppmdDecoderType);
			}
			catch (Exception ex)
			{
				throw new TargetInvocationException("Melmeto.Compression.Compression.PPMd.dll must be referenced as Copy Local in order to use PPMd CompressionMethod", ex);
			}
		}

		public override Int32 Decompress(byte[] buffer, Int32 offset, Int32 count, ref bool endOfData, out byte[] decompressed, out Int32 remaining)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer", "The buffer parameter cannot be null.");

			if (offset < 0)
				ThrowException.ThrowArgumentOutOfRangeException("offset", offset, "The offset parameter must be zero.");

			if (count < 0)
				ThrowException.ThrowArgumentOutOfRangeException("count", count, "The count parameter cannot be less than zero.");

			if (count > buffer.Length - offset)
				ThrowException.ThrowArgumentOutOfRangeException("count", count, "The count parameter exceeds the buffer's remaining length after offset.");

			Int32 size;

			// An empty call is the end signal: endOfData is forced true and nothing is decoded.
			if(count == 0)
			{
				endOfData = true;
				decompressed = new byte[0];
				remaining = 0;

				try
				{
					m_ppmdDecoderType.InvokeMember("UnInitializeDecoder", BindingFlags.InvokeMethod, null, m_ppmdDecoder, new object[]{});
				}
				catch(Exception ex)
				{
					throw new TargetInvocationException("Error while calling UnInitializeDecoder method", ex);
				}
				return 0;
			}

			try
			{
				// Output starts at twice the input size; an existing larger buffer is reused and
				// keeps its full length.
				if (count == 0)
					size = 65536;
				else
					size = count * 2;

				if (m_decompressionBuffer == null || m_decompressionBuffer.Length < size)
					m_decompressionBuffer = new byte[size];
				else
					size = m_decompressionBuffer.Length;

				UInt32 encodedCount = (UInt32)count;
				UInt32 encodedLength = (UInt32)m_decompressionBuffer.Length;
				UInt32 encodedOffset = (UInt32)offset;

				UInt32 position = 0;

				do
				{
					// When the buffer is full, double it, keep the decoded prefix and offer the
					// new half as free space; e.g. a full 200-byte buffer becomes 400 with 200
					// free.
					if (encodedLength == 0)
					{
						byte[] end;
						end = new byte[m_decompressionBuffer.Length * 2];
						m_decompressionBuffer.CopyTo(end, 0);
						encodedLength = (UInt32)(end.Length - m_decompressionBuffer.Length);
						m_decompressionBuffer = end;
					}

					UInt32 blockLength = 0;

					try
					{
						Object[] args = new Object[]
						{
							buffer,
							 encodedCount,
							 encodedOffset,
							 m_decompressionBuffer,
							 encodedLength,
							 position,
							 endOfData
						};

						ParameterModifier[] modifiers = new ParameterModifier[args.Length];
						ParameterModifier modifier = new ParameterModifier(1);
						modifier[0] = true;
						modifiers[1] = modifier;
						modifiers[4] = modifier;
						modifiers[6] = modifier;

						// DecodeStream updates args[1] (input left), args[4] (output space left)
						// and args[6] (end reached) by reference, and returns the offset where the
						// next block goes.
						Object retObject = m_ppmdDecoderType.InvokeMember("DecodeStream", BindingFlags.InvokeMethod, null, m_ppmdDecoder, args, modifiers, null, null);

						encodedCount = (UInt32)args[1];
						encodedLength = (UInt32)args[4];
						endOfData = (bool)args[6];
						blockLength = (UInt32)retObject;
					}
					catch (Exception ex)
					{
						throw new TargetInvocationException("Error while calling DecodeStream method", ex);
					}

					// Resume the input after the bytes consumed so far.
					encodedOffset = (UInt32)(offset + (count - encodedCount));
					position = blockLength;
				} while (encodedCount > 0 && !endOfData);

				// Returns the internal buffer itself; only the first size bytes are decoded data,
				// and remaining is always zero.
				decompressed = m_decompressionBuffer;
				remaining = 0;
				// Decoded length is the buffer length minus the unused space, e.g. 400 - 150 =
				// 250.
				size = (Int32)(m_decompressionBuffer.Length - encodedLength);
			}
			catch (System.Exception ex)
			{
				if (ex is CompressionException)
					throw;

				if (Utils.Exceptions.ExceptionFilter.IsPublicException(ex))
					throw;

				throw new CompressionInternalException(ex);
			}
			return size;
		}
	}
}
