/*
 * Wizard page whose constructor switches its mode to Finish, for a wizard's completion step.
 */
using System.Windows.Forms;

namespace Melmeto.Common.UI.Wizard
{
  public partial class FinishWizardPage : WizardPage
  {
    public FinishWizardPage()
    {
      InitializeComponent();

      this.PageMode = WizardPageMode.Finish;
    }
  }
}
