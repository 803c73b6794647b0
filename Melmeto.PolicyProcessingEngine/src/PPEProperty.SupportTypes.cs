/*
 * Holds the types for property change events, validation outcomes and an object's named
 * properties. A change event argument carries the new value, an optional old value and a Cancel
 * flag that handlers may set. A validation result records a validity level, a title, a description
 * and an optional acceptor callback, and it can copy itself onto a UI validity indicator. The
 * property collection is a dictionary keyed by name whose Add and Remove are redeclared as
 * internal.
 */
using System;
using System.Collections.Generic;
using Melmeto.DirectoryServices;

namespace Melmeto.PolicyProcessingEngine
{
    public class PPEPropertyEventArgs : EventArgs
    {
        #region Fields

        readonly object _value;
        readonly object _oldValue;
        bool _cancel;
        #endregion Fields
        #region Properties

        public object Value
        {
            get { return _value; }
        }
        public object OldValue
        {
            get { return _oldValue; }
        }
        /// <summary>
        /// Unlike the values, this flag is settable, so handlers can report back through the shared
        /// argument object.
        /// </summary>
        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }

        #endregion Properties
        #region Constructors

        /// <summary>
        /// With this constructor OldValue stays null.
        /// </summary>
        public PPEPropertyEventArgs(object value)
        {
            _value = value;
        }

        public PPEPropertyEventArgs(object  oldValue , object value)
        {
            _oldValue = oldValue;
            _value = value;
        }

        #endregion Constructors

    }

    public class ValidationResult
    {
        #region Constructors

        /// <summary>
        /// Gives Valid, with a null title, description and acceptor.
        /// </summary>
        internal ValidationResult()
        {
            _validity = Validity.Valid;
        }

        /// <summary>
        /// This two-string form sets validity to Information and attaches no acceptor.
        /// </summary>
        internal ValidationResult(String title, String description)
            : this(Validity.Information, title, description, null)
        {
        }

        internal ValidationResult(Validity validity, String title, String description)
            : this(validity, title, description, null)
        {
        }
        /// <summary>
        /// Copies the description and title onto the indicator, then maps the validity onto it as
        /// shown below.
        /// </summary>
        public void PopulateValidityIndicator(Melmeto.Common.UI.ValidityIndicator vi)
        {
            vi.Message = this.Description;
            vi.Header = this.Title;
            // Invalid and ShowInvalid become Invalid, Warn and StrongWarn become Warning, and
            // Information and Valid become Valid; any other value leaves the indicator's state as
            // it was.
            switch (this.Validity)
            {
                case Validity.Invalid:
                case Validity.ShowInvalid:
                    vi.State = Common.UI.ValidityIndicator.IndicatorState.Invalid;
                    break;
                case Validity.Information:
                    vi.State = Common.UI.ValidityIndicator.IndicatorState.Valid;
                    break;
                case Validity.Warn:
                case Validity.StrongWarn:
                    vi.State = Common.UI.ValidityIndicator.IndicatorState.Warning;
                    break;
                case Validity.Valid:
                    vi.State = Common.UI.ValidityIndicator.IndicatorState.Valid;
                    break;
            }

        }

        internal ValidationResult(Validity validity, String title, String description, WarningAcceptor acceptor)
        {
            _validity = validity;
            _title = title;
            _description = description;
            _acceptor = acceptor;
        }
        #endregion Constructors

        #region Fields

        readonly String _description;
        readonly String _title;
        readonly Validity _validity;
        WarningAcceptor _acceptor;

        #endregion Fields

        #region Properties

        public Validity Validity
        {
            get { return _validity; }
        }

        public WarningAcceptor WarningAcceptor
        {
            get { return _acceptor; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Runs the acceptor only for Warn. StrongWarn and every other level are ignored, and a
        /// null acceptor makes the call do nothing.
        /// </summary>
        public void Accept()
        {
            if (this.Validity == Validity.Warn && this.WarningAcceptor != null)
            {
                WarningAcceptor();
            }
        }
        #endregion Methods
        public String Description
        {
            get { return this._description; }
        }

        public String Title
        {
            get { return this._title; }
        }
    }

    /// <summary>
    /// Add and Remove are hidden with new rather than overridden, so code holding this object as a
    /// Dictionary or IDictionary still reaches the public base methods.
    /// </summary>
    public class PPEPropertyCollection : Dictionary<String , PPEProperty> 
    {
        #region Methods
        internal new void Add(String key, PPEProperty property)
        {
            base.Add(key, property);
        }

        internal new void Remove(String key)
        {
            base.Remove(key);
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// The setter is public, so outside code can still replace or insert an entry by key even
        /// though it cannot call Add; reading a missing key throws KeyNotFoundException.
        /// </summary>
        public new PPEProperty this[String key]
        {
            get { return base[key]; }
            set { base[key] = value; }
        }

        #endregion Properties

    }
}
