/*
 * Shows quarantined image attachments as thumbnails and offers the same Release action as the
 * messages grid. Selected messages are written as .eml files into the replay folder and then
 * removed from quarantine. Initialize registers the action once and narrows both the data source
 * and the attachment-count query to quarantined mail. The background release differs from the
 * messages panel in one way: it collects the messages whose files were written and deletes them in
 * one batch before committing. Access errors while writing are shown with the replay folder path
 * and the current account.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Security.Principal;

using DevExpress.Data;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.Quarantine;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Resources;
using Melmeto.Diagnostics;

using Action = Melmeto.Console.Elements.Action;
using Melmeto.Console.Elements;
using System.Linq;
using Melmeto.Common.UI;
using Melmeto.Messaging;
using Melmeto.Connectors.MailRules.Exchange;
using IEnvelope=Melmeto.Messaging.IEnvelope;

using Melmeto.Common.Extensions;
using Melmeto.ManagementConsole;
using Melmeto.ManagementConsole.Advanced;
using IMessage=Melmeto.Messaging.IMessage;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Data;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.Quarantine.UI
{
    // Inside the namespace, so it wins over this assembly's own Action enum.
    using Action = Melmeto.Console.Elements.Action;
    public class QuarantinedThumbnailsPanel : Melmeto.Capabilities.MailRules.ImageAnalyzer.Data.UI.ThumbnailsPanel
    {
        /// <summary>
        /// Created once by Initialize and enabled only while thumbnails are selected; the selection
        /// handler depends on Initialize having run first.
        /// </summary>
        private Action releaseAction;
        public QuarantinedThumbnailsPanel() { }

        public override string TabCaption
        {
            get
            {
                return Strings.captionQuarantineIllicitAttachmentsTab;
            }
        }

        protected override string DeletePrompt
        {
            get
            {
                return Strings.messageDeleteQuarantineConfirmation;
            }
        }

        public override System.Drawing.Icon Icon
        {
            get { return Icons.Photo; }
        }

        public override void Initialize()
        {
            // Guarding on null keeps repeated Initialize calls from adding duplicate Release
            // actions.
            if (releaseAction == null)
            {
                releaseAction = new Action(
                    "Release",
                    "Releases selected message(s) from the quarantine and delivers them to the recipients.",
                    Icons.SendMessage,
                    ConsoleActionType.EditAction,
                    new Action.ActionFiredHandler(OnReleaseAction));
                Actions.Add(releaseAction);
            }

            releaseAction.Enabled = false;
            base.Initialize();

            // The grid source is limited to quarantined rows.
            xpEvidenceData.FixedFilterString = "[IsQuarantined] = True";
            // The maximum attachment count is taken over quarantined mail only. SQL MAX returns
            // NULL when no row is quarantined.
            sqGetMaxAttachmentCount.CommandText = "SELECT MAX(AttachmentCount) FROM SuspiciousMail WHERE IsQuarantined=1";
        }

        protected override void HandleSelectionChanged(DevExpress.Data.SelectionChangedEventArgs e)
        {
            base.HandleSelectionChanged(e);
            // Release stays disabled when nothing is selected.
            releaseAction.Enabled = GetSelectedRows().Count > 0;
        }

        private void OnReleaseAction(object sender, EventArgs e)
        {
            ReleaseSelectedMessages();
        }

        /// <summary>
        /// Gets the replay path from the snap-in's installation, or from a temporary local
        /// installation that is disposed in finally. On InvalidOperationException or
        /// RemotingException it returns an empty string, which callers treat as not found.
        /// </summary>
        private string GetReplayFolderPath()
        {
            string path = string.Empty;
            MelmetoInstallation melmetoInstallation;
            bool localConnection = false;
            var snapIn = releaseAction.SnapIn;
            if (snapIn == null)
            {
                melmetoInstallation = new MelmetoInstallation();
                localConnection = true;
            }
            else
                melmetoInstallation = snapIn.MelmetoInstallation;
            try
            {
                path = melmetoInstallation.SystemInformation.ExchangeInformation.GetReplayDirectoryPath();
            }
            catch (InvalidOperationException)
            {
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
            }
            finally
            {
                if (localConnection) melmetoInstallation.Dispose();
            }
            
            return path;
        }
        
        private void ReleaseSelectedMessages()
        {
            // Stops before any prompt if the replay folder can't be resolved.
            if (String.IsNullOrEmpty(GetReplayFolderPath()))
            {
                MessageBox.Show(Strings.messageUnableToDetermineReplayFolder, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            IList<int> selectedMessages = GetSelectedRows();            
            // The default button is No, so a stray Enter does nothing.
            if (MessageBox.Show(string.Format(Strings.messageReleaseConfirmation, selectedMessages.Count), "Release messages", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {                
                // Row handles are turned into message IDs on the UI thread, before the worker
                // starts.
                long[] ids = selectedMessages.Convert(GetRowId).ToArray();
                BackgroundWorkerWithProgress worker = new BackgroundWorkerWithProgress(Handle, ProgressDialogFlags.CanCancel | ProgressDialogFlags.AutoCloseDialog);
                worker.Line1 = string.Format("Release {0} messages.", selectedMessages.Count);
                worker.ProgressTemplate = "Processed {0:n0}%";
                worker.DoWork += worker_DeleteData;
                worker.RunWorkerCompleted += worker_RefreshData;
                worker.RunWorkerAsync(ids);
            }
        }

        /// <summary>
        /// The base delete path removes items through the context's quarantine delete.
        /// </summary>
        protected override void DeleteDataImpl(ISuspiciousMessageDataContext context, ISuspiciousMessage deleteMessage)
        {
            context.DeleteQuarantinedMessage(deleteMessage);
        }

        protected override void HandleWorkerException(Exception e)
        {
            // Unauthorized access is reported with the replay folder and the account name, so an
            // admin can grant that account write rights. Other errors go to the base handler.
            if (e is UnauthorizedAccessException)
            {
                var view = Melmeto.Console.PagePanelHelper.GetContainingView<Melmeto.PolicyProcessingEngine.Feature.Feature>(this);
                using(WindowsIdentity id = WindowsIdentity.GetCurrent())
                {             
                    view.SnapIn.Console.ShowDialog(new MessageBoxParameters()
                                                       {
                                                           Buttons = MessageBoxButtons.OK,
                                                           Icon = MessageBoxIcon.Error,
                                                           Text = string.Format(Strings.messageQuarantineReleaseAccess, GetReplayFolderPath(), id.Name)
                                                       });
                }
            }
            else
            {
                base.HandleWorkerException(e);
            }
        }
        
        /// <summary>
        /// Worker body. Loading is 0 to 10, writing files is 10 to 80, batch delete is 80 to 90 and
        /// commit is 90 to 100. A cancel after loading returns with nothing deleted. A cancel
        /// during the loop stops writing, and only the messages already written go into the batch
        /// delete.
        /// </summary>
        void worker_DeleteData(object sender, DoWorkEventArgs e)
        {
            string replayDirectory = this.GetReplayFolderPath();
            if (String.IsNullOrEmpty(replayDirectory))
                throw new InvalidOperationException(Strings.messageUnableToDetermineReplayFolder);
            BackgroundWorkerWithProgress bwp = sender as BackgroundWorkerWithProgress;
            long[] ids = e.Argument as long[];
            try
            {
                using (ISuspiciousMessageDataContext context = SuspiciousMailFactory.CreateDataContext())
                {
                    bwp.UpdateProgress(0, "Retrieving information for the operation...");
                    IList<ISuspiciousMessage> messages = context.GetMessages(ids);
                    bwp.UpdateProgress(10);
                    if (bwp.CancellationPending)
                        return;

                    // releasedMessages starts as the loaded list and is replaced by an empty list
                    // when messages were returned. From then on it holds only the messages whose
                    // .eml files were written.
                    IList<ISuspiciousMessage> releasedMessages = messages;
                    if (messages != null)
                    {
                        releasedMessages = new List<ISuspiciousMessage>();
                        int count = 0;
                        try
                        {
                        foreach (ISuspiciousMessage message in messages)
                        {
                            // The GUID prefix makes each file name unique even when the same
                            // message ID is released again.
                            string fileName = string.Format("{0:N}-{1}.eml", Guid.NewGuid(), message.ID);
                            var env = message.Envelope;
                            var msg = env.Message;
                            // The header is added before the envelope is serialized, so the
                            // released file contains it.
                            MailHelper.AddMessageHashHeader(msg, "X-MELMETO-IA-SEEN");
                            using (FileStream fStream = new FileStream(System.IO.Path.Combine(replayDirectory, fileName),
                                                                       FileMode.Create, FileAccess.Write))
                            {
                                env.WriteTo(fStream);
                            }
                            releasedMessages.Add(message);

                            // Example: with 5 IDs, after the third message 70*3/5 = 42, reported
                            // as 52.
                            double progress = (70.0 * ++count) / ids.Length;
                            bwp.UpdateProgress((int)(progress + 10));
                            if (bwp.CancellationPending)
                                break;
                        }
                        }
                        catch (Exception)
                        {
                            // Messages already written to the replay folder are removed from
                            // quarantine before the error is reported.
                            context.DeleteQuarantinedMessages(releasedMessages);
                            context.Commit();
                            throw;
                        }
                    }

                    bwp.UpdateProgress(80, "Updating data...");
                    // Only the messages written to the replay folder are deleted. The change is
                    // saved by the Commit that follows.
                    context.DeleteQuarantinedMessages(releasedMessages);
                    bwp.UpdateProgress(90, "Updating data...");
                    context.Commit();
                    bwp.UpdateProgress(100);
                }
            }
            catch (System.Threading.ThreadAbortException)
            {}
        }

        private long GetRowId(int handle)
        {
            return GetDataRow(handle).ID;
        }
    }
}
