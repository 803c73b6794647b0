/*
 * Final wizard page: a FinishWizardPage that shows a fixed title, a description and a label saying
 * the service is configured and started. Apart from layout and disposing its components, it has no
 * logic.
 */
namespace Melmeto.Connectors.MailRules.ExchangeUpdateService.ConfigurationWizard
{
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI.Wizard;

public class SummaryWizardPage : FinishWizardPage
{
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label label1;

    public SummaryWizardPage()
    {
        InitializeComponent();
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
        this.label1 = new System.Windows.Forms.Label();
        this.SuspendLayout();
        // 
        // pageTitle
        // 
        this.pageTitle.Text = "Summary";
        // 
        // pageDescription
        // 
        this.pageDescription.Text = "Congratulations. You have completed the Melmeto Mail Disclaimers Sent Items Update Configuration Wizard.";
        // 
        // label1
        // 
        this.label1.Location = new System.Drawing.Point(0, 57);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(456, 360);
        this.label1.TabIndex = 22;
        this.label1.Text = "The Melmeto Mail Disclaimers Sent Items Update service is now configured and has been started on this machine.";
        // 
        // SummaryWizardPage
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.label1);
        this.Description = "Congratulations. You have completed the Melmeto Mail Disclaimers Sent Items Update Configuration Wizard.";
        this.Name = "SummaryWizardPage";
        this.Title = "Summary";
        this.Controls.SetChildIndex(this.label1, 0);
        this.Controls.SetChildIndex(this.pageTitle, 0);
        this.Controls.SetChildIndex(this.pageDescription, 0);
        this.ResumeLayout(false);
    }
}
}
