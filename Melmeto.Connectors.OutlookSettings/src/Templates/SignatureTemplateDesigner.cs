/*
 * Own class, written from its caller (Templates.UI.Editor): the designer of a signature, campaign or disclaimer
 * template. The editor's "From" user (PreviewUserDN) is handed to the imprint the preview renders, so the preview
 * shows that user's directory fields.
 */
using System.Collections.Generic;
using Melmeto.Data.Templates;
using Melmeto.DirectoryServices;

namespace Melmeto.Connectors.OutlookSettings.Templates
{
    public class SignatureTemplateDesigner : TemplateDesigner
    {
        public SignatureTemplateDesigner(Template template) : base(template) { }

        /// <summary>Distinguished name of the user the preview renders for (empty: the imprint's own sample user).</summary>
        public string PreviewUserDN { get; set; }

        protected override void UpdateImprintForPreview(Imprint imprint, string previewMimeType)
        {
            RenderedImprint rendered = imprint as RenderedImprint;
            if (rendered != null) rendered.PreviewUserDN = PreviewUserDN;
            // A signature's fields read its User (with the attributes they use), not a preview DN.
            Melmeto.Data.Templates.Specialized.Signature signature = imprint as Melmeto.Data.Templates.Specialized.Signature;
            if (signature != null && !string.IsNullOrEmpty(PreviewUserDN))
            {
                List<string> fields = signature.UsedProperties.ConvertAll(signature.GetADFieldFrom).FindAll(field => field.Length > 0);
                signature.User = LocalDirectoryEntry.Create(PreviewUserDN, fields.ToArray());
            }
            base.UpdateImprintForPreview(imprint, previewMimeType);
        }
    }
}
