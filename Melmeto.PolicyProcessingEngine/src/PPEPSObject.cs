/*
 * Base class for objects that load and save their state by running PowerShell cmdlets. Subclasses
 * register properties under a PowerShell name, optionally with a setter that builds a separate
 * save command. PSLoad runs GetCmdlet and copies each result property into the matching property,
 * searching nested PPEPSObjects as well. PSSave runs SetCmdlet with parameters built from current
 * values, and then the setter commands of modified properties. Add and Remove run their own
 * commands and clear the matching pending flag. Each operation uses the caller's runspace when one
 * is given; otherwise it creates a runspace with the required snap-ins and disposes it afterwards.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management.Automation.Runspaces;
using System.Management.Automation;
using System.Collections;
using Melmeto.DirectoryServices;
using Melmeto.Diagnostics;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Represents the root Melmeto Policy Engine object class which is Powershell-aware.
    /// This means that it can save itself to a repository or take its state from 
    /// a repository using saved simple PPEPSCmd information, using third-party snap-in cmdlets.
    /// </summary>
    public abstract class PPEPSObject : PPEObject, IPowershellSerializer
    {
        #region Predefined Cmdlets

        /// <summary>
        /// Specifies the type of an action executed at a certain moment of the object life cycle
        /// </summary>
        public delegate void Action<T>(T obj);

        /// <summary>
        /// The command to get the object from a repository.
        /// </summary>
        public abstract PPEPSCmd GetCmdlet { get; }

        /// <summary>
        /// The command to save the object to a repository.
        /// </summary>
        public abstract PPEPSCmd SetCmdlet { get; }

        #endregion Predefined Cmdlets

        #region Data
        /// <summary>
        /// Keyed by PowerShell name, this pairs each property with its optional setter; PSSave
        /// scans only these entries for setter commands.
        /// </summary>
        private Dictionary<string, PSPropertyDataHolder> _psPropertyData = new Dictionary<string, PSPropertyDataHolder>();
        /// <summary>
        /// Holds the same keys as _psPropertyData; FindPSProperty checks this map first.
        /// </summary>
        private Dictionary<string, PPEProperty> _psProperties = new Dictionary<string, PPEProperty>();

        private Dictionary<string, PSPropertyDataHolder> PSPropertyData { get { return _psPropertyData; } }

        [XmlIgnore]
        public Dictionary<string, PPEProperty> PSProperties { get { return _psProperties; } }

        #endregion Data

        #region Overridable Cmdlets

        /// <summary>
        /// Provides the command to add the object to a repository.
        /// </summary>
        public virtual PPEPSCmd AddCmdlet { get { return null; } }

        /// <summary>
        /// Provides the command to removee the object from a repository.
        /// </summary>
        public virtual PPEPSCmd RemoveCmdlet { get { return null; } }

        /// <summary>
        /// Returns a collection of names of third-party snap-ins required to communicate 
        /// with the repository.
        /// </summary>
        public virtual IEnumerable<string> RequiredSnapIns { get { return null; } }

        #endregion Overridable Cmdlets

        /// <summary>
        /// Defines the property corresponding to the particular Powershell parameter
        /// with additional configuration overload.
        /// For more informarion on the arguments, see <see cref="PPEProperty"/>.
        /// This overload sets the property setter.
        /// </summary>
        /// <seealso cref="PPEProperty"/>>
         protected void DefinePSProperty(string name, string PSName, System.Type type, object value, PSSetter setter, Validator validator, Validator strongValidator, PPEProperty.PPEPropertyChangedHandler propertyChangedCallback)
        {
            // DefineProperty must run first because the next two lines read the new entry back
            // from Properties by name. Reusing a PSName overwrites the earlier mapping through the
            // indexer instead of throwing.
            this.DefineProperty(name, type, value, validator, strongValidator, propertyChangedCallback);
            this.PSPropertyData[PSName] = new PSPropertyDataHolder(this.Properties[name], setter);
			this.PSProperties[PSName] = this.Properties[name];
        }

        protected void DefinePSProperty(string name, string PSName, System.Type type, object value, PSSetter setter, Validator validator, Validator strongValidator)
        {
            this.DefinePSProperty(name, PSName, type, value, setter, validator, strongValidator, null);
        }

        protected void DefinePSProperty(string name, string PSName, System.Type type, object value, PSSetter setter = null, Validator validator = null)
        {
            this.DefinePSProperty(name, PSName, type, value, setter, validator, null);
        }

        protected void DefinePSProperty(string name, string PSName, System.Type type, object value, PSSetter setter)
        {
            this.DefinePSProperty(name, PSName, type, value, setter, null);
        }

        protected void DefinePSProperty(string name, string PSName, System.Type type, object value)
        {
            this.DefinePSProperty(name, PSName, type, value, null);

        }
        /// <summary>
        /// Every shorter overload funnels into the eight-argument form, passing null for each
        /// omitted setter, validator, callback and initial value.
        /// </summary>
        protected void DefinePSProperty(string name, string PSName, System.Type type)
        {
            this.DefinePSProperty(name, PSName, type, null);

        }

        /// <summary>
        /// List properties are registered without a setter, so they reach the repository only as
        /// parameters of the set command.
        /// </summary>
        protected void DefinePSListProperty<T>(string name, string PSName, Validator validator, Validator strongValidator, PPEProperty.PPEPropertyChangedHandler propertyChangedCallback) where T : class
        {
            this.DefineListProperty<T>(name, validator, strongValidator, propertyChangedCallback);
            this.PSPropertyData[PSName] = new PSPropertyDataHolder(this.Properties[name],null);
            this.PSProperties[PSName] = this.Properties[name];
        }

        protected void DefinePSListProperty<T>(string name, string PSName, Validator validator, Validator strongValidator) where T : class
        {
            this.DefinePSListProperty<T>(name, PSName, validator, strongValidator, null);

        }

        protected void DefinePSListProperty<T>(string name, string PSName, Validator validator) where T : class
        {
            this.DefinePSListProperty<T>(name, PSName, validator, null);
        }

        protected void DefinePSListProperty<T>(string name, string PSName ) where T : class
        {
            this.DefinePSListProperty<T>(name, PSName, null);

        }
        /// <summary>
        /// The first snap-in that reports an exception stops the setup, and that exception is
        /// thrown. The caller owns the opened runspace; the finally blocks below dispose it only
        /// when no parent runspace was passed.
        /// </summary>
        private Runspace GetRunspace()
        {
            RunspaceConfiguration runspaceConfiguration = RunspaceConfiguration.Create();
            if (RequiredSnapIns != null)
            {
                PSSnapInException snapInException;
                foreach (string snapInName in RequiredSnapIns)
                {
                    snapInException = null;
                    runspaceConfiguration.AddPSSnapIn(snapInName, out snapInException);
                    if (snapInException != null)
                    {
                        throw snapInException;
                    }
                }
            }
            Runspace runspace = RunspaceFactory.CreateRunspace(runspaceConfiguration);
            runspace.Open();
            return runspace;
        }

        public void Clear()
        {
        }

        #region Load PS Helpers
        /// <summary>
        /// Depth-first search: this object's PowerShell names are checked first, then each nested
        /// PPEPSObject property in Properties order, recursively. The first match wins, so an outer
        /// "Name" hides a child's "Name". Returns null when nothing matches.
        /// </summary>
        private PPEProperty FindPSProperty(PPEPSObject psObject, string name)
        {
            if (psObject.PSProperties.ContainsKey(name))
            {
                return psObject.PSProperties[name];
            }
            else
            {
                foreach (PPEProperty property in psObject.Properties.Values)
                {
                    if (property.IsPPEObject && property.PPEObject is PPEPSObject)
                    {
                        PPEProperty realProperty = FindPSProperty(property.PPEObject as PPEPSObject, name);
                        if (realProperty != null)
                        {
                            return realProperty;
                        }
                    }
                }
            }
            return null;
        }

        private PPEProperty FindPSProperty(string name)
        {
            return FindPSProperty(this, name);
        }
        
        /// <summary>
        /// Every returned object is applied in turn, so when several results share a name, the last
        /// one's value stays. Names that match no property are ignored. Collection properties
        /// refill from the value, and a null scalar resets the property to its DefaultValue.
        /// </summary>
        private void CollectResults(Collection<PSObject> commandResults)
        {
            //Expecting one result
            //Save the result properties to this object properties
            foreach (PSObject psResult in commandResults)
            {
                foreach (PSPropertyInfo psResultPropertyInfo in psResult.Properties)
                {
                    PPEProperty prop = FindPSProperty(psResultPropertyInfo.Name);
                    if (prop != null )
                    {
                        if (prop.IsEnumerable)
                        {
                            prop.InitializeFromCollection((ICollection) psResultPropertyInfo.Value);
						}
                        else if (psResultPropertyInfo.Value == null) {
                            prop.Value = prop.DefaultValue;
                        } else {
                            prop.Value = psResultPropertyInfo.Value;
						}
                    }
                }
            }
        }

        /// <summary>
        /// A parameter is added only when its name maps to a property whose value is non-null and
        /// is not an empty string. For example, Parameters {"Identity","Description"} with
        /// Description "" yields only -Identity. List properties are sent as string arrays and
        /// scalars as their raw value.
        /// </summary>
        private Command CreateCommand(PPEPSCmd cmdlet)
        {
            Command toReturn = new Command(cmdlet.Name);
            if (cmdlet.Parameters != null)
            {
                PPEProperty property;
                foreach (string paramName in cmdlet.Parameters)
                {
                    property = FindPSProperty(paramName);
                    //Only pass if this is not null or empty
                    if (property != null && property.Value != null)
                    {
                        if ((property.Value is string && !string.IsNullOrEmpty((string) property.Value)) || !(property.Value is string))
                        {
                            if (property.IsEnumerable)
                            {
                                toReturn.Parameters.Add(paramName, property.ToStringArray());
                            }
                            else
                            {
                                toReturn.Parameters.Add(paramName, property.Value);
                            }
                        }
                    }
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Children are saved with deep set to true, so the whole nested tree is saved through this
        /// runspace and operation.
        /// </summary>
        private void SavePSChildren(Runspace runspace, bool modifiedOnly, Operation operation)
        {
            foreach (PPEProperty property in Properties.Values)
            {
                if (property.IsPPEObject && property.PPEObject is IPowershellSerializer)
                {
                    ((IPowershellSerializer)property.PPEObject).PSSave(runspace, modifiedOnly, true, operation);
                }
            }
        }
        #endregion Load PS Helpers

        #region Save PS Helpers
        /// <summary>
        /// True when any set-command parameter maps to a property flagged Modified, or to one
        /// holding a nested object flagged Modified. Changes to properties that are not named as
        /// parameters don't count here.
        /// </summary>
        private bool ArePropertiesModified(PPEPSCmd cmd)
        {
            bool toReturn = false;
            if (cmd.Parameters != null)
            {
                PPEProperty property;
                foreach (string paramName in cmd.Parameters)
                {
                    property  = FindPSProperty(paramName);
                    // A parameter name that matches no property gives null here and is skipped.
                    if (property == null)
                    {
                        continue;
                    }
                    if (property.Modified)
                    {
                        toReturn = true;
                        break;
                    }
					if (property.IsPPEObject && property.PPEObject.Modified)
					{
						toReturn = true;
					}

                }
            }
            return toReturn;
        }

        /// <summary>
        /// Looks only at properties registered with a setter. These decide whether the setter
        /// commands in PSSave run, independently of the set command's parameters.
        /// </summary>
        private bool ArePPEPSPropertiesWithSetterModified()
        {
            bool toReturn = false;
            foreach (PSPropertyDataHolder propertyData in this.PSPropertyData.Values)
            {
                if (propertyData.Setter != null)
                {
                    if (propertyData.Property.Modified)
                    {
                        toReturn = true;
                        break;
                    }
                }
            }
            return toReturn;
        }
        #endregion Save PS Helpers

        public void PSSave(Runspace parentRunspace, bool modifiedOnly, bool deep, Operation operation)
        {
            PPEPSCmd cmd = SetCmdlet;
            bool propertiesModified = cmd != null && ArePropertiesModified(cmd);
            bool propertiesWithSetterModified = ArePPEPSPropertiesWithSetterModified();
            // Objects pending Add or Remove are skipped, as are classes whose SetCmdlet is null.
            // With modifiedOnly true, nothing runs unless a set-command parameter or a setter
            // property has changed.
            if (!Added && !Removed && cmd != null && (!modifiedOnly || propertiesModified || propertiesWithSetterModified))
            {
                // A runspace created here is owned by this call and disposed in the finally block
                // below.
                Runspace runspace = parentRunspace != null ? parentRunspace : GetRunspace();
                try
                {
                    // Child objects are saved only when the set command ran; with modifiedOnly
                    // false the command and the children run even if nothing changed.
                    if (!modifiedOnly || propertiesModified)
                    {
                        using (Pipeline pipeline = runspace.CreatePipeline())
                        {
                            pipeline.Commands.Add(CreateCommand(cmd));
                            PowershellHelper.RunCmdlet(pipeline, operation);
                            PowershellHelper.CheckPSError(pipeline);
                        }
                        if (deep)
                        {
                            SavePSChildren(runspace, modifiedOnly, operation);
                        }
                    }

                    // Setter commands can run even when the set command was skipped, for example
                    // when modifiedOnly is true and only a setter property changed. Each setter
                    // delegate is called at save time, so its command is built from current
                    // values.
                    if (propertiesWithSetterModified)
                    {
                        foreach (PSPropertyDataHolder propertyData in this.PSPropertyData.Values)
                        {
                            if (propertyData.Setter != null && propertyData.Property.Modified)
                            {
                                // Each setter gets its own pipeline, which is disposed in the
                                // finally block whether or not its command fails.
                                Pipeline setterPipeline = runspace.CreatePipeline();
                                try
                                {
                                    setterPipeline.Commands.Add(CreateCommand(propertyData.Setter()));
                                    PowershellHelper.RunCmdlet(setterPipeline, operation);
                                    PowershellHelper.CheckPSError(setterPipeline);
                                }
                                finally
                                {
                                    if (setterPipeline != null)
                                    {
                                        setterPipeline.Dispose();
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // A parent runspace stays open so that siblings and children can keep using
                    // it.
                    if (parentRunspace == null)
                    {
                        runspace.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Each nested serializer is loaded deeply in the same runspace, after this object's own
        /// results have been applied.
        /// </summary>
        private void LoadPSChildren(Runspace runspace, Operation operation)
        {
            foreach (PPEProperty property in Properties.Values)
            {
                if (property.IsPPEObject && property.PPEObject is IPowershellSerializer)
                {
                    ((IPowershellSerializer)property.PPEObject).PSLoad(runspace, true, operation);
                }
            }
        }

        #region IPowershellSerializer Members
        /// <summary>
        /// Runs AddCmdlet and copies the returned properties into this object. Added is cleared
        /// only after the error check, so an exception from the pipeline leaves it set and PSSave
        /// keeps skipping the object.
        /// </summary>
        public void Add(Runspace parentRunspace, Operation operation)
        {
            Runspace runspace = parentRunspace != null ? parentRunspace : GetRunspace();
            try
            {
                using (Pipeline pipeline = runspace.CreatePipeline())
                {
                    pipeline.Commands.Add(CreateCommand(this.AddCmdlet));
                    Collection<PSObject> powershellResult = PowershellHelper.RunCmdlet(pipeline, operation);
                    CollectResults(powershellResult);
                    PowershellHelper.CheckPSError(pipeline);
                    this.Added = false;
                }
            }
            finally
            {
                if (parentRunspace == null)
                {
                    runspace.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs RemoveCmdlet and collects no results; Removed is cleared only if the run and the
        /// error check return normally.
        /// </summary>
        public void Remove(Runspace parentRunspace, Operation operation)
        {
            Runspace runspace = parentRunspace != null ? parentRunspace : GetRunspace();
            try
            {
                using (Pipeline pipeline = runspace.CreatePipeline())
                {
                    pipeline.Commands.Add(CreateCommand(this.RemoveCmdlet));
                    PowershellHelper.RunCmdlet(pipeline, operation);
                    PowershellHelper.CheckPSError(pipeline);
                    this.Removed = false;
                }
            }
            finally
            {
                if (parentRunspace == null)
                {
                    runspace.Dispose();
                }
            }
        }

        /// <summary>
        /// Does nothing when GetCmdlet is null. Unlike Add, errors are checked before results are
        /// copied, and OnPSLoaded runs last, after any deep child loads.
        /// </summary>
        public void PSLoad(Runspace parentRunspace, bool deep, Operation operation)
        {
            PPEPSCmd cmd = GetCmdlet;
            if (cmd != null)
            {
                Runspace runspace = parentRunspace != null ? parentRunspace : GetRunspace();
                try
                {
                    using (Pipeline pipeline = runspace.CreatePipeline())
                    {
                        pipeline.Commands.Add(CreateCommand(cmd));
                        Collection<PSObject> powershellResult = PowershellHelper.RunCmdlet(pipeline, operation);
                        PowershellHelper.CheckPSError(pipeline);
                        CollectResults(powershellResult);
                        if (deep)
                        {
                            LoadPSChildren(runspace, operation);
                        }
                        OnPSLoaded();
                    }
                }
                finally
                {
                    if (parentRunspace == null)
                    {
                        runspace.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// These four interface hooks are empty, and none of the load or save paths here calls
        /// them.
        /// </summary>
        public void Preload()
        {
        }

        public void Presave()
        {
        }

        public void Postload()
        {
        }

        public void Postsave()
        {
        }

        /// <summary>
        /// Override point called at the end of each PSLoad that gets past the error check.
        /// </summary>
        public virtual void OnPSLoaded()
        {
        }

        public virtual bool IsValid
        {
            get { return true; }
        }

        /// <summary>
        /// While this is true, PSSave skips the object; Add resets it after its command succeeds.
        /// </summary>
        public bool Added { get; set; }

        public bool Removed { get; set; }
        #endregion IPowershellSerializer Members
    }
}
