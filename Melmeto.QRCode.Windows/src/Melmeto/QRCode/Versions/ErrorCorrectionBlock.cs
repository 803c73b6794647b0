/*
 * Pairs two read-only counts, NumErrorCorrectionBlock and NumDataCodewords, which are set once by
 * the constructor.
 */
namespace Melmeto.QRCode.Versions
{
    internal struct ErrorCorrectionBlock
    {
        /// <summary>
        /// The call to this() zeroes the struct first, so its auto-property setters may run here.
        /// </summary>
        internal ErrorCorrectionBlock(int numErrorCorrectionBlock, int numDataCodewords)
            : this()
        {
            NumErrorCorrectionBlock = numErrorCorrectionBlock;
            NumDataCodewords = numDataCodewords;
        }

        internal int NumDataCodewords { get; private set; }
        internal int NumErrorCorrectionBlock { get; private set; }
    }
}
