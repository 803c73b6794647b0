/*
 * Holds capability-wide disclaimer settings: the reply separator strings and whether to use the
 * sender as the From address, both kept in the base property bag. From the separators it lazily
 * builds a compiled DOMSplitter. A lock makes concurrent readers share one instance, and the
 * splitter is discarded when the separators are reassigned.
 */
using System;

using Melmeto.PolicyProcessingEngine;
using System.Collections.Specialized;
using System.Windows.Forms;
using Melmeto.Data.Converters.DOM;

namespace Melmeto.Connectors.MailRules.Disclaimers
{
    [Serializable]
    public class Settings : CapabilitySettings
    {
        #region PropertyNames
        public struct PropertyNames
        {
            public static readonly String ReplySeparator = "Connectors.MailRules.Disclaimers.Options.ReplySeparator";
            public static readonly String UseSenderAsFrom = "Connectors.MailRules.Disclaimers.Options.UseSenderAsFrom";
        }
        #endregion

        /// <summary>
        /// Lock object guarding every read and write of _domSplitter.
        /// </summary>
        private Object _theDoor = new Object();

        private DOMSplitter _domSplitter = null;

        private Resources _resources = new Resources();

        public StringCollection ReplySeparator 
        {
            get
            {
                return (StringCollection)Properties[PropertyNames.ReplySeparator].Value;
            }
            set
            {
                // The new value is stored before the cache is cleared, so a rebuild right after
                // sees the new separators. Only assignment resets the splitter; changes made to
                // the returned collection do not.
                Properties[PropertyNames.ReplySeparator].Value = value;
                lock (_theDoor)
                {
                    _domSplitter = null;
                }
            } 
        }

        public bool UseSenderAsFrom
        {
            get
            {
                return (bool)Properties[PropertyNames.UseSenderAsFrom].Value;
            }
            set
            {
                Properties[PropertyNames.UseSenderAsFrom].Value = value;
            }
        }

        public DOMSplitter DOMSplitter
        {
            get
            {
                lock (_theDoor)
                {
                    // Built on the first read after construction or after a reset: each separator
                    // is added, then Compile runs once before the splitter is handed out. An empty
                    // collection gives a splitter compiled with no strings.
                    if (_domSplitter == null)
                    {
                        _domSplitter = new DOMSplitter();
                        foreach (string replySeparator in ReplySeparator)
                        {
                            _domSplitter.AddString(replySeparator);
                        }
                        _domSplitter.Compile();
                    }
                    return _domSplitter;
                }
            }
        }

        #region Validation

        private ValidationResult ValidateReplySeparators(PPEProperty property)
        {
            if (ReplySeparator.Count == 0)
            {
                return property.CreateValidationResult(Validity.Warn);
            }
            return property.CreateValidationResult(Validity.Valid);
        }
        #endregion

        protected override void DefineProperties()
        {
            base.DefineProperties();

            DefineProperty(PropertyNames.ReplySeparator, typeof(StringCollection), new StringCollection());
            // Separators default to an empty collection and UseSenderAsFrom to false.
            DefineProperty(PropertyNames.UseSenderAsFrom, typeof(bool), false);
        }

        public override CapabilityResources Resources
        {
            get
            {
                return _resources;
            }
        }

        public override Control EditPanel
        {
            get { return new UI.SettingsEditPanel(); }
        }
    }
}
