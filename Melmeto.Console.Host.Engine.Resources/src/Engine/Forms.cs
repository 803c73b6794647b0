// Own engine code: the console's forms that host a panel, written from the callers.
using System;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI.Wizard;

namespace Melmeto.Console
{
    using Melmeto.Console.Elements;

    /// <summary>
    /// A dialog that shows one panel for an object of type T, with OK and Cancel. OK takes the
    /// panel's values into the object (<see cref="PagePanel{T}.ConfigurationFromUI"/>).
    /// </summary>
    public class MelmetoConsoleForm<T> : Form
    {
        private readonly Panel m_PanelArea;
        private readonly Button m_Ok;
        private readonly Button m_Cancel;
        private PagePanel<T> m_PagePanel;
        private T m_Owner;

        /// <summary>The OK button (041's gallery browser clicks it on a double-click in form mode).</summary>
        public Button okButton { get { return m_Ok; } }

        /// <summary>Lets the form lose activation to other open forms (041's flow diagram opens several).</summary>
        public bool SupportLoosingActivation { get; set; }

        public MelmetoConsoleForm()
        {
            m_PanelArea = new Panel { Dock = DockStyle.Fill, Padding = new Padding(6) };
            FlowLayoutPanel buttons = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                FlowDirection = FlowDirection.RightToLeft,
                Height = 36,
                Padding = new Padding(3),
            };
            m_Cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            m_Ok = new Button { Text = "OK" };
            m_Ok.Click += Ok_Click;
            buttons.Controls.Add(m_Cancel);
            buttons.Controls.Add(m_Ok);
            Controls.Add(m_PanelArea);
            Controls.Add(buttons);
            AcceptButton = m_Ok;
            CancelButton = m_Cancel;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            Size = new Size(500, 400);
        }

        /// <summary>
        /// The object the panel edits.
        /// </summary>
        public new T Owner
        {
            get { return m_Owner; }
            set
            {
                m_Owner = value;
                if (m_PagePanel != null)
                    m_PagePanel.Owner = value;
            }
        }

        /// <summary>
        /// The panel the form shows.
        /// </summary>
        public PagePanel<T> PagePanel
        {
            get { return m_PagePanel; }
            set
            {
                if (m_PagePanel != null)
                    m_PanelArea.Controls.Remove(m_PagePanel);
                m_PagePanel = value;
                if (m_PagePanel != null)
                {
                    m_PagePanel.Dock = DockStyle.Fill;
                    m_PanelArea.Controls.Add(m_PagePanel);
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            if (m_PagePanel != null)
            {
                m_PagePanel.Owner = m_Owner;
                if (string.IsNullOrEmpty(Text))
                    Text = m_PagePanel.TabCaption;
                m_PagePanel.EnsureLoaded(UpdateHint.Load);
            }
            base.OnLoad(e);
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            if (!ValidateChildren())
                return;
            if (m_PagePanel != null)
                m_PagePanel.ConfigurationFromUI();
            DialogResult = DialogResult.OK;
        }
    }

    /// <summary>
    /// A wizard page that shows a console panel: the panel is filled when the page shows and its
    /// values are taken when the user moves on.
    /// </summary>
    public class WizardPagePanelHost<T> : WizardPage, ICustomWizardPageSize
    {
        private readonly T m_Owner;
        private readonly PagePanel<T> m_PagePanel;
        private bool m_Shown;

        public WizardPagePanelHost(T owner, PagePanel<T> pagePanel)
        {
            if (pagePanel == null)
                throw new ArgumentNullException("pagePanel");
            m_Owner = owner;
            m_PagePanel = pagePanel;
            m_PagePanel.Dock = DockStyle.Fill;
            Controls.Add(m_PagePanel);
            m_PagePanel.BringToFront();
            Title = pagePanel.WizardTitle;
            Description = pagePanel.WizardDescription;
            Validate += Page_Validate;
        }

        public T Owner
        {
            get { return m_Owner; }
        }

        public PagePanel<T> PagePanel
        {
            get { return m_PagePanel; }
        }

        /// <summary>The page size the panel asks the wizard for (none when it asks for none).</summary>
        public Size CustomPageSize
        {
            get { ICustomWizardPageSize sized = m_PagePanel as ICustomWizardPageSize; return sized == null ? Size.Empty : sized.CustomPageSize; }
        }

        /// <summary>
        /// The panel gets its owner and loads when the page is first shown, not when it is added: a later page
        /// (a template preview) may need what an earlier one sets.
        /// </summary>
        public override void Show(EventArgs e)
        {
            base.Show(e);
            m_PagePanel.Owner = m_Owner;
            m_PagePanel.EnsureLoaded(m_Shown ? UpdateHint.DefaultUIUpdate : UpdateHint.Load);
            m_Shown = true;
            m_PagePanel.Activate();
        }

        private void Page_Validate(object sender, WizardNavigateEventArgs e)
        {
            m_PagePanel.ConfigurationFromUI();
            m_PagePanel.Deactivate();
        }
    }
}
