/*
 * Ties the Outlook Disclaimer capability to its Resource texts and EditPanel control as a
 * serializable CapabilitySettings, adds no properties of its own and reports NoVisibility for
 * capability actions.
 */
using System;

using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.OutlookSettings.Disclaimers
{
    [Serializable]
    public class Settings : CapabilitySettings
    {
        /// <summary>
        /// One Resource per Settings object, created along with it and returned by Resources.
        /// </summary>
        private Resource _resources = new Resource();
        protected override void DefineProperties()
        {
            base.DefineProperties();
        }

        public override CapabilityResources Resources
        {
            get { return _resources; }
        }

        public override System.Windows.Forms.Control EditPanel
        {
            // Creates a new EditPanel on each read, so every caller receives a separate control.
            get { return new EditPanel(); }
        }

        public override ActionVisibility CapabilityActionVisibility
        {
            get { return ActionVisibility.NoVisibility; }
        }
    }
}
