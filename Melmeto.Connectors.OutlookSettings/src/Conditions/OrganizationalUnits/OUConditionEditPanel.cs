/*
 * Shows a single-container condition as a link label and opens an organizational unit picker for
 * one entry when clicked. Assigning Configuration hooks PPEObjectContentChanged and Click, so
 * changes to Container rerun LayoutContent. Drop unhooks both handlers.
 */
using System;
using System.Windows.Forms;

using Melmeto.Common.UI;
using Melmeto.PolicyProcessingEngine;
using Melmeto.DirectoryServices.UI;

namespace Melmeto.Connectors.OutlookSettings.Conditions.OrganizationalUnits
{
    public class OUConditionEditPanel : LinkLabel, IConditionControl
    {
        private Configuration _configuration;

        public OUConditionEditPanel(Configuration configuration)
        {
            Configuration = configuration;
            AutoSize = true;
            LayoutContent();
        }

        private void OUConditionEditPanel_Click(object sender, EventArgs e)
        {
            using (OUPickerForm pickerForm = new OUPickerForm())
            using (new WaitCursor())
            {
                pickerForm.StartPosition = FormStartPosition.CenterScreen;
                // Preselects the current container, which may be null.
                pickerForm.SelectedDirectoryEntry = Configuration.Container;

                if (pickerForm.ShowDialog() == DialogResult.OK)
                {
                    // Only OK stores the picked entry, and on cancel Container is left unchanged.
                    Configuration.Container = pickerForm.SelectedDirectoryEntry;
                }
            }
        }

        #region IConditionControl Members

        private Configuration Configuration
        {
            get { return _configuration; }
            set
            {
                // The old configuration is unhooked before replacement, so it stops calling this
                // panel and Click keeps at most one handler.
                if (Configuration != null)
                {
                    Configuration.PPEObjectContentChanged -= Configuration_PPEObjectContentChanged;
                    Click -= OUConditionEditPanel_Click;
                }

                _configuration = value;

                if (Configuration != null)
                {
                    Configuration.PPEObjectContentChanged += Configuration_PPEObjectContentChanged;
                    Click += OUConditionEditPanel_Click;
                }
            }
        }

        private void LayoutContent()
        {
            if (Configuration != null)
            {
                if (Configuration.Container == null)
                {
                    Text = "are members of: an Active Directory Domain or Organizational Unit";
                }
                else
                {
                    Text = "are members of: " + new LocalDirectoryEntryPresentation(Configuration.Container).PathName;
                }

                // Both texts begin with the 16-character "are members of: ", so the link always
                // covers the container path or the generic phrase after it.
                LinkArea = new LinkArea(16, Text.Length - 16);
            }
        }

        private void Configuration_PPEObjectContentChanged(object sender, EventArgs args)
        {
            LayoutContent();
        }

        #endregion

        #region IPanel Members

        /// <summary>
        /// Detaches from the configuration and removes the Click handler.
        /// </summary>
        public void Drop()
        {
            Configuration = null;
        }
        #endregion
    }
}
