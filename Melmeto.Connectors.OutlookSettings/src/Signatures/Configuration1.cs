/*
 * Holds the settings of one signature policy as an Options object in the policy's property bag,
 * and keeps each policy's deployed signature name apart from the names used by the capability's
 * other policies. A name is derived from the template name in three places: when the object is
 * built from a legacy Configuration, when creation completes, and when a clone completes. Options
 * keeps a reference back to this object so that its validator can reach the policy list.
 */
using System;
using Melmeto.PolicyProcessingEngine;
using System.Windows.Forms;
using Melmeto.Data.Templates.Specialized;
using Melmeto.Connectors.OutlookSettings.UI;

namespace Melmeto.Connectors.OutlookSettings.Signatures
{
    public class Configuration1 : ConfigurationBase1, IPPEClone
    {
		public struct PropertyNames
        {
            public static readonly string Options = "Connectors.OutlookOptions.Signatures.Options";
        }

        public Configuration1()
        {

        }

		/// <summary>
		/// Tries the bare name at index 0 and "name (index)" for any higher index, then scans every
		/// Configuration1 policy of the capability. Any case-insensitive match restarts the scan at
		/// the next index. For example, if "Standard" and "standard (1)" are taken, the result is
		/// "Standard (2)".
		/// </summary>
		private string GenerateUniqueName(Policy policy, string name, int index)
		{
			string generatedName;
            if (index == 0)
				generatedName = name;
            else
				generatedName = String.Format("{0} ({1})", name, index.ToString());

			foreach (Policy p in policy.Capability.Policies)
			{
                if (p.Configuration is Configuration1)
                {
                    Options options = (p.Configuration as Configuration1).Options;
                    if (String.Compare(options.DeployedName, generatedName, true) == 0)
                    {
                        return GenerateUniqueName(policy, name, index + 1);
                    }
			    }
            }

            return generatedName;
		}

		private string GenerateUniqueName(Policy policy, string name)
		{
			return GenerateUniqueName(policy, name, 0);
		}

        public Configuration1(CapabilityConfiguration legacyConfig) : base(legacyConfig)
        {
			Configuration config = (Configuration)legacyConfig;
			this.Options = config.Options;
			this.Options.DeployedName = GenerateUniqueName(config.Policy, Template.Name);
        }

		public override void CompleteCreation()
		{
			base.CompleteCreation();
			this.Options.DeployedName = GenerateUniqueName(Policy, Template.Name);
		}

        protected override void DefineProperties()
        {
            base.DefineProperties();
            DefineProperty(PropertyNames.Options, typeof(Options), new Options(this), null);
        }

        /// <summary>
        /// Gets or sets the signatures engine configuration.
        /// </summary>
        public Options Options
        {
            get { return Properties[PropertyNames.Options].Value as Options; }
            set 
            {
                Properties[PropertyNames.Options].Value = value;
                // The back-reference is set after the value is stored so that the assigned Options
                // can reach this policy while it validates DeployedName.
                Options.Configuration = this;
            }
        }

        public override Control[] ConfigurationPanels
        {
            get
            {
                return new Control[] { new TemplatePreviewPanel(), new OptionsPanel() };
            }
        }

        #region IPPEClone Members

        void IPPEClone.CompleteClone()
        {
            base.CompleteClone();
            Options.DeployedName = GenerateUniqueName(Policy, Template.Name);
        }

        #endregion
    }
}
