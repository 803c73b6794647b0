/*
 * Settings page for a message header condition, built on PagePanel over Text.Configuration with
 * one label and one text box. Initialize must run the base setup first and then binds the label to
 * the Headers property name. The page's tab caption is "Message Header", and it reports the
 * inherited Owner as its panel owner.
 */
using System;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Header.UI
{
    public partial class HeaderNamePanel : PagePanel<Text.Configuration>
    {
        public HeaderNamePanel()
        {
            InitializeComponent();
        }

        public override void Initialize()
        {
            base.Initialize();
            // The binding is made on the label, not on the text box, under the Headers property
            // name.
            SetControlProperty(lblMessageHeader, Melmeto.Connectors.MailRules.Conditions.Header.Text.Configuration.PropertyNames.Headers);
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
        }

        public override string TabCaption
        {
            get
            {
                return ("Message Header");
            }
        }

        public override PPEObject PanelOwner
        {
            get { return Owner; }
        }

        private void txtMessageHeader_TextChanged(object sender, EventArgs e)
        {

        }
    }
}
