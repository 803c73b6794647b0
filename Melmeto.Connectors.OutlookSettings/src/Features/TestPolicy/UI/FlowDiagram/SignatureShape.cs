/*
 * Shows one signature produced at a stage of the policy pipeline as a 2 by 2 diagram shape. A
 * lazily built action list offers a signature preview and, when the element is an ActionElement
 * with details, a details button. The preview adds the signature to a fresh OutlookUser built from
 * the pipeline output's directory entry and passes it to the base ShowDataPreview. The static
 * FormatDetails turns an element's operation details into message text, and the mail options and
 * OWA signature shapes also use it for their details dialogs.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using Melmeto.Common.UI.Diagram;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.PipelineElements;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    /// <summary>
    /// Represents a flow shape that contains an element of <see cref="Signature"/> type.
    /// </summary>
    class SignatureShape : FlowShape
    {
        #region private fields
        /// <summary>
        /// Null until Actions is first read, then reused on every later call.
        /// </summary>
        List<ShapeAction> actions = null;
        #endregion

        #region public properties
        /// <summary>
        /// Gets the element of <see cref="Signature"/> type associated with the shape.
        /// </summary>
        public virtual Signature Signature { get; private set; }
        #endregion

        #region 'Sizes'

        public override SizeF Size
        {
            get
            {
                return new SizeF(
                    2,
                    2);
            }
        }

        #endregion

        #region contructor
        /// <summary>
        /// Create new <see cref="SignatureShape"/> for the specified <see cref="Signature"/> instance.
        /// </summary>
        /// <param name="site">Diagram that contains this shape.</param>
        /// <param name="cell">Diagram grid cell.</param>
        /// <param name="element">The pipeline element for this shape.</param>
        /// <param name="signature">The shape's content.</param>
        public SignatureShape(Diagram site, Cell cell, PipelineElement element, Signature signature)
            : base(site, cell, element)
        {
            this.Signature = signature;
        }
        #endregion

        public override System.Drawing.Image BackgroungImage
        {
            get
            {
                return Resources.Icons.SignatureShape;
            }
        }

        public override IList<ShapeAction> Actions
        {
            get
            {
                if (this.actions == null)
                {
                    this.actions = new List<ShapeAction>(
                        new ShapeAction[] { 
                            new ShapeAction(
                                this.Site, 
                                this, 
                                new PointF(-0.2f, 
                                    2f), 
                                "Show &Signature", 
                                0, 
                                OnActionInvoked) });

                    // The details button is added only for an ActionElement whose Details is not
                    // null; the check runs once, when the list is first built.
                    if (this.Element is ActionElement && (this.Element as ActionElement).Details != null)
                    {
                        actions.Add(new Melmeto.Common.UI.Diagram.ShapeAction(this.Site, this, new PointF(1.2f, 2f), "Show &Details", 4, OnDetailInvoked, true));
                    }
                }

                return this.actions;
            }
        }

        /// <summary>
        /// Formats the shape as mini markup.
        /// </summary>
        /// <returns>Ouputs mini markup text for flow diagram shape.</returns>
        public override string ToMiniMarkup()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // An empty or null PolicyName selects the final-state wording; either branch needs
            // Signature and its Options to be non-null.
            if (!string.IsNullOrEmpty(this.PolicyName))
            {
                AddCaption(sb, "Processing Policy:");
                AddValue(sb, PolicyName);

                AddCaption(sb, "Signature Preview:");
                AddValue(sb, string.Format("This is the current state of signature '{0}' after applying this policy.", Signature.Options.Name));
            }
            else
            {
                AddCaption(sb, "Final state:");
                AddValue(sb, string.Format("This is the final state of the signature '{0}' after all policies have been applied. ", Signature.Options.Name));
            }

            return sb.ToString();
        }

        private void OnActionInvoked(object sender, System.EventArgs e)
        {
            OutlookUser user = new OutlookUser((this.Element.Output as OutlookUser).DirectoryEntry);
            // Adds this shape's signature to the new user and clears the OWA signature and
            // options, so neither of those appears in the preview.
            user.Signatures.Add(this.Signature);

            user.OWASignature = null;
            user.Options = null;

            ShowDataPreview(user, "Signature Preview");
        }

        private void OnDetailInvoked(object sender, System.EventArgs e)
        {
            MessageBox.Show(SignatureShape.FormatDetails((this.Element as ActionElement).Details, (this.Element as ActionElement).Label),
                "Warning",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Builds the text by walking the list in order: warnings are gathered under one header
        /// line, the first error ends the walk and is returned alone, and other detail types are
        /// skipped.
        /// </summary>
        internal static string FormatDetails(List<Melmeto.Diagnostics.OperationDetail> details, string label)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            if (details != null)
            {
                foreach (Melmeto.Diagnostics.OperationDetail detail in details)
                {
                    switch (detail.Type)
                    {
                        case Melmeto.Diagnostics.OperationDetail.DetailType.Warning:
                            // The header is written once, before the first warning, because the
                            // builder is empty only at that point.
                            if (sb.Length == 0)
                            {
                                sb.AppendLine("The following warnings were generated: ");
                                sb.AppendLine();
                            }

                            sb.AppendLine(string.Format("- {0}", detail.Message));
                            sb.AppendLine();
                            break;

                        case Melmeto.Diagnostics.OperationDetail.DetailType.Error:
                            // Returning here drops any warnings already gathered; for Warning "A"
                            // followed by Error "B", the result is just "B".
                            return detail.Message;
                    }
                }
            }

            // With a null or empty list, or one with neither warnings nor errors, the label is
            // returned with a trailing line break; with a single Warning "A", the result is the
            // header, a blank line, "- A" and a blank line.
            if (sb.Length == 0)
                sb.AppendLine(label);

            return sb.ToString();
        }
    }
}
