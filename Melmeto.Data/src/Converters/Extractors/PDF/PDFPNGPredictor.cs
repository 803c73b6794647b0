/*
 * Reverses PNG row prediction on a decoded stream. Each row is a filter-type byte followed by
 * Columns × PixelWidth bytes. The row is rebuilt in place from its left neighbor, from the byte
 * above in the previously rebuilt row, or from both. It is written out and then becomes the
 * previous row. Byte additions wrap modulo 256.
 */
using System;
using System.IO;
using Melmeto.Common.Extensions;
using Melmeto.IO;

namespace Melmeto.Data.Converters.Extractors.PDF
{
    internal class PDFPNGPredictor : PDFPredictor
    {
        public PDFPNGPredictor(PDFDictionary decodeParms)
            : base(decodeParms)
        { }

        public Stream UnPredict(Stream stmIn)
        {
            FileBackedMemoryStream stmOut = new FileBackedMemoryStream();
            byte[] prevLine = null;
            byte[] curLine = null;

            // For example, 5 columns of 3 bytes each give 15 bytes per row.
            int colLength = (Columns * PixelWidth);

            bool processing = true;
            while (processing)
            {
                int predictor = stmIn.ReadByte();
                if (predictor == -1)
                {
                    break;
                }
                curLine = stmIn.ReadBytes(colLength);
                // Types 0 to 4 are None, Sub, Up, Average and Paeth; any other type byte throws.
                switch (predictor)
                {
                case 1:
                    this.SubFilter(curLine);
                    break;
                case 2:
                    this.UpFilter(curLine, prevLine);
                    break;
                case 3:
                    this.AverageFilter(curLine, prevLine);
                    break;
                case 4:
                    this.PaethFilter(curLine, prevLine);
                    break;
                case 0:
                    break;
                default:
                    throw new NotImplementedException($"Unknown PNG predictor filter algorithm {predictor} found");
                }
                stmOut.Write(curLine, 0, curLine.Length);
                // The reconstructed row, not the raw one, serves as the reference for the next
                // row.
                prevLine = curLine;
            }

            stmOut.Position = 0;
            return stmOut;
        }

        /// <summary>
        /// Runs left to right, so each left neighbor, one pixel earlier, is already reconstructed.
        /// With PixelWidth 3, [10,20,30,5,5,5] becomes [10,20,30,15,25,35]. The bytes of the first
        /// pixel have no left neighbor and stay as they are.
        /// </summary>
        private void SubFilter(byte[] curLine)
        {
            int offset = this.PixelWidth;
            for (int i = 0; i < curLine.Length; i++)
            {
                int left = i - offset;
                if (left >= 0)
                {
                    curLine[i] += curLine[left];
                }
            }
        }

        private void UpFilter(byte[] curLine, byte[] prevLine)
        {
            // On the first row there is no row above; that counts as zeros, which leaves the row
            // unchanged.
            if (prevLine == null)
            {
                return;
            }

            for (int i = 0; i < curLine.Length; i++)
            {
                curLine[i] += prevLine[i];
            }
        }

        private void AverageFilter(byte[] curLine, byte[] prevLine)
        {
            int offset = this.PixelWidth;
            for (int i = 0; i < curLine.Length; i++)
            {
                int left = 0;
                int up = 0;
                int idx = i - offset;
                if (idx >= 0)
                {
                    left = curLine[idx];
                }
                if (prevLine != null)
                {
                    up = prevLine[i];
                }
                // Integer division floors the average before the cast: left 200 and up 101 add
                // 150.
                curLine[i] += (byte)((left + up) / 2);
            }
        }

        private void PaethFilter(byte[] curLine, byte[] prevLine)
        {
            int offset = this.PixelWidth;
            for (int i = 0; i < curLine.Length; i++)
            {
                int left = 0;
                int up = 0;
                int upLeft = 0;
                int idx = i - offset;
                if (idx >= 0)
                {
                    left = curLine[idx] & 0xff;
                }
                if (prevLine != null)
                {
                    up = prevLine[i];
                }
                if (idx >= 0 && prevLine != null)
                {
                    upLeft = prevLine[idx];
                }
                curLine[i] += (byte)this.paeth(left, up, upLeft);
            }
        }

        /// <summary>
        /// Predicts left + up − upLeft and returns the neighbor closest to that value, preferring
        /// left and then up on ties. For example, left 50, up 60 and upLeft 40 give 70, with
        /// distances 20, 10 and 30, so up is returned.
        /// </summary>
        private int paeth(int left, int up, int upLeft)
        {
            int p = left + up - upLeft;
            int distLeft = Math.Abs(p - left);
            int distUp = Math.Abs(p - up);
            int distUpLeft = Math.Abs(p - upLeft);
            if (distLeft <= distUp && distLeft <= distUpLeft)
            {
                return left;
            }
            else if (distUp <= distUpLeft)
            {
                return up;
            }
            else
            {
                return upLeft;
            }

        }
    }
}
