/*
 * Extends Operation with a flag saying whether the operation should be reported by mail, read and
 * written under a private lock.
 */
namespace Melmeto.Diagnostics
{
	/// <summary>
	/// Represents a single operation to be logged.		
	/// </summary>
	[System.Serializable]
	public class ReportingOperation : Operation
	{
		private bool notifyByMail = false;

		#region Public Properties

	    public bool NotifyByMail
		{
		    get
			{
				bool b = false;
				lock(_syncObject)
				{
				    b = notifyByMail;
				}
				return b;
			}
			set
			{
				lock(_syncObject)
				{
					notifyByMail = value;
				}
			}
		}

		#endregion

		/// <summary>
		/// Per-instance lock used only by NotifyByMail.
		/// </summary>
		object _syncObject = new object();

		public ReportingOperation()
			: base()
		{
		}

		public ReportingOperation(OperationMaster master)
			: base(master)
		{
		}
	}
}
