/*
 * Holds one category name, as read or written in the categories config.
 */
namespace Melmeto.TemplateEditor.Templates
{
    public struct TemplateConfigCategory 
    {
        public string Name { get; set; }
    }
}
