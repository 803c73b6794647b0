using System;
using System.ComponentModel;
using System.Windows.Forms;

using Melmeto;
using Melmeto.Common.UI;
using Melmeto.DirectoryServices;

namespace Melmeto.DirectoryServices.UI
{
  /// <summary>
  /// Encapsulates a <see cref="DirectoryEntryResolution"/> object as a <see cref="ToolStripTextBox"/> object allowing user input to resolve to a directory entry proxy without the full window being displayed and an immediate resolution process being initiated.
  /// </summary>  
  /// <remarks>
  /// Directory entry resolution components provide an easier integration into directory entry provider components for use in <see cref="ToolStrip"/> containers. A browse button
  /// is included in this integration.
  /// </remarks>
  /// <seealso cref="DirectoryEntryResolution"/>
  /// <seealso cref="DirectoryEntryResolver"/>
  /// <seealso cref="ToolStripDirectoryEntryResolver"/>
  public class ToolStripDirectoryEntryResolver : ToolStripTextBox
  {
    private IContainer components = null;
    private System.Windows.Forms.ToolStripButton btnBrowse;

    private DirectoryEntryResolution  _directoryEntryResolution = new DirectoryEntryResolution() ;
    private bool _spring = true  ;
    private int _minWidth = 150  ;
    private ToolStrip _hookedOwner = null ;
    private int _springWidth = 150 ;
    
    /// <summary>
    /// Default Constructor
    /// </summary>
    public ToolStripDirectoryEntryResolver()
      : base()
    {
      InitializeComponent() ;

      // AutoSize must stay off, or the ToolStrip would size this item itself and overwrite the
      // width set in Owner_OnLayout.
      this.AutoSize = false ; // Setting this to false specifies its bounds can be controlled by the last override of this class

      // The resolution object works against this item's hosted TextBox, so typed input goes
      // straight into resolution.
      this.DirectoryEntryResolution.TextBox = this.TextBox;
    }

    /// <summary>
    /// The <see cref="DirectoryEntryResolution"/> that is encapsulated by this class.
    /// </summary>
    public DirectoryEntryResolution DirectoryEntryResolution 
    {
      get
      { return _directoryEntryResolution ; }
    }



    #region Private Methods
    private void BtnBrowse_OnClick( Object sender, EventArgs args )
    {
      this.DirectoryEntryResolution.Browse() ;
    }
    /// <summary>
    /// Where this bit of control is to spring, the bounds will be set so to the display rectangle of the parent container
    /// </summary>
    private void Owner_OnLayout( Object sender, EventArgs args )
    {
      if (Spring)
      {
        // Sixteen pixels are reserved up front, on top of the widths of the other items.
        Int32 aWidth = 16;
        
        foreach(ToolStripItem item in this.Owner.Items)
        {
          // This item is skipped because its own width is the one being worked out.
          if(!Object.Equals(item, this))
          {
            aWidth += (item.Bounds.Width + item.Margin.Left + item.Margin.Right);
          }
        }

        // For example, a 600 wide display area, other items totalling 200 with the reserve, owner
        // margins of 4 and grip margins of 6 give 390. The width never drops below MinWidth, even
        // if that overflows the strip.
        _springWidth = Math.Max(MinWidth, this.Owner.DisplayRectangle.Width - aWidth - (this.Owner.Margin.Left + this.Owner.Margin.Right) - (this.Owner.GripMargin.Left + this.Owner.GripMargin.Right));
        this.Width = _springWidth;
        this.Owner.Invalidate() ;
        this.Owner.Update() ;

        this.Invalidate() ;
        this.TextBox.Invalidate();
        this.TextBox.Update();

      }
        
    }


    private void OnOwner_ItemAdded(Object sender, ToolStripItemEventArgs args)
    {
      // Unhooking first matters because each Insert below raises ItemAdded again. Left hooked, the
      // handler would re-enter and add more buttons and separators.
      this.Owner.ItemAdded -= new ToolStripItemEventHandler(OnOwner_ItemAdded);

      // The button goes directly after this item, and the separator after the button. Both
      // positions are taken from this item's current index.
      this.Owner.Items.Insert(this.Owner.Items.IndexOf((ToolStripItem)this) + 1, btnBrowse);

      this.Owner.Items.Insert(this.Owner.Items.IndexOf((ToolStripItem)this) + 2, new ToolStripSeparator());      

      // Layout is only hooked once this item is in the owner's list, so the spring width is always
      // worked out against a populated strip.
      this.Owner.Layout += new LayoutEventHandler(Owner_OnLayout);
    }
    #endregion
    #region Overrides

    /// <summary>
    /// The item asks its strip for the width worked out in Owner_OnLayout: Mono's tool strip sizes every item by
    /// its preferred size, even with AutoSize off, and a hosted text box prefers no width at all.
    /// </summary>
    public override System.Drawing.Size GetPreferredSize( System.Drawing.Size constrainingSize )
    {
      System.Drawing.Size size = base.GetPreferredSize( constrainingSize );
      if (Spring && !this.AutoSize)
      {
        size.Width = _springWidth;
      }
      return size;
    }

    /// <summary>
    /// Overridden event that hooks up the ItemAdded event of the parent container so the browse button can be added
    /// </summary>
    protected override void OnOwnerChanged(EventArgs args)
    {
      base.OnOwnerChanged (args);

      if (_hookedOwner != null)
      {
        _hookedOwner.ItemAdded -= new ToolStripItemEventHandler(OnOwner_ItemAdded);
        _hookedOwner.Layout -= new LayoutEventHandler(Owner_OnLayout);
      }
      _hookedOwner = this.Owner ;

      if (this.Owner != null)
      {
        this.Owner.ItemAdded += new ToolStripItemEventHandler(OnOwner_ItemAdded);
      }
      
      // The icon is set whenever the owner changes, including when it becomes null.
      btnBrowse.Image = IconLibrary.ToSmallBitmap(Resources.Icons.AddressBook);
    }
    #endregion

    #region Properties

    /// <summary>
    /// Where true, the bounds of this control are set to the dimension of the parent container
    /// </summary>
    public Boolean Spring
    {
      get { return _spring; }
      set { _spring = value; }
    }


    /// <summary>
    /// The minimum width that can be used
    /// </summary>
    public Int32 MinWidth
    {
      get { return _minWidth; }
      set { _minWidth = value; }
    }
    #endregion

    #region Component Designer generated code




    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing && components != null )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }


    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.btnBrowse = new System.Windows.Forms.ToolStripButton();
      
      this.btnBrowse.ToolTipText = "Browse Directory" ;
      
      this.btnBrowse.Click += new EventHandler( BtnBrowse_OnClick );
      
    }
    #endregion
    #endregion



  }
}
