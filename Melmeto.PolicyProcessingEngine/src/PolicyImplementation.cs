/*
 * Turns a policy into its runnable form. The constructor builds and initializes the capability
 * implementation, builds one implementation for each condition and each exclusion, and copies the
 * logic that combines each list. IsApplicable decides whether the policy's date settings cover the
 * operand's operation date: it writes an info detail to the operand and, in some branches, records
 * a date applicability element in its flow. Two settable links, one for a match and one for no
 * match, let callers chain implementations together. A private handler writes the older pattern's
 * explanation into a shared field during the check, and that text goes into the recorded element.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Melmeto.Common.UI;
using Melmeto.Common.DatePatterns;
using Melmeto.Diagnostics;

namespace Melmeto.PolicyProcessingEngine
{
    public class PolicyImplementation
    {
        #region Constructors

        public PolicyImplementation(Policy policy)
        {
            _policy = policy;
            // Initialize runs right after the capability implementation is created, before either
            // condition list is filled.
            _capabilityImplementation = policy.Capability.Declaration.CreateImplementation(policy);

            _capabilityImplementation.Initialize();

            // Conditions are created with false and exclusions with true as the second argument,
            // and both lists keep the policy's order.
            foreach (Condition c in Policy.Conditions)
                this.Conditions.Add(c.Declaration.CreateImplementation(c.Configuration, false));

            _conditionLogic = Policy.Conditions.Logic;

            foreach (Condition c in Policy.Exclusions)
                this.Exceptions.Add(c.Declaration.CreateImplementation(c.Configuration, true));

            _exceptionLogic = Policy.Exclusions.Logic;
        }

        #endregion Constructors

        /// <summary>
        /// Shared between IsApplicable and Pattern_ApplicabilityCheck: the handler overwrites it
        /// during a pattern check, and IsApplicable passes it to the recorded element. It keeps its
        /// last text between calls and stays empty until a check event has fired.
        /// </summary>
        private string dateApplicabilityInfo = string.Empty;

        #region Fields

        private List<ConditionImplementation> _conditions = new List<ConditionImplementation>();
        private CapabilityImplementation _capabilityImplementation;
        private Policy _policy;
        private List<ConditionImplementation> _exceptions = new List<ConditionImplementation>();
        private PolicyImplementation _nextPolicyMatched;
        private PolicyImplementation _nextPolicyNotMatched;
        private Logic _exceptionLogic;
        private Logic _conditionLogic;

        #endregion Fields

        #region Properties

		public Logic ConditionLogic
		{
			get { return _conditionLogic; }
		}

		public Logic ExceptionLogic
		{
			get { return _exceptionLogic; }
		}

		public bool Enabled
		{
			// Both flags must be true, so a policy that is switched on counts as disabled when its
			// capability is switched off.
			get { return this.Policy.GeneralInfo.Enabled && this.Policy.Capability.Settings.Enabled; }
		}

		public bool IsApplicable(PipelineOperand pipelineOperand)
		{
			// Two date models are supported: DateApplicability when it is set, and otherwise the
			// policy's DatePattern.
			if (Policy.DateApplicability != null)
			{
				switch (Policy.DateApplicability.ApplicabilityType)
				{
					// Returns true as a match without recording any flow element.
					case ApplicabilityType.None:
						pipelineOperand.PolicyDetail.Info("The policy has no date and time applicability.").CustomType = PipelineOperand.CustomIcons.PolicyMatched;
						return true;
					case ApplicabilityType.DatePattern:
					// Every type other than None, including values not listed, is treated as a
					// date pattern.
					default:
						// The detail starts with a placeholder message that is overwritten once
						// the outcome is known, and it is also passed into the pattern check.
						OperationDetail patternDetail = pipelineOperand.PolicyDetail.Info("<working>");
						// The handler is attached only for this check so that its events fill
						// dateApplicabilityInfo. The finally block detaches it even if the check
						// throws, so repeated calls do not pile up handlers.
						Policy.DateApplicability.Pattern.ApplicabilityCheck += new ApplicabilityCheckEventHandler(Pattern_ApplicabilityCheck);
						try
						{
							if (Policy.DateApplicability.Pattern.IsApplicable(pipelineOperand.OperationDate, patternDetail))
							{
								patternDetail.Message = "The policy's date pattern is applicable.";
								patternDetail.CustomType = PipelineOperand.CustomIcons.PolicyMatched;
                                // A match is recorded only when CompareTo finds the pattern
                                // different from a freshly built DatePattern, whereas a non-match
                                // in this branch is always recorded.
                                if (Policy.DateApplicability.Pattern.CompareTo(new DatePattern())!=0)
								pipelineOperand.RecordFlow(new Melmeto.PolicyProcessingEngine.PipelineElements.DateApplicabilityElement(dateApplicabilityInfo, true));
								return true;
							}
							else
							{
								patternDetail.Message = "The policy's date pattern is not applicable.";
								patternDetail.CustomType = PipelineOperand.CustomIcons.PolicyNotMatched;
								pipelineOperand.RecordFlow(new Melmeto.PolicyProcessingEngine.PipelineElements.DateApplicabilityElement(dateApplicabilityInfo,false));
								return false;
							}
						}
						finally
						{
							Policy.DateApplicability.Pattern.ApplicabilityCheck -= new ApplicabilityCheckEventHandler(Pattern_ApplicabilityCheck);
						}
				}
			}
			else
			{
				NewDatePattern.DatePatternStyle patternStyle = Policy.DatePattern.PatternStyle;
				// Continuous style returns true as a match without recording a flow element.
				if (patternStyle == NewDatePattern.DatePatternStyle.Continuous)
				{
					pipelineOperand.PolicyDetail.Info("The policy has no date and time applicability.").CustomType = PipelineOperand.CustomIcons.PolicyMatched;
					return true;
				}

				OperationDetail applicabilityDetail = pipelineOperand.PolicyDetail.Info("<working>");
				if (Policy.DatePattern.isApplicable(pipelineOperand.OperationDate))
				{
					applicabilityDetail.Message = "The policy's date pattern is applicable.";
					applicabilityDetail.CustomType = PipelineOperand.CustomIcons.PolicyMatched;
					// The recorded element carries the pattern's own statement for the operation
					// date, not dateApplicabilityInfo.
					pipelineOperand.RecordFlow(new Melmeto.PolicyProcessingEngine.PipelineElements.DateApplicabilityElement(
						Policy.DatePattern.ApplicabilityStatement(pipelineOperand.OperationDate), true));
					return true;
				}
				else
				{
					applicabilityDetail.Message = "The policy's date pattern is not applicable.";
					applicabilityDetail.CustomType = PipelineOperand.CustomIcons.PolicyNotMatched;
					pipelineOperand.RecordFlow(new Melmeto.PolicyProcessingEngine.PipelineElements.DateApplicabilityElement(
						Policy.DatePattern.ApplicabilityStatement(pipelineOperand.OperationDate), false));
					return false;
				}
			}
		}

		/// <summary>
		/// Rebuilds the text each time the event fires, so when several events occur during one
		/// check, only the last one survives. Example: an applicable DateRange gives "The date
		/// range is applicable because " followed by the reason, and any other object gives "The
		/// pattern (" plus its ToString plus ") is not applicable because " and the reason.
		/// </summary>
		private void Pattern_ApplicabilityCheck(object sender, ApplicabilityCheckEventArgs e)
		{
			dateApplicabilityInfo = string.Empty;
			StringBuilder stringbuilder = new StringBuilder();
			if (e.ApplicabilityObject is DateRange)
			{

				stringbuilder.Append("The date range ");

			}
			else
			{
				stringbuilder.Append("The pattern (");
				stringbuilder.Append(e.ApplicabilityObject.ToString());
				stringbuilder.Append(") ");
			}

			if (e.IsApplicable)
				stringbuilder.Append("is ");
			else
				stringbuilder.Append("is not ");
			stringbuilder.Append("applicable because ");
			stringbuilder.Append(e.Reason);

			dateApplicabilityInfo = stringbuilder.ToString();
		}

		public CapabilityImplementation CapabilityImplementation
		{
			get { return _capabilityImplementation; }
		}

		public List<ConditionImplementation> Conditions
		{
			get { return _conditions; }
		}

		public List<ConditionImplementation> Exceptions
		{
			get { return _exceptions; }
		}

		public Policy Policy
		{
			get { return _policy; }
		}

		/// <summary>
		/// Null means there is no link, and the constructor never sets either link.
		/// </summary>
		public PolicyImplementation NextPolicyMatched
		{
			get { return _nextPolicyMatched; }
			set { _nextPolicyMatched = value; }
		}

		public PolicyImplementation NextPolicyNotMatched
		{
			get { return _nextPolicyNotMatched; }
			set { _nextPolicyNotMatched = value; }
		}

        #endregion Properties
    }

}
