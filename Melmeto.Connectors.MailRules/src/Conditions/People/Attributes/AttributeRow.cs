using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.People.Attributes
{
    /// <summary>
    /// Defines a match condition on an Active Directory attribute value represented by a comparison of the value and an operand
    /// expressed in terms of a user interface predicate consisting of an attribute and a comparator.
    /// </summary>
    public class AttributeRow : PPEObject
    {
        #region Fields

        /// <summary>
        /// These keys index the Properties bag. The getters and setters must use the same strings
        /// that DefineProperties registers, or the lookups fail.
        /// </summary>
        public struct PropertyNames
        {
			public static readonly string Sense = "Connectors.MailRules.Conditions.People.Attribute.Sense";
            public static readonly string Field = "Connectors.MailRules.Conditions.People.Attribute.Field";
            public static readonly string Comparator = "Connectors.MailRules.Conditions.People.Attribute.Comparator";
            public static readonly string Operand = "MailRules..Condition.People.Attribute.Operand";
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the AttributeRow class.
        /// </summary>
        public AttributeRow()
        {
        }

        protected override void DefineProperties()
        {
            // Defaults: Sense.Add and empty strings, so a new row has no field, comparator or
            // operand.
            DefineProperty(PropertyNames.Sense, typeof(Sense), Sense.Add);
            DefineProperty(PropertyNames.Field, typeof(string), string.Empty);
            DefineProperty(PropertyNames.Comparator, typeof(string), string.Empty);
            DefineProperty(PropertyNames.Operand, typeof(string), string.Empty);
        }

        /// <summary>
        /// Initializes a new instance of the AttributeRow class with predefinition of some properties.
        /// </summary>
        /// <param name="sense">Sense of the property match.</param>
        /// <param name="field">Name of the Active Directory property to examine.</param>        
        /// <param name="comparator">String predicate defining the comparison operation between the Active Directory attribute and operand.</param>
        /// <param name="operand">The value to compare against.</param>
        public AttributeRow(Sense sense, string field, string comparator, string operand)
        {
            // Assigns through the properties, so the four keys from DefineProperties must already
            // be in Properties when this runs.
            Sense = sense;
            ADField = field;
            Comparator = comparator;
            Operand = operand;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a Sense representing whether the match result ('Is') or the negation of the match result ('Isn't') should be used
        /// </summary>
        public Sense Sense
        {
            get
            {
                // The stored value must be a Sense; any other type makes this cast throw.
                return (Sense)Properties[PropertyNames.Sense].Value;
            }
            set
            {
                Properties[PropertyNames.Sense].Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the attribute to enquire the value of.
        /// </summary>
        public string ADField
        {
            get
            {
                // The Field key is stored under the ADField name; the two names refer to the same
                // value.
                return (string)Properties[PropertyNames.Field].Value;
            }
            set
            {
                Properties[PropertyNames.Field].Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the comparator.
        /// </summary>
        public string Comparator
        {
            get
            {
                // The comparator is kept as a string, and this class never checks it against a
                // known set.
                return (string)Properties[PropertyNames.Comparator].Value;
            }
            set
            {
                Properties[PropertyNames.Comparator].Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the operand of the comparison.
        /// </summary>
        public string Operand
        {
            get
            {
                return (string)Properties[PropertyNames.Operand].Value;
            }
            set
            {
                Properties[PropertyNames.Operand].Value = value;
            }
        }

        #endregion
    }
}
