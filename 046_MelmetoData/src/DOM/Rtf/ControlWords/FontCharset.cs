using System.Runtime.InteropServices;
using System.Text;
using Melmeto.Data.DOM.Rtf.Enums;

namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    /// <summary>
    /// Font charset control word: sets the encoding of its font table entry from the charset number
    /// at construction.
    /// </summary>
    internal class FontCharset : RtfControlWord
    {
        [StructLayout(LayoutKind.Sequential), ComVisible(false)]
        internal struct FONTSIGNATURE
        {
            uint fsUsb_0, fsUsb_1, fsUsb_2, fsUsb_3;
            uint fsCsb_0, fsCsb_1;
        }

        [StructLayout(LayoutKind.Sequential), ComVisible(false)]
        internal struct CHARSETINFO
        {
            public int ciCharset;
            public int ciACP;
            public FONTSIGNATURE fs;
        }

        [DllImport("gdi32.dll")]
        private static extern bool TranslateCharsetInfo(int charset, out CHARSETINFO lpCs, uint dwFlags);

        private const int TCI_SRCCHARSET = 1;
        private const int TCI_SRCCODEPAGE = 2;
        private const int TCI_SRCFONTSIG = 3;
        private const int TCI_SRCLOCALE = 0x00001000;

        public FontCharset(string word, int? parms, RtfGroup parentGroup) : base (word, parms, parentGroup)
        {
            // Ansi and Symbol map to code page 1252; Default inherits the document root group's
            // encoding.
            switch ((FontCharsetValue)parms){
                case (FontCharsetValue.Ansi):
                    parentGroup.Encoding = Encoding.GetEncoding(1252);
                    break;
                case (FontCharsetValue.Default):
                    parentGroup.Encoding = parentGroup.OwnerDocument.RootGroup.Encoding;
                    break;
                case (FontCharsetValue.Symbol):
                    parentGroup.Encoding = Encoding.GetEncoding(1252);
                    break;
                default:
                    CHARSETINFO csi = new CHARSETINFO();
                    // Other charsets are translated through GDI; if translation fails the group's
                    // encoding is left unchanged.
                    if (TranslateCharsetInfo(parms.Value, out csi, TCI_SRCCHARSET))
                    {
                        parentGroup.Encoding = Encoding.GetEncoding(csi.ciACP);
                    }
                    break;
            }
            
        }
    }
}
