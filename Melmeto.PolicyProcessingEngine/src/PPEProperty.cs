using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;
using Melmeto.DirectoryServices;
using Melmeto.Common;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// The property that controls an item like a rule or messageclass
    /// </summary>
    public class PPEProperty : ICloneable
    {
        /// <summary>
        /// Raised before a value is stored; a handler can set Cancel on the event args to veto the
        /// change. Not raised while Paused.
        /// </summary>
        public delegate void PPEPropertyChangingHandler(object sender, PPEPropertyEventArgs args);
        /// <summary>
        /// Raised after a value is stored, carrying the new value. Not raised while Paused.
        /// </summary>
        public delegate void PPEPropertyChangedHandler(object sender, PPEPropertyEventArgs args);
        public event PPEPropertyChangingHandler PPEPropertyChanging;
        public event PPEPropertyChangedHandler PPEPropertyChanged;

        #region Private member variables

        /// <summary>
        /// The name of the proptery. This is the name that is used for lookups
        /// </summary>
        private string _name;

        /// <summary>
        /// The value of the property
        /// </summary>
        private object _value;

        /// <summary>
        /// The validator to validate this property
        /// </summary>
        private Validator _validator;

        /// <summary>
        /// Second validator, run only by StrongValidate; null means StrongValidate always reports
        /// Valid.
        /// </summary>
        private Validator _strongValidator;

        /// <summary>
        /// The value type. This is done manually because the default value may be null
        /// </summary>
        private Type _type;

        /// <summary>
        /// Whether this property is modified
        /// </summary>
        private bool _modified;

        /// <summary>
        /// Whether this property raises events or not
        /// </summary>
        private bool _paused;

        #endregion

        #region Constructors

        /// <summary>
        /// The default constructor, creating a property with a name, type, default value, and a validator
        /// </summary>
        /// <param name="name">The name of this property</param>
        /// <param name="type">The type of the property's value</param>
        /// <param name="defaultValue">The default value</param>
        /// <param name="validator">The validator</param>
        internal PPEProperty(string name, Type type, object defaultValue, Validator validator, Validator strongValidator)
        {
            _name = name;
            // Type is set explicitly because the default value may be null and so cannot supply
            // it.
            Type = type;
            _validator = validator;
            _strongValidator = strongValidator;
            // DefaultValue only records the default; it does not set Value, so a new property
            // starts with a null value and Modified false.
            DefaultValue = defaultValue;
        }

        internal PPEProperty(string name, Type type, object defaultValue, Validator validator)
            : this(name, type, defaultValue, validator, null)
        {

        }

        public PPEProperty()
        {
        }

        #endregion

        /// <summary>
        /// Copies the current value for Clone. Value types are returned as they are, ICloneable
        /// values are cloned, and anything else goes through an XmlSerializer round trip, so such a
        /// type must be XML serializable and have a public parameterless constructor.
        /// </summary>
        protected virtual object CloneValue()
        {
            if (Type.IsValueType)
                return Value;

            var cloneable = Value as ICloneable;
            if (cloneable != null)
                return cloneable.Clone();

            MemoryStream ms = new MemoryStream();
            XmlSerializer x = new XmlSerializer(Type);
            x.Serialize(ms, Value);
            ms.Seek(0, SeekOrigin.Begin);
            return x.Deserialize(ms);
        }

        public virtual object Clone()
        {
            // The clone carries both validators. The initializer assigns Value first, then
            // Modified and Paused, so the flag set by the Value setter is overwritten.
            return new PPEProperty(Name, Type, DefaultValue, Validator, StrongValidator)
            {
                Value = CloneValue(),
                Modified = Modified,
                Paused = Paused
            };
        }

        public string InformationText
        {
            get { return PropertyTextRegistrar.Registrar.GetInformation(Name); }
        }

        public string WarningText
        {
            get { return PropertyTextRegistrar.Registrar.GetWarning(Name); }
        }

        public virtual void InitializeFromCollection(ICollection collection)
        {
            if (IsPPEObject)
                PPEObject.InitializeFromCollection(collection);
        }

        public virtual string[] ToStringArray()
        {
            if (IsPPEObject)
                return PPEObject.ToStringArray();
            throw new NotImplementedException();
        }

        public virtual bool IsEnumerable
        {
            // Only values whose Type derives from PPEObject count; a plain list held directly by
            // the property is not reported as enumerable.
            get { return IsPPEObject && PPEObject is IEnumerable; }
        }

        public string ErrorText
        {
            get { return PropertyTextRegistrar.Registrar.GetError(Name); }
        }

        public string UserFriendlyName
        {
            get { return PropertyTextRegistrar.Registrar.GetUserFriendlyName(Name); }
        }

        public Validator Validator
        {
            get { return _validator; }
        }

        public Validator StrongValidator
        {
            get { return _strongValidator; }
        }

        public bool Paused
        {
            get { return _paused; }
            set { _paused = value; }
        }

        public ValidationResult CreateValidationResult(Validity validity)
        {
            return CreateValidationResult(validity, (WarningAcceptor)null);
        }

        public ValidationResult CreateValidationResult(Validity validity, string message)
        {
            return CreateValidationResult(validity, UserFriendlyName, message, (WarningAcceptor)null);
        }

        public ValidationResult CreateValidationResult(Validity validity, string title, string message)
        {
            return CreateValidationResult(validity, title, message, (WarningAcceptor)null);
        }

        public ValidationResult CreateValidationResult(Validity validity, string title, string message, WarningAcceptor acceptor)
        {
            return new ValidationResult(validity, title, message, acceptor);
        }

        public ValidationResult CreateValidationResult(Validity validity, string message, WarningAcceptor acceptor)
        {
            return new ValidationResult(validity, UserFriendlyName, message, acceptor);
        }

        public ValidationResult CreateValidationResult(Validity validity, WarningAcceptor acceptor)
        {
            // Passes true for spurious, but that overload never reads it.
            return CreateValidationResult(validity, UserFriendlyName, acceptor, true);
        }

        public ValidationResult CreateValidationResult(Validity validity, string title, WarningAcceptor acceptor, bool spurious)
        {
            switch (validity)
            {
                case Validity.Information:
                    return new ValidationResult(validity, title, InformationText);
                case Validity.Invalid:
                case Validity.ShowInvalid:
                    // Falls back to the information text when no error text is registered for this
                    // name.
                    if (string.IsNullOrEmpty(ErrorText))
                        return new ValidationResult(validity, title, InformationText);
                    return new ValidationResult(validity, title, ErrorText);
                case Validity.Warn:
                case Validity.StrongWarn:
                    // The acceptor is attached on both paths.
                    if (string.IsNullOrEmpty(WarningText))
                        return new ValidationResult(validity, title, InformationText, acceptor);
                    return new ValidationResult(validity, title, WarningText, acceptor);
                default:
                    return new ValidationResult(validity, title, InformationText);
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        public ValidationResult Validate()
        {
            if (Validator != null)
            {
                return Validator(this);
            }
            else
                return CreateValidationResult(Validity.Valid);

        }

        public ValidationResult StrongValidate()
        {
            if (StrongValidator != null)
            {
                return StrongValidator(this);
            }
            else
                return CreateValidationResult(Validity.Valid);

        }

        public Type Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        /// <summary>
        /// Returns true when the value was consumed here. A LocalDirectoryEntry marked IsNonEntity
        /// is stored as null instead of the entry itself.
        /// </summary>
        private bool SpecialProcessValue(object val)
        {
            if (val is LocalDirectoryEntry)
            {
                var lde = val as LocalDirectoryEntry;
                if (lde.IsNonEntity)
                {
                    _value = null;
                    return true;
                }
            }
            return false;
        }

        private void ManageFileHolderEvent(PPEFileHolder fileHolder)
        {
            // Moves the FileNameChanged subscription from the old holder to the new one, so
            // renaming the current holder marks this property modified and raises
            // PPEPropertyChanged.
            if (Type == typeof(PPEFileHolder))
            {
                if (Value != null)
                {
                    (Value as PPEFileHolder).FileNameChanged -= FileHolderNameChanged;
                }
                if (fileHolder != null)
                {
                    fileHolder.FileNameChanged += FileHolderNameChanged;
                }
            }
        }

        private void FileHolderNameChanged(object sender, EventArgs args)
        {
            Modified = true;
            OnPPEPropertyChanged(Value);
        }

        /// <summary>
        /// The default value for the uninitialized property
        /// </summary>
        public object DefaultValue
        {
            get;
            set;
        }

        /// <summary>
        /// The value of the property
        /// </summary>
        public virtual object Value
        {
            get { return _value; }
            set
            {
                var oldValue = _value;
                bool isSame = false;

                if (value as IComparable != null)
                {
                    try
                    {
                        // Equality is tested only through the incoming value's IComparable. A
                        // CompareTo that throws, for example on a value of another type, counts as
                        // a change.
                        isSame = value as IComparable != null && (value as IComparable).CompareTo(Value) == 0;
                    }
                    catch
                    {
                        isSame = false;
                    }
                }

                if (!isSame)
                {
                    // Assigning null over null is a no-op and raises no events.
                    if (value != null || _value != null)
                    {
                        // The arguments hold the current value and the proposed value.
                        var args = new PPEPropertyEventArgs(oldValue, value);
                        if (!Paused)
                        {
                            if(PPEPropertyChanging != null)
                                PPEPropertyChanging(this, args);
                        }
                        // When Paused, no handler runs, so Cancel stays false and the assignment
                        // always goes through.
                        if (!args.Cancel)
                        {
                            // The subscription moves only when the assignment is accepted.
                            ManageFileHolderEvent(value as PPEFileHolder);

                            if (!SpecialProcessValue(value))
                                _value = value;

                            // Modified is set on every accepted change and is never cleared
                            // anywhere in this class.
                            Modified = true;

                            OnPPEPropertyChanged(Value);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises the changing event with the proposed value and returns false if a handler
        /// cancelled. Returns true while Paused or when nobody is subscribed.
        /// </summary>
        public virtual bool OnPPEPropertyChanging(object oldValue, object proposedValue)
        {
            bool isValid = true;
            if (!Paused)
            {
                if (PPEPropertyChanging != null)
                {
                    var args = new PPEPropertyEventArgs(oldValue, proposedValue);
                    PPEPropertyChanging.Invoke(this, args);
                    isValid = !args.Cancel;
                }
            }
            return isValid;
        }
        public virtual void OnPPEPropertyChanged(object newValue)
        {
            if (!Paused && PPEPropertyChanged != null)
                PPEPropertyChanged.Invoke(this, new PPEPropertyEventArgs(newValue));
        }

        /// <summary>
        /// Whether the property's value has been modified since instantiation
        /// </summary>
        public bool Modified
        {
            get
            {
                return _modified;
            }
            set
            {
                _modified = value;
            }

        }

        /// <summary>
        /// If true, this property element refers to an object that is derived from PPEObject
        /// </summary>
        public bool IsPPEObject
        {
            get
            {
                // Checks the declared Type, not the runtime type of the value. A null value is
                // never a PPEObject.
                return (Value != null) && Type.IsSubclassOf(typeof(PPEObject));
            }
        }

        /// <summary>
        /// If IsPPEObject is true then this functions cast the value (NOT THE DEFAULT VALUE)
        /// to a PPEObject for convenience
        /// </summary>
        /// <returns></returns>
        public PPEObject PPEObject
        {
            get
            {
                return IsPPEObject ? Value as PPEObject : null;
            }
        }

        /// <summary>
        /// Performs a very quick shallow copy
        /// </summary>
        /// <param name="newProperty"></param>
        internal virtual void CopyPropsTo(PPEProperty newProperty)
        {
            // Deep copy into newProperty, which receives the copy through its Value setter and so
            // gets its change events and Modified flag.
            object newValue = null;
            bool setValue = true;
            if (Value == null)
                newProperty.Value = null;
            else if (IsPPEObject)
            {
                // A PPEObject target is created with Type's parameterless constructor if empty;
                // then the copy is done member by member into it, and the target's Value is not
                // reassigned.
                if (newProperty.Value == null)
                    newProperty.Value = Activator.CreateInstance(Type);
                PPEObject.CopyPropsTo(newProperty.PPEObject);
                setValue = false;
            }
            else
            if (Type.IsValueType || string.Compare(Type.FullName, "System.String", true) == 0)
            {
                // immutable types fundamentally
                newValue = Value;
            }
            else
            {
                if (Value is IList)
                {
                    IList list = Value as IList;
                    // The new list comes from Type's parameterless constructor and gets the same
                    // elements. The elements themselves are shared, not copied.
                    newValue = Activator.CreateInstance(Type);
                    foreach (object o in list)
                    {
                        ((IList)newValue).Add(o);
                    }
                }
                else if (Value is ICloneable)
                {
                    ICloneable clTest = Value as ICloneable;
                    newValue = clTest.Clone();
                }
                else
                {
                    //Must have complex object of some sort.
                    MemoryStream ms = new MemoryStream();
                    XmlSerializer x = new XmlSerializer(Type);
                    x.Serialize(ms, Value);
                    ms.Seek(0, SeekOrigin.Begin);
                    newValue = x.Deserialize(ms);
                }
            }


            if (setValue)
                newProperty.Value = newValue;
        }


        public virtual void FlushRevertObject()
        {
            if (IsPPEObject)
                PPEObject.FlushRevertObject();

        }

        /// <summary>
        /// If this property is a PPEObject, then this function will create a clone of it and put it in the toState object.
        /// If this object isn't a PPEObject, then this function just copies the value.
        /// </summary>
        /// <param name="newProperty"></param>
        internal virtual void CopyTo(PPEProperty newProperty, bool reverting, bool revertObject)
        {
            // Moves the value between the working state and the revert state. Reverting restores
            // the target; otherwise the current value is recorded as the revert copy.
            object newValue = null;
            bool setValue = true;
            if (Value == null)
                newProperty.Value = null;
            else if (IsPPEObject)
            {
                if (newProperty.Value == null)
                {
                    newProperty.Value = Activator.CreateInstance(Type);
                    newProperty.PPEObject.IsRevertObject = revertObject;
                }
                // On the PPEObject path the target's own Revert or this object's
                // RecordRevertObject does the work; no values are copied here.
                if (reverting)
                    newProperty.PPEObject.Revert();
                else
                    PPEObject.RecordRevertObject();

                setValue = false;
            }
            else
            {
                // On revert, an unmodified target is left alone.
                if (reverting && !newProperty.Modified)
                    setValue = false;
                else
                {
                    // A list is copied into a new list of the same elements, and any other
                    // cloneable value is cloned, so later edits of the value do not reach the
                    // copy; a value that is neither is shared by reference.
                    if (Value is IList || !(Value is ICloneable))
                    {
                        var list = Value as IList;
                        if (list != null)
                        {
                            newValue = Activator.CreateInstance(Type);
                            foreach (object o in list)
                            {
                                (newValue as IList).Add(o);
                            }
                        }
                        else
                        {
                            newValue = Value;
                        }
                    }
                    else
                    {
                        //Must have complex object of some sort.
                        var temp = Value as ICloneable;
                        if (temp != null)
                        {
                            newValue = temp.Clone();
                        }
                        else
                        {
                            MemoryStream ms = new MemoryStream();
                            XmlSerializer x = new XmlSerializer(Type);
                            x.Serialize(ms, Value);
                            ms.Seek(0, SeekOrigin.Begin);
                            newValue = x.Deserialize(ms);
                        }

                    }
                }
            }
            if (setValue)
                newProperty.Value = newValue;
        }

        /// <summary>
        /// Cancel, Release, Save and FlushRevertObject are forwarded only when the value is a
        /// PPEObject; otherwise they do nothing here.
        /// </summary>
        public virtual void Cancel()
        {
            if (IsPPEObject)
                this.PPEObject.Cancel();
        }

        /// <summary>
        /// Creates a release object. The user has acknowledged that they want to cancel their changes by pressing accept but no to the dialog
        /// </summary>
        public virtual void Release()
        {
            if (IsPPEObject)
                PPEObject.Release();
        }

        public virtual void Save()
        {
            if (IsPPEObject)
                this.PPEObject.Save();
        }
    }
}
