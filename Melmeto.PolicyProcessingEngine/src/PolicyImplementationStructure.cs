using System;
using System.Collections.Generic;

using Melmeto.PolicyProcessingEngine.Resources;
using Melmeto.Diagnostics;
using DiagnosticsOperation = Melmeto.Diagnostics.Operation;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Base class for an element in the PolicyImplementation condition and processing pipeline flow.
    /// </summary>
    public abstract class PipelineElement
    {
        /// <summary>
        /// Gets or sets the policy implementation provider which is processing the pipeline.
        /// </summary>
        public PolicyImplementation PolicyImplementation { get; set; }

        /// <summary>
        /// Gets or sets the pipeline operand which was acted on by this element.
        /// </summary>
        public PipelineOperand Output { get; set; }

        /// <summary>
        /// Gets or sets a collection of diagnostic information about the operations performed.
        /// </summary>
        public List<OperationDetail> Details
        {
            get;
            set;
        }
    }
}

namespace Melmeto.PolicyProcessingEngine.PipelineElements
{
    /// <summary>
    /// A start element in a rule implementation pipeline
    /// </summary>
    public class StartElement : PipelineElement
    {
    }

    /// <summary>
    /// An end element in a rule implementation pipeline
    /// </summary>
    public class EndElement : PipelineElement
    {
    }

    /// <summary>
    /// A decision element in a rule implementation pipeline
    /// </summary>
    public class DecisionElement : PipelineElement
    {
        /// <summary>
        /// Creates an instance of DecisionElement
        /// </summary>
        /// <param name="conditionImplementation"></param>
        /// <param name="result"></param>
        public DecisionElement(ConditionImplementation conditionImplementation, bool result, bool exception)
        {
            // Exception records that the condition threw during evaluation; Result still holds
            // whatever value was passed in.
            ConditionImplementation = conditionImplementation;
            this.Result = result;
            Exception = exception;
        }

        /// <summary>
        /// Gets the ConditionInterface which was evaluated.
        /// </summary>
        public ConditionImplementation ConditionImplementation
        {
            get;
            private set;
        }

        /// <summary>
        /// Sets the result of the decision
        /// </summary>
        public bool Result
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether an exception occurred during evaluation of the condition
        /// </summary>
        public bool Exception
        {
            get;
            private set;
        }

        public virtual string ResultText
        {
            get
            {
                return Result.ToString();
            }
        }

        /// <summary>
        /// Returns a string describing the item
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Throws if the condition implementation or its configuration is null.
            return ConditionImplementation.Configuration.ToString();
        }
    }

    /// <summary>
    /// An action element in a rule implementation pipeline
    /// </summary>
    public class ActionElement : PipelineElement
    {
        /// <summary>
        /// Creates an instance of ActionElement
        /// </summary>
        /// <param name="label"></param>
        public ActionElement(string label)
        {
            this.Label = label;
        }

        /// <summary>
        /// Gets the label associated with this element.
        /// </summary>
        public string Label { get; private set; }

        /// <summary>
        /// Returns the value of the Label property
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Label;
        }
    }

    /// <summary>
    /// An IPPEFeatureAction element in a rule implementation pipeline
    /// </summary>
    public class IgnoreActionElement : ActionElement
    {
        /// <summary>
        /// Creates an instance of IgnoreActionElement
        /// </summary>
        /// <param name="label"></param>
        public IgnoreActionElement(string label): base(label) { }
    }

    /// <summary>
    /// A date applicablity result in a rule implementation pipeline
    /// </summary>
    public class DateApplicabilityElement : PipelineElement
    {

        /// <summary>
        /// Gets a value indicating whether the policy implementation is applicable to the current point in the pipeline.
        /// </summary>
        public bool IsApplicable { get; private set; }

        /// <summary>
        /// Gets the label associated with this element.
        /// </summary>
        public string Label { get; private set; }

        /// <summary>
        /// Creates an instance of DateApplicabilityElement
        /// </summary>
        /// <param name="label"></param>
        /// <param name="isApplicable"></param>
        public DateApplicabilityElement(string label, bool isApplicable)
        {
            // The label and the applicability flag are fixed when the element is built, since both
            // setters are private.
            this.Label = label;
            this.IsApplicable = isApplicable;
        }
    }

}
