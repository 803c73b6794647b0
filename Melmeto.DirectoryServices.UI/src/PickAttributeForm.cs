/*
 * Shows a modal dialog for choosing one attribute. On load it takes the attribute properties from
 * the cache, or builds them from the LDAP schema's user-class attribute names when the cache
 * throws NotImplementedException, and lists those not already in More. Selecting an item enables
 * OK and shows its common name. Double-click, OK or Enter runs Accept, which stores the selection
 * and closes with OK. More and a preselecting SelectedPropertyName must be set before the form
 * loads, because OnLoad reads them only then.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Melmeto.DirectoryServices.UI
{
    /// <summary>
    /// Picks one more directory attribute (of the user class, in the global catalog) for the
    /// attribute query builder's "More..." entry: the fields list shows the attributes not yet
    /// offered, with their display name beside it.
    /// </summary>
    public class PickAttributeForm : Form
    {
        private readonly Label _lblFields = new Label();
        private readonly ListBox _lstFields = new ListBox();
        private readonly Label _lblDisplayName = new Label();
        private readonly TextBox _txtDisplayName = new TextBox();
        private readonly Button _btnOk = new Button();
        private readonly Button _btnCancel = new Button();

        public PickAttributeForm()
        {
            Text = Resources.Localize.PickAttributeForm_Text;
            ClientSize = new Size(340, 400);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;

            _lblFields.Text = Resources.Localize.PickAttributeForm__lblFields_Text;
            _lblFields.Location = new Point(8, 8);
            _lblFields.AutoSize = true;
            _lstFields.Location = new Point(8, 28);
            _lstFields.Size = new Size(324, 290);
            // The list sorts itself, so the order the properties arrive in does not matter; the
            // items are the property objects, so SelectedItem casts back.
            _lstFields.Sorted = true;
            _lstFields.SelectedIndexChanged += Fields_SelectedIndexChanged;
            // Double-click shares Accept with OK, so it closes the dialog only when an item is
            // selected.
            _lstFields.DoubleClick += (s, e) => Accept();
            _lblDisplayName.Text = Resources.Localize.PickAttributeForm__lblDisplayName_Text;
            _lblDisplayName.Location = new Point(8, 330);
            _lblDisplayName.AutoSize = true;
            _txtDisplayName.Location = new Point(100, 327);
            _txtDisplayName.Size = new Size(232, 20);
            _txtDisplayName.ReadOnly = true;
            _txtDisplayName.Text = Resources.Localize.PickAttributeForm_NoneProperty__None_;
            _btnOk.Text = Resources.Localize.PickAttributeForm__btnOk_Text;
            _btnOk.Location = new Point(176, 366);
            // Starts disabled; Fields_SelectedIndexChanged enables it once an item is selected.
            _btnOk.Enabled = false;
            _btnOk.Click += (s, e) => Accept();
            _btnCancel.Text = Resources.Localize.PickAttributeForm__btnCancel_Text;
            _btnCancel.Location = new Point(258, 366);
            // Cancel closes through DialogResult alone and never runs Accept, so SelectedProperty
            // stays null.
            _btnCancel.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] { _lblFields, _lstFields, _lblDisplayName, _txtDisplayName, _btnOk, _btnCancel });
            AcceptButton = _btnOk;
            CancelButton = _btnCancel;
        }

        /// <summary>
        /// The "More..." entry the form picks for; its attributes are not offered again.
        /// </summary>
        public AttributeQueryBuilderMore More { get; set; }

        public AttributeQueryProperty SelectedProperty { get; private set; }

        private string _selectedPropertyName;

        /// <summary>
        /// The name of the chosen attribute; set before the form opens, it preselects that attribute.
        /// </summary>
        public string SelectedPropertyName
        {
            // Before acceptance this returns the caller's preselection name, and after it the
            // accepted property's name, so callers read one property either way.
            get { return SelectedProperty == null ? _selectedPropertyName : SelectedProperty.PropertyName; }
            set { _selectedPropertyName = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            IEnumerable<AttributeQueryProperty> properties;
            try
            {
                properties = AttributeQueryPropertyCache.GetAttributeQueryProperties();
            }
            catch (NotImplementedException)
            {
                // No Active Directory schema classes (Mono): the server's LDAP schema lists the user attributes.
                properties = DirectorySchema.GetClassAttributes("user").Select(name => new AttributeQueryProperty(name)).ToList();
            }
            foreach (AttributeQueryProperty property in properties)
            {
                // Attributes already in More are skipped by exact, case-sensitive name; with More
                // null every property is listed.
                if (More != null && More.Properties.Any(p => p.PropertyName == property.PropertyName))
                {
                    continue;
                }
                _lstFields.Items.Add(property);
                // Preselection ignores case, so "MAIL" selects "mail". Setting SelectedItem raises
                // SelectedIndexChanged, which enables OK and fills the display name. If several
                // items match, the last one added stays selected.
                if (_selectedPropertyName != null && string.Equals(property.PropertyName, _selectedPropertyName, StringComparison.OrdinalIgnoreCase))
                {
                    _lstFields.SelectedItem = property;
                }
            }
        }

        private void Fields_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The as-cast yields null when the selection clears, which restores the placeholder
            // and disables OK.
            AttributeQueryProperty property = _lstFields.SelectedItem as AttributeQueryProperty;
            _btnOk.Enabled = property != null;
            _txtDisplayName.Text = property == null ? Resources.Localize.PickAttributeForm_NoneProperty__None_ : property.PropertyCommonName;
        }

        private void Accept()
        {
            // Read from the list at this moment; with nothing selected, SelectedProperty becomes
            // null and the dialog stays open.
            SelectedProperty = _lstFields.SelectedItem as AttributeQueryProperty;
            if (SelectedProperty == null)
            {
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
