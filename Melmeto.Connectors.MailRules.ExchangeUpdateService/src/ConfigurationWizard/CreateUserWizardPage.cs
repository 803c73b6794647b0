namespace Melmeto.Connectors.MailRules.ExchangeUpdateService.ConfigurationWizard
{
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security;
using System.Windows.Forms;
using Melmeto.Common.Win32;
using System.Text;

/// <summary>
/// Creates the service mailbox account named by UserName in DOMAIN\name form. It then gives that
/// account the service logon right and local administrator membership.
/// </summary>
public class CreateUserWizardPage : PowerShellScriptWizardPage
{
    private System.ComponentModel.IContainer components = null;

    public String UserName { get; set; }

    public String Password { get; set; }

    private string database = String.Empty;

    private string domain = String.Empty;

    /// <summary>
    /// Initializes a new instance of the <see cref="CreateUserWizardPage"/> class.
    /// </summary>
    public CreateUserWizardPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Performs the preparation.
    /// </summary>
    public override void PrepareScript()
    {
        // Only the last database returned is kept. If none is returned, database stays empty.
        foreach (string mailboxDatabase in exchangeInformation.GetMailboxDatabases())
        {
            database = mailboxDatabase;
        }
        // This suffix forms the user principal name, name@domain.
        domain = exchangeInformation.GetUserPrincipalNamesSuffixes()[0];
    }

    /// <summary>
    /// Executes the script.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs"/> instance containing the event data.</param>
    protected override void ExecuteScript(object sender, DoWorkEventArgs e)
    {
        // The script is shown before it runs, so the user sees it even if it fails.
        ScriptEditorText = ToString(Scripts);
        Application.DoEvents();
        try
        {
            Dictionary<string, object> arguments = new Dictionary<string, object>();

            /*
             * Not testable due to Powershell 2.0 unavailable.
             * Create and provide a SecureString object will cause an error if the SecureString created using MS .NET Framework rather than 
             * Posh. This should be addressed in the .NET supplied to powershell in the future.
             * http://connect.microsoft.com/powershell/feedback/viewfeedback/477085/add-adpermission-fails-with-error-message-unable-to-cast-object-of-type-system-security-securestring-to-type-system-security-securestring
            */
            SecureString securePassword = new SecureString();
            // The password reaches the script as a SecureString bound to $password and is never
            // written into the script text. A null Password throws here and is reported through
            // e.Result.
            foreach(var character in Password.ToCharArray())
            {
                securePassword.AppendChar(character);
            }
            arguments.Add("password", securePassword);
            executionResult = exchangeInformation.RunScript(ToString(Scripts), arguments);
            if (!executionResult.Success)
            {
                SetProgressText(executionResult.Errors, Color.Red);
            }
            else
            {
                // Local rights are granted only after the mailbox script succeeded.
                using (PolicyRights policyRights = new PolicyRights(UserName))
                {
                    bool exists = false;
                    try
                    {
                        exists = policyRights.HasRight(PolicyRights.Rights.SE_LOGON_SERVICE);
                    }
                    catch (Win32Exception exception)
                    {
                        if (exception.NativeErrorCode != 2) //Not System.ComponentModel.Win32Exception (2) : The system cannot find the file specified. meaning the user has no SE_LOGON_SERVICE rights
                        {
                            throw;
                        }
                    }

                    if (!exists)
                    {
                        // Added only when the account lacks it.
                        policyRights.AddRight(PolicyRights.Rights.SE_LOGON_SERVICE);
                    }
                    policyRights.AddUserToLocalAdministratorGroup(GetDomain(UserName), GetName(UserName));
                }
                SetProgressText("Successfully completed request. Click Next to continue.", Color.Green);
            }
            // A failed script cancels the worker, so the completed handler treats the run as a
            // failure.
            e.Cancel = !executionResult.Success;

        }
        catch (Exception exception)
        {
            e.Result = exception;
        }
    }

    /// <summary>
    /// To strings.
    /// </summary>
    /// <param name="scripts">The scripts.</param>
    /// <returns></returns>
    private string ToString(string[] scripts)
    {
        StringBuilder scriptBuilder = new StringBuilder();
        foreach (string script in scripts)
        {
            scriptBuilder.AppendLine(script);
        }
        return scriptBuilder.ToString();
    }

    /// <summary>
    /// Gets the scripts.
    /// </summary>
    /// <value>The scripts.</value>
    private string[] Scripts
    {
        get
        {
            string name = EscapePowerShellString(GetName(UserName));
            string escapedDomain = EscapePowerShellString(domain);
            string escapedDatabase = EscapePowerShellString(database);
            return new string[]{
                String.Format("New-Mailbox -Name \"{0}\" -UserPrincipalName \"{0}@{1}\" -Password $password -ResetPasswordOnNextLogon $false -Database \"{2}\"", name, escapedDomain, escapedDatabase),
                String.Format("Set-Mailbox -HiddenFromAddressListsEnabled $true -Identity \"{0}@{1}\"", name, escapedDomain)
            };
        }
    }

    /// <summary>
    /// Gets the name of the user account from the full name.
    /// </summary>
    /// <param name="fullName">The full name.</param>
    /// <returns></returns>
    private string GetName(string fullName)
    {
        // With no backslash, IndexOf returns -1 and the whole string is the name. Example:
        // "CORP\svc" gives "svc".
        int index = fullName.IndexOf('\\');
        return fullName.Substring(index + 1, fullName.Length - index - 1);
    }

    /// <summary>
    /// Gets the domain from the full name.
    /// </summary>
    /// <param name="fullName">The full name.</param>
    /// <returns></returns>
    private string GetDomain(string fullName)
    {
        // With no backslash the name has no domain part, and the domain is empty.
        int index = fullName.IndexOf('\\');
        if (index < 0)
        {
            return string.Empty;
        }
        return fullName.Substring(0, index);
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
        this.pageTitle.Text = "Create Account";
        // 
        // pageDescription
        // 
        this.pageDescription.Text = "The PowerShell script below is executed to create the new user account specified on the previous page.";
        // 
        // CreateUserWizardPage
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Description = "The PowerShell script below is executed to create the new user account specified on the previous page.";
        this.Name = "CreateUserWizardPage";
        this.Title = "Create Account";
        this.ResumeLayout(false);
    }
}
}
