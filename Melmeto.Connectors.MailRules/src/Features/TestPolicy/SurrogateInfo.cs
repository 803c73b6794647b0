/*
 * Immutable record pairing a streaming context and a type with the serialization surrogate for
 * them; all three values are set once by the constructor and only read back afterwards.
 */
using System;
using System.Runtime.Serialization;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy
{
	public sealed class SurrogateInfo
	{
		private readonly StreamingContext m_Context;
		private readonly Type m_Type;
		private readonly ISerializationSurrogate m_Surrogate;

		public SurrogateInfo(StreamingContext context, Type type, ISerializationSurrogate surrogate)
		{
			this.m_Context = context;
			this.m_Type = type;
			this.m_Surrogate = surrogate;
		}

		public StreamingContext Context
		{
			get { return this.m_Context; }
		}

		public Type Type
		{
			get { return this.m_Type; }
		}

		public ISerializationSurrogate Surrogate
		{
			get { return this.m_Surrogate; }
		}
	}
}
