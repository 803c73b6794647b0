/*
 * Shows a group condition as a link label listing the chosen group names. Clicking it opens a
 * group picker. Assigning Configuration hooks PPEObjectContentChanged and Click, so changes to
 * Groups rerun LayoutContent. Drop unhooks both handlers. Unlike the attribute panel, Text is
 * reset on every layout, even when it is unchanged.
 */
using System;
using System.Windows.Forms;

using Melmeto.Common.UI;
using Melmeto.PolicyProcessingEngine;
using Melmeto.DirectoryServices.UI;

namespace Melmeto.Connectors.OutlookSettings.Conditions.Groups
{
    public class GroupConditionEditPanel : LinkLabel, IConditionControl
    {
        private Configuration _configuration;

        public GroupConditionEditPanel(Configuration configuration)
        {
            Configuration = configuration;
            AutoSize = true;
            LayoutContent();
        }

        private void GroupConditionEditPanel_Click(object sender, EventArgs e)
        {
            // The editor and the wait cursor are disposed when the dialog closes.
            using (DirectoryEntrySetEditor directoryEntrySetEditor = new DirectoryEntrySetEditor())
            using (new WaitCursor())
            {
                // Current groups are added to the editor's own set. On cancel,
                // Configuration.Groups is never reassigned.
                foreach (Melmeto.DirectoryServices.LocalDirectoryEntry entry in Configuration.Groups)
                {
                    directoryEntrySetEditor.DirectoryEntrySet.Add(entry);
                }
                directoryEntrySetEditor.Text = "Select Group(s)";
                directoryEntrySetEditor.SearchType = "Group:";
                // Limits the picker's search to group entries.
                directoryEntrySetEditor.Filter = DirectoryServices.StandardQueries.Groups;
                directoryEntrySetEditor.StartPosition = FormStartPosition.CenterScreen;

                if (directoryEntrySetEditor.ShowDialog() == DialogResult.OK)
                {
                    Configuration.Groups = directoryEntrySetEditor.DirectoryEntrySet;
                }
            }
        }

        #region IConditionControl Members

        private Configuration Configuration
        {
            get { return _configuration; }
            set
            {
                // The old configuration is unhooked first, so it stops calling this panel and
                // Click never carries two handlers.
                if (Configuration != null)
                {
                    Configuration.PPEObjectContentChanged -= Configuration_PPEObjectContentChanged;
                    Click -= GroupConditionEditPanel_Click;
                }

                _configuration = value;

                if (Configuration != null)
                {
                    Configuration.PPEObjectContentChanged += Configuration_PPEObjectContentChanged;
                    Click += GroupConditionEditPanel_Click;
                }
            }
        }

        /// <summary>
        /// Builds "are members of one of the following groups: " followed by the names, with ", "
        /// between names and " and " before the last. For example, A, B, C gives "A, B and C": at
        /// i=0, count-2 is 1 and 0&lt;2 adds ", "; i=1 adds " and "; i=2 adds nothing. One group
        /// gives just "A", and two give "A and B".
        /// </summary>
        string GroupList
        {
            get
            {
                // The prefix is 44 characters long, which LayoutContent relies on to link only the
                // names.
                string itemList = "are members of one of the following groups: ";

                if (Configuration != null)
                {
                    for (int i = 0; i < Configuration.Groups.Count; i++)
                    {
                        itemList += (new LocalDirectoryEntryPresentation(Configuration.Groups[i])).Name;

                        if (i == Configuration.Groups.Count - 2)
                        {
                            itemList += " and ";
                        }
                        else if (i < Configuration.Groups.Count - 1)
                        {
                            itemList += ", ";
                        }
                    }
                }

                return itemList;
            }
        }

        private void LayoutContent()
        {
            if (Configuration != null)
            {
                if (Configuration.Groups.IsEmptySet)
                {
                    Text = "are members of an Active Directory Group";
                    // Index 18 starts "Active Directory Group", which is 22 characters, so only
                    // that phrase is linked.
                    LinkArea = new LinkArea(18, 22);
                }
                else
                {
                    Text = GroupList;
                    // Skips the 44-character GroupList prefix, so the link covers all group names.
                    LinkArea = new LinkArea(44, Text.Length - 44);
                }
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
