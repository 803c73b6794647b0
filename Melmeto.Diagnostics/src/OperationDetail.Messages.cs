using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace Melmeto.Diagnostics
{   
    /// <summary>
    /// Class for Serialization and Interrogation of an Operation and Nested Operation objects.
    /// </summary>
    [Serializable]
    public partial class OperationDetail
    {
        /// <summary>
        /// The types of message that may be encountered by an operation
        /// </summary>
        public enum DetailType
        {
            /// <summary>
            /// Short XML names keep the serialised logs small, and renaming them would break
            /// existing stored data.
            /// </summary>
            [XmlEnum(Name = "i")]
            Information,
            [XmlEnum(Name = "w")]
            Warning,
            [XmlEnum(Name = "e")]
            Error,
            /// <summary>
            /// An action taken (shown by the Test Policy flow diagram).
            /// </summary>
            [XmlEnum(Name = "a")]
            Action,
            /// <summary>
            /// A result reached (shown by the Test Policy flow diagram).
            /// </summary>
            [XmlEnum(Name = "r")]
            Result
        }

        #region Constructors
        private DateTime _timestamp;
        private Operation _operation;
        private OperationDetail _parent;
        private string _message;
        private DetailType _detailType;
        private List<OperationDetail> _colDetails;
        private string _customType;


        /// <summary>
        /// Public constructor
        /// </summary>
        public OperationDetail()
        {
            _timestamp = DateTime.Now;
        }

        /// <summary>
        /// Initializes a new instance of the OperationDetail class.
        /// </summary>
        /// <param name="op">The operation on which this detail must reside</param>
        public OperationDetail(Operation op)
        {
            _timestamp = DateTime.Now;
            _operation = op;
        }

        /// <summary>
        /// Initializes a new instance of the OperationDetail class.
        /// </summary>
        /// <param name="op">The operation Supervising this operation detail</param>
        /// <param name="parent">The parent detail</param>
        /// <param name="message">The detail message or error</param>
        /// <param name="type">The type of message</param>
        public OperationDetail(Operation op, OperationDetail parent, string message, DetailType type)
        {
            _timestamp = DateTime.Now;
            _operation = op;
            _parent = parent;
            _message = message;
            _detailType = type;
        }
        #endregion

        #region Properties



        /// <summary>
        /// The parent detail.
        /// </summary>
        [XmlIgnore]
        public OperationDetail Parent
        {
            // This property is not serialised, so after deserialisation Parent is null and Warning
            // and Error cannot pass their type up the tree.
            get { return _parent; }
            private set { _parent = value; }
        }

        /// <summary>
        /// The raw message detail.
        /// </summary>
        [XmlElement(ElementName = "m")]
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        /// <summary>
        /// List of child OperationDetails objects within the Operation.
        /// </summary>
        [XmlElement(ElementName = "d")]
        public List<OperationDetail> Details
        {
            // This is null until the first child is added, and callers that enumerate it must
            // check for null.
            get { return _colDetails; }
            set { _colDetails = value; }
        }

        /// <summary>
        /// The time of the message.
        /// </summary>
        [XmlElement(ElementName = "t")]
        public DateTime TimeStamp
        {
            get { return _timestamp; }
            set { _timestamp = value; }
        }

        /// <summary>
        /// The type of this message.
        /// </summary>
        [XmlElement(ElementName = "l")]
        public DetailType Type
        {
            get { return _detailType; }
            set { _detailType = value; }
        }


        /// <summary>
        /// The Operation about which this message is relevant.
        /// </summary>
        [XmlIgnore]
        public Operation Operation
        {
            get { return _operation; }
            internal set { _operation = value; }
        }


        /// <summary>
        /// The custom type, this is practically anything.
        /// </summary>
        /// <remarks>
        /// Custom type of message. This is written after the message type, separated by ': '.
        /// </remarks>
        [XmlElement(ElementName = "c")]
        public string CustomType
        {
            get { return _customType; }
            set { _customType = value; }
        }
        #endregion

        #region Message Processing

        /// <summary>
        /// Adds an information message to the Operation.
        /// </summary>
        /// <param name="message">The message to add.</param>
        public OperationDetail Info(string message)
        {
            return NewDetail(message, DetailType.Information);
        }

        /// <summary>
        /// Adds a warning message to the Operation.
        /// </summary>
        /// <param name="message">The warning message</param>
        public OperationDetail Warning(string message)
        {
            OperationDetail returnValue = NewDetail(message, DetailType.Warning);
            OperationDetail target = this;
            // The Warning type is set on this detail and on every ancestor up to the root, which
            // is how the operation's CurrentState learns of it.
            while (target != null)
            {
                // An existing Error type is kept, so a Warning logged after an Error does not
                // lower that chain from Error to Warning.
                if (target.Type != DetailType.Error)
                {
                    target.Type = DetailType.Warning;
                }
                target = target.Parent;
            }
            return returnValue;
        }

        /// <summary>
        /// Adds an exception to the Operation.
        /// </summary>
        /// <param name="exceptionMessage">Exception.Message</param>
        /// <param name="exceptionToString">Exception.ToString()</param>
        public OperationDetail Error(string exceptionMessage, string exceptionToString)
        {
            OperationDetail returnValue = NewDetail(exceptionMessage, DetailType.Error);
            OperationDetail target = this;
            while (target != null)
            {
                target.Type = DetailType.Error;
                target = target.Parent;
            }

            // The full exception text is added as an Information child of the error detail.
            returnValue.Info(exceptionToString);
            return returnValue;
        }

        private OperationDetail NewDetail(string message, DetailType type)
        {
            OperationDetail returnValue = new OperationDetail(Operation, this, message, type);
            if (Details == null)
            {
                Details = new List<OperationDetail>();
            }
            Details.Add(returnValue);
            // Requires Operation to be set, so a detail built with the parameterless constructor
            // throws here.
            Operation.FireInformation(returnValue);
            return returnValue;
        }
        #endregion

        /// <summary>
        /// Serialises details - heavily utilised by Diagnostics.Operation.ToString()
        /// </summary>
        /// <param name="sb">The buffer to which serialised operation is appended</param>
        /// <param name="prefix">The prefix to appear on any lines as they are formed</param>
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
                    // Each level of nesting adds one tab of indent.
                    string newPrefix = prefix + '\t';
                    foreach (OperationDetail detail in Details)
                    {
                        try
                        {
                            detail.ToString(sb, newPrefix);
                        }
                        catch (InvalidOperationException)
                        {
                            //Ignore casusal sporadic serialisation attempts whilst being written
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
