/*
 * Keeps a typed collection in step with a PowerShell cmdlet and tracks the net additions and
 * removals to write back later. PSLoad builds a command from GetCmdlet, with parameter values
 * taken from the collection's PowerShell-mapped properties, and runs it in a runspace. It then
 * turns each result object into an element through CreateNewElement. While monitoring is on, the
 * collection's add and remove events feed two pending lists, _objectsAdded and _objectsRemoved.
 * PSSave replays those lists against PowerShell, optionally after saving every element. Loading
 * switches monitoring off, so that loaded elements are not counted as user additions, and restores
 * it afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management.Automation.Runspaces;
using System.Management.Automation;

using System.Linq;

using PSObject = System.Management.Automation.PSObject;
using PSMemberInfo = System.Management.Automation.PSMemberInfo;
using PSPropertyInfo = System.Management.Automation.PSPropertyInfo;
using Melmeto.Diagnostics;

namespace Melmeto.PolicyProcessingEngine
{
    public abstract class PPEPSObjectCollection<T>: PPEObjectCollection<T>, IPowershellMonitor, IPowershellSerializer where T: PPEPSObject
	{
        #region Private fields

        /// <summary>
        /// Maps PowerShell property names to the same PPEProperty instances held in Properties;
        /// CreateCommand reads it to build cmdlet parameters.
        /// </summary>
        Dictionary<string, PPEProperty> _PSProperties;
		#endregion //Private fields

		#region Lifecycle

        protected PPEPSObjectCollection()
        {
            _PSProperties = new Dictionary<string, PPEProperty>();
        }

		#endregion //Lifecycle

		#region Abstract members

        public abstract PPEPSCmd GetCmdlet { get; }

		#endregion //Abstract members

		#region Non-public virtual members

		protected abstract T CreateNewElement(Dictionary<string, object> properties);

        /// <summary>
        /// Null by default, which means GetRunspace adds no snap-ins.
        /// </summary>
        public virtual IEnumerable<string> RequiredSnapIns
        {
            get { return null; }
        }

		#endregion //Non-public virtual members

		#region Helpers

		/// <summary>
		/// Builds and opens a new runspace; the caller owns it and must dispose it. Any warning
		/// raised while adding a snap-in is thrown, so one snap-in that fails to load stops the
		/// whole load or save.
		/// </summary>
		Runspace GetRunspace()
		{
			RunspaceConfiguration config = RunspaceConfiguration.Create();
            IEnumerable<string> requiredSnapins = RequiredSnapIns;

            if (requiredSnapins != null)
            {
                PSSnapInException warning;

                foreach (string snapin in RequiredSnapIns)
                {
                    warning = null;
                    config.AddPSSnapIn(snapin, out warning);

                    if (warning != null)
                        throw warning;
                }
            }

			Runspace newRunspace = RunspaceFactory.CreateRunspace(config);
			newRunspace.Open();

			return newRunspace;
		}

		/// <summary>
		/// Adds elements to the collection through Add, so its caller must switch monitoring off
		/// first or each loaded element is recorded as a pending addition.
		/// </summary>
		void CollectResults(Collection<PSObject> commandResults)
		{

			Dictionary<string, object> properties;
			T newObject;

			foreach (PSObject result in commandResults)
			{
				// Every property of the result is passed to CreateNewElement, whether or not it is
				// mapped; keys are compared ignoring case.
				properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

				foreach (PSPropertyInfo property in result.Properties)
					properties[property.Name] = property.Value;

				newObject = CreateNewElement(properties);

				// After construction, only the properties the new element maps in its own
				// PSProperties are overwritten from the result; a null result value resets the
				// property to its DefaultValue rather than storing null.
				foreach (PSPropertyInfo resultProperty in result.Properties)
                {
                    if (newObject.PSProperties.ContainsKey(resultProperty.Name))
                    {
                        // Enumerable properties are filled from the raw value cast to ICollection,
                        // which throws for a value that is not a collection.
                        if (newObject.PSProperties[resultProperty.Name].IsEnumerable)
                        {
                            newObject.PSProperties[resultProperty.Name].InitializeFromCollection((ICollection)resultProperty.Value);
                        }
                        else if (resultProperty.Value == null)
                        {
                            newObject.PSProperties[resultProperty.Name].Value =
                                newObject.PSProperties[resultProperty.Name].DefaultValue;
                        }
                        else
                        {
                            newObject.PSProperties[resultProperty.Name].Value = resultProperty.Value;
                        }
                    }
                }

                newObject.OnPSLoaded();

                // Elements that report themselves invalid after OnPSLoaded are dropped without any
                // error.
                if (newObject.IsValid)
                    Add(newObject);
			}
		}

		/// <summary>
		/// Each name in cmdlet.Parameters must be a key of PSProperties, or the dictionary indexer
		/// throws KeyNotFoundException. Enumerable properties are passed as a string array; all
		/// others are passed as their raw value.
		/// </summary>
		Command CreateCommand(PPEPSCmd cmdlet)
		{
			Command command = new Command(cmdlet.Name);

            if (cmdlet.Parameters != null)
            {
                foreach (string parameter in cmdlet.Parameters)
                {
                    if (PSProperties[parameter].IsEnumerable)
                    {
                        command.Parameters.Add(parameter, PSProperties[parameter].ToStringArray());
                    }
                    else
                    {
                        command.Parameters.Add(parameter, PSProperties[parameter].Value);
                    }                    
                }
            }

			return command;
        }

        private enum ModificationType
		{
			None,
			Added,
			Deleted,
			Modified
		}

		#endregion //Helpers

		#region IPowershellObjectLoader Members

		public void PSLoad(Runspace parentRunspace, bool deep, Operation operation)
		{	

			// A runspace supplied by the caller is reused and left open; only one created here is
			// disposed in the finally block.
			Runspace runspace = parentRunspace == null ? GetRunspace() : parentRunspace;
            // Records the monitoring state so that the finally block can restore it, even when the
            // cmdlet fails.
            bool monitor = Monitoring;

            try
            {

				// Monitoring must be off before Clear, or clearing would queue every existing
				// element as a removal.
				Unmonitor();
				Clear();
				// The pending lists are emptied so that the freshly loaded contents become the new
				// baseline with no outstanding changes.
				_objectsAdded.Clear();
				_objectsRemoved.Clear();

				using (Pipeline executionPipeline = runspace.CreatePipeline())
				{
					executionPipeline.Commands.Add( CreateCommand(GetCmdlet) );
					Collection<PSObject> results = PowershellHelper.RunCmdlet(executionPipeline, operation);

                    // Errors are checked only after the results have been collected from the run
                    // and before any element is created from them.
                    PowershellHelper.CheckPSError(executionPipeline);

                    CollectResults(results);
				}
				
			}
			finally
			{
				if (parentRunspace == null)
					runspace.Dispose();

                if (monitor)
                    Monitor();
			}
		}

		/// <summary>
		/// Cancels a pending removal for any element that is still in the collection, so PSSave
		/// will not delete it.
		/// </summary>
		public virtual void Presave()
		{
			foreach (PPEPSObject ppeObject in this)
				if (_objectsRemoved.Contains(ppeObject))
				{
					ppeObject.Removed = false;
					_objectsRemoved.Remove(ppeObject);
				}
		}

        public virtual void Preload()
        {
            Clear();
        }

        public virtual void Postload()
        {
        }

        public virtual void Postsave()
        {
        }

		void RemoveOldObjects(Runspace runspace, Operation operation)
		{
			foreach (PPEPSObject ppeObject in _objectsRemoved)
				ppeObject.Remove(runspace, operation);
		}

		void AddNewObjects(Runspace runspace, Operation operation)
		{
			foreach (PPEPSObject ppeObject in _objectsAdded)
				ppeObject.Add(runspace, operation);
            
		}

		/// <summary>
		/// With modifiedOnly set, an unmodified collection returns at once without opening a
		/// runspace.
		/// </summary>
		public void PSSave(Runspace parentRunspace, bool modifiedOnly, bool deep, Operation operation)
		{
			if (!Modified && modifiedOnly)
				return;

			Runspace runspace = parentRunspace == null ? GetRunspace() : parentRunspace;

			try
			{

				if (deep)
				{
					using (Pipeline saveElementsPipeline = runspace.CreatePipeline())
					{
                        foreach (PPEPSObject ppeObject in this)
                            ppeObject.PSSave(runspace, modifiedOnly, deep, operation);
					}
				}

				// All pending removals run before all pending additions, each through the
				// element's own Remove or Add call on the same runspace.
				RemoveOldObjects(runspace, operation);
				AddNewObjects(runspace, operation);
			}
			finally
			{
				if (parentRunspace == null)
					runspace.Dispose();
			}
		}
		#endregion //IPowershellObjectLoader Members

        #region PS Monitor
		
        public PPEObjectCollection<PPEPSObject> _objectsRemoved =
			new PPEObjectCollection<PPEPSObject>();
		public PPEObjectCollection<PPEPSObject> _objectsAdded =
			new PPEObjectCollection<PPEPSObject>();

		#region IPowershellMonitor Members

        /// <summary>
        /// Setting Modified to false also empties both pending lists, so marking the collection as
        /// saved discards its tracked changes.
        /// </summary>
        public override bool Modified
        {
            get
            {
                return base.Modified;
            }
            set
            {
                base.Modified = value;

                if (!Modified)
                {
                    _objectsAdded.Clear();
                    _objectsRemoved.Clear();
                }
            }
        }

		protected Dictionary<string, PPEProperty> PSProperties
		{
			get { return _PSProperties; }
		}

		
		/// <summary>
		/// The ordinary property is defined first and the PowerShell name is then mapped to that
		/// same instance, so changes through either name affect one value. A duplicate PSName
		/// throws, but only after DefineProperty has already run.
		/// </summary>
		protected void DefinePSProperty(string name, string PSName, Type type, object value,
			Validator validator, Validator strongValidator, 
			PPEProperty.PPEPropertyChangedHandler propertyChangedCallback)
		{
			DefineProperty(name, type, value, validator, strongValidator, propertyChangedCallback);

			if (PSProperties.ContainsKey(PSName))
                throw new InvalidOperationException("Property already defined");

            PSProperties[PSName] = Properties[name];
            
		}

		public bool Monitoring
		{
			get;
			private set;
		}

		/// <summary>
		/// The Monitoring flag makes Monitor and Unmonitor safe to call repeatedly; without it the
		/// handlers could be subscribed twice and record each change twice.
		/// </summary>
		public void Monitor()
		{
			if (Monitoring)
				return;

			ObjectAdded += PPEPSObjectCollection_ObjectAdded;
			ObjectRemoved += PPEPSObjectCollection_ObjectRemoved;
            RangeRemoved += PPEPSObjectCollection_RangeRemoved;

			Monitoring = true;
        }

        /// <summary>
        /// A range removal is handled as one RemoveObject call per element.
        /// </summary>
        void PPEPSObjectCollection_RangeRemoved(object sender, PPECollectionRangeEventArgs<T> eventArgs)
        {
            foreach (T element in eventArgs.Items)
            {
                PPEPSObject ppeObject = (PPEPSObject)element;
                RemoveObject(ppeObject);
            }
        }

		/// <summary>
		/// Records the net change: re-adding an element that is pending removal cancels that
		/// removal instead of queuing an addition. Example: remove X, then add X, and both lists
		/// end up without X.
		/// </summary>
		void AddObject(PPEPSObject ppeObject)
		{
			if (_objectsRemoved.Contains(ppeObject))
			{
				ppeObject.Removed = false;
				_objectsRemoved.Remove(ppeObject);
			}
			else
			{
				_objectsAdded.Add(ppeObject);
				ppeObject.Added = true;
			}
		}

		/// <summary>
		/// Mirror of AddObject: removing an element that is still pending addition cancels the
		/// addition, so an element added and then removed before saving causes no PowerShell call.
		/// </summary>
		void RemoveObject(PPEPSObject ppeObject)
		{
			if (_objectsAdded.Contains(ppeObject))
            {
				ppeObject.Added = false;
				_objectsAdded.Remove(ppeObject);
			}
			else
            {
				_objectsRemoved.Add(ppeObject);
				ppeObject.Removed = true;
			}
		}

        void PPEPSObjectCollection_ObjectRemoved(object sender, PPECollectionChangeEventArgs eventArgs)
        {
            RemoveObject((PPEPSObject)eventArgs.Object);
        }

		void PPEPSObjectCollection_ObjectAdded(object sender, PPECollectionChangeEventArgs eventArgs)
		{
			AddObject((PPEPSObject)eventArgs.Object);
        }

		public void Unmonitor()
		{
			if (!Monitoring)
				return;

			ObjectAdded -= PPEPSObjectCollection_ObjectAdded;
            ObjectRemoved -= PPEPSObjectCollection_ObjectRemoved;
            RangeRemoved -= PPEPSObjectCollection_RangeRemoved;

			Monitoring = false;
		}
		#endregion //IPowershellMonitor Members

        #endregion //PS Monitor
	}
}
