// Stands in for the QR encoder core (Melmeto.QRCode): the error correction levels of the QR format.
namespace Melmeto.QRCode
{
    public enum ErrorCorrectionLevel
    {
        L,
        M,
        Q,
        H
    }

    public static class ErrorCorrectionLevelRedundancy
    {
        /// <summary>
        /// The share of the codewords (in percent) that a level can restore: 7, 15, 25 and 30.
        /// </summary>
        public static int Redundancy(ErrorCorrectionLevel level)
        {
            switch (level)
            {
                case ErrorCorrectionLevel.L:
                    return 7;
                case ErrorCorrectionLevel.M:
                    return 15;
                case ErrorCorrectionLevel.Q:
                    return 25;
                default:
                    return 30;
            }
        }
    }
}
