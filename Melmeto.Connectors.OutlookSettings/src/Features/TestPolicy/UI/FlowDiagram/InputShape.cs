/*
 * Defines the wide start shape of the test-policy flow diagram, standing for the user whose
 * signature files and mail format options are about to be built. It reports a fixed 8 by 2 size,
 * from which its left and right anchors are derived once and cached. It shows its own icon, offers
 * no actions, and renders one caption-and-value pair naming the user's display name through the
 * base AddCaption and AddValue helpers.
 */
using System.Collections.Generic;
using System.Drawing;
using Melmeto.Common.UI.Diagram;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    class InputShape : FlowShape
    {
        #region private fields

        /// <summary>
        /// Created on first read of LeftAnchor and reused afterwards, so every caller gets the same
        /// Anchor instance.
        /// </summary>
        private Anchor leftAnchor;
        private Anchor rightAnchor;

        private List<ShapeAction> actions;

        #endregion

        #region 'Sizes'

        /// <summary>
        /// Get size.
        /// </summary>
        public override SizeF Size
        {
            get
            {
                return new SizeF(
                    8,
                    2);
            }
        }

        #endregion

        /// <summary>
        /// Gets left anchor.
        /// </summary>
        public override Anchor LeftAnchor
        {
            get 
            {
                // The anchor sits 0.3 units inside the left edge at half the height; with the 8 by
                // 2 size this gives (0.3, 1).
                if (this.leftAnchor == null)
                {
                    this.leftAnchor = new Anchor(
                        new PointF
                        {
                            X = 0.3f,
                            Y = this.Size.Height / 2
                        });
                }
                return this.leftAnchor; 
            }
        }

        /// <summary>
        /// Gets right anchor.
        /// </summary>
        public override Anchor RightAnchor
        {
            get {
                if (this.rightAnchor == null)
                {
                    // Mirrors the left anchor from the right edge: 8 - 0.3 gives (7.7, 1).
                    this.rightAnchor = new Anchor(
                        new PointF
                        {
                            X = this.Size.Width - 0.3f,
                            Y = this.Size.Height / 2
                        });
                }
                return this.rightAnchor; 
            }
        }

        public override System.Drawing.Image BackgroungImage
        {
            get
            {
                return Resources.Icons.InputShape;
            }
        }

        public OutlookUser OutlookUser { get; private set; }

        /// <summary>
        /// Create new <see cref="InputShape"/>
        /// </summary>
        /// <param name="site">Diagram that contains this shape.</param>
        /// <param name="cell">Diagram grid cell.</param>
        /// <param name="element">The pipeline element for this shape.</param>
        /// <param name="outlookUser">The user being processed.</param>
        public InputShape(Diagram site, Cell cell, PipelineElement element, OutlookUser outlookUser) : base(site, cell, element)
        {
            this.OutlookUser = outlookUser;
        }

        #region Actions

        /// <summary>
        /// Gets actions.
        /// </summary>
        public override IList<ShapeAction> Actions
        {
            get
            {
                // Nothing in this class adds to the list, so the shape exposes an empty list that
                // stays the same instance across calls.
                if (this.actions == null)
                    this.actions = new List<ShapeAction>();

                return this.actions;
            }
        }
        #endregion

        /// <summary>
        /// Formats the shape as mini markup.
        /// </summary>
        /// <returns>Ouputs mini markup text for flow diagram shape.</returns>
        public override string ToMiniMarkup()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            AddCaption(sb, "Action:");
            // OutlookUser must have been given to the constructor; a null user makes this line
            // throw.
            AddValue(sb, string.Format("Start the process of constructing the signature files and Mail Format Options for {0}.", OutlookUser.DisplayName));

            return sb.ToString();
        }
    }
}
