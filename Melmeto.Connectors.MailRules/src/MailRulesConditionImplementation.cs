/*
 * Sends pipeline evaluation to a routed or a submitted hook, chosen by the runtime type of the
 * arguments. It records the decision on the operand unless a derived class records its own. Both
 * hooks return false by default, so a condition that overrides neither never matches.
 */
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.PipelineElements;

namespace Melmeto.Connectors.MailRules
{
  /// <summary>
  /// Contains the implementation of the business logic.
  /// </summary>
  public abstract class MailRulesConditionImplementation : ConditionImplementation
  {
    protected MailRulesConditionImplementation()
    {
    }

    public virtual bool DoRoutedEvaluation(PipelineRoutedMessage message, RoutedMessageEventArgs args, ref string summary)
    {
      return false;
    }

    public virtual bool DoSubmittedEvaluation(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
    {
      return false;
    }

    protected override bool DoEvaluation(PipelineOperand operand, PipelineSubmissionArgs args, ref string summary)
    {
      bool result = false;

      // Arguments of neither kind leave the result false, and that false is still recorded.
      if (args is RoutedMessageEventArgs)
      {
        // The as cast gives null when the operand is not the message type that matches the
        // arguments.
        result = DoRoutedEvaluation(operand as PipelineRoutedMessage, args as RoutedMessageEventArgs, ref summary);
      }
      else if (args is SubmittedMessageEventArgs)
      {
        result = DoSubmittedEvaluation(operand as PipelineSubmittedMessage, args as SubmittedMessageEventArgs, ref summary);
      }

      if (!ProvideOwnElement)
      {
        // The decision element carries this condition, its result and any exception held by the
        // base class.
        operand.RecordFlow(new DecisionElement(this, result, base.Exception));
      }

      return result;
    }

    /// <summary>
    /// Derived classes return true when they record their own element, so the decision is not
    /// recorded twice.
    /// </summary>
    protected virtual bool ProvideOwnElement
    {
      get { return false; }
    }

    /// <summary>
    /// Does nothing here; derived classes override it to set up their own state.
    /// </summary>
    public virtual void Initialize()
    {
    }
  }
}
