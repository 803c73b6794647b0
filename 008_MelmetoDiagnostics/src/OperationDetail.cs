using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace Melmeto.Diagnostics
{
	/// <summary>
	/// A node in an operation, can store information, warnings and errors, as well as contain
	/// other nodes.
	/// </summary>
	[Serializable]
	public class OperationDetail
	{
		/// <summary>
		/// sets the type of description
		/// </summary>
		public enum DetailType
		{
			/// <summary>
			/// Information is zero, so a detail whose type is never set counts as Information.
			/// </summary>
			[XmlEnum(Name = "i")]
			Information = 0,
			[XmlEnum(Name = "w")]
			Warning,
			[XmlEnum(Name = "e")]
			Error
		}
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="OperationDetail"/> class.
		/// </summary>
		/// <param name="op">The op.</param>
		public OperationDetail(Operation op) : this()
		{
			Operation = op;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OperationDetail"/> class.
		/// </summary>
		/// <param name="op">The op.</param>
		/// <param name="parent">The parent.</param>
		/// <param name="message">The message.</param>
		/// <param name="type">The type.</param>
		public OperationDetail(Operation op, OperationDetail parent, string message, DetailType type)
			: this(op)
		{
			Parent = parent;
			Message = message;
			Type = type;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OperationDetail"/> class.
		/// </summary>
		/// <param name="op">The op.</param>
		/// <param name="parent">The parent.</param>
		/// <param name="ex">The ex.</param>
		public OperationDetail(Operation op, OperationDetail parent, Exception ex) : this(op)
		{
			Parent = parent;
			Exception = ex;
			// Message is left null, so ToString prints an empty message for such a detail.
			Type = DetailType.Error;
		}

		private OperationDetail()
		{
			// Every constructor runs this, so TimeStamp is the local creation time.
			TimeStamp = DateTime.Now;
		}
		#endregion

		#region Attributes
		/// <summary>
		/// Gets or sets the type of the custom.
		/// </summary>
		/// <value>The type of the custom.</value>
		[XmlElement(ElementName = "x")]
		public string CustomType { get; set; }

		/// <summary>
		/// Gets or sets the details conected with this exception.
		/// </summary>
		/// <value>The details.</value>
		[XmlElement(ElementName = "d")]
		public List<OperationDetail> Details { get; internal set; }

		/// <summary>
		/// Gets the exception.
		/// </summary>
		/// <value>The exception.</value>
		[XmlIgnore]
		public Exception Exception { get; private set; }

		/// <summary>
		/// Gets or sets the message.
		/// </summary>
		/// <value>The message.</value>
		[XmlElement(ElementName = "m")]
		public string Message { get; set; }

		/// <summary>
		/// Gets the parent.
		/// </summary>
		///              
		/// <value>The parent.</value>
		[XmlIgnore]
		public OperationDetail Parent { get; private set; }

		/// <summary>
		/// Gets or sets the time stamp.
		/// </summary>
		/// <value>The time stamp.</value>
		[XmlElement(ElementName = "t")]
		public DateTime TimeStamp { get; internal set; }
		[XmlElement(ElementName = "l")]
		public DetailType Type { get; internal set; }

		[XmlIgnore]
		private Operation Operation { get; set; }
		#endregion
		#region Methods
		/// <summary>
		/// Tracks errors in the operation detail list.
		/// </summary>
		/// <param name="exceptionMessage">The exception message.</param>
		/// <param name="exceptionToString">The exception to string.</param>
		/// <returns></returns>
		public OperationDetail Error(string exceptionMessage, string exceptionToString)
		{
			OperationDetail d = NewDetail(exceptionMessage, DetailType.Error);
			// Marks this detail and every ancestor Error, up to the root, whose type decides the
			// operation's state and entry type.
			for (OperationDetail od = this; od != null; od = od.Parent)
				od.Type = DetailType.Error; // set the reoccuring type.

			// The full text goes in a child Information detail under the new error; a null or
			// empty value adds none.
			if (!string.IsNullOrEmpty(exceptionToString)) d.Info(exceptionToString);

			return d;
		}

		/// <summary>
		/// Tracks exceptions in the operation detail list.
		/// </summary>
		/// <param name="ex">The ex.</param>
		/// <returns></returns>
		public OperationDetail Except(Exception ex)
		{
			// ex must be non-null. For example, an exception "Timeout" yields an Error child
			// "Timeout" holding one Information child with ex.ToString().
			OperationDetail d = NewDetail(ex.Message, DetailType.Error);
			for (OperationDetail od = this; od != null; od = od.Parent) od.Type = DetailType.Error;
			d.Info(ex.ToString());
			return d;
		}

		/// <summary>
		/// Tracks information in the operation detail list.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <returns></returns>
		public OperationDetail Info(string message)
		{
			OperationDetail d = NewDetail(message, DetailType.Information);
			return d;
		}

		/// <summary>
		/// Converts this OperationDetail into a string.
		/// </summary>
		/// <param name="sb">The sb.</param>
		/// <param name="prefix">The prefix.</param>
		public void ToString(StringBuilder sb, string prefix)
		{
			try
			{
				sb.Append(prefix);
				sb.Append(TimeStamp.ToString("HH:mm:ss.fff"));
				sb.Append(": ");
				sb.Append(Type.ToString());
				if (!string.IsNullOrEmpty(CustomType))
				{
					sb.Append(": ");
					sb.Append(CustomType);
				}
				sb.Append(": ");
				sb.Append(Message);
				sb.Append(Environment.NewLine);

				if (Details != null)
				{
					// Each nesting level adds one tab, so a child at depth two prints with two
					// leading tabs.
					var subTabPrefix = prefix + '\t';
					foreach (OperationDetail od in Details)
					{
						try
						{
							// A child that fails is skipped so its siblings still print. A failure
							// in this node's own line leaves the builder partly written.
							od.ToString(sb, subTabPrefix);
						}
						catch
						{
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// tracks warnings in the operation detail list
		/// </summary>
		/// <param name="message">The message.</param>
		/// <returns></returns>
		public OperationDetail Warning(string message)
		{
			OperationDetail d = NewDetail(message, DetailType.Warning);
			// Marks this detail and every ancestor Warning.
			for (OperationDetail od = this; od != null; od = od.Parent) od.Type = DetailType.Warning;
			return d;
		}

		/// <summary>
		/// News the detail.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="type">The type.</param>
		/// <returns></returns>
		private OperationDetail NewDetail(string message, DetailType type)
		{
			// Operation must be set: the child shares it, and FireInformation runs on it for every
			// addition.
			OperationDetail d = new OperationDetail(Operation, this, message, type);
			if (Details == null)
				Details = new List<OperationDetail>();
			Details.Add(d);
			Operation.FireInformation();
			return d;
		}
		#endregion
	}
}
