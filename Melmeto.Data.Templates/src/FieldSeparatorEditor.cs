using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Melmeto.Data.Templates
{
    public class FieldSeparatorEditor : UITypeEditor
    {
        private IWindowsFormsEditorService _edSvc;
        /// <summary>
        /// Each entry except the first carries its own surrounding spaces, so the chosen string is
        /// inserted as-is between fields.
        /// </summary>
        private readonly string[] _theSeparators = new string[] { " ", " - ", " + ", ", ", " | ", "; ", " * ", " ∙ ", " ※ ", " ■ ", " □ ", " ▲ ", " △ ", " ▼ ", " ▽ ", " ◆ ", " ◇ ", " ● ", " ○ ", " ◯ ", " ✸ ", " ✣ " };

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Indicate that we are a drop down editor
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The service is kept in a field because the SelectedIndexChanged handler needs it to
            // close the drop-down.
            _edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            
            if (_edSvc != null) {

                // DropDownControl blocks until the drop-down closes, so the list is still alive
                // when its Text is read afterwards.
                using (ListBox lstSeparators = new ListBox()) {
                    lstSeparators.BorderStyle = BorderStyle.None;

                    foreach (string separator in _theSeparators) {
                        lstSeparators.Items.Add(separator);
                    }                    

                    // Setting Text preselects the matching entry; this happens before the handler
                    // is attached, so the preselection cannot close the drop-down early.
                    if (value != null) {
                        lstSeparators.Text = (string)value;
                    }

                    // Add a event handler
                    lstSeparators.SelectedIndexChanged += lstSeparators_SelectedIndexChanged;

                    // This line displays the drop down aka the ListBox
                    _edSvc.DropDownControl(lstSeparators);

                    // Set the value to the selected item - Assign back to variable so we can return it to PG 
                    if (!string.IsNullOrEmpty(lstSeparators.Text)) {
                        // The original value is kept when the list has no text; an empty result is
                        // never written back.
                        value = lstSeparators.Text;
                    }
                }
            }

            // Return the variable
            return value;
        }

        /// <summary>
        /// Any change of selection commits at once, which ends the DropDownControl call in
        /// EditValue.
        /// </summary>
        private void lstSeparators_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Once selected, close the drop down
            _edSvc.CloseDropDown();
        }
    }
}
