/*
 * Base class for diagram shapes that each represent one pipeline element from a policy test run.
 * Subclasses build their mini markup with the shared AddCaption and AddValue helpers. They can
 * also open modal windows that show the element's output message or its operation details.
 * PolicyName and IndexForDetails compute display values from the same element.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Melmeto.Common.Extensions;
using Melmeto.Common.UI;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Diagnostics;
using Melmeto.Messaging.UI;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram
{
    internal abstract class FlowShape : Shape
    {
        /// <summary>
        /// Set once by the constructor, and the instance members below read from it.
        /// </summary>
        public PipelineElement Element { get; private set; }

        public FlowShape(Diagram site, Cell cell, PipelineElement element)
            : base(site, cell)
        {
            Element = element;

            AcceptFocus = true;
        }

        protected string PolicyName
        {
            get
            {
                // A null PolicyImplementation returns an empty string instead of running the
                // chained lookup.
                if (Element.PolicyImplementation != null)
                {
                    return Element.PolicyImplementation.Policy.GeneralInfo.Name;
                }

                return string.Empty;
            }
        }

        public abstract string ToMiniMarkup();

        protected void ShowMessagePreview(string text)
        {
            // The wait cursor and the viewer are both disposed when the modal dialog returns.
            using (new WaitCursor())
            using (MessageViewerForm form = new MessageViewerForm())
            {
                form.Text = text;
                form.Envelope = (Element.Output as PipelineMessage).Envelope;

                form.ShowDialog();
            }
        }

        protected void ShowDetails(string text)
        {
            // Wraps the element's details in a new operation whose root detail carries the given
            // text, so the history form lists them as its children; when Details is null, the
            // child list stays empty.
            Operation operation = new Operation();
            operation.Detail = new OperationDetail(operation);
            operation.Detail.Message = text;
            operation.Detail.Details = new List<OperationDetail>();
            if (Element.Details != null)
            {
                foreach (OperationDetail detail in Element.Details)
                {
                    operation.Detail.Details.Add(detail);
                }
            }

            using (OperationHistoryForm form = new OperationHistoryForm())
            {
                form.Operation = operation;

                form.ShowDialog();
            }
        }

        protected int IndexForDetails
        {
            get
            {
                // Starts at 3, then each warning sets 4 and each error sets 5, so the last warning
                // or error in the list wins: an error followed by a warning gives 4.
                int result = 3;

                if (Element.Details != null)
                {
                    foreach (OperationDetail detail in Element.Details)
                    {
                        if (detail.Type == OperationDetail.DetailType.Warning)
                        {
                            result = 4;
                        }
                        else if (detail.Type == OperationDetail.DetailType.Error)
                        {
                            result = 5;
                        }
                    }
                }

                return result;
            }
        }

        internal static void AddCaption(StringBuilder sb, string text)
        {
            AddCaption(sb, text, "#083772");
        }

		internal static void AddCaption(StringBuilder sb, string text, string color)
		{
			// The text is HTML-encoded, but the color is inserted exactly as passed.
			sb.AppendFormat("<font color='{1}'>{0}</font><br/>", text.HtmlEncode(), color);
		}

        internal static void AddValue(StringBuilder sb, string value, bool htmlEncode)
        {
            if (htmlEncode)
            {
                value = value.HtmlEncode();
            }

            // Tabs are replaced after encoding so that this inserted markup is not escaped; "a\tb"
            // renders with a 20-wide gap between the letters.
            value = value.Replace("\t", "<span width='20'>&nbsp;</span>");

            sb.AppendFormat("<span width='20'>&nbsp;</span><span>{0}</span><br/>", value);
        }

        internal static void AddValue(StringBuilder sb, string value)
        {
            AddValue(sb, value, true);
        }
    }
}
