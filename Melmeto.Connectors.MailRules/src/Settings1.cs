/*
 * Builds mail-rules settings from an existing Settings instance. It copies every typed setting,
 * rewrites each handled message class into a wildcard form, and copies the source's template files
 * into its own gallery folder, "Template Library1".
 */
using System.Windows.Forms;
using Melmeto.Common.Gallery;
using Melmeto.Common.Gallery.Feature;
using Melmeto.Common.UI;
using Melmeto.Connectors.MailRules.Templates.UI;
using Melmeto.Data.Converters;
using Melmeto.Data.Templates;
using Melmeto.PolicyProcessingEngine;
using System.IO;

namespace Melmeto.Connectors.MailRules
{
    public class Settings1 : Settings
    {
       
        public Settings1()
        {}

        /// <summary>
        /// base(other) runs first, and then each value is copied through a cast to Settings. A
        /// source that is not a Settings throws InvalidCastException.
        /// </summary>
        public Settings1(ConnectorSettings other) : base(other)
        {
            this.FaultTolerance = ((Settings)other).FaultTolerance;
            this.DiagnosticsOptions = ((Settings)other).DiagnosticsOptions;
            this.CategorizerCacheSize = ((Settings)other).CategorizerCacheSize;
            this.CategorizerCacheDuration = ((Settings)other).CategorizerCacheDuration;
            this.ShowUnhandledMessageClasses = ((Settings)other).ShowUnhandledMessageClasses;

            // Each name gains a ".*" suffix; for example, "sender" becomes "sender.*". The names
            // are added to the collection this instance already holds.
            foreach(string handledMsgClass in ((Settings)other).HandledMessageClasses)
            {
                //rename sender to sender.*
                this.HandledMessageClasses.Add(handledMsgClass + ".*");
            }

            CopyTemplateLibrary(other as ITemplateGalleryHost);

        }

        public override string GalleryFolder
        {
            get
            {
                return this.ConnectorDeclaration.RootDeclaration.GetFunctionFolder("Template Library1");
            }
        }

        /// <summary>
        /// Only top-level files are copied, because Directory.GetFiles lists no subfolders. Files
        /// with the same name in the target folder are overwritten.
        /// </summary>
        private void CopyTemplateLibrary(ITemplateGalleryHost source)
        {
            string[] files = System.IO.Directory.GetFiles(source.GalleryFolder);
            foreach (string file in files)
            {
                System.IO.File.Copy(file, System.IO.Path.Combine(this.GalleryFolder, System.IO.Path.GetFileName(file)), true);
            }
        }

    }
}
