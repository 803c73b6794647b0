/*
 * Base user control for a wizard step, with a bold title label above a description label and links
 * that place the page in the wizard. PreviousPage and NextPage chain pages into the sequence the
 * orientation panel walks, while ParentPage nests a page under the page that added it.
 * Page-management calls are forwarded to the Controller. Show, which needs a controller, sets the
 * Help, Back, Next, Cancel and Finish buttons according to PageMode, and the Cancel and Validate
 * events are raised through the virtual OnCancel and OnValidate.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing.Design;

namespace Melmeto.Common.UI.Wizard
{
    /// <summary>
    /// WizardPage is the base class for creating individual pages that are
    /// displayed in a Wizard.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public class WizardPage : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Both labels are created in InitializeComponent, which the constructor runs, so Title and
        /// Description work as soon as a page exists.
        /// </summary>
        protected Label pageTitle;
        protected AutoHeightLabel pageDescription;

        private string wizardName;
        public delegate void OnWizardEvent(object sender, WizardNavigateEventArgs e);

        /// <summary>
        /// Title keeps no field of its own and reads and writes the title label's text; Description
        /// does the same with the description label.
        /// </summary>
        [Category("Wizard")]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public string Title
        {
            get
            {
                return pageTitle.Text;
            }
            set
            {
                pageTitle.Text = value;
            }
        }

        [Category("Wizard")]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public string Description
        {
            get
            {
                return pageDescription.Text;
            }
            set
            {
                pageDescription.Text = value;
            }
        }

        /// <summary>
        /// The orientation panel uses this as its label text, and Initialize falls back to Title
        /// when this is null or empty.
        /// </summary>
        public string WizardName
        {
            get
            {
                return wizardName;
            }

            set
            {
                wizardName = value;
            }
        }

        /// <summary>
        /// AddPage, AddPageAfter and AddPageBefore set this to the calling page, and RemovePage
        /// clears it. The orientation panel counts these links for indenting and uses them to hide
        /// sub-pages of other groups.
        /// </summary>
        [Category("Wizard")]
        public WizardPage ParentPage
        {
            get
            {
                return m_ParentPage;
            }

            set
            {
                m_ParentPage = value;
            }
        }


        /// <summary>
        /// Previous Page
        /// </summary>
        public WizardPage PreviousPage
        {
            get
            {
                return m_PreviousPage;
            }

            // Setting either link leaves the other page's opposite link unchanged. The orientation
            // panel finds the first page by following PreviousPage and lists the rest by following
            // NextPage.
            set
            {
                m_PreviousPage = value;
            }
        }


        /// <summary>
        /// Next Page
        /// </summary>
        public WizardPage NextPage
        {
            get
            {
                return m_NextPage;
            }

            set
            {
                m_NextPage = value;
            }
        }

        /// <summary>
        /// Contoller
        /// </summary>
        public Wizard Controller
        {
            // The page-management methods use this without a null check, while Show throws when it
            // is missing.
            get
            {
                return m_Controller;
            }

            set
            {
                m_Controller = value;
            }
        }

        /// <summary>
        /// Determines if the wizard is showing a standard page, the
        /// title page, or the final completion page.  Depending on present
        /// state, the appropriate buttons are enabled.
        /// </summary>
        [Category("Behaviour")]
        [DefaultValueAttribute("Standard")]
        public WizardPageMode PageMode { get; set; }

        /// <summary>
        /// Adds a new wizard page to the end of the collection within the
        /// controller.
        /// </summary>
        /// <param name="page">The new page to be added to the collection.</param>
        public virtual void AddPage(WizardPage page)
        {
            // ParentPage is set before the page is handed over, so the page already carries its
            // parent while the controller adds it.
            page.ParentPage = this;
            Controller.AddPage(page);
        }

        /// <summary>
        /// Inserts the wizard page into the collection after a respective
        /// given wizard page.
        /// </summary>
        /// <param name="page">The new wizard page.</param>
        /// <param name="afterPage">The wizard page in which the new wizard page will come after.</param>
        public virtual void AddPageAfter(WizardPage page, WizardPage afterPage)
        {
            page.ParentPage = this;
            Controller.AddPageAfter(page, afterPage);
        }

        /// <summary>
        /// Inserts the wizard page into the collection before a respective
        /// given wizard page.
        /// </summary>
        /// <param name="page">The new wizard page.</param>
        /// <param name="beforePage">The wizard page in which the new wizard page will come before.</param>
        public virtual void AddPageBefore(WizardPage page, WizardPage beforePage)
        {
            page.ParentPage = this;
            Controller.AddPageBefore(page, beforePage);
        }

        /// <summary>
        /// Removes a wizard page from the collection.
        /// </summary>
        /// <param name="page">The wizard page to be removed.</param>
        public virtual void RemovePage(WizardPage page)
        {
            Controller.RemovePage(page);
            // The parent link is cleared only after the controller has removed the page.
            page.ParentPage = null;
        }

        #region Private Methods

        /// <summary>
        /// The title sits at the top, 16 pixels high, and the description starts directly below it
        /// at y = 16. Both are anchored left, right and top so they widen with the page. Their
        /// placeholder texts are overwritten when Title and Description are set.
        /// </summary>
        private void InitializeComponent()
        {
            pageTitle = new System.Windows.Forms.Label();
            pageDescription = new AutoHeightLabel();
            SuspendLayout();
            // 
            // pageTitle
            // 
            pageTitle.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
            pageTitle.AutoEllipsis = true;
            pageTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            pageTitle.Location = new System.Drawing.Point(0, 0);
            pageTitle.Name = "pageTitle";
            pageTitle.Size = new System.Drawing.Size(456, 16);
            pageTitle.TabIndex = 19;
            pageTitle.Text = "Title";
            pageTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            //pageDescription
            pageDescription.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
            pageDescription.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            pageDescription.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            pageDescription.Location = new System.Drawing.Point(0, 16);
            pageDescription.Name = "pageDescription";
            pageDescription.Size = new System.Drawing.Size(458, 29);
            pageDescription.TabIndex = 21;
            pageDescription.Text = "Description" + "\r\n" + "Two lines maximum please";
            
            BackColor = Color.Transparent;
            Controls.Add(pageDescription);
            Controls.Add(pageTitle);
            Name = "WizardPage";
            Size = new System.Drawing.Size(456, 417);
            ResumeLayout(false);
        }

        #endregion

        #region Constructor

        /// <summary>
        ///     <para>Initializes a new instance of the <see cref="WizardPage"/> class.</para>
        /// </summary>
        public WizardPage()
        {
            // This must run before any property that touches the title or description label.
            InitializeComponent();
            descriptionBottom = pageDescription.Bottom;
            pageDescription.SizeChanged += pageDescription_SizeChanged;
        }

        /// <summary>
        /// The bottom of the description the pages are laid out under (its two placeholder lines), and how far
        /// the controls below it are moved down.
        /// </summary>
        private readonly int descriptionBottom;
        private int contentOffset;

        /// <summary>
        /// The description grows with its text (an AutoHeightLabel), while the pages place their controls under
        /// two lines of it: the controls below it are kept as far below it as designed, so a longer description
        /// (the image analyzer's first-use pages) does not run over them. They never move above their designed place.
        /// </summary>
        private void pageDescription_SizeChanged(object sender, EventArgs e)
        {
            int offset = Math.Max(0, pageDescription.Bottom - descriptionBottom);
            foreach (Control control in Controls)
            {
                if (control != pageDescription && control.Dock == DockStyle.None && control.Top >= descriptionBottom + contentOffset)
                {
                    control.Top += offset - contentOffset;
                }
            }
            contentOffset = offset;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// This must run before the orientation panel builds its list, because each label takes its
        /// text from WizardName at that moment.
        /// </summary>
        public virtual void Initialize()
        {
            if (string.IsNullOrEmpty(WizardName)) WizardName = Title;
        }

        public virtual void Show(EventArgs e)
        {
            // The check comes before any button change, so a page without a controller leaves the
            // buttons as they were.
            if (Controller == null)
            {
                throw new InvalidOperationException("Wizard Controller is not initialized");
            }

            // These settings hold in every mode: Help and Next are enabled, and Help, Back and
            // Cancel are shown. The switch then sets whether Finish, Cancel and Back are enabled,
            // whether Next and Finish are shown, and which button has focus.
            Controller.EnableAction(ControlActions.Help, true);
            Controller.EnableAction(ControlActions.Next, true);
            Controller.ShowAction(ControlActions.Help, true);
            Controller.ShowAction(ControlActions.Back, true);
            Controller.ShowAction(ControlActions.Cancel, true);

            switch (PageMode)
            {
                // A title page opens the wizard, so Back is disabled and Next takes focus.
                case WizardPageMode.Title:
                    Controller.EnableAction(ControlActions.Finish, false);
                    Controller.EnableAction(ControlActions.Cancel, true);
                    Controller.EnableAction(ControlActions.Back, false);
                    Controller.ShowAction(ControlActions.Next, true);
                    Controller.ShowAction(ControlActions.Finish, false);
                    Controller.FocusAction(ControlActions.Next);
                    break;
                case WizardPageMode.Finish:
                    // The finish page hides Next, shows and focuses Finish, and disables Cancel
                    // while leaving it visible.
                    Controller.EnableAction(ControlActions.Finish, true);
                    Controller.EnableAction(ControlActions.Cancel, false);
                    Controller.EnableAction(ControlActions.Back, true);
                    Controller.ShowAction(ControlActions.Next, false);
                    Controller.ShowAction(ControlActions.Finish, true);
                    Controller.FocusAction(ControlActions.Finish);
                    break;
                // Any mode other than Title or Finish matches a title page except that Back is
                // enabled.
                default:
                    Controller.EnableAction(ControlActions.Finish, false);
                    Controller.EnableAction(ControlActions.Cancel, true);
                    Controller.EnableAction(ControlActions.Back, true);
                    Controller.ShowAction(ControlActions.Next, true);
                    Controller.ShowAction(ControlActions.Finish, false);
                    Controller.FocusAction(ControlActions.Next);
                    break;
            }
        }

        #endregion

        #region Events

        public event OnWizardEvent Cancel;
        /// <summary>
        /// This raises Cancel with the caller's sender and arguments and does nothing when no
        /// handler is attached; a derived page can override it to act before or instead of the
        /// event.
        /// </summary>
        public virtual void OnCancel(object sender, WizardNavigateEventArgs e)
        {
            if (Cancel != null)
            {
                Cancel(sender, e);
            }
        }

        public event OnWizardEvent Validate;
        /// <summary>
        /// Same pattern as OnCancel, for the Validate event.
        /// </summary>
        public virtual void OnValidate(object sender, WizardNavigateEventArgs e)
        {
            if (Validate != null)
            {
                Validate(sender, e);
            }
        }

        #endregion

        #region Private Variables

        /// <summary>
        /// Backing fields for the link properties and Controller; all start as null.
        /// </summary>
        private WizardPage m_ParentPage;
        private WizardPage m_PreviousPage;
        private WizardPage m_NextPage;
        private Wizard m_Controller;

        #endregion
    }

    /// <summary>
    /// Event data that carries a wizard page.
    /// </summary>
    public class WizardPageEventArgs : MelmetoEventArgs
    {
        /// <summary>
        /// <para>Constructs a new WizardPageEventArgs for the given page.</para>
        /// </summary>
        /// <param name="page"></param>
        public WizardPageEventArgs(WizardPage page)
        {
            // Page can only be set here, so it stays the page given at construction.
            Page = page;
        }

        public WizardPage Page { get; private set; }
    }
}
