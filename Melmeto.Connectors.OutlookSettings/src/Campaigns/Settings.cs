/*
 * Ties the campaign capability's settings to its display text, its editing control and the actions
 * it offers, by overriding CapabilitySettings. Resources returns one Resource held by each
 * Settings object. EditPanel builds a fresh control on every read, so each caller receives and
 * owns its own panel.
 */
using System;
using System.Windows.Forms;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.OutlookSettings.Resources;

namespace Melmeto.Connectors.OutlookSettings.Campaigns
{
    /// <summary>
    /// The Campaign capability settings
    /// </summary>
    [Serializable()]
    public class Settings : CapabilitySettings
    {        
        /// <summary>
        /// Created with the settings object, so Resources returns the same instance for its whole
        /// lifetime.
        /// </summary>
        private Resource _resources = new Resource();

        #region overriden methods

        /// <summary>
        /// Adds no properties of its own and only runs the base definitions.
        /// </summary>
        protected override void DefineProperties()
        {
            base.DefineProperties();
        }

        #endregion

        public override CapabilityResources Resources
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
                // A new control is made each time the property is read, so callers should keep the
                // instance they get rather than read the property again.
                return new EditPanel();
            }
        }

        /// <summary>
        /// Offers only the NewPolicy action for this capability.
        /// </summary>
        public override ActionVisibility CapabilityActionVisibility
        {
            get 
            {
                return ActionVisibility.NewPolicy;    
            }
        }
        
    }

}
