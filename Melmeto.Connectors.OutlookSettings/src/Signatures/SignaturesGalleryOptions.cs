/*
 * Gallery options for the signatures capability. The class's one addition to GalleryOptionsBase is
 * the moniker string that identifies these options.
 */
using System;
using Melmeto.PolicyProcessingEngine;
using System.Windows.Forms;

namespace Melmeto.Connectors.OutlookSettings.Signatures
{
    [Serializable]
    public class SignaturesGalleryOptions : GalleryOptionsBase
    {
        /// <summary>
        /// Gets the operation moniker
        /// </summary>
        public override String PropertyNames_Moniker
        {
            get { return "Connectors.OutlookOptions.Signatures.Moniker"; }
        }

        public SignaturesGalleryOptions(): base()
        {

        }
    }
}
