/*
 * Holds the rule's action and sensitivity and its header and disclaimer options. Each is a named
 * entry in the inherited Properties store, read back through typed properties. DefineProperties
 * sets the defaults and attaches validators to AddHeader, HeaderKey and AddDisclaimer. Those
 * validators apply their rules only while Action is Monitor; under any other action the header and
 * disclaimer settings always validate. The private EngineSensitivity turns the chosen Sensitivity
 * level into a number.
 */
using System;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer
{
	public class Options : PPEObject
	{
		
		internal Configuration Configuration { get; set; }

		#region Properties
		public struct PropertyNames
		{
			public static readonly string Action = "ImageAnalyser.Options.Action";
			public static readonly string AddHeader = "ImageAnalyser.Options.AddHeader";
			public static readonly string HeaderKey = "ImageAnalyser.Options.HeaderKey";
			public static readonly string HeaderValue = "ImageAnalyser.Options.HeaderValue";
			public static readonly string AddDisclaimer = "ImageAnalyser.Options.AddDisclaimer";
			public static readonly string DisclaimerText = "ImageAnalyser.Options.DisclaimerText";
			public static readonly string Wrap = "ImageAnalyser.Options.Wrap";
			public static readonly string Sensitivity = "ImageAnalyser.Options.Sensitivity";
            public static readonly string ValidateNow = "ImageAnalyser.Options.ValidateNow";
            public static readonly string TreatSuspectAsPorn = "ImageAnalyser.Options.TreatSuspectAsPorn";
		}

        /// <summary>
        /// Maps each level to a score in steps of ten, from 45 for VeryLow to 85 for VeryHigh; for
        /// example, High gives 75. Any value outside the five named levels falls back to 65, the
        /// Medium score.
        /// </summary>
        private int EngineSensitivity
        {
            get
            {
                switch (this.Sensitivity)
                {
                    case Common.Imaging.Sensitivity.VeryLow:
                        return 45;
                    case Common.Imaging.Sensitivity.Low:
                        return 55;
                    case Common.Imaging.Sensitivity.Medium:
                        return 65;
                    case Common.Imaging.Sensitivity.High:
                        return 75;
                    case Common.Imaging.Sensitivity.VeryHigh:
                        return 85;
                    default:
                        return 65;
                }
            }
        }

		public string DisclaimerText
		{
			get { return (string)base.Properties[PropertyNames.DisclaimerText].Value; }
			set { base.Properties[PropertyNames.DisclaimerText].Value = value; }
		}

		protected override void DefineProperties()
		{
			// Defaults are the Monitor action, no header or disclaimer, Medium sensitivity and
			// ValidateNow on. HeaderKey starts as "X-", which passes ValidateHeaderKey: 'x' is a
			// letter, and '-' is allowed after the first character.
			base.DefineProperty(PropertyNames.Action, typeof(Action), Action.Monitor);
			base.DefineProperty(PropertyNames.AddHeader, typeof(bool), false, ValidateAddHeader);
			base.DefineProperty(PropertyNames.HeaderKey, typeof(string), "X-", ValidateHeaderKey);
			base.DefineProperty(PropertyNames.HeaderValue, typeof(string), string.Empty);
			base.DefineProperty(PropertyNames.AddDisclaimer, typeof(bool), false, ValidateAddDisclaimer);
			base.DefineProperty(PropertyNames.DisclaimerText, typeof(string), string.Empty);
			base.DefineProperty(PropertyNames.Wrap, typeof(bool), false);
			base.DefineProperty(PropertyNames.Sensitivity, typeof(int), Common.Imaging.Sensitivity.Medium);
            base.DefineProperty(PropertyNames.ValidateNow, typeof(bool), true);
            base.DefineProperty(PropertyNames.TreatSuspectAsPorn, typeof(bool), false);
		}

		public Action Action
		{
			get { return (Action)base.Properties[PropertyNames.Action].Value; }
			set { base.Properties[PropertyNames.Action].Value = value; }
		}

        public bool TreatSuspectAsPorn
        {
            get { return (bool)base.Properties[PropertyNames.TreatSuspectAsPorn].Value; }
            set { base.Properties[PropertyNames.TreatSuspectAsPorn].Value = value; }
        }  

		public bool AddHeader
		{
			get { return (bool)base.Properties[PropertyNames.AddHeader].Value; }
			set { base.Properties[PropertyNames.AddHeader].Value = value; }
		}

		public string HeaderKey
		{
			get { return (string)base.Properties[PropertyNames.HeaderKey].Value; }
			set { base.Properties[PropertyNames.HeaderKey].Value = value; }
		}

		public string HeaderValue
		{
			get { return (string)base.Properties[PropertyNames.HeaderValue].Value; }
			set { base.Properties[PropertyNames.HeaderValue].Value = value; }
		}

		public bool AddDisclaimer
		{
			get { return (bool)base.Properties[PropertyNames.AddDisclaimer].Value; }
			set { base.Properties[PropertyNames.AddDisclaimer].Value = value; }
		}

		public bool Wrap
		{
			get { return (bool)base.Properties[PropertyNames.Wrap].Value; }
			set { base.Properties[PropertyNames.Wrap].Value = value; }
		}

        public Common.Imaging.Sensitivity Sensitivity
        {
            get { return (Common.Imaging.Sensitivity)base.Properties[PropertyNames.Sensitivity].Value; }
            set { base.Properties[PropertyNames.Sensitivity].Value = value; }
		}
		#endregion

		#region Methods
        /// <summary>
        /// Under Monitor with AddHeader on, both the key and the value must be non-empty. The
        /// character rules for the key are checked separately by ValidateHeaderKey.
        /// </summary>
        public ValidationResult ValidateAddHeader(PPEProperty property)
        {
            if(this.Action == Action.Monitor && AddHeader)
            {
                if(string.IsNullOrEmpty(HeaderValue) || string.IsNullOrEmpty(HeaderKey))
                {
                    return property.CreateValidationResult(Validity.Invalid);
                }
            }
            return property.CreateValidationResult(Validity.Valid);
        }

        /// <summary>
        /// Checks the key one character at a time. The first character must be a to z; later ones
        /// may also be digits (per char.IsNumber) or hyphens, and any other character makes the key
        /// Invalid. num counts accepted characters, so num &gt; 0 means the first character is
        /// past. For example, "X-Spam1" passes, "1X" fails on its first character and "X_Tag" fails
        /// on the underscore. An empty key skips the loop and is Valid here, which leaves that case
        /// to ValidateAddHeader.
        /// </summary>
        public ValidationResult ValidateHeaderKey(PPEProperty property)
        {
            if((!string.IsNullOrEmpty(HeaderKey)) && AddHeader && this.Action ==Action.Monitor)
            {
                int num = 0; 
                // Lower-casing first lets upper-case letters pass the a to z test.
                string headerKey = HeaderKey.ToLowerInvariant();
                for(int i=0; i<headerKey.Length; i++)
                {
                    char byt = headerKey[i];

                    if(num > 0 && (char.IsNumber(byt) || byt =='-'))
                    {
                    }
                    else if(byt >='a' && byt <='z')
                    {
                    }
                    else
                    {
                        return property.CreateValidationResult(Validity.Invalid);
                    }
                    
                    num++;
                }
            }    
            return property.CreateValidationResult(Validity.Valid);
        }

        /// <summary>
        /// Under Monitor with AddDisclaimer on, the disclaimer text must be non-empty; Wrap is not
        /// checked.
        /// </summary>
        public ValidationResult ValidateAddDisclaimer(PPEProperty property)
        {
            if(this.Action ==Action.Monitor && AddDisclaimer )
            {
                if(string.IsNullOrEmpty(DisclaimerText))
                {
                    return property.CreateValidationResult(Validity.Invalid);
                }
            }
            return property.CreateValidationResult(Validity.Valid);
        }

		/// <summary>
		/// Unlike the notice templates, this refills on an empty string as well as on null, so a
		/// cleared disclaimer is replaced with the default text on the next call. The declared
		/// default is string.Empty, so a first call on fresh settings fills it.
		/// </summary>
		public void EnsureDisclaimerTemplateExists()
		{
			if (string.IsNullOrEmpty(DisclaimerText))
				DisclaimerText = "-----------------------------\r\nThis mail contains attached images that may breach our email Acceptable use policy.\r\n-----------------------------";
		}

		#endregion
	}
}
