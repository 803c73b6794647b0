/*
 * Lets the user pick one message security option from a drop-down list and maps the chosen combo
 * item to and from a Configuration.SecurityType value. Setting SelectedType preselects the
 * matching item. Reading it converts the current selection back. The OK and Cancel buttons close
 * the dialog with the matching DialogResult.
 */
using System;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Common.UI.Editors;

namespace Melmeto.Connectors.MailRules.Conditions.SignedEncrypted.UI
{
    public partial class SelectOption : MelmetoForm
    {

        public SelectOption()
        {
            // Creates the four combo items that SelectedType compares against, so it must run
            // before that property is used.
            InitializeComponent();
        }

        public Configuration.SecurityType SelectedType {
            get {
                // Items are matched by reference. Any other selection, including none (null),
                // falls through to SignedOrEncrypted.
                if (cbOption.SelectedItem == cbiNotSignedOrEncrypted)
                    return Configuration.SecurityType.None;
                else if (cbOption.SelectedItem == cbiSigned)
                    return Configuration.SecurityType.Signed;
                else if (cbOption.SelectedItem == cbiEncrypted)
                    return Configuration.SecurityType.Encrypted;
                else
                    return Configuration.SecurityType.SignedOrEncrypted;
            }
            set {
                // A value outside these four cases leaves the current selection unchanged.
                switch(value) {
                    case Configuration.SecurityType.None:
                        cbOption.SelectedItem = cbiNotSignedOrEncrypted;
                        break;
                    case Configuration.SecurityType.Signed:
                        cbOption.SelectedItem = cbiSigned;
                        break;
                    case Configuration.SecurityType.Encrypted:
                        cbOption.SelectedItem = cbiEncrypted;
                        break;
                    case Configuration.SecurityType.SignedOrEncrypted:
                        cbOption.SelectedItem = cbiBoth;
                        break;
                }
            }
        }

        private void cbOption_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

    }
}
