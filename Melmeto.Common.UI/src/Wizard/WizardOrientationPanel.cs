/*
 * Builds and maintains a column of link labels, one per wizard page, placed directly on the wizard
 * form at a fixed point. Refresh clears any old labels, walks back from the controller's current
 * page through PreviousPage to the first page, then forward through NextPage, adding one label per
 * page indented by its ParentPage depth. UpdateActivePage then marks each label as visited,
 * current or upcoming, hides sub-pages outside the active group and restacks the visible labels.
 * The constructor only subscribes to page changes, so no labels exist until Refresh is called.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Melmeto.Common.UI.Resources;

namespace Melmeto.Common.UI.Wizard
{
    /// <summary>
    /// WizardOrientationPanel provides a list of the wizard's pages.  Use drag and drop within
    /// the designer to drop this control and select its properties.
    /// </summary>
    public class WizardOrientationPanel : System.ComponentModel.Component
    {
        /// <summary>
        /// The three state images are fetched once, when the type is first used, and are shared by
        /// every label of every panel.
        /// </summary>
        private static readonly Bitmap currentPageImage = Icons.WizardCurrentPage;
        private static readonly Bitmap upcomingPageImage = Icons.WizardUpcomingPage;
        private static readonly Bitmap visitedPageImage = Icons.WizardVisitedPage;
        private const int DefaultLineBottomPadding = 4;
        private const int DefaultLineHorizontalPadding = 4;
        private const int DefaultLineTopPadding = 4;
        private const int LineIndentPadding = 12;

        /// <summary>
        /// Wizard forms to whom the list will latch on to.  This list
        /// will display any and all pages that are assigned to the wizard.
        /// </summary>
        private WizardForm Wizard { get; set; }

        /// <summary>
        /// Container for the labels that will be displayed in the panel area.
        /// </summary>
        private List<Label> Controls = new List<Label>();

        /// <summary>
        /// Location for the columns of wizard page names
        /// </summary>
        private Point Location { get; set; }

        /// <summary>
        /// Constructor for the WizardOrientation panel, taking in a location and a wizard form
        /// to display a list of the wizard forms pages.
        /// </summary>
        /// <param name="location"></param>
        /// <param name="wizardForm"></param>
        public WizardOrientationPanel(Point location, WizardForm wizardForm)
        {
            // Location is in the wizard form's coordinates, because the labels are added to
            // Wizard.Controls rather than to a container of their own.
            Location = location;
            Wizard = wizardForm;
            // This subscription keeps the label states in step with navigation; Dispose removes
            // it.
            wizardForm.CurrentPageChanged += wizard_CurrentPageChanged;
        }

        /// <summary>
        /// Clean up any resources this control is using.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribing stops the wizard from calling back into this component after its
                // label list has been set to null.
                if (Wizard != null) Wizard.CurrentPageChanged -= wizard_CurrentPageChanged;
                Wizard = null;
                Controls.Clear();
                Controls = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Adds a label for each wizard page.
        /// </summary>
        /// <param name="page"></param>
        /// <param name="index"></param>
        private void AddWizardPage(WizardPage page, int index)
        {
            // The page names are plain text (a link label with an empty link area before: Mono's
            // clipped its text by its left padding), and UseMnemonic false shows an ampersand literally. MaximumSize caps the height at two
            // lines of the default font plus 8 pixels, and its zero width sets no width limit. Tag
            // holds the page so it can be matched against the controller's current page.
            var label = new Label
            {
                BackColor = Color.Transparent,
                AutoEllipsis = true,
                AutoSize = true,
                ImageAlign = ContentAlignment.MiddleLeft,
                Image = upcomingPageImage,
                MaximumSize = new Size(0, Control.DefaultFont.Height * 2 + DefaultLineHorizontalPadding + DefaultLineTopPadding),
                Name = page.Name + "Label",
                Padding = new Padding(20, 0, 0, 0),
                Size = new Size(168, 26),
                TabIndex = 4,
                Text = page.WizardName,
                TextAlign = ContentAlignment.MiddleLeft,
                UseMnemonic = false,
                Tag = page
            };

            // Depth is the number of ParentPage links above the page: 0 for a top-level page, 1
            // for its sub-page and 2 for a sub-page of that.
            var indentAmount = 0;

            if (page.ParentPage != null)
            {
                for (var parentPage = page; parentPage.ParentPage != null; parentPage = parentPage.ParentPage)
                {
                    indentAmount += 1;
                }
            }

            // The left padding reserves room for the state image plus 4 pixels, and the same
            // amount is one indent step. With a 16-pixel image and depth 2, padding is 20 and the
            // left margin is 4 + 20 * 2 = 44.
            label.Padding = new Padding(visitedPageImage.Width + 4, 0, 0, 0);
            label.Margin = new Padding(DefaultLineHorizontalPadding + label.Padding.Left * indentAmount, DefaultLineTopPadding, DefaultLineHorizontalPadding, DefaultLineBottomPadding);

            // The list keeps the wizard's page order, which UpdateActivePage relies on; adding the
            // label to the form makes it display.
            Controls.Add(label);
            Wizard.Controls.Add(label);

            // Sized to its name on one line, a long name ran on under the page (Mono's names are wider, and it
            // does not wrap an auto-sized label): the name wraps within the column left of the page's line, in
            // the two lines MaximumSize allows.
            label.AutoSize = false;
            label.Size = label.GetPreferredSize(new Size(Wizard.Controls["verticalLine"].Left - Location.X - label.Margin.Horizontal, 0));
        }

        /// <summary>
        /// Position the controls
        /// </summary>
        private void LayoutControls()
        {
            var y = Location.Y;

            foreach (var ctrl in Controls)
            {
                if (ctrl.Visible)
                {
                    // Each visible row goes under the rows before it with their heights and margins,
                    // so hidden labels leave no gap. With heights of 26 and margins of 4, the third
                    // visible label sits 68 pixels below Location.Y.
                    ctrl.Location = new Point(Location.X + ctrl.Margin.Left, y);
                    y += ctrl.Height + ctrl.Margin.Top + ctrl.Margin.Bottom;
                }
            }
        }

        /// <summary>
        /// Update the pictures in the list based on which page is 'active' in the wizard form.
        /// </summary>
        private void UpdateActivePage()
        {
            if (Wizard.Controller.CurrentPage != null)
            {
                // isCurrentPageFound splits the ordered labels into those before the current page
                // and those from it onward, and visibleParent holds the last top-level page seen
                // up to and including the current one.
                var isCurrentPageFound = false;
                WizardPage visibleParent = null;

                foreach (var ctrl in Controls)
                {
                    if (!(ctrl.Tag is WizardPage)) continue;
                    {
                        var wizardPage = (WizardPage)ctrl.Tag;

                        // Before the current page is reached, every label is shown. From that
                        // point on, a sub-page is hidden unless its ParentPage is visibleParent.
                        // With pages A, A1, A2, B, B1 and A1 current, A2 and B stay visible and B1
                        // is hidden.
                        if (wizardPage.ParentPage != null && isCurrentPageFound &&
                            wizardPage.ParentPage != visibleParent)
                        {
                            ctrl.Visible = false;
                        }
                        else
                        {
                            ctrl.Visible = true;
                        }

                        // Pages are matched by reference, so only the exact current page instance
                        // gets the current image. Labels before it get the visited image and
                        // labels after it get the upcoming image.
                        if (!ReferenceEquals(ctrl.Tag, Wizard.Controller.CurrentPage) && !isCurrentPageFound)
                        {
                            ctrl.Image = visitedPageImage;
                        }
                        else if (ReferenceEquals(ctrl.Tag, Wizard.Controller.CurrentPage))
                        {
                            ctrl.Image = currentPageImage;
                            isCurrentPageFound = true;
                        }
                        else
                        {
                            ctrl.Image = upcomingPageImage;
                        }

                        // Only top-level pages up to and including the current page update
                        // visibleParent. When the current page is itself top-level, visibleParent
                        // is the current page, so its own sub-pages are shown.
                        visibleParent = (!isCurrentPageFound || ReferenceEquals(ctrl.Tag, Wizard.Controller.CurrentPage)) &&
                                        wizardPage.ParentPage == null
                                            ? wizardPage
                                            : visibleParent;
                    }
                }

                LayoutControls();
            }
        }

        /// <summary>
        /// <para>Clear out all the items from this list.</para>
        /// </summary>
        public void ClearList()
        {
            // Labels are removed from the form and disposed before the list is emptied, so a
            // rebuild does not stack duplicates on the wizard.
            foreach (var label in Controls)
            {
                Wizard.Controls.Remove(label);
                label.Dispose();
            }

            Controls.Clear();
        }

        /// <summary>
        /// <para>Retreive the first page of this wizard.</para>
        /// </summary>
        /// <returns>The first WizardPage within this wizard.</returns>
        private static WizardPage GetFirstPage(WizardPage currentPage)
        {
            // Because of this check, CreateList throws ArgumentNullException when the controller
            // has no current page.
            if (currentPage == null)
            {
                throw new ArgumentNullException("currentPage");
            }

            var page = currentPage;

            while (page.PreviousPage != null)
            {
                page = page.PreviousPage;
            }

            return page;
        }

        /// <summary>
        /// <para>Build the list of pages in this wizard.</para>
        /// </summary>
        private void CreateList()
        {
            var index = 0;
            // Only pages reachable from the current page through PreviousPage and NextPage links
            // get a label.
            var page = GetFirstPage(Wizard.Controller.CurrentPage);

            if (page != null)
            {
                AddWizardPage(page, index);

                while (page.NextPage != null)
                {
                    index++;
                    page = page.NextPage;
                    AddWizardPage(page, index);
                }
            }

            UpdateActivePage();
        }

        /// <summary>
        /// <para>Refresh the current list with new WizardPages.</para>
        /// </summary>
        public void Refresh()
        {
            // Clearing must come first because CreateList only adds labels.
            ClearList();
            CreateList();
        }

        /// <summary>
        /// <para>React to the wizard changing pages.</para>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wizard_CurrentPageChanged(object sender, EventArgs e)
        {
            // This only re-marks and restacks the existing labels; pages linked in since the last
            // Refresh get no label until Refresh runs again.
            UpdateActivePage();
        }
    }
}
