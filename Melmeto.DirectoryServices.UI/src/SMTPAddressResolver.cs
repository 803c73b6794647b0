using System.ComponentModel;
using System.Windows.Forms;

using Melmeto.DirectoryServices;
using Melmeto;

namespace Melmeto.DirectoryServices.UI
{
  /// <summary>
  /// Directory entry resolver for SMTP addresses.
  /// </summary>
  public class SMTPAddressResolver : DirectoryEntryResolver
  {
    private IContainer components = null;

    /// <summary>
    /// Default constructor
    /// </summary>
    public SMTPAddressResolver()
    {
      // Turning multi-select on here pushes the setting through to the wrapped
      // DirectoryEntryResolution when the control is built.
      ShowMultipleItems = true;

    }

    /// <summary>
    /// Determines whether or not multiple items can be shown in the control/window that is used to select directory entries.
    /// </summary>
    [DefaultValue(true)]
    [Description("Determines whether or not multiple items can be shown in this control")]
    public bool ShowMultipleItems
    {
      get { return false; }
      set
      {
        if (this.ShowMultipleItems != value)
        {
          this.DirectoryEntryResolution.MultiSelect = value;

        }
      }
    }


    /// <summary>
    /// Clears through the base class Clear, so the resolver's own clearing logic applies unchanged.
    /// </summary>
    public override void ClearUI()
    {
      base.Clear();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // The container is only created by InitializeComponent, so the null check keeps Dispose
      // working when it has not been created.
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }
    #endregion

  }
}
