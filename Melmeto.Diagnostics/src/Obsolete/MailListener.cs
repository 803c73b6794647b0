using System;

namespace Melmeto.Diagnostics.Obsolete
{
	/// <summary>
	/// The MailListener is used to report error and warning messages by email.
	/// </summary>
	[Obsolete]
	public class MailListener : Listener
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MailListener"/> class.
		/// </summary>
		/// <param name="operationMaster">The operation master which produces entries.</param>
		/// <param name="latency">The latency, lag time, used to increase efficiency as operations are batched.</param>
		public MailListener(OperationMaster operationMaster, int latency)
			: base(operationMaster, latency)
		{
			// The base constructor already applied latency. Setting it again disposes and
			// recreates the timer with the same period.
			Latency = latency;
		}
		#endregion

		#region Methods

		protected override void Report(ReportingOperation operation)
		{
			throw new NotSupportedException();
		}

		protected override void Shout()
		{
			// DoShout calls this whenever the history is non-empty, so accepted operations surface
			// as this exception.
			throw new NotSupportedException();
		}
		#endregion
		#region Attributes
		/// <summary>
		/// Gets or sets a value indicating whether [use local E2007 pickup folder] for mail shouts.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [use local E2007 pickup folder]; otherwise, <c>false</c>.
		/// </value>
		public bool UseLocalE2007PickupFolder { get; set; }

		/// <summary>
		/// Gets the sender of the email.
		/// </summary>
		/// <value>The sender.</value>
		public string Sender
		{
			get
			{
				// Sender has no backing value; reading it always throws.
				throw new NotSupportedException();
			}
		}
		#endregion
	}
}
