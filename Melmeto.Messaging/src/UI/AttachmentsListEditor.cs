// Own UI classes (Melmeto.Messaging.UI), written from their callers (007 Test Policy message tab,
// 019 auto reply content): the attachment list of a composed message.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Melmeto.Messaging.UI
{
    /// <summary>
    /// The attachment named by an event.
    /// </summary>
    public class AttachmentEventArgs : EventArgs
    {
        public AttachmentEventArgs(string attachment)
        {
            Attachment = attachment;
        }

        /// <summary>The attachment's path.</summary>
        public string Attachment { get; private set; }
    }

    /// <summary>
    /// The paths of the attachments. Changes between BeginUpdate and the disposal of what it
    /// returns are reported once, as a reset.
    /// </summary>
    public class AttachmentsCollection : BindingList<string>
    {
        private int m_UpdateCount;

        public void AddRange(IEnumerable<string> attachments)
        {
            if (attachments == null)
                return;
            using (BeginUpdate())
            {
                foreach (string attachment in attachments)
                    Add(attachment);
            }
        }

        /// <summary>
        /// Holds back the change events until the returned object is disposed.
        /// </summary>
        public IDisposable BeginUpdate()
        {
            m_UpdateCount++;
            RaiseListChangedEvents = false;
            return new UpdateScope(this);
        }

        private void EndUpdate()
        {
            if (m_UpdateCount == 0 || --m_UpdateCount > 0)
                return;
            RaiseListChangedEvents = true;
            ResetBindings();
        }

        private sealed class UpdateScope : IDisposable
        {
            private AttachmentsCollection m_Owner;

            public UpdateScope(AttachmentsCollection owner)
            {
                m_Owner = owner;
            }

            public void Dispose()
            {
                if (m_Owner != null)
                    m_Owner.EndUpdate();
                m_Owner = null;
            }
        }
    }

    /// <summary>
    /// Shows the attachments as a line of file names separated by "; ". Double-clicking a name
    /// raises AttachmentDoubleClick; Delete or Backspace on a name removes that attachment.
    /// </summary>
    public class AttachmentsListEditor : RichTextBox
    {
        private const string Separator = "; ";
        private readonly AttachmentsCollection m_Attachments = new AttachmentsCollection();
        private readonly Margins m_PageMargins = new Margins();
        private readonly List<int> m_Starts = new List<int>();

        public AttachmentsListEditor()
        {
            m_Attachments.ListChanged += delegate { ShowAttachments(); };
            DetectUrls = false;
        }

        public event EventHandler<AttachmentEventArgs> AttachmentDoubleClick;

        public AttachmentsCollection Attachments
        {
            get { return m_Attachments; }
        }

        /// <summary>How many lines the list may take (kept).</summary>
        public int MaximumNumberOfLines { get; set; }

        /// <summary>The margins round the text (kept).</summary>
        public Margins PageMargins
        {
            get { return m_PageMargins; }
        }

        public new ScrollBars ScrollBars
        {
            get
            {
                switch (base.ScrollBars)
                {
                    case RichTextBoxScrollBars.None: return ScrollBars.None;
                    case RichTextBoxScrollBars.Horizontal: return ScrollBars.Horizontal;
                    case RichTextBoxScrollBars.Vertical: return ScrollBars.Vertical;
                    default: return ScrollBars.Both;
                }
            }
            set
            {
                switch (value)
                {
                    case ScrollBars.None: base.ScrollBars = RichTextBoxScrollBars.None; break;
                    case ScrollBars.Horizontal: base.ScrollBars = RichTextBoxScrollBars.Horizontal; break;
                    case ScrollBars.Vertical: base.ScrollBars = RichTextBoxScrollBars.Vertical; break;
                    default: base.ScrollBars = RichTextBoxScrollBars.Both; break;
                }
            }
        }

        /// <summary>
        /// The attachment whose name holds a character position; null between names.
        /// </summary>
        public string AttachmentFromCharIndex(int index)
        {
            for (int i = 0; i < m_Starts.Count; i++)
            {
                int length = Path.GetFileName(m_Attachments[i]).Length;
                if (index >= m_Starts[i] && index <= m_Starts[i] + length)
                    return m_Attachments[i];
            }
            return null;
        }

        private void ShowAttachments()
        {
            StringBuilder text = new StringBuilder();
            m_Starts.Clear();
            foreach (string attachment in m_Attachments)
            {
                if (text.Length > 0)
                    text.Append(Separator);
                m_Starts.Add(text.Length);
                text.Append(Path.GetFileName(attachment));
            }
            Text = text.ToString();
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            string attachment = AttachmentFromCharIndex(SelectionStart);
            EventHandler<AttachmentEventArgs> handler = AttachmentDoubleClick;
            if (attachment != null && handler != null)
                handler(this, new AttachmentEventArgs(attachment));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
            {
                string attachment = AttachmentFromCharIndex(e.KeyCode == Keys.Back ? Math.Max(0, SelectionStart - 1) : SelectionStart);
                if (attachment != null && !ReadOnly)
                    m_Attachments.Remove(attachment);
                e.Handled = e.SuppressKeyPress = true;
            }
            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // The list is changed through the collection only, never by typing.
            e.Handled = true;
            base.OnKeyPress(e);
        }
    }
}
