/*
 * Keeps the wizard's pages, links them into a chain through each page's PreviousPage and NextPage,
 * and owns the dialog that shows them. The dialog is created on first access and only while
 * ShowForm is true; setting CurrentPage shows that page on it, and the first read of CurrentPage
 * falls back to the first page in the list. Every button funnels into Navigate, which raises
 * BeforeNavigate, performs the move, validation, help, finish or cancel step, then raises
 * AfterNavigate. Pages must be added before Show is called, because an empty list makes Show
 * throw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Melmeto.Common.UI.Wizard
{
    /// <summary>
    /// Carries the page and its neighbours around a navigation step; handlers set Cancel to veto
    /// the step, and the controller reads that flag once they return.
    /// </summary>
    public class WizardNavigateEventArgs : MelmetoEventArgs
    {
        private WizardPage m_CurrentPage;

        public WizardPage CurrentPage
        {
            get { return m_CurrentPage; }
            set { m_CurrentPage = value; }
        }

        private WizardPage m_NextPage;

        public WizardPage NextPage
        {
            get { return m_NextPage; }
            set { m_NextPage = value; }
        }

        private WizardPage m_PrevPage;

        public WizardPage PreviousPage
        {
            get { return m_PrevPage; }
            set { m_PrevPage = value; }
        }

        private bool m_Cancel;

        public bool Cancel
        {
            get { return m_Cancel; }
            set { m_Cancel = value; }
        }

        private ControlActions m_Action;

        public ControlActions Action
        {
            get { return m_Action; }
            set { m_Action = value; }
        }

        public WizardNavigateEventArgs(WizardPage currentPage, ControlActions action)
        {
            CurrentPage = currentPage;
            Action = action;
        }

        /// <summary>
        /// The controller always passes false here, so every handler starts from a step that is
        /// allowed.
        /// </summary>
        public WizardNavigateEventArgs(WizardPage currentPage, ControlActions action, bool cancel) : this(currentPage, action)
        {
            Cancel = cancel;
        }

        public WizardNavigateEventArgs(WizardPage currentPage, WizardPage nextPage, WizardPage prevPage, ControlActions action)
            : this(currentPage, action)
        {
            PreviousPage = prevPage;
            NextPage = nextPage;
        }
    }

    public class Wizard: IDisposable
    {
        #region Private Fields
        
        /// <summary>
        /// Created lazily by the WizardForm property and disposed when ShowForm turns false.
        /// </summary>
        private WizardForm m_Wizard;
        /// <summary>
        /// Holds insertion order, not navigation order: AddPageAfter and AddPageBefore append to
        /// the end while linking the page elsewhere in the chain. The list is used for the default
        /// first page, for sizing and for disposal.
        /// </summary>
        private List<WizardPage> m_WizardPages;
        /// <summary>
        /// Null until set, or until the getter falls back to the first listed page.
        /// </summary>
        private WizardPage m_CurrentPage;
        /// <summary>
        /// True once the current form has been grown for custom page sizes.
        /// </summary>
        private bool m_SizeUpdated;

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns null when ShowForm is false; the public action methods check this and throw
        /// InvalidOperationException. The event handlers are attached once, when the form is
        /// created.
        /// </summary>
        protected WizardForm WizardForm
        {
            get
            {
                if (m_Wizard == null && ShowForm)
                {
                    m_Wizard = CreateWizardForm();
                    m_SizeUpdated = false;
                    m_Wizard.VisibleChanged += new EventHandler(Wizard_VisibleChanged);
                    m_Wizard.CurrentPageChanged += new EventHandler(WizardForm_CurrentPageChanged);
                }

                return m_Wizard;
            }
        }

        /// <summary>
        /// Runs on every visibility change, growing the form once for custom page sizes and centring it
        /// in the working area; with a working area 1920 pixels wide and a form 637 pixels wide,
        /// Left becomes (1920 - 637) / 2 = 641.
        /// </summary>
        void Wizard_VisibleChanged(object sender, EventArgs e)
        {
            if (!m_SizeUpdated)
            {
                UpdateWizardSize(m_Wizard);
                m_SizeUpdated = true;
            }

            m_Wizard.Left = (SystemInformation.WorkingArea.Width - m_Wizard.Width) / 2;
            m_Wizard.Top = (SystemInformation.WorkingArea.Height - m_Wizard.Height) / 2;
        }

        protected List<WizardPage> WizardPages
        {
            get { return m_WizardPages; }
            set { m_WizardPages = value; }
        }

        #endregion

        /// <summary>
        /// Override to supply a derived form; the WizardForm property calls this only when it holds
        /// no form.
        /// </summary>
        protected virtual WizardForm CreateWizardForm()
        {
            return new WizardForm(this);
        }

        /// <summary>
        /// Reading this can show a page: when no page is current and the list is not empty, the
        /// getter assigns the first listed page through the setter, which calls ShowPage.
        /// ShowWizard relies on this to put the first page on the form before the dialog opens.
        /// </summary>
        public WizardPage CurrentPage
        {
            get
            {
                if (m_CurrentPage == null && WizardPages != null && WizardPages.Count > 0)
                {
                    CurrentPage = WizardPages[0];
                }
                return m_CurrentPage;
            }
            set
            {
                // The field is set before ShowPage so handlers of the re-raised CurrentPageChanged
                // event already read the new page.
                m_CurrentPage = value;
                ShowPage(value);
            }
        }

        #region Events

        public event EventHandler CurrentPageChanged;

        /// <summary>
        /// Re-raised from the form's event, so it fires only when a page is actually shown on a
        /// form.
        /// </summary>
        private void OnCurrentPageChanged(EventArgs e)
        {
            if (CurrentPageChanged != null)
                CurrentPageChanged(this, e);
        }

        public event EventHandler<WizardNavigateEventArgs> BeforeNavigate;

        /// <summary>
        /// Occurs before a control is navigated to on the wizard object
        /// </summary>
        /// <param name="e">a new instance of <see cref="WizardNavigateEventArgs"/></param>
        /// <remarks>This is before the wizard form itself is navigated</remarks>
        protected virtual void OnBeforeNavigate(WizardNavigateEventArgs e)
        {
            if (BeforeNavigate != null)
            {
                BeforeNavigate(this, e);
            }
        }

        public event EventHandler<WizardNavigateEventArgs> AfterNavigate;

        /// <summary>
        /// Occurs after a control is navigated on the <see cref="Wizard"/> object
        /// </summary>
        /// <param name="e">a new instance of <see cref="WizardNavigateEventArgs"/></param>
        /// <remarks>This is occurs after the wizard form itself is navigated</remarks>
        protected virtual void OnAfterNavigate(WizardNavigateEventArgs e)
        {
            if (AfterNavigate != null)
            {
                AfterNavigate(this, e);
            }
        }

        public event EventHandler<WizardPageEventArgs> PageAdded;

        /// <summary>
        /// Occurs when a page is added to the wizard
        /// </summary>
        /// <param name="e">a new instance of <see cref="WizardPageEventArgs"/></param>
        protected virtual void OnPageAdded(WizardPageEventArgs e)
        {
            if (PageAdded != null)
            {
                PageAdded(this, e);
            }
        }

        public event EventHandler<WizardPageEventArgs> PageRemoved;

        /// <summary>
        /// Occurs when a page is removed to the wizard
        /// </summary>
        /// <param name="e">a new instance of <see cref="WizardPageEventArgs"/></param>
        protected virtual void OnPageRemoved(WizardPageEventArgs e)
        {
            if (PageRemoved != null)
            {
                PageRemoved(this, e);
            }
        }

        #endregion

        public Wizard()
        {
            WizardPages = new List<WizardPage>();
            // Validation is on by default, so Next runs the current page's OnValidate.
            Validate = true;
        }

        #region Methods
        /// <summary>
        /// Links the new page to the last entry in the list, which is the chain's end only while
        /// every page was appended this way; with [A, B], adding C sets C.PreviousPage to B and
        /// B.NextPage to C. The page gets its controller and Initialize call before any link is
        /// made.
        /// </summary>
        public void AddPage(WizardPage page)
        {
            page.Controller = this;
            page.Initialize();

            if (WizardPages.Count > 0)
            {
                //Set the new pages previous page
                page.PreviousPage = WizardPages[WizardPages.Count - 1];
                //set the old page's next page
                WizardPages[WizardPages.Count - 1].NextPage = page;
            }

            WizardPages.Add(page);
            OnPageAdded(new WizardPageEventArgs(page));
        }

        /// <summary>
        /// Splices the page into the chain after afterPage: with A and B linked, adding X after A
        /// gives A, X, B, and B.PreviousPage becomes X. Adding after the last page leaves
        /// X.NextPage null.
        /// </summary>
        public void AddPageAfter(WizardPage pageToAdd, WizardPage afterPage)
        {
            pageToAdd.Controller = this;
            pageToAdd.Initialize();

            WizardPage tempPage = afterPage.NextPage;
            afterPage.NextPage = pageToAdd;
            pageToAdd.PreviousPage = afterPage;

            //Add a new next page
            pageToAdd.NextPage = tempPage;
            if (tempPage != null)
            {
                tempPage.PreviousPage = pageToAdd;
            }

            WizardPages.Add(pageToAdd);
            OnPageAdded(new WizardPageEventArgs(pageToAdd));
        }

        /// <summary>
        /// Mirror of AddPageAfter: with A and B linked, adding X before B gives A, X, B; adding
        /// before the first page makes X the chain's head with no previous page, though the list
        /// still starts with the old first page.
        /// </summary>
        public void AddPageBefore(WizardPage pageToAdd, WizardPage beforePage)
        {
            pageToAdd.Controller = this;
            pageToAdd.Initialize();

            WizardPage tempPage = beforePage.PreviousPage;
            beforePage.PreviousPage = pageToAdd;
            pageToAdd.NextPage = beforePage;

            //Add a new previous page
            pageToAdd.PreviousPage = tempPage;
            if (tempPage != null)
            {
                tempPage.NextPage = pageToAdd;
            }

            WizardPages.Add(pageToAdd);
            OnPageAdded(new WizardPageEventArgs(pageToAdd));
        }

        /// <summary>
        /// Joins the neighbours of the removed page directly, so removing B from A, B, C links A to
        /// C. The removed page's own PreviousPage and NextPage are left as they were.
        /// </summary>
        public  void RemovePage(WizardPage page)
        {
            //throw if no page is specified
            if (page == null)
                throw new ArgumentNullException("page");

            if (page.Controller != this)
                throw new InvalidOperationException("Page does not belong to this wizard");

            page.Controller = null;
            //Resolve the relationships between the pages that were connected via the page being removed
            WizardPage tempHold = page.PreviousPage;

            if (tempHold != null)
            {
                tempHold.NextPage = page.NextPage;
            }

            tempHold = page.NextPage;
            if (tempHold != null)
            {
                tempHold.PreviousPage = page.PreviousPage;
            }

            WizardPages.Remove(page);
            OnPageRemoved(new WizardPageEventArgs(page));
        }

        /// <summary>
        /// The return value depends on the action: for Next it is true when validation passed, for
        /// Finish and Cancel true keeps the dialog open, Help always yields true, and a veto from
        /// BeforeNavigate yields false without any step being taken.
        /// </summary>
        public bool Navigate(ControlActions action)
        {
            // default to true for the cancel and navigation methods
            bool result = true;

            // invoke the BeforeNavigate event
            WizardNavigateEventArgs e = new WizardNavigateEventArgs(CurrentPage, action, false);
            
            if (CurrentPage != null)
            { 
                e.NextPage = CurrentPage.NextPage;
                e.PreviousPage = CurrentPage.PreviousPage;
            }

            OnBeforeNavigate(e);
            // if the event is canceled, return immediately
            if (e.Cancel)
                return false;
            switch (action)
            {
                case ControlActions.Help:
                    ShowHelp();
                    break;
                case ControlActions.Back:
                    result = NavigateBack();
                    break;
                case ControlActions.Next:
                    result = NavigateNext();
                    break;
                case ControlActions.Finish:
                    result = NavigateFinish();
                    break;
                case ControlActions.Cancel:
                    result = NavigateCancel();
                    break;
            }
            // invoke the AfterNavigate event
            e = new WizardNavigateEventArgs(CurrentPage, action, false);

            // The AfterNavigate arguments are rebuilt from CurrentPage after the step, so they
            // describe the page now shown, not the one that was left.
            if (CurrentPage != null)
            {
                e.NextPage = CurrentPage.NextPage;
                e.PreviousPage = CurrentPage.PreviousPage;
            }

            OnAfterNavigate(e);
            // return the result value
            return result;
        }

        /// <summary>
        /// Each action method needs a form, so with ShowForm false these throw
        /// InvalidOperationException; otherwise the first call also creates the form.
        /// </summary>
        public void EnableAction(ControlActions action, bool enable)
        {
            if (WizardForm == null)
            {
                throw new InvalidOperationException("Wizard object is not initialized");
            }

            WizardForm.EnableActions(action, enable);
        }

        public void EnableWaitCursor(bool enable)
        {
            if (WizardForm == null)
            {
                throw new InvalidOperationException("Wizard object is not initialized");
            }

            // UseWaitCursor applies the wait cursor to the form and all its child controls.
            WizardForm.UseWaitCursor = enable;
        }

        public void SetCursor(Cursor cursor)
        {
            if (WizardForm == null)
            {
                throw new InvalidOperationException("Wizard object is not initialized");
            }

            WizardForm.Cursor = cursor;
        }

        public void ShowAction(ControlActions action, bool show)
        {
            if (WizardForm == null)
            {
                throw new InvalidOperationException("Wizard object is not initialized");
            }

            WizardForm.ShowActions(action, show);
        }

        public void FocusAction(ControlActions controlActions)
        {
            if (WizardForm == null)
            {
                throw new InvalidOperationException("Wizard object is not initialized");
            }

            WizardForm.FocusAction(controlActions);
        }
        #endregion

        #region Private Methods
        public DialogResult ShowWizard()
        {
            return ShowWizard(null);
        }

    

        /// <summary>
        /// Returns Cancel without showing anything when there is no page; otherwise reading
        /// CurrentPage has already shown the first page, and the result comes from the Finish or
        /// Cancel button that closed the dialog.
        /// </summary>
        public DialogResult ShowWizard( IWin32Window owner)
        {
            if (CurrentPage != null)
            {
                return WizardForm.ShowDialog( owner);
            }

            return DialogResult.Cancel;
        }

        /// <summary>
        /// Gives the current page's OnCancel the chance to set Cancel; a true result travels back
        /// through Navigate to the closing handler and keeps the dialog open. With no current page
        /// the close goes ahead.
        /// </summary>
        private bool NavigateCancel()
        {
            // call the OnCancel method, which may cancel the navigation
            if (CurrentPage != null)
            {
                WizardNavigateEventArgs e = new WizardNavigateEventArgs(CurrentPage, ControlActions.Cancel, false);
                CurrentPage.OnCancel(this, e);
                return e.Cancel;
            }
            return false; // do not cancel navigation
        }

        /// <summary>
        /// Always false, so finishing does no page work of its own and the Finish button's close
        /// goes ahead.
        /// </summary>
        private bool NavigateFinish()
        {
            return false;
        }

        /// <summary>
        /// Opens the help contents with the wizard form as owner; the current page stays where it
        /// is.
        /// </summary>
        private bool ShowHelp()
        {
            Melmeto.Common.Help.HelpRegistrar.OpenTableOfContents(WizardForm);
            //do not cancel navigation
            return false;
        }

        /// <summary>
        /// On the first page, where PreviousPage is null, Back does nothing.
        /// </summary>
        private bool NavigateBack()
        {
            if (CurrentPage != null && CurrentPage.PreviousPage != null)
            {
                CurrentPage = CurrentPage.PreviousPage;
            }

            // do not cancel navigation
            return false;
        }

        /// <summary>
        /// Validation runs only while Validate is true; a page vetoes by setting Cancel in
        /// OnValidate, and the method then returns false. On the last page a passed validation
        /// still returns true but the page stays.
        /// </summary>
        private bool NavigateNext()
        {
            if (CurrentPage != null)
            {
                // enter Validate Selections on this Wizard page
                WizardNavigateEventArgs e = new WizardNavigateEventArgs(CurrentPage, ControlActions.Next);
                
                //execute the vadiation events if the wizard is being validated
                if (Validate == true)
                {
                    CurrentPage.OnValidate(this, e);
                }
                
                if (!e.Cancel)
                {
                    if (CurrentPage.NextPage != null)
                    {
                        CurrentPage = CurrentPage.NextPage;
                    }

                    return true;
                }
            }
            return false;
        }

        private void WizardForm_CurrentPageChanged(object sender, EventArgs e)
        {
            OnCurrentPageChanged(e);
        }

        /// <summary>
        /// With ShowForm false there is no form, so the page change is recorded without being
        /// shown.
        /// </summary>
        private void ShowPage(WizardPage page)
        {
            if (WizardForm != null)
            {
                WizardForm.ShowPage(page);
            }
        }

        /// <summary>
        /// Growth is the largest custom width and height over pages implementing
        /// ICustomWizardPageSize, minus a default WizardPage's size, and never negative: with a
        /// default of 400 by 300 and custom sizes 500 by 250 and 450 by 350, the form grows by 100
        /// in width and 50 in height, and the page panel, anchored on all sides, follows.
        /// </summary>
        private void UpdateWizardSize(WizardForm form)
        {
            Size def = new WizardPage().Size;

            Size max = Size.Empty;

            //Resize the form so that the custom wizard page sizes can be accomodated. This ensures consistency
            //in terms of the main wizard form
            foreach (WizardPage page in WizardPages)
            {
                if (page is ICustomWizardPageSize)
                {
                    Size customSize = (page as ICustomWizardPageSize).CustomPageSize;
                    if (max.Height < customSize.Height)
                    {
                        max.Height = customSize.Height;
                    }

                    if (max.Width < customSize.Width)
                    {
                        max.Width = customSize.Width;
                    }
                }
            }

            int heightChange = Math.Max(max.Height, def.Height) - def.Height;
            int widthChange = Math.Max(max.Width, def.Width) - def.Width;

            form.Height += heightChange;
            form.Width += widthChange;
        }

        #endregion

        #region IWizard Members


        /// <summary>
        /// Reading this creates the form when ShowForm is true and returns null otherwise.
        /// </summary>
        public Form GetForm()
        {
            return WizardForm;
        }

        public virtual DialogResult Show()
        {
            if (WizardForm == null)
            {
                throw new InvalidOperationException("Wizard object is not initialized");
            }

            // An empty page list throws here, where ShowWizard alone would return Cancel without
            // showing anything.
            if (WizardPages == null || WizardPages.Count == 0)
            {
                throw new InvalidOperationException("Wizard Pages collection is empty");
            }

            return ShowWizard();
        }

        public virtual DialogResult Show(IWin32Window owner)
        {
            if (WizardForm == null)
            {
                throw new InvalidOperationException("Wizard object is not initialized");
            }

            if (WizardPages == null || WizardPages.Count == 0)
            {
                throw new InvalidOperationException("Wizard Pages collection is empty");
            }

            return ShowWizard(owner);
        }

        private bool m_ShowForm = true;

        /// <summary>
        /// When false no wizard form is created and any existing one is disposed, so the
        /// <see cref="Wizard.Show()"/> and <see cref="Wizard.Show(IWin32Window)"/> methods cannot be used
        /// </summary>
        public bool ShowForm
        {
            get { return m_ShowForm; }
            set
            {
                // Turning the flag off disposes the current form; turning it back on lets the
                // WizardForm property build a fresh one on the next access.
                if (value != ShowForm)
                {
                    if (!value && m_Wizard != null)
                    {
                        m_Wizard.Dispose();
                        m_Wizard = null;
                    }

                    m_ShowForm = value;
                }
            }
        }

        /// <summary>
        /// Set to true in the constructor; when false, Next moves on without calling the page's
        /// OnValidate.
        /// </summary>
        public bool Validate
        {
            get;
            set;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes the form and every listed page, including pages added through AddPageAfter or
        /// AddPageBefore, since those are also in the list.
        /// </summary>
        public virtual void Dispose()
        {
            if (m_Wizard != null)
            {
                m_Wizard.Dispose();
            }

            if (WizardPages != null)
            {
                foreach (WizardPage page in WizardPages)
                {
                    page.Dispose();
                }
            }
        }

        #endregion
    }
}
