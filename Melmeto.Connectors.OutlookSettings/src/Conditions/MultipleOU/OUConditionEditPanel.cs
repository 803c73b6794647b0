/*
 * Shows the multi-container condition as a link label and opens an organizational unit picker in
 * multi-select mode when clicked. LayoutContent takes its text from this class's ToString and
 * links everything after a fixed prefix. Assigning Configuration hooks PPEObjectContentChanged and
 * Click, so changes refresh the label. Drop unhooks both handlers.
 */
using System;
using System.Windows.Forms;
using System.Text;

using Melmeto.Common.UI;
using Melmeto.PolicyProcessingEngine;
using Melmeto.DirectoryServices.UI;

namespace Melmeto.Connectors.OutlookSettings.Conditions.MultipleOU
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
                pickerForm.MultiSelect = true;
                // Preselects the currently configured containers.
                pickerForm.SelectedDirectoryEntries = Configuration.Containers;

                if (pickerForm.ShowDialog() == DialogResult.OK)
                {
                    // Only OK replaces Containers, and on cancel the configuration is not
                    // reassigned.
                    Configuration.Containers = pickerForm.SelectedDirectoryEntries;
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
                // panel and Click never gets a duplicate handler.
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
                Text = ToString();

                if (Configuration.Containers.IsEmptySet)
                {
                    // "are a member of a " is 18 characters, so the link starts at "Domain".
                    LinkArea = new LinkArea(18, Text.Length - 18);
                }
                else
                {
                    // The non-empty prefix up to "Units: " is 70 characters, so the link starts at
                    // the opening quote and covers the list and the closing quote.
                    LinkArea = new LinkArea(70, Text.Length - 70);
                }
            }
        }

        /// <summary>
        /// Reads Configuration without a null check, so it must only run while a configuration is
        /// attached, as the guard in LayoutContent ensures.
        /// </summary>
        public override string ToString()
        {
            StringBuilder itemList = new StringBuilder();

            if (Configuration.Containers.IsEmptySet)
            {
                itemList.Append("are a member of a Domain or Organizational Unit (OU)");
            }
            else
            {
                itemList.Append("are a member of one of the following Domains or Organizational Units: '");
                itemList.Append(LocalDirectoryEntryPresentation.SetToString(Configuration.Containers));
                itemList.Append("'");
            }

            return itemList.ToString();
        }

        private void Configuration_PPEObjectContentChanged(object sender, EventArgs args)
        {
            LayoutContent();
        }

        #endregion

        #region IPanel Members

        public void Drop()
        {
            // Detaches from the configuration and removes the Click handler.
            Configuration = null;
        }
        #endregion
    }
}
