/*
 * Carries two PolicyPointer values, one for the case where a policy matched and one for where it
 * did not, kept in the PPEObject property bag under the keys in PropertyNames. DefineProperties
 * registers both with a newly created PolicyPointer as default, so a new instance starts with
 * non-null pointers. The getters and setters read and write those bag entries directly, with no
 * further logic.
 */
namespace Melmeto.PolicyProcessingEngine
{
    public class NextPolicy : PPEObject
    {
        #region Public Methods


        #endregion

        #region Internal Methods


        #endregion

        #region Private Methods


        #endregion

        #region Protected Methods

        protected override void DefineProperties()
        {
            DefineProperty(NextPolicy.PropertyNames.NextPolicyMatched, typeof(PolicyPointer), new PolicyPointer());
            DefineProperty(NextPolicy.PropertyNames.NextPolicyNotMatched, typeof(PolicyPointer), new PolicyPointer());
        }

        #endregion

        #region Properties

        public struct PropertyNames
        {
            public static readonly string NextPolicyMatched = "Policy.NextPolicy.Matched";
            public static readonly string NextPolicyNotMatched = "Policy.NextPolicy.NotMatched";
        }

        public PolicyPointer NextPolicyMatched
        {
            get
            {
                // The as cast yields null instead of throwing if the stored value is null or is
                // not a PolicyPointer.
                return Properties[NextPolicy.PropertyNames.NextPolicyMatched].Value as PolicyPointer;
            }
            set
            {
                Properties[NextPolicy.PropertyNames.NextPolicyMatched].Value = value;
            }
        }

        public PolicyPointer NextPolicyNotMatched
        {
            get
            {
                // Same rule as the matched pointer: the as cast gives null for a missing or
                // mistyped value.
                return Properties[NextPolicy.PropertyNames.NextPolicyNotMatched].Value as PolicyPointer;
            }
            set
            {
                Properties[NextPolicy.PropertyNames.NextPolicyNotMatched].Value = value;
            }
        }

        #endregion

    }
}
