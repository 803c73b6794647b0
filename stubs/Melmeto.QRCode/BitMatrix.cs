// Stands in for the QR encoder core (Melmeto.QRCode): the module matrices of an encoded code.
using System;

namespace Melmeto.QRCode
{
    /// <summary>
    /// What a module of the matrix is: a data (or format) module, or one of the function patterns
    /// a reader locates the code by (finder patterns with their separators, timing patterns,
    /// alignment patterns), which is Critical.
    /// </summary>
    public enum MatrixStatus
    {
        None,
        Data,
        Critical
    }

    /// <summary>
    /// Dark (true) and light (false) modules, indexed [x, y]: column first, then row.
    /// </summary>
    public abstract class BitMatrix
    {
        public abstract bool this[int i, int j] { get; }

        public abstract int Width { get; }

        public abstract int Height { get; }
    }

    /// <summary>
    /// A square matrix that also knows the status of every module.
    /// </summary>
    public sealed class FullStateMatrix : BitMatrix
    {
        private readonly bool[,] _modules;
        private readonly MatrixStatus[,] _status;

        internal FullStateMatrix(bool[,] modules, int version)
        {
            _modules = modules;
            _status = new MatrixStatus[Width, Width];
            for (var x = 0; x < Width; x++)
            {
                for (var y = 0; y < Width; y++)
                {
                    _status[x, y] = MatrixStatus.Data;
                }
            }
            MarkCritical(version);
        }

        public override bool this[int i, int j]
        {
            get { return _modules[i, j]; }
        }

        public override int Width
        {
            get { return _modules.GetLength(0); }
        }

        public override int Height
        {
            get { return _modules.GetLength(1); }
        }

        public MatrixStatus MStatus(int i, int j)
        {
            return _status[i, j];
        }

        private void MarkCritical(int version)
        {
            var size = Width;

            // Finder patterns (7 x 7) with their one-module separators, at three corners.
            MarkSquare(0, 0, 8);
            MarkSquare(size - 8, 0, 8);
            MarkSquare(0, size - 8, 8);

            // Timing patterns along row 6 and column 6, between the separators.
            for (var k = 8; k < size - 8; k++)
            {
                _status[k, 6] = MatrixStatus.Critical;
                _status[6, k] = MatrixStatus.Critical;
            }

            // Alignment patterns (5 x 5) at every pair of centres, except where a finder lies.
            var centres = AlignmentPatternCentres(version);
            foreach (var cx in centres)
            {
                foreach (var cy in centres)
                {
                    if ((cx == 6 && cy == 6) || (cx == 6 && cy == size - 7) || (cx == size - 7 && cy == 6))
                    {
                        continue;
                    }
                    MarkSquare(cx - 2, cy - 2, 5);
                }
            }
        }

        private void MarkSquare(int left, int top, int side)
        {
            for (var x = left; x < left + side; x++)
            {
                for (var y = top; y < top + side; y++)
                {
                    _status[x, y] = MatrixStatus.Critical;
                }
            }
        }

        /// <summary>
        /// Centre rows/columns of the alignment patterns: none for version 1; otherwise 6, then evenly
        /// spaced (even steps, 26 for version 32) up to size - 7.
        /// </summary>
        internal static int[] AlignmentPatternCentres(int version)
        {
            if (version < 2)
            {
                return new int[0];
            }
            var count = version / 7 + 2;
            var last = 4 * version + 10;
            var step = version == 32 ? 26 : (4 * version + 2 * count + 1) / (2 * count - 2) * 2;
            var centres = new int[count];
            centres[0] = 6;
            for (var k = count - 1; k > 0; k--)
            {
                centres[k] = last - (count - 1 - k) * step;
            }
            return centres;
        }
    }
}
