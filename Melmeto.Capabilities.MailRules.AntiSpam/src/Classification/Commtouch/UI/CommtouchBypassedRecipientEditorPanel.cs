/*
 * Shows the Exceptions tab with three list editors for recipients, senders and sender domains that
 * skip reputation checks. Initialize creates the editors and sets their dialog captions.
 * UIFromConfiguration then binds each editor to the matching list in the owning filter's exclusion
 * settings, so Initialize must run first.
 */
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.UI
{
    public partial class CommtouchBypassedRecipientEditorPanel : PagePanel<ClassificationProvider>
    {
        /// <summary>
        /// Casts Owner on every read and does not cache the result. An owner that is not a
        /// CommtouchFilter throws InvalidCastException.
        /// </summary>
        private CommtouchExclusionSettings CommtouchExclusionSettings
        {
            get { return ((CommtouchFilter)Owner).CommtouchExclusionSettings; } 
        }

        public override string TabCaption
        {
            get { return "Exceptions"; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof(Icons), "ExceptionAddress"))); }
        }

		public override void Initialize()
        {
            base.Initialize();

            // The designer controls are created here rather than in a constructor. Until
            // Initialize runs, the editor fields stay null and UIFromConfiguration would throw.
            InitializeComponent();

            blockedSenderHeaderLabel.Image = IconLibrary.ToSmallBitmap(Icons.Recipient);

            commtouchBypassedRecipientEditorControl.AddNewCaption = "Add new recipient to bypass";
            commtouchBypassedRecipientEditorControl.EditCaption = "Edit recipient";
            commtouchBypassedRecipientEditorControl.ValueEditorLabel = "Bypass checks for the following recipient:";

            commtouchBypassedSenderEditorControl.AddNewCaption = "Add new sender to bypass";
            commtouchBypassedSenderEditorControl.EditCaption = "Edit sender";
            commtouchBypassedSenderEditorControl.ValueEditorLabel = "Bypass checks for the following sender:";

            commtouchBypassedSenderDomainEditorControl.AddNewCaption = "Add new sender domain to bypass";
            commtouchBypassedSenderDomainEditorControl.EditCaption = "Edit domain";
            commtouchBypassedSenderDomainEditorControl.ValueEditorLabel = "Bypass checks for the following sender domain:";
		}

		public override PPEObject PanelOwner
		{
			get 
			{
				return this.CommtouchExclusionSettings;
			}
		}

        /// <summary>
        /// Each call replaces all three Collection values. A repeated call re-binds the editors to
        /// whatever lists the settings return at that time.
        /// </summary>
        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);

            commtouchBypassedRecipientEditorControl.Collection = this.CommtouchExclusionSettings.RecipientList;
            commtouchBypassedSenderEditorControl.Collection = CommtouchExclusionSettings.SenderList;
            commtouchBypassedSenderDomainEditorControl.Collection = CommtouchExclusionSettings.SenderDomains;
        }
    }
}
