/*
 * Shows the mail format options produced at one stage of the policy pipeline as a 2 by 2 diagram
 * shape. The constructor stores those options. The lazily built Actions list wires a preview
 * button to OnActionInvoked and, when the pipeline element is an ActionElement carrying details, a
 * second button to OnDetailInvoked. The preview copies the options onto a fresh OutlookUser and
 * hands it to the base ShowDataPreview. The mini markup switches between per-policy and
 * final-state wording depending on PolicyName.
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
    /// Represents a flow shape that contains an element of <see cref="OutlookUserOptions"/> type.
    /// </summary>
    class MailOptionsShape : FlowShape
    {
        #region private fields
        /// <summary>
        /// Null until Actions is first read; after that the cached list is returned, so the Details
        /// check is made only once.
        /// </summary>
        List<ShapeAction> actions = null;
        #endregion

        #region public properties
        /// <summary>
        /// Gets the element of <see cref="OutlookUserOptions"/> type associated with the shape.
        /// </summary>
        public OutlookUserOptions OutlookUserOptions { get; private set; }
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
        /// Create new <see cref="MailOptionsShape"/> for the specified <see cref="OutlookUserOptions"/> instance.
        /// </summary>
        /// <param name="site">Diagram that contains this shape.</param>
        /// <param name="cell">Diagram grid cell.</param>
        /// <param name="element">The pipeline element for this shape.</param>
        /// <param name="outlookUserOptions">The shape's content.</param>
        public MailOptionsShape(Diagram site, Cell cell, PipelineElement element, OutlookUserOptions outlookUserOptions)
            : base(site, cell, element)
        {
            this.OutlookUserOptions = outlookUserOptions;
        }
        #endregion

        public override System.Drawing.Image BackgroungImage
        {
            get
            {
                return Resources.Icons.MailOptionsShape;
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
                                    "Show &Mail Format Options",
                                    0,
                                    OnActionInvoked) });

                    // Only an ActionElement with a non-null Details list gets the details button;
                    // any other element shows just the preview action.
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

            // An empty or null PolicyName marks this shape as the end of the pipeline, so the
            // final-state wording is used instead of naming a policy.
            if (!string.IsNullOrEmpty(this.PolicyName))
            {
                AddCaption(sb, "Processing Policy:");
                AddValue(sb, PolicyName);

                AddCaption(sb, "Mail Format Options Preview:");
                AddValue(sb, string.Format("Mail Format Options state after applying this policy."));
            }
            else
            {
                AddCaption(sb, "Final state:");
                AddValue(sb, string.Format("This is the final state of the Mail Format Options that will be deployed."));
            }

            return sb.ToString();
        }

        private void OnActionInvoked(object sender, System.EventArgs e)
        {
            // Builds a new user from the same directory entry rather than changing the pipeline
            // output; Element.Output must be an OutlookUser, since otherwise the as cast yields
            // null and the member access throws.
            OutlookUser user = new OutlookUser((this.Element.Output as OutlookUser).DirectoryEntry);
            // Clearing the OWA signature and setting only the options keeps the preview limited to
            // this stage's mail format options.
            user.OWASignature = null;

            user.Options = this.OutlookUserOptions;

            ShowDataPreview(user, "Mail Format Options Preview");
        }

        private void OnDetailInvoked(object sender, System.EventArgs e)
        {
            // The cast holds because this handler is attached only when Element is an
            // ActionElement with details; FormatDetails returns either an error message, the
            // warning list or the element label.
            MessageBox.Show(SignatureShape.FormatDetails((this.Element as ActionElement).Details, (this.Element as ActionElement).Label),
                "Warning",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

        }
    }
}
