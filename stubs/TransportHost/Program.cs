// Stands in for the Exchange transport service that hosts agents. Usage:
//   mono TransportHost.exe <assembly> <factory type> <input folder> <output folder> [remote IP of the SMTP sessions]
// It loads the agent factory, reads each .eml of the input folder (an envelope may lead it as X-Sender/X-Receiver
// lines), raises the routing agent events (submitted, resolved, routed, categorized) or, for an SMTP receive agent,
// the protocol events of one external SMTP session, and writes what goes on (forked copies included) to the output
// folder, the envelope leading each file; mail the agent submits through the server is written there too. As Exchange's
// connection filtering, it marks the mail of a session whose remote IP (127.0.0.1 unless given) is on the IP allow list
// of the Exchange snap-in stand-in as IsOnAllowList.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net;
using System.Reflection;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Email;
using Microsoft.Exchange.Data.Transport.Routing;
using Microsoft.Exchange.Data.Transport.Smtp;

namespace TransportHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 4 && args.Length != 5)
            {
                Console.Error.WriteLine("Usage: TransportHost <assembly> <factory type> <input folder> <output folder> [remote IP]");
                return 1;
            }
            Run(args[0], args[1], args[2], args[3], args.Length == 5 ? IPAddress.Parse(args[4]) : IPAddress.Loopback);
            return 0;
        }

        /// <summary>Runs every .eml of the input folder through the agent; returns the files written.</summary>
        public static IList<string> Run(string assemblyName, string factoryType, string inputFolder, string outputFolder, IPAddress remoteAddress = null)
        {
            var assembly = File.Exists(assemblyName) ? Assembly.LoadFrom(assemblyName) : Assembly.Load(assemblyName);
            var factory = Activator.CreateInstance(assembly.GetType(factoryType, true));
            Directory.CreateDirectory(outputFolder);
            var server = new Server(outputFolder);
            try
            {
                foreach (var file in Directory.GetFiles(inputFolder, "*.eml").OrderBy(f => f))
                {
                    var name = Path.GetFileNameWithoutExtension(file);
                    MailItem item;
                    using (var stream = File.OpenRead(file))
                    {
                        item = MailItem.Load(stream);
                    }
                    var routing = factory as RoutingAgentFactory;
                    var receive = factory as SmtpReceiveAgentFactory;
                    var results = routing != null ? Route(routing.CreateAgent(server), item)
                                : Receive(receive.CreateAgent(server), item, name, remoteAddress ?? IPAddress.Loopback);
                    for (int i = 0; i < results.Count; i++)
                    {
                        server.Write(results[i], Path.Combine(outputFolder, name + (i == 0 ? "" : ".fork" + i) + ".eml"));
                    }
                }
            }
            finally
            {
                var close = factory.GetType().GetMethod("Close", Type.EmptyTypes);
                close.Invoke(factory, null);
            }
            return server.Written;
        }

        /// <summary>Raises the four routing events in transport order; a forked copy gets the event it was forked in, deleted items leave.</summary>
        static List<MailItem> Route(RoutingAgent agent, MailItem item)
        {
            var items = new List<MailItem> { item };
            var events = new Func<MailItem, QueuedMessageEventSource>[] { agent.RaiseSubmitted, agent.RaiseResolved, agent.RaiseRouted, agent.RaiseCategorized };
            foreach (var raise in events)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    var source = raise(items[i]);
                    items.AddRange(source.Forks);
                    if (source.DeferredFor.HasValue)
                    {
                        Console.WriteLine("Deferred for {0}: {1}", source.DeferredFor.Value, items[i].Message.Subject);
                    }
                    if (source.Deleted)
                    {
                        items.RemoveAt(i--);
                    }
                }
            }
            return items;
        }

        /// <summary>One external SMTP session from the remote address; a rejection ends it and nothing is delivered.</summary>
        static List<MailItem> Receive(SmtpReceiveAgent agent, MailItem item, string name, IPAddress remoteAddress)
        {
            var session = new SmtpSession(new IPEndPoint(remoteAddress, 25), true);
            if (IsOnAllowList(remoteAddress))
            {
                item.Properties["Microsoft.Exchange.IsOnAllowList"] = true;
            }
            var steps = new List<KeyValuePair<string, Func<ReceiveEventSource>>>
            {
                Step("EHLO", () => agent.RaiseConnect(session)),
                Step("MAIL", () => agent.RaiseMailCommand(session, item)),
            };
            steps.AddRange(item.Recipients.Select(r => Step("RCPT", () => agent.RaiseRcptCommand(session, item, r.Address))));
            steps.Add(Step("DATA", () => agent.RaiseEndOfHeaders(session, item)));
            steps.Add(Step("DATA", () => agent.RaiseEndOfData(session, item)));
            var delivered = true;
            foreach (var step in steps)
            {
                var source = step.Value();
                if (source.Rejection.HasValue)
                {
                    Console.WriteLine("Rejected {0}: {1}", name, source.Rejection.Value);
                    agent.RaiseReject(session, source.Rejection.Value, step.Key);
                    delivered = false;
                }
                var message = source as ReceiveMessageEventSource;
                if (message != null && message.QuarantineReason != null)
                {
                    Console.WriteLine("Quarantined {0}: {1}", name, message.QuarantineReason);
                }
                if (!delivered || source.Disconnected)
                {
                    delivered = delivered && !source.Disconnected;
                    break;
                }
            }
            agent.RaiseDisconnect(session);
            return delivered ? new List<MailItem> { item } : new List<MailItem>();
        }

        /// <summary>Whether the address is on the IP allow list the Exchange snap-in keeps (none when it is not installed).</summary>
        static bool IsOnAllowList(IPAddress address)
        {
            var configuration = RunspaceConfiguration.Create();
            PSSnapInException warning;
            try
            {
                configuration.AddPSSnapIn("Microsoft.Exchange.Management.PowerShell.E2010", out warning);
            }
            catch (PSArgumentException)
            {
                return false;
            }
            using (var runspace = RunspaceFactory.CreateRunspace(configuration))
            {
                runspace.Open();
                using (var pipeline = runspace.CreatePipeline())
                {
                    var command = new Command("Get-IPAllowListEntry");
                    command.Parameters.Add("IPAddress", address.ToString());
                    pipeline.Commands.Add(command);
                    return pipeline.Invoke().Count > 0;
                }
            }
        }

        static KeyValuePair<string, Func<ReceiveEventSource>> Step(string command, Func<ReceiveEventSource> raise)
        {
            return new KeyValuePair<string, Func<ReceiveEventSource>>(command, raise);
        }

        /// <summary>The server the agents run in: submitted mail is written to the output folder.</summary>
        sealed class Server : SmtpServer
        {
            readonly string outputFolder;
            internal readonly List<string> Written = new List<string>();

            internal Server(string outputFolder)
            {
                this.outputFolder = outputFolder;
            }

            public override string Name { get { return Environment.MachineName; } }
            public override AddressBook AddressBook { get { return null; } }
            public override AcceptedDomainCollection AcceptedDomains { get { return null; } }

            public override void SubmitMessage(EmailMessage message)
            {
                Write(MailItem.FromMessage(message), Path.Combine(outputFolder, "submitted-" + Guid.NewGuid().ToString("N") + ".eml"));
            }

            internal void Write(MailItem item, string path)
            {
                using (var stream = File.Create(path))
                {
                    item.WriteTo(stream);
                }
                Written.Add(path);
                Console.WriteLine("Wrote {0}", path);
            }
        }
    }
}
