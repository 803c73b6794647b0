/*
 * A dialog that edits test-message options: two security flags, an optional reply address, an
 * optional send date and time, and a list of custom headers. Each property reads or writes the
 * controls directly, and an unchecked box means "not set" (an empty string or null). Headers live
 * in a BindingList whose ListChanged events resize the virtual-mode list view. The list view then
 * pulls each row on demand. The handler is attached in the constructor and detached when the form
 * is disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.Common.UI;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI
{
    public partial class MessageOptionsForm : MelmetoForm
    {
        /// <summary>
        /// Callers change this through Headers. Each change resizes the list view through
        /// Headers_ListChanged.
        /// </summary>
        readonly BindingList<MessageHeader> m_Headers = new BindingList<MessageHeader>();

        public MessageOptionsForm()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, because SetEnabled reads checkboxes created there.
            this.InitCtls();
        }

        public MessageSecuritySettings SecuritySettings
        {
            get
            {
                // Builds a new object on every call, so editing the returned object does not touch
                // the checkboxes.
                return new MessageSecuritySettings 
                {
                    EncryptMessageContents = this.chkEncryptMessageContents.Checked, 
                    DigitalSignature = this.chkDigitalSignature.Checked
                };
            }
            set
            {
                // A null value leaves both checkboxes as they were.
                if (value != null)
                {
                    this.chkEncryptMessageContents.Checked = value.EncryptMessageContents;
                    this.chkDigitalSignature.Checked = value.DigitalSignature;
                }
            }
        }

        public string RepliesSentTo
        {
            get
            {
                // An unchecked box yields an empty string, even if the text box still holds text.
                return this.chkRepliesSentTo.Checked ? this.txtHaveRepliesSentTo.Text : string.Empty;
            }
            set
            {
                // Compares against the effective value. With the box unchecked, setting "" does
                // nothing and old text stays. Setting "x" checks the box and fires SetEnabled.
                if (!string.Equals(this.RepliesSentTo, value, StringComparison.Ordinal))
                {
                    this.chkRepliesSentTo.Checked = !string.IsNullOrEmpty(value);
                    this.txtHaveRepliesSentTo.Text = value;
                }
            }
        }

        public DateTime? SendDate
        {
            get
            {
                if (!this.chkSendDate.Checked)
                {
                    return null;
                }

                // Takes the day from one editor and the time from the other. For example, a picked
                // day plus 14:30 gives that day at 14:30.
                return this.dtiSendDate.Value.Date + this.dtiSendTime.Value.TimeOfDay;
            }
            set
            {
                // Setting null while unchecked does nothing. A value is written whole to both
                // editors, and the getter later keeps only each editor's part.
                if (value != this.SendDate)
                {
                    if (value == null)
                    {
                        this.chkSendDate.Checked = false;
                    }
                    else
                    {
                        this.chkSendDate.Checked = true;
                        DateTime date = value.Value;
                        this.dtiSendDate.Value = date;
                        this.dtiSendTime.Value = date;
                    }
                }
            }
        }

        public IList<MessageHeader> Headers
        {
            get { return this.m_Headers; }
        }

        void Headers_ListChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                // Adds and deletes arrive one item at a time, so the size moves by one. Other
                // change types leave the size as it is.
                case ListChangedType.ItemAdded:
                    this.lvwHeaders.VirtualListSize += 1;
                    break;
                case ListChangedType.ItemDeleted:
                    this.lvwHeaders.VirtualListSize -= 1;
                    break;
                case ListChangedType.Reset:
                    // The sender is the list raising the event, so this recounts from it.
                    this.lvwHeaders.VirtualListSize = ((ICollection<MessageHeader>)sender).Count;
                    break;
            }
        }

        void lvwHeaders_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            // ItemIndex is bounded by VirtualListSize, which tracks m_Headers.Count through
            // ListChanged.
            var lvi = new ListViewItem(this.m_Headers[e.ItemIndex].Name);
            lvi.SubItems.Add(this.m_Headers[e.ItemIndex].Value);
            e.Item = lvi;
        }

        void btnAddHeaders_Click(object sender, EventArgs e)
        {
            this.AddMessageHeader();
        }

        void btnRemoveHeader_Click(object sender, EventArgs e)
        {
            this.RemoveMessageHeader();
        }

        void Checkbox_CheckedChanged(object sender, EventArgs e)
        {
            this.SetEnabled();
        }

        void MessageOptionsForm_Load(object sender, EventArgs e)
        {
            this.lbSecuritySettings.Image = IconLibrary.ToSmallBitmap(Icons.Lock2);
            this.lbDeliveryOptions.Image = IconLibrary.ToSmallBitmap(Icons.MailOut);
            this.lbHeaders.Image = IconLibrary.ToSmallBitmap(Icons.MessageTypeOptions);
        }

        void InitCtls()
        {
            this.HookHeaderEvents(this.m_Headers, true);
            this.SetEnabled();
        }

        void DestroyCtls()
        {
            this.HookHeaderEvents(this.m_Headers, false);
        }

        void HookHeaderEvents(BindingList<MessageHeader> headers, bool attachEvent)
        {
            if (attachEvent)
            {
                headers.ListChanged += this.Headers_ListChanged;
            }
            else
            {
                headers.ListChanged -= this.Headers_ListChanged;
            }
        }

        void AddMessageHeader()
        {
            using (EditHeaderForm msgHeader = new EditHeaderForm())
            {
                if (msgHeader.ShowDialog(this) == DialogResult.OK)  // Indicates whether user clicked the OK button .
                {
                    string headerName = msgHeader.HeaderName;
                    string headerValue = msgHeader.HeaderValue;

                    // A header with an empty name or value is dropped without notice. Duplicate
                    // names are accepted.
                    if (!string.IsNullOrEmpty(headerName) && !string.IsNullOrEmpty(headerValue))
                    {
                        this.m_Headers.Add(new MessageHeader(headerName, headerValue));
                    }
                }
            }
        }

        void RemoveMessageHeader()
        {
            var indcs = this.lvwHeaders.SelectedIndices;
            var indcsArray = new int[indcs.Count];
            indcs.CopyTo(indcsArray, 0);

            var intComparer = Comparer<int>.Default;
            // Sorts descending so each RemoveAt leaves lower indices still to be removed in place.
            // With 1 and 3 selected, 3 goes first. Ascending order would remove 1, and then index
            // 3 would point at the old item 4.
            Array.Sort(indcsArray, (x, y) => -intComparer.Compare(x, y));
            foreach (var idx in indcsArray)
            {
                // Each removal raises ItemDeleted, which shrinks VirtualListSize by one.
                this.m_Headers.RemoveAt(idx);
            }
        }

        void SetEnabled()
        {
            var repliesSentTo = this.chkRepliesSentTo.Checked;
            var sendDate = this.chkSendDate.Checked;

            this.txtHaveRepliesSentTo.Enabled = repliesSentTo;

            // While the send date is off, both editors may be empty and are disabled. The SendDate
            // getter ignores them in that state.
            this.dtiSendDate.AllowEmptyState = this.dtiSendTime.AllowEmptyState = !sendDate;
            this.dtiSendDate.Enabled = this.dtiSendTime.Enabled = sendDate;
        }

        void DisposeForm(bool disposing)
        {
            // Unhooks only on managed disposal. Dispose calls this before disposing components.
            if (disposing)
            {
                this.DestroyCtls();
            }
        }
    }
}
