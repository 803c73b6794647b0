using System;
using System.Text;
using System.Xml.Serialization;
using Melmeto.IO;
using Melmeto.Common;


namespace Melmeto.Diagnostics
{
    /// <summary>
    /// Operation class
    /// </summary>
    [Serializable, XmlRoot(ElementName = "o", Namespace = "")]
    public class Operation : MarshalByRefObject
    {
        /// <summary>
        /// Delegate for handling operation changed event.
        /// </summary>
        /// <param name="sender">source of event.</param>
        /// <param name="args">argument instance containing event data.</param>
        public delegate void ChangedHandler(object sender, OperationChangedEventArgs args);
        /// <summary>
        /// Delegate for handling Operation Completed event event.
        /// </summary>
        /// <param name="sender">source of event.</param>
        /// <param name="args">argument instance containing event data.</param>
        public delegate void CompleteHandler(object sender, OperationCompleteArgs args);
        /// <summary>
        /// Delegate for handling Operation Information event event.
        /// </summary>
        /// <param name="sender">source of event.</param>
        /// <param name="args">argument instance containing event data.</param>
        public delegate void InformationHandler(object sender, OperationInformationEventArgs args);

        /// <summary>
        /// An Operation must be in the Started state until it is completed, in which case the State is its final outcome.
        /// </summary>
        public enum State
        {
            /// <summary>
            /// Operation is currently running
            /// </summary>
            [XmlEnum(Name = "s")]
            Started,
            /// <summary>
            /// Operation encountered a fatal error
            /// </summary>
            [XmlEnum(Name = "e")]
            Error,
            /// <summary>
            /// Operation encountered a non-fatal error
            /// </summary>
            [XmlEnum(Name = "w")]
            Warning,
            /// <summary>
            /// Operation completed without error
            /// </summary>
            [XmlEnum(Name = "c")]
            Complete
        }

        #region Delegates

        /// <summary>
        /// Raised whenever Caption or CurrentState is set.
        /// </summary>
        public event ChangedHandler OperationChanged;
        public event InformationHandler Information;
        /// <summary>
        /// Raised when CurrentState is set to any value other than Started, and it can fire more
        /// than once if the state is set again.
        /// </summary>
        public event CompleteHandler Complete;

        #endregion

        #region Members

        /// <summary>
        /// Root detail of the tree. Its Message holds the Caption and its TimeStamp holds the
        /// Created time.
        /// </summary>
        private OperationDetail _baseDetail = new OperationDetail();
        private State m_state = State.Started;
        private object _syncObject = new object();
        #endregion members

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public Operation()
        {
            Detail.Operation = this;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Master">The Operation Master on which this Operation will be created</param>
        public Operation(OperationMaster Master)
        {
            Detail.Operation = this;
            // Registers the operation with the master after the detail back-reference is in place.
            Master.CreateNew(this);
        }
        #endregion constructors

        #region Properties

        /// <summary>
        /// The most recent details for this operation.
        /// </summary>
        [XmlElement(ElementName = "d")]
        public OperationDetail Detail
        {
            get
            { OperationDetail returnValue = null;
                lock (_syncObject)
                {
                    returnValue = _baseDetail;
                }
                return returnValue;
            }
            set
            {
                lock (_syncObject)
                {
                    _baseDetail = value;
                }
            }
        }


        /// <summary>
        /// The time at which the Operation was initialised.
        /// </summary>
        [XmlIgnore, Melmeto.IO.IndexRecordKey]
        public DateTime Created
        {
            get
            {DateTime returnValue;
                lock (_syncObject)
                {
                    returnValue = Detail.TimeStamp;
                }
                return returnValue;
            }
            set
            {
                lock (_syncObject)
                {
                    Detail.TimeStamp = value;
                }
            }
        }

        /// <summary>
        /// Whether the Operation is complete.
        /// </summary>
        public bool IsComplete
        {
            get
            {bool returnValue;
                lock (_syncObject)
                {
                    // Any state other than Started counts as complete, including Warning and
                    // Error.
                    returnValue = m_state != State.Started;
                }
                return returnValue;
            }
        }


        /// <summary>
        /// The caption to be displayed.
        /// </summary>
        [XmlIgnore]
        public virtual string Caption
        {
            get
            {String returnValue;
                lock (_syncObject)
                {
                    returnValue = Detail.Message;
                }
                return returnValue;
            }
            set
            {
                lock (_syncObject)
                {
                    Detail.Message = value;
                }
                if (OperationChanged != null)
                {
                    OperationChanged(this, new OperationChangedEventArgs(this));
                }
            }
        }


        /// <summary>
        /// The current state of the operation.
        /// </summary>
        [XmlElement(ElementName = "s"), Melmeto.IO.IndexRecordValue(1, typeof(byte))]
        public State CurrentState
        {
            get
            {State returnValue;
                lock (_syncObject)
                {
                    // Before completion the reported state is taken from the root detail's type,
                    // so a running operation shows Warning or Error as soon as one is logged.
                    if (IsComplete)
                    {
                        returnValue = m_state;
                    }
                    else
                    {
                        switch (Detail.Type)
                        {
                            case OperationDetail.DetailType.Information:
                                returnValue = m_state;
                                break;
                            case OperationDetail.DetailType.Warning:
                                returnValue = State.Warning;
                                break;
                            case OperationDetail.DetailType.Error:
                            // Any detail type that is not listed is reported as Error.
                            default:
                                returnValue = State.Error;
                                break;
                        }
                    }
                }
                return returnValue;
            }
            set
            {
                lock (_syncObject)
                {
                    m_state = value;
                }

                // The events fire outside the lock, so handlers can read the operation's
                // properties without blocking on its lock.
                if (OperationChanged != null)
                {
                    OperationChanged(this, new OperationChangedEventArgs(this));
                }

                if (Complete != null)
                {
                    if (IsComplete)
                    {
                        Complete(this, new OperationCompleteArgs(this));
                    }
                }
            }
        }

        #endregion Properties

        #region Message Handling
        /// <summary>
        /// Handles information messages from the operation either supervised by OperationMaster or otherwise.
        /// </summary>
        /// <remarks>
        /// Information is only recorded while the operation is still in the Started state.
        /// </remarks>
        /// <param name="message">The information message to log</param>
        /// <returns>The created OperationDetail full of this new information(as are all the other handlers).</returns>
        public OperationDetail Info(string message)
        {
            // Information is dropped once the operation is complete, but warnings and errors are
            // still recorded after completion.
            if (m_state == State.Started)
            {
                return Detail.Info(message);
            }
            return null;
        }

        /// <summary>
        /// Handles warning messages from the operation either supervised by OperationMaster or otherwise.
        /// </summary>
        /// <remarks>
        /// This method automatically upgrades the overall result of the Operation to the warning state.
        /// </remarks>
        /// <param name="message">Information about the warning</param>
        public OperationDetail Warning(string message)
        {
            OperationDetail returnDetail = Detail.Warning(message);
            // Setting the state to its current value raises OperationChanged, and it raises
            // Complete again if the operation has already finished.
            CurrentState = m_state;
            return returnDetail;
        }

        /// <summary>
        /// Handles exception messages from the operation either supervised by OperationMaster or otherwise and automatically directs operation to completion.
        /// </summary>
        /// <remarks>
        /// <b>SIDE EFFECT: Completion</b><br />
        /// This method will place the operation automatically into its completed state thereby informing the listener.<br />
        /// <br/>
        /// The ToString representation of the Exception will automatically be appended to the Exception Message as a
        /// post event information item for the operation.
        /// </remarks>
        /// <param name="exceptionMessage">The exceptions Message</param>
        /// <param name="exceptionToString">The result of calling ToString on Exception</param>
        public OperationDetail Error(string exceptionMessage, string exceptionToString)
        {
            OperationDetail returnDetail = Detail.Error(exceptionMessage, exceptionToString);
            // An error always ends the operation.
            SetComplete();
            return returnDetail;
        }

        #endregion

        #region Misc

        /// <summary>
        /// Places the operation automatically into the CurrentState Complete thereby informing the listener.
        /// </summary>
        public void SetComplete()
        {
            if (!IsComplete)
                {
                // CurrentState reflects the detail type, so a running operation with a logged
                // warning or error is completed as Warning or Error, and only a clean one becomes
                // Complete.
                if (CurrentState == State.Started)
                {
                    CurrentState = State.Complete;
                }
                else
                {
                    // The getter's derived Warning or Error is stored as the final state, which
                    // also raises Complete.
                    CurrentState = CurrentState;
                }
            }
        }



        public void FireInformation(OperationDetail newDetail)
        {
            if (Information != null)
            {
                Information(this, new OperationInformationEventArgs(newDetail));
            }
        }
#endregion

        #region Representations

        /// <summary>
        /// Text representation of the Operation.
        /// </summary>
        /// <returns>The Operation and its details as a string</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Caption);
            sb.Append(Environment.NewLine);
            sb.Append("Started: ");
            sb.Append(Created);
            sb.Append(Environment.NewLine);
            sb.Append("Status: ");
            // This prints the stored state, so a running operation shows Started even if it has
            // logged warnings.
            sb.Append(m_state.ToString());
            sb.Append(Environment.NewLine);
            Detail.ToString(sb, string.Empty);
            return sb.ToString();
        }
        #endregion

        #region MarshalByRefObject

        public override object InitializeLifetimeService()
        {
            // The remoting lifetime is handed to the shared sponsor helper.
            return LifetimeManagement.SponsorPattern(this, base.InitializeLifetimeService());
        }

        #endregion

    }
}
