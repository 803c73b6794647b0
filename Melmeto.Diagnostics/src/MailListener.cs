/*
 * Sends diagnostic mail for a Listener: when the base class shouts its accumulated History, Shout
 * builds a summary Body and hands it to Send, and Report mails a ReportingOperation's messages
 * when that operation asks for mail. Send picks between writing the message into a local pickup
 * folder found in the 64-bit registry view and normal SMTP network delivery. The two paths share
 * the same sender, recipient, subject and credential settings. Failures while sending are recorded
 * as errors on a new ReportingOperation rather than thrown to the caller.
 */
using System;
using System.Text;
using Melmeto.DirectoryServices;
using Microsoft.Win32;
using System.Net;
using System.Net.Mail;
using Melmeto.Common.Win32;

namespace Melmeto.Diagnostics
{
    /// <summary>
    /// Implementation of a Listener that sends e-mail rather than ETW.
    /// </summary>
    /// <remarks>
    /// The Credentials are to use if the mail server is going to verify who's sending the email.
    /// </remarks>
    public class MailListener : Listener
    {
        /// <summary>
        /// Creates an instance of the E-Mail listener with automatic report sending.
        /// </summary>
        /// <param name="operationMaster">The owning OperationMaster</param>
        /// <param name="latency">The latency for report sending</param>
        public MailListener(OperationMaster operationMaster, int latency) : base(operationMaster, latency)
        {
            // Assigning Latency goes through the base setter, which disposes any running timer and
            // starts a new one when the value is above zero, so the timer is recreated after the
            // base constructor has already set it.
            Latency = latency;
        }

        /// <summary>
        /// Pickup-folder delivery is used only when this is true, Server names this machine and a
        /// pickup path is found in the registry.
        /// </summary>
        public bool UseLocalE2007PickupFolder
        {
            get;
            set;
        }

        /// <summary>
        /// The network credential of the sender.
        /// </summary>
        private NetworkCredential Credentials
        {
            get
            {
                // When a directory entry is set, its Logon is the user name; otherwise the Sender
                // address is used as the user name, with Password in both cases.
                if (User != null)
                {
                    return new NetworkCredential(User.Logon, Password);
                }
                return new NetworkCredential(Sender, Password);
            }
        }


        private string _password = null;
        private bool _useCredentials = false;
        private LocalDirectoryEntry _user = null;
        private string _server = null;
        private int _port;
        private string _sender = null;
        private string _recipient = null;
        private string _subject = null;
        private bool _enableSSL;

        private string Body
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // HistoryAge measures from the base Start time, which DoShout resets after each
                // shout, so this is the span since the previous shout.
                TimeSpan ageOfHistory = HistoryAge;
                string timeString;
                // Unit thresholds: more than 2 hours shows hours, more than 1 minute shows
                // minutes, else seconds; for example 90 minutes gives TotalHours 1.5, which fails
                // the first test, so it reads " 90.00 minutes".
                if (ageOfHistory.TotalHours > 2)
                {
                    timeString = string.Format("{0: 0.00} hours", ageOfHistory.TotalHours);
                }
                else if (ageOfHistory.TotalMinutes > 1)
                {
                    timeString = string.Format("{0: 0.00} minutes", ageOfHistory.TotalMinutes);
                }
                else
                {
                    timeString = string.Format("{0: 0} seconds", ageOfHistory.TotalSeconds);
                }

                // Filter must contain both the Warning and Error keys, since the Dictionary
                // indexer throws KeyNotFoundException for a missing key.
                if (Filter[Operation.State.Warning] && Filter[Operation.State.Error])
                {
                    sb.Append(string.Format("{0} error(s)/warning(s) has/have been generated in the last {1}.{2}{2}",
                        History.Count, timeString, Environment.NewLine));
                }
                else if (Filter[Operation.State.Warning])
                {
                    sb.Append(string.Format("{0} warning(s) has/have been generated in the last {1}.{2}{2}", History.Count, timeString, Environment.NewLine));
                }
                else
                {
                    sb.Append(string.Format("{0} error(s) has/have been generated in the last {1}.{2}{2}", History.Count, timeString, Environment.NewLine));
                }
                // The base listener stops adding to History once it holds MaxHistorySize
                // operations, so a count at that limit means later completions were dropped; with
                // MaxHistorySize 10 and 10 held, the mail says the first 10 are shown.
                if (History.Count >= MaxHistorySize && History.Count > 1)
                {
                    sb.Append(string.Format("The first {0} are shown below:{1}{1}", MaxHistorySize, Environment.NewLine));
                }
                foreach (Operation operation in History)
                {
                    sb.Append(operation.ToString());
                    sb.Append(Environment.NewLine);
                    sb.Append(Environment.NewLine);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the Decrypted User password.
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// Flag to determine whether User credentials are being used.
        /// </summary>
        public bool UseCredentials
        {
            get { return _useCredentials; }
            set { _useCredentials = value; }
        }

        /// <summary>
        /// Directory entry of the sending user
        /// </summary>
        public LocalDirectoryEntry User
        {
            get { return _user; }
            set { _user = value; }
        }

        /// <summary>
        /// SMTP server
        /// </summary>
        public string Server
        {
            get { return _server; }
            set { _server = value; }
        }

        /// <summary>
        /// SMTP Port
        /// </summary>
        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        /// <summary>
        /// Email Address of the sender
        /// </summary>
        public string Sender
        {
            get { return _sender; }
            set { _sender = value; }
        }

        /// <summary>
        /// Email Address of Recipient
        /// </summary>
        public string Recipient
        {
            get { return _recipient; }
            set { _recipient = value; }
        }

        /// <summary>
        /// The email subject
        /// </summary>
        public string Subject
        {
            get { return _subject; }
            set { _subject = value; }
        }

        public bool EnableSSL
        {
            get { return _enableSSL; }
            set { _enableSSL = value; }
        }

        public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
        public static int KEY_READ = 0x20019;
        public static int KEY_WOW64_64KEY = 0x0100;

        /// <summary>
        /// Returns the named value from HKEY_LOCAL_MACHINE read through the 64-bit registry view,
        /// or an empty string when the key cannot be opened.
        /// </summary>
        private string Get64BitRegValue(string keyName, string valueName)
        {
            String strValue = string.Empty;
            UIntPtr hkey = UIntPtr.Zero;
            try
            {
                NativeMethods.RegOpenKeyEx(HKEY_LOCAL_MACHINE, keyName, 0, KEY_READ | KEY_WOW64_64KEY, out hkey);
                if (hkey != UIntPtr.Zero)
                {
                    UInt32 bufferSize = 0;
                    UInt32 type;
                    // The first query passes a null buffer to learn the required size in
                    // bufferSize, and the second reads the value into a StringBuilder of that
                    // capacity.
                    NativeMethods.RegQueryValueEx(hkey, valueName, 0, out type, null, ref bufferSize);
                    StringBuilder strbld = new StringBuilder((int)bufferSize);
                    NativeMethods.RegQueryValueEx(hkey, valueName, 0, out type, strbld, ref bufferSize);
                    strValue = strbld.ToString();
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                // The key handle is closed in finally so it is released even when a query throws.
                if (hkey != UIntPtr.Zero)
                {
                    NativeMethods.RegCloseKey(hkey);
                }
            }
            return strValue;
        }

        private void Send(string body)
        {
            // One pickup registry path is tried first and a second path only when the first yields
            // nothing, so the first path wins when both exist.
            string pickupFolder = Get64BitRegValue("Software\\Microsoft\\ExchangeServer\\v14\\Pickup", "Path");
            if (string.IsNullOrEmpty(pickupFolder))
            {
                pickupFolder = Get64BitRegValue("Software\\Microsoft\\Exchange\\Pickup", "Path");
            }

            // Server must match Environment.MachineName ignoring case, so pickup delivery applies
            // only when the configured server is this computer.
            if (UseLocalE2007PickupFolder && 0 == string.Compare(Server, Environment.MachineName, true) && false == string.IsNullOrEmpty(pickupFolder))
            {
                using (SmtpClient smtpClient = new SmtpClient(Server, Port))
                using (MailMessage mm = new MailMessage())
                {
                    // SSL is switched off here because the message is written into a directory
                    // rather than sent over a connection; EnableSSL applies only to the network
                    // path.
                    smtpClient.EnableSsl = false;
                    smtpClient.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                    smtpClient.PickupDirectoryLocation = pickupFolder;

                    mm.Body = body;
                    mm.From = new MailAddress(Sender);
                    mm.Sender = new MailAddress(Sender);
                    mm.Headers.Add("X-MELMETO-MD-GENERATED", "true");
                    mm.To.Add(new MailAddress(Recipient));
                    // The machine name is appended to the subject, so Subject "Alerts" on host
                    // WEB01 becomes "Alerts (WEB01)".
                    mm.Subject = string.Format("{0} ({1})",Subject,Environment.MachineName);

                    // Default credentials are used unless UseCredentials is set, and the
                    // Credentials property is read only in that case.
                    smtpClient.UseDefaultCredentials = !UseCredentials;
                    if (UseCredentials)
                    {
                        smtpClient.Credentials = Credentials;
                    }
                    smtpClient.Send(mm);
                }

            }
            else
            {
                using (SmtpClient smtpClient = new SmtpClient(Server, Port))
                using (MailMessage mm = new MailMessage())
                {
                    smtpClient.EnableSsl = EnableSSL;
                    smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;

                    mm.Body = body;
                    mm.From = new MailAddress(Sender);
                    mm.Sender = new MailAddress(Sender);
                    mm.Headers.Add("X-MELMETO-MD-GENERATED", "true");
                    mm.To.Add(new MailAddress(Recipient));
                    mm.Subject = string.Format("{0} ({1})", Subject, Environment.MachineName);

                    smtpClient.UseDefaultCredentials = !UseCredentials;
                    if (UseCredentials)
                    {
                        smtpClient.Credentials = Credentials;
                    }
                    smtpClient.Send(mm);
                }
            }
        }

        /// <summary>
        /// Sends a test e-mail from the configured Email listener
        /// </summary>
        public void Test()
        {
            Send("This message was sent as a test.");
        }

        /// <summary>
        /// Called by the base DoShout while it holds the History lock; catching the exception here
        /// lets DoShout go on to clear History, since an exception escaping Shout would skip that
        /// clear.
        /// </summary>
        protected override void Shout()
        {
            // The ReportingOperation records this send attempt; any failure is logged on it as an
            // error, and SetComplete runs in finally whether or not the send succeeded.
            ReportingOperation op = new ReportingOperation(OperationMaster);
            op.Caption = "Sending Status Update Mail";
            try
            {
                Send(Body);
            }
            catch (Exception ex)
            {
                op.Error(ex.Message, ex.ToString());
            }
            finally
            {
                op.SetComplete();
            }
        }

        protected override void Report(ReportingOperation operation)
        {
            // Only operations flagged NotifyByMail are mailed; all others are ignored by this
            // listener.
            if (operation.NotifyByMail)
            {
                ReportingOperation sendMailOperation = new ReportingOperation(OperationMaster);
                sendMailOperation.Caption = "Sending Status Update Mail";
                try
                {
                    StringBuilder sb = new StringBuilder();
                    // Only the Message of each direct child detail is included, appended with no
                    // separator, so "A" and "B" produce the body "AB".
                    operation.Detail.Details.ForEach(detail => sb.Append
                    (detail.Message));
                    Send(sb.ToString());
                }
                catch (Exception ex)
                {
                    sendMailOperation.Error(ex.Message, ex.ToString());
                }
                finally
                {
                    sendMailOperation.SetComplete();
                }
            }
        }
    }
}
