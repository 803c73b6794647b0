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
    public sealed class ADAttributePickerUITypeEditor : UITypeEditor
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
            _edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            // Without a windows-forms editor service, for example outside a property grid, the
            // value is returned unchanged.
            if (_edSvc == null) return value;

            // The picker form is created once and reused on later edits by this editor instance.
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
                Melmeto.DirectoryServices.UI.AttributeQueryProperty property
                    = value as Melmeto.DirectoryServices.UI.AttributeQueryProperty;

                // Only an attribute object preselects an entry; any other value opens the picker
                // with whatever it held before.
                if (property != null)
                {
                    _form.SelectedPropertyName
                        = (System.String)property.PropertyName;
                }

                // Only OK replaces the value, with the selected attribute object; a cancelled
                // dialog keeps the original.
                if (_edSvc.ShowDialog(_form) == System.Windows.Forms.DialogResult.OK)
                {
                    value = _form.SelectedProperty;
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
