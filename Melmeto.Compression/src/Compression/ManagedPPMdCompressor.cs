/*
 * Drives a PPMd encoder loaded by reflection from a separately supplied assembly. The encoder type
 * is resolved once into a static field and an instance is made per compressor; the constructor
 * validates the model parameters and calls InitializeEncoder. Compress passes the input and a
 * reusable output buffer to EncodeStream in a loop, growing the buffer in 64 KB steps until all
 * input is consumed, and calls UnInitializeEncoder when endOfData is set.
 */
using System;
using System.Reflection;
using Melmeto.Compression.Utils.Exceptions;

namespace Melmeto.Compression.Compression
{
	internal class ManagedPPMdCompressor : Compressor
	{
		public const byte DEFAULT_MAX_ORDER = 16;
		public const byte DEFAULT_SUB_ALLOCATOR_SIZE = 64;
		public const Int32 DEFAULT_MR_METHOD = 0;

		byte[] m_compressionBuffer;
		/// <summary>
		/// True after a call with no input; a further empty call that is not the end then returns
		/// nothing.
		/// </summary>
		bool m_flushCalled;

		object m_ppmdEncoder;
		/// <summary>
		/// Static, so the type is resolved from the first assembly given and reused by every later
		/// instance.
		/// </summary>
		static Type m_ppmdEncoderType;

		public ManagedPPMdCompressor(Assembly ppmdAssembly)
			: this(DEFAULT_MAX_ORDER, DEFAULT_SUB_ALLOCATOR_SIZE, DEFAULT_MR_METHOD, ppmdAssembly)
		{
		}

		public ManagedPPMdCompressor(Int32 maxOrder, Int32 subAllocatorSize, Int32 method, Assembly ppmdAssembly)
		{
			try
			{
				if (m_ppmdEncoderType == null)
					m_ppmdEncoderType = ppmdAssembly.GetType("Melmeto.Compression.Compression.PPMd.PPMdEncoder");

				m_ppmdEncoder = Activator.CreateInstance(m_ppmdEncoderType);
			}
			catch (Exception ex)
			{
				throw new TargetInvocationException("Melmeto.Compression.Compression.PPMd.dll must be referenced as Copy Local in order to use PPMd CompressionMethod", ex);
			}

			if (method < 0 || method > 2)
				throw new ArgumentOutOfRangeException("method", "Method of model restoration must be between 0 and 2 inclusively");

			if (maxOrder < 2 || maxOrder > 16)
				throw new ArgumentException("Maximum model order must be between 2 and 16 inclusively", "maxOrder");

			if (subAllocatorSize < 2 || subAllocatorSize > 256)
				throw new ArgumentException("SubAllocator size must be between 2 and 256 inclusively", "subAllocatorSize");

			Initialize(maxOrder, subAllocatorSize, method);
		}

		public void Initialize(Int32 maxOrder, Int32 subAllocatorSize, Int32 method)
		{
			try
			{
				// Arguments go as UInt32 in the order maxOrder, method, subAllocatorSize, which
				// differs from this method's parameter order.
				Object[] args = new Object[] 
			{
				(UInt32)maxOrder,
				(UInt32)method,
				(UInt32)subAllocatorSize,
			};
				m_ppmdEncoderType.InvokeMember("InitializeEncoder", BindingFlags.InvokeMethod, null, m_ppmdEncoder, args);
			}
			catch (Exception ex)
			{
				throw new TargetInvocationException("Error while calling InitializeEncoder method", ex);
			}
		}

		public override Int32 Compress(byte[] buffer, int offset, int count, bool endOfData, out byte[] compressed)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer", "The buffer parameter cannot be null.");

			if (offset < 0)
				ThrowException.ThrowArgumentOutOfRangeException("offset", offset, "The offset parameter must be zero.");

			if (count < 0)
				ThrowException.ThrowArgumentOutOfRangeException("count", count, "The count parameter cannot be less than zero.");

			if (count > buffer.Length - offset)
				ThrowException.ThrowArgumentOutOfRangeException("count", count, "The count parameter exceeds the buffer's remaining length after offset.");

			try
			{
				Int32 size = 0;
				if (count == 0 && m_flushCalled && !endOfData)
				{
					compressed = new byte[0];
					return 0;
				}

				UInt32 ulCount;
				UInt32 ulOffset;

				if (count > 0)
				{
					// Initial output estimate is the input plus a ninth plus 12 bytes; e.g. count
					// 900 gives 900 + 100 + 12 = 1012. An empty flush call gets 64 KB.
					size = count + count / 9 + 12;
					ulCount = (UInt32)count;
				}
				else
				{
					size = 65536;
					ulCount = 0;
				}
				UInt32 position = 0;
				ulOffset = (UInt32)offset;
				// An existing larger buffer is reused whole, and size takes its length so the
				// first pass offers all its space.
				if (m_compressionBuffer == null || m_compressionBuffer.Length < size)
					m_compressionBuffer = new byte[size];
				else
					size = m_compressionBuffer.Length;

				m_flushCalled = false;

				if (count == 0)
					m_flushCalled = true;

				ulOffset = (UInt32)offset;

				byte[] encoded;
				UInt32 encodedCount;

				do
				{
					// encoded is re-read from m_compressionBuffer on each pass so it picks up a
					// buffer grown in the previous pass; writing resumes at position.
					encoded = m_compressionBuffer;
					UInt32 encodedOffset = position;
					encodedCount = (UInt32)size - position;

					try
					{
						Object[] args = new Object[] 
					{
						buffer,
						ulCount,
						ulOffset,
						encoded,
						encodedCount,
						encodedOffset,
						endOfData ? true : false
					};

						ParameterModifier[] modifiers = new ParameterModifier[args.Length];
						ParameterModifier modifier = new ParameterModifier(1);
						modifier[0] = true;
						modifiers[1] = modifier;
						modifiers[4] = modifier;

						m_ppmdEncoderType.InvokeMember("EncodeStream", BindingFlags.InvokeMethod, null, m_ppmdEncoder, args, modifiers, null, null);

						// EncodeStream updates these by reference: args[1] becomes the input still
						// unconsumed and args[4] the output space left.
						ulCount = (UInt32)args[1];
						encodedCount = (UInt32)args[4];
					}
					catch (Exception ex)
					{
						throw new TargetInvocationException("Error while calling EncodeStream method", ex);
					}

					// On the final call the encoder is torn down through UnInitializeEncoder once
					// EncodeStream returns.
					if (endOfData)
					{
						try
						{
							m_ppmdEncoderType.InvokeMember("UnInitializeEncoder", BindingFlags.InvokeMethod, null, m_ppmdEncoder, new object[] { });
						}
						catch (Exception ex)
						{
							throw new TargetInvocationException("Error while calling UnInitializeEncoder method", ex);
						}
					}

					position = (UInt32)(encoded.Length - encodedCount);

					// if the frame isn't filled, resize to accomodate a larger message
					if (encodedCount == 0 && ulCount != 0)
					{
						// allocate additional 64KB
						size += 65536;

						// Growing keeps the written prefix: with a full 1012-byte buffer, position
						// is 1012 and the next pass writes there into 65536 fresh bytes.
						if (m_compressionBuffer.Length < size)
						{
							byte[] end = new byte[size];
							m_compressionBuffer.CopyTo(end, 0);
							m_compressionBuffer = end;
						}
					}

					// The next input offset skips what was consumed: offset plus count minus the
					// input still left.
					ulOffset = (UInt32)offset + (UInt32)(count - ulCount);
				} while (ulCount > 0);

				// The whole working buffer is returned, not a copy; only the first returned-count
				// bytes are valid, and the next call may overwrite them.
				compressed = encoded;

				return (Int32)(encoded.Length - encodedCount);
			}
			catch (System.Exception ex)
			{
				if (ex is CompressionException)
					throw;

				if (Utils.Exceptions.ExceptionFilter.IsPublicException(ex))
					throw;

				throw new CompressionInternalException(ex);
			}
		}
	}
}
