/*
 * Shows a preview of the auto-reply template chosen in the policy's template options, or a notice
 * in its place. UIFromConfiguration uses two facts, whether auto-replies are enabled and whether a
 * template is set, to choose between preview and message and to decide which template actions are
 * enabled. Editing opens a selection panel inside a host. UpdateConfiguration copies the edited
 * policy's template options back into this panel's options.
 */
using System.Windows.Forms;
using Melmeto.Common.Gallery.Feature;
using Melmeto.Connectors.MailRules.UI;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI
{
    public partial class AutoResponderTemplatePreviewPanel : TemplatePreviewBase
    {
        public AutoResponderTemplatePreviewPanel()
        {
        }
    
        private AutoResponderCapabilityConfiguration TypedConfiguration
        {
            // There is no null check on Owner, so these accessors need an owner to be set.
            get { return (AutoResponderCapabilityConfiguration)this.Owner.Configuration; }
        }
    
        private TemplateOptions TypedPanelOwner
        {
            get { return TypedConfiguration.TemplateOptions; }
        }
    
        private void ShowMessage(string message)
        {
            this.lblMessage.Text = message;
            this.lblMessage.Visible = true;
        }

        private void HideMessage()
        {
            this.lblMessage.Visible = false;
        }

        #region TemplatePreviewBase Abstract Member Overrides

        protected override TemplateHolder Template
        {
            get { return TypedPanelOwner == null ? null : TypedPanelOwner.Template; }
        }

        public override PPEObject PanelOwner
        {
            get
            {
             return TypedPanelOwner; 
            }
        }
    
        protected override PagePanel<Policy> CreateTemplateEditPanel(bool showCategoryView)
        {
            // A fresh selection panel is built on each call; the flag sets whether it starts in
            // category view.
            return new MelmetoConsolePanelHost<Policy>(new AutoResponderTemplateSelectionPanel{DefaultToCategoryView = showCategoryView});
        }

        /// <summary>
        /// The edited options are copied into the existing options object rather than replacing it.
        /// </summary>
        protected override void UpdateConfiguration(Policy ownerPolicy)
        {
            ((AutoResponderCapabilityConfiguration) ownerPolicy.Configuration).TemplateOptions.CopyPropsTo(TypedPanelOwner);
        }

        #endregion 

        #region IMelmetoConsolePanel Members

        public override void Initialize()
        {
            // Child controls are created here, not in the constructor, so lblMessage exists only
            // once Initialize has run.
            InitializeComponent();

            base.Initialize();
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);

            bool showPreview = false;
            string message = null;
	
            // The enabled flag is read from the auto-reply options through the template options'
            // Parent.
            bool unsuppressedOrder = TypedPanelOwner.Parent.AutoReplyOptions.Enabled;

            // There are three outcomes. Disabled: the no-template notice, no preview, all actions
            // off. Enabled with no template: the template-required notice, and only the library
            // action on. Enabled with a template: the preview, no notice, and all three actions
            // on.
            if (unsuppressedOrder)
            {
                if (Template == null)
                {
                    message = Resources.Strings.messagePolicyTemplateRequired;
                }
                else
                {
                    showPreview = true;
                }
            }
            else
            {
                message = Resources.Strings.messagePolicyNoTemplate;
            }

            // A null message hides the label.
            if (string.IsNullOrEmpty(message))
            {
                this.HideMessage();
            }
            else
            {
                this.ShowMessage(message);
            }

            this.TemplateVisible = showPreview;
            this.TemplateLibraryAction.Enabled = unsuppressedOrder;
            this.TemplatePropertiesAction.Enabled = unsuppressedOrder && Template != null;
            this.EditTemplateAction.Enabled = unsuppressedOrder && Template != null;
        }

        #endregion
    }
}
