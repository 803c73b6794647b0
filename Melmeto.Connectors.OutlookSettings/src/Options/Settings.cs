/*
 * Adds the options capability's resources, edit panel and action visibility to the base capability
 * settings. DefineProperties defines nothing beyond what the base class does. Each EditPanel read
 * builds a new panel, while Resources always returns the one instance created with the object.
 */
using System;
using System.Windows.Forms;

using Melmeto.Common;
using Melmeto.Common.UI;
using Melmeto.Console;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.OutlookSettings.Options
{
    [Serializable]
    public class Settings : CapabilitySettings
    {
        private Resource _resources = new Resource();
        #region Overrides

        protected override void DefineProperties()
        {
            base.DefineProperties();
        }
        #endregion

        #region Properties

        public override Melmeto.PolicyProcessingEngine.CapabilityResources Resources
        {
            get
            {
                return _resources;
            }
        }
  

        public override Control EditPanel
        {
            get
            {
                return new EditPanel();
            }
        }
        public override ActionVisibility CapabilityActionVisibility
        {
            get
            {
                return ActionVisibility.NoVisibility;
            }
        }
		#endregion
	}
}
