/*
 * Supplies one fixed e-mail disclaimer in three output formats: HTML, RTF and plain text. Each
 * Render overload writes its whole document as a single literal string straight to the writer's
 * BaseWriter. It then sets DocumentComplete to true. The three literals carry the same two
 * paragraphs, so a wording change has to be made in each of them to keep the formats consistent.
 */
namespace Melmeto.Data.Templates.Custom
{
    using Melmeto.Data.Templates.Specialized;
    using Melmeto.Data.Converters;
    
    
    /// <summary>
    /// The type holds no fields of its own. All state and the choice of which Render overload runs
    /// come from the Disclaimer base and its callers.
    /// </summary>
    public class Class_Standard_Disclaimer : Disclaimer
    {
        
        protected override void InitializeMembers()
        {
            // Nothing is added after the base call, so this override behaves exactly like the
            // base. Dropping the call would skip whatever initialization Disclaimer performs.
            base.InitializeMembers();
        }
        
        public override void Render(HtmlTextWriter output)
        {
            // The string is already finished markup, so any new wording must escape characters
            // such as < and & by hand. The embedded \r\n breaks only tidy the source, because HTML
            // collapses them to spaces; the visible paragraph gap comes from the two BR tags.
            // Colour #7d7d7d is 125,125,125, the same grey the RTF version uses.
            output.BaseWriter.Write("<HTML><HEAD></HEAD>\r\n<BODY>\r\n<P><FONT face=Arial color=#7d7d7d size=1>T" +
                    "his message (and any associated files) \r\nis intended only for the use of the i" +
                    "ndividual or entity to which it is \r\naddressed and may contain information tha" +
                    "t is confidential, subject to copyright \r\nor constitutes a trade secret. If yo" +
                    "u are not the intended recipient you are \r\nhereby notified that any disseminat" +
                    "ion, copying or distribution of this message, \r\nor files associated with this" +
                    " message, is strictly prohibited. If you have \r\nreceived this message in error" +
                    ", please notify us immediately by replying to the \r\nmessage and deleting it fro" +
                    "m your computer. Messages sent to and from us may be \r\nmonitored. <BR /><BR /><" +
                    "/FONT><FONT face=Arial color=#7d7d7d size=1>Internet \r\ncommunications cannot be" +
                    " guaranteed to be secure or error-free as information \r\ncould be intercepted, " +
                    "corrupted, lost, destroyed, arrive late or incomplete, or \r\ncontain viruses. T" +
                    "herefore, we do not accept responsibility for any errors or \r\nomissions that a" +
                    "re present in this message, or any attachment, that have arisen \r\nas a result" +
                    " of e-mail transmission. If verification is required, please request \r\na hard-" +
                    "copy version. Any views or opinions presented are solely those of the \r\nauthor" +
                    " and do not necessarily represent those of the company.</FONT></P>\r\n<DIV></DIV>" +
                    "</BODY></HTML>\r\n");
            // Set only after the full document has been written, so a caller reading this flag
            // sees a complete HTML page.
            output.DocumentComplete = true;
        }
        
        public override void Render(RtfTextWriter output)
        {
            // In RTF a literal backslash or brace in new wording must be written as \\, \{ or \}.
            // The text uses \cf3, which is the third colour table entry (125,125,125 grey), and
            // \fs16, which is 16 half-points, or 8 pt, in font f0 (Arial). Paragraphs are split by
            // \par\par, and the closing brace ends the group that \rtf1 opens.
            output.BaseWriter.Write("{\\rtf1\\ansi\\ansicpg1252\\uc1\\deff0\r\n{\\fonttbl\r\n{\\f0\\fswiss\\fcharset0\\fprq2 A" +
                    "rial;}\r\n{\\f1\\froman\\fcharset2\\fprq2 Symbol;}}\r\n{\\colortbl ;\\red0\\green0\\blue0" +
                    " ;\\red255\\green255\\blue255 ;\\red125\\green125\\blue125 ;}\r\n{\\stylesheet\r\n{\\s0\\i" +
                    "tap0\\nowidctlpar\\f0\\fs24 [Normal];}\r\n{\\*\\cs10\\additive Default Paragraph Font" +
                    ";}}\r\n{\\*\\generator TX_RTF32 14.0.520.503;}\\deftab1134\\paperw12240\\paperh15840\\mar" +
                    "gl1440\\margt1440\\margr1440\\margb1440\\widowctrl\\formshade\\sectd\\headery720\\footery7" +
                    "20\\pgwsxn12240\\pghsxn15840\\marglsxn1800\\margtsxn1440\\margrsxn1800\\margbsxn1440\\pard\\it" +
                    "ap0\\nowidctlpar\\tx720\\tx1440\\tx2160\\tx2880\\tx3600\\tx4320\\tx5040\\tx5760\\tx6480\\tx7200\\tx7" +
                    "920\\tx8640\\tx9360\\tx10080\\plain\\f0\\fs16\\cf3 This message (and any associated files) i" +
                    "s intended only for the use of the individual or entity to which it is addres" +
                    "sed and may contain information that is confidential, subject to copyright or " +
                    "constitutes a trade secret. If you are not the intended recipient you are here" +
                    "by notified that any dissemination, copying or distribution of this message, o" +
                    "r files associated with this message, is strictly prohibited. If you have rece" +
                    "ived this message in error, please notify us immediately by replying to the me" +
                    "ssage and deleting it from your computer. Messages sent to and from us may be " +
                    "monitored. \\par\\par Internet communications cannot be guaranteed to be secure or " +
                    "error-free as information could be intercepted, corrupted, lost, destroyed, ar" +
                    "rive late or incomplete, or contain viruses. Therefore, we do not accept respon" +
                    "sibility for any errors or omissions that are present in this message, or any a" +
                    "ttachment, that have arisen as a result of e-mail transmission. If verification" +
                    " is required, please request a hard-copy version. Any views or opinions present" +
                    "ed are solely those of the author and do not necessarily represent those of the" +
                    " company.\\par\\pard\\itap0\\nowidctlpar\\par}");
            // As in the HTML overload, the flag is set once the single RTF group has been closed.
            output.DocumentComplete = true;
        }
        
        public override void Render(PlainTextWriter output)
        {
            // No markup is used here, so the paragraph break is a blank line (\r\n\r\n), and a
            // final \r\n ends the text.
            output.BaseWriter.Write("This message (and any associated files) is intended only for the use of the indi" +
                    "vidual or entity to which it is addressed and may contain information that is " +
                    "confidential, subject to copyright or constitutes a trade secret. If you are n" +
                    "ot the intended recipient you are hereby notified that any dissemination, copyi" +
                    "ng or distribution of this message, or files associated with this message, is s" +
                    "trictly prohibited. If you have received this message in error, please notify u" +
                    "s immediately by replying to the message and deleting it from your computer. Me" +
                    "ssages sent to and from us may be monitored. \r\n\r\nInternet communications cannot be " +
                    "guaranteed to be secure or error-free as information could be intercepted, corr" +
                    "upted, lost, destroyed, arrive late or incomplete, or contain viruses. Therefor" +
                    "e, we do not accept responsibility for any errors or omissions that are present " +
                    "in this message, or any attachment, that have arisen as a result of e-mail tran" +
                    "smission. If verification is required, please request a hard-copy version. Any " +
                    "views or opinions presented are solely those of the author and do not necessari" +
                    "ly represent those of the company.\r\n");
            // Marks the plain-text document as finished, the same as the other two overloads.
            output.DocumentComplete = true;
        }
    }
}
