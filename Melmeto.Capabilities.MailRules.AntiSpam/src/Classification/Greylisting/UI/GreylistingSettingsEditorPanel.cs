/*
 * Edits the greylisting settings on a console page: UIFromConfiguration copies the five settings
 * into two integer inputs and three text boxes, and each control's change handler writes its value
 * straight back to the settings object as the user edits. ConfigurationFromUI copies all five
 * controls back at once. The isUpdating flag is shared between the load and the handlers so that
 * filling the controls does not echo values back into the settings.
 */
using System;
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Common.UI;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI.Editors;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Greylisting.UI
{
	public partial class GreylistingSettingsEditorPanel : PagePanel<ClassificationProvider>
	{
		/// <summary>
		/// True only while UIFromConfiguration fills the controls. Setting Value or Text raises the
		/// change events, and the handlers return early while this flag is set.
		/// </summary>
		private bool isUpdating;

		private GreylistingSettings GreylistingSettings
		{
			get
			{
				// The settings come from the owning filter, and the cast fails if Owner is not a
				// GreylistingFilter.
				return ((GreylistingFilter)Owner).GreylistingSettings;
			}
		}

		public override string TabCaption
		{
			get
			{
				return "Settings";
			}
		}

		public override System.Drawing.Icon Icon
		{
			get
			{
				return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof(Icons), "Greylisting")));
			}
		}

		public override void Initialize()
		{
			base.Initialize();
			// InitializeComponent must run before the map is filled, because it creates the
			// controls that are added to it.
			InitializeComponent();

			// Links each key from GreylistingSettings.PropertyNames to the control that edits that
			// property.
			PropertyControlMap.Add(GreylistingSettings.PropertyNames.MaxVerifiedEntries, iiMaxVerified);
			PropertyControlMap.Add(GreylistingSettings.PropertyNames.MaxUnverifiedEntries, iiMaxUnverified);
			PropertyControlMap.Add(GreylistingSettings.PropertyNames.InitialBlockingPeriod, blockPeriodEditor);
			PropertyControlMap.Add(GreylistingSettings.PropertyNames.VerifiedExpirationTime, validSendersLifetimeEditor);
			PropertyControlMap.Add(GreylistingSettings.PropertyNames.UnverifiedExpirationTime, unverifiedSenderLifetimeEditor);

			greylistingSettingsHeaderLabel.Image = IconLibrary.ToSmallBitmap(global::Melmeto.Capabilities.MailRules.AntiSpam.Resources.Icons.Greylisting);
		}

		public override PPEObject PanelOwner
		{
			get
			{
				return GreylistingSettings;
			}
		}

		public override void UIFromConfiguration(UpdateHint hint)
		{
			base.UIFromConfiguration(hint);
			isUpdating = true;

			iiMaxVerified.Value = GreylistingSettings.MaxVerifiedEntries;
			iiMaxUnverified.Value = GreylistingSettings.MaxUnverifiedEntries;
			blockPeriodEditor.Text = GreylistingSettings.InitialBlockingPeriod.ToString();
			validSendersLifetimeEditor.Text = GreylistingSettings.VerifiedExpirationTime.ToString();
			unverifiedSenderLifetimeEditor.Text = GreylistingSettings.UnverifiedExpirationTime.ToString();

			// Cleared only after all five assignments, so later user edits reach the settings
			// again.
			isUpdating = false;
		}

		public override void ConfigurationFromUI()
		{
			base.ConfigurationFromUI();

			GreylistingSettings.MaxVerifiedEntries = iiMaxVerified.Value;
			GreylistingSettings.MaxUnverifiedEntries = iiMaxUnverified.Value;
			GreylistingSettings.InitialBlockingPeriod = blockPeriodEditor.Text;
			GreylistingSettings.VerifiedExpirationTime = validSendersLifetimeEditor.Text;
			GreylistingSettings.UnverifiedExpirationTime = unverifiedSenderLifetimeEditor.Text;
		}

		private void iiMaxVerified_ValueChanged(object sender, EventArgs e)
		{
			if (isUpdating) return;

			GreylistingSettings.MaxVerifiedEntries = iiMaxVerified.Value;
		}

		private void iiMaxUnverified_ValueChanged(object sender, EventArgs e)
		{
			if (isUpdating) return;

			GreylistingSettings.MaxUnverifiedEntries = iiMaxUnverified.Value;
		}

		/// <summary>
		/// The text is written on every change, so a partly typed period is stored and checked by
		/// the settings' time-span validator until it parses to a non-zero value.
		/// </summary>
		private void blockPeriodEditor_TextChanged(object sender, EventArgs e)
		{			
			if (isUpdating) return;

			GreylistingSettings.InitialBlockingPeriod = blockPeriodEditor.Text;
		}

		private void validSendersLifetimeEditor_TextChanged(object sender, EventArgs e)
		{			
			if (isUpdating) return;

			GreylistingSettings.VerifiedExpirationTime = validSendersLifetimeEditor.Text;
		}

		private void unverifiedSenderEditor_TextChanged(object sender, EventArgs e)
		{	
			if (isUpdating) return;

			GreylistingSettings.UnverifiedExpirationTime = unverifiedSenderLifetimeEditor.Text;
		}
	}
}
