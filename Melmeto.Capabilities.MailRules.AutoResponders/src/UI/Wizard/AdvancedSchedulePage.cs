/*
 * Hosts an AdvancedScheduleForm that fills the page, and passes each wizard lifecycle step through
 * to it. Initialize builds the controls, binds the form to the first advanced schedule of the
 * policy's date pattern, initializes the form, and merges the form's property-to-control map into
 * the page's own. UIFromConfiguration, ConfigurationFromUI and LoadUI each run the base step and
 * then the same step on the form. The title and description are literal strings, not resource
 * entries.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI.Wizard;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
	/// <summary>
	/// This class represents the advanced schedule panel.
	/// </summary>
	public partial class AdvancedSchedulePage : PagePanel<Policy>, ICustomWizardPageSize
	{
		/// <summary>
		/// The components
		/// </summary>
		private IContainer components;

		/// <summary>
		/// Initializes a new instance of the <see cref="AdvancedSchedulePage"/> class.
		/// </summary>
		public AdvancedSchedulePage()
		{
		}

		/// <summary>
		/// Gets the wizard title.
		/// </summary>
		/// <value>The wizard title.</value>
		/// <seealso cref="PagePanel{Policy}.WizardTitle"/>
		public override string WizardTitle
		{
			get { return "Advanced Schedule"; }
		}

		/// <summary>
		/// Gets the wizard description.
		/// </summary>
		/// <value>The wizard description.</value>
		/// <seealso cref="PagePanel{Policy}.WizardDescription"/>
		public override string WizardDescription
		{
			get 
			{
				return "When should the policy be active?";
			}
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		/// <seealso cref="PagePanelBase.Initialize()"/>
		public override void Initialize()
		{
			InitializeComponent();
			base.Initialize();
			
			//Bind the panel to the advanced schedule
			asfAdvancedSchedule.Owner = Owner.DatePattern.AdvancedSchedules[0];
			// The form's Owner must be set before its Initialize call. Index 0 requires the date
			// pattern to already hold at least one advanced schedule.
			asfAdvancedSchedule.Initialize();

			// A one-time copy made after the form has initialized, so the page's map holds the
			// form's entries as they stand at this point.
			foreach (var item in asfAdvancedSchedule.PropertyControlMap)
			{
				PropertyControlMap.Add(item.Key, item.Value);
			}
		}

		/// <summary>
		/// Sets the UI from configuration.
		/// </summary>
		/// <param name="hint">The hint.</param>
		/// <seealso cref="PagePanelBase.UIFromConfiguration()"/>
		public override void UIFromConfiguration(UpdateHint hint)
		{
			base.UIFromConfiguration(hint);

			// The base step runs first, then the form's, and the same order holds for
			// ConfigurationFromUI and LoadUI below.
			asfAdvancedSchedule.UIFromConfiguration(hint);
		}

		/// <summary>
		/// Configurations from UI.
		/// </summary>
		/// <seealso cref="PagePanelBase.ConfigurationFromUI()"/>
		public override void ConfigurationFromUI()
		{
			base.ConfigurationFromUI();
			asfAdvancedSchedule.ConfigurationFromUI();
		}

		/// <summary>
		/// Loads the UI.
		/// </summary>
		public override void LoadUI()
		{
			base.LoadUI();
			asfAdvancedSchedule.LoadUI();
		}

		/// <summary>
		/// Gets the size of the custom page.
		/// </summary>
		/// <value>The size of the custom page.</value>
		public Size CustomPageSize
		{
			// Wider than the 640 used by the other auto-responder pages.
			get { return new Size(660, 480); }
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
