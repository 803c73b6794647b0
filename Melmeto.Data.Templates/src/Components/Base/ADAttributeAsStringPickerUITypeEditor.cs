using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using Melmeto.Data.Templates.Components;

namespace Melmeto.Data.Templates.Components.Base
{
    /// <summary>
    /// Provides the base class for values editors that provide their own UI for selecting AD Attributes. 
    /// </summary>
    public class ADAttributeAsStringPickerUITypeEditor : UITypeEditor
    {
        #region Private instance fields

        private Melmeto.DirectoryServices.UI.PickAttributeForm _form;
        private IWindowsFormsEditorService _edSvc;

        #endregion

        #region Public instance methods

        /// <summary>
        /// Edits the specified object's value using the editor style indicated by the UITypeEditor.GetEditStyle method. 
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <param name="provider">An IServiceProvider that this editor can use to obtain services. </param>
        /// <param name="value">The object to edit.</param>
        /// <returns>The new value of the object. If the value of the object has not changed, this should return the same object it was passed.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a windows-forms editor service the value is returned unchanged.
            _edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            if (_edSvc == null) return value;

            // One picker form is created lazily and reused by this editor instance.
            if (_form == null)
            {
                _form = new Melmeto.DirectoryServices.UI.PickAttributeForm()
                            {
                                More = null,
                                StartPosition = System.Windows.Forms.FormStartPosition.CenterParent
                            };
            }

            using (new Melmeto.Common.UI.WaitCursor())
            {
                // Any non-null value is turned into text to preselect the attribute, so the value
                // is treated as an attribute name.
                if (value != null)
                {
                    _form.SelectedPropertyName
                        = System.Convert.ToString(value);
                }

                // On OK the result is the chosen name as a string, not the attribute object; a
                // cancelled dialog keeps the original value.
                if (_edSvc.ShowDialog(_form) == System.Windows.Forms.DialogResult.OK)
                {
                    value = _form.SelectedPropertyName;
                }
            }

            return value;
        }

        /// <summary>
        /// Gets the editing style of the Edit method. 
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <returns>A UITypeEditorEditStyle value that indicates the style of editor used by Edit. If the UITypeEditor does not support this method, then GetEditStyle will return UITypeEditorEditStyle.None.</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        #endregion
    }
}
