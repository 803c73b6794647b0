/*
 * Stores a group-membership condition as a set of directory groups under a single property key.
 * The condition is valid only when at least one group is chosen. ToString lists the groups through
 * SetToString, and EditPanel returns a new GroupConditionEditPanel bound to this instance.
 */
using System;
using System.Text;
using System.Windows.Forms;

using Melmeto.PolicyProcessingEngine;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;

namespace Melmeto.Connectors.OutlookSettings.Conditions.Groups
{
    [Serializable]
    public class Configuration : ConditionConfiguration
    {
        public struct PropertyNames
        {
            public static string Groups = "Outlook.Conditions.Groups.Groups";

            public static readonly string Valid = "Outlook.Conditions.Groups.Valid";
        }

        #region PPEObject Members

        protected override void DefineProperties()
        {
            // The base properties are registered before the Groups entry is added.
            base.DefineProperties();

            // Starts as an empty set, so a new configuration fails validation until a group is
            // added.
            DefineProperty(PropertyNames.Groups, typeof(LocalDirectoryEntrySet), new LocalDirectoryEntrySet(), ValidateGroups);
        }

        #endregion

        public ValidationResult ValidateGroups(PPEProperty property)
        {
            // An empty set is Invalid with no message.
            return Groups.IsEmptySet
                       ? property.CreateValidationResult(Validity.Invalid)
                       : property.CreateValidationResult(Validity.Valid);
        }

        public Configuration() : base()
        {
        }

        public override string ToString()
        {
            // With no groups it returns the generic sentence. Otherwise the groups from
            // SetToString appear inside single quotes after "ANY of".
            if (Groups.IsEmptySet)
            {
                return "The user is a member of an Active Directory Group";
            }

            StringBuilder result = new StringBuilder();
            result.Append("The user is a member of ANY of the following groups: '");
            result.Append(LocalDirectoryEntryPresentation.SetToString(Groups));
            result.Append("'");
            return result.ToString();
        }

        public LocalDirectoryEntrySet Groups
        {
            get { return Properties[PropertyNames.Groups].Value as LocalDirectoryEntrySet; }
            // Replaces the whole set, which is how the edit panel stores the dialog result.
            set { Properties[PropertyNames.Groups].Value = value; }
        }

        public override Control EditPanel
        {
            get { return new GroupConditionEditPanel(this); }
        }
    }
}
