/*
 * Describes where policy processing goes next. A description pairs a pointer type with display
 * text, and PolicyPointer stores a pointer type and a specific next-policy identifier as PPE
 * properties. By default the type is NextPolicyOfThisCapability and the identifier is a fixed
 * GUID.
 */
using System;

namespace Melmeto.PolicyProcessingEngine
{
    public class PolicyPointerDescription
    {
        #region Constructors

        public PolicyPointerDescription(PolicyPointerType type, string description)
        {
            _type = type;
            _description = description;
        }

        #endregion Constructors

        #region Fields

        private string _description;
        private PolicyPointerType _type;

        #endregion Fields

		/// <summary>
		/// Returns only the description, so two descriptions of different types print the same when
		/// their text matches.
		/// </summary>
		public override string ToString()
		{
			return this.Description;
		}

        #region Properties

        public string Description
        {
            get { return _description; }
        }

        public PolicyPointerType Type
        {
            get { return _type; }
        }

        #endregion Properties
    }

    [Serializable]
    public class PolicyPointer : PPEObject
    {
        #region Constructors
        public PolicyPointer()
        {
        }
        #endregion Constructors

        #region PropertyNames

        public struct PropertyNames
        {
            public static readonly String Type = "Policy.PolicyPointer.Type";
            public static readonly String NextPolicyId = "Policy.PolicyPointer.NextPolicyId";
        }

        #endregion PropertyNames

        #region Methods

        /// <summary>
        /// Both properties are defined without validators.
        /// </summary>
        protected override void DefineProperties()
        {
            DefineProperty(PolicyPointer.PropertyNames.Type, typeof(PolicyPointerType), PolicyPointerType.NextPolicyOfThisCapability, null);
            // The identifier starts as a fixed non-empty GUID, so an identifier that was never set
            // reads back as this value rather than Guid.Empty.
            DefineProperty(PolicyPointer.PropertyNames.NextPolicyId, typeof(Guid), new Guid("{288013E0-E379-45c3-8382-C880A94C37CF}"), null);
        }

        #endregion Methods

        #region Properties

        public PolicyPointerType PolicyPointerType
        {
            // Unboxes to the enum, so the stored value must be a boxed PolicyPointerType or a
            // value of its underlying type.
            get { return (PolicyPointerType)Properties[PolicyPointer.PropertyNames.Type].Value; }
            set { Properties[PolicyPointer.PropertyNames.Type].Value = value; }
        }

        public Guid SpecificNextPolicyId
        {
            // Unboxes to Guid, so a value of any other type stored under this key throws
            // InvalidCastException here.
            get { return (Guid)Properties[PolicyPointer.PropertyNames.NextPolicyId].Value; }
            set { Properties[PolicyPointer.PropertyNames.NextPolicyId].Value = value; }
        }

        #endregion Properties
    }
}
