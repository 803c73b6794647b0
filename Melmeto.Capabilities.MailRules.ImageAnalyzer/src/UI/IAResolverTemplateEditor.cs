/*
 * Binds the lightweight editor with directory resolution to IATemplate and adds no behaviour
 * beyond its base class.
 */
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Templates;
using Melmeto.Common.UI.Editors.Lightweight_Editors;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.UI
{
    internal class IAResolverTemplateEditor : LightweightEditorWithDirectoryResolver<IATemplate>
    {
        public IAResolverTemplateEditor()
        {
        }
    }
}
