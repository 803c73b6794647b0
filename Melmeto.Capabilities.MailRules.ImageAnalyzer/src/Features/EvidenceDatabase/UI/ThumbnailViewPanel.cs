/*
 * Adapts the shared thumbnails panel for browsing stored images by supplying its tab caption, icon
 * and delete-confirmation text from resources, while all setup stays with the base panel.
 */
using System.Drawing;

using Melmeto.Capabilities.MailRules.ImageAnalyzer.Data.UI;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Resources;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.EvidenceDatabase.UI
{
    /// <summary>
    /// Control that provides a thumbnail view layout for images.
    /// </summary>
    public class ThumbnailViewPanel : ThumbnailsPanel
    {
        public ThumbnailViewPanel()
        {
        }

        public override string TabCaption
        {
            get { return Strings.captionThumbnailViewTab; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return Icons.Photo; }
        }

        /// <summary>
        /// The base panel uses this text when asking the user to confirm a delete.
        /// </summary>
        protected override string DeletePrompt
        {
            get { return Strings.messageDeleteMonitoringConfirmation; }
        }

        /// <summary>
        /// Adds no setup of its own, so the base Initialize does all the work.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }
    }
}
