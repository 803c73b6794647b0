/*
 * Writes a paragraph break into plain-text output and records its span. The form of the break
 * follows the owner document's compatibility mode.
 */
namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class Par : RtfControlWord
    {
        public Par(string word, int? parms, RtfGroup parentGroup) : base(word, parms, parentGroup)
        {
        }

        internal override void Write(UnicodeSkipWriter<Converters.PlainTextWriter> writer)
        {
            if (!writer.OutputInText)
                return;

            TextPos = writer.NumWritten;
 
            // <br/> doesn't work on word 97, so this might work there
            switch (ParentGroup.OwnerDocument.Compatibility)
            {
                // UnmanagedDLL writes CRLF and RichEdit20W writes LF. Other modes write nothing,
                // so TextPos and TextEnd are equal.
                case (RtfDocument.CompatibilityMode.UnmanagedDLL):
                    writer.Write("\r\n");
                    break;
                case (RtfDocument.CompatibilityMode.RichEdit20W):
                    writer.Write("\n");
                    break;    
            }

            TextEnd = writer.NumWritten;
        }
    }
}
