/*
 * Implements a byte-oriented stream cipher whose state is three 32-bit keys, seeded from fixed
 * constants and then from the ASCII bytes of the password. Each byte is combined by XOR with a
 * keystream byte drawn from Keys[2], and the keys are then advanced with the plaintext byte. For
 * encryption, the constructor builds a 12-byte header of 10 random bytes plus two seed bytes,
 * encrypts it in place and returns it. For decryption, the constructor reads and decrypts 12
 * header bytes from the stream and checks the last one against the seed. The key state carries
 * over between calls, so Crypt and Decrypt must see the bytes in stream order.
 */
using System;
using System.IO;
using System.Security.Cryptography;

using Melmeto.Compression.Utils.Exceptions;

namespace Melmeto.Compression.Utils.Streams
{
    internal class ZCrypt
    {

        private struct zcryptStructure
        {
            public uint[] Keys;
            public byte[] Header;
            public string Password;
            public long UserSeed;
        }

        private const ushort HeaderLength = 12; //  Size of the header
        private zcryptStructure m_zcrypt;

        public ZCrypt(Stream stream, string password, long userSeed)
        {
            m_zcrypt.Password = password;
            m_zcrypt.UserSeed = userSeed;
            m_zcrypt.Header = new byte[HeaderLength];
            //  Decryption: needs to be constructed with the Stream object containing
            //  the compressed data.
            ReadHeader(stream);
        }

        public ZCrypt(string password,long userSeed, out byte[] header)
        {
            m_zcrypt.Password = password;
            m_zcrypt.UserSeed = userSeed;
            m_zcrypt.Header = new byte[HeaderLength];
            //  Compression encryption
            WriteHeader();
            header = m_zcrypt.Header;
        }

        /// <summary>
        /// The keystream byte is taken before the keys are advanced with the plaintext, and the
        /// byte is overwritten only afterwards, so the keys stay in step with Decrypt.
        /// </summary>
        public void Crypt(byte[] buffer,int offset,int count)
        {
            //  compressed data encryption
            byte m;
            int i = offset;
            while (i < count + offset)
            {
                m = DecryptByte();
                UpdateKeys(buffer[i]);
                buffer[i] = (byte)(m ^ buffer[i]);
                i++;
            }
        }

        public void Decrypt(byte[] buffer,int offset,int count)
        {
            //  Compressed data decryption
            for (int i = offset; i < count + offset; ++i)
            {
                // XOR first to recover the plaintext, because UpdateKeys must receive plaintext,
                // as it does in Crypt.
                buffer[i] = (byte)(buffer[i] ^ DecryptByte());
                UpdateKeys(buffer[i]);
            }
        }

        private void ReadHeader(Stream stream)
        {
            int readLen;
            int totalReadLen = 0;
            int length = HeaderLength;

            do
            {
                // Read may return fewer bytes than asked, so the loop fills the header piecewise;
                // it stops early if a read returns 0, leaving the rest of the header zero.
                readLen = stream.Read(m_zcrypt.Header, totalReadLen, length);
                totalReadLen += readLen;
                length -= readLen;
            } while ((readLen > 0) && (length > 0));

            InitializeKeys();

            Decrypt(m_zcrypt.Header, 0, HeaderLength);
            // The check compares the decrypted header's last byte with bits 8–15 of the seed. For
            // seed 0x1234, RandomizeHeader stored 0x12 there, so a wrong password almost surely
            // yields a mismatch.
            if (m_zcrypt.Header[(int)HeaderLength - 1] != ((m_zcrypt.UserSeed >> 8) & 0xFF))
            {
                throw new ZCryptException("Invalid decryption Password");
            }
        }

        private void WriteHeader()
        {
            //  Compressing, so write header

            RandomizeHeader();
            InitializeKeys();

            Crypt(m_zcrypt.Header, 0, HeaderLength);
        }

        private byte DecryptByte()
        {
            ushort temp = (ushort)(m_zcrypt.Keys[2] | 2);
            // Temp keeps the low 16 bits of Keys[2] with bit 1 set. If those bits are 0, temp is 2
            // and the product is 2 × 3 = 6, so the result is 6 >> 8 = 0.
            return (byte)((temp * (temp ^ 1)) >> 8 & 0xff);
        }

        private void RandomizeHeader()
        {
            byte[] random = new byte[HeaderLength - 2];
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(random);
            }

            Array.Copy(random, m_zcrypt.Header, HeaderLength - 2);

            m_zcrypt.Header[10] = (byte)(m_zcrypt.UserSeed & 0xff);
            m_zcrypt.Header[11] = (byte)((m_zcrypt.UserSeed >> 8) & 0xff);
        }

        private void InitializeKeys()
        {
            //  Encoding.ASCII is used because it is not locale dependecnt
            byte[] encoded = System.Text.Encoding.ASCII.GetBytes(m_zcrypt.Password);

            m_zcrypt.Keys = new uint[3];

            //  Initialise keys (magic numbers!)
            m_zcrypt.Keys[0] = 0x12345678;
            m_zcrypt.Keys[1] = 0x23456789;
            m_zcrypt.Keys[2] = 0x34567890;

            // The index comes from the constant just assigned to Keys[1], so this check gives the
            // same result on every call.
            if (m_zcryptFast[m_zcrypt.Keys[1] % 16] == 0)
            {
                throw new ZCryptException("Cannot initialize random encryption header");
            }

            int i=0;
            while (i < encoded.Length)
            {
                UpdateKeys(encoded[i]);
                ++i;
            }
        }

        private void UpdateKeys(byte b)
        {
            m_zcrypt.Keys[0] = ChecksumStream.UniqueCrc32(m_zcrypt.Keys[0], b);
            m_zcrypt.Keys[1] = m_zcrypt.Keys[1] + (m_zcrypt.Keys[0] & 0xFF);
            // Uint arithmetic wraps modulo 2^32, which keeps Keys[1] within 32 bits.
            m_zcrypt.Keys[1] = m_zcrypt.Keys[1] * 134775813 + 1;
            m_zcrypt.Keys[2] = ChecksumStream.UniqueCrc32(m_zcrypt.Keys[2], m_zcrypt.Keys[1] >> 24);
        }

        static byte[] m_zcryptFast =
            {
                0xc9, 0xf7, 0x18, 0x8f, 0x8a, 0x1e, 0x5d, 0x2a, 0xf6, 0x0c, 0x69, 0x19, 0x3e,
                0x0b, 0x2f, 0xdb, 0xda, 0x8f, 0x2a, 0xf8, 0x8d, 0x1d, 0x6a, 0x29, 0xe1, 0x0b,
                0x60, 0x20, 0x47, 0x4e, 0x2a, 0xe7, 0xe6, 0xfa, 0x5f, 0xe6, 0xbc, 0x1b, 0x5c,
                0x2c, 0xe0, 0x0c, 0x69, 0x23, 0x3e, 0x35, 0x2b, 0x9f, 0xed, 0xcc, 0x2d, 0xfb,
                0xff, 0x1e, 0x5d, 0x5e, 0xeb, 0x37, 0x5c, 0x5e, 0x76, 0x0b, 0x19, 0xd8, 0xd9,
                0x8f, 0x15, 0xf4, 0x8f, 0x6f, 0x65, 0x1d, 0xe0, 0x08, 0x6e, 0x2e, 0x7d, 0x0b,
                0x19, 0xa1, 0x9d, 0xd4, 0x2b, 0x8f, 0x84, 0x1a, 0x1b, 0x7b, 0xee, 0x3f, 0x70,
                0x2c, 0x45, 0x37, 0x26, 0xeb, 0x9d, 0xb7, 0x1a, 0xb4, 0xff, 0x5d, 0x2b, 0x6e,
                0xac, 0x4f, 0x24, 0x5e, 0x76, 0x0b, 0x19, 0xd8, 0xd9, 0x8f, 0x0a, 0xfe, 0xb9,
                0x1b, 0x72, 0x1d, 0xed, 0x08, 0x1b, 0x05, 0x40, 0x0b, 0x60
            };
    }

}
