using System;
using System.Linq;
using Melmeto.IO;

namespace Melmeto.Data.Converters.Extractors.PDF
{
  /// <summary>
  /// Encapsulates a PDF color space
  /// </summary>
  /// <see>Adobe PDF 1.7 specification, section 4.5</see>
  internal abstract class PDFColorSpace
  {
    /// <summary>
    /// Takes a stream, along with image info, and constructs a correct bitmap
    /// </summary>
    /// <param name="stmIn"></param>
    /// <param name="image"></param>
    /// <returns></returns>
    public abstract byte[] MakeImage(System.IO.Stream stmIn, PDFImage image);

    /// <summary>
    /// Attempts to construct a correct PDF colour space from the provided dictionary
    /// </summary>
    /// <param name="objectDictionary"></param>
    /// <returns></returns>
    public static PDFColorSpace TryParse(PDFDictionary objectDictionary)
    {
      if (!objectDictionary.ContainsKey("ColorSpace"))
        return new PDFDeviceRGB();

      object colorSpace = objectDictionary.GetValue("ColorSpace");

      while (true)
      {
        if (colorSpace is string)
        {
          if (((string)colorSpace).Equals("DeviceRGB"))
            return new PDFDeviceRGB();

          throw new NotImplementedException(string.Format("Unhandled color space {0}", colorSpace));
        }
        if (colorSpace is PDFIndirectReference)
        {
          PDFObject cObject = ((PDFIndirectReference)colorSpace).Object;

          if (cObject != null)
          {
            if (cObject.Children[0] is string)
            {
              colorSpace = cObject.Children[0];
            }
            else
            {
              object[] children = (object[])cObject.Children[0];

              if (!children[0].Equals("Indexed"))
                throw new NotImplementedException(string.Format("Unsupported special color space '{0}'", children[0]));

              return new PDFIndexedColorSpace(children);
            }
          }
          else
          {
            return new PDFDeviceRGB();
          }
        }
        else
        {
          throw new NotImplementedException(string.Format("Unhandled color space type {0}", colorSpace.GetType()));
        }
      }
    }


    #region Helpers
    public int Stride { get; protected set; }
    public int Padding { get; protected set; }

    /// <summary>
    /// Writes the BITMAPFILEHEADER field - which is a little odd. See http://msdn.microsoft.com/en-us/library/dd183374(VS.85).aspx
    /// as well as http://msdn.microsoft.com/en-us/library/dd183372(VS.85).aspx for more information
    /// on the fields defined in this narly bit of archaic programming.
    /// </summary>
    /// <param name="stmOut"></param>
    protected void WriteBitmapHeader(System.IO.Stream stmOut, PDFImage image)
    {
      using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(new NonClosingStreamWrapper(stmOut)))
      {
        writer.Write((byte)'B');
        writer.Write((byte)'M');
        writer.Write(0x36 + (Stride * image.Height));
        writer.Write((short)0); //"should" always be zero
        writer.Write((short)0); //"should" always be zero
        writer.Write(0x36);

        // Next, construct the BITMAPINFOHEADER structure
        writer.Write(0x00000028); //BITMAPINFOHEADER is 40 bytes
        writer.Write(image.Width);
        writer.Write(image.Height);
        writer.Write((short)0x0001); // Only 1 colour plane
        writer.Write((short)0x00000020); // 32 bpp
        writer.Write(0x00000000); // no compression        
        writer.Write(Stride * image.Height);
        writer.Write(2835); // 72 DPI
        writer.Write(2835);
        writer.Write(0x00000000); // Number of palette colours, 0 == default
        writer.Write(0x00000000); // Don't have to care about important colours - deprecated field
      }
    }

    public void WriteBits(System.IO.Stream stmIn, System.IO.Stream stmOut, PDFImage image)
    {
      Stride = (image.Width * 4);

      if (Stride % 4 != 0)
        Stride += 4 - (Stride % 4);

      Padding = Stride - (image.Width * 4);

      WriteBitmapHeader(stmOut, image);

      // Pass the image to the color space for formatting

      byte[] bits = MakeImage(stmIn, image);

      for (int i = image.Height - 1; i >= 0; --i)
        stmOut.Write(bits, i * Stride, image.Width * 4);
    }


    #endregion
  }
}
