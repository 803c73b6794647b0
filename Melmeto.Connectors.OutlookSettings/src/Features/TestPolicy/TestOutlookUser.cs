/*
 * Holds the input for a policy test: a directory entry for the user under test and the date the
 * operation is taken to happen on. Both are stored as named engine properties, each with its own
 * validator. The current user and the current time are the starting values, both when properties
 * are defined and again on reset. ToOutlookUser turns this input into the OutlookUser operand that
 * the test run sends through the pipeline. Modified always reads false, so editing the input never
 * marks it as modified.
 */
using System;
using System.Net.Mail;

using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.DirectoryServices;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy
{
    [Serializable]
    internal class TestOutlookUser : Melmeto.PolicyProcessingEngine.Feature.FeatureInputParameterBase
    {

        #region Constructor

        public TestOutlookUser()
            : base()
        {

        }

        #endregion


        #region Properties

        public LocalDirectoryEntry DirectoryEntry
        {
            get
            {
                // Unchecked cast of the stored value. ValidateLDE only rates a wrong type as
                // invalid, but a non-null value of another type would throw here.
                return (LocalDirectoryEntry)this.Properties[PropertyNames.OutlookUser].Value;
            }
            set
            {
                this.Properties[PropertyNames.OutlookUser].Value = value;
            }
        }

        public DateTime OperationDate
        {
            get
            {
                return (DateTime)this.Properties[PropertyNames.MessageDate].Value;
            }
            set
            {
                this.Properties[PropertyNames.MessageDate].Value = value;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Define object properties
        /// </summary>
        protected override void DefineProperties()
        {
            // Defaults to the current user and the current time. ValidateLDE rates anything that
            // is not a LocalDirectoryEntry as Validity.Invalid, which the test action treats as
            // invalid.
            DefineProperty(PropertyNames.OutlookUser, typeof(LocalDirectoryEntry), LocalDirectoryEntry.Me(), ValidateLDE);
            DefineProperty(PropertyNames.MessageDate, typeof(DateTime), DateTime.Now, ValidateMessageDate);
        }

        protected override void ResetImpl()
        {
            // Goes through the property setters to restore the current user and the current time.
            // The base reset runs only after both are set.
            DirectoryEntry = LocalDirectoryEntry.Me();
            OperationDate = DateTime.Now;
            base.ResetImpl();
        }

        /// <summary>
        /// A getter-only override that always returns false. Changes to the user or the date never
        /// count as modifications.
        /// </summary>
        public override Boolean Modified
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region Methods

        internal OutlookUser ToOutlookUser()
        {
            // Only the entry's ObjectGuid and the date carry over to the operand; no other field
            // of the directory entry is copied. A null DirectoryEntry throws
            // NullReferenceException here.
            OutlookUser outlookUser = new OutlookUser(this.DirectoryEntry.ObjectGuid);
            outlookUser.OperationDate = this.OperationDate;
            return outlookUser;
        }

        /// <summary>
        /// Sets the same values as the property defaults. TestPolicyConfiguration uses the result
        /// as the default value of its Input property.
        /// </summary>
        public static TestOutlookUser CreateDefaultTestOutlookUser()
        {
            TestOutlookUser testUser = new TestOutlookUser();
            testUser.DirectoryEntry = LocalDirectoryEntry.Me();
            testUser.OperationDate = DateTime.Now;
            return testUser;
        }

        #endregion

        #region Validators

        ValidationResult ValidateLDE(PPEProperty property)
        {
            Validity validity = Validity.Invalid;
            if ((property.Value as LocalDirectoryEntry) != null)
            {
                validity = Validity.Valid;
            }
            return property.CreateValidationResult(validity);
        }

        /// <summary>
        /// Valid only for non-null, non-empty text. A string of spaces such as " " still counts as
        /// valid, because IsNullOrEmpty does not trim.
        /// </summary>
        ValidationResult ValidateString(PPEProperty property, String value)
        {
            Validity validity = Validity.Invalid;
            if (!String.IsNullOrEmpty(value))
            {
                validity = Validity.Valid;
            }
            return property.CreateValidationResult(validity);
        }

        private Melmeto.PolicyProcessingEngine.ValidationResult ValidateMessageDate(Melmeto.PolicyProcessingEngine.PPEProperty property)
        {
            Melmeto.PolicyProcessingEngine.Validity validity = Melmeto.PolicyProcessingEngine.Validity.Invalid;

            if (this.OperationDate != null)
            {
                validity = Melmeto.PolicyProcessingEngine.Validity.Valid;
            }
            return property.CreateValidationResult(validity);
        }

        #endregion

        #region Properties names nested class

        /// <summary>
        /// Property keys shared by DefineProperties and the accessors. Changing a key here changes
        /// it at every use.
        /// </summary>
        public static class PropertyNames
        {
            public static readonly String OutlookUser = "OutlookUser.OutlookUser";
            public static readonly String MessageDate = "PipelineOperand.Date";
        }

        #endregion

    }
}
