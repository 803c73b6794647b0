/*
 * Turns a content stream into an IEnvelope by passing it to Envelope.Create.
 */
using System.IO;
using Melmeto.Messaging;
using Melmeto.Messaging.Transport.E2007;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data
{
	public static class SuspiciousMailHelper
	{
		public static IEnvelope DeserializeEnvelope(Stream content)
		{
			// A null stream exits before Envelope.Create is reached.
			if (content == null) return null;
			return Envelope.Create(content);
		}
	}
}
