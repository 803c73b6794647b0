using System;
using System.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.PDF
{
  /// <summary>
  /// Device independent gray color space
  /// </summary>
  internal class PDFDeviceGray : PDFColorSpace
  {
    /// <summary>
    /// Shouldn't be any parameters
    /// </summary>
    public PDFDeviceGray() { }

    /// <summary>
    /// Creates a proper bitmap for the given image data
    /// </summary>
    /// <param name="stmIn"></param>
    /// <param name="image"></param>
    /// <returns></returns>
    public override byte[] MakeImage(System.IO.Stream stmIn, PDFImage image)
    {
      if (8 != image.BitsPerComponent)
        throw new NotImplementedException(string.Format("Currently only handle 8 bits per component. This image had {0}", image.BitsPerComponent));

      Stride = (image.Width * 3); // Always three for DeviceGray

      if (Stride % 4 != 0)
        Stride += 4 - (Stride % 4);

      Padding = Stride - (image.Width * 3);
      byte[] bits = new byte[Stride * image.Height];
      int value, ptr = 0;

      using (System.IO.BufferedStream stmBuf = new System.IO.BufferedStream(new Melmeto.IO.NonClosingStreamWrapper(stmIn)))
      {
        while (true)
        {
          value = stmIn.ReadByte();
          if (value == -1)
            break;

          bits[ptr++] = (byte)value;
          bits[ptr++] = (byte)value;
          bits[ptr++] = (byte)value;

          if (ptr % Stride == 0)
            ptr += Padding;
        }
      }

      return bits;
    }
  }
}
