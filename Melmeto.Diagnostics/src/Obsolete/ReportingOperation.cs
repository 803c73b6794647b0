using System;

namespace Melmeto.Diagnostics.Obsolete
{
	/// <summary>
	/// ReportingOperation inherits the Operation Base class
	/// This is a special operation master which is used to report messages
	/// </summary>
	[Obsolete]
	[Serializable]
	public class ReportingOperation : Operation
	{
		/// <summary>
		/// Listener hands operations of this type to Report instead of its history. This lock is
		/// separate from the base class's and guards only notifyByMail.
		/// </summary>
		private readonly object _syncObject = new object();

		/// <summary>
		/// Initializes a new instance of the <see cref="ReportingOperation"/> class.
		/// </summary>
	    private ReportingOperation()
		{
		}

		/// <summary>
		/// Whether the report is to be notified by mail.
		/// </summary>
		private bool notifyByMail;

		/// <summary>
		/// Gets or sets a value indicating whether [notify by mail].
		/// </summary>
		/// <value><c>true</c> if [notify by mail]; otherwise, <c>false</c>.</value>
		public bool NotifyByMail
		{
			get
			{
				lock (_syncObject)
				{
					return notifyByMail;
				}
			}

			set
			{
				lock (_syncObject)
				{
					notifyByMail = value;
				}
			}
		}
	}
}
