/*
 * Binds an address-and-mask list entry to two text boxes placed above the expiration and comment
 * controls inherited from IPRecordEditorControl. UIFromConfiguration fills the boxes from the
 * record. Each change to a box parses that box and stores the result on the record at once.
 * ConfigurationFromUI parses both boxes again and then calls UpdateAddressAndMask. The record is
 * read from Owner on every access, so Owner must already be an IPMaskRangeRecord before any of
 * these run.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Melmeto.Common.UI;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.UI
{
    /// <summary>
    /// The edit control for the IP Mask Range record type.
    /// </summary>
	public partial class IPMaskRangeRecordEditorControl : IPRecordEditorControl
	{
        #region Properties

        /// <summary>
        /// Gets the <see cref="IPMaskRangeRecord"/> owner of this editor control.
        /// </summary>
        private IPMaskRangeRecord IPMaskRangeRecord
        {
            // A failed cast yields null, and each caller below then throws on its first member
            // access.
            get { return Owner as IPMaskRangeRecord; }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="IPMaskRangeRecordEditorControl"/>
        /// </summary>
        public IPMaskRangeRecordEditorControl()
        {
            // Besides creating the address boxes, this moves the inherited expiration and comment
            // controls and sets their tab order, so the base constructor must already have created
            // them.
            InitializeComponent();
        }
        #endregion

        #region Overriden Methods

        /// <summary>
        /// Initializes this <see cref="IPMaskRangeRecordEditorControl"/>.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            addressHeaderLabel.Image = IconLibrary.ToSmallBitmap(Melmeto.Capabilities.MailRules.AntiSpam.Resources.Icons.IPAllow);
            // Keys are fully qualified property names held as plain strings, so the compiler does
            // not catch a renamed property. The range-level key maps to a label, not a box.
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPRecord.IPRange", ipAddressInfoLabel);
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPMaskRangeRecord.IPAddress", ipAddressEditor);
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPMaskRangeRecord.NetMaskAddress", netMaskEditor);
        }

        /// <summary>
        /// Updates this <see cref="IPMaskRangeRecordEditorControl"/> when records
        /// are selected or the control is opened.
        /// </summary>
        /// <param name="hint">An <see cref="UpdateHint"/> with the context of the 
        /// call to this method. Null indicates no additional information available.</param>
        public override void UIFromConfiguration(Console.UpdateHint hint)
        {
            // Setting Text below raises TextChanged when the value differs, so loading also
            // re-parses each box and writes it back to the record.
            base.UIFromConfiguration(hint);
            // A start address equal to IPvxAddress.None shows as an empty box; any other value
            // shows its ToString form.
            ipAddressEditor.Text = IPMaskRangeRecord.StartIPAddress == IPvxAddress.None ? string.Empty : IPMaskRangeRecord.StartIPAddress.ToString();
            netMaskEditor.Text = IPMaskRangeRecord.NetMaskAddress == null || IPMaskRangeRecord.NetMaskAddress.Equals(IPAddress.None) ? string.Empty : IPMaskRangeRecord.NetMaskAddress.ToString();

        }

        /// <summary>
        /// Updates the <see cref="IPMaskRangeRecord"/> with the values entered
        /// into this <see cref="IPMaskRangeRecordEditorControl"/>.
        /// </summary>
        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();
            UpdateIPAddress();
            UpdateNetMask();
            // Runs only after both fields are assigned, so it works from the current text of both
            // boxes.
            IPMaskRangeRecord.UpdateAddressAndMask();
        }

        /// <summary>
        /// Avoid characters being input other than position and format of an IP Address
        /// </summary>

        private void ipAddressEditor_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Control characters such as Backspace always pass. Any other key is dropped by
            // setting Handled unless it matches the class: '5' and '.' are kept, 'g' is discarded.
            if(!Char.IsControl(e.KeyChar))
                if (!Regex.IsMatch(e.KeyChar.ToString(), "[0-9A-Fa-fxX./()\\-:]"))
                    e.Handled = true;
        }
        #endregion

        #region Events

        /// <summary>
        /// Handles text changes in the IP Address <see cref="TextBoxX"/> region.
        /// </summary>
        private void ipAddressEditor_TextChanged(object sender, System.EventArgs e)
        {
            // Fires on every change, so partial text such as "192.16" is parsed and stored while
            // the user is still typing.
            UpdateIPAddress();
        }

        /// <summary>
        /// Handles text changes in the Mask Address <see cref="TextBoxX"/> region.
        /// </summary>
        private void netMaskEditor_TextChanged(object sender, System.EventArgs e)
        {
            UpdateNetMask();
        }
        #endregion

        #region Helper Methods

        // Updates the <see cref="IPMaskRangeRecord"/> IP Address field.
        private void UpdateIPAddress()
        {
            // The callee always assigns an out argument, so this None value is overwritten before
            // it can reach the record.
            IPvxAddress ipAddress = IPvxAddress.None;
            // The success flag is ignored, so the out value is stored even when the text does not
            // parse.
            IPvxAddress.TryParse(ipAddressEditor.Text, out ipAddress);
            IPMaskRangeRecord.StartIPAddress = ipAddress;
        }

        // Updates the <see cref="IPMaskRangeRecord"/> IP Mask fields.
        private void UpdateNetMask()
        {
            IPAddress ipNetMask = IPAddress.None;
            if (!IPAddress.TryParse(netMaskEditor.Text, out ipNetMask))
                ipNetMask = IPAddress.None;
            IPMaskRangeRecord.NetMaskAddress = ipNetMask;
        }
        #endregion
    }
}
