/*
 * Edits the reply subject through three radio-style choices that all share one stored Subject
 * string. The bare "{Message Subject}" field means "use the original subject"; text ending in that
 * field means "prepend this text"; anything else is a literal subject. Each handler rewrites
 * Subject directly from its own editor. UIFromConfiguration parses the string back into the
 * matching choice and editor text, with m_UpdatingUI set so the handlers raised by those
 * assignments write nothing while the controls are being filled.
 */
using System;
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.AutoResponders.Templates;
using Melmeto.Common.UI.Editors;
using Melmeto.Common.UI.Wizard;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.UI.DotNetBar.Controls;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
    public partial class SubjectPage : PagePanel<Policy>
        , ICustomWizardPageSize
    {
        /// <summary>
        /// Template field standing for the incoming message's subject; it is matched by exact
        /// ordinal comparison when the subject is parsed.
        /// </summary>
        const string curlyFieldMessageSubject = "{Message Subject}";
        /// <summary>
        /// True only while UIFromConfiguration is filling the controls; every handler checks it
        /// before writing to the configuration.
        /// </summary>
        bool m_UpdatingUI;

        public SubjectPage()
        {
        }

        private void cbOriginalSubjectPrependText_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_UpdatingUI)
            {
                UpdateOriginalSubjectPrependText(txtOriginalSubjectPrepend.Text);
                UpdateUI();
            }
        }

        private void cbOriginalSubject_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_UpdatingUI)
            {
                // The prefix and literal editors keep their text, but the stored subject becomes
                // the bare field alone.
                TypedPanelOwner.Subject = curlyFieldMessageSubject;
                UpdateUI();
            }
        }

        private void cbUseSubject_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_UpdatingUI)
            {
                TypedPanelOwner.Subject = txtSubject.Text;
                UpdateUI();
            }
        }

        private void txtOriginalSubjectPrepend_ContentChange(
            object sender, EventArgs args)
        {
            if (!m_UpdatingUI)
            {
                UpdateOriginalSubjectPrependText(
                    ((Control)sender).Text);
            }
        }

        private void txtSubject_ContentChange(object sender, EventArgs args)
        {
            if (!m_UpdatingUI)
            {
                TypedPanelOwner.Subject =
                    ((Control)sender).Text;
            }
        }

        private AutoResponderCapabilityConfiguration TypedConfiguration
        {
            get
            {
                return (AutoResponderCapabilityConfiguration)Owner.Configuration;
            }
        }

        private AutoReplyContentOptions TypedPanelOwner
        {
            get
            {
                return TypedConfiguration.AutoReplyOptions.ContentOption;
            }
        }

        private void UpdateUI()
        {
            txtOriginalSubjectPrepend.Enabled = cbOriginalSubjectPrependText.Checked;
            txtSubject.Enabled = cbUseSubject.Checked;
        }

        private void UpdateOriginalSubjectPrependText(string text)
        {
            // For example, the prefix "Out of office: " is stored as "Out of office: {Message
            // Subject}".
            TypedPanelOwner.Subject = text + curlyFieldMessageSubject;
        }

        public override void Initialize()
        {
            InitializeComponent();

            base.Initialize();

            // Only the prefix editor is registered under the Subject property path; txtSubject is
            // not mapped.
            PropertyControlMap.Add("AutoReplyContentOptions.Subject", txtOriginalSubjectPrepend);

            UpdateUI();
        }

        public override void UIFromConfiguration(Melmeto.Console.UpdateHint hint)
        {
            base.UIFromConfiguration(hint);

            m_UpdatingUI = true;

            try
            {
                string subject = TypedPanelOwner.Subject;

                // The exact match is tested first, because the bare field also ends with itself
                // and would otherwise be read as prepend mode with an empty prefix.
                if (subject.Equals(curlyFieldMessageSubject,
                    StringComparison.Ordinal))
                {
                    txtOriginalSubjectPrepend.Text = string.Empty;
                    txtSubject.Text = string.Empty;
                    cbOriginalSubject.Checked = true;
                }
                else if (subject.EndsWith(curlyFieldMessageSubject,
                    StringComparison.Ordinal))
                {
                    // The field is stripped from the end; "Re: {Message Subject}" gives the prefix
                    // "Re: ".
                    txtOriginalSubjectPrepend.Text = subject.Substring(
                        0, subject.Length - curlyFieldMessageSubject.Length);
                    txtSubject.Text = string.Empty;
                    cbOriginalSubjectPrependText.Checked = true;
                }
                else
                {
                    // Any subject that does not end with the field is shown as a literal subject.
                    txtSubject.Text = subject;
                    txtOriginalSubjectPrepend.Text = string.Empty;
                    cbUseSubject.Checked = true;
                }

                UpdateUI();
            }
            finally
            {
                // The flag is cleared in finally, so the handlers work again even if filling the
                // controls throws.
                m_UpdatingUI = false;
            }
        }

        public override PPEObject PanelOwner
        {
            get
            {
                return TypedPanelOwner;
            }
        }

        public override string WizardDescription
        {
            get
            {
                return Resources.Strings.wizardDescriptionAutomaticReplySubject;
            }
        }

        public override string WizardTitle
        {
            get
            {
                return Resources.Strings.wizardTitleAutomaticReplySubject;
            }
        }

        public System.Drawing.Size CustomPageSize
        {
            get { return new System.Drawing.Size(640, 480); }
        }
    }
}
