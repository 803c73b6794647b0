/*
 * Combines a directory entry list with a search toolbar, a scope menu, a status strip and
 * OK/Cancel buttons. Find Now or Enter copies the search box into the picker's FindText and
 * refills the list. Clear empties that text and refills, and Modify Scope sets a new search root,
 * refreshes the host form's caption and refills. The picker's SearchStarted and SearchStopped
 * events swap the visibility of the progress bar, item count, Clear and Stop, and Stop cancels the
 * picker's LDESet. The findMode flag only decides whether Clear is enabled. Exit and the caption
 * refresh both rely on the panel's Parent being the hosting form.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Drawing;
using Melmeto;
using Melmeto.Common;
using Melmeto.DirectoryServices;

namespace Melmeto.DirectoryServices.UI
{
    /// <summary>
    /// Provides a visual interface for picking people out of
    /// the active directory. It also can perform advanced
    /// filtering.
    /// </summary>
    public class DirectoryEntryPickerPanel : UserControl 
    {
        // flags whether we are in find or browse mode
        // find mode will search based on any entered find text using ambiguous name resolution
        // browse mode will search using the default filter and ignore any find text
        bool findMode = false;             

        private IContainer components;
        private DirectoryEntryPicker directoryEntryPicker;
        private MenuStrip menuStrip;
        private ToolStrip toolStrip;
        private ToolStripLabel FindLabel;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem scopeToolStripMenuItem;
        private ToolStripMenuItem modifyScopeToolStripMenuItem;
        private ToolStripTextBox findTextBox;
        private ToolStripButton findButton;
        private ToolStripButton clearButton;
        private ToolStripButton btnStop;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel foundText;
        private ToolStripProgressBar toolStripProgressBar;
        private ToolStripStatusLabel toolStripStatusLabel1;
        /// <summary>
        /// These are public so that the hosting form can assign them as its AcceptButton and
        /// CancelButton.
        /// </summary>
        public Melmeto.Common.UI.DotNetBar.ButtonX btnOK;
        public Melmeto.Common.UI.DotNetBar.ButtonX btnCancel;
        private ToolStripStatusLabel toolStripItemCount;
        private ToolStripStatusLabel toolStripSelectionCount;

        public DirectoryEntryPickerPanel()
        {
            // Must come first, since the picker whose events are subscribed below is created here.
            InitializeComponent();

            //register for notification of new entries
            this.DirectoryEntryPicker.EntryFound += OnEntryFound;

            //register for notification of search completion
            this.DirectoryEntryPicker.SearchStarted += OnSearchStarted;
            this.DirectoryEntryPicker.SearchStopped += OnSearchStopped;
        }

        void OnSelectedIndexChange(object sender, EventArgs args)
        {
            
        }

        //event handler for receipt of a found entry in directory search
        public void OnEntryFound(object sender, DirectoryEntryFoundEventArgs args)
        {
            // Only repaints the marquee bar; no counts are updated for each entry found.
            this.toolStripProgressBar.Invalidate();
        }

        //event handler for notification of search start
        public void OnSearchStarted(object sender, EventArgs args)
        {
            // While a search runs, the item count and Clear are hidden and Stop is shown;
            // OnSearchStopped reverses this.
            toolStripProgressBar.Visible = true;
            toolStripItemCount.Visible = false;
            clearButton.Visible = false;
            btnStop.Visible = true;
        }

        //event handler for notification of search stopped
        public void OnSearchStopped(object sender, DirectoryEntrySearchCompleteEventArgs args)
        {
            toolStripProgressBar.Visible = false;
            toolStripItemCount.Visible = true;
            clearButton.Visible = true;
            btnStop.Visible = false;
        }

        /// <summary>
        /// FindText property.
        /// </summary>
        public string FindText
        {
            get { return directoryEntryPicker.FindText; }
            set
            {
                // Setting the text switches to find mode and syncs the box and the picker, but
                // does not refill the list.
                FindMode = true;
                findTextBox.Text = value;
                directoryEntryPicker.FindText = value;
            }
        }

        /// <summary>
        /// FindMode property.
        /// </summary>
        public bool FindMode
        {
            get { return findMode; }
            set
            {
                findMode = value;

                // Enabled state is tied to find mode, while visibility is switched separately by
                // the search events.
                if (findMode)
                {
                    clearButton.Enabled = true;
                }
                else
                {
                    clearButton.Enabled = false;
                }
            }
        }

        private void findButton_Click(object sender, EventArgs e)
        {
            FindMode = true;
            directoryEntryPicker.FindText = findTextBox.Text;
            // The mode and text are set before FillList so the new search uses them.
            directoryEntryPicker.FillList();
        }

        private void clearButton_Click(object sender, EventArgs e)
        {
            FindMode = false;
            findTextBox.Text = "";
            // Sets an empty string rather than null, matching the cleared text box.
            directoryEntryPicker.FindText = "";
            directoryEntryPicker.FillList();
        }

        private void findTextBox_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// DirectoryEntryPicker property.
        /// </summary>
        public DirectoryEntryPicker DirectoryEntryPicker
        {
            get { return directoryEntryPicker; }
        }

        private void DirectoryEntryPickerPanel_Load(object sender, EventArgs e)
        {
            // Paints the panel before a possibly slow fill begins.
            this.Update();

            // When AutoFill is false, the list stays empty until the user starts a search.
            if (AutoFill)
            {
                DirectoryEntryPicker.FillList();
            }
        }

        /// <summary>
        /// Whether the list is filled when the panel loads (otherwise only on Find Now).
        /// </summary>
        public bool AutoFill { get; set; } = true;

        private void findTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 13 is the carriage return from Enter, which runs the same steps as Find
            // Now.
            if (e.KeyChar == 13)
            {
                FindMode = true;
                directoryEntryPicker.FindText = findTextBox.Text;
                directoryEntryPicker.FillList();
            }
        }

        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // Assumes the panel sits directly on a Form, as in DirectoryEntryPickerForm.
            Form parent = (Parent as Form);
            parent.DialogResult = DialogResult.Cancel;
            parent.Close();
        }

        private void modifyScopeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DirectoryEntryPickerScopeForm dlg = new DirectoryEntryPickerScopeForm();
            using(dlg)
            {
                dlg.SearchRoot = DirectoryEntryPicker.SearchRoot;
                dlg.Location = this.Location;
                dlg.StartPosition = FormStartPosition.CenterParent;
                if (DialogResult.OK == dlg.ShowDialog())
                {
                    // The scope, caption and list change only when the scope dialog returns OK.
                    DirectoryEntryPicker.SearchRoot = dlg.SearchRoot;
                    SetCaption();
                    DirectoryEntryPicker.FillList();
                }
            }
        }

        private void SetCaption()
        {
            // Works only when the direct parent is a DirectoryEntryPickerForm.
            DirectoryEntryPickerForm parent = (Parent as DirectoryEntryPickerForm);
            parent.SetCaption();
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            // Cancels the running search through the picker's entry set.
            DirectoryEntryPicker.LDESet.Cancel();
        }

        private void button1_Click(object sender, EventArgs e)
        {
           this.Cursor = Cursors.WaitCursor;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            this.Cursor = Cursors.WaitCursor;
        }

        /// <summary>
        /// The picker is disposed explicitly alongside the designer components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                directoryEntryPicker.Dispose();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The picker starts with the filter "(cn=*)" and no search root. Clear starts hidden and
        /// disabled, and the progress bar and item count start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DirectoryEntryPickerPanel));
            this.menuStrip = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripMenuItem();
            this.scopeToolStripMenuItem = new ToolStripMenuItem();
            this.modifyScopeToolStripMenuItem = new ToolStripMenuItem();
            this.toolStrip = new ToolStrip();
            this.FindLabel = new ToolStripLabel();
            this.findTextBox = new ToolStripTextBox();
            this.findButton = new ToolStripButton();
            this.clearButton = new ToolStripButton();
            this.btnStop = new ToolStripButton();
            this.statusStrip = new StatusStrip();
            this.toolStripSelectionCount = new ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new ToolStripStatusLabel();
            this.toolStripProgressBar = new ToolStripProgressBar();
            this.foundText = new ToolStripStatusLabel();
            this.toolStripItemCount = new ToolStripStatusLabel();
            this.btnOK = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.btnCancel = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.directoryEntryPicker = new DirectoryEntryPicker();
            this.menuStrip.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.scopeToolStripMenuItem});
            this.menuStrip.Location = new Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new Size(636, 24);
            this.menuStrip.TabIndex = 1;
            this.menuStrip.Text = "menuStrip";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.toolStripMenuItem1});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.ShortcutKeys = ((Keys)((Keys.Control | Keys.F4)));
            this.toolStripMenuItem1.Size = new Size(138, 22);
            this.toolStripMenuItem1.Text = "E&xit";
            this.toolStripMenuItem1.Click += new EventHandler(this.toolStripMenuItem1_Click);
            // 
            // scopeToolStripMenuItem
            // 
            this.scopeToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.modifyScopeToolStripMenuItem});
            this.scopeToolStripMenuItem.Name = "scopeToolStripMenuItem";
            this.scopeToolStripMenuItem.Size = new Size(51, 20);
            this.scopeToolStripMenuItem.Text = "&Scope";
            // 
            // modifyScopeToolStripMenuItem
            // 
            this.modifyScopeToolStripMenuItem.Name = "modifyScopeToolStripMenuItem";
            this.modifyScopeToolStripMenuItem.Size = new Size(156, 22);
            this.modifyScopeToolStripMenuItem.Text = "&Modify Scope...";
            this.modifyScopeToolStripMenuItem.Click += new EventHandler(this.modifyScopeToolStripMenuItem_Click);
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new ToolStripItem[] {
            this.FindLabel,
            this.findTextBox,
            this.findButton,
            this.clearButton,
            this.btnStop});
            this.toolStrip.Location = new Point(0, 24);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new Size(636, 25);
            this.toolStrip.TabIndex = 2;
            this.toolStrip.Text = "toolStrip1";
            // 
            // FindLabel
            // 
            this.FindLabel.Name = "FindLabel";
            this.FindLabel.Size = new Size(45, 22);
            this.FindLabel.Text = "Search:";
            // 
            // findTextBox
            // 
            this.findTextBox.AutoSize = false;
            this.findTextBox.Name = "findTextBox";
            this.findTextBox.Size = new Size(100, 25);
            this.findTextBox.KeyPress += new KeyPressEventHandler(this.findTextBox_KeyPress);
            this.findTextBox.TextChanged += new EventHandler(this.findTextBox_TextChanged);
            // 
            // findButton
            // 
            this.findButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.findButton.Image = ((Image)(resources.GetObject("findButton.Image")));
            this.findButton.ImageTransparentColor = Color.Magenta;
            this.findButton.Name = "findButton";
            this.findButton.Size = new Size(62, 22);
            this.findButton.Text = "Fi&nd Now";
            this.findButton.Click += new EventHandler(this.findButton_Click);
            // 
            // clearButton
            // 
            this.clearButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.clearButton.Enabled = false;
            this.clearButton.Image = ((Image)(resources.GetObject("clearButton.Image")));
            this.clearButton.ImageTransparentColor = Color.Magenta;
            this.clearButton.Name = "clearButton";
            this.clearButton.Size = new Size(38, 22);
            this.clearButton.Text = "Cl&ear";
            this.clearButton.Visible = false;
            this.clearButton.Click += new EventHandler(this.clearButton_Click);
            // 
            // btnStop
            // 
            this.btnStop.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.btnStop.Image = ((Image)(resources.GetObject("btnStop.Image")));
            this.btnStop.ImageTransparentColor = Color.Magenta;
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new Size(35, 22);
            this.btnStop.Text = "Stop";
            this.btnStop.Click += new EventHandler(this.btnStop_Click);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new ToolStripItem[] {
            this.toolStripSelectionCount,
            this.toolStripStatusLabel1,
            this.toolStripProgressBar,
            this.foundText,
            this.toolStripItemCount});
            this.statusStrip.Location = new Point(0, 433);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.RenderMode = ToolStripRenderMode.ManagerRenderMode;
            this.statusStrip.Size = new Size(636, 22);
            this.statusStrip.TabIndex = 3;
            this.statusStrip.Text = "statusStrip1";
            // 
            // toolStripSelectionCount
            // 
            this.toolStripSelectionCount.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripSelectionCount.Name = "toolStripSelectionCount";
            this.toolStripSelectionCount.Size = new Size(10, 17);
            this.toolStripSelectionCount.Text = " ";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new Size(611, 17);
            this.toolStripStatusLabel1.Spring = true;
            this.toolStripStatusLabel1.Text = " ";
            // 
            // toolStripProgressBar
            // 
            this.toolStripProgressBar.Alignment = ToolStripItemAlignment.Right;
            this.toolStripProgressBar.Name = "toolStripProgressBar";
            this.toolStripProgressBar.Size = new Size(100, 16);
            this.toolStripProgressBar.Style = ProgressBarStyle.Marquee;
            this.toolStripProgressBar.Visible = false;
            // 
            // foundText
            // 
            this.foundText.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.foundText.Name = "foundText";
            this.foundText.Size = new Size(0, 17);
            this.foundText.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // toolStripItemCount
            // 
            this.toolStripItemCount.Name = "toolStripItemCount";
            this.toolStripItemCount.Size = new Size(10, 17);
            this.toolStripItemCount.Text = " ";
            this.toolStripItemCount.Visible = false;
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = AccessibleRole.PushButton;
            this.btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(469, 404);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "&OK";
            this.btnOK.Click += new EventHandler(this.button1_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = AccessibleRole.PushButton;
            this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(550, 404);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // directoryEntryPicker
            // 
            this.directoryEntryPicker.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.directoryEntryPicker.Filter = "(cn=*)";
            this.directoryEntryPicker.FindText = null;
            this.directoryEntryPicker.FullRowSelect = true;
            this.directoryEntryPicker.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.directoryEntryPicker.HideSelection = false;
            this.directoryEntryPicker.Location = new Point(0, 49);
            this.directoryEntryPicker.Name = "directoryEntryPicker";
            this.directoryEntryPicker.RequiredProperties = ((StringCollection)(resources.GetObject("directoryEntryPicker.RequiredProperties")));
            this.directoryEntryPicker.SearchRoot = null;
            this.directoryEntryPicker.Size = new Size(636, 345);
            this.directoryEntryPicker.TabIndex = 0;
            this.directoryEntryPicker.UseCompatibleStateImageBehavior = false;
            this.directoryEntryPicker.View = View.Details;
            // 
            // DirectoryEntryPickerPanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.directoryEntryPicker);
            this.Controls.Add(this.menuStrip);
            this.Name = "DirectoryEntryPickerPanel";
            this.Size = new Size(636, 455);
            this.Load += new EventHandler(this.DirectoryEntryPickerPanel_Load);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
