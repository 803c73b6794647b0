/*
 * Shares the payload folder name and a settable library path.
 */
namespace Melmeto.TemplateEditor.Templates
{
    public static class TemplateConstants
    {
        public const string PayloadFolderName = @"Payload";
        public static string TemplateLibraryPath = "";
    }
}
