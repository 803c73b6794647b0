using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Melmeto.PolicyProcessingEngine.UI
{
    public partial class PropertyEditForm : Melmeto.Common.UI.MelmetoForm
    {
        #region Fields

        private PPEProperty _ppeProperty;

        #endregion Fields

        #region Properties

        public PPEProperty PPEProperty
        {
            get { return _ppeProperty; }
            set 
            { 
                _ppeProperty = value;
                // Edits go to a clone, so the caller's property is left untouched until the dialog
                // closes with OK and passes validation.
                WIPProperty = _ppeProperty.Clone() as PPEProperty;
                // The value is cast to string, so this dialog only suits properties whose value is
                // a string.
                txtProperty.Text = (string)WIPProperty.Value;
            }
        }

        // Work In Progress property.
        private PPEProperty WIPProperty { get; set; }

        #endregion Properties

        public PropertyEditForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the property edit dialog's title, copy.
        /// <example>
        /// Example: Sets dialog title to Melmeto Environment Manager.
        /// </example>
        /// </summary>
        /// <example>
        /// <code>
        /// PropertyEditForm dialog = new PropertyEditForm();
        /// dialog.Caption = "Melmeto Environment Manager";
        /// </code>
        /// </example>
        /// <returns>[string] value that represents the property edit dialog's title.</returns>
        public string Caption { set { this.Text = value; } }

        /// <summary>
        /// Sets the property edit dialog's label, copy.
        /// <example>
        /// Example: Sets dialog label to Type in Melmeto Environment Path.
        /// </example>
        /// </summary>
        /// <example>
        /// <code>
        /// PropertyEditForm dialog = new PropertyEditForm();
        /// dialog.Label = "Type in Melmeto Environment Path:";
        /// </code>
        /// </example>
        /// <returns>[string] value that represents the property edit dialog's label.</returns>
        public string Label { set { lblField.Text = value; } }

        private void txtProperty_TextChanged(object sender, EventArgs e)
        {
            // TextChanged can fire before PPEProperty is assigned, while WIPProperty is still
            // null.
            if (WIPProperty != null)
            {
                WIPProperty.Value = txtProperty.Text;
                // The indicator is refreshed on every keystroke from the clone's validation
                // result.
                WIPProperty.Validate().PopulateValidityIndicator(validityIndicator);
            }
        }

        private void PropertyEditForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancel and other close paths skip validation and leave the original property
            // unchanged.
            if (this.DialogResult == DialogResult.OK)
            {
                ValidationResult result = WIPProperty.Validate();
                if (result.Validity == Validity.Invalid)
                {
                    MessageBox.Show(result.Description, result.Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // A failing value keeps the dialog open so the user can correct it.
                    e.Cancel = true;
                    return;
                }
                else if (result.Validity == Validity.Warn || result.Validity == Validity.StrongWarn)
                {
                    // On a warning the result is accepted and the value is copied back before
                    // the method returns here.
                    result.Accept();
                    _ppeProperty.Value = WIPProperty.Value;
                    return;
                }

                // Copy back only the value, not the whole clone, so the caller keeps its own
                // property instance.
                _ppeProperty.Value = WIPProperty.Value;
            }
        }
    }
}
