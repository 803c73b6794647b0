using System;
using System.Drawing;
using System.Windows.Forms;

namespace Melmeto.Common.Gallery.Feature
{
    /// <summary>
    /// Edits the name of a template and moves it to another category of its gallery. OK is only
    /// accepted with a name, one no other template of the chosen category has.
    /// </summary>
    internal class TemplatePropertiesForm : Form
    {
        private readonly TemplateHolder _template;
        private readonly TextBox _name = new TextBox();
        private readonly ComboBox _category = new ComboBox();

        public TemplatePropertiesForm(TemplateHolder template)
        {
            _template = template;

            Text = "Template Properties";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(340, 120);

            var nameLabel = new Label { Text = "&Name:", Location = new Point(12, 15), AutoSize = true };
            var categoryLabel = new Label { Text = "&Category:", Location = new Point(12, 47), AutoSize = true };
            _name.SetBounds(90, 12, 238, 20);
            _name.Text = template.Name;
            _category.SetBounds(90, 44, 238, 20);
            _category.DropDownStyle = ComboBoxStyle.DropDownList;
            if (template.Category != null && template.Category.Gallery != null)
            {
                foreach (Category category in template.Category.Gallery.Categories)
                {
                    _category.Items.Add(category);
                }
            }
            _category.SelectedItem = template.Category;

            var ok = new Button { Text = "OK" };
            ok.SetBounds(172, 84, 75, 23);
            ok.Click += OkClick;
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(253, 84, 75, 23);
            AcceptButton = ok;
            CancelButton = cancel;

            Controls.AddRange(new Control[] { nameLabel, _name, categoryLabel, _category, ok, cancel });
        }

        private void OkClick(object sender, EventArgs e)
        {
            Category category = (_category.SelectedItem as Category) ?? _template.Category;
            string name = _name.Text.Trim();
            if (name.Length == 0 ||
                (category != null && (name != _template.Name || category != _template.Category) &&
                 TemplateLibraryHelper.GenerateUniqueName(category, name) != name))
            {
                MessageBox.Show(this, name.Length == 0 ? "Enter a name for the template." : "Another template of this category has that name.", Text);
                return;
            }

            if (category != null && category != _template.Category)
            {
                _template.Category.Templates.Remove(_template);
                category.Templates.Add(_template);
                _template.Category = category;
            }
            _template.Name = name;
            // OK closes the dialog only with an accepted name: Mono closes a modal form as soon as its button's
            // DialogResult is set, and setting it back to None in Click does not keep it open.
            DialogResult = DialogResult.OK;
        }
    }
}
