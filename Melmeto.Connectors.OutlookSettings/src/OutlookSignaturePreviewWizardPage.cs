/*
 * Builds a wizard page that sets the page title and a description naming the signature, and hands
 * the signature name to the preview panel created by InitializeComponent.
 */
using Melmeto.Common.UI.Wizard;

namespace Melmeto.Connectors.OutlookSettings
{
	public  partial class OutlookSignaturePreviewWizardPage : WizardPage
    {
        public OutlookSignaturePreviewWizardPage(string signatureName)
        {
			InitializeComponent();
			Description = string.Format("The signature '{0}' will be deployed as shown below to the selected user", signatureName);
            Title = "Outlook Signature Preview";
			_signaturePreviewPanel.SignatureName = signatureName;
        }

		/// <summary>
		/// This parameterless constructor sets no SignatureName on the preview panel, so the panel
		/// keeps whatever default it has.
		/// </summary>
		protected OutlookSignaturePreviewWizardPage()
		{
			InitializeComponent();
			Description = string.Format("The signature '<SBA>' will be deployed as shown below to the selected user");
			Title = "Outlook Signature Preview";
		}
    }
}
