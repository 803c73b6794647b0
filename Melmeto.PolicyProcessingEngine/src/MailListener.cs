/*
 * Sends status and report mail for a listener, either over SMTP or by dropping the message into a
 * local pickup directory whose path is read from the 64-bit registry view. Shout builds a summary
 * body from the inherited History and Filter, while Report sends the detail messages of a single
 * operation that asks for mail notification. Both pass the text to Send, which chooses the
 * delivery route, and both wrap the attempt in their own ReportingOperation so a failed send is
 * recorded as an error instead of being thrown. Test calls Send directly with fixed text, so its
 * exceptions reach the caller.
 */
namespace Melmeto.PolicyProcessingEngine
{
    using System;
    using System.Net;
    using System.Net.Mail;
    using System.Text;
    using Melmeto.Diagnostics;
    using Melmeto.DirectoryServices;
    using Melmeto.Common.Win32;

    public class MailListener : Listener
    {
        /// <summary>
        /// Root key handle passed to RegOpenKeyEx when reading the pickup folder path.
        /// </summary>
        public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);

        /// <summary>
        /// Combined with KEY_WOW64_64KEY so a 32-bit process reads the 64-bit registry view and not
        /// the redirected one.
        /// </summary>
        public static int KEY_READ = 0x20019;

        public static int KEY_WOW64_64KEY = 0x00000100;

        /// <summary>
        /// The latency value goes to the base constructor and is then assigned to Latency again.
        /// </summary>
        public MailListener(OperationMaster operationMaster, int latency)
            : base(operationMaster, latency)
        {
            base.Latency = latency;
        }

        /// <summary>
        /// Pickup delivery is used only when this is set, Server names this machine and a pickup
        /// path is found in the registry.
        /// </summary>
        public bool UseLocalE2007PickupFolder { get; set; }

        #region Members
        private string _password;
        private bool _useCredentials;
        private LocalDirectoryEntry _user;
        private string _server;
        private int _port;
        private string _sender;
        private string _recipient;
        private string _subject;
        private bool _enableSSL;
        #endregion

        private NetworkCredential Credentials
        {
            get
            {
                // The user name is User.Logon when a directory entry is set, otherwise the Sender
                // address, and Password is paired with it in both cases.
                return User != null ? new NetworkCredential(User.Logon, Password) : new NetworkCredential(Sender, Password);
            }
        }

        /// <summary>
        /// Builds the summary mail from History, with a header that chooses its wording from the
        /// Filter states and the age unit from HistoryAge.
        /// </summary>
        private string Body
        {
            get
            {
                StringBuilder body = new StringBuilder();

                TimeSpan age = HistoryAge;
                string strAge;

                // Picks the unit by size: 90 minutes gives TotalHours 1.5, which is not above 2,
                // so it falls to minutes and formats as " 90.00 minutes". 30 seconds gives " 30
                // seconds". The space inside the format string is emitted literally.
                if (age.TotalHours > 2)
                {
                    strAge = string.Format("{0: 0.00} hours", age.TotalHours);
                }
                else if (age.TotalMinutes > 1)
                {
                    strAge = string.Format("{0: 0.00} minutes", age.TotalMinutes);
                }
                else
                {
                    strAge = string.Format("{0: 0} seconds", age.TotalSeconds);
                }

                // When both warnings and errors are filtered, the combined wording is used. Any
                // other case that does not include warnings, even one with neither state set, gets
                // the error wording.
                if (Filter[Operation.State.Warning] && Filter[Operation.State.Error])
                {
                    body.Append(string.Format("{0} error(s)/warning(s) has/have been generated in the last {1}.{2}{2}", History.Count, strAge, Environment.NewLine));
                }
                else if (Filter[Operation.State.Warning])
                {
                    body.Append(string.Format("{0} warning(s) has/have been generated in the last {1}.{2}{2}", History.Count, strAge, Environment.NewLine));
                }
                else
                {
                    body.Append(string.Format("{0} error(s) has/have been generated in the last {1}.{2}{2}", History.Count, strAge, Environment.NewLine));
                }

                // The "first N" note appears once the count reaches MaxHistorySize, but never for
                // a single entry, even when MaxHistorySize is 1.
                if (History.Count >= MaxHistorySize && History.Count > 1)
                {
                    body.Append(string.Format("The first {0} are shown below:{1}{1}", MaxHistorySize, Environment.NewLine));
                }

                // Each operation's text is followed by a blank line so the entries stay visually
                // separate in the mail.
                foreach (Operation operation in History)
                {
                    body.Append(operation.ToString());
                    body.Append(Environment.NewLine);
                    body.Append(Environment.NewLine);
                }

                return body.ToString();
            }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public bool UseCredentials
        {
            get { return _useCredentials; }
            set { _useCredentials = value; }
        }

        public LocalDirectoryEntry User
        {
            get { return _user; }
            set { _user = value; }
        }

        public string Server
        {
            get { return _server; }
            set { _server = value; }
        }

        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        public string Sender
        {
            get { return _sender; }
            set { _sender = value; }
        }

        public string Recipient
        {
            get { return _recipient; }
            set { _recipient = value; }
        }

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

        /// <summary>
        /// Returns the string value, or an empty string when the key cannot be opened or any
        /// exception occurs, so callers test for empty rather than catching.
        /// </summary>
        private string Get64BitRegValue(string keyName, string valueName)
        {
            string result = string.Empty;
            UIntPtr subKey = UIntPtr.Zero;

            try
            {
                // The return code is not examined. Success is judged only by whether subKey was
                // set to a non-zero handle.
                NativeMethods.RegOpenKeyEx(HKEY_LOCAL_MACHINE, keyName, 0, KEY_READ | KEY_WOW64_64KEY, out subKey);

                if (subKey != UIntPtr.Zero)
                {
                    uint len = 0;
                    uint type;

                    // The first query passes a null buffer so that len receives the size of the
                    // stored value. The second query then fills a buffer sized from it.
                    NativeMethods.RegQueryValueEx(subKey, valueName, 0, out type, null, ref len);

                    StringBuilder strValue = new StringBuilder((int)len);

                    NativeMethods.RegQueryValueEx(subKey, valueName, 0, out type, strValue, ref len);

                    result = strValue.ToString();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The handle is closed in finally so that an exception during the queries does not
                // leave the key open.
                if (subKey != UIntPtr.Zero)
                {
                    NativeMethods.RegCloseKey(subKey);
                }
            }

            return result;
        }

        private void Send(string body)
        {
            // The first key is tried first, and the second is read only when the first yields
            // nothing.
            string exchangePath = Get64BitRegValue(@"Software\Microsoft\ExchangeServer\v14\Pickup", @"Path");

            if (string.IsNullOrEmpty(exchangePath))
            {
                exchangePath = Get64BitRegValue(@"Software\Microsoft\Exchange\Pickup", @"Path");
            }

            // The server name is compared to the machine name case-insensitively, so "srv01"
            // matches "SRV01".
            if (UseLocalE2007PickupFolder && string.Compare(Server, Environment.MachineName, true) == 0 && !string.IsNullOrEmpty(exchangePath))
            {
                SmtpClient smtpClient = new SmtpClient(Server, Port);
                // SSL is forced off here because the message is written to a folder rather than
                // sent over a connection.
                smtpClient.EnableSsl = false;
                smtpClient.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                smtpClient.PickupDirectoryLocation = exchangePath;

                MailMessage message = new MailMessage();
                message.Body = body;

                message.From = new MailAddress(Sender);
                message.Sender = new MailAddress(Sender);
                message.Headers.Add("X-MELMETO-MD-GENERATED", "true");
                message.To.Add(new MailAddress(Recipient));
                // The machine name is appended so recipients can tell senders apart, for example
                // "Alerts (SRV01)".
                message.Subject = string.Format("{0} ({1})", Subject, Environment.MachineName);

                // Either the process identity or the explicit Credentials are used, never both.
                smtpClient.UseDefaultCredentials = !UseCredentials;

                if (UseCredentials)
                {
                    smtpClient.Credentials = Credentials;
                }

                // Both objects are disposed after sending, and any send exception propagates to
                // the caller of Send.
                using (smtpClient)
                using (message)
                {
                    smtpClient.Send(message);
                }
            }
            else
            {
                SmtpClient smtpClient = new SmtpClient(Server, Port);
                smtpClient.EnableSsl = EnableSSL;

                smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;

                MailMessage message = new MailMessage();
                message.Body = body;

                message.From = new MailAddress(Sender);
                message.Sender = new MailAddress(Sender);
                message.Headers.Add("X-MELMETO-MD-GENERATED", "true");
                message.To.Add(new MailAddress(Recipient));
                message.Subject = string.Format("{0} ({1})", Subject, Environment.MachineName);

                smtpClient.UseDefaultCredentials = !UseCredentials;

                if (UseCredentials)
                {
                    smtpClient.Credentials = Credentials;
                }

                using (smtpClient)
                using (message)
                {
                    smtpClient.Send(message);
                }
            }
        }

        /// <summary>
        /// Unlike Shout and Report, this does not catch exceptions, so configuration errors surface
        /// directly to the caller.
        /// </summary>
        public void Test()
        {
            Send("This message was sent as a test.");
        }

        protected override void Shout()
        {
            // The send attempt is tracked as its own operation. Failures are recorded on it
            // through Error, and SetComplete runs in every case.
            ReportingOperation operation = new ReportingOperation(OperationMaster);

            operation.Caption = "Sending Status Update Mail";

            try
            {
                Send(Body);
            }
            catch (Exception ex)
            {
                operation.Error(ex.Message, ex.ToString());
            }
            finally
            {
                operation.SetComplete();
            }
        }

        protected override void Report(ReportingOperation operation)
        {
            // Operations that do not request mail notification are ignored without creating a
            // tracking operation.
            if (operation.NotifyByMail)
            {
                ReportingOperation sendReportOperation = new ReportingOperation(OperationMaster);
                sendReportOperation.Caption = "Sending Status Update Mail";

                try
                {
                    StringBuilder sb = new StringBuilder();
                    // Detail messages are concatenated with no separator between them.
                    operation.Detail.Details.ForEach(
                        delegate(OperationDetail detail)
                        {
                            sb.Append(detail.Message);
                        });

                    Send(sb.ToString());
                }
                catch (Exception ex)
                {
                    sendReportOperation.Error(ex.Message, ex.ToString());
                }
                finally
                {
                    sendReportOperation.SetComplete();
                }
            }
        }
    }
}
