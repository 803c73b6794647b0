/*
 * Maps an RTF font charset number to a text encoding and stores it on the parent group (the font
 * table entry) as soon as the control word is built. Ansi and Symbol get code page 1252, Default
 * copies the root group's encoding, and any other charset goes through TranslateCharsetInfo. That
 * method calls GDI on Windows NT and otherwise uses a fixed switch. Font.Write later reads this
 * stored encoding from the entry and passes it to the writer.
 */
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
        /// <summary>
        /// Sequential layout keeps the declared field order, so the native call can fill the struct
        /// in place.
        /// </summary>
        [StructLayout(LayoutKind.Sequential), ComVisible(false)]
        internal struct FONTSIGNATURE
        {
            uint fsUsb_0, fsUsb_1, fsUsb_2, fsUsb_3;
            uint fsCsb_0, fsCsb_1;
        }

        /// <summary>
        /// Only ciACP is read afterwards; it is used as the code page number.
        /// </summary>
        [StructLayout(LayoutKind.Sequential), ComVisible(false)]
        internal struct CHARSETINFO
        {
            public int ciCharset;
            public int ciACP;
            public FONTSIGNATURE fs;
        }

        /// <summary>
        /// Callers reach this native import only through the TranslateCharsetInfo wrapper below,
        /// which checks the platform first.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "TranslateCharsetInfo")]
        private static extern bool TranslateCharsetInfoNative(int charset, out CHARSETINFO lpCs, uint dwFlags);

        /// <summary>
        /// Off Windows the code page of each charset comes from the table GDI keeps for it.
        /// </summary>
        private static bool TranslateCharsetInfo(int charset, out CHARSETINFO lpCs, uint dwFlags)
        {
            if (System.Environment.OSVersion.Platform == System.PlatformID.Win32NT)
                return TranslateCharsetInfoNative(charset, out lpCs, dwFlags);
            // An out parameter must be assigned on every return path, so a fresh struct is filled
            // even when the charset is not in the table.
            lpCs = new CHARSETINFO();
            lpCs.ciCharset = charset;
            // For example, Russian sets ciACP to 1251 and returns true. An unlisted value returns
            // false, and the constructor then leaves the group's encoding as it was.
            switch ((FontCharsetValue)charset)
            {
                case FontCharsetValue.Mac: lpCs.ciACP = 10000; break;
                case FontCharsetValue.ShiftJis: lpCs.ciACP = 932; break;
                case FontCharsetValue.Hangul: lpCs.ciACP = 949; break;
                case FontCharsetValue.Johab: lpCs.ciACP = 1361; break;
                case FontCharsetValue.GB2312: lpCs.ciACP = 936; break;
                case FontCharsetValue.ChineseBig5: lpCs.ciACP = 950; break;
                case FontCharsetValue.Greek: lpCs.ciACP = 1253; break;
                case FontCharsetValue.Turkish: lpCs.ciACP = 1254; break;
                case FontCharsetValue.Vietnamese: lpCs.ciACP = 1258; break;
                case FontCharsetValue.Hebrew: lpCs.ciACP = 1255; break;
                case FontCharsetValue.Arabic: lpCs.ciACP = 1256; break;
                case FontCharsetValue.Baltic: lpCs.ciACP = 1257; break;
                case FontCharsetValue.Russian: lpCs.ciACP = 1251; break;
                case FontCharsetValue.Thai: lpCs.ciACP = 874; break;
                case FontCharsetValue.EastEurope: lpCs.ciACP = 1250; break;
                case FontCharsetValue.Oem: lpCs.ciACP = 437; break;
                default: return false;
            }
            return true;
        }

        /// <summary>
        /// Only TCI_SRCCHARSET is passed below, so the first argument is read as a charset number.
        /// </summary>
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
                    // The root encoding is read once, at construction; a later change to the root
                    // group is not copied here.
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
                        // The code page from GDI or the fallback switch becomes the encoding that
                        // Font.Write hands to the writer.
                        parentGroup.Encoding = Encoding.GetEncoding(csi.ciACP);
                    }
                    break;
            }
            
        }
    }
}
