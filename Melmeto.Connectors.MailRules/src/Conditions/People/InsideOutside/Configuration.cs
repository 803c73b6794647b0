using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Connectors.MailRules.Properties;
using Melmeto.Connectors.MailRules.Conditions.People.InsideOutside.UI;
using Melmeto.PolicyProcessingEngine;
namespace Melmeto.Connectors.MailRules.Conditions.People.InsideOutside
{
    /// <summary>
    /// Contains the configuration details for a <see cref="Condition"/> that evalutes if a recipient is indside or outside of an organization.
    /// </summary>
    public abstract class Configuration : MailRulesConditionConfiguration
    {
        #region types
        /// <remarks>
        /// Contains the names of the properties on the configuration that represent effective
        /// and optional containers.
        /// <para />
        /// The names relate to the intellisense code snippet that is used to supply the
        /// name.
        /// </remarks>
        public struct PropertyNames
        {
            /// <summary>
            /// Specifies the property name of the location.
            /// </summary>
            public static string Location = "Connectors.MailRules.Conditions.People.Location";
        }

        #endregion

        #region methods 
        /// <summary>
        /// Shows an editor that allows a user to select the location.
        /// </summary>
        /// <param name="id">The effective id of the configuration.</param>
        /// <returns>OK for save and Cancel for close.</returns>
        public override DialogResult ShowEditor (string id)
        {
            // The dialog offers only the two Location values, which is what makes the cast when
            // reading SelectedItem sound. The id argument is ignored, because Location is the only
            // property edited here.
            using (EditLocationForm elf = new EditLocationForm())
            {
                elf.AddOption("Inside the organization", Location.Inside);
                elf.AddOption("Outside the organization", Location.Outside);

                // The current Location is preselected, and it is changed only when the dialog
                // returns OK.
                elf.SelectedItem = Location;
                elf.StartPosition = FormStartPosition.CenterParent;

                using (new WaitCursor())
                {
                    if (elf.ShowDialog() == DialogResult.OK)
                    {
                        Location = (Location)elf.SelectedItem;
                        return DialogResult.OK;
                    }
                    else
                    {
                        return DialogResult.Cancel;
                    }
                }
            }
        }
        #endregion

        #region properties
        /// <summary>
        /// Gets or sets the location specified in the condition.
        /// </summary>
        public Location Location
        {
            get { return (Location)Properties[PropertyNames.Location].Value; }
            set { Properties[PropertyNames.Location].Value = value; }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Defines the properties of the configuration.
        /// </summary>
        protected override void DefineProperties()
        {
            base.DefineProperties();
            // Location defaults to Inside and has no validator, so every stored value is accepted.
            DefineProperty(PropertyNames.Location, typeof(Location), Location.Inside, null);
        }
        #endregion
    }
}
