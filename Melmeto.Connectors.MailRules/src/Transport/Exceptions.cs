using System;
using System.Runtime.Serialization;

using Melmeto.Connectors.MailRules.Resources;
using Melmeto.Common.UI;
using Melmeto.Common.Extensions;
using System.Security.Permissions;

namespace Melmeto.Connectors.MailRules.Transport
{
	/// <summary>
	/// Represents an exception thrown by fault tolerance.
	/// </summary>
	[Serializable]
	public class FaultToleranceException : Exception
	{
		/// <summary>
		/// The results of the fault tolerance operation.
		/// </summary>
		private FaultToleranceResult m_MessageResult;

		/// <summary>
		/// Initializes a new instance of the <see cref="FaultToleranceException"/> class.
		/// </summary>
		/// <param name="message">The exception message.</param>
		public FaultToleranceException(string message) : base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FaultToleranceException"/> class.
		/// </summary>
		/// <param name="message">The exception message.</param>
		/// <param name="result">The fault tolerance results.</param>
		public FaultToleranceException(string message, FaultToleranceResult result)
			: base(message)
		{
			// Only the constructors that accept a result assign this field. All others leave it at
			// its default.
			this.m_MessageResult = result;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FaultToleranceException"/> class.
		/// </summary>
		/// <param name="innerException">The inner exception.</param>
		public FaultToleranceException(Exception innerException) : base(Strings.exceptionFaultTolerance, innerException)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FaultToleranceException"/> class.
		/// </summary>
		/// <param name="innerException">The inner exception.</param>
		/// <param name="result">The fault tolerance results.</param>
		public FaultToleranceException(Exception innerException, FaultToleranceResult result)
			: base(Strings.exceptionFaultTolerance, innerException)
		{
			// The message here comes from the shared fault-tolerance resource string, not the
			// caller, so the result and inner exception are what tell such instances apart.
			this.m_MessageResult = result;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FaultToleranceException"/> class.
		/// </summary>
		/// <param name="message">The exception message.</param>
		/// <param name="innerException">The inner exception.</param>
		public FaultToleranceException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FaultToleranceException"/> class.
		/// </summary>
		/// <param name="message">The exception message.</param>
		/// <param name="innerException">The inner exception.</param>
		/// <param name="result">The fault tolerance results.</param>
		public FaultToleranceException(string message, Exception innerException, FaultToleranceResult result)
			: base(message, innerException)
		{
			this.m_MessageResult = result;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FaultToleranceException"/> class.
		/// </summary>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		protected FaultToleranceException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			this.m_MessageResult = (FaultToleranceResult)info.GetValue("MessageResult", typeof(FaultToleranceResult));
		}

		/// <summary>
		/// Sets the <see cref="SerializationInfo"/> with information about the exception.
		/// </summary>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("MessageResult", this.m_MessageResult, typeof(FaultToleranceResult));
		}

		/// <summary>
		/// Gets the results of the fault tolerance operation.
		/// </summary>
		public FaultToleranceResult MessageResult
		{
			get
			{
				// Returns the default value of FaultToleranceResult when the instance came from a
				// constructor that takes no result, so callers must not assume every instance
				// carries one.
				return m_MessageResult;
			}
		}
	}

	/// <summary>
	/// Represents an exception thrown when quarantining a message fails.
	/// </summary>
	[Serializable]
	public class QuarantineFailureException : Exception
	{
		/// <summary>
		/// The reason for the exception
		/// </summary>
		private readonly QuarantineFailureReason m_FailureReason;

		/// <summary>
		/// Initializes a new instance of the <see cref="QuarantineFailureException"/> class.
		/// </summary>
		public QuarantineFailureException() : base(Strings.exceptionQuarantineFailure)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="QuarantineFailureException"/> class.
		/// </summary>
		/// <param name="message">The exception message.</param>
		public QuarantineFailureException(string message) : base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="QuarantineFailureException"/> class.
		/// </summary>
		/// <param name="reason">The quarantine failure reason.</param>
		public QuarantineFailureException(QuarantineFailureReason reason) : base(string.Format(Strings.exceptionQuarantineFailureReason, reason.GetDescription()))
		{
			// The reason's description is formatted into the message once, in the base call.
			// Keeping the reason here as well lets handlers branch on it without parsing the
			// message text.
			this.m_FailureReason = reason;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="QuarantineFailureException"/> class.
		/// </summary>
		/// <param name="reason">The quarantine failure reason.</param>
		/// <param name="innerException">The inner exception.</param>
		public QuarantineFailureException(QuarantineFailureReason reason, Exception innerException) : base(string.Format(Strings.exceptionQuarantineFailureReason, reason.GetDescription()), innerException)
		{
			// This matches the reason-only constructor, but the underlying failure is kept as the
			// inner exception.
			this.m_FailureReason = reason;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="QuarantineFailureException"/> class.
		/// </summary>
		/// <param name="innerException">The inner exception.</param>
		public QuarantineFailureException(Exception innerException) : base(Strings.exceptionQuarantineFailure, innerException)
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="QuarantineFailureException"/> class.
		/// </summary>
		/// <param name="message">The exception message.</param>
		/// <param name="innerException">The inner exception.</param>
		public QuarantineFailureException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="QuarantineFailureException"/> class.
		/// </summary>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		protected QuarantineFailureException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			this.m_FailureReason = (QuarantineFailureReason)info.GetValue("FailureReason", typeof(QuarantineFailureReason));
		}

		/// <summary>
		/// Sets the <see cref="SerializationInfo"/> with information about the exception.
		/// </summary>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("FailureReason", this.m_FailureReason, typeof(QuarantineFailureReason));
		}

		/// <summary>
		/// Gets the reason for the <see cref="QuarantineFailureException"/>.
		/// </summary>
		public QuarantineFailureReason FailureReason
		{
			get
			{
				// Constructors that take no reason leave this at the default value of
				// QuarantineFailureReason. A caller therefore cannot tell "no reason given" from a
				// reason equal to that default by reading this property alone.
				return this.m_FailureReason;
			}
		}
	}
}
