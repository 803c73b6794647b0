using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Melmeto.Common;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;

namespace Melmeto.DirectoryServices.UI
{
	/// <summary>
	///		Class to provide the location editor panel.
	/// </summary>
	public class DirectoryEntrySetEditorPanel : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.ToolStripLabel labDirectoryEntry;
		private ToolStripDirectoryEntryResolver directoryEntryResolver;
		private System.Windows.Forms.ToolStripButton btnAdd;
		private System.Windows.Forms.ToolStripButton btnRemove;
		private System.Windows.Forms.ColumnHeader colDisplayName;
		private System.Windows.Forms.ColumnHeader colOrganizationalUnit;
		private VistaListView lvDirectoryEntrySet;

		/// <summary>
		///		Handler for DirectoryEntrySetChanged target method.
		/// </summary>
		public event EventHandler<EventArgs> DirectoryEntrySetChanged
		{
			add
			{
				m_DirectoryEntrySetChanged.AddHandler(value);
			}
			remove
			{
				m_DirectoryEntrySetChanged.RemoveHandler(value);
			}
		}

		/// <summary>
		/// Keyed by ObjectGuid so a removed entry can find its row. The EntryAdded and EntryRemoved
		/// handlers keep this map in step with the list's items.
		/// </summary>
		private Dictionary<Guid, ListViewItem> _itemMap = new Dictionary<Guid, ListViewItem>();
		private EventRaiser<EventArgs> m_DirectoryEntrySetChanged = EventRaiser<EventArgs>.Create();

		/// <summary>
		///		Initializes a new instance of the <see cref="DirectoryEntrySetEditorPanel" /> class.
		/// </summary>
		public DirectoryEntrySetEditorPanel()
		{
			InitializeComponent();
			// The set must exist before the handlers below subscribe to it.
			DirectoryEntrySet = new LocalDirectoryEntrySet();
			RequiredProperties = new System.Collections.Specialized.StringCollection();
			directoryEntryResolver.DirectoryEntryResolution.ResolutionStatusChange +=
				new DirectoryEntryResolution.ResolutionStatusChangeHandler(DirectoryEntryResolver_OnResolutionStatusChange);
			directoryEntryResolver.TextBox.KeyPress += new KeyPressEventHandler(DirectoryEntryResolver_KeyPress);
			directoryEntryResolver.DirectoryEntryResolution.MultipleItemsSelected +=
				new DirectoryEntryResolution.MultipleItemsSelectedHandler(DirectoryEntryResolver_OnMultipleItemsSelected);
			directoryEntryResolver.DirectoryEntryResolution.MultiSelect = true;
			DirectoryEntrySet.EntryAdded += new LocalDirectoryEntrySet.DirectoryEntryAdded(DirectoryEntrySet_OnEntryAdded);
			DirectoryEntrySet.EntryRemoved += new LocalDirectoryEntrySet.DirectoryEntryRemoved(DirectoryEntrySet_OnEntryRemoved);
			// No outside handler can be attached yet, so only an override of
			// OnDirectoryEntrySetChanged sees this call, and that override runs before any derived
			// constructor body.
			OnDirectoryEntrySetChanged(EventArgs.Empty);
			this.ActiveControl = directoryEntryResolver.DirectoryEntryResolution.TextBox;
			
			// ImageIndex values set in DirectoryEntrySet_OnEntryAdded index into this shared list.
			this.lvDirectoryEntrySet.SmallImageList = LocalDirectoryEntryPresentation.IconLibrary.SmallImageList;
        }

        /// <summary>
		///		Handles the DirectoryEntryAdded event.
		/// </summary>
		/// <param name="sender">Who sent the event.</param>
		/// <param name="args">Arguments for the event.</param>
		private void DirectoryEntrySet_OnEntryAdded(object sender, DirectoryEntrySetChangeEventArgs args)
		{
            ListViewItem lvi = new ListViewItem();
            LocalDirectoryEntryPresentation ldePresentation = new LocalDirectoryEntryPresentation(args.LDE);
            // A new item already holds one subitem for its text, so this one lands in the second
            // column, Organizational Unit.
            lvi.SubItems.Add(ldePresentation.OUName);

            lvi.Text = ldePresentation.Name;
            // Relies on the Type values matching image positions in the icon library's
            // SmallImageList.
            lvi.ImageIndex = (int)ldePresentation.Type;
							
		    lvi.Tag = args.LDE;
			// Callers clear the selection first, so after an add only the new rows are selected.
			lvi.Selected = true;
			lvDirectoryEntrySet.Items.Add(lvi);
			lvi.EnsureVisible();
			_itemMap[args.LDE.ObjectGuid] = lvi;
			
			// Raised once per entry, so a multi-select add of N entries raises it N times.
			OnDirectoryEntrySetChanged(EventArgs.Empty);
        }

        /// <summary>
		///		Handles the DirectoryEntryRemoved event.
		/// </summary>
		/// <param name="sender">Who sent the event.</param>
		/// <param name="args">Arguments for the event.</param>
		private void DirectoryEntrySet_OnEntryRemoved(object sender, DirectoryEntrySetChangeEventArgs args)
		{
			ListViewItem lvi = _itemMap[args.LDE.ObjectGuid];
			if (lvi != null)
			{
				_itemMap.Remove(args.LDE.ObjectGuid);
				lvDirectoryEntrySet.Items.Remove(lvi);
			}
			
			// Raised once per removed entry, so a multi-row delete raises it once for each row.
			OnDirectoryEntrySetChanged(EventArgs.Empty);
		}

		/// <summary>
		///		Handles the KeyPress event of the DirectoryEntryResolver control.
		/// </summary>
		/// <param name="sender">Who sent the event.</param>
		/// <param name="e">Arguments for the event.</param>
		private void DirectoryEntryResolver_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Enter adds only a fully resolved entry. An ambiguous match still needs the Add
			// button or the resolver's multi-select.
			if (e.KeyChar == (char) ((int) Keys.Enter))
			{
				lvDirectoryEntrySet.SelectedItems.Clear();
				if (directoryEntryResolver.DirectoryEntryResolution.ResolvedLDE != null)
				{
					AddItem(directoryEntryResolver.DirectoryEntryResolution.ResolvedLDE);
				}
			}
		}

		/// <summary>
		///		Handles the OnResolutionStatusChange event of the DirectoryEntryResolver control.
		/// </summary>
		/// <param name="sender">Who sent the event.</param>
		/// <param name="args">Arguments for the event.</param>
		private void DirectoryEntryResolver_OnResolutionStatusChange(object sender, EventArgs args)
		{
			switch (directoryEntryResolver.DirectoryEntryResolution.ResolutionStatus)
			{
				// Add stays enabled for an ambiguous match. If ResolvedLDE is null then, AddItem
				// does nothing and the typed text is kept.
				case ResolutionStatus.Ambiguous:
				case ResolutionStatus.Resolved:
					btnAdd.Enabled = true;
					break;
				default:
					btnAdd.Enabled = false;
					break;
			}
		}

		/// <summary>
		///		Handles the MultiSelectItemsMatched event of the DirectoryEntryResolver control.
		/// </summary>
		/// <param name="sender">Who sent the event.</param>
		/// <param name="args">Arguments for the event.</param>
		private void DirectoryEntryResolver_OnMultipleItemsSelected(object sender, MultipleItemsSelectedEventArgs args)
		{
			using (new WaitCursor())
			{
				lvDirectoryEntrySet.SelectedItems.Clear();
				try
				{
					// Paints pending invalidations before BeginUpdate suspends drawing of the
					// list.
					Update();
					lvDirectoryEntrySet.BeginUpdate();

					foreach (LocalDirectoryEntry lde in args.SelectedSet)
					{
						AddItem(lde);
					}
				}
				finally
				{
					// In finally so a failing AddItem does not leave the list with drawing
					// suspended.
					lvDirectoryEntrySet.EndUpdate();
				}
			}
		}

		/// <summary>
		///		Handles the Click event of the btnAdd control.
		/// </summary>
		/// <param name="sender">Who sent the event.</param>
		/// <param name="e">Arguments for the event.</param>
		private void btnAdd_Click(object sender, EventArgs e)
		{
			using (new WaitCursor())
			{
				lvDirectoryEntrySet.SelectedItems.Clear();
				AddItem(directoryEntryResolver.DirectoryEntryResolution.ResolvedLDE);
			}
		}

		/// <summary>
		///		Handles the Click event of the btnRemove control.
		/// </summary>
		/// <param name="sender">Who sent the event.</param>
		/// <param name="e">Arguments for the event.</param>
		private void btnRemove_Click(object sender, EventArgs e)
		{
			DeleteSelectedItems();
		}

		/// <summary>
		///		Handles the SelectedIndexChanged event of the lvDirectoryEntrySet control.
		/// </summary>
		/// <param name="sender">Who sent the event.</param>
		/// <param name="e">Arguments for the event.</param>
		private void lvDirectoryEntrySet_SelectedIndexChanged(object sender, EventArgs e)
		{
			btnRemove.Enabled = lvDirectoryEntrySet.SelectedItems.Count > 0;
		}

		/// <summary>
		///		Handles the KeyDown event of the lvDirectoryEntrySet control.
		/// </summary>
		/// <param name="sender">Who sent the event.</param>
		/// <param name="e">Arguments for the event.</param>
		private void lvDirectoryEntrySet_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				DeleteSelectedItems();
			}
		}


		/// <summary>
		///		Handles the SizeChanged event of the lvDirectoryEntrySet control.
		/// </summary>
		/// <param name="sender">Who sent the event.</param>
		/// <param name="e">Arguments for the event.</param>
		private void lvDirectoryEntrySet_SizeChanged(object sender, EventArgs e)
		{
			// Gives the name column the remaining width, at least 150. With a client width of 464
			// and the OU column at 185, the result is 464 - 185 - 2 = 277. At 300 wide the result
			// of 113 is raised to 150.
			colDisplayName.Width = Math.Max(150, lvDirectoryEntrySet.ClientRectangle.Width -
				colOrganizationalUnit.Width - 2);
		}

		#region Private Methods

		/// <summary>
		///		Add the item to the lde located by the passed name
		/// </summary>
		/// <param name="lde">The item to add</param>
		private void AddItem(LocalDirectoryEntry lde)
		{
			if (lde != null)
			{
				// A duplicate re-selects its existing row. Add is still called, and whether it
				// raises EntryAdded again is left to DirectoryEntrySet.
				if (_itemMap.ContainsKey(lde.ObjectGuid))
				{
					_itemMap[lde.ObjectGuid].Selected = true;
				}
				DirectoryEntrySet.Add(lde);
				// The text is cleared only after a non-null entry was handed to the set.
				directoryEntryResolver.Text = "";
			}
		}

		/// <summary>
		///		Deletes the selected items.
		/// </summary>
		private void DeleteSelectedItems()
		{
			using (new WaitCursor())
			{
				// Stays Int32.MaxValue when nothing is selected, which sends the selection to the
				// last row below.
				int iFirstIndex = Int32.MaxValue;
				List<LocalDirectoryEntry> listRemoveItems = new List<LocalDirectoryEntry>();
				// Entries are collected first because each Remove takes a row out of SelectedItems
				// and would change it during enumeration.
				foreach (ListViewItem lvi in lvDirectoryEntrySet.SelectedItems)
				{
					listRemoveItems.Add(lvi.Tag as LocalDirectoryEntry);
					iFirstIndex = Math.Min(lvi.Index, iFirstIndex);
				}

				foreach (LocalDirectoryEntry lde in listRemoveItems)
				{
					DirectoryEntrySet.Remove(lde);
				}

				// Selects the row now at the lowest removed index, or the last row if that index
				// is past the end. Of five rows, removing 1 and 3 selects the new row 1. Removing
				// 3 and 4 leaves three rows and selects row 2.
				if (iFirstIndex < lvDirectoryEntrySet.Items.Count)
				{
					lvDirectoryEntrySet.Items[iFirstIndex].Selected = true;
				}
				else if (lvDirectoryEntrySet.Items.Count > 0)
				{
					lvDirectoryEntrySet.Items[lvDirectoryEntrySet.Items.Count - 1].Selected = true;
				}

			}
		}

		#endregion

		/// <summary>
		///		Raises the <see cref="DirectoryEntrySetChanged"/> event.
		/// </summary>
		/// <param name="e">Arguments for the event.</param>
		protected virtual void OnDirectoryEntrySetChanged(EventArgs e)
		{
			m_DirectoryEntrySetChanged.Raise(this, e);
		}

		#region Protected Methods

		/// <summary>
		///		Called when the [LOAD].
		/// </summary>
		/// <param name="e">Arguments for the event.</param>
		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad (e);

			this.btnAdd.Image = IconLibrary.ToSmallBitmap(Resources.Icons.Add);
			this.btnRemove.Image = IconLibrary.ToSmallBitmap(Resources.Icons.Remove);

			this.directoryEntryResolver.DirectoryEntryResolution.TextBox.Focus();

			// Properties are copied once, at load, so strings added to RequiredProperties
			// afterwards reach neither the resolver nor the set. Duplicates are not filtered.
			foreach (string s in RequiredProperties)
			{
				this.directoryEntryResolver.DirectoryEntryResolution.
					RequiredProperties.Add(s);
				this.DirectoryEntrySet.RequiredProperties.Add(s);
			}
			foreach (string s in LocalDirectoryEntryPresentation.RequiredProperties)
			{
				this.directoryEntryResolver.DirectoryEntryResolution.
					RequiredProperties.Add(s);
				this.DirectoryEntrySet.RequiredProperties.Add(s);
			}
		}

		#endregion

		#region Public Properties

		/// <summary>
		///		Gets the directory entry set.
		/// </summary>
		public LocalDirectoryEntrySet DirectoryEntrySet { get; private set; }

		/// <summary>
		///		Gets the required properties.
		/// </summary>
		public System.Collections.Specialized.StringCollection RequiredProperties { get; private set; }

		/// <summary>
		///		LDAP Filter.
		/// </summary>
		public string Filter
		{
			get
			{
				return this.directoryEntryResolver.DirectoryEntryResolution.Filter;
			}
			set
			{
				this.directoryEntryResolver.DirectoryEntryResolution.Filter = value;
			}
		}

		/// <summary>
		///		Search root.
		/// </summary>
		public LocalDirectoryEntry SearchRoot
		{
			get
			{
				return this.directoryEntryResolver.DirectoryEntryResolution.SearchRoot;
			}
			set
			{
				this.directoryEntryResolver.DirectoryEntryResolution.SearchRoot = value;
			}
		}

		/// <summary>
		///		The type of this list.
		/// </summary>
		public string SearchType
		{
			get
			{
				return this.labDirectoryEntry.Text;
			}
			set
			{
				this.labDirectoryEntry.Text = value;
			}
		}

		#endregion
		
		#region Public methods

		/// <summary>
		///		Auto closes the directory entry editor.
		/// </summary>
		public void Close()
		{
			// In the cancel scenario we want to keep the currently resolved entries
			if (this.btnAdd.Enabled)
			{
				// PerformClick does nothing on a disabled button, and Add is enabled only for a
				// resolved or ambiguous match.
				this.btnAdd.PerformClick();
			}
		}

		#endregion
    
		#region System exceptions

		/// <summary>
		///		Releases unmanaged resources and performs other cleanup operations before the
		///		<see cref="DirectoryEntrySetEditorPanel"/> is reclaimed by garbage collection.
		/// </summary>
		/// <param name="disposing">If set to <c>true</c> [disposing].</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
            this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.labDirectoryEntry = new System.Windows.Forms.ToolStripLabel();
			this.directoryEntryResolver = new Melmeto.DirectoryServices.UI.ToolStripDirectoryEntryResolver();
			this.btnAdd = new System.Windows.Forms.ToolStripButton();
			this.btnRemove = new System.Windows.Forms.ToolStripButton();
            this.lvDirectoryEntrySet = new Melmeto.Common.UI.VistaListView();
			this.colDisplayName = new System.Windows.Forms.ColumnHeader();
			this.colOrganizationalUnit = new System.Windows.Forms.ColumnHeader();
            this.toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip
			// 
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
																						this.labDirectoryEntry,
																						this.directoryEntryResolver,
																						this.btnAdd,
																						this.btnRemove});
			this.toolStrip.Location = new System.Drawing.Point(0, 0);
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.Size = new System.Drawing.Size(464, 25);
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.TabIndex = 1;
			// 
			// labDirectoryEntry
			// 
			this.labDirectoryEntry.Name = "labDirectoryEntry";
			this.labDirectoryEntry.Size = new System.Drawing.Size(0, 22);
			// 
			// directoryEntryResolver
			// 
			this.directoryEntryResolver.AutoSize = false;
			this.directoryEntryResolver.Margin = new System.Windows.Forms.Padding(0, 1, 4, 2);
			this.directoryEntryResolver.MinWidth = 150;
			this.directoryEntryResolver.Name = "directoryEntryResolver";
			this.directoryEntryResolver.Size = new System.Drawing.Size(355, 22);
			this.directoryEntryResolver.Spring = true;
			// 
			// btnAdd
			// 
			this.btnAdd.Enabled = false;
			this.btnAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(30, 22);
			this.btnAdd.Text = "&Add";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.Enabled = false;
			this.btnRemove.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(50, 22);
			this.btnRemove.Text = "&Remove";
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// lvDirectoryEntrySet
			// 
			this.lvDirectoryEntrySet.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						 this.colDisplayName,
																						 this.colOrganizationalUnit});
			this.lvDirectoryEntrySet.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvDirectoryEntrySet.FullRowSelect = true;
			this.lvDirectoryEntrySet.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvDirectoryEntrySet.HideSelection = false;
			this.lvDirectoryEntrySet.Location = new System.Drawing.Point(0, 25);
			this.lvDirectoryEntrySet.Name = "lvDirectoryEntrySet";
			this.lvDirectoryEntrySet.Size = new System.Drawing.Size(464, 468);
			this.lvDirectoryEntrySet.TabIndex = 3;
			this.lvDirectoryEntrySet.UseCompatibleStateImageBehavior = false;
			this.lvDirectoryEntrySet.View = System.Windows.Forms.View.Details;
			this.lvDirectoryEntrySet.SelectedIndexChanged += new System.EventHandler(this.lvDirectoryEntrySet_SelectedIndexChanged);
			this.lvDirectoryEntrySet.SizeChanged += new System.EventHandler(this.lvDirectoryEntrySet_SizeChanged);
			this.lvDirectoryEntrySet.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvDirectoryEntrySet_KeyDown);
			// 
			// colDisplayName
			// 
			this.colDisplayName.Text = "Display Name";
			this.colDisplayName.Width = 275;
			// 
			// colOrganizationalUnit
			// 
			this.colOrganizationalUnit.Text = "Organizational Unit";
			this.colOrganizationalUnit.Width = 185;
			// 
			// DirectoryEntrySetEditorPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lvDirectoryEntrySet);
			this.Controls.Add(this.toolStrip);
			this.Name = "DirectoryEntrySetEditorPanel";
			this.Size = new System.Drawing.Size(464, 493);
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#endregion
	}
}
