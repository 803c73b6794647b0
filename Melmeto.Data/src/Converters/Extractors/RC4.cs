/*
 * Provides RC4 as a SymmetricAlgorithm. GenerateIV runs the key schedule and stores the 256-byte
 * permutation as the IV. Each created transform copies that permutation and XORs the data with the
 * keystream built from it. XOR with the same keystream undoes itself, so the encryptor and
 * decryptor are built the same way from the IV argument. Callers therefore need the IV, from
 * GenerateIV or the base IV getter, before they create a transform.
 */
using System;
using System.Security.Cryptography;

namespace Melmeto.Data.Converters.Extractors
{
    public class RC4 : SymmetricAlgorithm
    {
        public RC4(string key)
        {
            // The key is the ASCII bytes of the string; LegalKeySizes admits 1 to 256 bytes, so an
            // empty string falls outside that range.
            Key = System.Text.Encoding.ASCII.GetBytes(key);
            // 2048 bits makes the block, and so the IV length the base class expects, 256 bytes,
            // which is the size of the permutation.
            BlockSizeValue = 2048;
        }

        public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
        {
            return new RC4Impl(rgbIV);
        }

        public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
        {
            return new RC4Impl(rgbIV);
        }

        public override void GenerateIV()
        {
            var permArray = new byte[256];

            int i;
            for (i = 0; i < 256; i++)
            {
                permArray[i] = (byte)i;
            }

            int j = 0;
            for (int keyIndex = 0; keyIndex < 256; keyIndex++)
            {
                // The key repeats cyclically, e.g. a 5-byte key is read at keyIndex % 5, and j
                // wraps into 0..255 through & 255.
                j = (j + KeyValue[keyIndex % KeyValue.Length] + permArray[keyIndex]) & 255;

                var temp = permArray[keyIndex];
                permArray[keyIndex] = permArray[j];
                permArray[j] = temp;
            }

            IV = permArray;
        }


        public override void GenerateKey()
        {
            throw new NotImplementedException();
        }

        public override KeySizes[] LegalKeySizes
        {
            get
            {
                return new[] { new KeySizes(1, 256 * 8, 1) };
            }
        }

        private class RC4Impl : ICryptoTransform
        {
            #region Ctor

            public RC4Impl(byte[] permArray)
            {
                _permArray = new byte[256];
                // Copying keeps the permutation stored as the IV unchanged while this transform
                // swaps its own entries.
                Array.Copy(permArray, _permArray, 256);
            }

            #endregion


            #region Members

            //permutation array
            private readonly byte[] _permArray;

            //state of the permutation array
            private int _i;
            private int _j;

            #endregion


            #region Properties

            //generates the next value from the permutation array
            private byte NextValue
            {
                get
                {
                    // Wraps at 256, e.g. an _i of 255 becomes 0; because _i starts at 0, the first
                    // call works on index 1.
                    _i = ++_i & 255;
                    _j = (_j + _permArray[_i]) & 255;

                    var temp = _permArray[_i];
                    _permArray[_i] = _permArray[_j];
                    _permArray[_j] = temp;

                    return _permArray[(_permArray[_i] + _permArray[_j]) & 255];
                }
            }

            #endregion


            #region Implementation of ICryptoTransform

            public bool CanReuseTransform
            {
                get { return true; }
            }

            public bool CanTransformMultipleBlocks
            {
                get { return true; }
            }

            public int InputBlockSize
            {
                get { return 256; }
            }

            public int OutputBlockSize
            {
                get { return 256; }
            }

            /// <summary>
            /// The keystream position carries across calls, so blocks must be passed in their order
            /// in the data; the input and output can be the same array because each byte is read
            /// before it is written.
            /// </summary>
            public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
            {
                //simple XOR through the input data buffer using the generated value from the permutation array
                for (var n = 0; n < inputCount; n++)
                    outputBuffer[outputOffset++] = (byte)(inputBuffer[inputOffset++] ^ NextValue);
                return inputCount;
            }

            public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
            {
                var outputBuffer = new byte[inputCount];
                TransformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, 0);
                return outputBuffer;
            }

            public void Dispose()
            {
                throw new NotImplementedException();
            }

            #endregion
        }
    }
}
