/*
 * Introduction wizard page set to Title mode, whose Info property reads and writes the text of its
 * designer-created info label directly.
 */
using System.Windows.Forms;

namespace Melmeto.Common.UI.Wizard
{
  public partial class TitleWizardPage : WizardPage
  {
    public string Info
    {
      get { return this.infoLabel.Text; }
      set { this.infoLabel.Text = value; }
    }

    public TitleWizardPage()
    {
      InitializeComponent();

      this.PageMode = WizardPageMode.Title;
    }
  }
}
