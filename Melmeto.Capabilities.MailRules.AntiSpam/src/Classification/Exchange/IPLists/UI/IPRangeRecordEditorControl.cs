/*
 * Binds a start-to-end address range entry to two text boxes placed above the expiration and
 * comment controls inherited from IPRecordEditorControl. Loading fills each box from the record,
 * showing IPvxAddress.None as empty. Every text change parses its own box and assigns that end of
 * the range on the record at once. ConfigurationFromUI repeats both parses. The record comes from
 * Owner on every access, so Owner must already be an IPRangeRecord.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Melmeto.Common.UI;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.UI
{
    /// <summary>
    /// The edit control for the IP Range record type.
    /// </summary>
	public partial class IPRangeRecordEditorControl : IPRecordEditorControl
	{
        #region Properties

        /// <summary>
        /// Gets the <see cref="IPRangeRecord"/> owner of this edit control.
        /// </summary>
        private IPRangeRecord IPRangeRecord
        {
            // If Owner is another record type this returns null, and every caller below then
            // throws.
            get { return Owner as IPRangeRecord; }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="IPRangeRecordEditorControl"/>
        /// </summary>
        public IPRangeRecordEditorControl()
        {
            // Also positions the inherited expiration and comment controls and sets their tab
            // order, so they must already exist.
            InitializeComponent();
        }
        #endregion

        #region Overriden Methods

        /// <summary>
        /// Initializes this <see cref="IPRangeRecordEditorControl"/>.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            addressHeaderLabel.Image = IconLibrary.ToSmallBitmap(Melmeto.Capabilities.MailRules.AntiSpam.Resources.Icons.IPAllow);
            // The range-level key maps to the start label, while each address property maps to its
            // own box. The keys are plain strings that the compiler does not check.
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPRecord.IPRange", startAddressInfoLabel);
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPRangeRecord.StartIPAddress", ipStartAddressEditor);
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPRangeRecord.EndIPAddress", ipEndAddressEditor);
        }

        /// <summary>
        /// Updates this <see cref="IPRangeRecordEditorControl"/> when records
        /// are selected or the control is opened.
        /// </summary>
        /// <param name="hint">An <see cref="UpdateHint"/> with the context of the 
        /// call to this method. Null indicates no additional information available.</param>
        public override void UIFromConfiguration(Console.UpdateHint hint)
        {
            // Assigning Text below raises TextChanged whenever the value differs, so loading also
            // writes the parsed text back to the record.
            base.UIFromConfiguration(hint);
            // IPvxAddress.None becomes an empty box; any other address shows its ToString form.
            ipStartAddressEditor.Text = IPRangeRecord.StartIPAddress == IPvxAddress.None ? string.Empty : IPRangeRecord.StartIPAddress.ToString();
            ipEndAddressEditor.Text = IPRangeRecord.EndIPAddress == IPvxAddress.None ? string.Empty : IPRangeRecord.EndIPAddress.ToString();
        }

        /// <summary>
        /// Updates the <see cref="IPRangeRecord"/> with the values entered
        /// into this <see cref="IPRangeRecordEditorControl"/>.
        /// </summary>
        public override void ConfigurationFromUI()
        {
            // Base state is applied first; then each box is parsed the same way the TextChanged
            // handlers do. No recompute call on the record follows, as the mask editor makes.
            base.ConfigurationFromUI();
            IPvxAddress ipStartAddress = IPvxAddress.None;
            // The result of TryParse is ignored, and since an out argument is always assigned, the
            // None initialiser never survives to the record.
            IPvxAddress.TryParse(ipStartAddressEditor.Text, out ipStartAddress);
            IPRangeRecord.StartIPAddress = ipStartAddress;

            IPvxAddress ipEndAddress = IPvxAddress.None;
            IPvxAddress.TryParse(ipEndAddressEditor.Text, out ipEndAddress);
            IPRangeRecord.EndIPAddress = ipEndAddress;
        }

        /// <summary>
        /// Avoid characters being input other than position and format of an IP Address
        /// </summary>

        private void ipAddressEditor_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Shared by both boxes. Control characters always pass; any other character is dropped
            // unless it matches the class, so '7' and '.' are kept and 'q' is discarded.
            if (!Char.IsControl(e.KeyChar))
                if (!Regex.IsMatch(e.KeyChar.ToString(), "[0-9A-Fa-fxX./():-]"))
                    e.Handled = true;
        }

        #endregion

        #region Events

        /// <summary>
        /// Handles text changes in the Start IP <see cref="TextBoxX"/> region.
        /// </summary>
        private void ipAddressEditor_TextChanged(object sender, System.EventArgs e)
        {
            // Runs on each keystroke that changes the text, so the record holds the parse of
            // incomplete input such as "10.0." while the user types.
            IPvxAddress ipStartAddress = IPvxAddress.None;
            IPvxAddress.TryParse(ipStartAddressEditor.Text, out ipStartAddress);
            IPRangeRecord.StartIPAddress = ipStartAddress;
        }

        /// <summary>
        /// Handles text changes in the End IP <see cref="TextBoxX"/> region.
        /// </summary>
        private void ipEndAddressEditor_TextChanged(object sender, System.EventArgs e)
        {
            // Mirrors the start handler for the end of the range; the two ends are parsed
            // separately and their order is not compared here.
            IPvxAddress ipEndAddress = IPvxAddress.None;
            IPvxAddress.TryParse(ipEndAddressEditor.Text, out ipEndAddress);
            IPRangeRecord.EndIPAddress = ipEndAddress;
        }
        #endregion
    }
}
