/*
 * Builds and runs a PowerShell script that grants an account the Exchange rights to impersonate
 * mailbox users, makes that account and its password the logon of a Windows service, sets the
 * service to start automatically and restarts it. Because NeedPreparation is false, the base page
 * runs the script as soon as the page is shown, and ExecuteScript runs on that page's background
 * worker. The password reaches the script as an argument named "password", which the script text
 * uses as $password, so it is never written into the text shown in the editor. A failed run
 * enables Previous so the user can go back and change the account.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common;
using Melmeto.Common.UI.Wizard;

namespace Melmeto.Connectors.MailRules.ExchangeUpdateService.ConfigurationWizard
{
/// <summary>
/// Grant Rights Wizard Page
/// </summary>
public class GrantRightsWizardPage : PowerShellScriptWizardPage
{
    /// <summary>
    /// The same value filters Win32_Service by Name and is passed to Restart-Service, so both steps
    /// address one service. If no service has this name, the filter yields nothing and the Change
    /// call is skipped.
    /// </summary>
    public const string ServiceName = "Melmeto Mail Disclaimers Sent Items Update Service";

    private System.ComponentModel.IContainer components = null;

	public String UserName { get; set; }

    public String Password { get; set; }

    public GrantRightsWizardPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Gets a value indicating whether this page requires preparation.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this page requires preparation; otherwise, <c>false</c>.
    /// </value>
    protected override bool NeedPreparation
    {
        get
        {
            // Returning false makes the base Show skip the Exchange version check and the
            // preparation worker, and start script execution directly.
            return false;
        }
    }

    /// <summary>
    /// Executes the script.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs"/> instance containing the event data.</param>
    protected override void ExecuteScript(object sender, DoWorkEventArgs e)
    {
        // The getter builds a new string on each read, so the text shown here and the text run
        // below are built separately from the same UserName and Exchange version.
        ScriptEditorText = Script;
        Application.DoEvents();
        try
        {
            Dictionary<string, object> arguments = new Dictionary<string, object>();
            // Passed as a plain string; the script hands $password to Win32_Service.Change as the
            // service logon password.
            arguments.Add("password", Password);
            // A script that fails reports this through executionResult.Success rather than by
            // throwing; only exceptions reach e.Result and the base page's error message.
            executionResult = exchangeInformation.RunScript(Script, arguments);
            if (!executionResult.Success)
            {
                SetProgressText(executionResult.Errors, Color.Red);
                // Previous is enabled here so the user can go back and fix the account. The base
                // OnValidate still blocks Next while executionResult is not successful.
                Controller.EnableAction(ControlActions.Previous, true);
            }
            else
            {
                SetProgressText("Successfully completed request. Click Next to continue.", Color.Green);
                Controller.EnableAction(ControlActions.Previous, false);
            }
        }
        catch (Exception exception)
        {
            e.Result = exception;
        }
    }

    /// <summary>
    /// Gets the script.
    /// </summary>
    /// <value>The script.</value>
    private string Script
    {
        get
        {
            // Escaping stops quotes, backticks or dollar signs in the name from ending the
            // double-quoted PowerShell strings below or starting an expression.
            string escapedUserName = EscapePowerShellString(UserName);
            string exchange2007Script = string.Empty;
            // For Exchange 2007, each valid client access server with major version 8 gets
            // Add-ADPermission rights for the user, and every mailbox database gets the
            // impersonation right. Any other version uses a role assignment instead. The doubled
            // braces are String.Format escapes that produce single braces in the script blocks.
            if (exchangeInformation.ExchangeProductVersion == ExchangeVersion.Exchange2007)
            {
                exchange2007Script = String.Format("Get-ExchangeServer | where {{$_.IsClientAccessServer -eq $true}} | where {{$_.IsValid  -eq $true}} | where {{$_.IsExchange2007OrLater -eq $true}} | where {{ $_.AdminDisplayVersion.Major -eq 8 }} | ForEach-Object {{Add-ADPermission -Identity $_.distinguishedname -User (Get-User -Identity \"{0}\" | select-object).identity -accessRights GenericRead, GenericWrite -extendedRights Send-As, Receive-As, ms-Exch-Store-Admin, ms-Exch-EPI-Impersonation -InheritanceType All }}", escapedUserName) +
                                     Environment.NewLine +
                                     String.Format("Get-MailboxDatabase | ForEach-Object {{Add-ADPermission -Identity $_.DistinguishedName -User (Get-User -Identity \"{0}\" | select-object).identity  -ExtendedRights ms-Exch-EPI-May-Impersonate}}", escapedUserName);

            }
            else
            {
                //Exchange 2010 or greater (Major >= 14).
                exchange2007Script = String.Format("Get-ExchangeServer | where {{$_.IsClientAccessServer -eq $true}} | where {{$_.IsValid  -eq $true}} | where {{$_.IsExchange2007OrLater -eq $true}} | where {{ $_.AdminDisplayVersion.Major -ge 14 }} | ForEach-Object {{ New-ManagementRoleAssignment  -Role ApplicationImpersonation -User (Get-User -Identity \"{0}\" | select-object).identity }}", escapedUserName);
            }
			
            // The service steps are appended in both branches. In the Change call, the fifth
            // argument sets the start mode to Automatic, and the seventh and eighth set the logon
            // account and password. The $null arguments leave the other settings as they are.
            exchange2007Script += Environment.NewLine;
            exchange2007Script += String.Format("Get-WMIObject Win32_Service | where {{ $_.Name -eq \"{0}\"}} | ForEach-Object {{ $_.Change($null, $null, $null, $null, \"Automatic\", $null, \"{1}\", $password)  }}", ServiceName, escapedUserName);
            exchange2007Script += Environment.NewLine;
            // The restart makes the service run under the new account.
            exchange2007Script += String.Format("Restart-Service \"{0}\"", ServiceName);
            return exchange2007Script;
        }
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

    private void InitializeComponent()
    {
        this.SuspendLayout();
        // 
        // pageTitle
        // 
        this.pageTitle.Text = "Grant Rights";
        // 
        // pageDescription
        // 
        this.pageDescription.Text = "The PowerShell script below is executed to grant the required Microsoft Exchange rights to the specified account.";
        // 
        // GrantRightsWizardPage
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Description = "The PowerShell script below is executed to grant the required Microsoft Exchange rights to the specified account.";
        this.Name = "GrantRightsWizardPage";
        this.Title = "Grant Rights";
        this.ResumeLayout(false);
    }
}
}
