/*
 * Holds the console settings for the image-screening capability: minimum image width and height
 * (default 100 each) and a retention period (default 60). DefineProperties registers each value
 * under a string name, and the typed accessors read and write the shared Properties collection by
 * the same names. The retention period has a validator that rejects zero. The class also supplies
 * the resources object and a settings panel to the console, and OnDataModified lets other code
 * notify listeners through DataModified.
 */
using System;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.Connectors.MailRules;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.UI;
using Melmeto.Console;
using Melmeto.Common.Framework35Compatibility;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Data;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer
{
    public class Settings : CapabilitySettings, IConsoleActionClient
    {
        private IAResources _resources = new IAResources();
        public static Guid IACapabilityId = new Guid("570c4ac1-37a1-429d-a0cb-81e95fc0e71e");
        
        /// <summary>
        /// These names must match the strings passed to DefineProperty exactly; a mismatch makes
        /// the accessors fail on lookup.
        /// </summary>
        public struct OverridePropertyNames
        {
            public const string MinimumWidth = "ImageAnalyzer.Capability.Setting.MinimumWidth";
            public const string MinimumHeight = "ImageAnalyzer.Capability.Setting.MinimumHeight";
            public const string RetentionPeriod = "ImageAnalyzer.Capability.Setting.RetentionPeriod";
        }


        /// <summary>
        /// XmlIgnore keeps the handler list out of XML serialization of the settings.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public EventHandler DataModified;

        protected override void DefineProperties()
        {
            base.DefineProperties();

            // Add item to display on the management console
            DefineProperty("ImageAnalyzer.Capability.Setting.MinimumWidth", typeof(int), 100);
            DefineProperty("ImageAnalyzer.Capability.Setting.MinimumHeight", typeof(int), 100);
            // The default is cast to uint because the RetentionPeriod getter unboxes to uint, and
            // a boxed int cannot be unboxed as uint.
            DefineProperty("ImageAnalyzer.Capability.Setting.RetentionPeriod", typeof(uint), (uint) 60,
                new Validator(ValidateRetentionPeriod));
        }

        public override CapabilityResources Resources
        {
            get { return _resources; }
        }

        /// <summary>
        /// Each read builds a new panel, so callers own the control they receive.
        /// </summary>
        public override System.Windows.Forms.Control EditPanel
        {
            get { return new SettingsPanel(); }
        }

        #region Console Element Properties

        public int MinimumWidth
        {
            get { return ((int)Properties[OverridePropertyNames.MinimumWidth].Value); }
            set { Properties[OverridePropertyNames.MinimumWidth].Value = value; }
        }

        public int MinimumHeight
        {
            get { return ((int)Properties[OverridePropertyNames.MinimumHeight].Value); }
            set { Properties[OverridePropertyNames.MinimumHeight].Value = value; }
        }

        public uint RetentionPeriod
        {
            get { return ((uint)Properties[OverridePropertyNames.RetentionPeriod].Value); }
            set { Properties[OverridePropertyNames.RetentionPeriod].Value = value; }
        }

        private ValidationResult ValidateRetentionPeriod(PPEProperty property)
        {
            // RetentionPeriod is unsigned, so this test rejects only zero; for example, 0 is
            // invalid and 1 or 60 are valid. The stored value is read through the accessor rather
            // than from the argument.
            if (RetentionPeriod <= 0)
                return property.CreateValidationResult(Validity.Invalid);
            else
                return property.CreateValidationResult(Validity.Valid);
        }
        #endregion

        public void OnDataModified()
        {
            // With no subscribers the event is skipped; otherwise it is raised with this instance
            // as sender and empty arguments.
            if (DataModified != null)
                DataModified(this, EventArgs.Empty);
        }

        public void AddActions(ConsoleActionList actionList, PPEObject viewOwner)
        {
        }

        public void AddContextInsensitiveActions(ConsoleActionList actionList)
        {
        }
    }
}
