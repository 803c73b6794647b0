/*
 * Holds one connector setting, a status retention period stored as a UInt32 property that defaults
 * to 7, with a validator that reports a warning above 30.
 */
using System;

namespace Melmeto.PolicyProcessingEngine
{
    public class ConnectorStatusSettings : PPEObject
    {
        public struct PropertyNames
        {
            public static readonly String RetentionPeriod = "Connector.Settings.StatusRetentionPeriod";
        }

       
        #region Methods

        protected override void DefineProperties()
        {
            // The validator is registered together with the property here, and it reads the value
            // back through RetentionPeriod rather than from the property it is passed.
            DefineProperty
               (PropertyNames.RetentionPeriod, typeof(UInt32), (UInt32)  7, StatusRetentionPeriodValidator);
        }
		public ValidationResult StatusRetentionPeriodValidator(PPEProperty property)
		{
			// Example: 31 gives Warn, while 30 or anything lower gives Valid; this validator never
			// returns Invalid.
			if (this.RetentionPeriod > 30)
			{
				return property.CreateValidationResult(Validity.Warn);
			}
			return property.CreateValidationResult(Validity.Valid);
		}

        #endregion Methods

        #region Properties

        public UInt32  RetentionPeriod
        {
            // The cast unboxes, so the stored value must be exactly a UInt32; a boxed Int32 would
            // throw InvalidCastException here.
            get { return (UInt32 )this.Properties[PropertyNames.RetentionPeriod].Value; }
            set { this.Properties[PropertyNames.RetentionPeriod].Value = value; }
        }       

        

        #endregion Properties


    }
}
