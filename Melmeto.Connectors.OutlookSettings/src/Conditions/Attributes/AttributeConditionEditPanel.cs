/*
 * Shows an attribute condition as a one-line link label and opens an editing dialog when the label
 * is clicked. Assigning the Configuration property subscribes this panel to the configuration's
 * PPEObjectContentChanged event and its own Click event. After that, every content change reruns
 * LayoutContent to refresh the text and the linked span. Drop assigns null, which removes both
 * handlers.
 */
using System;
using System.Windows.Forms;

using Melmeto.Console;
using Melmeto.PolicyProcessingEngine;
using Melmeto.DirectoryServices.UI;

namespace Melmeto.Connectors.OutlookSettings.Conditions.Attributes
{
    public class AttributeConditionEditPanel : LinkLabel, IConditionControl
    {
        private Configuration _configuration;

        public AttributeConditionEditPanel(Configuration configuration)
        {
            Configuration = configuration;

            AutoSize = true;

            LayoutContent();
        }

        /// <summary>
        /// Builds a console form typed on Configuration, puts a fresh attribute page in it and
        /// shows it modally. The form and both wait cursors are disposed when ShowDialog returns.
        /// </summary>
        private void AttributeConditionEditPanel_Click(object sender, EventArgs e)
        {
            using (new Common.UI.WaitCursor())
            using (MelmetoConsoleForm<Configuration> melmetoConsoleForm = new MelmetoConsoleForm<Configuration>())
            using (new Common.UI.WaitCursor())
            {
                melmetoConsoleForm.Size = new System.Drawing.Size(665, 536);
                // The attribute page is created without arguments, so the configuration reaches it
                // only through the console form's Owner.
                melmetoConsoleForm.Owner = Configuration;

                AttributeConfigurationForm attributeConfigurationForm = new AttributeConfigurationForm();
                melmetoConsoleForm.PagePanel = attributeConfigurationForm;
                melmetoConsoleForm.StartPosition = FormStartPosition.CenterScreen;

                // The dialog result is not checked here. The label changes only when the
                // configuration raises PPEObjectContentChanged.
                melmetoConsoleForm.ShowDialog();
            }
        }

        #region IConditionControl Members

        private Configuration Configuration
        {
            get { return _configuration; }
            set
            {
                // Handlers are removed from the previous configuration before it is replaced.
                // Otherwise the old object would keep calling this panel, and a second assignment
                // would attach Click twice and open the dialog twice per click.
                if (Configuration != null)
                {
                    Configuration.PPEObjectContentChanged -= Configuration_PPEObjectContentChanged;
                    Click -= AttributeConditionEditPanel_Click;
                }

                _configuration = value;

                if (Configuration != null)
                {
                    Configuration.PPEObjectContentChanged += Configuration_PPEObjectContentChanged;
                    Click += AttributeConditionEditPanel_Click;

                    // After a non-null configuration is assigned it always has at least one row;
                    // an empty list gets a blank row with default Sense and empty strings.
                    if (Configuration.AttributeRows.Count == 0)
                    {
                        Configuration.AttributeRows.Add(new AttributeRow(default(Sense), "", "", ""));
                    }
                }
            }
        }

        private void LayoutContent()
        {
            if (Configuration != null)
            {
                // An empty Filter gives the generic prompt; any other filter names the condition.
                if (Configuration.Filter.Length == 0)
                {
                    string newText = "have a combination of Active Directory Attribute Values";
                    // The text is compared first so Text and LinkArea are not reset when nothing
                    // changed.
                    if (newText != Text)
                    {
                        Text = newText;
                        // The text before index 22 is "have a combination of ", so the 33 linked
                        // characters are exactly "Active Directory Attribute Values".
                        LinkArea = new LinkArea(22, 33);
                    }
                }
                else
                {
                    string newText = "Meet the Active Directory Attribute Condition: " + Configuration.Name;
                    if (newText != Text)
                    {
                        Text = newText;
                        // The prefix "Meet the Active Directory Attribute Condition: " is 47
                        // characters long, so only the Name is linked. An empty Name gives a
                        // zero-length link.
                        LinkArea = new LinkArea(47, Text.Length - 47);
                    }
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
        /// Detaches this panel from the configuration and from its own Click event.
        /// </summary>
        public void Drop()
        {
            Configuration = null;
        }

        #endregion
    }
}
