/*
 * Stores a condition on several containers, either domains or organizational units, as one
 * LocalDirectoryEntrySet property. The condition is valid only when that set is non-empty. A
 * second constructor converts a single-container OrganizationalUnits configuration by adding its
 * container to the new set. ToString gives the summary text, and EditPanel returns a new
 * MultipleOU OUConditionEditPanel.
 */
using System;
using System.Text;
using System.Windows.Forms;

using Melmeto.PolicyProcessingEngine;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;

namespace Melmeto.Connectors.OutlookSettings.Conditions.MultipleOU
{
    [Serializable]
    public class Configuration : ConditionConfiguration
    {
        public struct PropertyNames
        {
            public static readonly string Containers = "Outlook.Conditions.OrganizationalUnits.Containers";
        }

        #region PPEObject Members

        protected override void DefineProperties()
        {
            // The base properties are registered before Containers.
            base.DefineProperties();

            DefineProperty(PropertyNames.Containers, typeof(LocalDirectoryEntrySet), new LocalDirectoryEntrySet(), ValidateContainer);
        }

        #endregion

        public Configuration()
            : base()
        {
        }

        /// <summary>
        /// The argument must be an OrganizationalUnits configuration. Any other type makes
        /// oldConfig null, and reading Container then throws.
        /// </summary>
        public Configuration(ConditionConfiguration configuration)
            : base(configuration)
        {
            Conditions.OrganizationalUnits.Configuration oldConfig = configuration as Conditions.OrganizationalUnits.Configuration;
            // An old configuration with no container converts to an empty set, which
            // ValidateContainer reports as Invalid.
            if (oldConfig.Container != null)
            {
                Containers.Add(oldConfig.Container);
            }
        }

        public ValidationResult ValidateContainer(PPEProperty property)
        {
            // An empty set is Invalid with no message.
            return Containers.IsEmptySet
                ? property.CreateValidationResult(Validity.Invalid)
                : property.CreateValidationResult(Validity.Valid);
        }

        public LocalDirectoryEntrySet Containers
        {
            get { return Properties[PropertyNames.Containers].Value as LocalDirectoryEntrySet; }
            set { Properties[PropertyNames.Containers].Value = value; }
        }

        public override string ToString()
        {
            StringBuilder itemList = new StringBuilder();

            // The summary is generic when the set is empty. Otherwise it lists the containers
            // inside single quotes.
            if (Containers.IsEmptySet)
            {
                itemList.Append("The Outlook User is a member of a Domain or Organizational Unit (OU)");
            }
            else
            {
                itemList.Append("The Outlook User is a member of one of the following Domains or Organizational Units: '");
                itemList.Append(LocalDirectoryEntryPresentation.SetToString(Containers));
                itemList.Append("'");
            }

            return itemList.ToString();
        }

        public override Control EditPanel
        {
            get { return new OUConditionEditPanel(this); }
        }
    }
}
