/*
 * Renders one fixed disclaimer in HTML, RTF or plain text, depending on which writer type the
 * caller passes to Render, and inserts the CompanyName (twice), EmailAddress and DisplayName
 * values. Each Render overload switches between fixed text, written straight to the writer's
 * BaseWriter, and field values, written through the writer's own TextWriter.Write. In the HTML and
 * RTF overloads, each field value sits between a FragmentStyle's Render and Unrender calls, so
 * style markup surrounds it. Each overload ends by setting DocumentComplete to true after writing
 * its last fixed text.
 */
#pragma warning disable 1591

namespace Melmeto.Data.Templates.Custom {
    
    
    /// <summary>
    /// Class_Companies_Act_1985
    /// </summary>
    public class Class_Companies_Act_1985 : global::Melmeto.Data.Templates.Specialized.Disclaimer {
        
        #region Constructors
/// <summary>
/// The constructor does no work; all content comes from the Render overloads and the inherited
/// members they read.
/// </summary>
public Class_Companies_Act_1985() {
}

#endregion

        #region Methods
    /// <summary>
    /// Only defers to the base class, so any setup the base performs is kept; dropping the base
    /// call would skip it.
    /// </summary>
    protected override void InitializeMembers() {
            base.InitializeMembers();
    }

    /// <summary>
    /// The HTML overload writes one complete HTML document. Around each of the four field values it
    /// follows the same sequence: write fixed markup, create a new FragmentStyle, set it to Arial
    /// with zero indexes, call Render, write the value, then call Unrender.
    /// </summary>
    public override void Render(global::Melmeto.Data.Converters.HtmlTextWriter output) {
    	((global::Melmeto.Data.Converters.BaseTextWriter)output).BaseWriter.Write("<HTML><HEAD></HEAD>\r\n<BODY>\r\n<P class=ImprintUniqueID><FONT size=1>");
    	// Unlike the RTF overload, the HTML style sets only the font face and zeroed RTF indexes,
    	// leaving size, weight and colours unset.
    	global::Melmeto.Data.Templates.FragmentStyle __fragment_style_1 = new global::Melmeto.Data.Templates.FragmentStyle();
    	__fragment_style_1.FontFace = "Arial";
    	__fragment_style_1.RtfForegroundColorIndex = 0;
    	__fragment_style_1.RtfBackgroundColorIndex = 0;
    	__fragment_style_1.RtfFontIndex = 0;
    	// Render has to run before the value is written and Unrender after it, so that the style's
    	// opening and closing output enclose exactly that value.
    	__fragment_style_1.Render(output);
    	((global::System.IO.TextWriter)output).Write(this.CompanyName);
    	// The fixed HTML that follows opens with "&nbsp;is a". That non-breaking space keeps the
    	// company name joined to the sentence, so the name itself needs no trailing space.
    	__fragment_style_1.Unrender(output);
    	((global::Melmeto.Data.Converters.BaseTextWriter)output).BaseWriter.Write("<FONT face=Arial>&nbsp;is a \r\nlimited company registered in England and Wales.</FONT></FONT></P>\r\n" +
                    "<P class=ImprintUniqueID><FONT face=Arial size=1>Registered number:<SP> \r\n</SP>#" +
                    "#######. Registered office:<SP> </SP>############</FONT></P>\r\n<P class=ImprintUn" +
                    "iqueID><FONT size=1><FONT face=Arial>Please note \r\nthat<SP>&nbsp;<FONT></FONT>");
    	// Each inserted value gets its own new FragmentStyle with the same settings; none of the
    	// four instances is reused.
    	global::Melmeto.Data.Templates.FragmentStyle __fragment_style_2 = new global::Melmeto.Data.Templates.FragmentStyle();
    	__fragment_style_2.FontFace = "Arial";
    	__fragment_style_2.RtfForegroundColorIndex = 0;
    	__fragment_style_2.RtfBackgroundColorIndex = 0;
    	__fragment_style_2.RtfFontIndex = 0;
    	__fragment_style_2.Render(output);
    	((global::System.IO.TextWriter)output).Write(this.CompanyName);
    	// The fixed HTML that follows begins with a space, which separates the company name from
    	// "may monitor".
    	__fragment_style_2.Unrender(output);
    	((global::Melmeto.Data.Converters.BaseTextWriter)output).BaseWriter.Write("<FONT face=Arial><FONT size=3> \r\n</FONT><SP></SP>may monitor email traffic d" +
                    "ata and also the content of email for the \r\npurposes of security and staff train" +
                    "ing.</FONT><FONT></FONT><P></P>\r\n<P class=ImprintUniqueID><FONT face=Verdana color" +
                    "=#b3b3b3 size=1><FONT face=Arial>This message contains confidential information" +
                    " and is intended only \r\nfor<SP> the intended recipients</SP>. If you are not<SP>" +
                    " an intended recipient \r\n</SP><SP></SP>you should not disseminate, distribute or" +
                    " copy this e-mail. Please \r\nnotify<SP>&nbsp;<FONT></FONT>");
    	// This style wraps the notification address, which the fixed text places between "Please
    	// notify" and "immediately".
    	global::Melmeto.Data.Templates.FragmentStyle __fragment_style_3 = new global::Melmeto.Data.Templates.FragmentStyle();
    	__fragment_style_3.FontFace = "Arial";
    	__fragment_style_3.RtfForegroundColorIndex = 0;
    	__fragment_style_3.RtfBackgroundColorIndex = 0;
    	__fragment_style_3.RtfFontIndex = 0;
    	__fragment_style_3.Render(output);
    	((global::System.IO.TextWriter)output).Write(this.EmailAddress);
    	// Closes the address style before the fixed markup continues the sentence.
    	__fragment_style_3.Unrender(output);
    	((global::Melmeto.Data.Converters.BaseTextWriter)output).BaseWriter.Write("<FONT face=Arial> \r\n<SP></SP>immediately by e-mail if you have received this" +
                    " e-mail by mistake and \r\ndelete this e-mail from your system. E-mail transmissi" +
                    "on cannot be guaranteed to \r\nbe secure or error-free as information could be int" +
                    "ercepted, corrupted, lost, \r\ndestroyed, arrive late or incomplete, or contain vir" +
                    "uses.<SP> <FONT></FONT>");
    	// This style wraps DisplayName, which becomes the subject of the "therefore does not
    	// accept liability" sentence.
    	global::Melmeto.Data.Templates.FragmentStyle __fragment_style_4 = new global::Melmeto.Data.Templates.FragmentStyle();
    	__fragment_style_4.FontFace = "Arial";
    	__fragment_style_4.RtfForegroundColorIndex = 0;
    	__fragment_style_4.RtfBackgroundColorIndex = 0;
    	__fragment_style_4.RtfFontIndex = 0;
    	__fragment_style_4.Render(output);
    	((global::System.IO.TextWriter)output).Write(this.DisplayName);
    	// After this Unrender, the last fixed write ends the document, and DocumentComplete is set
    	// only after that write.
    	__fragment_style_4.Unrender(output);
    	((global::Melmeto.Data.Converters.BaseTextWriter)output).BaseWriter.Write("<SP><FONT face=Arial> \r\n<SP></SP>therefore does not accept liability for any" +
                    " errors or omissions in the \r\ncontents of this message, which arise as a result" +
                    " of e-mail transmission. If \r\nverification is required please request a hard-copy " +
                    "version.</FONT>\r\n<P></P><FONT size=+0></FONT></SP><FONT></FONT>\r\n<P></P><BODY></BO" +
                    "DY><HTML></HTML>\r\n</SP></FONT></SP></FONT></FONT></P></SP></FONT></FONT></P></BODY>" +
                    "</HTML>");
    	((global::Melmeto.Data.Converters.BaseTextWriter)output).DocumentComplete = true;
    }

    /// <summary>
    /// The RTF overload first writes a header that sets up a font table (f0 and f2 Arial, f1
    /// Symbol), a colour table and page layout, then opens the body at \plain\f0\fs16. The four
    /// field values are then handled with the same Render, value, Unrender sequence as the HTML
    /// overload. The closing brace in the final write ends the group opened by {\rtf1.
    /// </summary>
    public override void Render(global::Melmeto.Data.Converters.RtfTextWriter output) {
    	((global::Melmeto.Data.Converters.BaseTextWriter)output).BaseWriter.Write("{\\rtf1\\ansi\\ansicpg1252\\uc1\\deff0\r\n{\\fonttbl\r\n{\\f0\\fswiss\\fcharset" +
                    "0\\fprq2 Arial;}\r\n{\\f1\\froman\\fcharset2\\fprq2 Symbol;}\r\n{\\f2\\fswiss\\fcharset0 " +
                    "Arial;}}\r\n{\\colortbl ;\\red0\\green0\\blue0 ;\\red255\\green255\\blue255 ;\\red191\\g" +
                    "reen191\\blue191 ;}\r\n{\\stylesheet\r\n{\\s0\\itap0\\nowidctlpar\\f0\\fs24 [Normal];}\r\n" +
                    "{\\*\\cs10\\additive Default Paragraph Font;}}\r\n{\\*\\generator TX_RTF32 14.0.520.503" +
                    ";}\\deftab1134\\paperw12240\\paperh15840\\margl1440\\margt1440\\margr1440\\margb1440\\w" +
                    "idowctrl\\formshade\\sectd\\headery720\\footery720\\pgwsxn12240\\pghsxn15840\\marglsxn180" +
                    "0\\margtsxn1440\\margrsxn1800\\margbsxn1440\\pard\\itap0\\nowidctlpar\\tx720\\tx1440\\tx2" +
                    "160\\tx2880\\tx3600\\tx4320\\tx5040\\tx5760\\tx6480\\tx7200\\tx7920\\tx8640\\tx9360\\tx10" +
                    "080\\plain\\f0\\fs16 ");
    	// The RTF style sets every attribute explicitly, so each inserted value is plain Arial
    	// with no bold, italic or underline, whatever formatting was active before it.
    	global::Melmeto.Data.Templates.FragmentStyle __fragment_style_1 = new global::Melmeto.Data.Templates.FragmentStyle();
    	__fragment_style_1.FontFace = "Arial";
    	// Size 8 matches the body's \fs16, because RTF font sizes are counted in half-points (16 /
    	// 2 = 8), so values show at the size of the text around them.
    	__fragment_style_1.FontSize = new System.Nullable<int>(8);
    	__fragment_style_1.Bold = new System.Nullable<bool>(false);
    	__fragment_style_1.Italic = new System.Nullable<bool>(false);
    	__fragment_style_1.Underline = new System.Nullable<bool>(false);
    	__fragment_style_1.ForegroundColorInfo.Color = "";
    	__fragment_style_1.BackgroundColorInfo.Color = "window";
    	__fragment_style_1.RtfForegroundColorIndex = 0;
    	// RTF colour index 2 counts the empty automatic entry before the first semicolon of the
    	// colour table, so it refers to the \red255\green255\blue255 entry.
    	__fragment_style_1.RtfBackgroundColorIndex = 2;
    	// Font index 2 selects \f2, the second Arial entry in the header's font table, not \f0.
    	__fragment_style_1.RtfFontIndex = 2;
    	// This Render call writes the style's RTF, so it must come after the header has defined
    	// the font and colour tables that the indexes refer to.
    	__fragment_style_1.Render(output);
    	((global::System.IO.TextWriter)output).Write(this.CompanyName);
    	// The fixed text that follows starts with \loch\f0\hich\f0, which switches back to font
    	// f0, and then \~, an RTF non-breaking space that keeps the name joined to "is a".
    	__fragment_style_1.Unrender(output);
    	((global::Melmeto.Data.Converters.BaseTextWriter)output).BaseWriter.Write("\\loch\\f0\\hich\\f0\\~is a limited company registered in England and Wales.\\" +
                    "par\\par Registered number: ########. Registered office: ############\\par\\par " +
                    "Please note that\\~");
    	// The second company-name insertion uses the same style settings as the first, but in a
    	// new instance.
    	global::Melmeto.Data.Templates.FragmentStyle __fragment_style_2 = new global::Melmeto.Data.Templates.FragmentStyle();
    	__fragment_style_2.FontFace = "Arial";
    	__fragment_style_2.FontSize = new System.Nullable<int>(8);
    	__fragment_style_2.Bold = new System.Nullable<bool>(false);
    	__fragment_style_2.Italic = new System.Nullable<bool>(false);
    	__fragment_style_2.Underline = new System.Nullable<bool>(false);
    	__fragment_style_2.ForegroundColorInfo.Color = "";
    	__fragment_style_2.BackgroundColorInfo.Color = "window";
    	__fragment_style_2.RtfForegroundColorIndex = 0;
    	__fragment_style_2.RtfBackgroundColorIndex = 2;
    	__fragment_style_2.RtfFontIndex = 2;
    	__fragment_style_2.Render(output);
    	((global::System.IO.TextWriter)output).Write(this.CompanyName);
    	// This fixed text starts with a literal space instead of \~, and later \plain\f0\fs16\cf3
    	// resets formatting and changes the confidentiality paragraphs to colour entry 3.
    	__fragment_style_2.Unrender(output);
    	((global::Melmeto.Data.Converters.BaseTextWriter)output).BaseWriter.Write(" may monitor email traffic data and also the content of email for the purpose" +
                    "s of security and staff training.\\par\\plain\\f0\\fs16\\cf3\\par This message contains" +
                    " confidential information and is intended only for the intended recipients. I" +
                    "f you are not an intended recipient you should not disseminate, distribute or " +
                    "copy this e-mail. Please notify\\loch\\f0\\hich\\f0\\~");
    	// Surrounds the email address. The fixed text just before it ends with \loch\f0\hich\f0\~,
    	// so the address follows "notify" after a non-breaking space.
    	global::Melmeto.Data.Templates.FragmentStyle __fragment_style_3 = new global::Melmeto.Data.Templates.FragmentStyle();
    	__fragment_style_3.FontFace = "Arial";
    	__fragment_style_3.FontSize = new System.Nullable<int>(8);
    	__fragment_style_3.Bold = new System.Nullable<bool>(false);
    	__fragment_style_3.Italic = new System.Nullable<bool>(false);
    	__fragment_style_3.Underline = new System.Nullable<bool>(false);
    	__fragment_style_3.ForegroundColorInfo.Color = "";
    	__fragment_style_3.BackgroundColorInfo.Color = "window";
    	__fragment_style_3.RtfForegroundColorIndex = 0;
    	__fragment_style_3.RtfBackgroundColorIndex = 2;
    	__fragment_style_3.RtfFontIndex = 2;
    	__fragment_style_3.Render(output);
    	((global::System.IO.TextWriter)output).Write(this.EmailAddress);
    	// The fixed text ends with a trailing space, which separates "viruses." from the
    	// DisplayName written next.
    	__fragment_style_3.Unrender(output);
    	((global::Melmeto.Data.Converters.BaseTextWriter)output).BaseWriter.Write(" immediately by e-mail if you have received this e-mail by mistake and del" +
                    "ete this e-mail from your system. E-mail transmission cannot be guaranteed to b" +
                    "e secure or error-free as information could be intercepted, corrupted, lost, de" +
                    "stroyed, arrive late or incomplete, or contain viruses. ");
    	// The fourth style has the same settings as the other three and only wraps DisplayName.
    	global::Melmeto.Data.Templates.FragmentStyle __fragment_style_4 = new global::Melmeto.Data.Templates.FragmentStyle();
    	__fragment_style_4.FontFace = "Arial";
    	__fragment_style_4.FontSize = new System.Nullable<int>(8);
    	__fragment_style_4.Bold = new System.Nullable<bool>(false);
    	__fragment_style_4.Italic = new System.Nullable<bool>(false);
    	__fragment_style_4.Underline = new System.Nullable<bool>(false);
    	__fragment_style_4.ForegroundColorInfo.Color = "";
    	__fragment_style_4.BackgroundColorInfo.Color = "window";
    	__fragment_style_4.RtfForegroundColorIndex = 0;
    	__fragment_style_4.RtfBackgroundColorIndex = 2;
    	__fragment_style_4.RtfFontIndex = 2;
    	__fragment_style_4.Render(output);
    	((global::System.IO.TextWriter)output).Write(this.DisplayName);
    	// The final write ends the last paragraph and closes the outer RTF group, and
    	// DocumentComplete is set only after it.
    	__fragment_style_4.Unrender(output);
    	((global::Melmeto.Data.Converters.BaseTextWriter)output).BaseWriter.Write(" therefore does not accept liability for any errors or omissions in the cont" +
                    "ents of this message, which arise as a result of e-mail transmission. If verifi" +
                    "cation is required please request a hard-copy version.\\par\\par}");
    	((global::Melmeto.Data.Converters.BaseTextWriter)output).DocumentComplete = true;
    }

    /// <summary>
    /// The plain-text overload uses no FragmentStyle and writes the same wording. It uses U+00A0
    /// no-break spaces where the other formats use &amp;nbsp; or \~, and it separates paragraphs
    /// with blank lines (\r\n\r\n).
    /// </summary>
    public override void Render(global::Melmeto.Data.Converters.PlainTextWriter output) {
    	((global::System.IO.TextWriter)output).Write(this.CompanyName);
    	((global::Melmeto.Data.Converters.BaseTextWriter)output).BaseWriter.Write("\u00a0is a limited company registered in England and Wales.\r\n\r\nRegiste" +
                    "red number: ########. Registered office: ############\r\n\r\nPlease note that" +
                    "\u00a0");
    	((global::System.IO.TextWriter)output).Write(this.CompanyName);
    	((global::Melmeto.Data.Converters.BaseTextWriter)output).BaseWriter.Write(" may monitor email traffic data and also the content of email for the pu" +
                    "rposes of security and staff training.\r\n\r\nThis message contains confidential" +
                    " information and is intended only for the intended recipients. If you are not" +
                    " an intended recipient you should not disseminate, distribute or copy this e-m" +
                    "ail. Please notify\u00a0");
    	((global::System.IO.TextWriter)output).Write(this.EmailAddress);
    	((global::Melmeto.Data.Converters.BaseTextWriter)output).BaseWriter.Write(" immediately by e-mail if you have received this e-mail by mistake and" +
                    " delete this e-mail from your system. E-mail transmission cannot be guarantee" +
                    "d to be secure or error-free as information could be intercepted, corrupted, l" +
                    "ost, destroyed, arrive late or incomplete, or contain viruses. ");
    	((global::System.IO.TextWriter)output).Write(this.DisplayName);
    	((global::Melmeto.Data.Converters.BaseTextWriter)output).BaseWriter.Write(" therefore does not accept liability for any errors or omissions in the c" +
                    "ontents of this message, which arise as a result of e-mail transmission. If ver" +
                    "ification is required please request a hard-copy version. \r\n\r\n");
    	// Sets the completion flag as the other overloads do; here it is set directly on the
    	// writer, without casting it to BaseTextWriter.
    	output.DocumentComplete = true;
    }
        #endregion
    
    }
}

#pragma warning restore 1591
