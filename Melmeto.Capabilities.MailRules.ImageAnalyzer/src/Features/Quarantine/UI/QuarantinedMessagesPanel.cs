/*
 * Shows quarantined messages in a grid and adds a Release action that sends selected messages on
 * to their recipients. Release writes each message as an .eml file into the mail server's replay
 * folder and deletes it from quarantine. Initialize creates the action once and keeps it disabled
 * until rows are selected. ReleaseSelectedMessages checks that the replay folder can be found,
 * asks for confirmation, turns grid rows into message IDs and starts a background worker. The
 * worker runs worker_DeleteData, and worker_RefreshData runs when it completes. An access error
 * raised while writing is reported with the folder path and the current Windows account.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Data;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.Quarantine;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Resources;
using Melmeto.Common.Extensions;
using Melmeto.Common.UI;
using Melmeto.Connectors.MailRules.Exchange;
using Melmeto.Console.Elements;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;
using Action=Melmeto.Console.Elements.Action;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.Quarantine.UI
{
    // Inside the namespace, so it wins over this assembly's own Action enum.
    using Action = Melmeto.Console.Elements.Action;
    public class QuarantinedMessagesPanel : Melmeto.Capabilities.MailRules.ImageAnalyzer.Data.UI.MessagesPanel
    {
        /// <summary>
        /// Created on the first Initialize and reused after that; the selection handler reads it,
        /// so Initialize must run before any selection change.
        /// </summary>
        private Action releaseAction;
        public QuarantinedMessagesPanel() { }

        protected override string PanelSettingsName
        {
            get { return "QuarantineDataView"; }
        }

        public override string TabCaption
        {
            get { return Strings.captionQuarantineMessagesTab; }
        }

        protected override string DeletePrompt
        {
            get { return Strings.messageDeleteQuarantineConfirmation; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return Icons.Quarantine; }
        }

        public override void Initialize()
        {
            // The null check stops a second Initialize from adding a second Release button to
            // Actions.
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

            // Restricts the XPO data source to rows whose IsQuarantined flag is true, so released
            // or deleted messages drop out of the grid.
            xpEvidenceData.FixedFilterString = "[IsQuarantined] = True";
        }

        protected override void HandleSelectionChanged(DevExpress.Data.SelectionChangedEventArgs e)
        {
            base.HandleSelectionChanged(e);
            // Release is enabled only while at least one row is selected.
            releaseAction.Enabled = GetSelectedRows().Count > 0;
        }

        protected override void HandleWorkerException(Exception e)
        {
            // An access failure on release most likely comes from writing into the replay folder,
            // so the dialog names the folder and the Windows account the console runs under. Every
            // other error goes to the base handler.
            if (e is UnauthorizedAccessException)
            {
                var view = Melmeto.Console.PagePanelHelper.GetContainingView<Melmeto.PolicyProcessingEngine.Feature.Feature>(this);
                using(WindowsIdentity id = WindowsIdentity.GetCurrent())
                {             
                    view.SnapIn.Console.ShowDialog(new Melmeto.ManagementConsole.Advanced.MessageBoxParameters()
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

        protected override void DeleteDataImpl(Melmeto.Capabilities.MailRules.ImageAnalyzer.Data.ISuspiciousMessageDataContext context, Melmeto.Capabilities.MailRules.ImageAnalyzer.Data.ISuspiciousMessage deleteMessage)
        {
            // Deletion from the base panel removes the message through the same context call the
            // release worker uses.
            context.DeleteQuarantinedMessage(deleteMessage);
        }

        private void OnReleaseAction(object sender, EventArgs e)
        {
            ReleaseSelectedMessages();
        }

        /// <summary>
        /// Returns the replay folder path, or an empty string if it can't be found. The connection
        /// comes from the action's snap-in. If there is none, a local MelmetoInstallation is
        /// created and disposed in finally, while the snap-in's own installation is left open.
        /// InvalidOperationException, RemotingException and NullReferenceException are swallowed
        /// and leave the path empty.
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
            catch(NullReferenceException)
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
            // Checks the folder before confirming, so the user isn't asked about a release that
            // can't be written.
            if (string.IsNullOrEmpty(GetReplayFolderPath()))
            {
                MessageBox.Show(Strings.messageUnableToDetermineReplayFolder, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            IList<int> selectedMessages = GetSelectedRows();
            // The No button is the default, so pressing Enter does not release messages.
            if (MessageBox.Show(string.Format(Strings.messageReleaseConfirmation, selectedMessages.Count), "Release messages", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                // Grid row handles only mean something on the UI thread, so they are turned into
                // stored message IDs here and the worker gets plain IDs.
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
        /// Runs on the worker thread. Progress goes 0 to 10 for loading, 10 to 90 across the
        /// messages, then 90 to 100 for the commit. If cancelled right after loading, the method
        /// returns before any deletion or commit. If cancelled inside the loop, it stops at that
        /// point, and the files already written and their deletions are still committed.
        /// </summary>
        void worker_DeleteData(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            BackgroundWorkerWithProgress bwp = sender as BackgroundWorkerWithProgress;
            try
            {
                string replayDirectory = this.GetReplayFolderPath();
                if (string.IsNullOrEmpty(replayDirectory))
                    throw new InvalidOperationException(Strings.messageUnableToDetermineReplayFolder);
                long[] ids = e.Argument as long[];
                using (ISuspiciousMessageDataContext context = SuspiciousMailFactory.CreateDataContext())
                {
                    bwp.UpdateProgress(0, "Retrieving information for the operation...");
                    IList<ISuspiciousMessage> messages = context.GetMessages(ids);
                    bwp.UpdateProgress(10);
                    if (bwp.CancellationPending)
                        return;

                    if (messages != null)
                    {
                        int count = 0;
                        try
                        {
                        foreach (ISuspiciousMessage message in messages)
                        {
                            // A new GUID in N format (32 hex digits) comes before the message ID,
                            // so releasing the same ID twice never reuses a file name.
                            string fileName = string.Format("{0:N}-{1}.eml", Guid.NewGuid(), message.ID);
                            var env = message.Envelope;
                            var msg = env.Message;
                            // The header is added to the message before the envelope is written,
                            // so the written file carries it.
                            MailHelper.AddMessageHashHeader(msg, "X-MELMETO-IA-SEEN");
                            using (FileStream fStream = new FileStream(System.IO.Path.Combine(replayDirectory, fileName),
                                                                       FileMode.Create, FileAccess.Write))
                            {
                                env.WriteTo(fStream);
                            }

                            // The message is removed inside the same context, but the change is
                            // only saved by the Commit after the loop.
                            context.DeleteQuarantinedMessage(message);

                            // Example: with 4 IDs, after the second message progress is 80*2/4 =
                            // 40, reported as 50. Dividing by ids.Length assumes GetMessages
                            // returns one message per ID.
                            double progress = (80.0 * ++count) / ids.Length;
                            bwp.UpdateProgress((int)(progress + 10));
                            if (bwp.CancellationPending)
                                break;
                        }
                        }
                        catch (Exception)
                        {
                            // Messages already written to the replay folder leave quarantine
                            // before the error is reported.
                            context.Commit();
                            throw;
                        }
                    }

                    bwp.UpdateProgress(90, "Updating data...");
                    context.Commit();
                    bwp.UpdateProgress(100);
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
        }

        /// <summary>
        /// Maps a grid row handle to the stored message ID used by the data context.
        /// </summary>
        private long GetRowId(int handle)
        {
            return GetDataRow(handle).ID;
        }
    }
}
