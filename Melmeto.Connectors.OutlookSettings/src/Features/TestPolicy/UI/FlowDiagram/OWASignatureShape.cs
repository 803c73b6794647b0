/*
 * Shows the OWA signature produced at one stage of the policy pipeline as a 2 by 2 diagram shape.
 * The constructor keeps that signature. The cached Actions list offers a preview through
 * OnActionInvoked and, for an ActionElement with details, a details button. The preview places the
 * signature on a fresh OutlookUser with the options cleared and passes it to the base
 * ShowDataPreview. The mini markup names the signature by its Options.Name in either per-policy or
 * final-state wording.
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
    /// Represents a flow shape that contains an element of <see cref="OWASignature"/> type.
    /// </summary>
    class OWASignatureShape : FlowShape
    {
        #region private fields
        /// <summary>
        /// Built once on the first access to Actions and reused, so the buttons reflect Element as
        /// it was at that moment.
        /// </summary>
        List<ShapeAction> actions = null;
        #endregion

        #region public properties
        /// <summary>
        /// Gets the element of <see cref="OWASignature"/> type associated with the shape.
        /// </summary>
        public OWASignature OWASignature { get; private set; }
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
        /// Create new <see cref="OWASignatureShape"/> for the specified <see cref="OWASignature"/> instance.
        /// </summary>
        /// <param name="site">Diagram that contains this shape.</param>
        /// <param name="cell">Diagram grid cell.</param>
        /// <param name="element">The pipeline element for this shape.</param>
        /// <param name="owaSignature">The shape's content.</param>
        public OWASignatureShape(Diagram site, Cell cell, PipelineElement element, OWASignature owaSignature)
            : base(site, cell, element)
        {
            this.OWASignature = owaSignature;
        }
        #endregion

        public override System.Drawing.Image BackgroungImage
        {
            get
            {
                return Resources.Icons.OWASignatureShape;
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
                                new PointF(-0.2f, 2f),
                                "Show &OWA Signature",
                                0,
                                OnActionInvoked) });

                    // The details button is added only when Element is an ActionElement whose
                    // Details is not null.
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

            // An empty or null PolicyName means this shape shows the outcome after all policies,
            // so the final-state caption is written instead.
            if (!string.IsNullOrEmpty(this.PolicyName))
            {
                AddCaption(sb, "Processing Policy:");
                AddValue(sb, PolicyName);

                AddCaption(sb, "OWA Signature Preview:");
                // OWASignature and its Options must both be set here; a null in either makes the
                // formatting throw.
                AddValue(sb, string.Format("This is the current state of OWA Signature '{0}' after applying this policy.", this.OWASignature.Options.Name));
            }
            else
            {
                AddCaption(sb, "Final state:");
                AddValue(sb, string.Format("This is the final state of the OWA Signature '{0}' after all policies have been applied. ", this.OWASignature.Options.Name));
            }

            return sb.ToString();
        }

        private void OnActionInvoked(object sender, System.EventArgs e)
        {
            // A new user is made from the output's directory entry so the pipeline output itself
            // is not altered; Output must be an OutlookUser or this line throws.
            OutlookUser user = new OutlookUser((this.Element.Output as OutlookUser).DirectoryEntry);
            user.OWASignature = this.OWASignature;

            // Options is cleared so the preview holds only this stage's OWA signature.
            user.Options = null;

            ShowDataPreview(user, "Outlook Web Access Signature Preview");
        }

        private void OnDetailInvoked(object sender, System.EventArgs e)
        {
            // Reached only through the details action, which exists only for an ActionElement with
            // details, so the cast does not yield null here.
            MessageBox.Show(SignatureShape.FormatDetails((this.Element as ActionElement).Details, (this.Element as ActionElement).Label),
                "Warning",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

        }
    }
}
