/*
 * Builds a keystream by encrypting a counter block with Rijndael in ECB mode and XORs it into the
 * data in place, so the same Encrypt call both encrypts and decrypts; the state carries across
 * calls, so data must be fed in stream order.
 */
using System;
using System.Security.Cryptography;

namespace Melmeto.Compression.Utils.Encryption
{
	/// <summary>
	/// Implements the Rijndael cipher in counter mode.
	/// </summary>
	internal class RijndaelCtrMode : IDisposable
	{
		private int m_blockSize;
		private byte[] m_nonce;
		private byte[] m_encryptionBlock;
		private int m_position;
		private ICryptoTransform m_rijndaelTransform;

		public RijndaelCtrMode(byte[] key, int blockSize)
		{
			if(key == null)
			{
				throw new ArgumentNullException("key");
			}

			m_blockSize = 16;

			RijndaelManaged rijndael = new RijndaelManaged();
			rijndael.BlockSize = blockSize * 8;
			rijndael.Mode = CipherMode.ECB;

			m_rijndaelTransform = rijndael.CreateEncryptor(key, null);
			m_blockSize = blockSize;

			m_encryptionBlock = new byte[m_blockSize];
			m_nonce = new byte[m_blockSize];

			// Starting at a full block makes the first byte generate a keystream block, so the
			// first counter encrypted has byte 0 equal to 1.
			m_position = blockSize;
		}

		public void Encrypt(byte[] data, int offset, int count)
		{
			count += offset;

			for(int i = offset; i < count; ++i)
			{
				if(m_position == m_blockSize)
				{
					UpdateNonce();
					m_position = 0;
				}

				data[i] ^= m_encryptionBlock[m_position++];
			}
		}

		private void UpdateNonce()
		{
			// Adds one little-endian over the first eight bytes only; bytes at 255 wrap to 0 and
			// carry into the next.
			for(int i = 0; i < 8; ++i)
			{
				if(m_nonce[i] < 255)
				{
					++m_nonce[i];
					break;
				}

				m_nonce[i] = 0;
			}

			m_rijndaelTransform.TransformBlock(m_nonce, 0, m_nonce.Length,
				m_encryptionBlock, 0);
		}

		public void Dispose()
		{
			if(m_rijndaelTransform != null)
			{
				m_rijndaelTransform.Dispose();
			}
		}
	}
}
