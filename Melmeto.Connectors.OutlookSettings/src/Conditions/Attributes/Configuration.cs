/*
 * Stores an attribute-based condition as named entries in the policy engine's property bag:
 * filter, display name, attribute rows, an advanced flag and a search container. DefineProperties
 * registers each entry under a key from PropertyNames with a default value, and adds validators
 * for the filter and the name. The typed accessors read and write those same entries. The
 * Attributes Implementation evaluates against Filter and Container, and EditPanel and ToString
 * produce the UI text for this object.
 */
using System;

using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Melmeto.Connectors.OutlookSettings.Conditions.Attributes
{
    [Serializable]
    public class Configuration : ConditionConfiguration
    {
        /// <summary>
        /// Keys into Properties. Each DefineProperty call and its accessor must use the same
        /// string, or the accessor finds a different entry.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string Filter = "Outlook.Condition.Attribute.Filter";

            public static readonly string Name = "Outlook.Condition.Attribute.Name";

            public static readonly string AttributeRows = "Outlook.Condition.Attribute.AttributeRows";

            public static readonly string Advanced = "Outlook.Condition.Attribute.Advanced";

            public static readonly string Container = "Outlook.Condition.Attribute.Container";
        }

        #region PPEObject Members

        protected override void DefineProperties()
        {
            // The defaults are an empty filter and name, a new empty row list, false, and no
            // container.
            DefineProperty(PropertyNames.Filter, typeof(string), "", ValidateFilter);
            DefineProperty(PropertyNames.Name, typeof(string), "", ValidateName);
            DefineProperty(PropertyNames.AttributeRows, typeof(List<AttributeRow>), new List<AttributeRow>());
            DefineProperty(PropertyNames.Advanced, typeof(bool), false);
            DefineProperty(PropertyNames.Container, typeof(LocalDirectoryEntry), null);
        }

        #endregion

        /// <summary>
        /// A null or empty Name is Invalid with no message attached.
        /// </summary>
        public ValidationResult ValidateName(PPEProperty property)
        {
            return string.IsNullOrEmpty(Name)
                ? property.CreateValidationResult(Validity.Invalid)
                : property.CreateValidationResult(Validity.Valid);
        }

        /// <summary>
        /// LocalDirectoryEntrySet.ValidateFilter returns an error text, and a null or empty text
        /// means the filter is accepted.
        /// </summary>
        public ValidationResult ValidateFilter(PPEProperty property)
        {
            string errorMessage = LocalDirectoryEntrySet.ValidateFilter(Filter);
            if (String.IsNullOrEmpty(errorMessage))
            {
                return property.CreateValidationResult(Validity.Valid);
            }
            // The error text is attached only in Advanced mode. For example, a bad filter with
            // Advanced false gives a bare Invalid.
            return Advanced ? property.CreateValidationResult(Validity.Invalid, errorMessage) : property.CreateValidationResult(Validity.Invalid);
        }

        public LocalDirectoryEntry Container
        {
            get { return Properties[PropertyNames.Container].Value as LocalDirectoryEntry; }
            set { Properties[PropertyNames.Container].Value = value; }
        }

        /// <summary>
        /// There is no setter, so callers change the stored list in place, as the edit panel does
        /// when it adds a blank row.
        /// </summary>
        public List<AttributeRow> AttributeRows
        {
            get { return Properties[PropertyNames.AttributeRows].Value as List<AttributeRow>; }
        }

        public bool Advanced
        {
            // This is an unchecked cast, which relies on the false default set in
            // DefineProperties.
            get { return (bool) Properties[PropertyNames.Advanced].Value; }
            set { Properties[PropertyNames.Advanced].Value = value; }
        }

        public string Filter
        {
            get { return Properties[PropertyNames.Filter].Value as string; }
            set { Properties[PropertyNames.Filter].Value = value; }
        }

        public string Name
        {
            get { return Properties[PropertyNames.Name].Value as string; }
            set { Properties[PropertyNames.Name].Value = value; }
        }

        public override string ToString()
        {
            // Filter is read without a null check, relying on the empty-string default.
            return Filter.Length == 0
                ? "The user has a combination of Active Directory Attribute Values"
                : string.Format("The user meets the Active Directory Attribute Condition '{0}'", Name);
        }
    
        public override Control EditPanel
        {
            // Each read builds a new panel bound to this instance.
            get { return new AttributeConditionEditPanel(this); }
        }

        public Configuration()
        {
            // The AttributeRows entry is marked Paused as soon as the object is constructed.
            Properties[PropertyNames.AttributeRows].Paused = true;
        }
    }
}
