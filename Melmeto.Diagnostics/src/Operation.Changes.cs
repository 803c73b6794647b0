/*
 * Part of Operation covering its caption, creation time and state, all stored on the root Detail
 * and guarded by _syncObject. Each setter updates the value under the lock, then raises
 * OperationChanged after the lock is released; setting CurrentState also raises Complete once the
 * operation reports IsComplete. FireInformation is the hook OperationDetail uses to publish each
 * newly added detail through the Information event. The constructor links Detail back to this
 * operation before registering with the master.
 */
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
    public partial class Operation : MarshalByRefObject
    {
        /// <summary>
        /// Delegate for handling operation changed event.
        /// </summary>
        /// <param name="sender">source of event.</param>
        /// <param name="args">argument instance containing event data.</param>
        public delegate void ChangedHandler(object sender, OperationChangedEventArgs args);
        #region Delegates

        public event ChangedHandler OperationChanged;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Master">The Operation Master on which this Operation will be created</param>
        public Operation(OperationMaster Master) : this()
        {
            // Detail must point back to this operation before any detail is added, because
            // OperationDetail.NewDetail calls Operation.FireInformation on it.
            Detail.Operation = this;
            Master.CreateNew(this);
        }
        #endregion constructors

        #region Properties

        /// <summary>
        /// The time at which the Operation was initialised.
        /// </summary>
        [XmlIgnore, Melmeto.IO.Obsolete.IndexRecordKey]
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
                // The event is raised outside the lock, so handlers that read this operation's
                // properties don't run while _syncObject is held.
                if (OperationChanged != null)
                {
                    OperationChanged(this, new OperationChangedEventArgs(this));
                }
            }
        }


        /// <summary>
        /// The current state of the operation.
        /// </summary>
        [XmlElement(ElementName = "s"), Melmeto.IO.Obsolete.IndexRecordValue(1, typeof(byte))]
        public State CurrentState
        {
            get
            {State returnValue;
                lock (_syncObject)
                {
                    // Once complete, the stored state is returned as set; before that, the state
                    // follows the root Detail type, so any Error or Warning logged on a detail
                    // chain shows up immediately.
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
                            // Action and Result detail types fall through to default and are
                            // reported as Error while the operation is incomplete.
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

                if (OperationChanged != null)
                {
                    OperationChanged(this, new OperationChangedEventArgs(this));
                }

                // Complete fires only when the new state makes IsComplete true, so setting an
                // in-progress state raises OperationChanged alone.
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

        #region Misc

        /// <summary>
        /// Does nothing when no handler is attached to Information.
        /// </summary>
        public void FireInformation(OperationDetail newDetail)
        {
            if (Information != null)
            {
                Information(this, new OperationInformationEventArgs(newDetail));
            }
        }
#endregion

        #region MarshalByRefObject

        public override object InitializeLifetimeService()
        {
            // The lease comes from LifetimeManagement.SponsorPattern applied to this object and
            // the base lease.
            return LifetimeManagement.SponsorPattern(this, base.InitializeLifetimeService());
        }

        #endregion

    }
}
