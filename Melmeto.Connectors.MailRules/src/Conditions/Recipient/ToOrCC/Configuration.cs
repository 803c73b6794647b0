/*
 * Configures the recipient To/Cc condition: one AddressType property, stored in the property bag
 * under a fixed key, chooses which header fields count. ToString and ToMiniMarkup describe the
 * choice, and ShowEditor lets a user change it in a dialog.
 */
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Connectors.MailRules.Conditions.People.InsideOutside.UI;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Recipient.ToOrCC
{
    public class Configuration : MailRulesConditionConfiguration
    {
        public struct PropertyNames
        {
            /// <summary>
            /// Key of the AddressType entry in the property bag; ToMiniMarkup's anchor names and
            /// ShowEditor's id check use the same key.
            /// </summary>
            public static readonly string AddressType = "Connectors.MailRules.Conditions.Recipient.ToOrCc.AddressType";
        }

        #region MailRulesConditionConfiguration Overrides
        protected override void DefineProperties()
        {
            base.DefineProperties();
            // Registers the property with ToOrCc as its default value.
            DefineProperty(PropertyNames.AddressType, typeof(AddressType), AddressType.ToOrCc, null);
        }
        #endregion

        #region Public Properties
        public AddressType AddressType
        {
            get
            {
                // Reads the boxed bag value and casts it to AddressType, so the bag must hold that
                // enum type.
                return (Messaging.AddressType)Properties[PropertyNames.AddressType].Value;
            }
            set
            {
                Properties[PropertyNames.AddressType].Value = value;
            }
        }
        #endregion

        #region Overrides

        public override string ToString()
        {
            // Cc and To get their own wording; every other value, ToOrCc included, falls through
            // to the combined sentence.
            if (AddressType == AddressType.Cc)
            {
                return "The recipient is in the Cc field of the message";
            }
            else if (AddressType == AddressType.To)
            {
                return "The recipient is in the To field of the message";
            }
            return "The recipient is in the To or Cc field of the message";
        }

        public override string ToMiniMarkup()
        {
            if (AddressType == AddressType.Cc)
            {
                return string.Format("The recipient is in the <a Name=\"{0}\">Cc field</a> of the message", PropertyNames.AddressType);
            }
            else if (AddressType == AddressType.To)
            {
                return string.Format("The recipient is in the <a Name=\"{0}\">To field</a> of the message", PropertyNames.AddressType);
            }
            return string.Format("The recipient is in the <a Name=\"{0}\">To or Cc field</a> of the message", PropertyNames.AddressType);
        }

        public override DialogResult ShowEditor(string id)
        {
            // Only the AddressType id opens the dialog; any other id returns DialogResult.None
            // without changes.
            if (id == PropertyNames.AddressType)
            {
      		    using (EditLocationForm form = new EditLocationForm())
	            {
       		        form.AddOption("The recipient is in the To or Cc field of the message", Messaging.AddressType.ToOrCc);
                    form.AddOption("The recipient is in the To field of the message", Messaging.AddressType.To);
                    form.AddOption("The recipient is in the Cc field of the message", Messaging.AddressType.Cc);
                    form.Text = "To or Cc field";
                    form.lblSenderLocation.Text = "Recipient type";
                    // The dialog opens on the current value, and the property is updated only when
                    // the user confirms with OK; any other dialog result returns Cancel and leaves
                    // it unchanged.
                    form.SelectedItem = AddressType;
                    form.StartPosition = FormStartPosition.CenterParent;
                    using (new WaitCursor())
                    {
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            AddressType = (AddressType)form.SelectedItem;
                            return DialogResult.OK;
                        }
                        return DialogResult.Cancel;
                    }
                }
            }

            return DialogResult.None;
        }
        #endregion
    }
}
