using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Melmeto.Common.Win32;
using Melmeto.Data.Converters;
using TXTextControl;
using Form = System.Windows.Forms.Form;
using ToolTip = System.Windows.Forms.ToolTip;
using HorizontalAlignment = TXTextControl.HorizontalAlignment;
using Image = System.Drawing.Image;

namespace Melmeto.Common.UI.RichTextEditor
{
    /// <summary>
    /// RTE Wrapper class for TXTextControl
    /// </summary>
    public class RichTextEditor : TextControlWrapper
    {
        #region fields

        /// <summary>
        /// Print bounds from PrintPageEventArgs are in hundredths of an inch, while EM_FORMATRANGE
        /// takes twips (1440 per inch), so each value is multiplied by 14.4. A 1-inch margin of 100
        /// becomes 1440.
        /// </summary>
        private const double anInch = 14.4;

        /// <summary>
        /// Counter that suppresses nested updates while a command or a UI update is running
        /// </summary>
        int _Updating;

        private ToolTip myToolTip;

        private PrintDialog m_PrintDialog;

        private PrintPreviewDialog m_PrintPreviewDialog;

        private PrintDocument m_PrintDocument;

        private FindForm m_SearchForm;

        private ReplaceForm m_ReplaceForm;

        #endregion fields
        #region properties

        /// <summary>
        /// Initialize printing dialog for easy use
        /// </summary>
        private PrintDialog PrintDialog
        {
            get
            {
                if (m_PrintDialog == null)
                {
                    m_PrintDialog = new PrintDialog();

                    // Page range, current page and selection options are off because PrintPage
                    // always prints the whole text starting at character 0.
                    m_PrintDialog.AllowCurrentPage = false;
                    m_PrintDialog.AllowSelection = false;
                    m_PrintDialog.AllowSomePages = false;
                    // The print and preview dialogs share this document, so printer settings
                    // chosen in the print dialog also apply to the preview and to Print().
                    m_PrintDialog.Document = PrintDocument;
                    m_PrintDialog.UseEXDialog = true;
                }
                
                return m_PrintDialog;
            }
        }

        /// <summary>
        /// Initialize printing dialog for easy use
        /// </summary>
        private PrintPreviewDialog PrintPreviewDialog
        {
            get
            {
                if (m_PrintPreviewDialog == null)
                {
                    m_PrintPreviewDialog = new PrintPreviewDialog();

                    m_PrintPreviewDialog.Document = PrintDocument;
                    m_PrintPreviewDialog.UseAntiAlias = true;
                    m_PrintPreviewDialog.ShowIcon = false;
                }
                return m_PrintPreviewDialog;
            }
        }

        /// <summary>
        /// Document to be printed
        /// </summary>
        private PrintDocument PrintDocument
        {
            get
            {
                
                if (m_PrintDocument == null)
                {
                    m_PrintDocument = new PrintDocument();
                    m_PrintDocument.PrintPage += new PrintPageEventHandler(m_PrintDocument_PrintPage);
                    m_PrintDocument.BeginPrint += new PrintEventHandler(m_PrintDocument_BeginPrint);
                }
                return m_PrintDocument;
            }
        }

        /// <summary>
        /// Get search form
        /// </summary>
        private FindForm SearchForm
        {
            get
            {
                if (m_SearchForm == null)
                {
                    // Created once and reused. A form closed after ShowDialog is hidden rather
                    // than disposed, so later calls show the same instance.
                    m_SearchForm = new FindForm(this);
                }

                return m_SearchForm;
            }
        }

        /// <summary>
        /// Get replace form
        /// </summary>
        private ReplaceForm ReplaceForm
        {
            get
            {
                if (m_ReplaceForm == null)
                {
                    m_ReplaceForm = new ReplaceForm(this);
                }

                return m_ReplaceForm;
            }
        }

        #endregion properties

        private EventHandler UpdateUIEvent;

        /// <summary>
        /// Occurs when some portions of the UI need updating (typically when text selection or font formatting changes)
        /// </summary>
        public event EventHandler UpdateUI
        {
            add { UpdateUIEvent += value; }
            remove { UpdateUIEvent -= value; }
        }

        protected virtual void OnUpdateUI(EventArgs e)
        {
            if (UpdateUIEvent != null) UpdateUIEvent(this, e);
        }

        public RichTextEditor()
        {
            BorderStyle = System.Windows.Forms.BorderStyle.None;

            // Create a new ToolTip and initialize it. 
            myToolTip = new ToolTip();

            // setup empty context menu in such way that we can disable it if needed
            ContextMenu = new ContextMenu();

            HypertextLinkClicked += new HypertextLinkEventHandler(TextBox_LinkClicked);

            // Reading Handle creates the window handle if it does not exist yet, so the caret can
            // be hidden during construction.
            NativeMethods.HideCaret(Handle);
        }

        /// <summary>
        /// Insert specified image file to current position in RTE
        /// </summary>
        /// <param name="fileName">File name of image to be inserted</param>
        private void InsertImage(string fileName)
        {
            // Only a missing file is ignored silently. Any other failure, including a file that is
            // not a valid image, shows a message box.
            try
            {
                using (Image image = Image.FromFile(fileName))
                {
                    InsertImage(image);
                }
            }
            catch (FileNotFoundException)
            {
                //Only show an error if the user has specified a file (sometimes the opendialogue run twice and blanks it on the second run), 
                //if file not found then just don't attach an image
            }
            catch (Exception e)
            {
                MessageBox.Show("There was an error inserting the selected image into the editor. Please select a different image and try again.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Inserts an image into the editor
        /// </summary>
        public void InsertImage(Image _image)
        {
            //Insert image to current position
            var _imageWriter = new RtfTextWriter();
            //Create full rich text header so the whole image editor isn't formatted by this 
            _imageWriter.BaseWriter.Write(RtfTextWriter.RtfHeader);
            // The header and footer around the picture make a complete RTF document, which then
            // replaces the current selection.
            _imageWriter.Write(_image);
            _imageWriter.BaseWriter.Write(RtfTextWriter.RtfFooter);

            //Add this onto the end of any other information
            SelectedRtf = _imageWriter.ToString();
        }

        /// <summary>
        /// Shows the find form
        /// </summary>
        public void ShowFindDialog()
        {
            SearchForm.ShowDialog();
        }

        /// <summary>
        /// Shows the Replace form
        /// </summary>
        public void ShowReplaceDialog()
        {
            ReplaceForm.ShowDialog();
        }

        private void DoUpdateUI()
        {
            OnUpdateUI(EventArgs.Empty);
        }
       
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // KeyDown subscribers run before the shortcuts below, and the shortcuts still run if a
            // subscriber set Handled.
            base.OnKeyDown(e);
            
            switch (e.KeyCode)
            {
                case Keys.A:
                    // Modifiers are compared exactly, so Ctrl+Shift+B does not toggle bold. Find
                    // and Replace below test e.Control instead, so they also fire with Shift or
                    // Alt held.
                    if (e.Modifiers == Keys.Control)
                    {
                        e.Handled = true;
                        SelectAll();
                    }
                    break;

                case Keys.B:
                    if (e.Modifiers == Keys.Control)
                    {
                        ExecuteCommand(Command.ToggleBold);
                        e.Handled = true;
                    }
                    break;

                case Keys.I:
                    if (e.Modifiers == Keys.Control)
                    {
                        e.Handled = true;
                        ExecuteCommand(Command.ToggleItalic);
                    }
                    break;

                case Keys.U:
                    if (e.Modifiers == Keys.Control)
                    {
                        ExecuteCommand(Command.ToggleUnderline);
                        e.Handled = true;
                    }
                    break;

                case Keys.C:
                    if (e.Modifiers == Keys.Control)
                    {
                        ExecuteCommand(Command.Copy);
                        e.Handled = true;
                    }
                    break;

                case Keys.X:
                    if (e.Modifiers == Keys.Control)
                    {
                        ExecuteCommand(Command.Cut);
                        e.Handled = true;
                    }
                    break;

                case Keys.V:
                    if (e.Modifiers == Keys.Control)
                    {
                        ExecuteCommand(Command.Paste);
                        e.Handled = true;
                    }
                    break;

                case Keys.Right:
                    if (e.Modifiers == (Keys.Alt | Keys.Control))
                    {
                        ExecuteCommand(Command.IncreaseIndent);
                        e.Handled = true;
                    }
                    break;

                case Keys.Left:
                    if (e.Modifiers == (Keys.Alt | Keys.Control))
                    {
                        ExecuteCommand(Command.DecreaseIndent);
                        e.Handled = true;
                    }
                    break;

                case Keys.L:
                    if (e.Modifiers == Keys.Control)
                    {
                        ExecuteCommand(Command.FormatLeft);
                        e.Handled = true;
                    }
                    break;

                case Keys.R:
                    if (e.Modifiers == Keys.Control)
                    {
                        ExecuteCommand(Command.FormatRight);
                        e.Handled = true;
                    }
                    break;

                case Keys.E:
                    if (e.Modifiers == Keys.Control)
                    {
                        ExecuteCommand(Command.FormatCenter);
                        e.Handled = true;
                    }
                    break;

                case Keys.J:
                    if (e.Modifiers == Keys.Control)
                    {
                        ExecuteCommand(Command.FormatJustify);
                        e.Handled = true;
                    }
                    break;

                case Keys.OemMinus:
                    if (e.Modifiers == Keys.Control)
                    {
                        ExecuteCommand(Command.ToogleStrikeout);
                        e.Handled = true;
                    }
                    break;

                // Keys.Add is the plus key on the numeric keypad. Ctrl alone gives subscript and
                // Ctrl+Shift gives superscript.
                case Keys.Add:
                    if (e.Modifiers == Keys.Control)
                    {
                        ExecuteCommand(Command.ToggleSubscript);
                        e.Handled = true;
                    }
                    else if (e.Modifiers == (Keys.Control | Keys.Shift))
                    {
                        ExecuteCommand(Command.ToggleSuperscript);
                        e.Handled = true;
                    }
                    break;

                case Keys.Tab:
                    // Tab is inserted here as a literal character, with any held modifier.
                    if (!ReadOnly) Selection.Text = "\t";
                    break;

                case Keys.Back:
                case Keys.Up:
                case Keys.Down:
                case Keys.Space:
                    if (e.Modifiers == Keys.Control)
                    {
                        return;
                    }
                    break;
                case Keys.F7:
                    //Spellcheck
                    if (e.Modifiers == Keys.None)
                    {
                        ExecuteCommand(Command.CheckSpelling);
                        e.Handled = true;
                    }
                    break;
                case Keys.F://Find
                    if (e.Control)
                    {
                        ExecuteCommand(Command.ShowFindDialog);
                        e.Handled = true;
                    }
                    break;
                case Keys.H://Replace
                    if (e.Control)
                    {
                        ExecuteCommand(Command.ShowReplaceDialog);
                        e.Handled = true;
                    }
                    break;

                case Keys.P:
                    if (e.Modifiers == Keys.Control)
                    {
                        ExecuteCommand(Command.Properties);
                        e.Handled = true;
                    }
                    break;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Drops the tab character that OnKeyDown has already inserted, so it does not appear
            // twice.
            if (e.KeyChar == '\t')
            {
                e.Handled = true;
                return;
            }

            base.OnKeyPress(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (_Updating > 0) return;

            base.OnTextChanged(e);
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            if (_Updating > 0) return;

            base.OnSelectionChanged(e);

            // The counter keeps UpdateUI handlers that change the selection from re-entering this
            // method.
            try
            {
                _Updating++;
                DoUpdateUI();
            }
            finally
            {
                _Updating--;
            }
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            base.OnMouseUp(mevent);

            // Check if the current control has context menu attached 
            // and display it with mouse click cordinates
            if (mevent.Button == MouseButtons.Right && ContextMenuStrip != null)
            {
                // Shown only for the right button and only when a ContextMenuStrip is assigned.
                // The location is relative to this control.
                ContextMenuStrip.Show(this, mevent.Location);
            }
        }

        /// <summary>
        /// Add link processing to RTE
        /// </summary>
        private void TextBox_LinkClicked(object sender, HypertextLinkEventArgs e)
        {
           Uri uri;
           // Only absolute http, https and mailto targets are passed to the shell. Relative links,
           // file paths and other schemes are ignored.
           if (Uri.TryCreate(e.HypertextLink.Target, UriKind.Absolute, out uri) &&
               (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeMailto))
           {
               Process.Start(uri.AbsoluteUri);
           }
        }

        #region Public Methods

        /// <summary>
        /// Displays a print preview dialog
        /// </summary>
        public void ShowPrintPreviewDialog()
        {
            PrintPreviewDialog.ShowDialog();
        }

        /// <summary>
        /// Displays a print dialog
        /// </summary>
        public void ShowPrintDialog()
        {
            PrintDialog.ShowDialog();
        }

        /// <summary>
        /// Prints the document
        /// </summary>
        public void Print()
        {
            // Prints at once with the settings currently held by the shared PrintDocument, without
            // showing a dialog.
            PrintDocument.Print();
        }

        #endregion Public Methods

        #region Printing Events

        private int checkPrint;

        /// <summary>
        /// The print dialog, the preview dialog and Print() all share one PrintDocument, so the
        /// position must go back to 0 at every run. Otherwise a print after a preview would start
        /// past the last character.
        /// </summary>
        private void m_PrintDocument_BeginPrint(object sender, PrintEventArgs e)
        {
            //reset on begin print event (called multiple time when printing)
            checkPrint = 0;
        }

        private void m_PrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            // checkPrint carries the position across pages. With 5000 characters, if the first
            // page fits 2100, the next call starts at 2100. HasMorePages stays true until the
            // returned index reaches Text.Length.
            checkPrint = Print(checkPrint, Text.Length, e);

            if (checkPrint < Text.Length)
            {
                e.HasMorePages = true;
            }
            else
            {
                e.HasMorePages = false;
            }
        }

        #endregion Printing Events

        #region Printing event implementation

        /// <summary>
        /// Renders the characters from charFrom up to charTo into the margin area of one page. It
        /// returns the index of the first character that did not fit, which becomes charFrom for
        /// the next page.
        /// </summary>
        private int Print(int charFrom, int charTo, PrintPageEventArgs e)
        {
            var marginBounds = e.MarginBounds;
            var RtEMarginBound = new NativeMethods.RECT
            {
                top = (int)(marginBounds.Top * anInch),
                bottom = (int)(marginBounds.Bottom * anInch),
                left = (int)(marginBounds.Left * anInch),
                right = (int)(marginBounds.Right * anInch)
            };

            var pageBounds = e.PageBounds;
            var RtEPageBound = new NativeMethods.RECT
            {
                top = (int)(pageBounds.Top * anInch),
                bottom = (int)(pageBounds.Bottom * anInch),
                left = (int)(pageBounds.Left * anInch),
                right = (int)(e.PageBounds.Right * anInch)
            };

            //Declare our local variables we'll need to perform the print operation.
            IntPtr hdc = e.Graphics.GetHdc();
            NativeMethods.FORMATRANGE fmtRange = new NativeMethods.FORMATRANGE
            {
                chrg = { cpMax = charTo, cpMin = charFrom},
                hdc = hdc,
                hdcTarget = hdc,
                rc = RtEMarginBound,
                rcPage = RtEPageBound
            };
            IntPtr res = IntPtr.Zero;
            IntPtr wParam = IntPtr.Zero;
            // A wParam of 1 makes EM_FORMATRANGE draw as well as measure; 0 would only measure.
            wParam = new IntPtr(1); // format and draw
            // We need to allocate a buffer in memory backed be a local variable...
            IntPtr lParam = IntPtr.Zero;
            // The message takes a pointer, so the structure is copied into unmanaged memory and
            // freed right after SendMessage returns. The buffer is fresh, so there are no old
            // contents to release, hence false.
            lParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(fmtRange));
            Marshal.StructureToPtr(fmtRange, lParam, false);
            res = NativeMethods.SendMessage(Handle, NativeMethods.EM_FORMATRANGE, wParam, lParam);
            Marshal.FreeCoTaskMem(lParam);
            // The device context has to stay obtained until SendMessage has drawn into it. It must
            // be released before the Graphics object can be used again.
            e.Graphics.ReleaseHdc(hdc);

            return res.ToInt32();
        }   
        #endregion Printing event implementation

        public void ExecuteCommand(Command command)
        {
            ExecuteCommand(command, null);
        }

        public void ExecuteCommand(Command command, object argument)
        {
            // While a command or an UpdateUI handler is running, further commands are dropped
            // without raising BeforeCommandExecuted or AfterCommandExecuted. This way a toolbar
            // that sets its own values from UpdateUI does not feed them back as commands. Commands
            // that open modal dialogs (find, replace, print) keep the counter raised while the
            // dialog is open, so any command issued from inside those dialogs is dropped too.
            if (_Updating > 0) return;

            var args = new CommandExecutedEventArgs(command, argument);
            OnBeforeCommandExecuted(args);

            // A cancelled command still raises AfterCommandExecuted with the same arguments, so
            // handlers see Cancel set there.
            if (args.Cancel)
            {
                OnAfterCommandExecuted(args);
                return;
            }

            try
            {
                // Raising the counter also stops OnTextChanged and OnSelectionChanged from
                // reaching the base class. NewFile, for example, clears the text without raising
                // TextChanged, and UpdateUI is raised once at the end instead of per change.
                _Updating++;
                switch (command)
                {
                    case Command.NewFile: // only new document
                        Text = string.Empty;
                        break;

                    case Command.Open: // Open Load
                        // Convert.ToString turns a null argument into an empty string. The file is
                        // always read and written as RTF.
                        Load(Convert.ToString(argument), StreamType.RichTextFormat);
                        break;

                    case Command.SaveAs:// save as
                        Save(Convert.ToString(argument), StreamType.RichTextFormat);
                        break;
                    case Command.Print: // print currently open file
                        Print();
                        break;

                    case Command.PrintSetup: // print page setup
                        ShowPrintDialog();
                        break;

                    case Command.PrintWithPreview:  // print with preview
                        ShowPrintPreviewDialog();
                        break;

                    case Command.ShowFindDialog: // Find text
                        ShowFindDialog();
                        break;

                    case Command.ShowReplaceDialog: // replace text
                        // Replace is refused in read-only mode; Find is not.
                        if (!ReadOnly)
                        {
                            ShowReplaceDialog();
                        }
                        break;

                    case Command.Cut: // cut according to mouse position
                        Cut();
                        break;

                    case Command.Copy:
                        Copy();
                        break;

                    case Command.Paste:
                        Paste();
                        break;

                    case Command.Undo: // undo
                        Undo();
                        break;

                    case Command.Redo: // redo
                        Redo();
                        break;

                    case Command.Delete: // delete
                        Selection.Text = string.Empty;
                        break;

                    case Command.SelectAll: // select all
                        SelectAll();
                        break;

                    case Command.InsertImage: // insert image
                        InsertImage(Convert.ToString(argument));
                        break;

                    case Command.InsertNumberedList: // numbered list
                        // Choosing the list type already in effect removes the list. A bulleted
                        // selection switches straight to numbered.
                        if (Selection.ListFormat.Type != ListType.Numbered)
                        {
                            Selection.ListFormat.Type = ListType.Numbered;
                        }
                        else
                        {
                            Selection.ListFormat.Type = ListType.None;
                        }
                        break;

                    case Command.InsertBullets: // bullets list
                        if (Selection.ListFormat.Type != ListType.Bulleted)
                        {
                            Selection.ListFormat.Type = ListType.Bulleted;
                        }
                        else
                        {
                            Selection.ListFormat.Type = ListType.None;
                        }
                        break;

                    case Command.ToggleBold: // bold selection
                        Selection.Bold = !Selection.Bold;
                        ReplicateSelectionFormatting(command);
                        break;

                    case Command.ToggleUnderline: // underline selection
                        // Any underline other than Single counts as off, so a double underline
                        // becomes Single rather than None.
                        Selection.Underline = Selection.Underline == FontUnderlineStyle.Single ? FontUnderlineStyle.None : FontUnderlineStyle.Single;
                        ReplicateSelectionFormatting(command);
                        break;

                    case Command.ToggleItalic: // italicize selection
                        Selection.Italic = !Selection.Italic;
                        ReplicateSelectionFormatting(command);
                        break;
                    
                    case Command.ToogleStrikeout: // strikethrough selection
                        Selection.Strikeout = !Selection.Strikeout;
                        ReplicateSelectionFormatting(command);
                        break;

                    case Command.ToggleSubscript: // toggle subscript text
                        // Moves the baseline down by half the font size, or back to 0 when it is
                        // already below 0. With a FontSize of 240 a press shifts it by 120.
                        // GetCommandState reads only the sign of the baseline.
                        Selection.Baseline = Selection.Baseline < 0 ? 0 : Selection.Baseline - (Selection.FontSize / 2);
                        ReplicateSelectionFormatting(command);
                        break;

                    case Command.ToggleSuperscript: // toggle superscript text
                        // Same step in the other direction, so one subscript followed by one
                        // superscript brings the baseline back to 0.
                        Selection.Baseline = Selection.Baseline + (Selection.FontSize / 2);
                        ReplicateSelectionFormatting(command);
                        break;

                    case Command.FormatLeft: // align selected text to left
                        Selection.ParagraphFormat.Alignment = HorizontalAlignment.Left;
                        break;
                    case Command.FormatCenter: // align selected text to center
                        Selection.ParagraphFormat.Alignment = HorizontalAlignment.Center;
                        break;

                    case Command.FormatRight: // align selected text to right
                        Selection.ParagraphFormat.Alignment = HorizontalAlignment.Right;
                        break;

                    case Command.FormatJustify: // align selected text to justify
                        Selection.ParagraphFormat.Alignment = HorizontalAlignment.Justify;
                        break;

                    case Command.IncreaseIndent: // increase identation
                        // Each step moves the left indent by 200. No lower bound is applied here;
                        // GetCommandState reports DecreaseIndent as Disabled once LeftIndent is
                        // not above 0.
                        Selection.ParagraphFormat.LeftIndent = Selection.ParagraphFormat.LeftIndent + 200;
                        break;

                    case Command.DecreaseIndent: // decrease identation
                        Selection.ParagraphFormat.LeftIndent = Selection.ParagraphFormat.LeftIndent - 200;
                        break;

                    case Command.SetFontName: // select font name
                        Selection.FontName = (string)argument;
                        ReplicateSelectionFormatting(command);
                        break;

                    case Command.SetFontSize: // select font size
                        // The argument must be a point size boxed as a float; it is stored in
                        // twentieths of a point, so 10.5 becomes 210. A boxed double or int fails
                        // the cast, so the size stays as it was and the command ends cancelled.
                        Selection.FontSize = (int)((float)argument * 20);
                        ReplicateSelectionFormatting(command);
                        break;

                    case Command.SetTextColor: // selec text colour
                        Selection.ForeColor = (Color)argument;
                        ReplicateSelectionFormatting(command);
                        break;

                    case Command.SetTextBackColor: // select text highlight colour
                        Selection.TextBackColor = (Color)argument;
                        ReplicateSelectionFormatting(command);
                        break;

                    case Command.SetZoomRate: // select zoom
                        // Needs a boxed float as well. Convert.ToInt32 rounds halves to the even
                        // integer, so 100.5 becomes 100 and 101.5 becomes 102.
                        ZoomFactor = Convert.ToInt32((float)argument);
                        OnZoomRateChanged(EventArgs.Empty);
                        break;
                }

                // Reached only when the command did not throw. A failed command skips UpdateUI
                // and raises AfterCommandExecuted with Cancel set, as a cancelled one does.
                // Commands without a case in the switch, such as CheckSpelling and Properties,
                // only raise the events and UpdateUI.
                DoUpdateUI();
            }
            catch (Exception) { args.Cancel = true; }
            finally
            {
                _Updating--;
            }

            OnAfterCommandExecuted(args);
        }

        public CommandState GetCommandState(Command command)
        {
            // For toggle, list and alignment commands, Enabled and Disabled report whether the
            // format is on, not whether the command can run. Commands without a case, such as
            // IncreaseIndent, stay Undetermined.
            CommandState state = CommandState.Undetermined;

            switch (command)
            {
                case Command.Undo: // undo
                    state = CanUndo ? CommandState.Enabled : CommandState.Disabled;
                    break;

                case Command.Redo: // redo
                    state = CanRedo ? CommandState.Enabled : CommandState.Disabled;
                    break;

                case Command.InsertNumberedList:
                    state = Selection.ListFormat.Type == ListType.Numbered ? CommandState.Enabled : CommandState.Disabled;
                    break;

                case Command.InsertBullets:
                    state = Selection.ListFormat.Type == ListType.Bulleted ? CommandState.Enabled : CommandState.Disabled;
                    break;

                case Command.ToggleBold:
                    state = Selection.Bold ? CommandState.Enabled : CommandState.Disabled;
                    break;

                case Command.ToggleUnderline:
                    state = Selection.Underline == FontUnderlineStyle.Single ? CommandState.Enabled : CommandState.Disabled;
                    break;

                case Command.ToggleItalic:
                    state = Selection.Italic ? CommandState.Enabled : CommandState.Disabled;
                    break;
  
                case Command.ToogleStrikeout:
                    state = Selection.Strikeout ? CommandState.Enabled : CommandState.Disabled;
                    break;

                case Command.ToggleSubscript:
                    state = Selection.Baseline < 0 ? CommandState.Enabled : CommandState.Disabled;
                    break;

                case Command.ToggleSuperscript:
                    state = Selection.Baseline > 0 ? CommandState.Enabled : CommandState.Disabled;
                    break;

                case Command.FormatLeft: // align selected text to left
                    state = Selection.ParagraphFormat.Alignment == HorizontalAlignment.Left ? CommandState.Enabled : CommandState.Disabled;
                    break;

                case Command.FormatCenter: // align selected text to center
                    state = Selection.ParagraphFormat.Alignment == HorizontalAlignment.Center ? CommandState.Enabled : CommandState.Disabled;
                    break;

                case Command.FormatRight: // align selected text to right
                    state = Selection.ParagraphFormat.Alignment == HorizontalAlignment.Right ? CommandState.Enabled : CommandState.Disabled;
                    break;

                case Command.FormatJustify: // align selected text to justify
                    state =Selection.ParagraphFormat.Alignment == HorizontalAlignment.Justify ? CommandState.Enabled : CommandState.Disabled;
                    break;

                case Command.DecreaseIndent: // decrease identation
                    state = Selection.ParagraphFormat.LeftIndent > 0 ? CommandState.Enabled : CommandState.Disabled;
                    break;
            }

            return state;
        }

        public object GetCommandArgument(Command command)
        {
            object argument = null;

            switch (command)
            {
                case Command.SetFontName: // select font name
                    argument = Selection.FontName;
                    break;

                case Command.SetFontSize: // select font size
                    // With mixed sizes in the selection this returns an empty string instead of a
                    // float, so callers must handle both types. Otherwise a stored 210 is returned
                    // as 10.5.
                    if (!Selection.IsCommonValueSelected(Selection.Attribute.FontSize)) return string.Empty;
                    argument = (float)(Selection.FontSize / 20f);
                    break;

                case Command.SetTextColor: // selec text colour
                    argument = Selection.ForeColor;
                    break;

                case Command.SetTextBackColor: // select text highlight colour
                    argument = Selection.TextBackColor;
                    break;

                case Command.SetZoomRate: // select zoom
                    argument = ZoomFactor;
                    break;
            }

            return argument;
        }

        #region Command Executed

        /// <summary>
        /// Occurs when a command was executed
        /// </summary>
        public event EventHandler<CommandExecutedEventArgs> AfterCommandExecuted;

        /// <summary>
        /// Occurs before a command is executed
        /// </summary>
        public event EventHandler<CommandExecutedEventArgs> BeforeCommandExecuted;

        protected virtual void OnAfterCommandExecuted(CommandExecutedEventArgs args)
        {
            if (AfterCommandExecuted != null) AfterCommandExecuted(this, args);
        }

        protected virtual void OnBeforeCommandExecuted(CommandExecutedEventArgs args)
        {
            if (BeforeCommandExecuted != null) BeforeCommandExecuted(this, args);
        }

        #endregion Command Executed

        /// <summary>
        /// Occurs when the zoom rate changes
        /// </summary>
        public event EventHandler ZoomRateChanged;

        protected virtual void OnZoomRateChanged(EventArgs e)
        {
    	    if (ZoomRateChanged != null) ZoomRateChanged(this, e);
        }
    }

    /// <summary>
    /// Event arguments that occur when a certain field will be searched for in the Rtf
    /// </summary>
    public class RichEditFieldEventArgs : MelmetoEventArgs
    {
        private Data.Templates.Fragment _fragment;

        #region Constructor

        public RichEditFieldEventArgs(Data.Templates.Fragment fragment)
        {
            _fragment = fragment;
        }

        #endregion Constructor

        public Data.Templates.Fragment Fragment
        {
            get { return _fragment; }
        }
    }
    
    public enum Command
    {
        /// <summary>
        /// Creates a new document.
        /// </summary>
        NewFile,

        /// <summary>
        /// Opens an existing document.
        /// </summary>
        Open,

        /// <summary>
        /// Saves the active document by prompting for a file name.
        /// </summary>
        SaveAs,

        /// <summary>
        /// Prints the active window.
        /// </summary>
        Print,

        /// <summary>
        /// Displays the print dialog.
        /// </summary>
        PrintSetup,

        /// <summary>
        /// Displays the print preview dialog.
        /// </summary>
        PrintWithPreview,

        CheckSpelling,

        SetLanguage,

        ShowFindDialog,

        ShowReplaceDialog,

        /// <summary>
        /// Cuts the selection and puts it on the Clipboard.
        /// </summary>
        Cut,

        /// <summary>
        /// Copies the selection and puts it on the Clipboard.
        /// </summary>
        Copy,

        /// <summary>
        /// Inserts Clipboard contents.
        /// </summary>
        Paste,

        /// <summary>
        /// Undoes the last action.
        /// </summary>
        Undo,

        /// <summary>
        /// Redoes the previously undone action.
        /// </summary>
        Redo,

        /// <summary>
        /// Deletes the selection.
        /// </summary>
        Delete,

        /// <summary>
        /// Selects the entire document.
        /// </summary>
        SelectAll,

        Properties,

        SetFontName,

        SetFontSize,

        SetTextColor,

        SetZoomRate,

        SetTextBackColor,

        InsertImage,

        InsertNumberedList,

        InsertBullets,

        ToggleBold,

        ToggleUnderline,

        ToggleItalic,

        ToogleStrikeout,

        ToggleSubscript,

        ToggleSuperscript,

        FormatLeft,

        FormatCenter,

        FormatRight,

        FormatJustify,

        IncreaseIndent,

        DecreaseIndent,
    }

    public enum CommandState
    {
        Undetermined,

        Enabled,

        Disabled,
    }
}
