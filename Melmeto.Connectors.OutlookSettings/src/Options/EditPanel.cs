/*
 * A console panel with one check box that turns the capability's Outlook options policies on or
 * off. Initialize creates the controls and registers the box under the Enabled property name.
 * UIFromConfiguration copies Settings.Enabled into the box, and both its change event and
 * ConfigurationFromUI write it back. Owner must be set first, since Settings, Icon and PanelOwner
 * all read through Owner.Settings.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Connectors.OutlookSettings.Options;
using Melmeto.Console;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.OutlookSettings.Options
{
    public partial class EditPanel : UserControl, IMelmetoConsolePanel<Capability>
    {
        private Capability _owner;
       
        private Dictionary<string,Control> _propertyControlMap = new Dictionary<string, Control>();
        private ConsoleActionList _consoleActionList = new ConsoleActionList();
        

        public EditPanel()
        {
			
		}
		/// <summary>
		/// Resolves to null when the capability's settings are not a Settings.
		/// </summary>
		private Settings Settings
		{
			get { return PanelOwner as Settings; }
		}
		public void LoadUI()
        {
        }

        /// <summary>
        /// Must precede UIFromConfiguration, because the check box only exists after
        /// InitializeComponent.
        /// </summary>
        public void Initialize()
        {
            InitializeComponent();

            PropertyControlMap[CapabilitySettings.PropertyNames.Enabled] = cbEnabled;
            
            generalLabel.Image = Melmeto.Console.Resources.Icons.Preferences.ToSmallBitmap();
        }
        public void UIFromConfiguration(UpdateHint hint)
        {
            // Raises CheckedChanged when the value differs, which stores the same value straight
            // back.
            this.cbEnabled.Checked = this.Settings.Enabled;
        }

        public void ConfigurationFromUI()
        {
			
            // Repeats what cbEnabled_CheckedChanged already stored, so either path leaves Enabled
            // matching the box.
            this.Settings.Enabled = this.cbEnabled.Checked;
        }

        public Capability Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        public Dictionary<string,Control> PropertyControlMap
        {
            get { return _propertyControlMap; }
        }

		public ConsoleActionList Actions
        {
            get { return _consoleActionList; }
        }
		public string TabCaption
		{
			get { return "Settings"; }
		}
		public string WizardTitle
		{
			get { return TabCaption; }
		}

		public string WizardDescription
        {
            get { return ""; }
        }

        public Icon Icon
        {
            // Reads from the owner's Settings resources rather than the console's shared icons, so
            // it needs Owner set.
            get { return this.Settings.Resources.PreferencesPolicyIcon; }
        }
        public PPEObject PanelOwner
        {
			get { return Owner.Settings; }
        }

		private void cbEnabled_CheckedChanged(object sender, System.EventArgs e)
		{
			Settings.Enabled = cbEnabled.Checked;
		}
    }
}
