/*
 * The options dialog: the container to scan (picked with the OU picker), whether to include its
 * sub-containers and disabled accounts, the domain controller to work with, the attribute photos
 * are kept in and an extra attribute to match picture file names against.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.DirectoryServices.ActiveDirectory;
using System.Windows.Forms;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;

namespace Melmeto.Products.OutlookPictures.UI
{
    /// <summary>
    /// The caller fills the properties before ShowDialog and reads them back after OK. Apart from
    /// the controls, the only state the dialog keeps is the picked search root.
    /// </summary>
    public class Options : Form
    {
        /// <summary>
        /// This is the combo item meaning "no particular controller". CurrentDC turns it into an
        /// empty string on read and back into this item on write, so callers never see this text.
        /// </summary>
        private const string AnyDC = "(any domain controller)";
        private readonly TextBox txtSearchRoot = new TextBox();
        private readonly CheckBox chkIncludeSubfolders = new CheckBox();
        private readonly CheckBox chkShowDisabled = new CheckBox();
        private readonly ComboBox cmbDC = new ComboBox();
        private readonly TextBox txtImportToAttribute = new TextBox();
        private readonly TextBox txtExtraMatchingAttribute = new TextBox();
        /// <summary>
        /// This holds the entry picked in Browse. The text box shows only that entry's display
        /// name, so this field is what the caller gets back.
        /// </summary>
        private LocalDirectoryEntry _searchRoot;

        public Options()
        {
            Text = "Options";
            Icon = Icons.Product;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(460, 250);

            Controls.Add(new Label { Text = "Search in:", AutoSize = true, Location = new Point(12, 15) });
            txtSearchRoot.SetBounds(160, 12, 200, 20);
            // The box is read-only so that the root changes only through the picker and always
            // matches _searchRoot.
            txtSearchRoot.ReadOnly = true;
            var btnBrowse = new Button { Text = "Browse..." };
            btnBrowse.SetBounds(370, 10, 78, 24);
            btnBrowse.Click += btnBrowse_Click;
            chkIncludeSubfolders.Text = "Include sub-containers";
            chkIncludeSubfolders.SetBounds(160, 40, 280, 20);
            chkShowDisabled.Text = "Show disabled accounts";
            chkShowDisabled.SetBounds(160, 64, 280, 20);
            Controls.Add(new Label { Text = "Domain controller:", AutoSize = true, Location = new Point(12, 96) });
            cmbDC.SetBounds(160, 93, 288, 21);
            // DropDownList allows only listed items to be chosen, so the CurrentDC setter must add
            // an unlisted name before it can select it.
            cmbDC.DropDownStyle = ComboBoxStyle.DropDownList;
            Controls.Add(new Label { Text = "Photo attribute:", AutoSize = true, Location = new Point(12, 128) });
            txtImportToAttribute.SetBounds(160, 125, 288, 20);
            Controls.Add(new Label { Text = "Extra matching attribute:", AutoSize = true, Location = new Point(12, 160) });
            txtExtraMatchingAttribute.SetBounds(160, 157, 288, 20);

            var btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            btnOK.SetBounds(292, 210, 75, 25);
            btnCancel.SetBounds(373, 210, 75, 25);
            Controls.AddRange(new Control[] { txtSearchRoot, btnBrowse, chkIncludeSubfolders, chkShowDisabled, cmbDC, txtImportToAttribute, txtExtraMatchingAttribute, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        public LocalDirectoryEntry LDESearchRoot
        {
            get { return _searchRoot; }
            set
            {
                _searchRoot = value;
                // A null root clears the box; any other value is shown by its presentation name.
                txtSearchRoot.Text = value == null ? string.Empty : new LocalDirectoryEntryPresentation(value).Name;
            }
        }

        /// <summary>The chosen controller's name; empty for any.</summary>
        public string CurrentDC
        {
            // Both "nothing selected" and the AnyDC item give an empty string, which callers read
            // as "any controller".
            get { return cmbDC.SelectedItem == null || (string)cmbDC.SelectedItem == AnyDC ? string.Empty : (string)cmbDC.SelectedItem; }
            set
            {
                // A name not yet listed is added first. For example, with [AnyDC, dc1] in the
                // list, setting "dc2" gives [AnyDC, dc1, dc2] with dc2 selected. An empty or null
                // value selects AnyDC.
                if (!string.IsNullOrEmpty(value) && !cmbDC.Items.Contains(value)) cmbDC.Items.Add(value);
                cmbDC.SelectedItem = string.IsNullOrEmpty(value) ? AnyDC : value;
            }
        }

        /// <summary>
        /// This property is write-only: each assignment rebuilds the list from scratch.
        /// </summary>
        public List<DomainController> DomainControllers
        {
            set
            {
                // The current choice is saved before Clear drops the selection and is restored
                // afterwards. A controller missing from the new list is added back, so a chosen
                // "dc9" stays selected after a refresh without it.
                string current = CurrentDC;
                cmbDC.Items.Clear();
                // AnyDC always comes first, even when the list passed in is null.
                cmbDC.Items.Add(AnyDC);
                if (value != null)
                {
                    foreach (DomainController dc in value) cmbDC.Items.Add(dc.Name);
                }
                CurrentDC = current;
            }
        }

        public bool IncludeSubfolders
        {
            get { return chkIncludeSubfolders.Checked; }
            set { chkIncludeSubfolders.Checked = value; }
        }

        public bool ShowDisabled
        {
            get { return chkShowDisabled.Checked; }
            set { chkShowDisabled.Checked = value; }
        }

        public string ImportToAttribute
        {
            get { return txtImportToAttribute.Text; }
            set { txtImportToAttribute.Text = value; }
        }

        public string ExtraMatchingAttribute
        {
            get { return txtExtraMatchingAttribute.Text; }
            set { txtExtraMatchingAttribute.Text = value; }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // The picker is disposed when the using block ends, whichever button closed it.
            using (OUPickerForm picker = new OUPickerForm(null))
            {
                // The picker opens on the current root, so it can start there when one is set.
                picker.SelectedDirectoryEntry = LDESearchRoot;
                picker.StartPosition = FormStartPosition.CenterParent;
                if (picker.ShowDialog(this) == DialogResult.OK)
                {
                    // The root is taken only on OK, and assigning through the property also
                    // refreshes the text box; Cancel leaves the earlier root unchanged.
                    LDESearchRoot = picker.SelectedDirectoryEntry;
                }
            }
        }
    }
}
