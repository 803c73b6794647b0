/*
 * Own class, written from its caller (AttributeConditionEditPanel.EditCondition): the page that edits an Attributes
 * condition in a console form: its name and the directory filter users must match (Advanced: the filter is typed
 * as it is, not built from attribute rows).
 */
using System.Windows.Forms;
using Melmeto.Console;
using Melmeto.Console.Elements;

namespace Melmeto.Connectors.OutlookSettings.Conditions.Attributes
{
    public class AttributeConfigurationForm : PagePanel<Configuration>
    {
        private readonly TextBox nameBox = new TextBox { Dock = DockStyle.Top };
        private readonly TextBox filterBox = new TextBox { Dock = DockStyle.Top, Multiline = true, Height = 80, ScrollBars = ScrollBars.Vertical };
        private readonly CheckBox advancedBox = new CheckBox { Dock = DockStyle.Top, Text = "Advanced (edit the LDAP filter directly)" };

        public AttributeConfigurationForm()
        {
            // Docked to the top in reverse order of display.
            Controls.Add(advancedBox);
            Controls.Add(filterBox);
            Controls.Add(new Label { Dock = DockStyle.Top, Text = "LDAP filter:" });
            Controls.Add(nameBox);
            Controls.Add(new Label { Dock = DockStyle.Top, Text = "Name:" });
            advancedBox.CheckedChanged += delegate { filterBox.ReadOnly = !advancedBox.Checked; };
        }

        public override string TabCaption
        {
            get { return "Attributes"; }
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            if (Owner == null) return;
            nameBox.Text = Owner.Name;
            filterBox.Text = Owner.Filter;
            advancedBox.Checked = Owner.Advanced;
            filterBox.ReadOnly = !Owner.Advanced;
        }

        public override void ConfigurationFromUI()
        {
            if (Owner == null) return;
            Owner.Name = nameBox.Text;
            Owner.Advanced = advancedBox.Checked;
            if (advancedBox.Checked) Owner.Filter = filterBox.Text;
        }
    }
}
