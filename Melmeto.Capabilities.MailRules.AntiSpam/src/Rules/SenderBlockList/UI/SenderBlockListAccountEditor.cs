/*
 * Block-list variant of the sender entry page; it only supplies the label shown above the address
 * choices and keeps the base page's subdomain option.
 */
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.UI;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderBlockList.UI
{

    /// <summary>
    /// Represents a control for SenderAccountEditor
    /// </summary>
    public class SenderBlockListAccountEditor : SenderListAccountEditor
    {
        #region Constructors...

        public SenderBlockListAccountEditor()
            {
        }

        #endregion Constructors...

        #region Methods...

        /// <summary>
        /// Initialize places this text in infoLabel.
        /// </summary>
        protected override string LabelText { get { return "Add sender to the block list:"; } }
        #endregion Methods...    
    }
}
