/*
 * Builds and runs a chain of policies for one connector. Policies from the connector's
 * capabilities are cloned and turned into PolicyImplementation nodes, which are linked by their
 * matched and not-matched pointers, and each submitted operand walks that chain from the first
 * enabled policy. Building and teardown run under the writer side of a ReaderWriterLock and
 * Process holds the reader side, so a rebuild waits for operands in flight and the reverse.
 * Configuration and license change events tear the chain down and build it again. A timer-based
 * connector also gets a background thread that calls its BackgroundProcess, waiting Latency
 * milliseconds between passes, until the pipeline is torn down.
 */
namespace Melmeto.PolicyProcessingEngine.Pipeline
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Security.Principal;
	using System.Threading;
	using Diagnostics;
	using Diagnostics.Exceptions;
	using Licensing;
	using Microsoft.Win32;
	using PolicyProcessingEngine.ConfigurationClient;
	using Resources;
	using Common;
	
	public class ProcessingPipeline : MarshalByRefObject, IDisposable, IPolicyProcessor, IPolicyImplementationManager
	{
	    /// <summary>
	    /// Event ids stamped on the Operations this class creates: 2302 for ReportError, 2301 for
	    /// background failures and 2300 for the pipeline build record.
	    /// </summary>
	    private const int eventIdentifierErrorReporting = 2302;
	    private const int eventIdentifierBackgroundMonitor = 2301;
	    private const int eventIdentifierBuildPipeline = 2300;
		private readonly MelmetoInstallation _melmetoInstallation;
		/// <summary>
		/// Set to end the wait loop in TimerThreadProc. StartTimerThread resets it, so a stop left
		/// over from an earlier run does not end a new thread.
		/// </summary>
		private readonly Common.Lazy<ManualResetEvent> _timerThreadStopEvent = new Common.Lazy<ManualResetEvent>(() => new ManualResetEvent(false));
		/// <summary>
		/// Passed to the connector's BackgroundProcess so a running pass can see the stop request.
		/// StopTimerThread sets it before the timer stop event.
		/// </summary>
		private readonly ManualResetEvent _backgroundProcessStopEvent = new ManualResetEvent(false);
		/// <summary>
		/// Cloned policies per capability. BuildConnectorImplementation fills it and BuildPipeline
		/// reads it; TearDownPipeline disposes the clones and empties it.
		/// </summary>
		private readonly Dictionary<Capability, List<Policy>> _policiesUnderTest = new Dictionary<Capability, List<Policy>>();
		/// <summary>
		/// Implementations in build order, one per enabled policy. Pre- and post-processing call
		/// every one of them for every operand.
		/// </summary>
		private readonly List<PolicyImplementation> _policyImplementations = new List<PolicyImplementation>();
		/// <summary>
		/// BuildPipeline, TearDownPipeline and Dispose take the writer side; Process takes the
		/// reader side.
		/// </summary>
		private readonly Common.Lazy<ReaderWriterLock> _readerWriterLock = new Common.Lazy<ReaderWriterLock>();

		/// <summary>
		/// Guards _timerThread, which the TimerThread property reads and writes under it.
		/// </summary>
		private readonly object _fieldLock = new object();

		/// <summary>
		/// Configuration version captured by BuildPipeline and handed to each operand in Process.
		/// </summary>
		private int _configurationVersion;
		/// <summary>
		/// Head of the chain, which is the first enabled policy built. It is null when no enabled
		/// policy exists.
		/// </summary>
		private PolicyImplementation _firstPolicy;
		private Thread _timerThread;

		private bool _verbose;

		/// <summary>
		/// Lookup by policy Id for FindPolicyImplementation. It is set at the end of a build that
		/// does not throw and reset to null by TearDownPipeline. The dictionary is built on first
		/// use, and ToDictionary throws there if two implementations share a policy Id.
		/// </summary>
		private Common.Lazy<IDictionary<Guid, PolicyImplementation>> _policyImplementationsById;
		private OperationMaster _operationMaster;

		/// <summary>
		/// Creates the connector implementation from a configuration the caller supplies and chains
		/// to the ConnectorImplementation constructor. No installation is created, so Installation
		/// stays null.
		/// </summary>
		public ProcessingPipeline(MelmetoConfiguration configuration, Guid connectorId)
			: this(configuration.Connectors[connectorId].Declaration.CreateImplementation(configuration.Connectors[connectorId]))
		{
		}

		/// <summary>
		/// Reads the connector from the installation's non-hosted configuration. The change handler
		/// reads ConnectorImplementation, and by the time it is attached that property is set.
		/// </summary>
		public ProcessingPipeline(Guid connectorId)
		{
            Latency = 5000;
			_melmetoInstallation = new MelmetoInstallation();
			BuildConnectorImplementation(connectorId);

			_melmetoInstallation.ClientConfigurationChanged += _melmetoInstallation_ClientConfigurationChanged;

			BuildPipeline();
		}

		/// <summary>
		/// Builds through PreparePipeline from the configuration with the given id, and only then
		/// subscribes to configuration changes. A later change rebuilds with the configuration id
		/// carried by the event.
		/// </summary>
		public ProcessingPipeline(Guid configurationId, Guid connectorId)
		{
            Latency = 5000;
			_melmetoInstallation = new MelmetoInstallation();
			PreparePipeline(configurationId, connectorId);

			_melmetoInstallation.ClientConfigurationChanged += _melmetoInstallation_ClientConfigurationChanged;
		}

		/// <summary>
		/// Uses a ready-made connector implementation. With no installation there is no
		/// configuration-change subscription, and Dispose skips the installation step.
		/// </summary>
		public ProcessingPipeline(ConnectorImplementation connectorImplementation)
		{
            Latency = 5000;
			ConnectorImplementation = connectorImplementation;
			BuildPipeline();
		}

		/// <summary>
		/// Leaves ConnectorImplementation null and builds nothing. Process dereferences the
		/// connector, so a subclass sets it and builds before any operand is submitted.
		/// </summary>
		protected ProcessingPipeline()
		{
		    Latency = 5000;
		}

		public delegate void OperandProcessedHandler(object source, OperandProcessedEventArgs args);

		/// <summary>
		/// Raised from the finally block in Process after operand.Stop, so it also fires for
		/// aborted and failed operands. An exception from a handler is logged and does not reach
		/// the caller.
		/// </summary>
		public event OperandProcessedHandler OperandProcessed;

		/// <summary>
		/// Raised first in TearDownPipeline, before the writer lock is taken.
		/// </summary>
		public event EventHandler TearingDownPipeline;

		public virtual ConnectorImplementation ConnectorImplementation { get; protected set; }

		public MelmetoInstallation Installation
		{
			get { return _melmetoInstallation; }
		}

		public bool IsValid { get; private set; }

		/// <summary>
		/// Milliseconds that TimerThreadProc waits on the stop event between background passes.
		/// Every constructor sets it to 5000, and it is cast to int for WaitOne.
		/// </summary>
		public uint Latency { get; set; }

		/// <summary>
		/// Exposed so callers can share the lock. Lock ownership is tracked per thread, and
		/// PrepareForWriting relies on this when it upgrades a reader lock held by the calling
		/// thread.
		/// </summary>
		public ReaderWriterLock PipelineLock
		{
			get { return _readerWriterLock.Value; }
		}

		public object PipelinePersistentConnectorData { get; set; }

		/// <summary>
		/// Returns the collection of Policy Implementations
		/// </summary>
		public List<PolicyImplementation> PolicyImplementations
		{
			get { return _policyImplementations; }
		}

		/// <summary>
		/// The installation also serves as the hosted configuration provider. It is null when the
		/// pipeline was built without an installation.
		/// </summary>
		public IHostedConfigurationProvider HostedProvider
		{
			get { return Installation; }
		}

		/// <summary>
		/// Where the operands' operations go; a pipeline given none keeps its own.
		/// </summary>
		public OperationMaster OperationMaster
		{
			get { return _operationMaster ?? (_operationMaster = new OperationMaster()); }
			protected set { _operationMaster = value; }
		}

		public PolicyProcessingEngine.MailListener MailAlerter { get; protected set; }

		/// <summary>
		/// When true, BuildCapability skips the capability license check and the license-warning
		/// check. The capability-enabled check and the release license check still apply.
		/// </summary>
		protected virtual bool IgnoreLicense
		{
			get { return false; }
		}

		protected Dictionary<Capability, List<Policy>> PoliciesUnderTest
		{
			get { return _policiesUnderTest; }
		}

		/// <summary>
		/// Passed to operand.Start in Process.
		/// </summary>
		protected virtual bool Record
		{
			get { return false; }
		}

		/// <summary>
		/// Together with IsConnectorAvailable, decides whether InitializeConnector starts the
		/// background thread.
		/// </summary>
		protected virtual bool TimerBased
		{
			get { return ConnectorImplementation.TimerBased; }
		}

		protected virtual bool UseFilePersistance
		{
			get { return true; }
		}

		/// <summary>
		/// Registry flag read by GetVerbositySetting. If it or the operand's own flag is set,
		/// per-policy details stay in the operation record.
		/// </summary>
		protected virtual bool Verbose
		{
			get { return _verbose; }
		}

		private ManualResetEvent BackgroundProcessStopEvent
		{
			get { return _backgroundProcessStopEvent; }
		}

		/// <summary>
		/// Read and written under _fieldLock.
		/// </summary>
		private Thread TimerThread
		{
			get
			{
				lock (_fieldLock)
					return _timerThread;
			}
			set
			{
				lock (_fieldLock)
					_timerThread = value;
			}
		}

		private ManualResetEvent TimerThreadStopEvent
		{
			get { return _timerThreadStopEvent.Value; }
		}

		/// <summary>
		/// Disposes the capability implementations first, then tears the pipeline down under the
		/// writer lock. TearDownPipeline releases that lock in its own finally, so the
		/// FinishedWriting at the end only releases a lock if one is still held. The installation's
		/// change handler is removed before the installation is disposed, so no configuration
		/// change can start a rebuild during disposal.
		/// </summary>
		public virtual void Dispose()
		{
			try
			{
				// Runs before teardown, while the implementations are still in the list that
				// TearDownPipeline clears.
				foreach (PolicyImplementation capImplementationObject in PolicyImplementations)
				{
					if (capImplementationObject.CapabilityImplementation is IDisposable)
					{
						((IDisposable)capImplementationObject.CapabilityImplementation).Dispose();
					}
				}

				PrepareForWriting();
				TearDownPipeline();
				ConnectorImplementation = null;

				if (PipelinePersistentConnectorData != null)
				{
					var disposableData = PipelinePersistentConnectorData as IDisposable;
					if (disposableData != null)
					{
						disposableData.Dispose();
					}
				}

				if (Installation != null)
				{
					Installation.ClientConfigurationChanged -= _melmetoInstallation_ClientConfigurationChanged;
					Installation.Dispose();
				}
			}
			finally
			{
				FinishedWriting();
			}
		}

		public virtual void EnsurePipelineAvailable()
		{
		}

		/// <summary>
		/// Remoting lease for this MarshalByRefObject. The choice is delegated to
		/// LifetimeManagement.DefaultPattern, which is given the base lease.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return Common.LifetimeManagement.DefaultPattern(this, base.InitializeLifetimeService());
		}

		/// <summary>
		/// Loads the connector from the configuration with the given id, then builds the chain. The
		/// configuration change handler also calls this after teardown.
		/// </summary>
		public virtual void PreparePipeline(Guid configurationId, Guid connectorId)
		{
			BuildConnectorImplementation(configurationId, connectorId);
			BuildPipeline();
		}

		/// <summary>
		/// Starts at the head of the chain. A null head means no enabled policy was built.
		/// </summary>
		public void Process(PipelineOperand operand, PipelineSubmissionArgs args)
		{
			Process(operand, _firstPolicy, args);
		}

		/// <summary>
		/// Runs one operand from startPoint under the reader lock, waiting up to 60 seconds for it.
		/// The order is: bind the operand, start its operation with the configuration version, run
		/// the pre-process hooks, walk the chain, run the PostProcess hook, then the post-process
		/// hooks. The outer finally stops the operand and notifies listeners, and its inner finally
		/// releases the reader lock.
		/// </summary>
		public virtual void Process(PipelineOperand operand, PolicyImplementation startPoint, PipelineSubmissionArgs args)
		{
			try
			{
				PipelineLock.AcquireReaderLock(60000);
				operand.Pipeline = this;
				operand.Start(OperationMaster, _configurationVersion, Record);

				// Runs the connector's hook first, then each policy implementation's hook in build
				// order.
				PreProcessSubmittedObject(operand, args);

			    if (startPoint == null)
				{
					// ProcessPolicy returns at once for a null start point.
					ExDebug.Print("pipe", () => "~~~ POLICY NOT MATCHED - NO POLICIES EXIST ~~~");
				}

				ProcessPolicy(startPoint, operand, args);
				PostProcess(operand, args);
			    // On the success path, a post-process failure is recorded on the operand's
			    // operation and does not reach the catch blocks below.
			    try
			    {
			        PostProcessSubmittedObject(operand, args, null);
			    }
			    catch(Exception postProcessSubmittedException)
                {
                    if (operand.Operation != null)
                    {
                        operand.Operation.Error(postProcessSubmittedException.Message, postProcessSubmittedException.ToString());    
                    }
			    }
            }
            catch (PipelineTerminationException ex)
			{
				// A policy stopped the walk. The operand is marked aborted, the hooks see the
				// exception, and the policy carried by the exception counts as applied. The
				// current policy detail is removed from the operation, and an info entry with the
				// reason is added.
				operand.Aborted = true;
				PostProcessSubmittedObject(operand, args, ex);

				operand.PoliciesApplied.Add(ex.Policy);

				if (operand.Operation != null)
				{
					if (operand.Operation.Detail.Details.Contains(operand.PolicyDetail))
					{
						operand.Operation.Detail.Details.Remove(operand.PolicyDetail);
					}
				}

				if (operand.Operation != null)
				{
					operand.Operation.Info(ex.Message);
				}
			}
			catch (Exception ex)
			{
				// Other failures go to the post-process hooks and then to the operation, or to the
				// diagnostics log when the operand has no operation. A failure inside this
				// handling is reported on the operation, or dropped when there is none.
				try
				{
					PostProcessSubmittedObject(operand, args, ex);

					if (operand.Operation != null)
					{
						operand.Operation.Exception(ex);
					}
					else
					{
						ex.Log("There was a problem with the Melmeto Diagnostics System");
					}
				}
				catch (Exception exInner)
				{
					if (operand.Operation != null)
					{
						operand.Operation.Exception(exInner);
					}
				}
			}
			finally
			{
				// Errors from listeners and the fault tolerator are only logged, and the reader
				// lock is released in the finally below.
				try
				{
					operand.Stop();

                    if (OperandProcessed != null)
                    {
                        OperandProcessed(this, new OperandProcessedEventArgs(operand));
                    }

				    if (operand.FaultTolerator != null)
					{
						operand.FaultTolerator.OperandProcessed(ConnectorImplementation, operand, args);
					}
				}
				catch (Exception ex2)
				{
					ex2.Log("Pipeline Notification System Error");
				}
				finally
				{
					PipelineLock.ReleaseReaderLock();
				}
			}
		}

		/// <summary>
		/// Hook between the chain walk and the post-process hooks. It does nothing here.
		/// </summary>
		public virtual void PostProcess(PipelineOperand operand, PipelineSubmissionArgs args)
		{
		}

		/// <summary>
		/// Records a standalone error Operation under event 2302, not tied to any operand.
		/// </summary>
		public void ReportError(string operationTitle, string exceptionTitle, string exceptionMessage )
		{
		    var errorOperation = new Operation(operationTitle);
		    errorOperation.EventID = eventIdentifierErrorReporting;
		    errorOperation.Error(exceptionTitle, exceptionMessage);
		}

        /// <summary>
        /// Resolves the configuration from the installation by id. Installation is dereferenced, so
        /// this overload needs a pipeline that was created with an installation.
        /// </summary>
        protected void BuildConnectorImplementation(Guid configId, Guid connectorId)
        {
            ExDebug.Print("pipe", () => String.Format("Buidling Connector Implementation for {0}", configId.ToString()));
            BuildConnectorImplementation(Installation.GetConfiguration(configId), connectorId);
        }

        /// <summary>
        /// Builds the chain under the writer lock, and taking that lock also stops any background
        /// thread. IsValid starts true and is lowered by disabled settings, a missing release
        /// license or a capability license problem. When the connector is unavailable or the
        /// release is unlicensed, no policies are linked, but InitializeConnector still runs. Any
        /// exception is written to the build operation, or dropped if it happened before the
        /// operation existed. The operation is returned, and it may be null.
        /// </summary>
        protected Operation BuildPipeline()
        {
            Operation pipelineOperation = null;
            try
            {
                PrepareForWriting();
                GetVerbositySetting();
                Monitor();
                MonitorLicenceState();

                pipelineOperation = new Operation(ConnectorImplementation.Connector.Settings.Resources.BuildPipelineOperationTitle);
                pipelineOperation.EventID = eventIdentifierBuildPipeline;
                _configurationVersion = ConnectorImplementation.Connector.MelmetoConfiguration.Version;
                IsValid = true;

                WarnIfDisabled(pipelineOperation);

                // Checked separately from WarnIfDisabled. That method only warns and lowers
                // IsValid, while this check decides whether anything is built.
                if (IsConnectorAvailable)
                {
                    if (!ConnectorImplementation.Connector.MelmetoConfiguration.LicenseConfiguration.
                                                     ReleaseLicensed(
                                                         ConnectorImplementation.Connector.MelmetoConfiguration.
                                                         Declaration.ReleaseInformation.ReleaseId))
                    {
                        string error = string.Format(Localize.ProcessingPipeline_BuildPipeline_License_error___0__is_not_licensed_,
                                                     String.Format("{0} {1}",
                                                                   ConnectorImplementation.Connector.MelmetoConfiguration.
                                                                       Declaration.ProductAdaptorDeclaration.ProductAdaptor.
                                                                       ProductName,
                                                                   ConnectorImplementation.Connector.
                                                                       MelmetoConfiguration.Declaration.
                                                                       ProductAdaptorDeclaration.ProductAdaptor.
                                                                       GetType().Assembly.GetName().Version));
                        pipelineOperation.Error(error, error);
                        IsValid = false;
                    }
                    else
                    {
                        var prevPoliciesMatched = new List<PolicyImplementation>();
                        var prevPoliciesNotMatched = new List<PolicyImplementation>();
                        var prevPoliciesNotMatchedException = new List<PolicyImplementation>();

                        // The three pending lists are shared across all capabilities, so a
                        // FirstPolicyOfNextCapability pointer can resolve to a policy in a later
                        // capability.
                        foreach (Capability capability in PoliciesUnderTest.Keys)
                        {
                            BuildCapability(prevPoliciesNotMatched, prevPoliciesNotMatchedException, prevPoliciesMatched,
                                            pipelineOperation, capability);
                        }
                    }
                }

                // Runs whether or not policies were built, so the connector may be initialized
                // with an empty list.
                InitializeConnector();

                // Deferred: the dictionary is built from _policyImplementations on the first
                // FindPolicyImplementation call.
                _policyImplementationsById = new Common.Lazy<IDictionary<Guid, PolicyImplementation>>(
                    () => _policyImplementations.ToDictionary(implementation => implementation.Policy.Id));
            }
            catch (Exception ex)
            {
                if (pipelineOperation != null)
                {
                    pipelineOperation.Error(ex.Message, ex.ToString());
                }
            }
            finally
            {
                FinishedWriting();
                if (pipelineOperation != null)
                {
                    pipelineOperation.SetComplete();
                }
            }
            return pipelineOperation;
        }

	    /// <summary>
	    /// True only when both the connector and the whole configuration are enabled. It gates
	    /// policy building and the background thread.
	    /// </summary>
	    private bool IsConnectorAvailable
	    {
	        get
	        {
	            return ConnectorImplementation.Connector.Settings.Enabled &&
	                   ConnectorImplementation.Connector.MelmetoConfiguration.ConfigurationSettings.Enabled;
	        }
	    }

	    /// <summary>
	    /// Hook called at the start of each build and paired with Unmonitor at teardown.
	    /// </summary>
	    protected virtual void Monitor()
		{
		}

		protected virtual void OnTearingDownPipeline(EventArgs e)
		{
			if (TearingDownPipeline != null)
			{
				TearingDownPipeline(this, e);
			}
		}

		protected virtual void Unmonitor()
		{
		}

		/// <summary>
		/// Starts a new condition detail under the policy detail, then sets its message and icon
		/// from the outcome. Returns true when the condition list, combined by ConditionLogic,
		/// evaluates true for the operand.
		/// </summary>
		private static bool CheckConditions(PolicyImplementation policyImplementation, PipelineOperand operand, PipelineSubmissionArgs args)
		{
			operand.ConditionDetail = operand.PolicyDetail.Info(Localize.ProcessingPipeline_CheckConditions_Checking_the_policy_conditions);

			if (ConditionImplementation.EvaluateList(policyImplementation.Conditions, policyImplementation.ConditionLogic, operand, args, false, operand.ConditionDetail))
			{
				operand.ConditionDetail.Message =
					string.Format(Localize.ProcessingPipeline_CheckConditions___0___successfully_matched_the_condition_list_, operand.DisplayName);
				operand.ConditionDetail.CustomType = PipelineOperand.CustomIcons.PolicyMatched;
				return true;
			}

			operand.ConditionDetail.Message = string.Format(Localize.ProcessingPipeline_CheckConditions___0___did_not_match_the_condition_list__The_Policy_will_not_be_applied_, operand.DisplayName);
			operand.ConditionDetail.CustomType = PipelineOperand.CustomIcons.PolicyNotMatched;
			return false;
		}

		/// <summary>
		/// Replaces operand.ConditionDetail with a new detail for the exceptions. True means an
		/// exception matched, and the caller then does not apply the policy, so the icon is the
		/// reverse of the result.
		/// </summary>
		private static bool CheckExceptions(PolicyImplementation policyImplementation, PipelineOperand operand, PipelineSubmissionArgs args)
		{
			operand.ConditionDetail = operand.PolicyDetail.Info(Localize.ProcessingPipeline_CheckExceptions_Checking_the_policy_exceptions);

			if (ConditionImplementation.EvaluateList(policyImplementation.Exceptions, policyImplementation.ExceptionLogic, operand, args, true, operand.ConditionDetail))
			{
				operand.ConditionDetail.Message = string.Format(Localize.ProcessingPipeline_CheckExceptions___0___matched_the_exception_list__The_Policy_will_not_be_applied_, operand.DisplayName);
				operand.ConditionDetail.CustomType = PipelineOperand.CustomIcons.PolicyNotMatched;
				return true;
			}

			operand.ConditionDetail.Message = string.Format(Localize.ProcessingPipeline_CheckExceptions___0___did_not_match_the_exception_list_, operand.DisplayName);
			operand.ConditionDetail.CustomType = PipelineOperand.CustomIcons.PolicyMatched;
			return false;
		}

		/// <summary>
		/// Turns a missing-file error into a user message about permissions when the current
		/// token's owner SID is NETWORK SERVICE. Otherwise it returns, and the caller rethrows the
		/// original exception.
		/// </summary>
		private static void DetectAccessDeniedNetworkService(FileNotFoundException ex)
		{
			var networkServiceSid = new SecurityIdentifier(WellKnownSidType.NetworkServiceSid, null);
			WindowsIdentity currentIdentity = WindowsIdentity.GetCurrent();
			if ((currentIdentity != null) && (currentIdentity.Owner == networkServiceSid))
			{
				throw new MelmetoUserException(Localize.ProcessingPipeline_DetectAccessDeniedNetworkService_NETWORK_SERVICE_may_not_have_required_permissions_,
					string.Format(Localize.ProcessingPipeline_DetectAccessDeniedNetworkService_NETWORK_SERVICE_may_not_have_permission_to_access__0___This_has_resulted_in_a_failure_at_runtime__Please_investigate_, ex.Message));
			}
		}

		/// <summary>
		/// A ThreadAbortException whose state is a TimeoutException is turned into that timeout.
		/// ResetAbort cancels the abort, so the throw travels as an ordinary exception. For any
		/// other state the method returns, and the runtime raises the abort again when the catch
		/// block ends.
		/// </summary>
		private static void DetectTimeoutException(ThreadAbortException ex)
		{
			if (!(ex.ExceptionState is TimeoutException))
			{
				return;
			}
			var texIn = ex.ExceptionState as TimeoutException;
			Thread.ResetAbort();
			throw texIn;
		}

		/// <summary>
		/// Links a newly built policy into the chain. The three lists hold earlier policies whose
		/// matched, not-matched or excepted (the not-matched) pointer is still unresolved. Each list is fixed up
		/// against the new policy before the new policy is added to the lists, so a policy is never
		/// linked to itself. Example: A has a NextPolicyOfThisCapability matched pointer and B is built next.
		/// A.NextPolicyMatched becomes B, A leaves the matched list, and B joins it unless its own
		/// pointer type is End.
		/// </summary>
		private static void FillInTheBlanksForTheLastGuy(List<PolicyImplementation> prevPoliciesNotMatched, List<PolicyImplementation> prevPoliciesMatched, List<PolicyImplementation> prevPoliciesNotMatchedException, PolicyImplementation policyImplementation)
		{
			var prevPoliciesToRemoveMatched = new List<PolicyImplementation>();
			var prevPoliciesToRemoveNotMatched = new List<PolicyImplementation>();
			var prevPoliciesToRemoveNotMatchedException = new List<PolicyImplementation>();

			FixupMatchedDanglers(policyImplementation, prevPoliciesToRemoveMatched, prevPoliciesMatched);
			FixupNotMatchedDanglers(policyImplementation, prevPoliciesToRemoveNotMatched, prevPoliciesNotMatched);
			FixupNotMatchedExceptionDanglers(policyImplementation, prevPoliciesToRemoveNotMatchedException, prevPoliciesNotMatchedException);

			RemoveFixedUpDanglers(prevPoliciesNotMatched, prevPoliciesNotMatchedException, prevPoliciesToRemoveNotMatchedException, prevPoliciesToRemoveNotMatched, prevPoliciesToRemoveMatched, prevPoliciesMatched);
			HoldTheLastDood(prevPoliciesNotMatched, prevPoliciesNotMatchedException, policyImplementation, prevPoliciesMatched);
		}

		/// <summary>
		/// A NextPolicyOfThisCapability pointer always resolves to the next enabled policy built. A
		/// FirstPolicyOfNextCapability pointer is resolved here only when the new policy belongs to a different capability.
		/// Within the same capability it stays pending.
		/// </summary>
		private static void FixupMatchedDangler(PolicyImplementation policyImplementation, ICollection<PolicyImplementation> prevPoliciesToRemoveMatched, PolicyImplementation prevPolicy)
		{
			if (prevPolicy.Policy.NextPolicy.NextPolicyMatched.PolicyPointerType == PolicyPointerType.NextPolicyOfThisCapability)
			{
				prevPolicy.NextPolicyMatched = policyImplementation;
				prevPoliciesToRemoveMatched.Add(prevPolicy);
			}
			else if (prevPolicy.Policy.NextPolicy.NextPolicyMatched.PolicyPointerType == PolicyPointerType.FirstPolicyOfNextCapability)
			{
				if (prevPolicy.Policy.Capability.Id != policyImplementation.Policy.Capability.Id)
				{
					prevPolicy.NextPolicyMatched = policyImplementation;
					prevPoliciesToRemoveMatched.Add(prevPolicy);
				}
			}
		}

		/// <summary>
		/// Same rule as FixupMatchedDangler, applied to the not-matched pointer.
		/// </summary>
		private static void FixupNotMatchedDangler(PolicyImplementation policyImplementation, ICollection<PolicyImplementation> prevPoliciesToRemoveNotMatched, PolicyImplementation prevPolicy)
		{
			if (prevPolicy.Policy.NextPolicy.NextPolicyNotMatched.PolicyPointerType == PolicyPointerType.NextPolicyOfThisCapability)
			{
				prevPolicy.NextPolicyNotMatched = policyImplementation;
				prevPoliciesToRemoveNotMatched.Add(prevPolicy);
			}
			else if (prevPolicy.Policy.NextPolicy.NextPolicyNotMatched.PolicyPointerType == PolicyPointerType.FirstPolicyOfNextCapability)
			{
				if (prevPolicy.Policy.Capability.Id != policyImplementation.Policy.Capability.Id)
				{
					prevPolicy.NextPolicyNotMatched = policyImplementation;
					prevPoliciesToRemoveNotMatched.Add(prevPolicy);
				}
			}
		}

		/// <summary>
		/// Same rule, for policies waiting on the excepted path. It reads and sets
		/// NextPolicyNotMatched, the pointer ProcessPolicy follows for excepted operands.
		/// </summary>
		private static void FixupNotMatchedExceptionDangler(PolicyImplementation policyImplementation, ICollection<PolicyImplementation> prevPoliciesToRemoveNotMatchedException, PolicyImplementation prevPolicy)
		{
			if (prevPolicy.Policy.NextPolicy.NextPolicyNotMatched.PolicyPointerType == PolicyPointerType.NextPolicyOfThisCapability)
			{
				prevPolicy.NextPolicyNotMatched = policyImplementation;
				prevPoliciesToRemoveNotMatchedException.Add(prevPolicy);
			}
			else if (prevPolicy.Policy.NextPolicy.NextPolicyNotMatched.PolicyPointerType == PolicyPointerType.FirstPolicyOfNextCapability)
			{
				if (prevPolicy.Policy.Capability.Id != policyImplementation.Policy.Capability.Id)
				{
					prevPolicy.NextPolicyNotMatched = policyImplementation;
					prevPoliciesToRemoveNotMatchedException.Add(prevPolicy);
				}
			}
		}

		/// <summary>
		/// Only records what to remove. The list is not changed while it is being enumerated,
		/// because that would throw.
		/// </summary>
		private static void FixupMatchedDanglers(PolicyImplementation policyImplementation, List<PolicyImplementation> prevPoliciesToRemoveMatched, IEnumerable<PolicyImplementation> prevPoliciesMatched)
		{
			foreach (PolicyImplementation prevPolicy in prevPoliciesMatched)
			{
				FixupMatchedDangler(policyImplementation, prevPoliciesToRemoveMatched, prevPolicy);
			}
		}

		private static void FixupNotMatchedDanglers(PolicyImplementation policyImplementation, List<PolicyImplementation> prevPoliciesToRemoveNotMatched, IEnumerable<PolicyImplementation> prevPoliciesNotMatched)
		{
			foreach (PolicyImplementation prevPolicy in prevPoliciesNotMatched)
			{
				FixupNotMatchedDangler(policyImplementation, prevPoliciesToRemoveNotMatched, prevPolicy);
			}
		}

		private static void FixupNotMatchedExceptionDanglers(PolicyImplementation policyImplementation, List<PolicyImplementation> prevPoliciesToRemoveNotMatchedException, IEnumerable<PolicyImplementation> prevPoliciesNotMatchedException)
		{
			foreach (PolicyImplementation prevPolicy in prevPoliciesNotMatchedException)
			{
				FixupNotMatchedExceptionDangler(policyImplementation, prevPoliciesToRemoveNotMatchedException, prevPolicy);
			}
		}

		/// <summary>
		/// Queues the new policy on each list for a pointer it still needs. A pointer of type End
		/// is never resolved and stays null, which ends the walk on that path. The excepted list is
		/// keyed on the not-matched pointer.
		/// </summary>
		private static void HoldTheLastDood(ICollection<PolicyImplementation> prevPoliciesNotMatched, ICollection<PolicyImplementation> prevPoliciesNotMatchedException, PolicyImplementation policyImplementation, ICollection<PolicyImplementation> prevPoliciesMatched)
		{
			if (policyImplementation.Policy.NextPolicy.NextPolicyMatched.PolicyPointerType != PolicyPointerType.End)
			{
				prevPoliciesMatched.Add(policyImplementation);
			}

			if (policyImplementation.Policy.NextPolicy.NextPolicyNotMatched.PolicyPointerType != PolicyPointerType.End)
			{
				prevPoliciesNotMatched.Add(policyImplementation);
			}

			if (policyImplementation.Policy.NextPolicy.NextPolicyNotMatched.PolicyPointerType != PolicyPointerType.End)
			{
				prevPoliciesNotMatchedException.Add(policyImplementation);
			}
		}

		/// <summary>
		/// Runs after the fix-up loops finish, since removing inside those foreach loops would
		/// invalidate their enumerators.
		/// </summary>
		private static void RemoveFixedUpDanglers(ICollection<PolicyImplementation> prevPoliciesNotMatched, ICollection<PolicyImplementation> prevPoliciesNotMatchedException, IEnumerable<PolicyImplementation> prevPoliciesToRemoveNotMatchedException, IEnumerable<PolicyImplementation> prevPoliciesToRemoveNotMatched, IEnumerable<PolicyImplementation> prevPoliciesToRemoveMatched, ICollection<PolicyImplementation> prevPoliciesMatched)
		{
			foreach (PolicyImplementation prevPolicy in prevPoliciesToRemoveMatched)
			{
				prevPoliciesMatched.Remove(prevPolicy);
			}

			foreach (PolicyImplementation prevPolicy in prevPoliciesToRemoveNotMatched)
			{
				prevPoliciesNotMatched.Remove(prevPolicy);
			}

			foreach (PolicyImplementation prevPolicyImplementation in prevPoliciesToRemoveNotMatchedException)
			{
				prevPoliciesNotMatchedException.Remove(prevPolicyImplementation);
			}
		}

		/// <summary>
		/// Creates the per-policy detail under the operand's operation. CheckConditions,
		/// CheckExceptions, ApplyPolicy and UpdatePolicyDetailMessage write beneath it.
		/// </summary>
		private static void SetPolicyDetail(PolicyImplementation policyImplementation, PipelineOperand operand)
		{
			operand.PolicyDetail = operand.Operation.Info(string.Format(Localize.ProcessingPipeline_SetPolicyDetail_Checking_policy___0___1__, policyImplementation.Policy.GeneralInfo.Name, policyImplementation.Policy.Capability.Settings.Resources.SingularDisplayName));
		}

		/// <summary>
		/// Returns null, which ends the walk, when the operand does not support the policy's
		/// capability. Otherwise the connector applies the policy, which counts as applied only if
		/// the operation is not in the Error state afterwards. Either way the walk continues at the
		/// matched pointer.
		/// </summary>
		private PolicyImplementation ApplyPolicy(PolicyImplementation policyImplementation, PipelineOperand operand, PipelineSubmissionArgs args)
		{
			if (!operand.IsCapabilitySupported(policyImplementation.Policy.Capability.Declaration.Id))
			{
				return null;
			}

			operand.PolicyDetail.Info(Localize.ProcessingPipeline_ApplyPolicy_All_conditions_for_applying_the_policy_were_met__The_policy_will_be_applied_).CustomType = PipelineOperand.CustomIcons.PolicyMatched;
			operand.PolicyDetail.CustomType = PipelineOperand.CustomIcons.PolicyMatched;

			ConnectorImplementation.ApplyPolicy(policyImplementation.CapabilityImplementation, operand, args);

			if (operand.Operation.CurrentState != Operation.State.Error)
			{
				operand.PoliciesApplied.Add(policyImplementation.Policy);
			}

			return policyImplementation.NextPolicyMatched;
		}

		/// <summary>
		/// Checks one capability before its policies are built. If the license does not enable it,
		/// IsValid becomes false and nothing is logged. If it is disabled in settings, only a
		/// warning is logged and IsValid is unchanged. If it is unlicensed and IgnoreLicense is
		/// false, an error is logged and IsValid becomes false. A license warning alone still lets
		/// it build.
		/// </summary>
		private void BuildCapability(List<PolicyImplementation> prevPoliciesNotMatched, List<PolicyImplementation> prevPoliciesNotMatchedException, List<PolicyImplementation> prevPoliciesMatched, Operation operation, Capability capability)
		{
			if (!capability.Connector.MelmetoConfiguration.LicenseConfiguration.CapabilityEnabled(capability))
			{
				IsValid = false;
				return;
			}

			if (!capability.Settings.Enabled)
			{
				operation.Warning(capability.Settings.Resources.DisabledOperationWarning);
				return;
			}

			if (!IgnoreLicense)
			{
				if (!capability.Connector.MelmetoConfiguration.LicenseConfiguration.CapabilityLicensed(capability))
				{
					string error = string.Format(Localize.ProcessingPipeline_BuildCapability_License_Error___0_, capability.LicenseStateDescription);
					operation.Error(error, error);
					IsValid = false;
					return;
				}

				if (capability.Connector.MelmetoConfiguration.LicenseConfiguration.CapabilityHasLicenseWarning(capability))
				{
					operation.Warning(capability.LicenseStateDescription);
				}
			}
		
			OperationDetail capabilityOperation = operation.Info(capability.Settings.Resources.EnabledOperationInfo);

			foreach (Policy policy in PoliciesUnderTest[capability])
			{
				BuildPolicy(prevPoliciesNotMatched, prevPoliciesMatched, prevPoliciesNotMatchedException, policy, capabilityOperation);
			}
		}

		/// <summary>
		/// Creates the connector implementation and fills PoliciesUnderTest from every capability's
		/// policies.
		/// </summary>
		protected void BuildConnectorImplementation(MelmetoConfiguration configuration, Guid connectorId)
		{
			ConnectorImplementation = configuration.Connectors[connectorId].Declaration.CreateImplementation(configuration.Connectors[connectorId]);
			foreach (Capability capability in ConnectorImplementation.Connector.Capabilities)
			{
				foreach (Policy policy in capability.Policies)
				{
					if (!PoliciesUnderTest.ContainsKey(capability))
					{
						PoliciesUnderTest[capability] = new List<Policy>();
					}

					// Policies are cloned, so TearDownPipeline disposes the copies and not the
					// configuration's own objects. A capability with no policies gets no entry and
					// is never visited by BuildCapability. The copy keeps the policy's Id (a clone
					// gets a new one), as PoliciesApplied and FindPolicyImplementation name policies by it.
					var clone = (Policy)policy.Clone();
					clone.Id = policy.Id;
					PoliciesUnderTest[capability].Add(clone);
				}
			}

			// Assigned on the Operation type itself, so it is shared rather than held per
			// pipeline, and the connector built last sets it.
			Operation.Source = configuration.Declaration.ProductAdaptorDeclaration.ProductAdaptor.FullProductName;
		}

		private void BuildConnectorImplementation(Guid connectorId)
		{
			BuildConnectorImplementation(Installation.NonHostedConfiguration, connectorId);
		}

		/// <summary>
		/// Disabled policies are logged and skipped, so pointers resolve past them to the next
		/// enabled policy. The first enabled policy built becomes the head, and each new policy is
		/// linked to the pending pointers of earlier ones.
		/// </summary>
		private void BuildPolicy(List<PolicyImplementation> prevPoliciesNotMatched, List<PolicyImplementation> prevPoliciesMatched, List<PolicyImplementation> prevPoliciesNotMatchedException, Policy policy, OperationDetail capabilityOperation)
		{
			if (!policy.GeneralInfo.Enabled)
			{
				capabilityOperation.Info(string.Format(Localize.ProcessingPipeline_BuildPolicy_The_policy___0___1____is_disabled_and_will_not_be_processed_, policy.GeneralInfo.Name, policy.Capability.Settings.Resources.SingularDisplayName));
				return;
			}

			capabilityOperation.Info(string.Format(Localize.ProcessingPipeline_BuildPolicy_The_policy___0___1____is_enabled_and_will_be_processed_, policy.GeneralInfo.Name, policy.Capability.Settings.Resources.SingularDisplayName));

			var policyImplementation = new PolicyImplementation(policy);
			PolicyImplementations.Add(policyImplementation);

			if (_firstPolicy == null)
			{
				_firstPolicy = policyImplementation;
			}

			FillInTheBlanksForTheLastGuy(prevPoliciesNotMatched, prevPoliciesMatched, prevPoliciesNotMatchedException, policyImplementation);
		}

		/// <summary>
		/// Releases the writer lock only if this thread holds it, so calls after the release do
		/// nothing.
		/// </summary>
		private void FinishedWriting()
		{
			if (PipelineLock.IsWriterLockHeld)
			{
				PipelineLock.ReleaseWriterLock();
			}
		}

		/// <summary>
		/// Verbose when the VerbosePipeline value under the read-only machine key is nonzero. A
		/// missing key or value means not verbose.
		/// </summary>
		private void GetVerbositySetting()
		{
			using (RegistryKey key = Information.ReadOnlyLocalMachineRegistryRoot)
			{
				if (key == null)
				{
					_verbose = false;
				}
				else
				{
					_verbose = ((int)key.GetValue("VerbosePipeline", 0)) != 0;
				}
			}
		}

		/// <summary>
		/// Hands the built implementations to the connector. It then starts the background thread
		/// only for a timer-based connector that is enabled at both levels.
		/// </summary>
		private void InitializeConnector()
		{
			ConnectorImplementation.Initialize(this, PolicyImplementations);

            if (TimerBased && IsConnectorAvailable)
			{
				StartTimerThread();
			}
		}

		/// <summary>
		/// Both license events come here, and each causes a full teardown and rebuild.
		/// </summary>
		private void LicenseConfiguration_LicenseModified(object sender, EventArgs e)
		{
			TearDownPipeline();
			BuildPipeline();
		}

		/// <summary>
		/// Subscribes on each build. TearDownPipeline removes both handlers, so repeated rebuilds
		/// do not stack subscriptions.
		/// </summary>
		private void MonitorLicenceState()
		{
			ConnectorImplementation.Connector.MelmetoConfiguration.LicenseConfiguration.LicenseModified += LicenseConfiguration_LicenseModified;
			ConnectorImplementation.Connector.MelmetoConfiguration.LicenseConfiguration.LicenseUpdateRequired += LicenseConfiguration_LicenseModified;
		}

		/// <summary>
		/// Calls the connector first, then each policy implementation in build order. e carries the
		/// failure, or is null on success.
		/// </summary>
		private void PostProcessSubmittedObject(PipelineOperand operand, PipelineSubmissionArgs args, Exception e)
		{
			ConnectorImplementation.PostProcessSubmittedObject(operand, args, e);

			foreach (PolicyImplementation capImplementationObject in PolicyImplementations)
			{
				capImplementationObject.CapabilityImplementation.PostProcessSubmittedObject(operand, args, e);
			}
		}

		private void PreProcessSubmittedObject(PipelineOperand operand, PipelineSubmissionArgs args)
		{
			ConnectorImplementation.PreProcessSubmittedObject(operand, args);

			foreach (PolicyImplementation capImplementationObject in PolicyImplementations)
			{
				capImplementationObject.CapabilityImplementation.PreProcessSubmittedObject(operand, args);
			}
		}

		/// <summary>
		/// Stops the background thread before taking the lock, then moves this thread to the writer
		/// side. A reader lock held by this thread is upgraded; otherwise it waits without a
		/// timeout, unless it already holds the writer lock. Example: the change handler takes the
		/// lock, and the call inside TearDownPipeline finds it held and does nothing.
		/// </summary>
		private void PrepareForWriting()
		{
			if (TimerThread != null)
			{
				StopTimerThread();
			}

			if (PipelineLock.IsReaderLockHeld)
			{
				PipelineLock.UpgradeToWriterLock(-1);
			}
			else
			{
				if (!PipelineLock.IsWriterLockHeld)
					PipelineLock.AcquireWriterLock(-1);
			}
		}

		/// <summary>
		/// Walks the chain recursively, one stack frame per visited policy. A policy applies only
		/// when IsApplicable and the conditions pass and no exception matches. Applied policies
		/// continue at the matched pointer, and the others at the not-matched pointer. Example: A
		/// does not match and its NotMatched is B; B matches with Matched null. A detail is written
		/// for each, and the walk ends after B.
		/// </summary>
		private void ProcessPolicy(PolicyImplementation policyImplementation, PipelineOperand operand, PipelineSubmissionArgs args)
		{
			if (policyImplementation == null)
			{
				return;
			}

			try
			{

				operand.CurrentPolicy = policyImplementation;
                SetPolicyDetail(policyImplementation, operand);

				// Conditions and exceptions are only evaluated when the earlier check passed, so
				// their details appear only in that case.
				bool policyMatched = policyImplementation.IsApplicable(operand);

				if (policyMatched)
				{
					policyMatched = CheckConditions(policyImplementation, operand, args);
				}

				bool policyException = false;
				if (policyMatched)
				{
					policyException = CheckExceptions(policyImplementation, operand, args);
				}

				PolicyImplementation nextPolicy;
				
				if (policyMatched)
				{
					if (policyException)
					{
						ExDebug.Print("pipe", () => "~~~ POLICY EXCEPTED ~~~");
						operand.PolicyDetail.CustomType = PipelineOperand.CustomIcons.PolicyNotMatched;
						nextPolicy = policyImplementation.NextPolicyNotMatched;
					}
					else
					{
						nextPolicy = ApplyPolicy(policyImplementation, operand, args);
					}
				}
				else
				{
					ExDebug.Print("pipe", () => "~~~ POLICY NOT MATCHED ~~~");
					operand.PolicyDetail.CustomType = PipelineOperand.CustomIcons.PolicyNotMatched;
					nextPolicy = policyImplementation.NextPolicyNotMatched;
				}

				// Logged before recursing, so the next policy's detail comes after this one.
				UpdatePolicyDetailMessage(policyImplementation, operand, nextPolicy);

				ProcessPolicy(nextPolicy, operand, args);
			}
			catch (FileNotFoundException ex)
			{
				// The exception is either replaced by a user exception or rethrown unchanged.
				DetectAccessDeniedNetworkService(ex);
				throw;
			}
			catch (ThreadAbortException ex)
			{
				// The exception either becomes a TimeoutException, or the abort continues once
				// this block ends.
				DetectTimeoutException(ex);
			}
		}
		
		/// <summary>
		/// Both stop events are reset first. Otherwise a stop left set by the last teardown would
		/// end the new loop after one pass. The thread copies the caller's cultures.
		/// </summary>
		private void StartTimerThread()
		{
			TimerThreadStopEvent.Reset();
			BackgroundProcessStopEvent.Reset();

			_timerThread = new Thread(TimerThreadProc) { CurrentCulture = Thread.CurrentThread.CurrentCulture, CurrentUICulture = Thread.CurrentThread.CurrentUICulture };
			_timerThread.Start();
		}

		/// <summary>
		/// Blocks until the loop thread exits. The background event lets a running pass return, and
		/// the timer event ends the wait between passes.
		/// </summary>
		private void StopTimerThread()
		{
			// Tell the background processor to stop
			BackgroundProcessStopEvent.Set();

			// Stop the timer thread
			TimerThreadStopEvent.Set();

			// Wait for the timer thread to finish it's work
			TimerThread.Join();
			TimerThread = null;
		}

		/// <summary>
		/// Reverses a build under the writer lock. Listeners are told first, then the license
		/// handlers and monitoring are removed, the connector is uninitialized, the cloned policies
		/// are disposed and all chain state is cleared. Afterwards PoliciesUnderTest is empty, and
		/// only BuildConnectorImplementation refills it.
		/// </summary>
		private void TearDownPipeline()
		{
			try
			{
				OnTearingDownPipeline(EventArgs.Empty);

				PrepareForWriting();

				ConnectorImplementation.Connector.MelmetoConfiguration.LicenseConfiguration.LicenseModified -= LicenseConfiguration_LicenseModified;
				ConnectorImplementation.Connector.MelmetoConfiguration.LicenseConfiguration.LicenseUpdateRequired -= LicenseConfiguration_LicenseModified;

				Unmonitor();
				// Runs before _policyImplementations is cleared, because that list is passed to
				// the connector here.
				UnInitializeConnector();

				_firstPolicy = null;

				foreach (KeyValuePair<Capability, List<Policy>> policiesForCapability in PoliciesUnderTest)
				{
					foreach (Policy policy in policiesForCapability.Value)
					{
						policy.Dispose();
					}
				}

				_policyImplementations.Clear();
				_policiesUnderTest.Clear();

				_policyImplementationsById = null;
			}
			finally
			{
				FinishedWriting();
			}
		}

		/// <summary>
		/// Runs BackgroundProcess at least once, then repeats after each Latency wait until the
		/// timer stop event is set. Example: with Latency 5000 and a pass that takes 2 s, a new
		/// pass starts about every 7 s. A failing pass is recorded under event 2301 and the loop
		/// continues.
		/// </summary>
		private void TimerThreadProc()
		{
			do
			{
				try
				{
					ConnectorImplementation.BackgroundProcess(this, PolicyImplementations, BackgroundProcessStopEvent);
				}
				catch (Exception exception)
				{
                    var backgroundOperation = new Operation("Background Pipeline Monitor");
				    backgroundOperation.EventID = eventIdentifierBackgroundMonitor;
				    backgroundOperation.Error(exception.Message, exception.ToString());
				}
			} while (!TimerThreadStopEvent.WaitOne((int)Latency, false));
		}

		/// <summary>
		/// Stops the background thread if it is still running, so no background pass runs while the
		/// connector uninitializes.
		/// </summary>
		private void UnInitializeConnector()
		{
			if (TimerThread != null)
			{
				StopTimerThread();
			}

			ConnectorImplementation.UnInitialize(this, _policyImplementations);
		}

		/// <summary>
		/// Records where the walk goes next. Unless the pipeline or the operand is verbose, the
		/// whole policy detail is then removed from the operation, so quiet runs keep no per-policy
		/// trace.
		/// </summary>
		private void UpdatePolicyDetailMessage(PolicyImplementation policyImplementation, PipelineOperand operand, PolicyImplementation nextPolicy)
		{
			if (nextPolicy != null)
			{
				operand.PolicyDetail.Info(string.Format(Localize.ProcessingPipeline_UpdatePolicyDetailMessage_Checking_next_policy__The_next_policy_to_be_processed_will_be___0___1____, nextPolicy.Policy.GeneralInfo.Name, nextPolicy.Policy.Capability.Settings.Resources.SingularDisplayName));
			}
			else
			{
				operand.PolicyDetail.Info(Localize.ProcessingPipeline_UpdatePolicyDetailMessage_Checking_next_policy__There_are_no_more_policies_to_apply);
			}

			if (!Verbose && !operand.Verbose)
			{
				operand.Operation.Detail.Details.Remove(operand.PolicyDetail);
			}
		}

		/// <summary>
		/// Both checks run, so both warnings can be logged, and each one lowers IsValid.
		/// </summary>
		private void WarnIfDisabled(Operation operation)
		{
			if (!ConnectorImplementation.Connector.MelmetoConfiguration.ConfigurationSettings.Enabled)
			{
				operation.Warning(Localize.ProcessingPipeline_WarnIfDisabled_All_Melmeto_products_are_disabled__No_Policies_will_be_applied);
				IsValid = false;
			}

			if (!ConnectorImplementation.Connector.Settings.Enabled)
			{
				operation.Warning(ConnectorImplementation.Connector.Settings.Resources.DisabledOperationWarning);
				IsValid = false;
			}
		}

		/// <summary>
		/// Tears down and rebuilds for the configuration id in the event, keeping the current
		/// connector id. TearDownPipeline releases the writer lock taken here and BuildPipeline
		/// takes it again, so the final FinishedWriting usually finds nothing to release.
		/// </summary>
		private void _melmetoInstallation_ClientConfigurationChanged(object sender, ClientConfigurationChangedEventArgs args)
		{
			PrepareForWriting();

			try
			{
				TearDownPipeline();
				PreparePipeline(args.ConfigurationId, ConnectorImplementation.Connector.Declaration.Id);
			}
			finally
			{
				FinishedWriting();
			}
		}

		/// <summary>
		/// Looks up a built policy by its Id, which matches the configured policy's Id because the
		/// clones keep it. Returns null for an unknown id. Relies on _policyImplementationsById,
		/// which is null between a teardown and the end of the next build.
		/// </summary>
		public PolicyImplementation FindPolicyImplementation(Guid policyId)
		{
			PolicyImplementation implementation;

			if (!_policyImplementationsById.Value.TryGetValue(policyId, out implementation))
			{
				return null;
			}

			return implementation;
		}
	}
}
