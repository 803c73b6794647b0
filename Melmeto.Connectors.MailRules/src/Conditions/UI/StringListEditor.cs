/*
 * A Windows Forms user control for editing a list of strings, with a toolbar text box and Add,
 * Edit and Remove buttons above a list view. Typed text is appended on Add or Enter. Delete or
 * Remove drops the selected rows, and Edit starts in-place renaming of the one selected row. Each
 * change to the text or the selection reruns CheckEnabling, so the buttons follow the current
 * state. Items copies the rows out as strings and replaces them all on set, and Close commits any
 * text still pending.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Connectors.MailRules.Resources;

namespace Melmeto.Connectors.MailRules.Conditions.UI
{
  public partial class StringListEditor : UserControl
  {
    #region Initialisation

    public StringListEditor()
    {
      InitializeComponent();
      // Runs after the designer setup, so the icons replace the resource images and the handlers
      // attach to controls that already exist.
      InitializeComponent2();

    }

    private void InitializeComponent2()
    {
      btnAdd.Image = IconLibrary.ToSmallBitmap(Icons.Add);
      btnEdit.Image = IconLibrary.ToSmallBitmap(Icons.Edit);
      btnRemove.Image = IconLibrary.ToSmallBitmap(Icons.Remove);

      btnAdd.Click += btnAdd_Click;
      btnEdit.Click += btnEdit_Click;
      btnRemove.Click += btnRemove_Click;
      txtAdd.TextChanged += txtAdd_TextChanged;
      txtAdd.KeyDown += txtAdd_KeyDown;
      lstText.SelectedIndexChanged += lstText_SelectedIndexChanged;
      lstText.KeyDown += lstText_KeyDown;

      // With empty text and no selection, all three buttons start disabled.
      CheckEnabling();
    }

    #endregion

    #region Methods

    // Close out editing...
    public void Close()
    {
      // Add is enabled only while the text box holds text, so this commits unfinished input before
      // a caller reads Items.
      if (btnAdd.Enabled)
      {
        //auto-click the add button to add the contents in the text box
        btnAdd.PerformClick();
      }
    }
    #endregion

    private void StringListEditor_SizeChanged(object sender, EventArgs e)
    {
    }

    #region Properties

    // Set or get the list items...
    public List<string> Items
    {
      get
      {
        // Builds a new list on each read, so changing the returned list does not change the
        // control.
        List<string> ls = new List<string>();

        foreach (ListViewItem lItem in lstText.Items)
        {
          ls.Add(lItem.Text);
        }

        return ls;
      }
      set
      {
        lstText.Items.Clear();

        foreach (string strItem in value)
        {
          lstText.Items.Add(strItem);
        }
      }
    }

    // Get the add text bit..
    public ToolStripTextBox AddText
    {
      get { return txtAdd; }
    }

    // Delete all the selected items from the list...
    private void DeleteSelectedItems()
    {
      foreach (ListViewItem item in lstText.SelectedItems)
        lstText.Items.Remove(item);

      CheckEnabling();
    }
    #endregion

    #region Auxilliary methods

    // Add the current item, and refresh all the required UI elements...
    private void AddCurrentItem()
    {
      if (txtAdd.TextLength > 0)
      {
        lstText.SelectedItems.Clear();
        // Items.Add returns the new row, and selecting its index leaves that row as the only
        // selection.
        lstText.SelectedIndices.Add(lstText.Items.Add(txtAdd.Text).Index);
        txtAdd.Clear();

        CheckEnabling();
      }
    }
    #endregion

    #region Event handlers

    private void lstText_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Delete)
      {
        DeleteSelectedItems();
      }
    }

    private void txtAdd_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Enter)
      {
        AddCurrentItem();
      }
    }

    // Set enabling of add, remove and edit buttons...
    private void CheckEnabling()
    {
      btnRemove.Enabled = (lstText.SelectedItems.Count > 0);
      btnAdd.Enabled = (txtAdd.TextLength > 0);
      btnEdit.Enabled = (lstText.SelectedItems.Count == 1);
    }

    private void lstText_SelectedIndexChanged(object sender, EventArgs e)
    {
      CheckEnabling();
    }

    private void txtAdd_TextChanged(object sender, EventArgs e)
    {
      CheckEnabling();
    }

    private void btnRemove_Click(object sender, EventArgs e)
    {
      DeleteSelectedItems();
    }

    private void btnEdit_Click(object sender, EventArgs e)
    {
      // Edit is enabled only when exactly one row is selected, so index 0 exists here.
      lstText.SelectedItems[0].BeginEdit();
      CheckEnabling();
    }

    private void btnAdd_Click(object sender, EventArgs e)
    {
      AddCurrentItem();
    }
    #endregion
  }
}
