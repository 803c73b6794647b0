/*
 * Creates the store for flagged messages. The parameterless overload passes Normal options to the
 * second overload, which builds a new SuspiciousMailDataContext.
 */
using Melmeto.Messaging;
using Melmeto.Messaging.Transport.E2007;
using Melmeto.PolicyProcessingEngine.Pipeline;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data
{
	public static class SuspiciousMailFactory
	{
		public static ISuspiciousMessageDataContext CreateDataContext()
		{
			return CreateDataContext(SuspiciousMailFactoryOptions.Normal);
		}

		public static ISuspiciousMessageDataContext CreateDataContext(SuspiciousMailFactoryOptions options)
		{
            ISuspiciousMessageDataContext SuspiciousMessageDataContext;
            // Each call yields a separate instance; nothing here caches or shares contexts.
            SuspiciousMessageDataContext = new SuspiciousMailDataContext();
			return SuspiciousMessageDataContext;
		}
	}
}
