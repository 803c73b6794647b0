/*
 * Lets a property grid set a user-agent string by picking from a drop-down list of the
 * BrowserStrings entries, shown with their icons and keys. EditValue builds the list and hands it
 * to the editor service. The selection handler closes the drop-down once an item is picked, and
 * that item's user-agent value is returned.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Melmeto.Data.Templates
{
    public class BrowserIdEditor : UITypeEditor
    {
        /// <summary>
        /// Stored in a field so the selection handler can close the drop-down.
        /// </summary>
        private IWindowsFormsEditorService _edSvc;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // gain service object
            _edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            if (_edSvc != null)
            {
                using (var ls = new ListView())
                {
                    ls.MultiSelect = false;
                    ls.BorderStyle = BorderStyle.None;
                    ls.View = View.SmallIcon;
                    var imageList = new ImageList {ImageSize = new Size(16, 16)};
                    ls.SmallImageList = imageList;
                    for (int index = 0; index < BrowserStrings.Items.Count; index++)
                    {
                        BrowserStrings.BrowserString bs = BrowserStrings.Items[index];
                        imageList.Images.Add(bs.Icon);
                        // One image and one item are added per pass, so ImageIndex = index pairs
                        // each item with its icon; the item equal to the current value starts
                        // selected.
                        ls.Items.Add(new ListViewItem(bs.Key) { Tag = bs.Value, Selected = (string)value == bs.Value, ImageIndex = index });
                    }
                    
                    ls.SelectedIndexChanged += lstBrowserIds_SelectedIndexChanged;

                    // Reading Handle forces the native list view window to exist before the
                    // drop-down shows it.
                    var mustNotExposeAsUnused = ls.Handle;

                    // Blocks until the drop-down closes.
                    _edSvc.DropDownControl(ls);
                    if (ls.SelectedItems.Count > 0)
                    {
                        value = (string)ls.SelectedItems[0].Tag;
                    }
                    else
                    {
                        // Closing with nothing selected keeps the previous value, or falls back to
                        // the IE8 default when there is none.
                        value = value ?? BrowserStrings.DefaultValue;
                    }
                    imageList.Dispose();
                }
            }

            return value;
        }
        
        private void lstBrowserIds_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Events that leave nothing selected do not close the drop-down.
            if ((sender as ListView).SelectedItems.Count > 0)
            {
                _edSvc.CloseDropDown();
            }
        }
    }
}
