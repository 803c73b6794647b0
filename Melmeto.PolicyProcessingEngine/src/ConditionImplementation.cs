/*
 * Evaluates a condition tree against a PipelineOperand and logs each outcome to an
 * OperationDetail. Setting Configuration builds one child implementation per sub-condition of the
 * configured condition, each created by its own declaration with the same Exception flag. Evaluate
 * calls DoEvaluation directly when there are no children or AggregateEvaluation is true; otherwise
 * EvaluateList combines the children using the sub-condition list's Logic. For an exception the
 * logged icons are swapped, so a met exception shows as PolicyNotMatched.
 */
using System;
using System.Collections.Generic;
using Melmeto.Diagnostics;
using System.Xml.Serialization;

namespace Melmeto.PolicyProcessingEngine
{
	/// <summary>
	/// Carries no data; it is passed unchanged from Evaluate to DoEvaluation.
	/// </summary>
	public class PipelineSubmissionArgs
	{
		#region Constructors

		public PipelineSubmissionArgs() {}

		#endregion Constructors
	}

	public abstract class ConditionImplementation : PPEObject
	{
		private List<ConditionImplementation> _conditionImplementations = new List<ConditionImplementation>();
		private ConditionConfiguration _configuration;
		private bool _exception;
		
		#region Constructors

		protected ConditionImplementation() {}

		#endregion Constructors
		
		protected abstract bool DoEvaluation(PipelineOperand operand,PipelineSubmissionArgs args, ref string summary);
		
		/// <summary>
		/// Any stops at the first met condition and All at the first unmet one, while Some counts
		/// matches. Example: results false, true, false give true for Any at the second item, false
		/// for All at the first item, and true for Some with one match. An empty list returns
		/// false. Children log under the node created here.
		/// </summary>
		public static bool EvaluateList(List<ConditionImplementation> implementations, Logic logic, PipelineOperand operand, PipelineSubmissionArgs args, bool exception, OperationDetail detail)
		{
			int matches = 0;

			if (implementations.Count == 0)
			{
				if (exception)
				{
					detail.Info("There were no exceptions in the list. The overall condition is not met").CustomType = PipelineOperand.CustomIcons.PolicyMatched;
				}
				else
				{
					detail.Info("There were no conditions in the list. The overall condition is not met").CustomType = PipelineOperand.CustomIcons.PolicyNotMatched;
				}
				return false;
			}

			OperationDetail child = null;

			if (logic == Logic.Any)
			{
				if (exception)
				{
					child = detail.Info("Any of the conditions in the list must be met for the overall exception to be met");
				}
				else
				{
					child = detail.Info("Any of the conditions in the list must be met for the overall condition to be met");
				}
			}
			else if (logic == Logic.All)
			{
				if (exception)
				{
					child = detail.Info("All of the conditions in the list must be met for the overall exception to be met");
				}
				else
				{
					child = detail.Info("All of the conditions in the list must be met for the overall condition to be met");
				}
			}
			else
			{
				if (exception)
				{
					child = detail.Info("Some of the conditions in the list must be met for the overall exception to be met");
				}
				else
				{
					child = detail.Info("Some of the conditions in the list must be met for the overall condition to be met");
				}
			}

			foreach (ConditionImplementation implementation in implementations)
			{
				bool result = implementation.Evaluate(operand, args, child);

				if (result && logic == Logic.Any)
				{
					return true;
				}

				if (!result && logic == Logic.All)
				{
					return false;
				}

				if (result)
				{
					matches ++;
				}
			}

			if (logic == Logic.Any)
			{
				return false;
			}

			if (logic == Logic.All)
			{
				return true;
			}

			// Some, and None, which is logged as Some: at least one of the conditions must be met.
			return matches > 0;

		}

		/// <summary>
		/// When true, DoEvaluation runs even if child implementations exist, and EvaluateList is
		/// skipped.
		/// </summary>
		protected virtual bool AggregateEvaluation
		{
			get { return false; }
		}

		/// <summary>
		/// DoEvaluation fills summary, which becomes the logged message.
		/// </summary>
		public bool Evaluate(PipelineOperand operand, PipelineSubmissionArgs args, OperationDetail detail)
		{
			string summary = "";

			if (ConditionImplementations.Count == 0 || AggregateEvaluation)
			{
				bool result = this.DoEvaluation(operand, args, ref summary);

				if (result)
				{
					if (Exception)
					{
						detail.Info(summary).CustomType = PipelineOperand.CustomIcons.PolicyNotMatched;
					}
					else
					{
						detail.Info(summary).CustomType = PipelineOperand.CustomIcons.PolicyMatched;
					}
				}
				else
				{
					if (Exception)
					{
						detail.Info(summary).CustomType = PipelineOperand.CustomIcons.PolicyMatched;
					}
					else
					{
						detail.Info(summary).CustomType = PipelineOperand.CustomIcons.PolicyNotMatched;
					}
				}

				return result;
			}

			return EvaluateList(ConditionImplementations, Configuration.Condition.Conditions.Logic, operand, args, Exception, detail);
		}

		protected List<ConditionImplementation> ConditionImplementations
		{
			get { return _conditionImplementations; }
		}

		/// <summary>
		/// Exception should already be set, since the child implementations created here copy its
		/// current value.
		/// </summary>
		public ConditionConfiguration Configuration
		{
			get { return _configuration; }
			set
			{
				_configuration = value;

				foreach (Condition childCondition in Configuration.Condition.Conditions)
				{
					ConditionImplementations.Add(childCondition.Declaration.CreateImplementation(childCondition.Configuration, Exception));
				}
			}
		}

		public bool Exception
		{
			get { return _exception; }
			set { _exception = value; }
		}
	}
}
