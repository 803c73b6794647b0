/*
 * Serves as the abstract base for engine objects that keep their state in a named collection of
 * typed properties, which subclasses create in DefineProperties during construction. Each
 * property's change event reaches PPEObject_PPEPropertyChanged, which subscribes to any child
 * PPEObject held as a value, sets Modified and raises PPEObjectContentChanged, while child
 * Modified and content events bubble up through the two public child handlers, gated by Paused,
 * the NoBubble flags and IsRevertObject. RecordRevertObject copies the current values into a new
 * instance of the same type flagged as a revert object, whose events are suppressed, and Revert
 * copies that snapshot back and clears Modified. Validation walks every property, and Clone and
 * CopyPropsTo rebuild the property definitions on a new instance before copying values.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.AccessControl;
using Melmeto.Common;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Derives from MarshalByRefObject so instances can be reached by reference across remoting
    /// boundaries, with the lease chosen in InitializeLifetimeService.
    /// </summary>
    [Serializable]
    public abstract class PPEObject : MarshalByRefObject, ICloneable
    {
        public delegate void PPEObjectModifiedEventHandler(object sender, PPEObjectModifiedEventArgs args);
        public event PPEObjectModifiedEventHandler PPEObjectModified;

        public delegate void PPEObjectContentChangedEventHandler(object sender, EventArgs args);
		public event PPEObjectContentChangedEventHandler PPEObjectContentChanged;
		
		public delegate void PPEObjectChangedEventHandler(object sender, PPEObjectChangedEventArgs args);

        public delegate void PPEObjectChangingEventHandler(object sender, PPEObjectChangingEventArgs args);

        public delegate void PPEObjectCommittedEventHandler(object sender, EventArgs args);
        public event EventHandler PPEObjectCommitted;

        public event EventHandler PPEObjectCommitting;
        public event EventHandler<PPEObjectRevertingEventArgs> PPEObjectReverting;
        public event EventHandler PPEObjectReverted;

        [NonSerialized]
        private static PPEObjectMonitor	_monitor = new PPEObjectMonitor();

        /// <summary>
        /// Each instance starts with its own GUID; CopyTo overwrites it, so a revert snapshot
        /// carries its source's Id, and Checksum is derived from it alone.
        /// </summary>
        private Guid _id = Guid.NewGuid();
        
		private PPEPropertyCollection _properties = new PPEPropertyCollection();

		private int _version;

		private bool _modified = false;

		/// <summary>
		/// When true, this object stops raising its own Modified and content-changed events, but
		/// _modified is still updated.
		/// </summary>
		private bool _paused = false;

        /// <summary>
        /// Holds the snapshot made by RecordRevertObject until FlushRevertObject or another
        /// assignment replaces it.
        /// </summary>
        private PPEObject _revertObject;

        private bool _noBubbleModify;

		private bool _noBubbleContentChanged;
		
		/// <summary>
		/// A revert object ignores Modified assignments, raises no content events and subscribes to
		/// no children, so copying values into it stays silent.
		/// </summary>
		private bool _isRevertObject;

        private PPEACL _accessControlList = new PPEACL();
		
		/// <summary>
		/// DefineProperties is a virtual call made from the base constructor, so overrides run
		/// before any derived constructor body and must not depend on state it sets; a subclass
		/// that defines "PPEObject.TriggerUpdate" itself makes the later call throw "property
		/// already exists".
		/// </summary>
		protected PPEObject()
		{
            DefineProperties();

            DefineProperty("PPEObject.TriggerUpdate", typeof(bool), false);
		}

        /// <summary>
        /// Toggles the hidden bool so each call stores a value different from the last one, false
        /// to true and then back to false, which sends the property's change through the normal
        /// handler path without touching real data.
        /// </summary>
        public void TriggerUpdate()
        {
            Properties["PPEObject.TriggerUpdate"].Value = !(bool)Properties["PPEObject.TriggerUpdate"].Value;
        }

        [XmlIgnore]
		public PPEPropertyCollection Properties
		{
			get { return _properties; }
		}

        protected bool IsPropertyDefined(String propertyName)
        {
            return _properties.ContainsKey(propertyName);
        }

		protected abstract void DefineProperties();
        
		/// <summary>
		/// Runs on every property change, not once per child. Each call removes the handlers before
		/// adding them, so a child that is assigned again or changed more than once bubbles its
		/// events once.
		/// </summary>
		private void MonitorPPEProperty(PPEProperty property)
		{
			if(property.IsPPEObject)
			{
				PPEObject ppeObject = property.Value as PPEObject;
			
				if(ppeObject != null)
				{
					if(!IsRevertObject)
					{
						ppeObject.PPEObjectModified 
							-= new PPEObject.PPEObjectModifiedEventHandler(PPEObject_PPEObjectModified);
						ppeObject.PPEObjectModified 
							+= new PPEObject.PPEObjectModifiedEventHandler(PPEObject_PPEObjectModified);

						ppeObject.PPEObjectContentChanged 
							-= new PPEObject.PPEObjectContentChangedEventHandler(ppeObject_PPEObjectContentChanged);
						ppeObject.PPEObjectContentChanged 
							+= new PPEObject.PPEObjectContentChangedEventHandler(ppeObject_PPEObjectContentChanged);
					}
				}
			}
		}
		
		/// <summary>
		/// Mirrors MonitorPPEProperty; a revert object never subscribed, so it has nothing to
		/// remove.
		/// </summary>
		private void UnmonitorPPEProperty(PPEProperty property)
		{
			if(property.IsPPEObject)
			{
				PPEObject ppeObject = property.Value as PPEObject;
			
				if(ppeObject != null)
				{
					if(!IsRevertObject)
					{
						ppeObject.PPEObjectModified 
							-= new PPEObject.PPEObjectModifiedEventHandler(PPEObject_PPEObjectModified);
					
						ppeObject.PPEObjectContentChanged
							-= new PPEObject.PPEObjectContentChangedEventHandler(ppeObject_PPEObjectContentChanged);
					}
				}
			}
		}
		
		/// <summary>
		/// Detaches the child handlers and this object's property handler before removing the
		/// entry, so a child held by the removed property no longer bubbles into this object.
		/// </summary>
		private void RemoveProperty(String name)
		{
			if(Properties.ContainsKey(name))
			{
				PPEProperty property = Properties[name];
		
				UnmonitorPPEProperty(property);

				property.PPEPropertyChanged -= new PPEProperty.PPEPropertyChangedHandler(
					PPEObject_PPEPropertyChanged);
			
				Properties.Remove(name);
			}
		}

		protected void DefineProperty(String name, Type type, Object value, 
            Validator validator, Validator strongValidator)
		{
			DefineProperty(name, type, value, validator, strongValidator, null);
		}

        /// <summary>
        /// Rejects duplicate names with an exception. The optional callback is attached before this
        /// object's own handler, so in multicast order it runs first. The value is assigned last,
        /// after both handlers are attached, so any change notification from that assignment
        /// reaches the callback and this object and can leave a freshly built object Modified until
        /// OnDeserialize or a Modified = false clears it.
        /// </summary>
        protected void DefineProperty(String name, Type type, Object value, 
            Validator validator, Validator strongValidator, PPEProperty.PPEPropertyChangedHandler propertyChangedCallback)
        {
			if(_properties.ContainsKey(name))
			{
				throw new Exception("property already exists");
			}
		
			// A PPEFileProperty is built without the value; DefineFileProperty passes the file
			// name as value, and it is applied by the assignment at the end.
			if(type == typeof(PPEFileProperty))
			{
				Properties[name] = new PPEFileProperty(name, validator, strongValidator);
			}
			else
			{
                Properties[name] = new PPEProperty(name, type, value, validator, strongValidator);
			}

			if(propertyChangedCallback != null)
			{
				Properties[name].PPEPropertyChanged += propertyChangedCallback;
			}

            Properties[name].PPEPropertyChanged += new PPEProperty.PPEPropertyChangedHandler(
				PPEObject_PPEPropertyChanged);
		
			Properties[name].Value = value;
		}

        protected void DefineProperty(String name, Type type, Object value, Validator validator)
		{
			DefineProperty(name, type, value, validator, null);
		}

		protected void DefineProperty(String name, Type type, Object value)
        {
			DefineProperty(name, type, value, null);
		}

        protected void DefineProperty(String name, Type type)
		{
            DefineProperty(name, type, null);
        }

        /// <summary>
        /// Used as the Initializer for plain external file properties; storing the holder goes
        /// through the property's Value setter.
        /// </summary>
        private void InitializeExternalFileHolder(string name, string fileName)
        {
            Properties[name].Value = new PPEFileHolder(name, fileName);
        }

        private void InitializeSpecialFileHolder(string name, string fileName, Environment.SpecialFolder specialFolder)
        {
            Properties[name].Value = new PPESpecialFileHolder(name, fileName, specialFolder);
        }

        /// <summary>
        /// Creates the property with a null value and attaches the handlers first, so the holder
        /// the Initializer stores afterwards passes through the same change path as any later
        /// assignment. Both public routes pass typeof(PPEFileHolder) as the type.
        /// </summary>
        private void DefineExternalFileProperty(String name, String fileName, Type type, 
            Validator validator, Validator strongValidator, PPEProperty.PPEPropertyChangedHandler propertyChangedCallback,
            Action<string, string> Initializer)
        {
            if (_properties.ContainsKey(name))
            {
                throw new Exception("property already exists");
            }

            Properties[name] = new PPEProperty(name, type, null, validator, strongValidator);

            if (propertyChangedCallback != null)
            {
                Properties[name].PPEPropertyChanged += propertyChangedCallback;
            }

            Properties[name].PPEPropertyChanged += new PPEProperty.PPEPropertyChangedHandler(
                PPEObject_PPEPropertyChanged);

            Initializer(name, fileName);
        }

        protected void DefineExternalFileProperty(String name, String fileName,
            Validator validator, Validator strongValidator,
            PPEProperty.PPEPropertyChangedHandler propertyChangedCallback)
        {
            // The lambda uses the captured name and fileName rather than its parameters; they hold
            // the same values the core overload passes back at the Initializer call.
            DefineExternalFileProperty(name, fileName, typeof(PPEFileHolder), validator, strongValidator,
            propertyChangedCallback, (n, f) => InitializeExternalFileHolder(name, fileName));
        }

        protected void DefineExternalFileProperty(String name, String fileName,
            Validator validator, Validator strongValidator)
        {
            DefineExternalFileProperty(name, fileName, validator, strongValidator, null);
        }

        protected void DefineExternalFileProperty(String name, String fileName, Validator validator)
        {
            DefineExternalFileProperty(name, fileName, validator, null);
        }

        protected void DefineExternalFileProperty(String name, String fileName)
        {
            DefineExternalFileProperty(name, fileName, null);
        }

        protected void DefineExternalFileProperty(String name)
        {
            DefineExternalFileProperty(name, String.Empty);
        }

        /// <summary>
        /// Special-folder variant: the holder built here is a PPESpecialFileHolder that takes
        /// relativePath together with the given Environment.SpecialFolder.
        /// </summary>
        protected void DefineExternalFileProperty(String name, String relativePath,
    Validator validator, Validator strongValidator,
    PPEProperty.PPEPropertyChangedHandler propertyChangedCallback, Environment.SpecialFolder specialFolder)
        {
            DefineExternalFileProperty(name, relativePath, typeof(PPEFileHolder), validator, strongValidator,
            propertyChangedCallback, (n, f) => InitializeSpecialFileHolder(n, f, specialFolder));
        }

        protected void DefineExternalFileProperty(String name, String relativePath,
            Validator validator, Validator strongValidator, Environment.SpecialFolder specialFolder)
        {
            DefineExternalFileProperty(name, relativePath, validator, strongValidator, null, specialFolder);
        }

        protected void DefineExternalFileProperty(String name, String relativePath,
            Validator validator, Environment.SpecialFolder specialFolder)
        {
            DefineExternalFileProperty(name, relativePath, validator, null, specialFolder);
        }

        protected void DefineExternalFileProperty(String name, String relativePath, Environment.SpecialFolder specialFolder)
        {
            DefineExternalFileProperty(name, relativePath, null, specialFolder);
        }

        protected void DefineExternalFileProperty(String name, Environment.SpecialFolder specialFolder)
        {
            DefineExternalFileProperty(name, String.Empty, specialFolder);
        }

        /// <summary>
        /// The file name becomes the property's initial value, stored by DefineProperty's final
        /// assignment.
        /// </summary>
        protected void DefineFileProperty(String name, String fileName, 
			Validator validator, Validator strongValidator)
		{
			DefineProperty(name, typeof(PPEFileProperty), fileName, validator, strongValidator);
		}
	
		protected void DefineFileProperty(String name, String fileName, Validator validator)
		{
			DefineFileProperty(name, fileName, validator, null);
		}
	
		protected void DefineFileProperty(String name, String fileName)
		{
			DefineFileProperty(name, fileName, null);
		}

        protected void DefineListProperty<T>(String name, Validator validator, Validator strongValidator) where T: class
		{
            DefineListProperty<T>(name, validator, strongValidator, null);
		}

        protected void DefineListProperty<T>(String name, Validator validator) where T: class
		{
            DefineListProperty<T>(name, validator, null);
        }

        protected void DefineListProperty<T>(String name) where T: class
		{
            DefineListProperty<T>(name, null);
		}

        /// <summary>
        /// Unlike DefineProperty, no initial value is assigned here, so defining a list property
        /// raises no change at definition time.
        /// </summary>
        protected void DefineListProperty<T>(String name, Validator validator, 
            Validator strongValidator, PPEProperty.PPEPropertyChangedHandler propertyChangedCallback) where T: class
        {
			if(_properties.ContainsKey(name))
			{
				throw new Exception("property already exists");
			}
		
			Properties[name] = new PPEListProperty<T>(name, validator, strongValidator);

			if(propertyChangedCallback != null)
			{
				Properties[name].PPEPropertyChanged += propertyChangedCallback;
			}

            Properties[name].PPEPropertyChanged += new PPEProperty.PPEPropertyChangedHandler(
				PPEObject_PPEPropertyChanged);
        }
		
		/// <summary>
		/// Runs MonitorPPEProperty on every change so that a newly assigned child object starts
		/// bubbling at once; for a revert object only the subscription check runs, and Modified and
		/// content events stay untouched.
		/// </summary>
		private void PPEObject_PPEPropertyChanged(object sender, PPEPropertyEventArgs args)
		{		
			PPEProperty PPEProperty = sender as PPEProperty;
			
			MonitorPPEProperty(PPEProperty);

			if(!IsRevertObject)
			{
        		Modified = true;

        		FireObjectContentChanged();
			}
		}

        /// <summary>
        /// Re-raises a child's content change with this object as sender. The sender must be a
        /// PPEObject, since a null from the cast makes the flag read throw; the event is dropped
        /// when the child sets NoBubbleContentChanged or this object is paused or a revert object.
        /// </summary>
        public void ppeObject_PPEObjectContentChanged(object sender, EventArgs args)
		{
            PPEObject ppeObject = sender as PPEObject;

            if (!ppeObject.NoBubbleContentChanged && !Paused && !IsRevertObject)
			{
                if (PPEObjectContentChanged != null)
                {
                    PPEObjectContentChanged(this, new EventArgs());
                }
            }
		}
		
		/// <summary>
		/// A child becoming modified marks this object modified at once. A child becoming clean
		/// only triggers a re-scan when this object is modified, because another property may still
		/// be dirty: with children A and B both modified, A turning clean re-scans, finds B and
		/// keeps Modified true. Paused is not checked here; the Modified setter handles it.
		/// </summary>
		public void PPEObject_PPEObjectModified(object sender, PPEObjectModifiedEventArgs args)
		{			
			PPEObject ppeObject = sender as PPEObject;

        	if(!ppeObject.NoBubbleModify && !IsRevertObject)
			{
        		if(args.Modified)
				{
        			Modified = true;
				}
        		else
				{
					if(Modified)
	        		{
        				EvaluateModifiedState();
	        		}
				}
			}
		}
		
		/// <summary>
		/// Leaves the remoting lease choice to LifetimeManagement.SingletonPattern.
		/// </summary>
		public override object InitializeLifetimeService()
        {
			return LifetimeManagement.SingletonPattern(this);
 		}
 
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int Version
        {
			get { return _version; }
			set { _version = value; }
		}
		
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Guid Id
        {
			get { return _id; }
			set { _id = value; }
		}
		
		/// <summary>
		/// Pauses this object so no events fire, recurses into child objects held by properties,
		/// then clears Modified, which also resets the property flags. The finally block restores
		/// the previous Paused value even when a child throws.
		/// </summary>
		public virtual void OnDeserialize()
		{
			bool paused = Paused;
			try
			{
				Paused = true;

				foreach(PPEProperty PPEProperty in Properties.Values)
				{
					if(PPEProperty.IsPPEObject)
					{
						PPEProperty.PPEObject.OnDeserialize();
					}
				}
							
				Modified = false;
			}
			finally
			{
				Paused = paused;
			}
		}

        public PPEACL AccessControlList
        {
            get { return _accessControlList; }
        }


        /// <summary>
        /// Clears each property's flag and, for child objects, the child's Modified; the child's
        /// setter then cascades to its own properties, so the reset reaches the whole tree. Each
        /// Paused value is read first and written back afterwards.
        /// </summary>
        public virtual void MarkPropertiesUnmodified()
		{
            foreach (PPEProperty PPEProperty in Properties.Values)
			{
				bool paused;

                paused = PPEProperty.Paused; 
                try
                {
                    PPEProperty.Modified = false;
                }
                finally
                {
                    PPEProperty.Paused = paused;
                }

                if (PPEProperty.IsPPEObject)
                {
                    paused = PPEProperty.PPEObject.Paused; 
                    try
                    {
                        PPEProperty.PPEObject.Modified = false;
                    }
                    finally
                    {
                        PPEProperty.PPEObject.Paused = paused;
                    }
				}
			}
		}

        /// <summary>
        /// Reads the stored flag; the setter keeps it in step with the property flags and raises
        /// PPEObjectModified.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool Modified
        {
			get { return _modified; }
			// Assignments to a revert object are ignored. An actual change stores the value,
			// resets the property flags when it becomes false, and raises PPEObjectModified unless
			// paused. Assigning false when already false raises nothing but still resets the
			// property flags, clearing any that are stale.
			set
			{
				if(!IsRevertObject)
				{
					if(_modified != value)
					{
						_modified = value;

						if(!Modified)
						{
							MarkPropertiesUnmodified();
						}
						
						if(!Paused && PPEObjectModified != null)
						{
							PPEObjectModified(this, new PPEObjectModifiedEventArgs(Modified));	
						}
						
					}
					else if(!Modified)
					{
						MarkPropertiesUnmodified();
					}
				}
			}
		}
		
        [Browsable(false)]
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool Paused
        {
			get { return _paused; }
			set { _paused = value; }
        }

	    /// <summary>
	    /// Defines on the target every property it lacks, with a null value, then copies contents
	    /// property by property. Validators are rebound to the target through
	    /// Delegate.CreateDelegate, which finds the method by name on the target instance, so each
	    /// validator must be an instance method the target's type has, or the call throws. Change
	    /// callbacks are not carried over.
	    /// </summary>
	    public virtual void CopyPropsTo(PPEObject ppeObject)
        {
			foreach(PPEProperty PPEProperty in Properties.Values)
			{
				if(!ppeObject.IsPropertyDefined(PPEProperty.Name))
				{
					Validator validator = PPEProperty.Validator;
	
					if(validator != null)
					{
						validator = Delegate.CreateDelegate(validator.GetType(), ppeObject, validator.Method.Name) as Validator;
					}
					
					Validator strongValidator = PPEProperty.StrongValidator;

					if (strongValidator != null)
					{
						strongValidator = Delegate.CreateDelegate(strongValidator.GetType(), ppeObject, strongValidator.Method.Name) as Validator;
					}
					
					ppeObject.DefineProperty(PPEProperty.Name, PPEProperty.Type, 
                         null, validator, strongValidator);
				}
				
				PPEProperty.CopyPropsTo(ppeObject.Properties[PPEProperty.Name]);	
			}
		}

        [XmlIgnore]
        protected virtual bool ValidityAggregator
		{
			get { return false; }
		}

        /// <summary>
        /// Sets one result per property by priority: weak Invalid, then strong Invalid, strong
        /// StrongWarn, weak Warn, strong Warn, otherwise the weak result. A weak Warn without a
        /// WarningAcceptor is recorded as Valid, so with weak Warn and strong Warn, Valid is stored
        /// and the strong warning is dropped. Child objects are visited whatever validateChildren
        /// is; the flag is only passed on.
        /// </summary>
        public virtual void StrongValidate(Dictionary<PPEProperty, ValidationResult> validationResults, bool validateChildren)
        {
			foreach(PPEProperty PPEProperty in Properties.Values)
			{
				ValidationResult result = PPEProperty.Validate();
				
				if(result.Validity == Validity.Invalid)
				{
					validationResults[PPEProperty] = result;
				}
				else
				{
                    ValidationResult strongResult = PPEProperty.StrongValidate();
                    
                    if(strongResult.Validity == Validity.Invalid)
					{
                        validationResults[PPEProperty] = strongResult;
					}
                    else if(strongResult.Validity == Validity.StrongWarn)
                    {
                        validationResults[PPEProperty] = strongResult;
                    }
					else if(result.Validity == Validity.Warn)
					{
						if(result.WarningAcceptor == null)
						{
                            validationResults[PPEProperty] = PPEProperty.CreateValidationResult(Validity.Valid);
						}
						else
						{
                            validationResults[PPEProperty] = result;
						}
					}
					else if(strongResult.Validity == Validity.Warn)
					{
                        validationResults[PPEProperty] = strongResult;
					}
					else
                    {
                        validationResults[PPEProperty] = result;
					}
				}

				if(PPEProperty.IsPPEObject)
				{
                    PPEProperty.PPEObject.StrongValidate(validationResults, validateChildren);
				}
			}
		}

		/// <summary>
		/// Stores every property's weak result, replacing any entry already keyed by that property;
		/// child objects are visited only when validateChildren is true.
		/// </summary>
		public virtual void Validate(Dictionary<PPEProperty, ValidationResult> validationResults, 
            bool validateChildren)
		{
			foreach(PPEProperty PPEProperty in Properties.Values)
			{
                validationResults[PPEProperty] = PPEProperty.Validate();
					
				if(validateChildren && PPEProperty.IsPPEObject)
				{
                    PPEProperty.PPEObject.Validate(validationResults, validateChildren);
				}
			}
		}
		
		public void Validate(Dictionary<PPEProperty, ValidationResult> validationResults)
		{
			Validate(validationResults, true);
		}
		
		/// <summary>
		/// Returns true at the first modified property and false when there are none. A
		/// child-object property that is not itself modified, and whose child does not set
		/// NoBubbleModify, is re-evaluated while the child is paused, so the re-scan raises no
		/// events, and the child's own Modified is used.
		/// </summary>
		protected bool GetModifiedStateFromProperties()
		{
			bool modified = false;
			foreach(PPEProperty PPEProperty in Properties.Values)
			{
				if(PPEProperty.IsPPEObject && !PPEProperty.Modified 
					&& !PPEProperty.PPEObject.NoBubbleModify)
				{
					bool paused = PPEProperty.PPEObject.Paused;
					try
					{
                        PPEProperty.PPEObject.Paused = true;
                        PPEProperty.PPEObject.EvaluateModifiedState();
					}
					finally
					{
						PPEProperty.PPEObject.Paused = paused;
					}
					
                    modified = PPEProperty.PPEObject.Modified;
				}
				else
				{
					modified = PPEProperty.Modified;
				}
				
				if(modified)
				{
					break;
				}
			}
			
			return modified;
		}
		
		/// <summary>
		/// Because this goes through the Modified setter, a result of false when already false
		/// still clears the property flags, and a change raises PPEObjectModified.
		/// </summary>
		public virtual void EvaluateModifiedState()
		{
			Modified = GetModifiedStateFromProperties();
		} 
		
		/// <summary>
		/// Adds the sixteen GUID bytes, giving a value from 0 to 4080; it depends only on Id, not
		/// on property values, and two Ids whose bytes add up to the same total give the same
		/// checksum.
		/// </summary>
		public virtual long Checksum
		{
			get
			{
				long sum = 0;
				
				byte[] bytes = Id.ToByteArray();
				
				foreach(byte b in bytes)
				{
					sum += b;
				}
				
				return sum;
			}
		}

        [Browsable(false)]
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool NoBubbleModify
        {
			get { return _noBubbleModify; }
			set { _noBubbleModify = value; }
		}


        [Browsable(false)]
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool NoBubbleContentChanged
        {
			get { return _noBubbleContentChanged; }
			set { _noBubbleContentChanged = value; }
		}
        
        [Browsable(false)]
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsRevertObject
        {
			get { return _isRevertObject; }
			// Setting true marks every child object held at that moment as a revert object too,
			// all the way down the tree; setting false touches only this object.
			set
			{
				_isRevertObject = value;
				
				if(value)
				{
					foreach(PPEProperty PPEProperty in Properties.Values)
					{
						if(PPEProperty.IsPPEObject)
						{		
							PPEProperty.PPEObject.IsRevertObject = true;
						}
					}
				}
			}
		}

        
        [Browsable(false)]
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PPEObject RevertObject
        {
			get { return _revertObject;	}
			// A snapshot assigned here is flagged as a revert object at once; assigning null just
			// drops the reference.
			set
			{
				_revertObject = value;
				
				if(RevertObject != null)
				{
					RevertObject.IsRevertObject = true;
				}
			}
		}

		/// <summary>
		/// Copies Id, defines any missing property with a null value and only the weak validator,
		/// then lets each property copy itself, passing whether this is a revert and whether the
		/// target is a revert object.
		/// </summary>
		internal virtual void CopyTo(PPEObject ppeObject, bool reverting)
		{
			ppeObject.Id = Id;

			foreach(PPEProperty ppeProperty in Properties.Values)
			{
				if(!ppeObject.IsPropertyDefined(ppeProperty.Name))
				{
                    ppeObject.DefineProperty(ppeProperty.Name, ppeProperty.Type, null, ppeProperty.Validator);
				}
				
                ppeProperty.CopyTo(ppeObject.Properties[ppeProperty.Name], reverting, ppeObject.IsRevertObject);
			}
		}

        /// <summary>
        /// Drops this object's snapshot and asks every property to drop its own.
        /// </summary>
        public virtual void FlushRevertObject()
        {
        	RevertObject = null;

			foreach(PPEProperty ppeProperty in Properties.Values)
			{
				ppeProperty.FlushRevertObject();
			}
		}

        /// <summary>
        /// Records at most one snapshot until it is flushed, and a revert object never records one.
        /// The instance needs a public parameterless constructor for Activator.CreateInstance. It
        /// is assigned to RevertObject, which flags it, before CopyTo runs, so the copy lands in an
        /// object that already ignores Modified and raises no content events.
        /// </summary>
        public void RecordRevertObject()
        {
			if(!IsRevertObject && RevertObject == null)
			{
				RevertObject = Activator.CreateInstance(GetType()) as PPEObject;
		
				CopyTo(RevertObject, false);
			}
        }

		/// <summary>
		/// The base versions of these string and collection conversions throw
		/// NotImplementedException; a subclass that supports them must override.
		/// </summary>
		public virtual void InitializeFromCollection(System.Collections.ICollection collection)
		{
			throw new NotImplementedException();
		}
		
		public virtual void InitializeFromString(String s)
		{
			throw new NotImplementedException();
		}

        public virtual String[] ToStringArray()
		{
			throw new NotImplementedException();
		}
		
		/// <summary>
		/// Release, Save and Cancel each forward to every property in turn.
		/// </summary>
		public virtual void Release()
		{
			foreach(PPEProperty PPEProperty in Properties.Values)
			{
				PPEProperty.Release();
			}
		}
		
		public virtual void Save()
		{
			foreach(PPEProperty PPEProperty in Properties.Values)
			{
				PPEProperty.Save();
			}
		}
		
		public virtual void Cancel()
		{
			foreach(PPEProperty PPEProperty in Properties.Values)
			{
				PPEProperty.Cancel();
			}
		}
		
		/// <summary>
		/// Raises PPEObjectReverting with the snapshot before copying it back in reverting mode.
		/// The snapshot is kept, so a later Revert restores the same state. Modified is cleared and
		/// PPEObjectReverted is raised even when there is no snapshot.
		/// </summary>
		public virtual void Revert()
		{
			if(RevertObject != null)
			{
				if(PPEObjectReverting != null)
				{
                    PPEObjectReverting(this, new PPEObjectRevertingEventArgs(RevertObject));
				}

				RevertObject.CopyTo(this, true);
			}
		
			Modified = false;

			if(PPEObjectReverted != null)
			{
                PPEObjectReverted(this, new EventArgs());
			}
		}

        /// <summary>
        /// Raises PPEObjectCommitting and then PPEObjectCommitted and changes no state itself; any
        /// saving or flushing is left to the handlers.
        /// </summary>
        public void Commit()
        {
            if (PPEObjectCommitting != null)
            {
                PPEObjectCommitting(this, new EventArgs());
            }

            if(PPEObjectCommitted != null)
			{
                PPEObjectCommitted(this, new EventArgs());
			}
		}


        /// <summary>
        /// Same guards as child bubbling except the child's NoBubbleContentChanged, which does not
        /// apply to this object's own changes.
        /// </summary>
        protected void FireObjectContentChanged()
        {
            if (!Paused && !IsRevertObject)
            {
                if (PPEObjectContentChanged != null)
                {
                    PPEObjectContentChanged(this, new EventArgs());
                }
            }
        }

         
		#region ICloneable Members
	
		/// <summary>
		/// Builds a new instance through Activator.CreateInstance and copies properties with
		/// CopyPropsTo; unlike CopyTo, the Id is not copied, so the clone keeps its own new GUID.
		/// </summary>
		public virtual object Clone()
		{
			PPEObject o = Activator.CreateInstance(GetType()) as PPEObject;
			CopyPropsTo(o);
			return o;
		}
		
		#endregion
    }
}
