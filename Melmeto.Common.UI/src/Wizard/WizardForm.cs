/*
 * Hosts one wizard page at a time inside a borderless modal window and turns button clicks into
 * calls on the owning Wizard controller's Navigate method. The controller drives the form back
 * through ShowPage, EnableActions, ShowActions and FocusAction, so the form keeps no page list of
 * its own, only the page currently docked in the content panel. The Finish and Cancel buttons
 * close the dialog through their DialogResult, and the closing handler asks the controller whether
 * that close may go ahead. Dragging anywhere on the background moves the window, since it has no
 * title bar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Melmeto.Common.Win32;

namespace Melmeto.Common.UI.Wizard
{
    public class WizardForm : MelmetoForm
    {
        #region Event handlers
        /// <summary>
        /// Raised from ShowPage after the new page is docked and its Show call has run; the
        /// controller subscribes when it creates the form and re-raises it as its own
        /// CurrentPageChanged.
        /// </summary>
        public event EventHandler CurrentPageChanged;
        #endregion

        #region Fields

        private System.Windows.Forms.PictureBox wizardIcon;
        private DevComponents.DotNetBar.ButtonX cancelButton;
        private DevComponents.DotNetBar.ButtonX finishButton;
        private DevComponents.DotNetBar.ButtonX closeButton;
        private DevComponents.DotNetBar.ButtonX nextButton;
        private DevComponents.DotNetBar.ButtonX backButton;
        private System.Windows.Forms.Label title;
        private WizardOrientationPanel orientation;
        private System.Windows.Forms.Panel containerPage;
        private bool focusOnFirstEditableControlOnLoad = true;
        /// <summary>
        /// Negated client-space point where the left button went down, so adding it to the screen
        /// cursor position gives the window's new top-left corner while dragging.
        /// </summary>
        private Point mouse_offset;
        private DevComponents.DotNetBar.ButtonX helpButton;
        private System.Windows.Forms.Label verticalLine;

        #endregion

        #region Properties

        /// <summary>
        /// When true then the first editable control will be focused on load
        /// </summary>
        [DefaultValue(true)]
        public bool FocusOnFirstEditableControlOnLoad
        {
            get { return focusOnFirstEditableControlOnLoad; }
            set { focusOnFirstEditableControlOnLoad = value; }
        }

        /// <summary>
        /// Every button handler and the closing handler call into this controller without a null
        /// check, so it must be set before the form is shown; the public constructor does this.
        /// </summary>
        private Wizard m_Controller;
        public Wizard Controller
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        /// <summary>
        /// The icon and title setters bracket the change in SuspendLayout and ResumeLayout so the
        /// form performs a single layout pass once the new value is in place.
        /// </summary>
        public System.Drawing.Image WizardIcon
        {
            get { return wizardIcon.Image; }
            set
            {
                SuspendLayout();
                wizardIcon.Image = value;
                ResumeLayout();
            }
        }

        public string Title
        {
            get { return title.Text; }
            set
            {
                SuspendLayout();
                title.Text = value;
                ResumeLayout();
            }
        }

        #endregion

        internal WizardForm()
        {
            InitializeComponent();
            foreach (Control button in new Control[] { helpButton, backButton, nextButton, finishButton, closeButton, cancelButton })
                buttonMargins[button] = new Size(ClientSize.Width - button.Left, ClientSize.Height - button.Top);
            // Double buffering with all painting in WM_PAINT, together with the WM_ERASEBKGND
            // handling in WndProc, keeps the stretched background image from flickering when pages
            // are swapped.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            BackgroundImage = Resources.Icons.BlueWizard;
        }

       

        public WizardForm(  Wizard controller)
            : this()
        {
            Controller = controller;
        }

        #region Display Methods
        /// <summary>
        /// An action value not matched by a case leaves every button unchanged; the controller's
        /// EnableAction forwards here after checking that the form exists.
        /// </summary>
        internal void EnableActions(ControlActions action, bool enable)
        {
            SuspendLayout();
            switch (action)
            {
                case ControlActions.Help:
                    helpButton.Enabled = enable;
                    break;
                case ControlActions.Back:
                    backButton.Enabled = enable;
                    break;
                case ControlActions.Next:
                    nextButton.Enabled = enable;
                    break;
                case ControlActions.Finish:
                    finishButton.Enabled = enable;
                    break;
                case ControlActions.Cancel:
                    cancelButton.Enabled = enable;
                    break;
                case ControlActions.Close:
                    closeButton.Enabled = enable;
                    break;
            }
            ResumeLayout();
        }

        internal void ShowActions(ControlActions action, bool show)
        {
            SuspendLayout();
            switch (action)
            {
                case ControlActions.Help:
                    ShowButton(helpButton, show);
                    break;
                case ControlActions.Back:
                    ShowButton(backButton, show);
                    break;
                case ControlActions.Next:
                    ShowButton(nextButton, show);
                    break;
                case ControlActions.Finish:
                    ShowButton(finishButton, show);
                    break;
                case ControlActions.Cancel:
                    ShowButton(cancelButton, show);
                    break;
                case ControlActions.Close:
                    ShowButton(closeButton, show);
                    break;
            }
            ResumeLayout();
        }

        /// <summary>
        /// Each button's distance from the form's right and bottom edges, as designed.
        /// </summary>
        private readonly Dictionary<Control, Size> buttonMargins = new Dictionary<Control, Size>();

        /// <summary>
        /// A button that is shown is put where its anchors hold it: Mono lays out only visible controls, so a
        /// button hidden while the form grew for a larger page (Finish, until the last page) kept its old place,
        /// under the page.
        /// </summary>
        private void ShowButton(Control button, bool show)
        {
            if (show)
            {
                Size margin = buttonMargins[button];
                int left = (button.Anchor & AnchorStyles.Right) != 0 ? ClientSize.Width - margin.Width : button.Left;
                button.Location = new Point(left, ClientSize.Height - margin.Height);
            }
            button.Visible = show;
        }

        internal void FocusAction(ControlActions action)
        {
            SuspendLayout();

            // Cleared first so that an action with no matching button leaves the form with no
            // accept button rather than the previous one.
            AcceptButton = null;
            
            ButtonX focusControl = null;
            switch (action)
            {
                case ControlActions.Help:
                    focusControl = helpButton;
                    break;
                case ControlActions.Back:
                    focusControl = backButton;
                    break;
                case ControlActions.Next:
                    focusControl = nextButton;
                    break;
                case ControlActions.Finish:
                    focusControl = finishButton;
                    break;
                case ControlActions.Cancel:
                    focusControl = cancelButton;
                    break;
                case ControlActions.Close:
                    focusControl = closeButton;
                    break;
            }

            if (focusControl != null)
            {
                // The focused button also becomes the accept button, so Enter presses it;
                // FixControl keeps multiline text boxes from losing Enter to it.
                AcceptButton = focusControl;
                focusControl.Focus();
            }
            ResumeLayout();
        }

        #endregion

        #region Internal Methods

        #region Methods

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardForm));
            this.wizardIcon = new System.Windows.Forms.PictureBox();
            this.cancelButton = new DevComponents.DotNetBar.ButtonX();
            this.finishButton = new DevComponents.DotNetBar.ButtonX();
            this.closeButton = new DevComponents.DotNetBar.ButtonX();
            this.nextButton = new DevComponents.DotNetBar.ButtonX();
            this.backButton = new DevComponents.DotNetBar.ButtonX();
            this.title = new System.Windows.Forms.Label();
            this.containerPage = new System.Windows.Forms.Panel();
            this.helpButton = new DevComponents.DotNetBar.ButtonX();
            this.verticalLine = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.wizardIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // wizardIcon
            // 
            this.wizardIcon.BackColor = System.Drawing.Color.Transparent;
            this.wizardIcon.Image = ((System.Drawing.Image)(resources.GetObject("wizardIcon.Image")));
            this.wizardIcon.Location = new System.Drawing.Point(24, 21);
            this.wizardIcon.Name = "wizardIcon";
            this.wizardIcon.Size = new System.Drawing.Size(64, 64);
            this.wizardIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.wizardIcon.TabIndex = 7;
            this.wizardIcon.TabStop = false;
            // 
            // cancelButton
            // 
            this.cancelButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.AutoSize = true;
            this.cancelButton.BackColor = System.Drawing.Color.Transparent;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cancelButton.Location = new System.Drawing.Point(539, 516);
            this.cancelButton.Margin = new System.Windows.Forms.Padding(12, 3, 0, 3);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 1004;
            this.cancelButton.Text = "&Cancel";
            // 
            // finishButton
            // 
            this.finishButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.finishButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.finishButton.AutoSize = true;
            this.finishButton.BackColor = System.Drawing.Color.Transparent;
            this.finishButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.finishButton.ForeColor = System.Drawing.SystemColors.WindowText;
            this.finishButton.Location = new System.Drawing.Point(455, 516);
            this.finishButton.Name = "finishButton";
            this.finishButton.Size = new System.Drawing.Size(75, 23);
            this.finishButton.TabIndex = 1;
            this.finishButton.Text = "&Finish";
            this.finishButton.Visible = false;
            // 
            // closeButton
            // 
            this.closeButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.closeButton.AutoSize = true;
            this.closeButton.BackColor = System.Drawing.Color.Transparent;
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.closeButton.ForeColor = System.Drawing.SystemColors.WindowText;
            this.closeButton.Location = new System.Drawing.Point(455, 516);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 2;
            this.closeButton.Text = "C&lose";
            this.closeButton.Visible = false;
            // 
            // nextButton
            // 
            this.nextButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.nextButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.nextButton.AutoSize = true;
            this.nextButton.BackColor = System.Drawing.Color.Transparent;
            this.nextButton.ForeColor = System.Drawing.SystemColors.WindowText;
            this.nextButton.Location = new System.Drawing.Point(455, 516);
            this.nextButton.Name = "nextButton";
            this.nextButton.Size = new System.Drawing.Size(75, 23);
            this.nextButton.TabIndex = 1003;
            this.nextButton.Text = "&Next >";
            this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
            // 
            // backButton
            // 
            this.backButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.backButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.backButton.AutoSize = true;
            this.backButton.BackColor = System.Drawing.Color.Transparent;
            this.backButton.ForeColor = System.Drawing.SystemColors.WindowText;
            this.backButton.Location = new System.Drawing.Point(374, 516);
            this.backButton.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.backButton.Name = "backButton";
            this.backButton.Size = new System.Drawing.Size(75, 23);
            this.backButton.TabIndex = 1002;
            this.backButton.Text = "< &Back";
            this.backButton.Click += new System.EventHandler(this.backButton_Click);
            // 
            // title
            // 
            this.title.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.title.AutoEllipsis = true;
            this.title.BackColor = System.Drawing.Color.Transparent;
            this.title.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.title.Location = new System.Drawing.Point(95, 21);
            this.title.Name = "title";
            this.title.Size = new System.Drawing.Size(530, 62);
            this.title.TabIndex = 1000;
            this.title.Text = "Melmeto Wizard";
            this.title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.title.UseMnemonic = false;
            // 
            // containerPage
            // 
            this.containerPage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.containerPage.BackColor = System.Drawing.Color.Transparent;
            this.containerPage.Location = new System.Drawing.Point(169, 85);
            this.containerPage.Margin = new System.Windows.Forms.Padding(0);
            this.containerPage.Name = "containerPage";
            this.containerPage.Size = new System.Drawing.Size(456, 417);
            this.containerPage.TabIndex = 1001;
            // 
            // helpButton
            // 
            this.helpButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.helpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.helpButton.BackColor = System.Drawing.Color.Transparent;
            this.helpButton.Location = new System.Drawing.Point(25, 516);
            this.helpButton.Name = "helpButton";
            this.helpButton.Size = new System.Drawing.Size(75, 23);
            this.helpButton.TabIndex = 1005;
            this.helpButton.Text = "&Help";
            this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // verticalLine
            // 
            this.verticalLine.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left))));
            this.verticalLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(156)))), ((int)(((byte)(237)))));
            this.verticalLine.Location = new System.Drawing.Point(166, 85);
            this.verticalLine.Name = "verticalLine";
            this.verticalLine.Size = new System.Drawing.Size(1, 417);
            this.verticalLine.TabIndex = 1006;
            // 
            // WizardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(637, 556);
            this.Controls.Add(this.verticalLine);
            this.Controls.Add(this.title);
            this.Controls.Add(this.wizardIcon);
            this.Controls.Add(this.containerPage);
            this.Controls.Add(this.backButton);
            this.Controls.Add(this.nextButton);
            this.Controls.Add(this.finishButton);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.helpButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WizardForm";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Wizard_FormClosing);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Wizard_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Wizard_MouseMove);
            ((System.ComponentModel.ISupportInitialize)(this.wizardIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// With no border the client origin is the window origin, so a press at (30, 10) stores
        /// (-30, -10).
        /// </summary>
        private void Wizard_MouseDown(object sender, MouseEventArgs e)
        {
            mouse_offset = new Point(-e.X, -e.Y);
        }

        private void Wizard_MouseMove(object sender, MouseEventArgs e)
        {
            // While the left button is held the window follows the cursor: with the stored (-30,
            // -10) and the cursor at screen (500, 300), Location becomes (470, 290), keeping the
            // grabbed point under the pointer.
            if (e.Button == MouseButtons.Left)
            {
                Point mousePos = MousePosition;
                mousePos.Offset(mouse_offset.X, mouse_offset.Y);
                Location = mousePos;
            }
        }

        /// <summary>
        /// Both UserClosing and None are handled so that a close started by the Finish or Cancel
        /// button's DialogResult is still checked by the controller; other close reasons, such as
        /// system shutdown, close without asking it.
        /// </summary>
        private void Wizard_FormClosing(object sender, FormClosingEventArgs e)
        {
            CloseReason reason = e.CloseReason;
            switch (reason)
            {
                case CloseReason.UserClosing:
                case CloseReason.None:
                    switch (DialogResult)
                    {
                        // Navigate returns true when the close must not go ahead, for example when
                        // the current page's OnCancel sets Cancel, and that value goes straight
                        // into e.Cancel to keep the dialog open.
                        case DialogResult.OK:
                            e.Cancel = Controller.Navigate(ControlActions.Finish);
                            break;
                        case DialogResult.Cancel:
                            e.Cancel = Controller.Navigate(ControlActions.Cancel);
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Internal Methods
        /// <summary>
        /// Swaps the visible page while window redraw is switched off, so the user sees only the
        /// finished result; the controller calls this whenever its CurrentPage is set.
        /// </summary>
        internal void ShowPage(WizardPage page)
        {
            using (new WaitCursor())
            {
                Update();
                try
                {
                    //Request to lock window updates
                    NativeMethods.SendMessage(new HandleRef(this, Handle), NativeWindowMessages.WM_SETREDRAW, 0, 0);
                    SuspendLayout();
                    containerPage.SuspendLayout();

                    // The page is added hidden and docked to fill the panel before it is shown, so
                    // its first paint already uses the panel's size.
                    page.Visible = false;
                    containerPage.Controls.Add(page);
                    page.Dock = DockStyle.Fill;

                    // Runs before the page is shown so every multiline text box in its tree
                    // already accepts Enter.
                    FixControl(page);

                    bool cleanUp = false;

                    // Removing a control invalidates the foreach enumerator, so each pass removes
                    // at most one other control and restarts; with the old page A and the new page
                    // B in the panel, the first pass removes A and the second finds only B and
                    // stops.
                    while (!cleanUp)
                    {
                        cleanUp = true;
                        foreach (Control c in containerPage.Controls)
                        {
                            if (c != page)
                            {
                                containerPage.Controls.Remove(c);
                                cleanUp = false;
                                break;
                            }
                        }
                    }

                    page.SuspendLayout();

                    // The page's Show call and the CurrentPageChanged event both run while the
                    // page's layout is suspended, so changes they make are laid out once on
                    // ResumeLayout.
                    page.Show(EventArgs.Empty);

                    if (CurrentPageChanged != null)
                    {
                        CurrentPageChanged(this, null);
                    }

                    page.ResumeLayout();

                    page.Visible = true;

                    containerPage.ResumeLayout();
                }
                finally
                {
                    // Runs even if showing the page throws, so layout always resumes; the redraw
                    // message is posted rather than sent, so it is handled after the messages
                    // already queued, and WndProc then repaints the whole form.
                    ResumeLayout();
                    //Force the control to be redraw now 
                    NativeMethods.PostMessage(new HandleRef(this, Handle),
                                NativeWindowMessages.WM_SETREDRAW, 1u, 0u);
                }
            }
        }

        /// <summary>
        /// Walks the control tree depth first and turns on AcceptsReturn for multiline text boxes,
        /// so Enter inserts a line break instead of clicking the form's accept button; a null
        /// control ends that branch.
        /// </summary>
        internal void FixControl(Control control)
        {
            if (control == null)
            {
                return;
            }

            if (control is TextBox)
            {
                var n = control as TextBox;
                if (n.Multiline == true && n.AcceptsReturn == false)
                {
                    n.AcceptsReturn = true;
                }
            }

            if (control.Controls != null && control.Controls.Count > 0)
            {
                foreach (Control c in control.Controls)
                {
                    FixControl(c);
                }
            }
        }

        #endregion

        #endregion

        #region Events

        #region Action Events
        private void helpButton_Click(object sender, EventArgs e)
        {
            // The result is not used; help never changes the page.
            Controller.Navigate(ControlActions.Help);
        }

        private void nextButton_Click(object sender, EventArgs e)
        {
            // The result of Next is not used here; a failed validation simply leaves the current
            // page in place.
            using (new WaitCursor())
            {
                Controller.Navigate(ControlActions.Next);
            }
        }

        private void backButton_Click(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                Controller.Navigate(ControlActions.Back);
            }
        }

        /// <summary>
        /// The orientation panel is created or refreshed only once the form is on screen, after
        /// base.OnShown has raised the Shown event.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            Update();
            base.OnShown(e);
            //Hold off now
            SuspendLayout();
            RefreshWizard();
            //Show the control now
            ResumeLayout();
        }

        #endregion
        /// <summary>
        /// Reporting WM_ERASEBKGND as handled skips the background erase, which would otherwise
        /// flash before the double-buffered paint. After the base handler processes WM_SETREDRAW
        /// with a non-zero wParam, the whole form is repainted, because drawing done while redraw
        /// was off was not shown.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == NativeWindowMessages.WM_ERASEBKGND)
            {
                m.Result = (IntPtr)1;
                return;
            }
            base.WndProc(ref m);
            if (m.Msg == NativeWindowMessages.WM_SETREDRAW)
            {
                if ((int)m.WParam > 0)
                {
                   Refresh();
                } 
            }
        }

        /// <summary>
        /// The orientation panel is created on the first call, positioned at (25, 88) below the
        /// icon, and reused on later calls.
        /// </summary>
        public void RefreshWizard()
        {
            if (orientation == null)
            {
                orientation = new WizardOrientationPanel(new Point(25, 88), this);
            }
            orientation.Refresh();
        }
        #endregion
    }
}
