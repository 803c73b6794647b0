// Stands in for the QR encoder core (Melmeto.QRCode): an encoded code and the encoder, which hands
// the encoding to QRCoder.
using System;
using QRCoder;

namespace Melmeto.QRCode
{
    public sealed class QrCode
    {
        public QrCode()
        {
        }

        internal QrCode(FullStateMatrix matrix)
        {
            Matrix = matrix;
        }

        public FullStateMatrix Matrix { get; private set; }

        public bool ContainsMatrix
        {
            get { return Matrix != null; }
        }
    }

    public class QrEncoder
    {
        public QrEncoder(ErrorCorrectionLevel errorCorrectionLevel)
        {
            ErrorCorrectionLevel = errorCorrectionLevel;
        }

        public ErrorCorrectionLevel ErrorCorrectionLevel { get; set; }

        /// <summary>
        /// Encodes content; false (and a code without a matrix) for empty content or content too
        /// long for the largest version at this level.
        /// </summary>
        public bool TryEncode(string content, out QrCode qrCode)
        {
            qrCode = new QrCode();
            if (string.IsNullOrEmpty(content))
            {
                return false;
            }

            QRCodeData data;
            try
            {
                using (var generator = new QRCodeGenerator())
                {
                    data = generator.CreateQrCode(content, (QRCodeGenerator.ECCLevel)Enum.Parse(typeof(QRCodeGenerator.ECCLevel), ErrorCorrectionLevel.ToString()));
                }
            }
            catch (QRCoder.Exceptions.DataTooLongException)
            {
                return false;
            }

            using (data)
            {
                // QRCoder's matrix carries a quiet zone around the symbol; it is left out here.
                var size = 17 + 4 * data.Version;
                var margin = (data.ModuleMatrix.Count - size) / 2;
                var modules = new bool[size, size];
                for (var y = 0; y < size; y++)
                {
                    var row = data.ModuleMatrix[y + margin];
                    for (var x = 0; x < size; x++)
                    {
                        modules[x, y] = row[x + margin];
                    }
                }
                qrCode = new QrCode(new FullStateMatrix(modules, data.Version));
            }
            return true;
        }
    }
}
