// Stands in for Outlook hosting a COM add-in. Usage:
//   mono OutlookHost.exe <add-in assembly> <module type> <mailbox address> <alias to send as> <subject>
// It signs in as the mailbox's Exchange user, connects the add-in module, composes a mail item in a new inspector,
// picks the alias in the inspector's form region (as the user would), sends the item into Sent Items, selects it in
// the explorer, and prints what the regions showed and the send-as header the item went out with.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AddinExpress.MSO;
using AddinExpress.OL;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
    public static class Program
    {
        /// <summary>The named property (internet header) the alias is kept in.</summary>
        public const string SendAsHeaderSchemaName = "http://schemas.microsoft.com/mapi/string/{00020386-0000-0000-C000-000000000046}/X-MELMETO-EMAILALIASMANAGER-SENDAS";

        public sealed class Result
        {
            public List<string> OfferedAliases;
            public Outlook.MailItem SentItem;
            public string SendAsHeader;
            public string ReadingPaneShows;
        }

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 5)
            {
                Console.Error.WriteLine("Usage: OutlookHost <add-in assembly> <module type> <mailbox address> <alias to send as> <subject>");
                return 1;
            }
            var result = Run(args[0], args[1], args[2], args[3], args[4]);
            Console.WriteLine("Compose region offered: {0}", string.Join(", ", result.OfferedAliases));
            Console.WriteLine("Sent with send-as header: {0}", result.SendAsHeader);
            Console.WriteLine("Reading pane shows: {0}", result.ReadingPaneShows);
            return 0;
        }

        public static Result Run(string assemblyName, string moduleType, string mailbox, string alias, string subject)
        {
            var user = new Outlook.AddressEntry
            {
                ID = "EX:" + mailbox,
                Name = mailbox,
                AddressEntryUserType = Outlook.OlAddressEntryUserType.olExchangeUserAddressEntry,
                ExchangeUser = new Outlook.ExchangeUser { Name = mailbox, PrimarySmtpAddress = mailbox }
            };
            var session = new Outlook.NameSpace(new Outlook.Recipient { AddressEntry = user });
            session.Accounts.Add(new Outlook.Account { SmtpAddress = mailbox, DisplayName = mailbox });
            var outlook = new Outlook.Application("16.0.4266.1001", session);

            var assembly = File.Exists(assemblyName) ? Assembly.LoadFrom(assemblyName) : Assembly.Load(assemblyName);
            var module = (ADXAddinModule)Activator.CreateInstance(assembly.GetType(moduleType, true));
            module.OnConnection(outlook);

            var result = new Result();
            var mail = (Outlook.MailItem)outlook.CreateItem(Outlook.OlItemType.olMailItem);
            mail.Subject = subject;
            mail.To = "someone@example.com";
            mail.SendUsingAccount = session.Accounts[1];
            mail.Display();

            var compose = RegionCombo(f => f.InspectorObj == mail.GetInspector);
            result.OfferedAliases = compose.Items.Cast<string>().ToList();
            compose.SelectedItem = alias;
            Application.DoEvents();
            mail.Send();

            var explorer = outlook.ActiveExplorer();
            explorer.ClearSelection();
            explorer.AddToSelection(mail);
            Application.DoEvents();
            result.SentItem = mail;
            result.SendAsHeader = mail.PropertyAccessor.GetProperty(SendAsHeaderSchemaName) as string;
            result.ReadingPaneShows = RegionCombo(f => f.ExplorerObj != null).Text;

            outlook.Quit();
            foreach (var form in Application.OpenForms.OfType<ADXOlForm>().ToList())
            {
                form.Close();
            }
            return result;
        }

        /// <summary>The alias combo of the open form region that matches.</summary>
        private static ComboBox RegionCombo(Func<ADXOlForm, bool> which)
        {
            var form = Application.OpenForms.OfType<ADXOlForm>().First(which);
            return Controls(form).OfType<ComboBox>().First();
        }

        private static IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (var grandChild in Controls(child))
                {
                    yield return grandChild;
                }
            }
        }
    }
}
