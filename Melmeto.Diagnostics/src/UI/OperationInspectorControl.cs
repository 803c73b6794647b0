using System;
using System.Windows.Forms;
using Melmeto.Common;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Diagnostics.Obsolete;
using Melmeto.Diagnostics.Persistance;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Drawing;

namespace Melmeto.Diagnostics.UI
{
  public partial class OperationInspectorControl : UserControl
  {
    #region Construction and Disposal

    public delegate void MasterDisconnectedHandler(object sender, EventArgs e);

    public OperationInspectorControl()
    {
      InitializeComponent();

      _filter.FilterChanged += _filter_FilterChanged;
      this.listViewOperations.MasterDisconnected += listViewOperations_MasterDisconnected;
    }

    #endregion

    #region Event Handlers

    void _filter_FilterChanged(object sender, FilterChangedEventArgs args)
    {
      if (this.listViewOperations.Query != null)
      {
        this.listViewOperations.Query.Filter = this.Filter;
      }
    }

    #endregion

    #region Properties

    public OperationMaster Master
    {
      get
      {
        return this.listViewOperations.Master;
      }
      set
      {
        // The old query is unsubscribed before the list view receives the new master. Once the
        // master is replaced, Query refers to the new one and the old handler can no longer be
        // detached.
        try
        {
          // unsubscribe from the old master
          if (this.listViewOperations.Query != null)
          {
            this.listViewOperations.Query.QueryPausedChanged -= this.OnQueryPausedChanged;
          }
        }
        catch (SocketException)
        {
          // do nothing - the master has probably disconnected.
        }

        // Query is read again after this assignment, so from here on it belongs to the new master.
        // The filter is pushed to it so the current toolbar choices carry over.
        this.listViewOperations.Master = value;

        if (this.listViewOperations.Query != null)
        {
          this.listViewOperations.Query.Filter = this.Filter;
        }

        this.toolbar.Enabled = value != null;

        // Query is dereferenced without a null check here, so a non-null master is expected to
        // always yield a non-null Query.
        if (value != null)
        {
          // subscribe to the new master
          this.listViewOperations.Query.QueryPausedChanged += this.OnQueryPausedChanged;
        }

        // update the toolbar
        this.SetToolbarState();
      }
    }

    /// <summary>
    /// Determines what operation events to show.
    /// </summary>
    internal OperationFilter Filter
    {
      get
      {
        return _filter;
      }
    }
    OperationFilter _filter = new OperationFilter();
    #endregion

    public OperationListView ListView
    {
      get
      {
        return this.listViewOperations;
      }
    }

    #region Private and Protected Methods

    private void FillRange()
    {

      // The item order here must match the enum order, because cbRange_SelectedIndexChanged
      // converts the index straight back into enumRange.
      foreach (OperationFilter.enumRange range in Enum.GetValues(typeof(OperationFilter.enumRange)))
      {
        this.cbRange.Items.Add(EnumDescriptionAttribute.GetDescription(range));
      }
    }

    private void SetIcons()
    {
      // These indexes depend on the layout of the list view's StateImageList. 1 is used for
      // errors, 2 for warnings and 3 for completed.
      this.chkShowErrors.Image = this.listViewOperations.StateImageList.Images[1];
      this.chkShowCompleted.Image = this.listViewOperations.StateImageList.Images[3];
      this.chkShowWarnings.Image = this.listViewOperations.StateImageList.Images[2];
      this.btnPause.Image = IconLibrary.ToSmallBitmap(Melmeto.Diagnostics.Resources.Icons.Pause);
    }

    private void SetToolbarState()
    {
      try
      {
        this.chkShowCompleted.Enabled = true;
        this.chkShowWarnings.Enabled = true;
        this.chkShowErrors.Enabled = true;
        this.cbRange.Enabled = true;

        // This provisional value is overwritten at line 145. It only remains if a remote read
        // below throws before that line is reached.
        this.btnPause.Checked = true;

        // Fill our toolbar based our data.
        // Note that we must invert the filter values because these are displayed as choices to hide entries
        this.chkShowCompleted.Checked = !this.Filter.ShowCompleted;
        this.chkShowWarnings.Checked = !this.Filter.ShowWarnings;
        this.chkShowErrors.Checked = !this.Filter.ShowErrors;
        this.cbRange.ControlText = EnumDescriptionAttribute.GetDescription(this.Filter.Range);
        this.btnPause.Checked = this.listViewOperations.Paused;
        this.btnPause.Text = this.listViewOperations.Paused ? "Resume" : "Pause";
        this.btnPause.Image = this.listViewOperations.Paused ? IconLibrary.ToSmallBitmap(Melmeto.Diagnostics.Resources.Icons.Play) : IconLibrary.ToSmallBitmap(Melmeto.Diagnostics.Resources.Icons.Pause);
      }
      catch (SocketException)
      {
        // A SocketException while reading remote state leaves the toolbar disabled and unchecked,
        // instead of showing values that may be stale.
        this.chkShowCompleted.Enabled = false;
        this.chkShowWarnings.Enabled = false;
        this.chkShowErrors.Enabled = false;
        this.cbRange.Enabled = false;

        this.btnPause.Checked = false;
      }
    }

    /// <summary>
    /// [OneWay] means the remote side does not wait for this call to finish, and an exception
    /// thrown here is not sent back to the caller.
    /// </summary>
    [OneWay]
    public void OnQueryPausedChanged(object sender, MelmetoEventArgs args)
    {
      // Update command status
      if (this.InvokeRequired)
      {
        // Marshals the remote callback back onto the UI thread. BeginInvoke rather than Invoke, so
        // the calling thread is never blocked waiting on the UI, which fits the [OneWay] contract.
        QueryPausedChangedHandler method = new QueryPausedChangedHandler(this.OnQueryPausedChanged);
        this.BeginInvoke(method, new object[]{sender, args});
      }
      else
      {
        SetToolbarState();
      }
    }

    private void listViewOperations_DoubleClick(object sender, EventArgs e)
    {
      if (this.listViewOperations.FocusedItem == null)
      {
        return;
      }

      try
      {
        // ShowDialog blocks here while the user browses with next and previous. Those handlers
        // move FocusedItem on this list so that it matches the entry on display.
        using (OperationHistoryForm frmHistory = new OperationHistoryForm())
        {
          frmHistory.NextEvent += new EventHandler<EventArgs>(frmHistory_NextEvent);
          frmHistory.PrevEvent += new EventHandler<EventArgs>(frmHistory_PrevEvent);

          frmHistory.Master = this.listViewOperations.Master;
          frmHistory.Operation = this.listViewOperations.FocusedItem.Tag as Operation;

          frmHistory.ShowDialog(this);

          frmHistory.NextEvent -= new EventHandler<EventArgs>(frmHistory_NextEvent);
          frmHistory.PrevEvent -= new EventHandler<EventArgs>(frmHistory_PrevEvent);
        }
      }
      catch (SocketException)
      {
        // if we get a remoting exception, it's almost certain that the master has disconnected.
        // therefore we should do nothing since the master control always honours the
        // ConnectionBrokenEvent.
      }
    }

    void frmHistory_PrevEvent(object sender, EventArgs e)
    {
      // The handlers read FocusedItem without a null check. They rely on the dialog having been
      // opened from a focused item, and on the handlers keeping an item focused.
      if (this.listViewOperations.FocusedItem.Index > 0)
      {
        OperationHistoryForm historyForm = sender as OperationHistoryForm;
        // Changing FocusedItem keeps the list in step with the entry on display, so the next step
        // starts from the new position.
        this.listViewOperations.FocusedItem = this.listViewOperations.Items[this.listViewOperations.FocusedItem.Index - 1];
        historyForm.Operation = this.listViewOperations.FocusedItem.Tag as Operation;
      }
      else
      {
        MessageBox.Show("There are no more entries.", "Status", MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
    }

    void frmHistory_NextEvent(object sender, EventArgs e)
    {
      if (this.listViewOperations.FocusedItem.Index < this.listViewOperations.Items.Count - 1)
      {
        OperationHistoryForm historyForm = sender as OperationHistoryForm;
        this.listViewOperations.FocusedItem = this.listViewOperations.Items[this.listViewOperations.FocusedItem.Index + 1];
        historyForm.Operation = this.listViewOperations.FocusedItem.Tag as Operation;
      }
      else
      {
        MessageBox.Show("There are no more entries.", "Status", MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
    }

    private void btnPause_Click(object sender, EventArgs e)
    {
      try
      {
        this.listViewOperations.Paused = !this.listViewOperations.Paused;
        this.SetToolbarState();
      }
      catch (SocketException)
      {
        // if we get a remoting exception, it's almost certain that the master has disconnected.
        // therefore we should do nothing since the master control always honours the
        // ConnectionBrokenEvent.
      }
    }

    private void chkShowCompleted_Click(object sender, EventArgs e)
    {
      try
      {
        this.Filter.ShowCompleted = !this.Filter.ShowCompleted;
        this.SetToolbarState();
      }
      catch (SocketException)
      {
        // if we get a remoting exception, it's almost certain that the master has disconnected.
        // therefore we should do nothing since the master control always honours the
        // ConnectionBrokenEvent.
      }
    }

    private void chkShowWarnings_Click(object sender, EventArgs e)
    {
      try
      {
        this.Filter.ShowWarnings = !this.Filter.ShowWarnings;
        this.SetToolbarState();
      }
      catch (SocketException)
      {
        // if we get a remoting exception, it's almost certain that the master has disconnected.
        // therefore we should do nothing since the master control always honours the
        // ConnectionBrokenEvent.
      }
    }

    private void chkShowErrors_Click(object sender, EventArgs e)
    {
      try
      {
        this.Filter.ShowErrors = !this.Filter.ShowErrors;
        this.SetToolbarState();
      }
      catch (SocketException)
      {
        // if we get a remoting exception, it's almost certain that the master has disconnected.
        // therefore we should do nothing since the master control always honours the
        // ConnectionBrokenEvent.
      }
    }

    private void cbRange_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        // This cast relies on cbRange holding one entry per enumRange value, in Enum.GetValues
        // order, as FillRange adds them. It also assumes the enum values run 0, 1, 2 and so on. A
        // selected index of -1 would become an undefined enum value.
        this.Filter.Range = (OperationFilter.enumRange)this.cbRange.SelectedIndex;
      }
      catch (SocketException)
      {
        // if we get a remoting exception, it's almost certain that the master has disconnected.
        // therefore we should do nothing since the master control always honours the
        // ConnectionBrokenEvent.
      }
    }

    void listViewOperations_MasterDisconnected(object sender, EventArgs e)
    {
      // The delegate is copied to a local before the null check, so it cannot become null between
      // the check and the call if a handler unsubscribes.
      OperationInspectorControl.MasterDisconnectedHandler method = this.MasterDisconnected;
      if (method != null)
      {
        method(sender, e);
      }
    }

    public event MasterDisconnectedHandler MasterDisconnected;
    #endregion

    /// <summary>
    /// SetIcons must run after the list view is created, because it reads the list view's
    /// StateImageList. FillRange must run before any range selection can occur.
    /// </summary>
    private void OperationInspectorControl_Load(object sender, EventArgs e)
    {
      FillRange();
      SetIcons();
      this.SetToolbarState();
    }

    private void listViewOperations_KeyPress(object sender, KeyPressEventArgs e)
    {
      if (e.KeyChar == (char) Keys.Return)
      {
        // Pressing Return opens the history in the same way as a double-click.
        this.listViewOperations_DoubleClick(sender, EventArgs.Empty);
      }
    }

    #region Object Lifetime

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // The pause handler is detached so that the remote query holds no reference to a disposed
        // control.
        if (this.listViewOperations.Query != null)
        {
          this.listViewOperations.Query.QueryPausedChanged -= this.OnQueryPausedChanged;
        }

        this.listViewOperations.MasterDisconnected -= this.listViewOperations_MasterDisconnected;

        if (this.components != null)
        {
          this.components.Dispose();
        }
      }

      base.Dispose(disposing);
    }

    public override object InitializeLifetimeService()
    {
      // This overrides the remoting lease so the lifetime of the control's remote reference is
      // governed by LifetimeManagement.
      return LifetimeManagement.SingletonPattern(this);
    }

    #endregion
  }

}
