/*
 * Base wizard page that shows a PowerShell script in a read-only editor, runs it against the local
 * Exchange server on a background worker, and reports the outcome in a markup panel. When shown, a
 * page that needs preparation first checks the Exchange version, then runs PrepareScript on one
 * worker. Only if that finishes without an exception does it start a second worker that calls the
 * overridable ExecuteScript(sender, e). Pages without preparation start that second worker
 * directly. Subclasses report failure by putting an exception in e.Result or by setting e.Cancel,
 * and they store the script outcome in executionResult, which OnValidate checks before the wizard
 * may advance.
 */
namespace Melmeto.Connectors.MailRules.ExchangeUpdateService.ConfigurationWizard
{
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Melmeto.Common.UI.SyntaxEditor;
using Melmeto.Common;
using Melmeto.Common.UI.SyntaxEditor.Resources;
using Melmeto.Common.UI.SyntaxEditor.Drawing;
using Melmeto.Common.UI.Wizard;
using Microsoft.Win32;

public class PowerShellScriptWizardPage : WizardPage
{
    /// <summary>
    /// Created once in the constructor and used by subclasses from both worker threads.
    /// </summary>
    protected ExchangeInformation exchangeInformation;
    /// <summary>
    /// Replaced by a new worker on every preparation or execution run. No reference to an earlier
    /// worker is kept.
    /// </summary>
    private BackgroundWorker worker;
    /// <summary>
    /// Null until a subclass runs a script. OnValidate treats null, or a result that is not
    /// successful, as a reason to cancel navigation and run the script again.
    /// </summary>
    protected ExecutionResult executionResult;

    private System.ComponentModel.IContainer components = null;
    private Melmeto.Common.UI.SyntaxEditor.SyntaxEditor scriptEditor;
    private Melmeto.Common.UI.DotNetBar.LabelX labelX1;
    private Melmeto.Common.UI.DotNetBar.LabelX labelX2;
    private Melmeto.Common.UI.DotNetBar.PanelEx infoPanel;
    
    /// <summary>
    /// Gets or sets the script editor text.
    /// </summary>
    /// <value>The script editor text.</value>
    protected string ScriptEditorText
    {
        get
        {
            return scriptEditor.Text;
        }
        set
        {
            // The setter goes through SetScriptEditorText, which marshals to the UI thread, so
            // subclasses may set it from the worker thread. The getter reads the control directly.
            SetScriptEditorText(value);
        }
    }

    /// <summary>
    /// Gets a value indicating whether this page requires preparation.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this page requires preparation; otherwise, <c>false</c>.
    /// </value>
    protected virtual bool NeedPreparation
    {
        get
        {
            // By default every page runs PrepareScript before it executes its script.
            return true;
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PowerShellScriptWizardPage"/> class.
    /// </summary>
    public PowerShellScriptWizardPage()
    {
        InitializeComponent();

        //Set custom syntax editor renderer
        VisualStudio2005SyntaxEditorRenderer ideRenderer = new VisualStudio2005SyntaxEditorRenderer();
        SimpleBorder editorBorder = new SimpleBorder();
        editorBorder.Color = Color.FromArgb(91, 156, 237);
        editorBorder.Style = SimpleBorderStyle.ThinSolid;
        ideRenderer.Border = editorBorder;
        scriptEditor.Renderer = ideRenderer;

        // Created after InitializeComponent, so each page has its own instance.
        exchangeInformation = new ExchangeInformation();
    }

    /// <summary>
    /// Called when on show.
    /// </summary>
    /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
    public override void Show(EventArgs e)
    {
        base.Show(e);
        if (NeedPreparation)
        {
            // Checked before any worker starts. Unknown means the server could not be reached, so the
            // page returns with Next disabled.
            ExchangeVersion exchangeVersion = ExchangeInformation.GetExchangeVersion();
            if (exchangeVersion == ExchangeVersion.Unknown)
            {
                SetProgressText(string.Format("The Exchange Server {0} could not be contacted.{1}" +
                                              "Please ensure that the Exchange services are running normally. If the problem persists " +
                                              "please follow the troubleshooting steps <a href='SentItemsTroubleshooting.htm'>here</a>.", Environment.MachineName, Environment.NewLine), Color.Red);
                Controller.EnableAction(ControlActions.Next, false);
                // The message box is queued on a thread-pool thread so Show returns without
                // waiting for the user to close it. The panel text set above already shows the
                // same error.
                ThreadPool.QueueUserWorkItem(delegate(object state)
                                                 {
                                                     MessageBox.Show(string.Format("The Exchange Server {0} could not be contacted.{1}" +
                                              "Please ensure that the Exchange services are running normally.", Environment.MachineName, Environment.NewLine), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                 });
                return;
            }

            // Both buttons stay disabled while preparation runs. GetMailboxDatabases_Completed
            // enables them again.
            SetProgressText(string.Format("Please wait.{1}Establishing connection to the Microsoft Exchange sever {0}.{1}The Exchange Server version detected: {2}", Environment.MachineName, Environment.NewLine, EnumDescriptionAttribute.GetDescription(exchangeVersion)), Color.DarkGray);
            Controller.EnableAction(ControlActions.Previous, false);
            Controller.EnableAction(ControlActions.Next, false);
            UseWaitCursor = true;
            worker = new BackgroundWorker();
            // Despite the handler name, this worker only calls the virtual PrepareScript and
            // catches what it throws.
            worker.DoWork += new DoWorkEventHandler(GetMailboxDatabases);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(GetMailboxDatabases_Completed);
            worker.RunWorkerAsync();
            return;
        }

        // Without preparation, the script runs as soon as the page is shown.
        ExecuteScript();
    }

    /// <summary>
    /// Called when validating.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="Melmeto.Common.UI.Wizard.WizardNavigateEventArgs"/> instance containing the event data.</param>
    public override void OnValidate(object sender, WizardNavigateEventArgs e)
    {
        base.OnValidate(sender, e);
        // Navigation is blocked until a run has succeeded. For example, if the first run fails,
        // pressing Next cancels the move and runs the script again instead of advancing.
        if (executionResult == null || !executionResult.Success)
        {
            e.Cancel = true;
            ExecuteScript();
            Application.DoEvents();
        }
    }

    /// <summary>
    /// Executes the script.
    /// </summary>
    private void ExecuteScript()
    {
        // DoEvents lets the "Please wait" text paint before the buttons are disabled and the
        // worker starts.
        SetProgressText(string.Format("Please wait.{1}Executing script on the Exchange Server {0}.", Environment.MachineName, Environment.NewLine), Color.DarkGray);
        Application.DoEvents();
		Controller.EnableAction(ControlActions.Previous, false);
        Controller.EnableAction(ControlActions.Next, false);
        UseWaitCursor = true;
        worker = new BackgroundWorker();
        // This resolves to the virtual two-argument ExecuteScript that subclasses override, not to
        // this parameterless method.
        worker.DoWork += new DoWorkEventHandler(ExecuteScript);
        worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ExecuteScript_Completed);
        worker.RunWorkerAsync();
    }

    /// <summary>
    /// Delegate for invoking method SetProgressText
    /// </summary>
    private delegate void InvokeSetProgressText(string text, Color color);

    /// <summary>
    /// Sets the progress text.
    /// </summary>
    /// <param name="text">The text.</param>
    protected void SetProgressText(string text, Color color)
    {
        // Calls from a worker thread are marshalled with Invoke, which blocks until the UI thread
        // has updated the panel.
        if (InvokeRequired)
        {
            Invoke(new InvokeSetProgressText(SetProgressText), new object[] { text, color });
        }
        else
        {
            // The panel renders markup, so line breaks become <br/>. The troubleshooting links in
            // the error messages rely on this markup as well.
            infoPanel.Text = text.Replace(Environment.NewLine, "<br/>");
            infoPanel.Style.ForeColor.Color = color;
        }
    }

    /// <summary>
    /// Sets the script editor text.
    /// </summary>
    /// <param name="text">The text.</param>
    private void SetScriptEditorText(string text)
    {
        // Color.Empty is passed only to fit the two-argument overload; that overload ignores the
        // color.
        SetScriptEditorText(text, Color.Empty);
    }

    /// <summary>
    /// Sets the script editor text.
    /// </summary>
    /// <param name="text">The text.</param>
    private void SetScriptEditorText(string text, Color color)
    {
        if (InvokeRequired)
        {
            // This reuses the InvokeSetProgressText delegate type because its (string, Color)
            // signature matches.
            Invoke(new InvokeSetProgressText(SetScriptEditorText), new object[] { text, color });
        }
        else
        {
            scriptEditor.Text = text;
        }
    }

    /// <summary>
    /// Escapes a value for use inside a double-quoted PowerShell string.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns>The escaped value.</returns>
    protected static string EscapePowerShellString(string value)
    {
        // Null and empty values are returned unchanged.
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }
        StringBuilder builder = new StringBuilder(value.Length);
        foreach (char character in value)
        {
            // The backtick is PowerShell's escape character. Prefixing the backtick, the double
            // quote, the dollar sign and the curly double quotes (which PowerShell also treats as
            // quotes) makes each one literal inside a "..." string. For example, a"b$c becomes
            // a`"b`$c.
            if (character == '`' || character == '"' || character == '$' ||
                character == '\u201C' || character == '\u201D' || character == '\u201E')
            {
                builder.Append('`');
            }
            builder.Append(character);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Performs virtual preparations.
    /// </summary>
    public virtual void PrepareScript()
    {
    }

    /// <summary>
    /// Prepares the script on a background thread.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs"/> instance containing the event data.</param>
    private void GetMailboxDatabases(object sender, DoWorkEventArgs e)
    {
        try
        {
            // This runs on the worker thread, so an override must not touch controls except
            // through methods that marshal, such as SetProgressText.
            PrepareScript();
        }
        catch (Exception exception)
        {
            // The exception is passed on through e.Result instead of being rethrown, so the
            // completed handler can show its message.
            e.Result = exception;
        }
    }

    /// <summary>
    /// Called when the script preparation has completed.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.ComponentModel.RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
    private void GetMailboxDatabases_Completed(object sender, RunWorkerCompletedEventArgs e)
    {
        bool success = false;
        // If Result is set but is not an Exception, success stays false and no message is shown.
        if (!e.Cancelled)
        {
            if (e.Result != null)
            {
                Exception exception = e.Result as Exception;
                if (exception != null)
                {
                    SetProgressText(string.Format("There was an error connecting to the Exchange Server {0}.{1}" +
                        "Error reported: {2}.{1}" +
                        "If the problem persists please follow the troubleshooting steps <a href='SentItemsTroubleshooting.htm'>here</a>.",
                        Environment.MachineName, Environment.NewLine, exception.Message), Color.Red);
                    MessageBox.Show(exception.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                // Next is enabled only after a successful preparation, and ExecuteScript disables
                // it again at once.
                Controller.EnableAction(ControlActions.Next, true);
                success = true;
            }
        }
        // Previous is enabled in every outcome, so the user can go back after a failed
        // preparation.
        Controller.EnableAction(ControlActions.Previous, true);
        UseWaitCursor = false;
        if (success)
        {
            // The script runs only after a successful preparation.
            ExecuteScript();
        }
    }

    /// <summary>
    /// Executes the script.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs"/> instance containing the event data.</param>
    protected virtual void ExecuteScript(object sender, DoWorkEventArgs e)
    {
    }

    /// <summary>
    /// Called when the script execution has completed.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.ComponentModel.RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
    private void ExecuteScript_Completed(object sender, RunWorkerCompletedEventArgs e)
    {
        // If a subclass set e.Cancel, the run counts as a failure with no message box, because the
        // subclass has already written its own error text. Result is read only when the run was
        // not cancelled.
        bool success = !e.Cancelled;
        if (success)
        {
            if (e.Result != null)
            {
                success = false;
                Exception exception = e.Result as Exception;
                if (exception != null)
                {
                    SetProgressText(string.Format("There was an error executing script on Exchange Server {0}.{1}" +
                        "Error reported: {2}.{1}" +
                        "If the problem persists please follow the troubleshooting steps <a href='Sent_items_update_service_manual_configuration.htm'>here</a>.",
                        Environment.MachineName, Environment.NewLine, exception.Message), Color.Red);
                    MessageBox.Show(exception.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                success = true;
            }
        }
        // Next is enabled in every outcome, because OnValidate is what stops navigation after a
        // failure. Previous is enabled only after a failure.
        Controller.EnableAction(ControlActions.Next, true);
        Controller.EnableAction(ControlActions.Previous, !success);
        if (success)
        {
            Controller.FocusAction(ControlActions.Next);
        }
        else
        {
            Controller.FocusAction(ControlActions.Previous);
        }
        UseWaitCursor = false;
        Application.DoEvents(); //Otherwise, the message is shown before the button changes the state.
        // Invalidate forces the page to repaint with the final state.
        Invalidate();
    }

    private void infoPanel_MarkupLinkClick(object sender, Common.UI.DotNetBar.MarkupLinkClickEventArgs e)
    {
        // Opens the href of the link clicked in the panel markup, such as the troubleshooting
        // pages named in the error texts.
        Common.Help.HelpRegistrar.OpenUrl(this, e.HRef);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The editor document is read-only and uses the PowerShell language, so users can see the
    /// script but cannot edit it. The panel's MarkupLinkClick is wired to
    /// infoPanel_MarkupLinkClick.
    /// </summary>
    private void InitializeComponent()
    {
        Melmeto.Common.UI.SyntaxEditor.Document document = new Melmeto.Common.UI.SyntaxEditor.Document();
        this.scriptEditor = new Melmeto.Common.UI.SyntaxEditor.SyntaxEditor();
        this.labelX1 = new Melmeto.Common.UI.DotNetBar.LabelX();
        this.labelX2 = new Melmeto.Common.UI.DotNetBar.LabelX();
        this.infoPanel = new Melmeto.Common.UI.DotNetBar.PanelEx();
        this.SuspendLayout();
        // 
        // scriptEditor
        // 
        document.AutoCaseCorrectOnlyOnModification = true;
        document.AutoConvertTabsToSpaces = true;
        document.AutoTrimTrailingWhitespaceOnPaste = true;
        document.AutoTrimTrailingWhitespaceOnTextReplacement = true;
        document.CurrentLanguage = Melmeto.Common.UI.SyntaxEditor.Resources.LanguageResource.PowerShell;
        document.LineModificationMarkingEnabled = true;
        document.ReadOnly = true;
        this.scriptEditor.Document = document;
        this.scriptEditor.Font = new System.Drawing.Font("Courier New", 8F);
        this.scriptEditor.IndicatorMarginWidth = 0;
        this.scriptEditor.LineNumberMarginVisible = true;
        this.scriptEditor.LineNumberMarginWidth = 24;
        this.scriptEditor.Location = new System.Drawing.Point(4, 62);
        this.scriptEditor.Name = "scriptEditor";
        this.scriptEditor.SelectionMarginWidth = 0;
        this.scriptEditor.Size = new System.Drawing.Size(449, 189);
        this.scriptEditor.SpellingEnabled = false;
        this.scriptEditor.SplitType = Melmeto.Common.UI.SyntaxEditor.SyntaxEditorSplitType.None;
        this.scriptEditor.TabIndex = 26;
        this.scriptEditor.WordWrap = Melmeto.Common.UI.SyntaxEditor.WordWrapType.Word;
        // 
        // labelX1
        // 
        this.labelX1.Location = new System.Drawing.Point(3, 45);
        this.labelX1.Name = "labelX1";
        this.labelX1.Size = new System.Drawing.Size(450, 15);
        this.labelX1.TabIndex = 25;
        this.labelX1.Text = "PowerShell script: ";
        // 
        // labelX2
        // 
        this.labelX2.Location = new System.Drawing.Point(3, 255);
        this.labelX2.Name = "labelX2";
        this.labelX2.Size = new System.Drawing.Size(450, 13);
        this.labelX2.TabIndex = 24;
        this.labelX2.Text = "Result: ";
        // 
        // infoPanel
        // 
        this.infoPanel.AutoScroll = true;
        this.infoPanel.CanvasColor = System.Drawing.SystemColors.Control;
        this.infoPanel.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
        this.infoPanel.Location = new System.Drawing.Point(4, 272);
        this.infoPanel.MarkupUsesStyleAlignment = true;
        this.infoPanel.Name = "infoPanel";
        this.infoPanel.Size = new System.Drawing.Size(449, 142);
        this.infoPanel.Style.BackColor1.Color = System.Drawing.SystemColors.Window;
        this.infoPanel.Style.BackColor2.Color = System.Drawing.SystemColors.Window;
        this.infoPanel.Style.Border = Melmeto.Common.UI.DotNetBar.eBorderType.SingleLine;
        this.infoPanel.Style.BorderColor.ColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.PanelBorder;
        this.infoPanel.Style.ForeColor.ColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.PanelText;
        this.infoPanel.Style.GradientAngle = 90;
        this.infoPanel.Style.LineAlignment = System.Drawing.StringAlignment.Near;
        this.infoPanel.Style.WordWrap = true;
        this.infoPanel.TabIndex = 29;
        this.infoPanel.MarkupLinkClick += new Melmeto.Common.UI.DotNetBar.MarkupLinkClickEventHandler(this.infoPanel_MarkupLinkClick);
        // 
        // PowerShellScriptWizardPage
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.infoPanel);
        this.Controls.Add(this.scriptEditor);
        this.Controls.Add(this.labelX1);
        this.Controls.Add(this.labelX2);
        this.Name = "PowerShellScriptWizardPage";
        this.Controls.SetChildIndex(this.pageTitle, 0);
        this.Controls.SetChildIndex(this.pageDescription, 0);
        this.Controls.SetChildIndex(this.labelX2, 0);
        this.Controls.SetChildIndex(this.labelX1, 0);
        this.Controls.SetChildIndex(this.scriptEditor, 0);
        this.Controls.SetChildIndex(this.infoPanel, 0);
        this.ResumeLayout(false);
    }
}
}
