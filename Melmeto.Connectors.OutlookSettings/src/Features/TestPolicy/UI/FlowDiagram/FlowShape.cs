/*
 * Abstract base of every flow diagram shape here. It holds the pipeline element that a shape
 * represents and gives subclasses the policy name, a modal preview of an Outlook user and a modal
 * view of the element's operation details. It also supplies the number used for the details action
 * and the helpers that build the caption and value markup each ToMiniMarkup returns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Melmeto.Common.UI.Diagram;
using Melmeto.Common.Extensions;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Console;
using Melmeto.Common.UI;
using Melmeto.Diagnostics;
using Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.Viewer;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    internal abstract class FlowShape : Shape
    {
        /// <summary>
        /// Subclasses build this text from pairs of AddCaption and AddValue calls.
        /// </summary>
        public abstract string ToMiniMarkup();

        /// <summary>
        /// Set only by the constructor; subclasses cast it to their own element type.
        /// </summary>
        public PipelineElement Element { get; private set; }

        public FlowShape(Diagram site, Cell cell, PipelineElement element)
            : base(site, cell)
        {
            this.Element = element;

            this.AcceptFocus = true;
        }

        protected string PolicyName
        {
            get
            {
                // Empty string when the element has no policy implementation; otherwise the name
                // from the policy's general info.
                if (this.Element.PolicyImplementation != null)
                    return this.Element.PolicyImplementation.Policy.GeneralInfo.Name;
                else
                    return string.Empty;
            }
        }

        protected void ShowDataPreview(OutlookUser outlookUser)
        {
            this.ShowDataPreview(outlookUser, "Preview");
        }

        protected void ShowDataPreview(OutlookUser outlookUser, string text)
        {
            using (new WaitCursor())
            using (MelmetoConsoleForm<OutlookUserObject> form = new MelmetoConsoleForm<OutlookUserObject>())
            {
                // The user is wrapped in an OutlookUserObject that is set as the form's Owner; a
                // null user is wrapped as it is.
                form.Owner = new OutlookUserObject() { OutlookUser = outlookUser };

                MelmetoConsolePanelHost<OutlookUserObject> host =
                    new MelmetoConsolePanelHost<OutlookUserObject>(new OutlookUserViewerPanel());

                form.PagePanel = host;

                form.Width = 790;
                form.Height = 600;
                form.Text = text;

                form.SupportLoosingActivation = true; // to allow multiple forms to be visible

                // Loads the panel UI after the host is attached to the form and before the dialog
                // opens.
                host.LoadUI();

                // Modal, and owned by the form that FindForm returns for the diagram; the form is
                // disposed first, then the wait cursor, in reverse order of the using statements.
                form.ShowDialog(this.Site.FindForm());
            }
        }

        protected void ShowDetails(String text)
        {
            // Builds a new operation whose top detail carries the message and whose child list
            // holds the element's details.
            Operation operation = new Operation();
            operation.Detail = new OperationDetail(operation);
            operation.Detail.Message = text;
            operation.Detail.Details = new List<OperationDetail>();

            // The list is new, but its entries are the element's own detail objects; with no
            // details the child list stays empty.
            if (this.Element.Details != null)
                foreach (OperationDetail d in this.Element.Details)
                    operation.Detail.Details.Add(d);


            using (OperationHistoryForm ohf = new OperationHistoryForm())
            {
                ohf.Operation = operation;
                ohf.ShowDialog();
            }
        }

        protected int IndexForDetails
        {
            get
            {
                // 3 when there are no details or none is an Action or a Result. Each Action sets 4
                // and each Result sets 5, so the last such detail wins: [Result, Action] gives 4,
                // and [Action, Result] gives 5.
                int index = 3;

                if (this.Element.Details != null)
                    foreach (OperationDetail d in this.Element.Details)
                    {
                        if (d.Type == OperationDetail.DetailType.Action)
                            index = 4;
                        else if (d.Type == OperationDetail.DetailType.Result)
                            index = 5;
                    }

                return index;
            }
        }

        internal static void AddCaption(StringBuilder sb, string text)
        {
            FlowShape.AddCaption(sb, text, "#083772");
        }
        internal static void AddCaption(StringBuilder sb, string text, string color)
        {
            // The text is HTML-encoded and the colour is inserted unchanged: AddCaption(sb,
            // 'Action:') appends <font color='#083772'>Action:</font><br/>.
            sb.AppendFormat(
                "<font color='{1}'>{0}</font><br/>",
                text.HtmlEncode(),
                color);
        }

        internal static void AddValue(StringBuilder sb, string value, bool htmlEncode)
        {
            if (htmlEncode)
                value = value.HtmlEncode();

            // This runs after encoding, so the spacer markup itself is not escaped: a value of a,
            // tab, b becomes a, spacer span, b. With htmlEncode false, a null value throws here.
            value = value.Replace("\t", "<span width='20'>&nbsp;</span>");

            // Each value line starts with a 20-wide spacer span, so values sit indented under
            // their caption.
            sb.AppendFormat(
                "<span width='20'>&nbsp;</span><span>{0}</span><br/>",
                value);
        }
        internal static void AddValue(StringBuilder sb, string value)
        {
            // The two-argument form always encodes, so callers pass plain text.
            FlowShape.AddValue(sb, value, true);
        }
    }
}
