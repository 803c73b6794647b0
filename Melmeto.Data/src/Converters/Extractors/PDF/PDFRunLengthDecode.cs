/*
 * Decodes RunLength data into a MemoryStream that is rewound before return. A length byte below
 * 128 copies the next length + 1 bytes. A length byte above 128 repeats the next byte 257 − length
 * times, so 253 gives 4 copies, and 128 ends the data. A short literal read writes only the bytes
 * actually read.
 */
using System;
using System.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.PDF
{
    internal class PDFRunLengthDecode : PDFDecoder
    {
        public static Stream Decode(Stream stmIn)
        {
            Stream stmOut = new MemoryStream();

            byte length = stmIn.ReadOneByte();
            while (length != 128)
            {
                byte[] buffer = new byte[128];
                int l = System.Convert.ToInt32(length);
                if (l < 128)
                {
                    stmOut.Write(buffer, 0, stmIn.Read(buffer, 0, l + 1));
                }
                else
                {
                    byte b = stmIn.ReadOneByte();
                    for (int i = 0; i < 257 - l; i++)
                    {
                        buffer[i] = b;
                    }
                    stmOut.Write(buffer, 0, 257 - l);
                }
                length = stmIn.ReadOneByte();
            }


            stmOut.Position = 0;
            return stmOut;
        }
    }
}
