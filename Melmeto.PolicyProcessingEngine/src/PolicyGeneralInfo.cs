/*
 * Holds a policy's name, description and enabled flag as named entries in the inherited Properties
 * table. DefineProperties creates these entries with defaults and attaches validator delegates to
 * Name and Enabled. Name_Validate reaches the sibling policies through the Policy back-reference,
 * so Policy must be assigned before validation runs.
 */
namespace Melmeto.PolicyProcessingEngine
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Name, description and enabled flag of a policy, with validation.
    /// </summary>
    public class PolicyGeneralInfo : PPEObject
    {
        #region Fields
        #region Private

        /// <summary>
        /// If this is still null when Name_Validate runs past the empty check, reading
        /// Policy.Capability throws a NullReferenceException.
        /// </summary>
        private Policy _policy;

        #endregion
        #endregion
        #region Properties
        #region Public
        /// <summary>
        /// XmlSerializer neither writes nor reads this member, so after deserialization Policy is
        /// null until it is assigned again.
        /// </summary>
        [XmlIgnore]
        public Policy Policy
        {
            get { return _policy; }
            set { _policy = value; }
        }
        #endregion
        #endregion
        #region Constructors
        #region Public

        public PolicyGeneralInfo()
        {
        }

        #endregion
        #endregion
        #region Destructors
        #region Public
        #endregion
        #region Private
        #endregion
        #region Protected
        #endregion
        #endregion
        #region Methods
        #region Public

        /// <summary>
        /// A disabled policy is only a warning, not an error.
        /// </summary>
        public ValidationResult Enabled_Validate(PPEProperty property)
        {
            if (!Enabled)
            {
                // The warning carries no message text, unlike the Invalid result for a duplicate
                // name.
                return property.CreateValidationResult(Validity.Warn);
            }
            return property.CreateValidationResult(Validity.Valid);
        }

        /// <summary>
        /// The name must be non-empty and unique among policies of the same capability; the policy
        /// compares its own name by id. Needs Policy to be set.
        /// </summary>
        public ValidationResult Name_Validate(PPEProperty property)
        {
            // Both null and "" are rejected here; a name of only spaces passes this check.
            if (string.IsNullOrEmpty(Name))
            {
                return property.CreateValidationResult(Validity.Invalid);
            }

            // If the list holds this policy itself, the Id comparison below skips it.
            foreach (Policy policy in Policy.Capability.Policies)
            {
                // String == is ordinal and case-sensitive, so "Alpha" and "alpha" do not count as
                // a clash.
                if ((policy.Id != this.Policy.Id) && (policy.GeneralInfo.Name == this.Policy.GeneralInfo.Name))
                {
                    // Returns on the first clash, so at most one duplicate is reported.
                    return property.CreateValidationResult(Validity.Invalid, string.Format("There is already a policy of this type called {0}. Please rename this policy", this.Policy.GeneralInfo.Name));
                }
            }

            return property.CreateValidationResult(Validity.Valid);
        }

        public bool Enabled
        {
            get
            {
                // An unboxing cast that throws if the stored value is not a bool.
                return (bool)Properties[PolicyGeneralInfo.PropertyNames.Enabled].Value;
            }
            set
            {
                Properties[PolicyGeneralInfo.PropertyNames.Enabled].Value = value;
            }
        }

        public string Name
        {
            get
            {
                // Uses as rather than a cast, so a non-string value reads as null instead of
                // throwing.
                return Properties[PolicyGeneralInfo.PropertyNames.Name].Value as String;
            }
            set
            {
                Properties[PolicyGeneralInfo.PropertyNames.Name].Value = value;
            }
        }

        public string Description
        {
            get
            {
                return Properties[PolicyGeneralInfo.PropertyNames.Description].Value as String;
            }
            set
            {
                Properties[PolicyGeneralInfo.PropertyNames.Description].Value = value;
            }
        }

        #endregion
        #region Private
        #endregion
        #region Protected

        protected override void DefineProperties()
        {
            // The default "" means a new object fails Name_Validate until a name is set.
            DefineProperty(PolicyGeneralInfo.PropertyNames.Name, typeof(string), "", new Validator(Name_Validate));
            // Description has no validator, so any value, including empty, is accepted.
            DefineProperty(PolicyGeneralInfo.PropertyNames.Description, typeof(string), "");
            // Enabled is validated by Enabled_Validate, which warns when the policy is
            // disabled.
            DefineProperty(PolicyGeneralInfo.PropertyNames.Enabled, typeof(bool), true, new Validator(Enabled_Validate));
        }

        #endregion
        #endregion

        #region Structures
        #region Public

        public struct PropertyNames
        {
            public static readonly string Enabled = "Policy.General.Enabled";
            public static readonly string Description = "Policy.General.Description";
            public static readonly string Name = "Policy.General.Name";
        }

        #endregion
        #region Private
        #endregion
        #region Protected
        #endregion
        #endregion
    }
}
