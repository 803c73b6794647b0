/*
 * Base for the object carried through a policy pipeline. It holds the operation that logs the run,
 * the policies applied, a free-form property bag and, when recording is on, an audit trail. Start
 * creates the operation and, if record is true, opens the trail with an empty AuditItem and a
 * StartElement. Setting CurrentPolicy appends an item per policy, and RecordFlow attaches each
 * element to the latest item along with the errors and warnings reported since the previous
 * element. Stop closes the trail, completes the operation and builds PolicySig.
 */
namespace Melmeto.PolicyProcessingEngine
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Xml.Serialization;
    using Melmeto.Common;
    using Melmeto.Diagnostics;

    /// <summary>
    /// Defines an operand to be used in matching a given condition
    /// </summary>
    [Serializable]
    public abstract class PipelineOperand : MarshalByRefObject, IDisposable
    {
        #region Fields

        private DateTime _operationDate = DateTime.Now;
        private Operation _operation = null;
        private List<Policy> _policiesApplied = new List<Policy>();

        private OperationDetail _currentDetail = null,
            _conditionDetail = null;
        private int _configurationVersion = 0;
        private string _policySig = null;
        private object _pipeline = null;
        private Dictionary<String, Object> _propBag = new Dictionary<string, object>();

        private PolicyImplementation _currentPolicyImplementation = null;
        /// <summary>
        /// Null means recording is off; only Start with record true creates the list.
        /// </summary>
        private List<AuditItem> _auditTrail = null;
        /// <summary>
        /// Errors and warnings gathered from the operation since the last RecordFlow; RecordFlow
        /// hands them off and resets the field to null.
        /// </summary>
        private List<OperationDetail> _detailsSinceLastFlow = null;

        #endregion

        #region Constructors

        public PipelineOperand()
        {
        }

        #endregion

        #region Properties

        [XmlIgnore]
        public IPipelineFaultTolerator FaultTolerator
        {
            get;
            set;
        }

        [XmlIgnore]
        public PolicyImplementation CurrentPolicy
        {
            set
            {
                _currentPolicyImplementation = value;

                if (AuditTrailRecordingEnabled == true)
                {
                    // The getter already returns the policy just assigned, so each new item wraps
                    // it.
                    AuditTrail.Add(new AuditItem(CurrentPolicy));
                }
            }
            get
            {
                return _currentPolicyImplementation;
            }
        }

        [XmlIgnore]
        public List<AuditItem> AuditTrail
        {
            get
            {
                return _auditTrail;
            }
        }

        public bool AuditTrailRecordingEnabled
        {
            get
            {
                // Recording is on exactly when the trail list exists.
                return (AuditTrail != null);
            }
        }

        public void RecordFlow(PipelineElement element)
        {
            if (AuditTrailRecordingEnabled == true)
            {
                // Writes into the last audit item, so the trail must hold at least one item; Start
                // adds an empty one before its first RecordFlow.
                AuditTrail[AuditTrail.Count - 1].PolicyAuditTrail.Add(element);
                element.PolicyImplementation = AuditTrail[AuditTrail.Count - 1].PolicyImplementation;

                // An output snapshot is taken only when the derived type implements ICloneable;
                // otherwise Output is left untouched.
                ICloneable cloner = this as ICloneable;

                if (cloner != null)
                {
                    element.Output = cloner.Clone() as PipelineOperand;
                }

                // Elements that have no warnings or errors before them get null here.
                element.Details = _detailsSinceLastFlow;
                _detailsSinceLastFlow = null;
            }
        }

        [XmlIgnore]
        public DateTime OperationDate
        {
            get
            {
                return _operationDate;
            }
            set
            {
                _operationDate = value;
            }
        }

        [XmlIgnore]
        public String PolicySig
        {
            get
            {
                return _policySig;
            }
            set
            {
                _policySig = value;
            }
        }

        public Dictionary<String, Object> Properties
        {
            get
            {
                return _propBag;
            }
        }

        [XmlIgnore]
        public int ConfigurationVersion
        {
            get
            {
                return _configurationVersion;
            }
            set
            {
                _configurationVersion = value;
            }
        }

        [XmlIgnore]
        public OperationDetail PolicyDetail
        {
            get
            {
                return _currentDetail;
            }
            set
            {
                _currentDetail = value;
            }
        }

        [XmlIgnore]
        public OperationDetail ConditionDetail
        {
            get
            {
                return _conditionDetail;
            }
            set
            {
                _conditionDetail = value;
            }
        }

        [XmlIgnore]
        public Operation Operation
        {
            get
            {
                return _operation;
            }
            private set
            {
                // Moves the Information subscription, so only the current operation feeds the
                // detail buffer.
                if (_operation != null)
                {
                    _operation.Information -= OnOperationInformation;
                }

                _operation = value;

                if (_operation != null)
                {
                    _operation.Information += OnOperationInformation;
                }
            }
        }

        [XmlIgnore]
        public object Pipeline
        {
            set
            {
                _pipeline = value;
            }
            get
            {
                return _pipeline;
            }
        }

        #endregion

        #region Public Methods

        public virtual void Start(OperationMaster operationMaster, int configurationVersion, bool record)
        {
            // PipelineSubmissionOperationTitle, supplied by the derived type, names the new
            // operation. Calling Start again replaces the operation and, when recording, starts a
            // fresh trail.
            this.Operation = operationMaster.CreateNew(PipelineSubmissionOperationTitle);
            this.ConfigurationVersion = configurationVersion;

            if (record == true)
            {
                this._auditTrail = new List<AuditItem>();
                this.AuditTrail.Add(new AuditItem(null));
                RecordFlow(new Melmeto.PolicyProcessingEngine.PipelineElements.StartElement());
            }
        }

        public virtual void Stop()
        {
            // Stop does nothing before Start has created an operation.
            if (Operation != null)
            {
                if (this.AuditTrailRecordingEnabled == true)
                {
                    // The result item is added before EndElement so that the end element is
                    // recorded under the result.
                    this.AuditTrail.Add(new ResultAuditItem(null, this.Operation));
                    RecordFlow(new Melmeto.PolicyProcessingEngine.PipelineElements.EndElement());
                }

                Operation.SetComplete();

                // PolicySig joins the ids of applied policies in order with no separator; ids A
                // then B give A's text followed by B's, and no policies give an empty string.
                StringBuilder sb = new StringBuilder();
                foreach (Policy policy in this.PoliciesApplied)
                {
                    sb.Append(policy.Id.ToString());
                }

                this.PolicySig = sb.ToString();
            }
        }

        [XmlIgnore]
        public List<Policy> PoliciesApplied
        {
            get
            {
                return _policiesApplied;
            }
        }

        [XmlIgnore]
        public virtual bool Verbose
        {
            get
            {
                return false;
            }
        }

        [XmlIgnore]
        public bool IsTest
        {
            get;
            set;
        }

        [XmlIgnore]
        public bool Aborted
        {
            get;
            set;
        }

        public virtual bool IsCapabilitySupported(Guid capabilityId)
        {
            // The base operand accepts every capability; derived operands may narrow this.
            return true;
        }

        public virtual void Dispose()
        {
            this.PoliciesApplied.Clear();
            // Detaches from the operation so its Information events stop reaching this operand.
            if (this._operation != null)
            {
                this._operation.Information -= OnOperationInformation;
            }

            this.Operation = null;
            this.PolicyDetail = null;
            this.ConditionDetail = null;
            this.Pipeline = null;
        }

        #endregion

        #region Internal Methods

        private void OnOperationInformation(object sender, OperationInformationEventArgs args)
        {
            // Only Error and Warning details are buffered, and the buffer is created on the first
            // one.
            if ((args.Details.Type == OperationDetail.DetailType.Error) || (args.Details.Type == OperationDetail.DetailType.Warning))
            {
                if (_detailsSinceLastFlow == null)
                {
                    _detailsSinceLastFlow = new List<OperationDetail>();
                }

                _detailsSinceLastFlow.Add(args.Details);
            }
        }

        #endregion

        #region Structures

        public struct CustomIcons
        {
            public static readonly string PolicyMatched = "PolicyMatched";
            public static readonly string PolicyNotMatched = "PolicyNotMatched";
        }

        #endregion

        #region Abstract Properties and Methods

        /// <summary>
        /// Used as the title of the operation that Start creates.
        /// </summary>
        protected abstract string PipelineSubmissionOperationTitle { get; }

        public abstract string DisplayName { get; }

        #endregion

        public override object InitializeLifetimeService()
        {
            // Returns the lease that LifetimeManagement.DefaultPattern produces from this object
            // and the base lease, which governs how long the remoted object stays alive.
            return LifetimeManagement.DefaultPattern(this, base.InitializeLifetimeService());
        }
    }
}
