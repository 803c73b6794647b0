/*
 * A minimal SMTP server for tests. It listens on the loopback address, and a background thread
 * serves one client at a time. It answers 250 to every command but DATA and QUIT, and stores the
 * text of each DATA section. WaitForMessage polls for the first stored message. Dispose stops the
 * listener, which makes the blocked accept throw and ends the thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Melmeto.Tests.Diagnostics
{
	/// <summary>
	/// A tiny SMTP server on 127.0.0.1 and a free port: accepts every sender and recipient and keeps
	/// each message's DATA.
	/// </summary>
	internal sealed class SmtpSink : IDisposable
	{
		/// <summary>
		/// Port 0 lets the operating system choose a free port; Port reads the one it chose.
		/// </summary>
		private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
		private readonly List<string> _messages = new List<string>();
		private readonly Thread _thread;

		public SmtpSink()
		{
			_listener.Start();
			// As a background thread it does not keep the test process alive after the run.
			_thread = new Thread(Serve) { IsBackground = true };
			_thread.Start();
		}

		public int Port
		{
			get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
		}

		/// <summary>
		/// Returns the first stored message, checking every 50 ms, or null when the timeout passes
		/// with none.
		/// </summary>
		public string WaitForMessage(TimeSpan timeout)
		{
			var end = DateTime.UtcNow + timeout;
			while (DateTime.UtcNow < end)
			{
				lock (_messages)
				{
					if (_messages.Count > 0)
						return _messages[0];
				}
				Thread.Sleep(50);
			}
			return null;
		}

		public void Dispose()
		{
			_listener.Stop();
		}

		private void Serve()
		{
			try
			{
				while (true)
				{
					using (var client = _listener.AcceptTcpClient())
					using (var stream = client.GetStream())
					{
						var reader = new StreamReader(stream, Encoding.ASCII);
						var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
						writer.WriteLine("220 localhost SMTP sink");
						string line;
						while ((line = reader.ReadLine()) != null)
						{
							var command = line.ToUpperInvariant();
							if (command.StartsWith("DATA"))
							{
								writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
								var data = new StringBuilder();
								// The lines up to a lone "." are the message; the "." line itself
								// is not stored.
								while ((line = reader.ReadLine()) != null && line != ".")
									data.AppendLine(line);
								// The lock pairs with the one in WaitForMessage, since the list is
								// read from the test thread.
								lock (_messages)
									_messages.Add(data.ToString());
								writer.WriteLine("250 OK");
							}
							else if (command.StartsWith("QUIT"))
							{
								writer.WriteLine("221 Bye");
								break;
							}
							else
							{
								writer.WriteLine("250 OK");
							}
						}
					}
				}
			}
			catch (Exception)
			{
				// Stopped (Dispose) or the client went away: the sink is done.
			}
		}
	}
}
