/*
 * Represents a policy that ties a capability's configuration to condition and exception lists,
 * general info, a date pattern, a next-policy link and a feature list, all kept in the PPEObject
 * property store. Creating it with a capability builds the configuration from the capability
 * declaration and collects features. Every assignment of Capability loads condition declarations
 * into both lists: the capability's own, plus the connector's unless the capability overrides
 * them. Components keep a back-reference to the policy, which Clone and OnDeserialize restore.
 * Commit and revert events are forwarded to the configuration, and as a feature host the policy
 * sits under its capability with no children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Drawing;
using System.ComponentModel;
using System.Linq;

using Melmeto.PolicyProcessingEngine.Feature;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Encapsulates the class setting, the date period of this policy, and the Conditions and exclusions.
    /// </summary>
    [Serializable()]
    public class Policy : PPEObject, IPPEFeatureHost, IDisposable
    {

        #region Constants
        /// <summary>
        /// Keys into the property store. The Exceptions key backs the Exclusions property.
        /// Configuration is not registered in DefineProperties; the Configuration setter defines it
        /// on first assignment.
        /// </summary>
        public struct PropertyNames 
        {
            public static readonly string Configuration = "Policy.Configuration";
            public static readonly string Conditions = "Policy.Conditions";
            public static readonly string Exceptions = "Policy.Exceptions";
            public static readonly string DateApplicability = "Policy.DateApplicability";
            public static readonly string DatePattern = "Policy.DatePattern";
            public static readonly string NextPolicy = "Policy.NextPolicy";
            public static readonly string GeneralInfo = "Policy.GeneralInfo";
            public static readonly string Features = "Policy.Features";
        }
        #endregion 	


        public override object Clone()
        {
            Policy cloned = base.Clone() as Policy;

            // Capability is XmlIgnore, so it is set on the clone by hand. Its setter also loads
            // condition declarations into the clone's lists.
            cloned.Capability = this.Capability;

            // Points each component's back-reference at the clone.
            cloned.Configuration.Policy = cloned;
            cloned.Conditions.Policy = cloned;
            cloned.Exclusions.Policy = cloned;
            cloned.GeneralInfo.Policy = cloned;

            return cloned;
        }

        #region ObjectComponents

        protected override void DefineProperties()
        {
            DefineProperty(PropertyNames.GeneralInfo, typeof(PolicyGeneralInfo), new PolicyGeneralInfo());
            DefineProperty(PropertyNames.Conditions, typeof(ConditionList), new ConditionList());
            DefineProperty(PropertyNames.Exceptions, typeof(ExceptionList), new ExceptionList());
            // Defaults to null and only gets a value from serialized data. OnDeserialize then
            // converts it into DatePattern.
            DefineProperty(PropertyNames.DateApplicability, typeof(DateApplicability), null);
            DefineProperty(PropertyNames.DatePattern, typeof(NewDatePattern), new NewDatePattern());

            DefineProperty(PropertyNames.NextPolicy, typeof(NextPolicy), new NextPolicy(), null);
            DefineProperty(PropertyNames.Features, typeof(PPEObjectCollection<Feature.Feature>), new PPEObjectCollection<Feature.Feature>());
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NextPolicy NextPolicy
        {
            get { return Properties[PropertyNames.NextPolicy].Value as NextPolicy; }
            set { Properties[PropertyNames.NextPolicy].Value = value; }
        }

        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public PolicyGeneralInfo GeneralInfo
        {
            get { return Properties[PropertyNames.GeneralInfo].Value as PolicyGeneralInfo; }
            set { Properties[PropertyNames.GeneralInfo].Value = value; }
        }



        #region DateApplicability
        
        /// <summary>
        /// So the Serializer knows to deserialize this
        /// and create a DatePattern from it
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false),EditorBrowsable(EditorBrowsableState.Never)]  
        public DateApplicability DateApplicability
        {
            get { return Properties[PropertyNames.DateApplicability].Value as DateApplicability;  }
            set { Properties[PropertyNames.DateApplicability].Value = value;  }
        }

        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)] 
        public NewDatePattern DatePattern
        {
            get
            {
                return Properties[PropertyNames.DatePattern].Value as NewDatePattern;
            }
            set
            {
                Properties[PropertyNames.DatePattern].Value = value;
            }
        }

        #endregion


        #endregion

        #region PolicyComponents :: Classess / Conditions /Exceptions etc

        public Policy()
        {
            // Configuration is not bound here because it does not exist yet. The capability
            // constructor creates it from the policy, and OnDeserialize binds it.
            this.Conditions.Policy = this;
            this.Exclusions.Policy = this;
            this.GeneralInfo.Policy = this;

            // Only reverting and committed are forwarded. Both handlers dereference Configuration,
            // so it must exist before either event is raised.
            PPEObjectReverting += Policy_PPEObjectReverting;
            PPEObjectCommitted += Policy_PPEObjectCommitted;
        }

        void Policy_PPEObjectCommitted(object sender, EventArgs e)
        {
            this.Configuration.PolicyCommitted();
        }

        void Policy_PPEObjectReverting(object sender, PPEObjectRevertingEventArgs e)
        {
            this.Configuration.PolicyReverting();
        }

        /// <summary>
        /// Create the policy for a capability. Will also add all the necessary
        /// propertyDefinitions to the configuration
        /// </summary>
        public Policy(Capability capability)
            : this()
        {
            // Must come first: the setter loads condition declarations, and the configuration
            // below is built from Capability.Declaration.
            this.Capability = capability;

            // Create the configuration from the capability declaration.
            this.Configuration = Capability.Declaration.CreateConfiguration(this);

            // Features are taken from the capability's root declaration, with this policy as host.
            Features.AddRange(FeatureHelper.GetFeatures(capability.Declaration.RootDeclaration, this));
        }

        /// <summary>
        /// The parent capability to this policy
        /// </summary>
        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        
                    public Capability Capability
        {
            get { return this._capability; }
            set 
            {
                this._capability = value;
                // Runs on every assignment, so the value must be non-null and carry a Declaration.
                // When the capability does not override connector conditions, it also needs a
                // Connector with a Declaration.
                this.AddConditionDeclarations();
            }
        }
        private Capability _capability;



        /// <summary>
        /// Gets or sets the PolicyClassData for this policy.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CapabilityConfiguration Configuration
        {
            get
            {
                return Properties[PropertyNames.Configuration].Value as CapabilityConfiguration;
            }
            set
            {
                // The getter returns null until the first assignment, which defines the property
                // with the value's runtime type, so that first value must be non-null.
                if (this.IsPropertyDefined(PropertyNames.Configuration))
                    this.Properties[PropertyNames.Configuration].Value = value;
                else
                    this.DefineProperty(PropertyNames.Configuration, value.GetType(), value);
            }
        }
        #region ConditionElements

        /// <summary>
        /// Gets or sets the Condition for this policy.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ConditionList Conditions
        {
            get
            {
                return this.Properties[PropertyNames.Conditions].Value as ConditionList;
            }
            set
            {
                this.Properties[PropertyNames.Conditions].Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the Exclusions for this policy.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] 
        public ConditionList Exclusions
        {
            get
            {
                // Backed by the Exceptions key.
                return this.Properties[PropertyNames.Exceptions].Value as ConditionList;
            }
            set
            {
                this.Properties[PropertyNames.Exceptions].Value = value;                
            }
        }
               
        public PPEObjectCollection<Feature.Feature> Features
        {
            get { return Properties[PropertyNames.Features].Value as PPEObjectCollection<Feature.Feature>; }
        }


        internal ConditionDeclaration GetConditionDeclaration(Guid ConditionDeclarationId)
        {
            // Check if the capability has condition declaration. The implementation of Capability has the following priority.
            // 1. If it overrides connector condition -> Use own condition list 
            // 2. If it doesn't override connector condition -> Use connector condition list
            var conditionDeclaration = this.Capability.Declaration.ConditionDeclarations[ConditionDeclarationId];
            // Falls back to the connector's declarations when the capability has no match, without
            // checking OverrideConnectorConditions. It returns null if neither has the id.
            if (conditionDeclaration == null)
                conditionDeclaration = this.Capability.Connector.Declaration.ConditionDeclarations[ConditionDeclarationId];

            return conditionDeclaration;
        }
        #endregion
        #endregion

        public override void OnDeserialize()
        {
            // Capability must already be set, since it is not serialized. Back-references are
            // restored before the configuration's own OnDeserialize runs.
            this.AddConditionDeclarations();
            this.Conditions.Policy = this;
            this.Exclusions.Policy = this;
            this.GeneralInfo.Policy = this;

            this.Configuration.Policy = this;
            this.Configuration.OnDeserialize();

            // Need to deserialize this value
            if (this.DateApplicability != null)
            {
                // A serialized DateApplicability replaces the deserialized DatePattern with one
                // built from it.
                this.DatePattern = new NewDatePattern(this.DateApplicability);
            }

            // Base handling runs after the policy's links are restored.
            base.OnDeserialize();            
        }

        #region Helper Methods

        /// <summary>
        /// Shortcuts to the Logic of the condition and exclusion lists.
        /// </summary>
        public Logic ConditionLogic 
        {
            get{return this.Conditions.Logic;}
            set{this.Conditions.Logic = value;}
        }
        public Logic ExceptionLogic 
        {
            get{return this.Exclusions.Logic;}
            set{this.Exclusions.Logic = value;}
        }

        public System.Drawing.Icon Icon
        {
            get 
            {
                // see if there's an override icon (it will usually be null)
                System.Drawing.Icon returnvalue = this.Configuration.Icon;
                // if there is no override, then use the capability's policy icon
                if (returnvalue == null)
                    returnvalue = this.Capability.Settings.Resources.PolicyIcon;

                return returnvalue;
            }
        }
        #endregion



        /// <summary>
        /// Kills a policy
        /// </summary>
        public void Kill()
        {
            // Delegates entirely to the configuration.
            this.Configuration.Kill();
        }

        /// <summary>
        /// With OverrideConnectorConditions set, null replaces the connector's declarations, so
        /// only the capability's own are added. Otherwise both sets are added, and the same pair
        /// goes to Conditions and Exclusions.
        /// </summary>
        private void AddConditionDeclarations()
        {
            // Add all the conditions to the Condition lists so we kan transfer the text
            // info when we are going to display the policiy
            this.Conditions.AddDeclarations(this.Capability.Declaration.ConditionDeclarations,
                this.Capability.Declaration.OverrideConnectorConditions
                ? null : this.Capability.Connector.Declaration.ConditionDeclarations);

            this.Exclusions.AddDeclarations(this.Capability.Declaration.ConditionDeclarations,
                this.Capability.Declaration.OverrideConnectorConditions
                ? null : this.Capability.Connector.Declaration.ConditionDeclarations);
        }

        public void CompleteCreation()
        {
            // Just in case, most of these should already be in place
            this.TriggerUpdate();
            // The capability constructor always sets a configuration; a policy built with the
            // parameterless constructor may have none yet.
            if (this.Configuration != null)
            {
                this.Configuration.CompleteCreation();
            }
        }

        #region Implementation of IPPEFeatureHost

        FeatureVisibility IPPEFeatureHost.SupportedFeatureVisibility
        {
            // Policy visibility, with the capability as parent and an empty read-only child list
            // that is rebuilt on each read.
            get { return FeatureVisibility.Policy; }
        }

        PPEObject IPPEFeatureHost.Instance
        {
            get { return this; }
        }

        IPPEFeatureHost IPPEFeatureHost.Parent
        {
            get { return this.Capability; }
        }

        ICollection<IPPEFeatureHost> IPPEFeatureHost.Children
        {
            get
            {
                return new System.Collections.ObjectModel.ReadOnlyCollection<IPPEFeatureHost>(
                    Enumerable.Empty<IPPEFeatureHost>().ToList());
            }
        }

        #endregion

        public void Dispose()
        {
            // Disposes only the policy's features.
            if (Features != null)
            {
                foreach (var feature in Features)
                {
                    feature.Dispose();
                }
            }
        }
    }
}
