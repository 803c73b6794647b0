/*
 * Console action that saves the test message currently entered in the policy tester to a file.
 * When it fires, the base class validates the object returned by ValidationInstance. If that
 * object is valid, the user picks a path in a save dialog that starts from the last path used, the
 * message is written there, and the path is remembered in the configuration. Invalid input shows a
 * warning instead of saving.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.Actions
{
    public class SaveMessageAction : ValidateFeatureAction
    {
        #region Static fields

        static readonly Icon s_FeatureIcon = Icons.FolderInto;

        #endregion

        #region Contructors

        public SaveMessageAction(Melmeto.PolicyProcessingEngine.Feature.Feature owner)
            : base(
                    owner,
                    Strings.captionActionSaveMessage,
                    Strings.descriptionActionSaveMessage,
                    SaveMessageAction.s_FeatureIcon,
                    ConsoleActionType.FeatureSubConfiguration
                  )
        {
        }

        #endregion

        #region Operational methods

        /// <summary>
        /// Returns the chosen file name, or an empty string when the dialog is cancelled, which
        /// SaveMessage treats as nothing to do. The dialog appends the default extension and asks
        /// before overwriting an existing file.
        /// </summary>
        private string GetSaveMessagePath(string initialPath)
        {
            string result = string.Empty;
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.FileName = initialPath;
                dialog.AddExtension = true;
                dialog.Filter = Strings.filterActionLoadSaveMessage;
                dialog.FilterIndex = 0;
                dialog.ShowHelp = false;
                dialog.DefaultExt = Strings.extensionPolicyTesterMessage;
                dialog.Title = Strings.titleActionSaveMessage;
                dialog.OverwritePrompt = true;
                if (dialog.ShowDialog() == DialogResult.OK)
                    result = dialog.FileName;
            }
            return result;
        }
        
        /// <summary>
        /// Does nothing when the owner's configuration is not an ITestPolicyConfiguration or has no
        /// input message. LastMessageInfo is updated only after Save returns, so a save that throws
        /// leaves the previous path in place.
        /// </summary>
        private void SaveMessage()
        {
            ITestPolicyConfiguration configuration = this.Configuration;
            if (configuration != null)
            {
                IMessageProperties message = this.Message;
                if (message != null)
                {
                    string initialPath = configuration.LastMessageInfo;
                    string path = this.GetSaveMessagePath(initialPath);
                    if (!string.IsNullOrEmpty(path))
                    {
                        message.Save(path);
                        configuration.LastMessageInfo = path;
                    }
                }
            }
        }

        #endregion

        #region Implementation members

        /// <summary>
        /// The input message comes from the same configuration, and it is null whenever the
        /// configuration is.
        /// </summary>
        IMessageProperties Message
        {
            get
            {
                IMessageProperties message = null;
                ITestPolicyConfiguration configuration = this.Configuration;
                if (configuration != null)
                    message = configuration.Input;
                return message;
            }
        }

        ITestPolicyConfiguration Configuration
        {
            get { return this.Owner.Configuration as ITestPolicyConfiguration; }
        }

        #endregion

        #region ConsoleAction members

        protected override void OnActionFired(EventArgs e)
        {
            base.OnActionFired(e);

            ValidateFeatureActionResults results = this.ValidationResults;
            if (results.IsValid)
                this.SaveMessage();
            else
                this.ShowMessage(string.Format(Strings.messageSaveMessageInvalidConfiguration, this.ValidationResults), MessageBoxIcon.Warning, MessageBoxButtons.OK);
        }

        /// <summary>
        /// The object validated before saving is the message's own instance; without a message
        /// there is nothing to validate and null is returned.
        /// </summary>
        protected override PPEObject ValidationInstance
        {
            get
            {
                if (this.Message != null)
                    return this.Message.Instance;
                return null;
            }
        }

        #endregion
    }
}
