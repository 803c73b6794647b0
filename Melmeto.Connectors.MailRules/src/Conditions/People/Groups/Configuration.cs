using System;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Connectors.MailRules.Conditions.People.Groups.UI;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;
namespace Melmeto.Connectors.MailRules.Conditions.People.Groups
{
    /// <summary>
    /// Contains the configuration details for a <see cref="Condition"/> that determines if a recipient is a member of any or all of a set of groups.
    /// </summary>
    [Serializable]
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
            /// Specifies the property name of the Groups collection.
            /// </summary>
            public static string Groups = "Connectors.MailRules.Conditions.People.Groups.Groups";

            /// <summary>
            /// Specifies the property name of the logic applied across the groups.
            /// </summary>
            public static string Logic = "Connectors.MailRules.Conditions.People.Groups.Logic";
        }

        #endregion

        #region constructor
        /// <summary>
        /// Creates a new instance of the configuration.
        /// </summary>
        public Configuration()
        {
        }
        #endregion

        #region methods
        /// <summary>
        /// Defines the properties of the configuration.
        /// </summary>
        protected override void DefineProperties()
        {
            base.DefineProperties();
            // Groups defaults to an empty set and is validated by ValidateGroups, so a rule with
            // no groups selected is reported as invalid. Logic defaults to Or.
            DefineProperty( PropertyNames.Groups, typeof(LocalDirectoryEntrySet), new LocalDirectoryEntrySet(),
                            ValidateGroups);
            DefineProperty( PropertyNames.Logic, typeof(Logic), Logic.Or);
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Shows an editor that allows a user to configure a group container property.
        /// </summary>
        /// <param name="id">The effective id of the configuration.</param>
        /// <returns>None if no container property could be found with the specified effective id, otherwise returns OK for save and Cancel for close.</returns>
        /// <remarks>The effective id parameter is built using the <see cref="MailRulesConditionConfiguration.GetContextId"/> function.</remarks>
        public override DialogResult ShowEditor( string id )
        {
            // The context id built for the markup link is turned back into a property name here.
            // Only Groups opens an editor; any other id returns None.
            string property = GetContextId(id);
            if( property == PropertyNames.Groups )
            {
                DirectoryEntrySetEditor editor = new DirectoryEntrySetEditor();
                using (editor)
                {
                    using (new WaitCursor())
                    {
                        // The current groups are copied into the editor's own set, so the existing
                        // selection is shown. This configuration's set is replaced only when the
                        // dialog returns OK.
                        foreach( LocalDirectoryEntry group in Groups )
                        {
                            editor.DirectoryEntrySet.Add(group);
                        }

                        // The And/Or picker is seeded with the current Logic and sits in the
                        // editor's option panel.
                        AndOrSelectionPanel picker = new AndOrSelectionPanel {Logic = Logic};
                        picker.Dock = DockStyle.Fill;
                        editor.OptionPanel.Controls.Add( picker );
                        editor.Text = "Select Group(s)";
                        editor.SearchType = "Group:";
                        editor.Filter = StandardQueries.Groups;
                        editor.StartPosition = FormStartPosition.CenterParent;
                        // The properties the group cache needs are requested for every entry the
                        // editor selects.
                        foreach (string propertyName in DirectoryGroupCache.RequiredProperties)
                        {
                            editor.RequiredProperties.Add(propertyName);
                        }
                        if (editor.ShowDialog() == DialogResult.OK)
                        {
                            // Logic and Groups are committed together, and only on OK. After this,
                            // Groups holds the editor's set instance.
                            Logic = picker.Logic;
                            Groups = editor.DirectoryEntrySet;
                            return DialogResult.OK;
                        }
                        else
                        {
                            return DialogResult.Cancel;
                        }
                    }
                }
            }
            return DialogResult.None;
        }

        /// <summary>
        /// Validates that at least one group has been selected.
        /// </summary>
        /// <param name="property">The property being validated.</param>
        /// <returns>A valid result if groups are selected, an invalid result otherwise.</returns>
        public ValidationResult ValidateGroups(PPEProperty property)
        {
            // An empty set is invalid, so a group condition must name at least one group.
            if (Groups.IsEmptySet)
            {
                return property.CreateValidationResult(Validity.Invalid);
            }
            else
            {
                return property.CreateValidationResult(Validity.Valid);
            }
        }
        #endregion

        #region opserations
        /// <summary>
        /// Gets the collection of addresses present in the base condition.
        /// </summary>
        public LocalDirectoryEntrySet Groups
        {
            // The as-cast gives null if the stored value is not a LocalDirectoryEntrySet.
            get { return Properties[PropertyNames.Groups].Value as LocalDirectoryEntrySet; }
            set { Properties[PropertyNames.Groups].Value = value; }
        }

        /// <summary>
        /// Get or sets the logic applied across the groups.
        /// </summary>
        public Logic Logic
        {
            get
            { 
                return (Logic)Properties[PropertyNames.Logic].Value;
            }
            set
            {
                Properties[PropertyNames.Logic].Value = value;
            }
        }
        #endregion
    }
}
